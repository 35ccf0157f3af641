/*
 * Builds the horizontal-angle origin screen and sends a new horizontal angle to the instrument
 * through TSControl. Initialize puts a live angle readout in ViewListTop, and puts the zero-set
 * menu entry followed by an angle input in ViewList. AddTSControl is the only place that stores
 * TSControl, so it has to run before the instance SetHA0, SetHAInput and OnAngleChanged can reach
 * the instrument; RemoveTSControl stops angle updates but leaves that property set. Every set path
 * ends in SetHAngle, which writes the angle, logs it, clears the station setup and may refresh the
 * map.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// HA原点設定画面
    /// </summary>
    public class SetupHorizontalAngleView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>HA0セット</summary>
            HA0Set,
            /// <summary>
            /// Alias with the same underlying value as HA0Set, so either name selects the same menu
            /// entry.
            /// </summary>
            _SetHA0 = HA0Set,
        }

        #region HA原点設定画面メインデータ

        /// <summary>
        /// HA原点設定画面データ
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// TS制御
        /// </summary>
        private TSControl TSControl { get; set; }

        /// <summary>
        /// 測角画面データ
        /// </summary>
        public ViewDetail ViewHorizontalAngle { get; set; }

        /// <summary>
        /// HA入力画面データ
        /// </summary>
        public ViewAngle ViewInputHA { get; set; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public SetupHorizontalAngleView(DataCenter dataCenter)
        {
            // DataCenter must be assigned before Initialize, and TSControl stays null here until
            // AddTSControl supplies one.
            DataCenter = dataCenter;
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            ViewTitle = Properties.Resources.HASetupTitle;
            LayoutType = LayoutType.SubMenu;
            ViewListTop = new System.Collections.Generic.List<BaseViewObject>();

            // 測角
            ViewHorizontalAngle = new ViewDetail();
            ViewHorizontalAngle.TextMain = Properties.Resources.Items_HA;
            // Initial readout before any angle event arrives: 90 / 180 × π gives π/2, about
            // 1.5708, which AppResources.ToString formats for display.
            ViewHorizontalAngle.TextData = AppResources.ToString((Angle)90d / (Angle)180d * (Angle)System.Math.PI);
            ViewListTop.Add(ViewHorizontalAngle);

            //HA0セット
            { var list = ViewList; ListTool.AddMenuItem(DrawableType.StationZeroSet, Properties.Resources.HASetupTitle_HA0, MenuItem.HA0Set, ref list); }

            //HA入力画面
            ViewInputHA = new ViewAngle();
            ViewInputHA.TextMain = Properties.Resources.HASetupTitle_HAInput;
            // Starts the input at 0, so SetHAInput without user entry sends the same angle as
            // SetHA0.
            ViewInputHA.Item = 0d;
            ViewInputHA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewInputHA.StackPath = StackTool.GetStackPath(null, "Common\\HorizontaAngle0");
            ViewList.Add(ViewInputHA);
        }

        #region HA0設置

        /// <summary>
        /// HA値設定とTSControlを引数としたHA0設置
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="tsControl"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task<bool> SetHA0(DataCenter dataCenter, TSControl tsControl)
        {
            // The && short-circuits: when IsSetHAngle returns false (no station, or the user
            // declines clearing an existing setup), the instrument is never touched and false is
            // returned.
            return await IsSetHAngle(dataCenter) && await SetHAngle(dataCenter, tsControl, 0d);
        }

        /// <summary>
        /// HA値設定とTSControlを使用したHA0設置
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> SetHA0()
        {
            // Unlike the static overload, this asks no confirmation question, so a caller that
            // needs it should await IsSetHAngle first.
            return await SetHAngle(DataCenter, TSControl, 0d);
        }

        /// <summary>
        /// HA値設定の入力値を使用したHA設定
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> SetHAInput()
        {
            // Saves the entered value to the input history before it is sent, so the entry is kept
            // even if the instrument rejects the angle.
            ViewInputHA.WriteStack();
            return await SetHAngle(DataCenter, TSControl, ViewInputHA.Item);
        }

        #endregion

        #region 関連メソッド

        /// <summary>
        /// HA設置確認
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        private static async System.Threading.Tasks.Task<bool> IsSetHAngle(DataCenter dataCenter)
        {
            // Returns false when there is no DataCenter or current station, and returns true
            // without asking when the station is not set up; otherwise the user's answer to the
            // clear-setup question decides.
            return dataCenter != null && dataCenter.CurrentStation != null && (!dataCenter.CurrentStation.SetupDone || await MesBox.ShowQuestionAsync(Properties.Resources.HASetupMessage_ClearStationSetup));
        }

        /// <summary>
        /// HA値設定
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="tsControl"></param>
        /// <param name="ha"></param>
        /// <returns></returns>
        private static async System.Threading.Tasks.Task<bool> SetHAngle(DataCenter dataCenter, TSControl tsControl, Angle ha)
        {
            // With no TSControl the instrument write and the log are skipped, yet the station
            // setups are still cleared and true is returned.
            if (tsControl != null)
            {
                await tsControl.IsFinishedAutoFocusing(5000);
                // On rejection the method returns before any setup is cleared, so station state
                // stays unchanged.
                if (!tsControl.SetHAngle(ha))
                {
                    MesBox.ShowError(Properties.Resources.StationMessage_FailedHASetting);
                    return false;
                }

                //記録ファイル出力
                if (dataCenter.LogWriter != null && dataCenter.CurrentStation != null)
                {
                    var log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
                    log.LogWriteSetHA(ha);
                }
            }
            // After a successful write, or with no TSControl, both the app's current station and
            // TSControl.Station drop their setup. TSControl.Station is reached through the type
            // because this method is static.
            if (dataCenter != null && dataCenter.CurrentStation != null)
            {
                dataCenter.CurrentStation.ClearSetup();
            }
            if (TSControl.Station != null)
            {
                TSControl.Station.ClearSetup();
            }
            SortItemData sortItemData = new SortItemData();
            sortItemData.ReadSortType(dataCenter);
            // Map entities are refreshed only when the saved sort settings use instrument
            // coordinates.
            if (sortItemData.UseInstrumentCoord)
            {
                dataCenter.SetVisibleMapEntitiy(sortItemData);
            }
            return true;
        }

        /// <summary>
        /// HA値更新関数を渡して、測角開始へ
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> IsSetHAngle()
        {
            return await SetupHorizontalAngleView.IsSetHAngle(DataCenter);
        }

        /// <summary>
        /// 測角開始
        /// </summary>
        /// <param name="angleChanedFunc"></param>
        public bool AddTSControl(System.EventHandler angleChanedFunc, ref TSControl tsControl)
        {
            //イベント設定「視準角が変更されると呼ばれます。」
            if (tsControl != null && angleChanedFunc != null)
            {
                // Subscribes, then enables updates, and stores the instance for OnAngleChanged and
                // the instance set methods; the ref argument itself is not replaced.
                tsControl.AngleChanged += angleChanedFunc;
                tsControl.AngleUpdateEnabled = true;
                TSControl = tsControl;
                // Raises the handler once right away, so the readout shows the current angle
                // without waiting for the instrument.
                angleChanedFunc.Invoke(this, new System.EventArgs());
                return true;
            }
            return false;
        }

        /// <summary>
        /// 測角終了
        /// </summary>
        /// <param name="angleChanedFunc"></param>
        public bool RemoveTSControl(System.EventHandler angleChanedFunc, ref TSControl tsControl)
        {
            // When no control is given, it returns false and leaves any subscription in place; the
            // stored TSControl property is never cleared here.
            if (tsControl != null)
            {
                tsControl.AngleUpdateEnabled = false;

                //イベント削除
                tsControl.AngleChanged -= angleChanedFunc;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 視準角が変更されると呼ばれます。
        /// </summary>
        public void OnAngleChanged()
        {
            try
            {
                if (TSControl != null && DataCenter != null && DataCenter.CurrentStation != null)
                {
                    // Shows the instrument HA relative to the station's back-sight angle. Any
                    // exception from reading or formatting goes to the unexpected-error dialog.
                    ViewHorizontalAngle.TextData = AppResources.ToStringHA(TSControl.MeasureAngleData.HA, DataCenter.CurrentStation.BackSightAngle);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region オーバーライド
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        /// <summary>
        /// 項目を選択した際に呼ばれます。
        /// </summary>
        /// <param name="item"></param>
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // Only the HA input item takes stack selections; selections for other items are
            // ignored.
            if (SelItem == ViewInputHA)
            {
                await ViewInputHA.SetStackItem(item);
            }
        }
        #endregion

    }
}
