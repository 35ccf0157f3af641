// Stand-in for the X-Series scanning total station: its web service. It listens on
// http://127.0.0.1:<port>/ and answers the driver's requests (JSON in the driver's wire models)
// from the state the instrument keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Newtonsoft.Json;

namespace XSeriesInstrumentStandIn
{
    public sealed class InstrumentService : IDisposable
    {
        /// <summary>Time the instrument takes to gather its status, which paces the driver's polling.</summary>
        private static readonly TimeSpan StatusLatency = TimeSpan.FromMilliseconds(200);

        private readonly InstrumentModel _model;
        private HttpListener _listener;

        /// <param name="port">Port on 127.0.0.1.</param>
        /// <param name="model">"X7" or "X9".</param>
        /// <param name="packageVersion">Firmware package the instrument reports.</param>
        /// <param name="speed">How many times faster than the real instrument scans and panoramas run.</param>
        public InstrumentService(int port, string model = "X7", string packageVersion = "2.5.1.0", double speed = 60)
        {
            Port = port;
            _model = new InstrumentModel(model, packageVersion, speed);
        }

        public int Port { get; }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            var listener = _listener;
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }

                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        /// <summary>Stops answering, as when the link to the instrument is lost; Start resumes.</summary>
        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Battery charge in percent.</summary>
        public int BatteryLevel
        {
            set { lock (_model.Lock) { _model.BatteryLevel = value; } }
        }

        /// <summary>Tilts the instrument (radians); it is not levelled until a leveling task.</summary>
        public void Tilt(double trunnion, double sighting)
        {
            lock (_model.Lock)
            {
                _model.SetTilt(trunnion, sighting);
            }
        }

        /// <summary>Takes the SD card out or puts it back.</summary>
        public void SetStoragePresent(bool present)
        {
            lock (_model.Lock)
            {
                _model.SetStoragePresent(present);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var segments = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            var body = request.HasEntityBody ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : null;
            if (segments.Length == 1 && segments[0] == "status")
            {
                System.Threading.Thread.Sleep(StatusLatency);
            }

            try
            {
                byte[] content;
                string contentType;
                lock (_model.Lock)
                {
                    _model.Tick();
                    var answer = Route(request.HttpMethod, segments, request.QueryString["scanType"], body);
                    switch (answer)
                    {
                        case null:
                            content = null;
                            contentType = null;
                            break;
                        case byte[] bytes:
                            content = bytes;
                            contentType = bytes.Length > 1 && bytes[0] == 'B' && bytes[1] == 'M' ? "image/bmp" : "application/octet-stream";
                            break;
                        case string text:
                            content = Encoding.UTF8.GetBytes(text);
                            contentType = "application/json";
                            break;
                        default:
                            content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                            contentType = "application/json";
                            break;
                    }
                }

                if (content == null)
                {
                    context.Response.StatusCode = 204;
                }
                else
                {
                    Write(context, 200, content, contentType);
                }
            }
            catch (InstrumentRefusal refusal)
            {
                Write(context, refusal.StatusCode, Encoding.UTF8.GetBytes(refusal.Message), "text/plain");
            }
            catch (Exception e) when (e is JsonException || e is FormatException)
            {
                Write(context, 400, Encoding.UTF8.GetBytes(e.Message), "text/plain");
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The listener was stopped while answering.
                }
            }
        }

