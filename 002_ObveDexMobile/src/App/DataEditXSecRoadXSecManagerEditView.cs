/*
 * Provides the add/edit form for a road cross-section record, which holds a name and a cumulative
 * distance and is stored as an XRadialMeasurePnts row. Initialize wires up a name field with a
 * saved input history and a read-only distance field. That field is filled from the chosen name,
 * from SetUserXSection, or from the record loaded by OnInitialzeView. DoWork validates and saves.
 * When XRadialMeasurePntsID is zero or less it inserts a new record and recomputes XSection from
 * the distance; otherwise it updates that record. Both paths reject an empty or illegal name, an
 * empty distance, and a distance equal to another record's under RoundCalc.Compare.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [メニュー]データ編集_道路_道路XSECZ管理_追加
    /// [メニュー]データ編集_道路_道路XSECZ管理_編集
    /// </summary>
    public class DataEditXSecRoadXSecManagerEditView : BaseXSectionUserSelectView
    {
        #region Variables

        /// <summary>
        /// Invoked only when CheckInputData returns null and the user answers yes to the
        /// duplicate-section question.
        /// </summary>
        public Action CoordSelectDupulicateCallBack;

        #endregion

        #region Constructors  

        public DataEditXSecRoadXSecManagerEditView(DataCenter dataCenter) : base(dataCenter)
        {
            Initialize();
        }

        private void Initialize()
        {
            ViewTitle = Properties.Resources.RoadPlanXSection_Title;
            LayoutType = LayoutType.Setting;

            /* 基本 */
            // XSEC名
            ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            // The name field keeps its input history under this stack path; WriteStack saves to it
            // before each DoWork.
            ViewXSectionName.StackPath = StackTool.GetStackPath(DataCenter, "XSecRoad\\XSectionName");
            ViewXSectionName.SelectedChanged += new EventHandler(xSectionName_Changed);

            // 累積距離
            ViewAddDist = new ViewDistance();
            ViewAddDist.TextMain = Properties.Resources.CommonRoad_Cumulative;
            // The range is -99999.99 to 999999.99, and the field is disabled, so its value comes
            // only from code.
            ViewAddDist.Min = -99999.99;
            ViewAddDist.Max = 999999.99;
            ViewAddDist.Enabled = false;
            ViewList.Add(ViewAddDist);
        }

        private async void xSectionName_Changed(object sender, EventArgs e)
        {
            try
            {
                var dataCenter = DataCenter;
                // Nothing happens until a horizontal alignment with a non-zero ID is loaded.
                if (dataCenter.Horizontal == null || dataCenter.Horizontal.HorizontalID == 0)
                {
                    return;
                }

                // This base-class overload returns a three-state result; null leads to the
                // duplicate question, and any non-null result copies the section's cumulative
                // distance into the field.
                bool? ret = CheckInputData();
                if (!ret.HasValue)
                {
                    // The method returns after the question whatever the answer, so the distance
                    // field is not updated in this case.
                    if (await MesBox.ShowQuestionAsync(Properties.Resources.SurveyXSectionWidthMessage_DupulicateXSection))
                    {
                        CoordSelectDupulicateCallBack?.Invoke();
                    }

                    return;
                }

                if (ret.HasValue)
                {
                    // XSEC名から累積距離、横断図物を決める
                    ViewAddDist.Item = UserXSection.CumulativDist;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion 


        #region Properties
        // 追加用
        public ViewDistance ViewAddDist { get; private set; }
        // 編集用
        public int XRadialMeasurePntsID { get; set; }

        public XSection XSection { get; private set; }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> dataList = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ElementCoordSelect, PopupMenuItem.Select, ref dataList);
                return dataList;
            }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                return new List<SelectItemData>();
            }
        }
        #endregion

        #region Methods

        public bool DoWork()
        {
            // The saved name is what GetCenterName returns for the field's item, not necessarily
            // the raw text.
            string xSectionName = GetCenterName(ViewXSectionName.Item);
            Distance cumulativeDist = ViewAddDist.Item;

            WriteStack();

            // An ID of zero or less selects add mode; a positive ID edits that record.
            if (XRadialMeasurePntsID <= 0)
            {
                // 横断地物の追加
                if (Create_XSection(DataCenter, xSectionName, cumulativeDist))
                {
                    // 追加されたので、再度取得し直す
                    XSection = DataEditXSecRoadXSecManagerListView.CalcXSection(DataCenter, cumulativeDist);
                    return XSection != null;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                bool? ret = CheckInputData();
                // Only an explicit false stops the edit; a null or true result goes on to the
                // static checks.
                if (ret.HasValue && ret == false)
                {
                    return false;
                }

                // 横断地物の編集
                return Edit_XSection(DataCenter, XRadialMeasurePntsID, xSectionName, cumulativeDist);
            }
        }

        /// <summary>
        /// Runs the input checks, then the duplicate check that excludes this record, then the
        /// update; the first failure warns and returns false.
        /// </summary>
        private static bool Edit_XSection(DataCenter dataCenter, int xRadialMeasurePntsID, string xSectionName, Distance cumulativeDist)
        {
            if (!CheckInputData(xSectionName, cumulativeDist))
            {
                return false;
            }

            if (!CheckSameXSection(dataCenter, xRadialMeasurePntsID, cumulativeDist))
            {
                return false;
            }

            // 更新
            UpdateToDB(dataCenter, xRadialMeasurePntsID, xSectionName, cumulativeDist);

            return true;
        }

        /// <summary>
        /// Excluding the edited record's own ID lets an unchanged distance be saved again. A null
        /// DataCenter or an empty distance returns false with no warning, and a null list from the
        /// database counts as no duplicate.
        /// </summary>
        private static bool CheckSameXSection(DataCenter dataCenter, int xRadialMeasurePntsID, Distance cumulativeDist)
        {
            if (dataCenter != null && cumulativeDist.HasValue)
            {
                var xRadialMeasurePntsList = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
                if (xRadialMeasurePntsList != null)
                {
                    var xRadialMeasurePntsTarget = xRadialMeasurePntsList.Find(input => RoundCalc.Compare(input.CumulativeDist, cumulativeDist) == 0 &&  input.XRadialMeasurePntsID != xRadialMeasurePntsID);
                    if (xRadialMeasurePntsTarget != null)
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CumulativeSamePoint);
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in order (empty name, illegal characters, empty distance) and stop at the
        /// first failure with its own warning.
        /// </summary>
        private static bool CheckInputData(string xSectionName, Distance addDist)
        {
            // 未入力コントロールの確認
            if (string.IsNullOrEmpty(xSectionName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoNumber);
                return false;
            }

            // 記号確認
            if (!CheckIllegalCharacters(xSectionName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InvalidStringInput);
                return false;
            }

            // 累積距離の未入力入力チェック
            if (addDist == Distance.DataEmpty)
            {
                MesBox.ShowWarning(Properties.Resources.RoadPlanMessage_InputCumulative);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 記号が含まれていないか確認する
        /// </summary>
        private static bool CheckIllegalCharacters(string xSextionName)
        {
            // Inside the brackets the pipes are literal, so the class matches a backslash, pipe,
            // asterisk, comma or question mark; "P1,2" is rejected and "P1-2" passes.
            Regex regex = new Regex(@"[\\|*|,|?]");
            return !regex.Match(xSextionName).Success;
        }

        /// <summary>
        /// Loads the stored record, overwrites its name and distance, and writes it back; false
        /// when no record has that ID.
        /// </summary>
        private static bool UpdateToDB(DataCenter dataCenter, int xRadialMeasurePntsID, string xSectionName, Distance cumulativeDist)
        {
            var xRadialMeasurePnts = XRadialMeasureControl.SearchDBXRadialMeasurePnts(dataCenter, xRadialMeasurePntsID);
            if (xRadialMeasurePnts != null)
            {
                xRadialMeasurePnts.Name = xSectionName;
                xRadialMeasurePnts.CumulativeDist = cumulativeDist;

                XRadialMeasureControl.UpdateToDB(dataCenter, xRadialMeasurePnts);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same order as Edit_XSection, but the duplicate check compares against every stored
        /// record because the new one has no ID yet.
        /// </summary>
        private static bool Create_XSection(DataCenter dataCenter, string xSectionName, Distance cumulativeDist)
        {
            if (!CheckInputData(xSectionName, cumulativeDist))
            {
                return false;
            }

            if (!CheckSameXSection(dataCenter, cumulativeDist))
            {
                return false;
            }

            return AddToDbXRadialMeasurePnts(dataCenter, xSectionName, cumulativeDist);
        }

        /// <summary>
        /// Compares against all records, so any stored record at an equal rounded distance blocks
        /// the insert.
        /// </summary>
        private static bool CheckSameXSection(DataCenter dataCenter, Distance cumulativeDist)
        {
            if (dataCenter != null && cumulativeDist.HasValue)
            {
                var xRadialMeasurePntsList = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
                if (xRadialMeasurePntsList != null)
                {
                    var xRadialMeasurePntsTarget = xRadialMeasurePntsList.Find(input => RoundCalc.Compare(input.CumulativeDist, cumulativeDist) == 0);
                    if (xRadialMeasurePntsTarget != null)
                    {
                        MesBox.ShowWarning(Properties.Resources.CommonMessage_CumulativeSamePoint);
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 横断測量点点DBに登録
        /// </summary>
        private static bool AddToDbXRadialMeasurePnts(DataCenter dataCenter, string xSectionName, Distance cumulativeDist)
        {
            // These guards repeat the earlier checks, so a direct call with bad input inserts
            // nothing and returns false.
            if (dataCenter != null && !string.IsNullOrEmpty(xSectionName) && cumulativeDist.HasValue)
            {
                XRadialMeasurePnts data = new XRadialMeasurePnts();
                data.CumulativeDist = cumulativeDist;
                data.Name = xSectionName;

                XRadialMeasureControl.AddToDBXRadialMeasurePnts(dataCenter, data);

                return true;
            }

            return false;
        }

        private void WriteStack()
        {
            // Stores the current name under the stack path and reads the stack back into the
            // control.
            ViewXSectionName.WriteStack();
            ViewXSectionName.ReadStack();
        }

        public override void OnInitialzeView()
        {
            base.OnInitialzeView();

            // When no record matches XRadialMeasurePntsID, the fields keep their current values.
            var xRadialMeasurePnts = XRadialMeasureControl.SearchDBXRadialMeasurePnts(DataCenter, XRadialMeasurePntsID);
            if (xRadialMeasurePnts != null)
            {
                ViewXSectionName.Item = xRadialMeasurePnts.Name;
                ViewAddDist.Item = xRadialMeasurePnts.CumulativeDist;
            }
        }

        public override void SetUserXSection(XSection xSection)
        {
            // Only the distance is taken from the chosen section; the name field is left as the
            // user typed it.
            ViewAddDist.Item = xSection.CumulativDist;
        }
        #endregion
    }
}
