/*
 * Restores the last job session from the state saved in JobReturnPrmIO. It opens the job database
 * and its log, then reselects the road and cross section, the station, the coordinate transform
 * and the surface, in that order, and finally runs the caller's callbacks. Each step reads what
 * the earlier ones placed in the shared DataCenter. The database step also points JobLogic at the
 * same connection. The saved state is read once in the constructor, and the view itself shows only
 * one help message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using System.IO;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class JobReturntView : BaseView
    {
        public JobReturntView(DataCenter dataCenter, JobLogic jobLogic)
        {
            DataCenter = dataCenter;
            JobLogic = jobLogic;
            ViewTitle = Resources.JobRestorationTitle;
            LayoutType = LayoutType.Normal;
            JobReturnPrm = new JobReturnPrmIO();
            // The saved state is read once here. DoWork uses these values even if the stored state
            // changes afterwards.
            JobReturnPrm.Read();
        }

        private DataCenter DataCenter { get; set; }
        private JobLogic JobLogic { get; set; }
        private JobReturnPrmIO JobReturnPrm { get; set; }

        #region "Window部品"
        public ViewTitle ViewHelpMessage { get; private set; }
        #endregion

        #region 初期化処理
        public override void OnInitialzeView()
        {
            // ViewList is created on first use and emptied on later calls, so repeated
            // initialisation leaves only the one help message.
            if (ViewList == null)
            {
                ViewList = new List<BaseViewObject>();
            }
            ViewList.Clear();

            //------------------------------------------
            // HelpMessage
            ViewHelpMessage = new ViewTitle();
            ViewHelpMessage.TextMain = Resources.JobRestorationMessage_Restoration;
            ViewHelpMessage.ViewControlSize = ViewControlSize.Small;
            ViewHelpMessage.BackColor = Color.LightGray;
            ViewList.Add(ViewHelpMessage);
        }
        #endregion

        public async Task<bool> DoWork(Func<Task> jobReturnCallBack, Action<Station> stationReturnCallBack)
        {
            try
            {
                // An empty job name skips this file check. When a saved name's file is gone, an
                // error is shown, the saved state is cleared and true is returned, so true means
                // handled rather than restored.
                if (!string.IsNullOrEmpty(JobReturnPrm.JobName))
                {
                    if (!File.Exists(JobReturnPrm.JobName))
                    {
                        await MesBox.ShowErrorAsync(Resources.JobRestorationMessage_FileNotFound);
                        //復元情報をリセットする
                        JobReturnPrmIO.Clear();
                        return true;
                    }
                }

                // The step results are not checked. With an empty job name, InitialDBConnection
                // does nothing and the later steps still run on the existing DataCenter. Road,
                // station and surface lookups use the connection opened here, so this step must
                // come first.
                await InitialDBConnection(JobReturnPrm.JobName);

                InitialRoad(JobReturnPrm.RoadSelectedIndex, JobReturnPrm.XSectTypeSelectedIndex);

                await InitialStationInfo(JobReturnPrm.StationID, JobReturnPrm.StationUseCPandBM);

                InitialTransCoord();

                // Surface setup runs last because it reloads BGI data onto
                // DataCenter.RoadCadControl.
                InitialSurface(JobReturnPrm.SurfacesID, JobReturnPrm.SurfaceID);

                if(jobReturnCallBack != null)
                {
                    // Callbacks run only after all restoration steps, and the station callback
                    // receives the restored current station.
                    await jobReturnCallBack?.Invoke();
                }

                if(stationReturnCallBack != null) {
                    stationReturnCallBack?.Invoke(DataCenter.CurrentStation);
                }
                MesBox.ShowToast(Resources.JobRestorationMessage_Completed, ObveDex.Mobile.Common.Sound.CommonSound.SKY_Stt, null);
                return true;
            }
            catch (Exception ex)
            {
                // False is returned only when an exception escapes the steps above.
                MesBox.ShowUnexpected(ex);
                return false;
            }
        }

        //ｼﾞｮﾌﾞ
        private async Task<bool> InitialDBConnection(string fullPath)
        {
            try
            {
                // A null DataCenter or an empty path opens nothing and returns false.
                if (DataCenter != null && !string.IsNullOrEmpty(fullPath))
                {
                    DataCenter.DBConnection = new DBConnection();
                    //DBの設定を読込開きます
                    DataCenter.DBConnection.Open(fullPath, DBConnection.DataBaseType.SQLight);
                    var dbConnection = DataCenter.DBConnection;
                    // SetDBConnection begins by clearing JobLogic's DataCenter. The connection is
                    // therefore assigned to it again afterwards, and also to
                    // JobLogic.DBConnection.
                    JobLogic.SetDBConnection(dbConnection);
                    JobLogic.DataCenter.DBConnection = dbConnection;
                    JobLogic.DBConnection = dbConnection;
                    //LogWriter
                    await InitialLogWiter(fullPath);
                    //PathInformation
                    JobLogic.FullPathDB = fullPath;

                    //Info
                    var jobInfo = new JobInfo(dbConnection);
                    // The correction settings are overwritten from the job's stored JobInfo.
                    // CorrectionScale is true whenever MapScale is not exactly 1: for example,
                    // 0.9996 gives true and 1.0 gives false. The scale itself is copied into
                    // ScaleFactor.
                    var correctionPrm = new CorrectionPrmIO();
                    correctionPrm.Read();
                    correctionPrm.CorrectionCurvatureRefraction = jobInfo.UseCRCorrection;
                    correctionPrm.CorrectionProjection = jobInfo.UseProjectionCorrection;
                    correctionPrm.CorrectionScale = jobInfo.MapScale != 1;
                    correctionPrm.CurvatureRefractionParameter = (Distance)jobInfo.CRConst;
                    correctionPrm.ScaleFactor = jobInfo.MapScale;
                    correctionPrm.Write();
                    JobLogic.DataCenter.CurrentStation.ReadCorrection(JobLogic.DataCenter.JobInfo);

                    //スタック先を入れる
                    JobLogic.DataCenter.JobInfo.StackPath = JobSelectView.GetStackPath(dbConnection);

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a second failure to create the log, are shown and give
                // false.
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        //ログ
        private async Task<bool> InitialLogWiter(string fullPath)
        {
            if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
            {
                // The log sits next to the database with its extension changed; for example,
                // job1.db gives job1.log.
                var newLogName = Path.ChangeExtension(fullPath, "log");
                try
                {
                    DataCenter.LogWriter = LogWriter.Create(newLogName);
                }
                catch
                {
                    // When creation throws, the user is warned, the log is repaired and creation
                    // is tried once more. A second failure throws to the caller.
                    await MesBox.ShowWarningAsync(Resources.JobManagerMessage_LogRepair);
                    LogWriter.Repair(newLogName);
                    DataCenter.LogWriter = LogWriter.Create(newLogName);
                }

                if (DataCenter.LogWriter != null)
                {
                    // A job-open record is written with the current units and the current station.
                    var log = new LogRecord(DataCenter.LogWriter, DataCenter.CurrentStation);
                    log.LogJobOpen(ConstantData.DistanceUnit, ConstantData.AngleUnit, ConstantData.TemperatureUnit, ConstantData.PressureUnit);
                }
                return true;
            }

            return false;
        }


        //道路
        private void InitialRoad(int horizontalID, int xSectID)
        {
            // -1 means no road was saved. The alignment and the horizontal are both looked up by
            // the same ID, and both must be found.
            if (horizontalID != -1)
            {
                var horizon = DbHorizontal.SearchDB(DataCenter.DBConnection, horizontalID);
                var alignment = DbAlignment.SearchDB(DataCenter.DBConnection, horizontalID);
                if (alignment != null && horizon != null)
                {
                    DataCenter.Horizontal = horizon;
                    var dataCenter = DataCenter;
                    var xSectTypeList = XSectionControl.GetXSectTypeListByRoad(DataCenter, horizontalID);
                    if (xSectTypeList != null)
                    {
                        // The cross section is matched on TemplateID. If none matches, DataCenter
                        // keeps its previous XSectType.
                        var xSectType = xSectTypeList.Find(input => input.TemplateID == xSectID);
                        if (xSectType != null)
                        {
                            dataCenter.XSectType = xSectType;
                        }
                    }

                    // SetSelectRoad takes the local copy by ref. An object it assigns there
                    // reaches dataCenter, but not the DataCenter property used on the next line.
                    RoadSelect.SetSelectRoad(ref dataCenter, alignment, dataCenter.Horizontal, dataCenter.XSectType);
                    RoadSelect.SetupCadRoadData(DataCenter);
                }
            }
        }

        //座標変換の設定を読み込む
        private void InitialTransCoord()
        {
            var dataCenter = DataCenter;
            if (dataCenter != null)
            {
                // The old transform data is replaced with a new instance filled from the database.
                // The calculation parameters are set only after that read.
                dataCenter.TransCoordData = null;
                dataCenter.TransCoordData = new TransCoordData();
                dataCenter.TransCoordData.GetDataFromDB(dataCenter, false, false);
                dataCenter.TransCoordData.SetCalcParameter();
            }
        }

        //サーフェス
        private void InitialSurface(int surfacesID, int surfaceID)
        {
            var dataCenter = DataCenter;
            // Both IDs must be saved (not -1) and a connection must exist. The setup message is
            // discarded, and BGI data is reloaded afterwards.
            if (dataCenter != null && surfacesID != -1 && surfaceID != -1)
            {
                var dbConnection = dataCenter.DBConnection;
                if (dbConnection != null)
                {
                    var dbSurfaces = DbSurfaces.SearchDB(dbConnection, surfacesID);
                    var dbSurface = DbSurface.SearchDB(dbConnection, surfaceID);

                    string message;
                    dataCenter.SurfaceData.Setup(DataCenter, dbSurfaces, dbSurface, out message);
                    BgiManager.BgiManager.LoadBgiData(dataCenter, dataCenter.RoadCadControl);
                }
            }
        }

        public void Clear()
        {
            // Resets the saved restoration state.
            JobReturnPrmIO.Clear();
        }

        //調整情報を呼び出す
        public async Task InitialStationInfo(int stationID, bool stationUseCPandBM)
        {
            // -1 means no station was saved. A station that fails the 24-hour check is not
            // restored; instead an error is shown and the saved station and HA offset are reset.
            if (stationID != -1)
            {
                var station = StationControl.SearchDB(DataCenter, stationID);
                if (CheckStationDateTime(station))
                {
                    // The saved station is copied into the current one, marked as set up, and told
                    // whether to use control and BM points. Visibility is reapplied only when the
                    // sort settings use instrument coordinates.
                    DataCenter.CurrentStation.Copy(station);
                    DataCenter.CurrentStation.SetIsUseControlAndBMPoint(stationUseCPandBM);
                    DataCenter.CurrentStation.SetSetupDone(true);

                    SortItemData sortItemData = new SortItemData();
                    sortItemData.ReadSortType(DataCenter);
                    if (sortItemData.UseInstrumentCoord)
                    {
                        DataCenter.SetVisibleMapEntitiy(sortItemData);
                    }
                }
                else
                {
                    await MesBox.ShowErrorAsync(Resources.JobRestorationMessage_Over24H);
                    JobReturnPrmIO.WriteStation(-1, false);
                    JobReturnPrmIO.WriteHAOffset(Angle.DataEmpty);
                }
            }
        }

        //設置から24時間以内か確認する
        private static bool CheckStationDateTime(Station data)
        {
            // TimeSpan.Days truncates, so any age under 24 hours gives 0 and passes. For example,
            // 23 h 59 min passes, while 24 h 0 min gives 1 and fails. A setup date in the future
            // gives a negative span and also passes.
            return ((DateTime.Now - data.SetupDate).Days < 1);
        }

        /// <summary>
        /// 復元するか質問する
        /// </summary>
        public async static Task<bool> ShowQuestionAsync()
        {
            // Returns the user's answer to the restoration question.
            return await MesBox.ShowQuestionAsync(Resources.JobRestorationMessage_Restoration);
        }
    }
}