        private static void Write(HttpListenerContext context, int statusCode, byte[] content, string contentType)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
        }

        private static T Body<T>(string body)
        {
            return JsonConvert.DeserializeObject<T>(body ?? throw new InstrumentRefusal(400, "A body is required.")) ??
                   throw new InstrumentRefusal(400, "A body is required.");
        }

        private static InstrumentRefusal NotFound(string method, IEnumerable<string> segments)
        {
            return new InstrumentRefusal(404, method + " /" + string.Join("/", segments) + " is not known.");
        }

        /// <summary>
        /// Answers one request: an object (sent as JSON), a string (sent as is), bytes, or null for
        /// no content.
        /// </summary>
        private object Route(string method, string[] s, string scanType, string body)
        {
            var m = _model;
            var path = string.Join("/", s.Take(2));
            switch (method + " " + (s.Length > 0 ? s[0] : ""))
            {
                case "GET status": return m.StatusInfo();
                case "GET hardware": return m.Hardware;
                case "GET errors": return m.Errors;
                case "DELETE errors": m.DeleteError(int.Parse(s[1])); return null;
                case "GET statusLights": return m.StatusLights;
                case "PUT statusLights": m.SetStatusLights(Body<StatusLights>(body)); return null;
                case "GET scanModes": return m.ScanModes;
                case "GET scanConfiguration":
                    return m.Configuration(scanType == null ? ScanType.unknown : Enum.Parse<ScanType>(scanType));
                case "PUT scanConfiguration": m.SetConfiguration(Body<ScanConfigurationInfo>(body)); return null;
                case "GET pointing": return m.Pointing();
                case "POST turnTo": m.TurnTo(Body<PointingInfo>(body)); return null;
                case "POST servo" when path == "servo/stop": m.StopServo(); return null;
                case "POST joystick": m.Joystick(Body<JoystickMoveRequest>(body)); return null;
                case "PUT laser": m.SetLaser(Body<LaserInfo>(body).LaserEnabled); return null;
                case "GET measurements" when path == "measurements/last": return m.LastMeasurement;
                case "GET diagnostic": return m.DiagnosticText ?? throw NotFound(method, s);
                case "GET calibrationReport": return m.CalibrationReportText ?? throw NotFound(method, s);
                case "PUT wifi": m.SetWifi(Body<WifiInfo>(body)); return null;
                case "GET wifi" when path == "wifi/restrictions": return m.Restrictions(m.RegionCode);
                case "POST storage": return m.Storage(Body<StorageRequest>(body));
                case "GET projects" when s.Length == 1: return m.Projects;
                case "GET projects" when s.Length == 2: return m.Project(s[1]) ?? throw NotFound(method, s);
                case "GET projects" when s.Length == 3 && s[2] == "scans": return m.Scans(s[1]);
                case "POST projects": return m.CreateProject(Body<ProjectInfo>(body));
                case "PUT projects": m.RenameProject(Guid.Parse(s[1]), Body<ProjectInfo>(body).ProjectName); return null;
                case "DELETE projects": m.RemoveProject(Guid.Parse(s[1])); return null;
                case "GET scans" when s.Length == 1: return m.Scans();
                case "GET scans" when s.Length == 3: return m.Picture(int.Parse(s[1]), s[2] == "preview" ? 128 : 32);
                case "DELETE scans": m.DeleteScan(Guid.Parse(s[1])); return null;
                case "GET images" when s.Length == 2: return m.Image(int.Parse(s[1])) ?? throw NotFound(method, s);
                case "GET images" when s.Length == 4: return m.Picture(int.Parse(s[1]), 32);
                case "GET files": return m.File(string.Join("/", s.Skip(1)));
                case "GET tasks" when s.Length == 2 && s[1] == "current": return m.CurrentTaskId < 0 ? null : m.TaskInfo(m.CurrentTaskId);
                case "GET tasks" when s.Length == 2: return m.TaskInfo(int.Parse(s[1])) ?? throw NotFound(method, s);
                case "POST tasks" when s.Length == 2:
                    switch (s[1])
                    {
                        case "scan": return m.StartScan(Body<ScanConfigurationInfo>(body));
                        case "measurement": return m.StartMeasurement(Body<PointingInfo>(body));
                        case "leveling": return m.Level();
                        case "fieldCalibration": return m.FieldCalibration(Body<ScanModeInfo>(body).ScanMode);
                        case "diagnostic": return m.Diagnostic();
                        case "calibrationReport": return m.CalibrationReport();
                    }

                    break;
                case "POST tasks" when s.Length == 3:
                    switch (s[2])
                    {
                        case "suspend": m.SuspendTask(int.Parse(s[1])); return null;
                        case "resume": m.ResumeTask(int.Parse(s[1])); return null;
                        case "stop": m.StopTask(int.Parse(s[1])); return null;
                    }

                    break;
            }

            throw NotFound(method, s);
        }
    }
}
