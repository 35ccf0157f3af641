/*
 * Edits the name and cumulative distance of one cross section and saves it as a new or updated
 * XMeasurePnts record. Choosing a name in the base view's picker checks it through the base
 * CheckInputData. On a duplicate it offers to pick again; otherwise it copies the chosen section's
 * cumulative distance into the distance field. DoWork saves both fields' stack values, then picks
 * Create_XSection or Edit_XSection by XSectionManageType. Both validate the input, reject a name
 * already held by another record, and write the XMeasurePnts held in XSecWidthManageData after
 * GetXMeasurePnts updates it in place. Only creation writes a log record.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断測量データ管理。編集画面。
    /// </summary>
    public class DataEditXSecWidthXSecManagerEditXSectionView : BaseXSectionUserSelectView
    {
        /// <summary>
        /// 引数付きコンストラクタ。
        /// </summary>
        /// <param name="dataCenter">基本データクラス。構築時に使用。</param>
        /// <param name="xSecManageData">横断情報管理データ。</param>
        public DataEditXSecWidthXSecManagerEditXSectionView(DataCenter dataCenter, XSecWidthManageData xSecManageData)
            : base(dataCenter)
        {
            // Set before anything else, because OnInitialzeView and DoWork both read it.
            XSecManageData = xSecManageData;
            Initialize(dataCenter);
        }

        /// <summary>
        ///  初期化。
        /// </summary>
        private void Initialize(DataCenter dataCenter)
        {
            ViewTitle = Properties.Resources.RoadPlanXSection_Title;
            LayoutType = LayoutType.Setting;
            ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;//横断位置名
            // The stack paths tie each field to stored values that WriteStack writes and reads
            // back in DoWork.
            ViewXSectionName.StackPath = StackTool.GetStackPath(dataCenter, @"XSecWidth\XSectionName");

            // Each new name selection runs xSectionName_Changed, which may overwrite the distance
            // field.
            ViewXSectionName.SelectedChanged += xSectionName_Changed;

            //蓄積距離
            ViewAddDist = new ViewDistance();
            ViewAddDist.TextMain = Properties.Resources.CommonRoad_Cumulative;
            // Accepted cumulative distance runs from -99999.99 to 999999.99.
            ViewAddDist.Min = (Distance)(-99999.99d);
            ViewAddDist.Max = (Distance)999999.99d;
            ViewAddDist.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewAddDist.StackPath = StackTool.GetStackPath(dataCenter, @"XSecWidth\AddDist");
            ViewList.Add(ViewAddDist);
        }

        private async void xSectionName_Changed(object sender, System.EventArgs e)
        {
            try
            {
                DataCenter dc = DataCenter;

                // Nothing is checked while no horizontal alignment is loaded or its ID is 0.
                if ((dc.Horizontal == null) ||
                    (dc.Horizontal.HorizontalID == 0))
                {
                    return;
                }

                // The base check returns one of three results. Null shows the duplicate question,
                // true copies UserXSection's cumulative distance, and false changes nothing.
                bool? ret = CheckInputData();
                if (ret == null)
                {
                    // 同じ名前があるので、選択しなおしますか　がはい
                    if (await MesBox.ShowQuestionAsync(Properties.Resources.SurveyXSectionWidthMessage_DupulicateXSection))
                    {
                        // The callback is optional; if it is unset, answering yes has no effect.
                        if (CoordSelectDupulicateCallBack != null)
                        {
                            CoordSelectDupulicateCallBack();
                        }
                    }
                }
                else if ((ret != null) && (ret == true))
                {
                    ViewAddDist.Item = UserXSection.CumulativDist;
                }
            }
            catch (System.Exception ex)
            {
                // The handler is async void, so exceptions are caught here and shown instead of
                // escaping the event.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 計算データセットしているクラス。
        /// </summary>
        private XSecWidthManageData XSecManageData { get; set; }


        /// <summary>
        /// 蓄積距離。
        /// </summary>
        public ViewDistance ViewAddDist { get; private set; }

        /// <summary>
        /// -
        /// </summary>
        public System.Action CoordSelectDupulicateCallBack;

        /// <summary>
        /// ポップアップメニュー。
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();

                // Only one item, which lets the user select an element coordinate.
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ElementCoordSelect, PopupMenuItem.Select, ref list);

                return list;
            }
        }

        /// <summary>
        /// オプションボタンの項目リスト。
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Always empty, so this screen shows no option items.
                var list = new List<SelectItemData>();

                return list;
            }
        }

        /// <summary>
        /// タブ名。
        /// </summary>
        public static string TabName
        {
            get
            {
                return Properties.Resources.RoadManagerXSection_Name;//横断メニュー
            }
        }

        public bool DoWork()
        {
            // The picker item is turned into a plain name by the base class's GetCenterName.
            string XSectionName = BaseXSectionUserSelectView.GetCenterName(ViewXSectionName.Item);
            Distance AddDist = ViewAddDist.Item;

            // Both fields are saved and read back before validation. The next opening shows these
            // values even if saving then fails.
            WriteStack();

            switch (XSecManageData.XSectionManageType)
            {
                // New, Next and any other type all create a record; only Edit updates an existing
                // one.
                case XSectionManageType.New:
                case XSectionManageType.Next:
                default:
                    if (!Create_XSection(DataCenter, XSecManageData, XSectionName, AddDist))
                    {
                        return false;
                    }
                    break;
                case XSectionManageType.Edit:
                    if (!Edit_XSection(DataCenter, XSecManageData, XSectionName, AddDist))
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        #region privateメソッド

        /// <summary>
        /// 編集ボタンを押された際の処理
        /// </summary>
        /// <param name="XSectionName">横断位置名</param>
        /// <param name="Dist">蓄積距離</param>
        /// <returns>true:正常　false:異常</returns>
        private static bool Edit_XSection(DataCenter dataCenter, XSecWidthManageData xSecManageData, string xSectionName, Distance addDist)
        {
            // On a failed check a warning has already been shown, and nothing is written.
            if (!CheckInputData(xSectionName, addDist))
            {
                return false;
            }

            var control = new XMeasureControl(dataCenter);
            // The record's own ID is excluded, so saving under its current name is allowed.
            if (!CheckSameXSection(control, xSectionName, xSecManageData.XMeasurePnts.XMeasurePntsID))
            {
                return false;
            }

            XMeasurePnts xMeasurePnts = GetXMeasurePnts(dataCenter, xSecManageData, xSectionName, addDist);
            // Writes the same XMeasurePnts instance held by xSecManageData, now carrying the new
            // name and distance.
            control.UpdateToDB(xMeasurePnts);

            return true;
        }

        /// <summary>
        /// 同じデータが既にあるか
        /// </summary>
        /// <param name="pXMeasureControl">DB接続用クラス</param>
        /// <param name="XSectionName">横断位置名</param>
        /// <param name="xMeasurePntsId">XMeasurePntsID</param>
        /// <returns>true:登録不可　false:登録可能</returns>
        private static bool CheckSameXSection(XMeasureControl xMeasureControl, string xSectionName, int xMeasurePntsId)
        {
            if (xMeasureControl != null &&
                !string.IsNullOrEmpty(xSectionName))
            {
                List<XMeasurePnts> ListTmp = xMeasureControl.SearchDbByName(xSectionName);
                if (Util.Find(ListTmp, 0) != null)
                {
                    foreach (XMeasurePnts pTmp in ListTmp)
                    {
                        // Any record with this name but a different ID blocks the save with a
                        // warning. The method returns true when no record or only this one has the
                        // name, and false when the control is null or the name is empty.
                        if (pTmp.XMeasurePntsID != xMeasurePntsId)
                        {
                            MesBox.ShowWarning(Properties.Resources.CommonMessage_CumulativeSamePoint);
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 入力データチェック
        /// </summary>
        /// <param name="XSectionName">横断位置名</param>
        /// <param name="Dist">蓄積距離</param>
        /// <returns>true:正常　false:異常</returns>
        private static bool CheckInputData(string xSectionName, Distance addDist)
        {
            // 未入力の場合、警告を出す
            if (string.IsNullOrEmpty(xSectionName))
            {
                // The checks run in order: empty name, illegal characters, empty distance. The
                // first failure shows its warning and stops.
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoNumber);
                return false;
            }

            // The pattern is a character class matching a backslash, pipe, asterisk, comma or
            // question mark. For example, "A-1" passes and "A,1" fails.
            if (!CheckIllegalCharacters(xSectionName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InvalidStringInput);
                return false;
            }

            if (addDist == Distance.DataEmpty)
            {
                MesBox.ShowWarning(Properties.Resources.RoadPlanMessage_InputCumulative);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文字列に不正な文字列が含まれていないかチェック
        /// </summary>
        /// <param name="xSextionName">チェックする文字列</param>
        /// <returns>true:正常　false:異常</returns>
        private static bool CheckIllegalCharacters(string xSextionName)
        {
            //不正な文字列の指定
            Regex illegalCharacters = new Regex(@"[\\|*|,|?]");

            //文字列のチェック
            return (!illegalCharacters.Match(xSextionName).Success);
        }


        /// <summary>
        /// 作成ボタンを押された際の処理
        /// </summary>
        /// <param name="XSectionName">横断位置名</param>
        /// <param name="Dist">蓄積距離</param>
        /// <returns>true:正常　false:異常</returns>
        private static bool Create_XSection(DataCenter dataCenter, XSecWidthManageData xSecManageData, string xSectionName, Distance addDist)
        {
            if (!CheckInputData(xSectionName, addDist))
            {
                return false;
            }

            var control = new XMeasureControl(dataCenter);
            // When creating, any existing record with the same name blocks the save.
            if (!CheckSameXSection(control, xSectionName))
            {
                return false;
            }

            XMeasurePnts xMeasurePnts = GetXMeasurePnts(dataCenter, xSecManageData, xSectionName, addDist);

            // The record is added first, and then its log entry is written.
            control.AddToDB(xMeasurePnts);
            LogOutXMeasurePnts(dataCenter, xMeasurePnts);

            return true;
        }

        /// <summary>
        /// 重複チェック
        /// </summary>
        /// <param name="xSectionName">横断位置名</param>
        /// <returns>true:登録不可　false:登録可能</returns>
        private static bool CheckSameXSection(XMeasureControl xMeasureControl, string xSectionName)
        {
            if (xMeasureControl != null &&
                !string.IsNullOrEmpty(xSectionName))
            {
                // No ID is excluded here; the warning is the same one used when editing.
                if (Util.Find(xMeasureControl.SearchDbByName(xSectionName), 0) != null)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_CumulativeSamePoint);
                    return false;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// ログ出し。
        /// </summary>
        private static void LogOutXMeasurePnts(DataCenter dataCenter, XMeasurePnts xMeasurePnts)
        {
            if ((dataCenter != null) && (xMeasurePnts != null))
            {
                var cprmIO = new CorrectionPrmIO();
                // Temperature and pressure are read fresh from stored correction settings for each
                // log entry.
                cprmIO.Read();

                var logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
                logRecord.LogOutXMeasurePnts(xMeasurePnts, cprmIO.Temperature, cprmIO.Pressure);
            }
        }

        private static XMeasurePnts GetXMeasurePnts(DataCenter dataCenter, XSecWidthManageData xSecManageData, string xSectionName, Distance addDist)
        {
            // Returns the instance held by xSecManageData itself, so its changes show there as
            // well.
            XMeasurePnts resultValue = xSecManageData.XMeasurePnts;
            if (resultValue != null)
            {
                resultValue.Name = xSectionName;
                resultValue.CumulativeDist = addDist;
                // CreateDate is reset to the current UTC time on every save, including edits.
                resultValue.CreateDate = System.DateTime.UtcNow;

                var xSecEditParts = new XSecWidthEditParts(dataCenter);
                // When Util.Find returns null for the entries read for this section, the height
                // type is set to 0, the height input is emptied and SurveyDone is set true.
                // Otherwise those fields are kept.
                if (Util.Find(xSecEditParts.ReadXMeasurePnt(resultValue), 0) == null)
                {
                    resultValue.HeightType = 0;
                    resultValue.HeightInput = Distance.DataEmpty;
                    resultValue.SurveyDone = true;
                }
            }
            return resultValue;
        }

        private void WriteStack()
        {
            // Writing and then reading back leaves each field holding the value as stored.
            ViewXSectionName.WriteStack();
            ViewAddDist.WriteStack();

            //保存したデータを再読込み
            ViewXSectionName.ReadStack();
            ViewAddDist.ReadStack();
        }
        #endregion

        #region Initializeメソッド
        /// <summary>
        /// 画面構成の初期化が完了したタイミングで呼ばれる。
        /// 開くたびに毎回破棄して作り直しになっているが、Activityのインスタンスが保持されず復元される際にはここが呼ばれない点に注意。
        /// </summary>
        public override void OnInitialzeView()
        {
            base.OnInitialzeView();
            // Only Edit mode prefills the fields from the stored record; New and Next keep the
            // base defaults.
            if (XSecManageData.XSectionManageType == XSectionManageType.Edit)
            {
                ViewXSectionName.Item = XSecManageData.XMeasurePnts.Name;
                ViewAddDist.Item = XSecManageData.XMeasurePnts.CumulativeDist;
            }
        }


        /// <summary>
        /// 横断位置選択のsetter。
        /// </summary>
        /// <param name="xSection"></param>
        public override void SetUserXSection(XSection xSection)
        {
            // Only the distance is taken from the chosen section; the name field is handled by the
            // picker.
            ViewAddDist.Item = xSection.CumulativDist;
        }

        #endregion
    }
}
