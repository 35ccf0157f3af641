using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    /// <summary>
    /// Client of the instrument's web service. Every call is one HTTP request to the host and port
    /// given by SetLinkLayer; bodies and answers are the JSON models of the Data namespace.
    /// </summary>
    internal class XSeriesWebServiceConsumer
    {
        /// <summary>
        /// A request that gets no answer within this time counts as a lost link.
        /// </summary>
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Size of the blocks a file download is read in; progress is reported per block.
        /// </summary>
        private const int DownloadBlockSize = 64 * 1024;

        private readonly Action<string, string, object[]> _debugLog;
        private HttpClient _httpClient;

        public XSeriesWebServiceConsumer(Action<string, string, object[]> debugLog)
        {
            _debugLog = debugLog;
        }

        /// <summary>
        /// Points all later requests at http://host:port/. A previous link is dropped.
        /// </summary>
        public void SetLinkLayer(string host, int port)
        {
            _httpClient?.Dispose();
            _httpClient = new HttpClient
            {
                BaseAddress = new UriBuilder(Uri.UriSchemeHttp, host, port).Uri,
                Timeout = RequestTimeout
            };
            _debugLog(nameof(SetLinkLayer), "{0}", new object[] { _httpClient.BaseAddress });
        }

        #region status

        /// <summary>
        /// Null when the instrument does not answer, which the caller treats as a lost link.
        /// </summary>
        public StatusInfo GetStatusInfo()
        {
            return GetOrNullOnLinkError<StatusInfo>("status");
        }

        /// <summary>
        /// Null when the instrument does not answer.
        /// </summary>
        public HardwareInfo GetHardwareInfo()
        {
            return GetOrNullOnLinkError<HardwareInfo>("hardware");
        }

        public IEnumerable<ErrorInfo> GetErrorInfo()
        {
            return Get<List<ErrorInfo>>("errors");
        }

        public void DeleteError(int id)
        {
            Execute(HttpMethod.Delete, "errors/" + id, null);
        }

        public StatusLights GetStatusLights()
        {
            return Get<StatusLights>("statusLights");
        }

        public void SetStatusLights(StatusLights statusLights)
        {
            Execute(HttpMethod.Put, "statusLights", statusLights);
        }

        #endregion

        #region scan configuration and tasks

        public List<ScanModesInfo> GetScanModes()
        {
            return Get<List<ScanModesInfo>>("scanModes");
        }

        /// <summary>
        /// The configuration the instrument keeps for the given scan type; unknown asks for the
        /// active one.
        /// </summary>
        public ScanConfigurationInfo GetScanConfigurationInfo(ScanType scanType)
        {
            if (scanType == ScanType.unknown)
            {
                return GetScanConfigurationInfo();
            }

            return Get<ScanConfigurationInfo>("scanConfiguration?scanType=" + scanType);
        }

        public ScanConfigurationInfo GetScanConfigurationInfo()
        {
            return Get<ScanConfigurationInfo>("scanConfiguration");
        }

        public void SetScanConfigurationInfo(ScanConfigurationInfo scanConfigurationInfo)
        {
            Execute(HttpMethod.Put, "scanConfiguration", scanConfigurationInfo);
        }

        public void StartScan(ScanConfigurationInfo scanConfigurationInfo)
        {
            Execute(HttpMethod.Post, "tasks/scan", scanConfigurationInfo);
        }

        /// <summary>
        /// Null when the instrument runs no task.
        /// </summary>
        public TaskInfo GetCurrentTask()
        {
            return Get<TaskInfo>("tasks/current");
        }

        public ScanTaskInfo GetScanTask(int id)
        {
            return Get<ScanTaskInfo>("tasks/" + id);
        }

        public void SuspendTask(int id)
        {
            Execute(HttpMethod.Post, "tasks/" + id + "/suspend", null);
        }

        public void ResumeTask(int id)
        {
            Execute(HttpMethod.Post, "tasks/" + id + "/resume", null);
        }

        public void StopTask(int id)
        {
            Execute(HttpMethod.Post, "tasks/" + id + "/stop", null);
        }

        #endregion

        #region projects and files

        /// <summary>
        /// Looks the project up by name; null when the instrument has no such project.
        /// </summary>
        public ProjectInfo GetProject(ProjectInfo projectInfo)
        {
            return Get<ProjectInfo>("projects/" + Uri.EscapeDataString(projectInfo.ProjectName ?? ""));
        }

        public void CreateNewProject(ProjectInfo projectInfo)
        {
            Execute(HttpMethod.Post, "projects", projectInfo);
        }

        public List<ProjectInfo> GetAllProjects()
        {
            return Get<List<ProjectInfo>>("projects") ?? new List<ProjectInfo>();
        }

        public void RenameProject(string newName, Guid uuid)
        {
            Execute(HttpMethod.Put, "projects/" + uuid, new ProjectInfo { ProjectName = newName, ProjectUUID = uuid });
        }

        public void RemoveProject(Guid uuid)
        {
            Execute(HttpMethod.Delete, "projects/" + uuid, null);
        }

        public List<ScanInfo> ReadFileList()
        {
            return Get<List<ScanInfo>>("scans") ?? new List<ScanInfo>();
        }

        public IList<ProjectScanInfo> GetScans(string projectName)
        {
            return Get<List<ProjectScanInfo>>("projects/" + Uri.EscapeDataString(projectName ?? "") + "/scans") ??
                   new List<ProjectScanInfo>();
        }

        /// <summary>
        /// Null when the instrument has no image with this id.
        /// </summary>
        public ImageInfo ReadPanoramaFile(int imageId)
        {
            return Get<ImageInfo>("images/" + imageId);
        }

        public void DeleteScanFile(Guid scanUuid)
        {
            Execute(HttpMethod.Delete, "scans/" + scanUuid, null);
        }

        public Stream GetScanThumbnail(int scanId)
        {
            return GetStream("scans/" + scanId + "/thumbnail");
        }

        public Stream GetScanPreview(int scanId)
        {
            return GetStream("scans/" + scanId + "/preview");
        }

        public Stream GetPanoramaThumbnail(int imageId, int index)
        {
            return GetStream("images/" + imageId + "/thumbnails/" + index);
        }

        /// <summary>
        /// Copies path/file from the instrument's storage to destinationPath, reporting the percentage
        /// done after each block. The file goes over the service's file endpoint, so the active FTP
        /// mode only appears in the log. Instruments that support escaping get every name part
        /// percent-escaped; the others get the names as stored. A cancelled or failed download
        /// leaves no partial file behind.
        /// </summary>
        public void GetFile(string destinationPath, string path, string file, bool activeFtpMode, uint size,
            CancellationToken token, Action<int> progress, bool supportsFtpStringEscaping)
        {
            var parts = (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Concat(new[] { file })
                .Select(part => supportsFtpStringEscaping ? Uri.EscapeDataString(part) : part);
            var relativeUri = "files/" + string.Join("/", parts);
            _debugLog(nameof(GetFile), "{0} -> {1} (active FTP mode {2})",
                new object[] { relativeUri, destinationPath, activeFtpMode });

            try
            {
                using (var response = Send(HttpMethod.Get, relativeUri, null, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    response.EnsureSuccessStatusCode();
                    // The listed size is the reference for the percentage; the transfer length
                    // stands in when the listing had none.
                    long total = size > 0 ? size : response.Content.Headers.ContentLength ?? 0;
                    using (var source = response.Content.ReadAsStream(token))
                    using (var destination = File.Create(destinationPath))
                    {
                        var buffer = new byte[DownloadBlockSize];
                        long done = 0;
                        var lastPercentage = -1;
                        int read;
                        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            token.ThrowIfCancellationRequested();
                            destination.Write(buffer, 0, read);
                            done += read;
                            var percentage = total > 0 ? (int)Math.Min(100, done * 100 / total) : 100;
                            if (percentage != lastPercentage)
                            {
                                lastPercentage = percentage;
                                progress?.Invoke(percentage);
                            }
                        }

                        token.ThrowIfCancellationRequested();
                    }
                }
            }
            catch (Exception)
            {
                if (File.Exists(destinationPath))
                {
                    File.Delete(destinationPath);
                }

                throw;
            }
        }

        public void RunStorageCommand(StorageRequestType storageRequestType)
        {
            Execute(HttpMethod.Post, "storage", new StorageRequest { RequestType = storageRequestType });
        }

        #endregion

        #region motion and measurement

        /// <summary>
        /// Null when the instrument gives no pointing, including a lost link.
        /// </summary>
        public PointingInfo GetPointingInfo()
        {
            return GetOrNullOnLinkError<PointingInfo>("pointing");
        }

        public void TurnTo(double ha, double va, bool laserEnabled)
        {
            Execute(HttpMethod.Post, "turnTo", new PointingInfo { HA = ha, VA = va, LaserEnabled = laserEnabled });
        }

        public void StopServo()
        {
            Execute(HttpMethod.Post, "servo/stop", null);
        }

        /// <summary>
        /// Speeds are normalised, as prepared by the instrument class.
        /// </summary>
        public void StartJoystick(double hSpeed, double vSpeed)
        {
            Execute(HttpMethod.Post, "joystick", new JoystickMoveRequest
            {
                MotionType = MotionType.speed,
                HSpeed = (float)hSpeed,
                VSpeed = (float)vSpeed
            });
        }

        public void SetLaserActive(bool active)
        {
            Execute(HttpMethod.Put, "laser", new LaserInfo { LaserEnabled = active });
        }

        /// <summary>
        /// Starts a single measurement in the given direction; null when the instrument refuses it.
        /// </summary>
        public MeasurementTaskRequest StartMeasurement(PointingInfo pointingInfo)
        {
            using (var response = Send(HttpMethod.Post, "tasks/measurement", pointingInfo))
            {
                if (!response.IsSuccessStatusCode)
                {
                    _debugLog(nameof(StartMeasurement), "refused: {0}", new object[] { response.StatusCode });
                    return null;
                }

                return JsonConvert.DeserializeObject<MeasurementTaskRequest>(ReadString(response));
            }
        }

        /// <summary>
        /// Null when the instrument holds no measurement yet.
        /// </summary>
        public MeasurementInfo GetLastMeasurement()
        {
            return Get<MeasurementInfo>("measurements/last");
        }

        #endregion

        #region calibration and diagnostic

        public TaskInfo MeasureLevel()
        {
            return Post<TaskInfo>("tasks/leveling", null);
        }

        public TaskInfo FieldCalibration(ScanMode scanMode)
        {
            return Post<TaskInfo>("tasks/fieldCalibration", new ScanModeInfo { ScanMode = scanMode });
        }

        public DiagnosticRequest Diagnostic()
        {
            return Post<DiagnosticRequest>("tasks/diagnostic", null);
        }

        /// <summary>
        /// The diagnostic of the last run as the instrument's JSON text.
        /// </summary>
        public string GetDiagnostic()
        {
            return GetText("diagnostic");
        }

        public CalibrationReportRequest CalibrationReport()
        {
            return Post<CalibrationReportRequest>("tasks/calibrationReport", null);
        }

        public string GetCalibrationReport()
        {
            return GetText("calibrationReport");
        }

        #endregion

        #region wifi

        public void SetWifiInfo(WifiInfo wifiInfo)
        {
            Execute(HttpMethod.Put, "wifi", wifiInfo);
        }

        public WifiRestrictionInfo GetWifiRestrictionInfos()
        {
            return Get<WifiRestrictionInfo>("wifi/restrictions");
        }

        #endregion

        #region http

        private HttpResponseMessage Send(HttpMethod method, string relativeUri, object body,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            CancellationToken token = default)
        {
            if (_httpClient == null)
            {
                throw new InvalidOperationException("No link layer set.");
            }

            var request = new HttpRequestMessage(method, relativeUri);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            return _httpClient.Send(request, completionOption, token);
        }

        private static string ReadString(HttpResponseMessage response)
        {
            using (var reader = new StreamReader(response.Content.ReadAsStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Text of a GET answer; null when the instrument has nothing under that address (404) or
        /// answers with no content (204).
        /// </summary>
        private string GetText(string relativeUri)
        {
            using (var response = Send(HttpMethod.Get, relativeUri, null))
            {
                if (response.StatusCode == HttpStatusCode.NotFound || response.StatusCode == HttpStatusCode.NoContent)
                {
                    return null;
                }

                EnsureSuccess(response, HttpMethod.Get, relativeUri);
                return ReadString(response);
            }
        }

        private T Get<T>(string relativeUri) where T : class
        {
            var text = GetText(relativeUri);
            return text == null ? null : JsonConvert.DeserializeObject<T>(text);
        }

        private T GetOrNullOnLinkError<T>(string relativeUri) where T : class
        {
            try
            {
                return Get<T>(relativeUri);
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is JsonException)
            {
                _debugLog(nameof(GetOrNullOnLinkError), "{0}: {1}", new object[] { relativeUri, e.Message });
                return null;
            }
        }

        private T Post<T>(string relativeUri, object body) where T : class
        {
            using (var response = Send(HttpMethod.Post, relativeUri, body))
            {
                EnsureSuccess(response, HttpMethod.Post, relativeUri);
                return JsonConvert.DeserializeObject<T>(ReadString(response));
            }
        }

        private void Execute(HttpMethod method, string relativeUri, object body)
        {
            using (var response = Send(method, relativeUri, body))
            {
                EnsureSuccess(response, method, relativeUri);
            }
        }

        private Stream GetStream(string relativeUri)
        {
            using (var response = Send(HttpMethod.Get, relativeUri, null))
            {
                EnsureSuccess(response, HttpMethod.Get, relativeUri);
                var memoryStream = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(memoryStream);
                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        /// <summary>
        /// A refused request is logged with the instrument's reason and raised.
        /// </summary>
        private void EnsureSuccess(HttpResponseMessage response, HttpMethod method, string relativeUri)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var reason = ReadString(response);
            _debugLog(nameof(EnsureSuccess), "{0} {1}: {2} {3}", new object[] { method, relativeUri, (int)response.StatusCode, reason });
            throw new HttpRequestException(string.Format("{0} {1} failed: {2} {3}", method, relativeUri,
                (int)response.StatusCode, reason), null, response.StatusCode);
        }

        #endregion
    }
}
