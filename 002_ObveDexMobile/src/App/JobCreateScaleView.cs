/*
 * Lets the user pick the map scale factor for a new job from three options: the factor calculated
 * during import, the current setting, or a hand-edited value. Each option is a radio-style list
 * row whose linked detail view is shown only while that row is selected. The constructor stores
 * the import parameters, and OnInitialzeView then fills the three details from them and preselects
 * a row. WriteMapScale must be called only after that, because it reads the selected row. It reads
 * the value from whichever detail is visible and stores it in the job database. A hand-edited
 * value is also saved as a setting.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブ新規作成時の縮尺係数設定のビュー
    /// </summary>
    public class JobCreateScaleView : Common.BaseView
    {
        #region メンバー

        /// <summary>
        /// 選択済の縮尺係数
        /// </summary>
        private Common.BaseViewObject m_SelectedScaleItem;

        /// <summary>
        /// 編集モード丸め
        /// </summary>
        private readonly double round = 0.000001;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ無し禁止
        /// </summary>
        private JobCreateScaleView()
        {
            // Do Nothing
        }

        /// <summary>
        /// コンストラクタ(通常使用)
        /// </summary>
        /// <param name="xmlImportParam"></param>
        public JobCreateScaleView(DBManager.XmlImportParam xmlImportParam)
        {
            // Initialize builds the views first; the import parameters are only stored here and
            // are not read until OnInitialzeView runs.
            Intialize();

            XmlImportParam = xmlImportParam;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Intialize()
        {
            // Builds three detail views (auto, current, edit) and three list rows that act as
            // radio buttons, one per detail.
            ViewList = new System.Collections.Generic.List<Common.BaseViewObject>();
            LayoutType = Common.LayoutType.Normal;

            ViewScaleAuto = new Common.BaseViewObject();
            ViewScaleAuto.TextMain = Properties.Resources.JobManagerDetail_MapScale;
            ViewScaleAuto.ViewControlType = Common.ViewControlType.Detail;

            ViewScaleCurrent = new Common.BaseViewObject();
            ViewScaleCurrent.TextMain = Properties.Resources.JobManagerDetail_MapScale;
            ViewScaleCurrent.ViewControlType = Common.ViewControlType.Detail;

            // The edit detail is the only editable one; it shares the rounding step with the
            // display text and keeps its input history under the JobManager\Scale stack path.
            ViewScaleEdit = new Common.ViewDistance();
            ViewScaleEdit.TextMain = Properties.Resources.JobManagerDetail_MapScale;
            ViewScaleEdit.IsAddUnit = false;
            ViewScaleEdit.Round = round;
            ViewScaleEdit.ViewControlType = Common.ViewControlType.Edit;
            ViewScaleEdit.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewScaleEdit.StackPath = Common.StackTool.GetStackPath(null, @"JobManager\Scale");

            // 縮尺係数選択
            ViewItem1 = new Common.BaseViewObject();
            // SetData links each row to its detail object. The SelectedScaleItem setter and
            // WriteMapScale later read that link back through SelectItemData.Data.
            ViewItem1.TextMain = "自動計算値を採用する";
            ViewItem1.SetData(ViewScaleAuto, string.Empty);
            ViewItem1.ViewControlType = Common.ViewControlType.ListView;
            ViewList.Add(ViewItem1);

            ViewItem2 = new Common.BaseViewObject();
            ViewItem2.TextMain = "現在の設定値を採用する";
            ViewItem2.SetData(ViewScaleCurrent, string.Empty);
            ViewItem2.ViewControlType = Common.ViewControlType.ListView;
            ViewList.Add(ViewItem2);

            ViewItem3 = new Common.BaseViewObject();
            ViewItem3.TextMain = "縮尺係数を編集する";
            ViewItem3.SetData(ViewScaleEdit, string.Empty);
            ViewItem3.ViewControlType = Common.ViewControlType.ListView;
            ViewList.Add(ViewItem3);

            // The details follow the rows in ViewList, so the rows come first and the details
            // after them.
            ViewList.Add(ViewScaleAuto);
            ViewList.Add(ViewScaleCurrent);
            ViewList.Add(ViewScaleEdit);
        }

        /// <summary>
        /// XML取込みパラメータ
        /// </summary>
        private DBManager.XmlImportParam XmlImportParam { get; set; }

        /// <summary>
        /// ビューアイテム1
        /// </summary>
        private Common.BaseViewObject ViewItem1 { get; set; }

        /// <summary>
        /// ビューアイテム2
        /// </summary>
        private Common.BaseViewObject ViewItem2 { get; set; }

        /// <summary>
        /// ビューアイテム3
        /// </summary>
        private Common.BaseViewObject ViewItem3 { get; set; }


        /// <summary>
        /// 選択済の縮尺係数
        /// </summary>
        public Common.BaseViewObject SelectedScaleItem
        {
            get
            {
                return m_SelectedScaleItem;
            }
            // Acts as a radio group: selecting one row marks it on and shows its detail, and marks
            // every other row off and hides their details.
            set
            {
                // Anything that is not an enabled ListView row is ignored, with no change and no
                // error. value is dereferenced, so it must not be null.
                if ((value.ViewControlType == Common.ViewControlType.ListView) && value.Enabled)
                {
                    m_SelectedScaleItem = value;

                    foreach (Common.BaseViewObject item in ViewList)
                    {
                        if (item.ViewControlType == Common.ViewControlType.ListView)
                        {
                            // Compares references, not contents, so only the exact row object
                            // passed in counts as selected.
                            bool ret = ((object)item == (object)value);

                            // ラジオボタンのオンオフ切り替え
                            item.Image = ret ? AppResources.GetImage(DrawableType.Icon_RadioOn) : AppResources.GetImage(DrawableType.Icon_RadioOff);

                            // ビューの表示切替
                            if (item.SelectItemData.Data is Common.BaseViewObject)
                            {
                                (item.SelectItemData.Data as Common.BaseViewObject).Visible = ret;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自動計算値
        /// </summary>
        public Common.BaseViewObject ViewScaleAuto { get; set; }

        /// <summary>
        /// 現在の設定値
        /// </summary>
        public Common.BaseViewObject ViewScaleCurrent { get; set; }

        /// <summary>
        /// 編集値
        /// </summary>
        public Common.ViewDistance ViewScaleEdit { get; set; }

        #endregion

        #region 書込み処理

        /// <summary>
        /// 縮尺を書き込む
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        public bool WriteMapScale(DataCenter dataCenter)
        {
            // Returns false without writing anything when dataCenter is null; otherwise it saves
            // the scale and returns true.
            if (dataCenter != null)
            {
                // The value comes from whichever detail is currently visible, which is the detail
                // of the selected row.
                double scale = GetMapScale();

                DBManager.DBConnection dbConnection = dataCenter.DBConnection;
                // A new JobInfo on the open connection receives the scale and is written back
                // through UpdateDB.
                DBManager.JobInfo jobInfo = new DBManager.JobInfo(dbConnection);
                jobInfo.MapScale = scale;
                jobInfo.UpdateDB(dbConnection);

                // 手入力の場合は設定を保存
                if (SelectedScaleItem.SelectItemData.Data == (object)ViewScaleEdit)
                {
                    // Reached only when the edit row is selected, so values taken from the auto or
                    // current option are never stored as the scale setting.
                    JobPrm.WriteMapScale((Common.Distance)scale);
                }
                // Persists the edit field's input history whichever option was chosen.
                WriteStack();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 選択中の縮尺係数を取得する
        /// </summary>
        /// <returns></returns>
        private double GetMapScale()
        {
            // The setter keeps at most one detail visible, so checking them in the order auto,
            // current, edit finds the selected one.
            if (ViewScaleAuto.Visible)
            {
                return (double)(Common.Distance)ViewScaleAuto.SelectItemData.Data;
            }
            else if (ViewScaleCurrent.Visible)
            {
                return (double)(Common.Distance)ViewScaleCurrent.SelectItemData.Data;
            }
            else if (ViewScaleEdit.Visible)
            {
                return (double)(Common.Distance)ViewScaleEdit.SelectItemData.Data;
            }
            else
            {
                // If no detail is visible, for example before any row was selected, the empty
                // distance value is returned.
                return (double)Common.Distance.DataEmpty;
            }
        }

        /// <summary>
        /// 縮尺係数編集のスタック情報保存
        /// </summary>
        private void WriteStack()
        {
            // Writes the edit field's stack and then reads it back, so the field reflects the
            // stored history right after saving.
            ViewScaleEdit.WriteStack();
            ViewScaleEdit.ReadStack();
        }

        #endregion

        #region 画面表示

        /// <summary>
        /// 画面表示初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // XmlImportParam may be null; the values are then left empty.
            ViewScaleAuto.SetData(XmlImportParam == null ? Common.Distance.DataEmpty : (Common.Distance)XmlImportParam.CalcScaleFactor, ToString(XmlImportParam, true, round));

            // The auto detail is disabled when there are no import parameters or the calculated
            // factor is empty.
            if ((XmlImportParam == null) || ((Common.Distance)XmlImportParam.CalcScaleFactor == Common.Distance.DataEmpty))
            {
                ViewScaleAuto.Enabled = false;
            }

            // 現在の設定値はカレントジョブの縮尺係数がなく、拡張子がxmlの時はNULLになる
            ViewScaleCurrent.SetData(XmlImportParam == null ? Common.Distance.DataEmpty : (Common.Distance)XmlImportParam.ScaleFactor, ToString(XmlImportParam, false, round));

            // The edit field starts from the current scale factor, or from 0 when there are no
            // import parameters.
            ViewScaleEdit.Item = (Common.Distance)(double)(XmlImportParam == null ? 0f : (float)XmlImportParam.ScaleFactor);

            // 自動計算値にチェックする
            if ((XmlImportParam != null) && XmlImportParam.IsCalcScaleFactor && ((Common.Distance)XmlImportParam.CalcScaleFactor != Common.Distance.DataEmpty))
            {
                // The row is enabled before it is assigned, because the setter rejects disabled
                // rows.
                ViewItem1.Enabled = true;
                SelectedScaleItem = ViewItem1;
            }
            else // 現在の設定値にチェックする
            {
                // The auto row is disabled whenever it cannot be preselected, so the user cannot
                // pick it later. The current-value row becomes the default.
                ViewItem1.Enabled = false;
                SelectedScaleItem = ViewItem2;
            }
        }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        /// <param name="xmlImportParam"></param>
        /// <param name="mode"></param>
        /// <param name="round"></param>
        /// <returns></returns>
        private static string ToString(DBManager.XmlImportParam xmlImportParam, bool mode, double round)
        {
            if (xmlImportParam != null)
            {
                // mode true formats the calculated factor; mode false formats the current factor.
                Common.Distance distance = (Common.Distance)(mode ? xmlImportParam.CalcScaleFactor : xmlImportParam.ScaleFactor);

                return AppResources.ToString(distance, false, string.Empty, round);
            }
            // With no import parameters the text is empty.
            return string.Empty;
        }

        /// <summary>
        /// メニューのスタック
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override async System.Threading.Tasks.Task OnSetStackItems(Common.SelectItemData item)
        {
            // Stack menu items are forwarded only when the selected item is the edit field;
            // otherwise the call does nothing.
            if ((object)SelItem == (object)ViewScaleEdit)
            {
                await ViewScaleEdit.SetStackItem(item);
            }
        }

        #endregion
    }
}
