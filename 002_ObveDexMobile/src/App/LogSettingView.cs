/*
 * Lets the user pick span, category and item filters and exports the job log to an HTML file.
 * Initialize builds three select rows, and choosing a category refills the item row through
 * category_SelectedChanged and SetItem. OnInitialzeView restores the last filters from
 * LogSettingPrmIO. DoWork saves the current selection back, then converts the log with LogToHTML,
 * closing and reopening the DataCenter's log writer around the conversion. SetOutputFile composes
 * the target path from the data-exchange export settings.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class LogSettingView : BaseView
    {
        #region Public Member

        /// <summary>
        /// Initialize does not use DataCenter, but DoWork needs it for the log writer and the job
        /// log path.
        /// </summary>
        public LogSettingView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            Initialize();
        }
        /// <summary>
        /// Called by category_SelectedChanged when the category actually changes, so the host can
        /// redraw the refilled item list; it may be left null.
        /// </summary>
        public Action Invalidate;
        public ViewObject ViewSpan { get; private set; }
        public ViewObject ViewCategory { get; private set; }
        public ViewObject ViewItem { get; private set; }

        /// <summary>
        /// IsExport only chooses the title in OnInitialzeView, so it must be set before that call
        /// to take effect.
        /// </summary>
        public bool IsExport { get; set; }
        public string OutputFile { get; set; }

        public override void OnInitialzeView()
        {
            var prm = new LogSettingPrmIO();
            prm.Read();

            // ViewItem is set last. If setting the category raises SelectedChanged, SetItem resets
            // the item row to All, and the saved item is then applied over it.
            ViewSpan.SetData(prm.Span, string.Empty);
            ViewCategory.SetData(prm.Category, string.Empty);
            ViewItem.SetData(prm.Item, string.Empty);

            ViewTitle = IsExport ? Properties.Resources.MainMenu_Job_DataIO : Properties.Resources.MainMenu_Job_Log;
        }

        /// <summary>
        /// Reads and persists the selection, converts, and returns filePath on success. It returns
        /// null after an export-failed warning when DataCenter or its log writer is missing,
        /// filePath is empty, or LogToHTML.Transform returns false.
        /// </summary>
        public string DoWork(string filePath)
        {
            var data = new LogSettings();
            GetViewData(ref data);
            var result = HtmlConvertMain(this.DataCenter, filePath, data);
            if (result == null)
            {
                MesBox.ShowWarning(Properties.Resources.DataExchangeMessage_ExportFaild);
            }
            return result;
        }

        /// <summary>
        /// Persists the chosen filters so the next OnInitialzeView starts from them. All three prm
        /// fields are overwritten before Write, so the values loaded by Read are not kept.
        /// </summary>
        private void GetViewData(ref LogSettings data)
        {
            var prm = new LogSettingPrmIO();
            prm.Read();

            data = GetSetting();
            if (data == null)
            {
                return;
            }

            prm.Span = data.ShowRange;
            prm.Category = data.SelectedClass;
            prm.Item = data.SelectedFamily;
            prm.Write();
        }

        private LogSettings GetSetting()
        {
            // Each row's SelectItemData.Data is cast to its enum; SetItem always leaves the item
            // row holding LogFamilyCode.All, even when its list is empty.
            var category = (LogSettings.LogClassCode)ViewCategory.SelectItemData.Data;
            var item = (LogSettings.LogFamilyCode)ViewItem.SelectItemData.Data;
            var span = (LogSettings.RangeType)ViewSpan.SelectItemData.Data;

            return new LogSettings
            {
                ShowRange = span,
                SelectedClass = category,
                SelectedFamily = item
            };
        }

        /// <summary>
        /// Returns null without touching the writer if any input is missing. The log writer is
        /// closed before Transform reads the job log file. A new writer is then created on the same
        /// path whatever the result, so logging continues after the export.
        /// </summary>
        private static string? HtmlConvertMain(DataCenter dataCenter, string filePath, LogSettings setting)
        {
            if (dataCenter == null || dataCenter.LogWriter == null || string.IsNullOrEmpty(filePath) || setting == null)
            {
                return null;
            }

            dataCenter.LogWriter.Close();
            var result = LogToHTML.Transform(dataCenter.JobInfo.LogFilePath, filePath, setting);
            dataCenter.LogWriter = LogWriter.Create(dataCenter.JobInfo.LogFilePath);
            if (!result)
            {
                return null;
            }
            return filePath;
        }

        /// <summary>
        /// A non-empty USB export path takes precedence over the regular export path. Path.Combine
        /// is used, so a rooted fileName would replace the directory.
        /// </summary>
        public void SetOutputFile(string fileName)
        {
            var prm = new DataExchangePrmIO();
            prm.Read();
            var path = !string.IsNullOrEmpty(prm.PathExportUSB) ? prm.PathExportUSB : prm.PathExport;
            OutputFile = System.IO.Path.Combine(path, fileName);
        }

        #endregion Public Member

        #region Private Member

        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// The category row gets no initial selection here, and the item row has no choices until
        /// SetItem runs.
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.Normal;

            // 出力範囲
            ViewSpan = new ViewObject();
            ViewSpan.ViewControlType = ViewControlType.Select;
            ViewSpan.TextMain = Properties.Resources.LogSettings_Span;
            ViewSpan.StackList.Add(new(LogSettings.RangeType.All, Properties.Resources.LogSettings_SpanAll));
            ViewSpan.StackList.Add(new(LogSettings.RangeType.Today, Properties.Resources.LogSettings_SpanToday));
            ViewSpan.StackList.Add(new(LogSettings.RangeType.Week, Properties.Resources.LogSettings_SpanWeek));
            ViewSpan.SelectItemData.Data = LogSettings.RangeType.All;
            ViewList.Add(ViewSpan);

            // 出力対象
            ViewCategory = new ViewObject();
            ViewCategory.ViewControlType = ViewControlType.Select;
            ViewCategory.TextMain = Properties.Resources.LogSettings_Category;
            ViewCategory.StackList.Add(new(LogSettings.LogClassCode.All, Properties.Resources.LogClassAll));
            ViewCategory.StackList.Add(new(LogSettings.LogClassCode.Measurement, Properties.Resources.LogSettings_CategoryMeasure));
            ViewCategory.StackList.Add(new(LogSettings.LogClassCode.StakeOut, Properties.Resources.LogSettings_CategoryStakeout));
            ViewCategory.StackList.Add(new(LogSettings.LogClassCode.COGO, Properties.Resources.LogSettings_CategoryCogo));
            // Subscribing here ties the item list to the category: each category change rebuilds
            // ViewItem.
            ViewCategory.SelectedChanged += category_SelectedChanged;

            ViewList.Add(ViewCategory);

            // 項目
            ViewItem = new ViewObject();
            ViewItem.ViewControlType = ViewControlType.Select;
            ViewItem.TextMain = Properties.Resources.LogSettings_Item;
            ViewList.Add(ViewItem);
        }

        /// <summary>
        /// Ignores a null sender; any exception while rebuilding the list is shown with
        /// MesBox.ShowUnexpected rather than propagated.
        /// </summary>
        private void category_SelectedChanged(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            try
            {
                var data = sender as ViewObject;
                SetItem((LogSettings.LogClassCode)data.SelectItemData.Data);
                // SetItem runs even when the same category is chosen again, but the host is asked
                // to redraw only when IsSame is false.
                if (!data.SelectItemData.IsSame)
                {
                    Invalidate?.Invoke();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Rebuilds ViewItem's choices for one category and resets its selection to All in every
        /// branch, so a previously chosen item does not survive a category change.
        /// </summary>
        private void SetItem(LogSettings.LogClassCode category)
        {
            switch (category)
            {
                // Measurement lists All first. Form-control entries need FormControl, the Tsuikai
                // and Surface entries need their packages, and the GNSS setting needs GNSSBasic;
                // the remaining entries always appear.
                case LogSettings.LogClassCode.Measurement:
                    ViewItem.Enabled = true;
                    ViewItem.StackList.Clear();
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.All, Properties.Resources.LogClassAll));
                    if (AppPackageTool.CheckPackage(AppPackage.FormControl))
                    {
                        ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyForm, Properties.Resources.MainMenu_Survey_FormCtrl));
                        ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyCheckForm, Properties.Resources.SurveyFormCtrl_InspectorCheck));
                        ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyUserForm, Properties.Resources.SurveyFormCtrl_User));
                    }
                    if (AppPackageTool.CheckPackage(AppPackage.Tsuikai))
                    {
                        ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyTk, Properties.Resources.MainMenu_Survey_Tsuikai));
                    }
                    if (AppPackageTool.CheckPackage(AppPackage.Surface))
                    {
                        ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvySurface, Properties.Resources.MainMenu_Survey_Surface));
                    }
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyRemote, Properties.Resources.MainMenu_Survey_Remote));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyOffset, Properties.Resources.MainMenu_Survey_Offset));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyAsBuil, Properties.Resources.MainMenu_Survey_AsBuilt));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyXSectCoord, Properties.Resources.Menu_Survey_XSection_Coord));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyXSectRoad, Properties.Resources.Menu_Survey_XSection_Road));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyXSectWidth, Properties.Resources.Menu_Survey_XSection_WL));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.SvyBasic, Properties.Resources.MainMenu_Survey_Basic));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StnSetup, Properties.Resources.MainMenu_StationSetup));
                    if (AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
                    {
                        ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.GNSSSetting, Properties.Resources.MainMenu_Utility_HardSettGNSS));
                    }
                    ViewItem.SelectItemData.Data = LogSettings.LogFamilyCode.All;
                    break;
                // StakeOut lists a fixed set, including the GNSS setting entry without a package
                // check.
                case LogSettings.LogClassCode.StakeOut:
                    ViewItem.Enabled = true;
                    ViewItem.StackList.Clear();
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.All, Properties.Resources.LogClassAll));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.BatterRail, Properties.Resources.MainMenu_Stakeout_BatterRail));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StkRoad, Properties.Resources.MainMenu_Stakeout_Road));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StkCoord, Properties.Resources.MainMenu_Stakeout_Coord));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StkAngDist, Properties.Resources.MainMenu_Stakeout_AngDist));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StkDivision, Properties.Resources.MainMenu_Stakeout_Division));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StkOffset, Properties.Resources.MainMenu_Stakeout_Offset));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StkCorner, Properties.Resources.MainMenu_Stakeout_Corner));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.StnSetup, Properties.Resources.MainMenu_StationSetup));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.GNSSSetting, Properties.Resources.MainMenu_Utility_HardSettGNSS));
                    ViewItem.SelectItemData.Data = LogSettings.LogFamilyCode.All;
                    break;
                // COGO lists a fixed set of seven entries after All.
                case LogSettings.LogClassCode.COGO:
                    ViewItem.Enabled = true;
                    ViewItem.StackList.Clear();
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.All, Properties.Resources.LogClassAll));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoRoadPt, Properties.Resources.CogoSubMenu_WidthStake));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoRefPt, Properties.Resources.CogoSubMenu_RoadRef));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoIntersection, Properties.Resources.MainMenu_Cogo_Intersection));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoCoord2Raw, Properties.Resources.MainMenu_Cogo_AngDist));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoDivision, Properties.Resources.MainMenu_Cogo_Division));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoOffset, Properties.Resources.MainMenu_Cogo_Offset));
                    ViewItem.StackList.Add(new(LogSettings.LogFamilyCode.CogoArea, Properties.Resources.MainMenu_Cogo_Area));
                    ViewItem.SelectItemData.Data = LogSettings.LogFamilyCode.All;
                    break;
                // The combined Measurement-and-StakeOut flag value, All and any other category
                // disable the item row and leave it with no choices, so the item filter stays All.
                case LogSettings.LogClassCode.Measurement | LogSettings.LogClassCode.StakeOut:
                default:
                    ViewItem.Enabled = false;
                    ViewItem.StackList.Clear();
                    ViewItem.SelectItemData.Data = LogSettings.LogFamilyCode.All;
                    break;
            }
        }

        #endregion Private Member
    }
}
