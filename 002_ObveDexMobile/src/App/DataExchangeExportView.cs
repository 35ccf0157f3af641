/*
 * Builds and drives an export screen where the user picks an export type, a format allowed for
 * that type, an output file name, an optional coordinate filter, a surface and a target device,
 * and then writes the job's data to a file. The selection events chain together. Changing the type
 * rebuilds the format list. Changing the format, the device or the output folder recomputes a
 * default file name that does not collide with existing files, plus its extension, and FullPath
 * and FullPathLedger combine these with OutputPath. CheckInputData validates the input, confirms
 * overwrites, resets ExportFilter and saves the choices; DoWork then sends the job to the XML
 * cross-section, ledger or general handler export. The last choices and device folders are kept in
 * several parameter-file objects that are read and written back here.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// One screen made of a fixed list of child views; its public properties expose those child
    /// views so callers can read the current selections.
    /// </summary>
    public class DataExchangeExportView : BaseView
    {
        /// <summary>
        /// Raised by the type-change handler only when the new type differs from the previous
        /// selection, so the host can redraw the changed list of rows.
        /// </summary>
        public Action Invalidate;

        #region 定数

        /// <summary>
        /// File extensions used by GetDefaultFullPath. APA coordinates use m_apaExt, APA raw and
        /// the related format use m_aparawExt, and XSections, IntermediatePoint and GNSS_Ledger all
        /// use m_xmlExt.
        /// </summary>
        const string m_xmlExt = ".xml";
        const string m_simaExt = ".sim";
        const string m_apaExt = ".xyz";
        const string m_aparawExt = ".apa";
        const string m_csvExt = ".csv";
        const string m_rawExt = ".raw";
        const string m_txtExt = ".txt";
        const string m_htmlExt = ".html";
        const string m_rxlExt = ".rxl";

        /// <summary>
        /// Popup menu entries; ExportFolder is an alias with the same value as Folder, so either
        /// name matches the single folder item added in PopupMenu.
        /// </summary>
        public enum PopupMenuItem
        {
            Folder,
            ExportFolder = Folder,
        }

        #endregion

        /// <summary>
        /// 出力ファイル名
        /// </summary>
        string NewFileName { get; set; } = string.Empty;

		#region コンストラクタ

		/// <summary>
		/// Kept private so that every instance is built with a DataCenter, which Initialze and the
		/// handlers depend on.
		/// </summary>
		private DataExchangeExportView()
		{
		}

        /// <summary>
        /// DataCenter must be assigned before Initialze, because View_Surface is built from it, and
        /// Initialze must run before the device selection below, because ViewExportDevice is
        /// created there.
        /// </summary>
        public DataExchangeExportView( DataCenter dataCenter )
        {
            this.DataCenter = dataCenter;

            Initialze();

            //
            // 設定ファイルの読込
            //=================================
            DataExchangePrmIO prm = new DataExchangePrmIO();
            // The export folder on the device itself is loaded first as the default OutputPath; a
            // device change can replace it later.
            prm.Read();
            OutputPath = prm.PathExport;

            //
            // 使用デバイスの初期化
            //=====================================
            if (USBTool.IsUSBMemoryPath(prm.PathExportUSB))
            {
                // When the saved USB path still looks like a USB memory path, that device is
                // selected again; otherwise the first entry, the device itself, is selected.
                var index = ViewExportDevice.FindIndex(prm.PathExportUSB);
                ViewExportDevice.SelectIndex = index;
            }
            else
            {
                // Index 0 is the device itself in the device list, as the trailing comment notes.
                ViewExportDevice.SelectIndex = 0; // 本体
            }
        }

        #endregion

        #region IView部分
        
        /// <summary>
        /// Set once by the public constructor and read by the handlers for job info, the log writer
        /// and the database connection.
        /// </summary>
        DataCenter DataCenter { get; set; }

        /// <summary>
        /// 初期設定
        /// </summary>
        private void Initialze()
        {
            #region リスト

            //
            // 画面リスト部分の配置
            //=======================================
            ViewList = new List<BaseViewObject>();

            // The rows are added to ViewList below in this order: type, format, surface, file
            // name, filter, device, a blank detail row and the help text. That order is the order
            // on screen.
            LayoutType = LayoutType.Normal;

            #endregion

            #region ビュー

            ViewExportType = new View_ExportType();
            ViewExportType.TextMain = Properties.Resources.DataExchangeExport_Type;
            // The type handler rebuilds the format list, so it must be attached before the type is
            // first set in OnInitialzeView.
            ViewExportType.SelectedChanged += new EventHandler( viewExportType_SelectedChanged );
            ViewList.Add( ViewExportType );

            ViewExportFormat = new View_ExportFormat();
            ViewExportFormat.TextMain = Properties.Resources.DataExchangeExport_Format;
            // Each format change recomputes the default file name, the extension and the help
            // text.
            ViewExportFormat.SelectedChanged += new EventHandler( viewExportFormat_SelectedChanged );
            ViewList.Add( ViewExportFormat );

            ViewSurface = new View_Surface(this.DataCenter);
            ViewSurface.TextMain = Properties.Resources.DataExchangeExport_SurfaceSelect;
            ViewList.Add( ViewSurface );

            ViewExportFileName = new ViewString();
            // File names are limited to 128 characters; the extension is added separately through
            // Extension.
            ViewExportFileName.Max = 128;
            ViewExportFileName.TextMain = Properties.Resources.DataExchangeExport_FileName;
            ViewExportFileName.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_Job);
            ViewList.Add(ViewExportFileName);

            ViewFilter = new ViewBool();
            ViewFilter.TextMain = Properties.Resources.DataExchangeExport_Filter;
            ViewList.Add(ViewFilter);

            ViewExportDevice = new View_USBDevice();
            ViewExportDevice.TextMain = Properties.Resources.DataExchangeDevideName;
            // A device change switches OutputPath between the device's folder and a USB folder,
            // then refreshes the file name.
            ViewExportDevice.SelectedChanged += new EventHandler(ViewExportDevice_SelectedChanged);
            ViewList.Add(ViewExportDevice);

            ViewDetail viewDetail = new ViewDetail();
            // An empty small row that only adds spacing before the help message.
            viewDetail.TextMain = string.Empty;
            viewDetail.ViewControlSize = ViewControlSize.Small;
            ViewList.Add(viewDetail);

            // HELPメッセージ表示部分
            ViewHelpMessage = new ViewTitle();
            ViewHelpMessage.ViewControlSize = ViewControlSize.Small;
            // Filled from GetHelpMessage each time the format changes.
            ViewHelpMessage.BackColor = System.Drawing.Color.LightGray;
            ViewList.Add(ViewHelpMessage);

            #endregion
        }

        #region

        /// <summary>
        /// 交換タイプ(TSユーティリティに合わせる)
        /// </summary>
        public View_ExportType ViewExportType { get; private set; }
        /// <summary>
        /// 交換フォーマット(TSユーティリティに合わせる)
        /// </summary>
        public View_ExportFormat ViewExportFormat { get; private set; }
        /// <summary>
        /// 出力ファイル名
        /// </summary>
        public ViewString ViewExportFileName { get; private set; }
        /// <summary>
        /// フィルタ
        /// </summary>
        public ViewBool ViewFilter { get; private set; }
        /// <summary>
        /// デバイス一覧
        /// </summary>
        public View_USBDevice ViewExportDevice { get; private set; }
        /// <summary>
        /// ヘルプメッセージ
        /// </summary>
        public ViewTitle ViewHelpMessage { get; private set; }
        /// <summary>
        /// サーフェス選択
        /// </summary>
        public View_Surface ViewSurface { get; private set; }

        /// <summary>
        /// Replaced with a fresh instance in every CheckInputData call and handed to the exchange
        /// parameters in Export.
        /// </summary>
        public DataExchangeParam.Export_Filter ExportFilter { get; set; }
        /// <summary>
        /// Read only when the GNSS_Ledger format is exported; its flags choose which parts
        /// ExportGNSSLedger writes.
        /// </summary>
        public DataExchangeParam.Export_FilterGNSSLedger ExportFilterGNSSLedger{ get; set; }

        /// <summary>
        /// Current state of the filter check box. The check box is shown only for the Coordinate
        /// type, but this value is read whatever type is chosen.
        /// </summary>
        public bool IsFilter
        {
            get { return ViewFilter.Item; }
        }
        #endregion

        /// <summary>
        /// Returns false and shows a warning for an empty name, for any character from
        /// Path.GetInvalidFileNameChars, or for a Surface export with no surfaces listed. Otherwise
        /// it asks before overwriting and then saves the selections. Example: the name "a/b" fails
        /// the character test on most platforms, because '/' is an invalid file name character.
        /// </summary>
        public async Task<bool> CheckInputData()
        {
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            if (string.IsNullOrEmpty(ViewExportFileName.Item) || (ViewExportFileName.Item.IndexOfAny(invalidFileNameChars) != -1))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InvalidStringInput);
                return false;
            }

            // A Surface export needs at least one surface in the list, because Export reads the
            // selected surface's ID.
            if (ViewExportType.Item == ExportType.Surface && ViewSurface.StackList.Count == 0)
            {
                MesBox.ShowWarning(Properties.Resources.DataExchangeMessage_ExportNoData);
                return false;
            }

            // Reset before the overwrite check, so even a cancelled check leaves a new default
            // filter.
            ExportFilter = new DataExchangeParam.Export_Filter();
            
            //
            // ファイルチェック
            //=============================================
            if (await CheckFileName(ViewExportFormat.Item == ExportFormat.GNSS_Ledger ? FullPathLedger : FullPath))
            {
                //
                // データ設定
                //=======================================
                DataExchangeExportrmIO prm = new DataExchangeExportrmIO();
                // The existing settings are read first, so values this method does not touch, such
                // as the other types' remembered formats, are kept when the file is written back.
                prm.Read();

                prm.ExportFormat = ViewExportFormat.Item;
                prm.ExportType = ViewExportType.Item;

                // Each type remembers its own last format, and SetExportFormat uses that value
                // when the type is chosen again. Scan and Surface save only the common fields, and
                // only Coordinate saves the filter state.
                switch (ViewExportType.Item)
                {
                    case ExportType.Survey:
                        prm.ExportFormatSurvey = ViewExportFormat.Item;
                        break;
                    case ExportType.Coordinate:
                        prm.ExportFormatCoord = ViewExportFormat.Item;
                        prm.ExportFilter = ViewFilter.Item;
                        break;
                    case ExportType.RoadPlanData:
                        prm.ExportFormatDesign = ViewExportFormat.Item;
                        break;
                    case ExportType.Log:
                        prm.ExportFormatLog = ViewExportFormat.Item;
                        break;
                }
                prm.Write();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the export for the current selections and returns false when the overwrite prompt
        /// is declined. If CheckInputData already confirmed and deleted the file, this check finds
        /// no file and goes ahead without asking again.
        /// </summary>
        public async Task<bool> DoWork()
        {
            // 使用デバイスの記憶
            //==============================
            if (await CheckFileName(ViewExportFormat.Item == ExportFormat.GNSS_Ledger ? FullPathLedger : FullPath))
            {
                //
                // ファイル出力
                //==================================

                // USBメモリの記録
                WriteUSBInfo();


                // 横断図
                //===============
                if (ViewExportFormat.Item == ExportFormat.XSections)
                {
                    // Cross-section export writes XML directly from the database connection;
                    // unlike the other two branches, this one does not clear NewFileName.
                    return ExportFormControl(DataCenter, FullPath);
                }
                // 帳票
                //==================
                else if (ViewExportFormat.Item == ExportFormat.GNSS_Ledger)
                {
                    // Awaited because the ledger writer is asynchronous. NewFileName is cleared
                    // afterwards, so FullPath goes back to the name typed in the view.
                    var ret = await ExportGNSSLedger(DataCenter, FullPathLedger, ExportFilterGNSSLedger);
                    NewFileName = string.Empty;
                    return ret;

                }
                //
                // データ交換
                //==================
                else
                {
                    // All other formats go through the general exchange handler.
                    var ret = Export(DataCenter, FullPath, ViewExportFormat.Item);
                    NewFileName = string.Empty;
                    return ret;
                }        
                
            }

            return false;
        }

        /// <summary>
        /// Public form that checks FullPath. It returns false for an empty path or a declined
        /// overwrite, and also when File.Delete or anything else in the check throws, since every
        /// exception is caught here.
        /// </summary>
        public async Task<bool> CheckFileName()
        {
            if(string.IsNullOrEmpty(FullPath))
                return false;
            try
            {
                //
                // ファイルのチェック
                //=========================================
                if (File.Exists(FullPath))
                {
                    //
                    // 上書き確認
                    //=========================
                    if (await MesBox.ShowQuestionAsync(Properties.Resources.DataExchangeMessage_OverWrite))
                    {
                        // ファイル削除
                        File.Delete(FullPath);
                        // The existing file is deleted once the user agrees, so the writer later
                        // creates it from scratch.
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Unlike the public form, this one lets exceptions from File.Exists or File.Delete reach
        /// the caller. It returns true when no file exists or after a confirmed delete.
        /// </summary>
        private static async Task<bool> CheckFileName(string fullPath)
        {
            if (File.Exists(fullPath))
            {
                //
                // 上書き確認
                //=========================
                if (await MesBox.ShowQuestionAsync(Properties.Resources.DataExchangeMessage_OverWrite))
                {
                    // ファイル削除
                    File.Delete(fullPath);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the handler finishes without throwing. If any step throws, the
        /// message is shown as a warning and the method returns false.
        /// </summary>
        private bool Export( DataCenter dataCenter, string path, ExportFormat format )
        {
            LogWriter logWriter = null;

            try
            {
                if ( dataCenter != null )
                {
                    DataExchangeParam param;

                    if ( format == ExportFormat.CSV_Surface )
                    {
                        // Surface CSV needs the ID of the surface chosen in ViewSurface, so a
                        // surface-specific parameter type is used. This cast expects the selected
                        // item's Data to be a DbSurface.
                        param = new SurfaceDataExchagneParam( dataCenter, path, ((DbSurface)ViewSurface.SelectItemData.Data).SurfaceID );
                    }
                    else
                    {
                        param = new DataExchangeParam( dataCenter, path );
                    }
                    //
                    // パラメータ設定
                    //================================
                    SetDataExchangeParam( ref param );

                    // Set after SetDataExchangeParam, so the filter prepared by CheckInputData is
                    // what the export sees.
                    param.ExportFilter = ExportFilter;

                    // ハンドラ設定
                    ExportHandler handler = new ExportHandler(StreamType.File, path, format, null);
                    //
                    // ログの設定
                    //==========================
                    logWriter = dataCenter.LogWriter;
                    // The job's log writer is closed before the export runs; the finally block
                    // replaces it with a new one.
                    if (logWriter != null)
                    {
                        logWriter.Close();
                    }

                    // 出力処理
                    //==========================
                    handler.Export(param, null, null);

                    return true;
                }
            }
            catch ( Exception ex )
            {
                MesBox.ShowWarning( ex.Message );
            }
            finally
            {
                if ( logWriter != null && dataCenter != null )
                {
                    // Runs after success or failure whenever a writer had been open, and creates a
                    // fresh LogWriter on the job's log file path. DataCenter.LogWriter therefore
                    // ends up pointing to a new writer, not to the closed one.
                    dataCenter.LogWriter = LogWriter.Create( dataCenter.JobInfo.LogFilePath );
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the job database to XML at path through XmlExport; returns false only when
        /// dataCenter is null.
        /// </summary>
        private bool ExportFormControl( DataCenter dataCenter, string path )
        {
            if ( dataCenter !=null )
            {
                DBConnection dbConnection = dataCenter.DBConnection;
                XmlExport xmlExport = new XmlExport();
                xmlExport.ExportXml( dbConnection, path, null );

                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns false only when dataCenter is null. Otherwise it passes the filter's four flags
        /// to the ledger XML writer and awaits it.
        /// </summary>
        private async Task<bool> ExportGNSSLedger(DataCenter dataCenter, string path, DataExchangeParam.Export_FilterGNSSLedger filter)
        {
            if (dataCenter != null)
            {
                //
                // GNSSLedger出力
                //==========================================

                XmlExportGNSSLedger xmlExport = new XmlExportGNSSLedger();
                await xmlExport.ExportXml(dataCenter, path, filter.IsShuboKibo, filter.IsCoordExchange, filter.IsDiff, filter.IsCoordList);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 出力するファイルの拡張子
        /// </summary>
        public string Extension { get; private set; }
        /// <summary>
        /// 出力する際のフルパス
        /// </summary>
        private string FullPath
        {
            // NewFileName, when set through SetNewFileName, takes priority over the live text box.
            // Example: OutputPath "out", box "J_1", Extension ".csv" and no NewFileName give
            // "out/J_1.csv", using the platform separator.
            get
            {
                if(string.IsNullOrEmpty(NewFileName))
                    return Path.Combine(OutputPath, ViewExportFileName.Item + Extension);
                return Path.Combine(OutputPath, NewFileName + Extension);
            }
        }

        /// <summary>
        /// Freezes the current box text as the export name; DoWork clears it after a ledger or
        /// general export.
        /// </summary>
        public void SetNewFileName()
        {
            // ファイル名は変えない
            NewFileName = ViewExportFileName.Item;
        }

        /// <summary>
        /// Reading this property creates the ledger subfolder under OutputPath if it is missing, so
        /// even the overwrite check has that side effect on disk.
        /// </summary>
        private string FullPathLedger
        {
            get
            {
                
                string path = Path.Combine(OutputPath, "帳票");
                if (!(Directory.Exists(path)))
                {
                    Directory.CreateDirectory(path);
                }
                if (string.IsNullOrEmpty(NewFileName)) 
                    return Path.Combine(path, ViewExportFileName.Item + Extension);
                return Path.Combine(path, NewFileName + Extension);
            }
        }

        /// <summary>
        /// Set by the constructor, SetOutputPath and the device handler; GetDefaultFileName uses it
        /// to check for existing files.
        /// </summary>
        public string OutputPath { get; set; }


        /// <summary>
        /// USBディスクの情報を記録する
        /// </summary>
        private void WriteUSBInfo()
        {
            //
            // 設定ファイルの読み込み
            //=========================

            DataExchangePrmIO prm = new DataExchangePrmIO();
            // Read first so that PathExport and the other stored fields are written back
            // unchanged.
            prm.Read();

            //
            // USBが選択されているかどうか
            //=========================

            var info = ViewExportDevice.Item;
            // An empty string is saved when the device itself is chosen, so the constructor's USB
            // path check fails and index 0 is selected next time.
            prm.PathExportUSB = info.DeviceType == USBTool.DeviceType.USBMemory ? info.RootPath : string.Empty;

            //
            // データ書込み
            //==========================
            prm.Write();
        }

        /// <summary>
        /// Shared static helper. It returns false and leaves param untouched when param is null;
        /// otherwise it fills param.Settings from four parameter files and returns true.
        /// </summary>
        internal static bool SetDataExchangeParam( ref DataExchangeParam param )
        {
            if ( param != null )
            {
                //
                // 表示設定
                //=============================
                InportExportPrmIO prm0 = new InportExportPrmIO();
                prm0.Read();

                param.Settings.DspCode = prm0.DspCode;

                //
                // Brimeto Deta Exchange固有の設定
                //===============================
                param.Settings.OverWriteAll = false;
                param.Settings.SIMA_IsPointNoToPointName = false;

                //
                // 座表示順序情報
                //================================
                CoordinatePrmIO prm1 = new CoordinatePrmIO();
                prm1.Read();

                param.Settings.CoordinateDspLabel = (int)prm1.DspLabel;
                // The order flag is false only for the YXZ label and true for every other label.
                param.Settings.CoordinateOrder = prm1.DspLabel != CoordinatePrmIO.TypeLabel.YXZ;

                //
                // 補正設定
                //=====================
                CorrectionPrmIO prm2 = new CorrectionPrmIO();
                prm2.Read();

                param.Settings.Meteorological = prm2.CorrectionMeteorological;

                //
                // 角度設定
                //===================
                var prm3 = new AnglePrmIO();
                prm3.Read();

                param.Settings.H0Direction = prm3.H0Direction;
                param.Settings.V0Direction = prm3.V0Direction;

                return true;
            }
            return false;
        }
        /// <summary>
        /// Restores the last type, format and filter from the saved export settings.
        /// </summary>
        public override void OnInitialzeView()
        {
            // 設定ファイルの読込
            DataExchangeExportrmIO prm = new DataExchangeExportrmIO();
            prm.Read();

            // 交換タイプ
            ViewExportType.Item = prm.ExportType;

            // 交換フォーマット
            var item = ViewExportFormat.StackList.Where(data => object.Equals(data.Data, prm.ExportFormat)).FirstOrDefault();
            // The saved format is applied only if it appears in the format list built for the
            // current type, so a format from a different type is not forced in.
            if (item != null)
            {
                ViewExportFormat.Item = prm.ExportFormat;
            }

            // フィルタ
            ViewFilter.Item = prm.ExportFilter;

        }
        /// <summary>
        /// ユーザー設定により出力パスの変更
        /// </summary>
        public void SetOutputPath(string path)
        {
            // ファイルへのパスの保持
            DataExchangePrmIO prm = new DataExchangePrmIO();
            // The path is saved under the USB key or the device-folder key, depending on which
            // device is selected now.
            prm.Read();
            if (ViewExportDevice.Item.DeviceType == USBTool.DeviceType.USBMemory)
            {
                prm.PathExportUSB = path;
            }
            else
            {
                prm.PathExport = path;
            }

            prm.Write();

            // 変更
            OutputPath = path;

            // ファイル名再取得
            viewExportFormat_SelectedChanged(ViewExportFormat, EventArgs.Empty);
        }
        /// <summary>
        /// Rebuilds the format list for the new type and shows the filter row only for Coordinate
        /// and the surface row only for Surface. Errors are shown through ShowUnexpected and not
        /// rethrown.
        /// </summary>
        private void viewExportType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                var view = sender as View_ExportType;
                if (view != null)
                {
                    // Also selects the remembered or first format. Whether that raises the format
                    // handler depends on the ViewObject base, not on this code.
                    ViewExportFormat.SetExportFormat(DataCenter, view.Item);

                    if (view.Item == ExportType.Coordinate)
                    {
                        ViewFilter.Visible = true;
                    }
                    else
                    {
                        ViewFilter.Visible = false;
                    }
                    if (view.Item == ExportType.Surface)
                    {
                        ViewSurface.Visible = true;
                    }
                    else
                    {
                        ViewSurface.Visible = false;
                    }

                    // Skips the redraw request when the same type was chosen again.
                    if (ViewExportType.SelectItemData.IsSame == false)
                    {
                        Invalidate?.Invoke();
                    }
                }
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Acts only when sender is a View_ExportFormat, which is why the other handlers pass
        /// ViewExportFormat as sender.
        /// </summary>
        private void viewExportFormat_SelectedChanged( object sender, EventArgs e )
        {
            try
            {
                if ( sender is View_ExportFormat )
                {
                    //
                    // ファイル名とファイル拡張子の取得
                    //============================
                    string path=GetDefaultFileName(OutputPath,DataCenter.JobInfo.JobName, ViewExportFormat.Item );
                    ViewExportFileName.Item = Path.GetFileNameWithoutExtension( path );
                    Extension = Path.GetExtension( path );

                    //
                    // ヘルプメッセージの取得
                    //==============================
                    ViewHelpMessage.TextMain = GetHelpMessage( ViewExportFormat.Item );
                }
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Returns only the file name, not the folder. It adds -1, -2 and so on before the
        /// extension until no file with that name exists in path. Example: if J_ plus the date
        /// digits with .csv already exists, the same name with -1 before .csv is tried next, then
        /// -2.
        /// </summary>
        private static string GetDefaultFileName( string path, string jobName, ExportFormat format )
        {
            string name = string.Empty;
            string ext = string.Empty;
            // The bool result is ignored; for an unlisted format, name and ext stay empty.
            GetDefaultFullPath( jobName, format, ref name, ref ext );

            int cnt = 1;
            string fullPath = Path.Combine( path, name + ext );
            while ( File.Exists( fullPath ) )
            {
                string file = string.Format( "{0}-{1}{2}", name, cnt.ToString(), ext );
                fullPath = Path.Combine( path, file );

                cnt++;
            }

            return Path.GetFileName( fullPath );
        }

        /// <summary>
        /// デフォルトファイル名の取得
        /// </summary>
        /// <param name="jobName"></param>
        /// <param name="format"></param>
        /// <param name="fileName"></param>
        /// <param name="fileExt"></param>
        /// <returns></returns>
        private static bool GetDefaultFullPath( string jobName, ExportFormat format, ref string fileName, ref string fileExt )
        {
            // Most formats produce the job name, an underscore and the current date as yyMMdd, and
            // differ only in extension. IntermediatePoint uses a fixed resource text in place of
            // the date. Scan and any unlisted format return false and leave both outputs
            // unchanged.
            switch ( format )
            {
                case ExportFormat.APA_Coord:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_apaExt;
                    break;

                case ExportFormat.APA_Raw:
                case ExportFormat.APA_Tsuikai:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_aparawExt;
                    break;

                case ExportFormat.CSV_Coord:
                case ExportFormat.CSV_CrossRoadCoord:
                case ExportFormat.CSV_Surface:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_csvExt;
                    break;

                case ExportFormat.SIMA_Coord:
                case ExportFormat.SIMA_CoordXSecMeasure:
                case ExportFormat.SIMA_CrossRaw:
                case ExportFormat.SIMA_CrossResult:
                case ExportFormat.SIMA_CrossRoadResult:
                case ExportFormat.SIMA_CrossRoadCoord:
                case ExportFormat.SIMA_Road:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_simaExt;
                    break;

                case ExportFormat.XSections:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_xmlExt;
                    break;
                    //二点間仕様対応
                case ExportFormat.IntermediatePoint:
                    fileName = jobName + "_" + Properties.Resources.DataExchange_IntermediatePoint;
                    fileExt = m_xmlExt;
                    break;
                case ExportFormat.Bellerio_Raw:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_rawExt;
                    break;

                case ExportFormat.SDR2x_Coord:
                case ExportFormat.SDR2x_Raw:
                case ExportFormat.SDR33_Coord:
                case ExportFormat.SDR33_Raw:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_txtExt;
                    break;

                case ExportFormat.Log_HTML:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_htmlExt;
                    break;

                case ExportFormat.RXL_Road:
                    fileName = jobName + "_" + DateTime.Now.ToString( "yyMMdd" );
                    fileExt = m_rxlExt;
                    break;

                case ExportFormat.GNSS_Ledger:
                    fileName = jobName + "_" + DateTime.Now.ToString("yyMMdd");
                    fileExt = m_xmlExt;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// ヘルプメッセージの取得
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private static string GetHelpMessage( ExportFormat format )
        {
            // An unlisted format, such as IntermediatePoint, gives an empty help text.
            string message = string.Empty;

            switch ( format )
            {
                case ExportFormat.APA_Coord:
                    message = Properties.Resources.DataExchangeHelpMessage_APACoord;
                    break;

                case ExportFormat.APA_Raw:
                    message = Properties.Resources.DataExchangeHelpMessage_APARaw;
                    break;

                case ExportFormat.APA_Tsuikai:
                    message = Properties.Resources.DataExchangeHelpMessage_APATsuikai;
                    break;

                case ExportFormat.CSV_Coord:
                    message = Properties.Resources.DataExchangeHelpMessage_CSVCoord;
                    break;

                case ExportFormat.CSV_CrossRoadCoord:
                    message = Properties.Resources.DataExchangeHelpMessage_CSVCrossRoadCoord;
                    break;

                case ExportFormat.CSV_Surface:
                    message = Properties.Resources.DataExchangeHelpMessage_CSVSurface;
                    break;

                case ExportFormat.Log_HTML:
                    message = Properties.Resources.DataExchangeHelpMessage_LogHTML;
                    break;

                case ExportFormat.Bellerio_Raw:
                    message = Properties.Resources.DataExchangeHelpMessage_BellerioRaw;
                    break;

                case ExportFormat.RXL_Road:
                    message = Properties.Resources.DataExchangeHelpMessage_RXL;
                    break;

                case ExportFormat.SDR2x_Coord:
                    message = Properties.Resources.DataExchangeHelpMessage_SDR2xCoord;
                    break;

                case ExportFormat.SDR2x_Raw:
                    message = Properties.Resources.DataExchangeHelpMessage_SDR2xRaw;
                    break;

                case ExportFormat.SDR33_Coord:
                    message = Properties.Resources.DataExchangeHelpMessage_SDR33Coord;
                    break;

                case ExportFormat.SDR33_Raw:
                    message = Properties.Resources.DataExchangeHelpMessage_SDR33Raw;
                    break;

                case ExportFormat.SIMA_Coord:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMACoord;
                    break;

                case ExportFormat.SIMA_CoordXSecMeasure:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMACoordXSecMeasure;
                    break;

                case ExportFormat.SIMA_CrossRaw:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMACrossRaw;
                    break;

                case ExportFormat.SIMA_CrossResult:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMACrossResult;
                    break;

                case ExportFormat.SIMA_CrossRoadCoord:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMACrossRoadCoord;
                    break;

                case ExportFormat.SIMA_CrossRoadResult:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMACrossRoadResult;
                    break;

                case ExportFormat.SIMA_Road:
                    message = Properties.Resources.DataExchangeHelpMessage_SIMARoad;
                    break;

                case ExportFormat.XSections:
                    message = Properties.Resources.DataExchangeHelpMessage_XSections;
                    break;
                case ExportFormat.Scan:
                    message = Properties.Resources.DataExchangeHelpMessage_Scan;
                    break;
                case ExportFormat.GNSS_Ledger:
                    message = Properties.Resources.DataExchangeHelpMessage_GNSSLedger;
                    break;
            }

            return message;
        }

        /// <summary>
        /// Re-selecting the same device does nothing. Otherwise OutputPath is switched to the
        /// device's folder and the file name is recomputed.
        /// </summary>
        private void ViewExportDevice_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (ViewExportDevice.SelectItemData.IsSame)
                {
                    return;
                }

                var item = ViewExportDevice.Item;

                //
                // 記憶内容の読込
                //=============================
                DataExchangePrmIO prm = new DataExchangePrmIO();
                prm.Read();

                switch (item.DeviceType)
                {
                    case USBTool.DeviceType.MainDevice:
                        // For the device itself, the saved device export folder is restored.
                        OutputPath = prm.PathExport;
                        break;

                    case USBTool.DeviceType.USBMemory:
                        // If the USB root is gone, OutputPath keeps its previous value.
                        if (Directory.Exists(item.RootPath))
                        {
                            //
                            // 以前のパスが見つからなかった場合
                            //==================================
                            if (Directory.Exists(prm.PathExportUSB)==false)
                            {
                                // データ出力フォルダ
                                string folder = string.Format("Brimeto Data\\Projects\\{0}", DataCenter.JobInfo.JobName);
                                OutputPath = Path.Combine(item.RootPath, folder);
                                if (Directory.Exists(OutputPath) == false)
                                {
                                    // USBメモリに出力フォルダ作成する
                                    Directory.CreateDirectory(OutputPath);
                                }
                            }
                            else
                            {
                                // USBメモリの出力フォルダ記録
                                OutputPath = prm.PathExportUSB;
                            }
                        }
                        break;
                }

                // The format view is passed as sender, so the name is refreshed for the new path.
                viewExportFormat_SelectedChanged(ViewExportFormat, e);
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// A new list holding the single folder item is built on each read; PopupMenuItem.Folder
        /// identifies it.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> list = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>( Properties.Resources.CommonPath_Read, PopupMenuItem.Folder, ref list );
                return list;
            }
        }

        #endregion

        #region View_ExportType

        /// <summary>
        /// The order in this enum is not the order on screen; View_ExportType adds Scan and Surface
        /// in the middle, and only when their packages are present.
        /// </summary>
        public enum ExportType
        {
            /// <summary>
            /// 測量データ
            /// </summary>
            Survey,

            /// <summary>
            /// 座標
            /// </summary>
            Coordinate,

            /// <summary>
            /// 道路設計データ
            /// </summary>
            RoadPlanData,

            /// <summary>
            /// ログ
            /// </summary>
            Log,

            /// <summary>
            /// スキャン
            /// </summary>
            Scan,

            /// <summary>
            /// サーフェス
            /// </summary>
            Surface,
        }
        /// <summary>
        /// Select-type row whose selected Data is an ExportType value. Its list is fixed when the
        /// row is constructed.
        /// </summary>
        public class View_ExportType : ViewObject
        {
            public View_ExportType()
            {
                StackList.Add(GetSelectItemData(ExportType.Survey));
                StackList.Add(GetSelectItemData(ExportType.Coordinate));
                // Scan and Surface appear only when the matching app package check passes, so the
                // list can have four, five or six entries.
                if (AppPackageTool.CheckPackage(AppPackage.Scanner))
                {
                    StackList.Add(GetSelectItemData(ExportType.Scan));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Surface))
                {
                    StackList.Add(GetSelectItemData(ExportType.Surface));
                }
                StackList.Add(GetSelectItemData(ExportType.RoadPlanData));
                StackList.Add(GetSelectItemData(ExportType.Log));
                this.ViewControlType = ViewControlType.Select;

            }
            #region Static methods...

            private static SelectItemData GetSelectItemData(ExportType exportType)
            {
                return new SelectItemData(exportType, ToString(exportType));
            }

            #endregion
            public ExportType Item
            {
                get
                {
                    // Casts the selected item's Data, so the row must hold a selection before this
                    // is read.
                    return (ExportType)this.SelectItemData.Data;
                }

                set
                {
                    // Sets the data and its display text together, so the text always matches the
                    // value.
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Unknown values fall back to the survey label, so the method always returns a label.
            /// </summary>
            private static string ToString(ExportType exportType)
            {
                switch (exportType)
                {
                    case ExportType.Survey: // 測量データ
                        return Properties.Resources.DataExchangeType_SurveyData;

                    case ExportType.Coordinate: // 座標
                        return Properties.Resources.DataExchangeType_Coordinate;

                    case ExportType.RoadPlanData: // 道路設計データ
                        return Properties.Resources.DataExchangeType_RoadData;

                    case ExportType.Scan: // スキャン
                        return Properties.Resources.DataExchangeType_Scan;

                    case ExportType.Surface: // サーフェス
                        return Properties.Resources.DataExchangeType_Surface;

                    case ExportType.Log: // ログ
                        return Properties.Resources.DataExchangeType_Log;

                    default:
                        return Properties.Resources.DataExchangeType_SurveyData;
                }
            }
        } 

        #endregion
        #region View_ExportFormat

        /// <summary>
        /// Select-type row whose entries are rebuilt by SetExportFormat each time the export type
        /// changes; Data holds an ExportFormat.
        /// </summary>
        public class View_ExportFormat : ViewObject
        {
            public View_ExportFormat()
            {
                this.ViewControlType = ViewControlType.Select;
            }
            #region Static methods...

            private static SelectItemData GetSelectItemData(ExportFormat exportType)
            {
                return new SelectItemData(exportType, ToString(exportType));
            }

            #endregion

            public ExportFormat Item
            {
                get
                {
                    return (ExportFormat)this.SelectItemData.Data;
                }

                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return this.SelectItemData.Text;
            }

            /// <summary>
            /// Unknown formats give empty text and no exception.
            /// </summary>
            private static string ToString(ExportFormat exportType)
            {
                switch (exportType)
                {
                    case ExportFormat.APA_Coord:
                        return Properties.Resources.DataExchangeFormat_APACoordinate;
                    case ExportFormat.APA_Raw:
                        return Properties.Resources.DataExchangeFormat_APARaw;
                    case ExportFormat.APA_Tsuikai:
                        return Properties.Resources.DataExchangeFormat_APATsuikai;
                    case ExportFormat.CSV_Coord:
                        return Properties.Resources.DataExchangeFormat_CVSCoordinate;
                    case ExportFormat.CSV_CrossRoadCoord:
                        return Properties.Resources.DataExchangeFormat_CSVCrossRoadCoordinate;
                    case ExportFormat.CSV_Surface:
                        return Properties.Resources.DataExchangeFormat_CVSSurface;
                    case ExportFormat.SIMA_Coord:
                        return Properties.Resources.DataExchangeFormat_SIMACoordinate;
                    case ExportFormat.SIMA_CoordXSecMeasure:
                        return Properties.Resources.DataExchangeFormat_SIMACoordinateTSXMeasure;
                    case ExportFormat.SIMA_CrossRoadCoord:
                        return Properties.Resources.DataExchangeFormat_SIMARoadCoordinate;
                    case ExportFormat.SIMA_CrossRoadResult:
                        return Properties.Resources.DataExchangeFormat_SIMARoadResult;
                    case ExportFormat.SIMA_CrossRaw:
                        return Properties.Resources.DataExchangeFormat_SIMAXMeasureRaw;
                    case ExportFormat.SIMA_CrossResult:
                        return Properties.Resources.DataExchangeFormat_SIMAXMeasureResult;
                    case ExportFormat.SIMA_Road:
                        return Properties.Resources.DataExchangeFormat_SIMARoad;
                    case ExportFormat.XSections:
                        return Properties.Resources.DataExchangeFormat_FormMeasure;
                    case ExportFormat.IntermediatePoint:
                        return Properties.Resources.DataExchangeFormat_FormIntermediate;
                    case ExportFormat.Bellerio_Raw:
                        return Properties.Resources.DataExchangeFormat_BellerioRaw;
                    case ExportFormat.SDR2x_Coord:
                        return Properties.Resources.DataExchangeFormat_SDR2xCoordinate;
                    case ExportFormat.SDR2x_Raw:
                        return Properties.Resources.DataExchangeFormat_SDR2xRaw;
                    case ExportFormat.SDR33_Coord:
                        return Properties.Resources.DataExchangeFormat_SDR33Coordinate;
                    case ExportFormat.SDR33_Raw:
                        return Properties.Resources.DataExchangeFormat_SDR33Raw;
                    case ExportFormat.Log_HTML:
                        return Properties.Resources.DataExchangeFormat_LogHTML;
                    case ExportFormat.RXL_Road:
                        return Properties.Resources.DataExchangeFormat_RXLRoad;
                    case ExportFormat.Scan:
                        return Properties.Resources.DataExchangeFormat_Scan;
                    case ExportFormat.GNSS_Ledger:
                        return Properties.Resources.DataExchangeformat_GNSSLedger;
                    default:
                        return string.Empty;
                }
            }
            /// <summary>
            /// Rebuilds the list in place and then selects the format saved for that type, or the
            /// first entry if the saved one is not listed. Scan and Surface always select their
            /// single format. Nothing happens when dataCenter is null.
            /// </summary>
            public bool SetExportFormat( DataCenter dataCenter,ExportType exportType )
            {
                if ( dataCenter != null )
                {
                    // StackList is passed by reference only by name; the helpers clear and fill
                    // this same list object.
                    var stackList = StackList;
                    // Read on each call so the selection reflects the last values saved by
                    // CheckInputData.
                    DataExchangeExportrmIO prm = new DataExchangeExportrmIO();
                    prm.Read();

                    switch ( exportType )
                    {
                        case ExportType.Survey: // 測量データ
                            SetExportFormat_Survey( dataCenter.JobInfo, ref stackList );
                            SelectLstItem( prm.ExportFormatSurvey, stackList );
                            break;

                        case ExportType.Coordinate: // 座標
                            SetExportFormat_Coordinate( ref stackList );
                            SelectLstItem( prm.ExportFormatCoord, stackList );
                            break;

                        case ExportType.Scan: // スキャン
                            SetExportFormat_Scan( ref stackList );
                            SelectLstItem( ExportFormat.Scan, stackList );
                            break;

                        case ExportType.Surface: // サーフェス
                            SetExportFormat_Surface( ref stackList );
                            SelectLstItem( ExportFormat.CSV_Surface, stackList );
                            break;

                        case ExportType.RoadPlanData: // 道路設計データ
                            SetExportFormat_RoadPlan( ref stackList );
                            SelectLstItem( prm.ExportFormatDesign, stackList );
                            break;

                        case ExportType.Log: // ログ
                            SetExportFormat_Log( ref stackList );
                            SelectLstItem( prm.ExportFormatLog, stackList );
                            break;
                    }
                }

                return false;
            }

            /// <summary>
            /// A Normal job gets XSections first, then the shared survey formats. A Muramasa job
            /// gets only the shared formats. Any other job type leaves the list as it was.
            /// </summary>
            private static bool SetExportFormat_Survey( JobInfo jobInfo, ref List<SelectItemData> stackList )
            {
                if ( stackList != null && jobInfo != null )
                {
                    var jobType = jobInfo.JobType;
                    switch ( jobType )
                    {
                        case JobType.Normal:
                            stackList.Clear();
                            stackList.Add( GetSelectItemData( ExportFormat.XSections ) );
                            // The list was just cleared, so isClear is false to keep XSections at
                            // the top.
                            SetExportFormat_SurveyMain( ref stackList, false );
                            break;

                        case JobType.Muramasa:
                            return SetExportFormat_SurveyMain( ref stackList, true );
                    }
                }

                return false;
            }

            /// <summary>
            /// Optional entries depend on packages: APA_Tsuikai is listed first only with its
            /// package, and GNSS_Ledger last only with its package.
            /// </summary>
            private static bool SetExportFormat_SurveyMain( ref List<SelectItemData> stackList, bool isClear )
            {
                if ( stackList != null )
                {
                    if ( isClear )
                    {
                        stackList.Clear();
                    }

                    if (AppPackageTool.CheckPackage(AppPackage.Tsuikai))
                    {
                        stackList.Add(GetSelectItemData(ExportFormat.APA_Tsuikai));
                    }

                    stackList.Add( GetSelectItemData( ExportFormat.APA_Raw ) );
                    stackList.Add( GetSelectItemData( ExportFormat.Bellerio_Raw ) );
                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_CoordXSecMeasure ) );
                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_CrossRoadCoord ) );
                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_CrossRoadResult ) );
                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_CrossRaw ) );
                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_CrossResult ) );

                    if (AppPackageTool.CheckPackage(AppPackage.GNSS_Ledger))
                    {
                        stackList.Add(GetSelectItemData(ExportFormat.GNSS_Ledger));
                    }

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Coordinates always offer exactly three formats: APA, CSV and SIMA.
            /// </summary>
            private static bool SetExportFormat_Coordinate( ref List<SelectItemData> stackList )
            {
                if ( stackList != null )
                {
                    stackList.Clear();

                    stackList.Add( GetSelectItemData( ExportFormat.APA_Coord ) );
                    stackList.Add( GetSelectItemData( ExportFormat.CSV_Coord ) );
                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_Coord ) );

                    return true;
                }

                return false;
            }

            private static bool SetExportFormat_Scan( ref List<SelectItemData> stackList )
            {
                if ( stackList != null )
                {
                    stackList.Clear();

                    stackList.Add( GetSelectItemData( ExportFormat.Scan ) );

                    return true;
                }

                return false;
            }

            private static bool SetExportFormat_Surface( ref List<SelectItemData> stackList )
            {
                if ( stackList != null )
                {
                    stackList.Clear();

                    stackList.Add( GetSelectItemData( ExportFormat.CSV_Surface ) );

                    return true;
                }

                return false;
            }

            private static bool SetExportFormat_RoadPlan( ref List<SelectItemData> stackList )
            {
                if ( stackList != null )
                {
                    stackList.Clear();

                    stackList.Add( GetSelectItemData( ExportFormat.SIMA_Road ) );

                    return true;
                }

                return false;
            }

            private static bool SetExportFormat_Log( ref List<SelectItemData> stackList )
            {
                if ( stackList != null )
                {
                    stackList.Clear();

                    stackList.Add( GetSelectItemData( ExportFormat.Log_HTML ) );

                    return true;
                }

                return false;
            }

            private void SelectLstItem( ExportFormat exportFormat, List<SelectItemData> stackList )
            {
                // Matches by casting each entry's Data to ExportFormat, so every entry in this
                // list must hold an ExportFormat.
                SelectItemData item = stackList.Find( input => (ExportFormat)input.Data == exportFormat );
                if ( item != null )
                {
                    SetData( item.Data, item.Text );
                }
                else
                {
                    // Falls back to the first entry when the remembered format is not in the
                    // rebuilt list, so a selection is always made whenever the list has entries.
                    SelectFirstStackList();
                }
            }
        }

        #endregion
    }
}
