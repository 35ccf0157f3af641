/*
 * Runs the fully automatic traverse screen as a thin wrapper around one TraverseAuto instance.
 * OnInitialzeView creates and initializes that instance, so it must run before DoAutoTurn,
 * DoStartMsr, the event handlers or the status properties, which all use it. Only GetDistData
 * events are passed on from the instrument. When the run ends, GetTraversePage uses
 * CurrentTraverseNum to choose the next Face2 page. SetCancel marks the run stopped and turns auto
 * mode off.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 追加求点のView
    /// </summary>
    public class SurveyTraverseAutoMeasureView : BaseView
    {
        #region <<< コンストラクタ・デストラクタ >>>

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="traverseData">追加求点データ</param>
        /// <param name="tsControl">TSクラス</param>
        public SurveyTraverseAutoMeasureView(TraverseData traverseData, TSControl tsControl)
        {
            TraverseData = traverseData;
            TSControl = tsControl;

            // The fields are set before Initalize, although Initalize does not use them.
            Initalize();
        }

        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            // Uses the Setting layout, unlike the SubMenu layout of the auto submenu.
            LayoutType = LayoutType.Setting;

            ViewTitle = Properties.Resources.SurveyTraverseTitle_AutoMsr;
        }
        #endregion <<< コンストラクタ・デストラクタ >>>

        #region <<< パブリックプロパティ >>>
        private TraverseData TraverseData { get; set; }
        /// <summary>TS制御クラス</summary>
        public TSControl TSControl { get; set; }
        private TraverseAuto TraverseAuto { get; set; }

        /// <summary>初期化</summary>
        public override void OnInitialzeView()
        {
            // A new TraverseAuto is created on each initialization, so any state of an earlier run
            // is dropped.
            TraverseAuto = new TraverseAuto(TraverseData, TSControl);
            TraverseAuto.AllInitialize();
        }

        /// <summary>角度を合わせる</summary>
        public bool DoAutoTurn()
        {
            // The record flag is reset before each turn, so IsRecored refers only to the current
            // turn.
            TraverseAuto.IsRecored = false;
            return TraverseAuto.AutoTurnAll();
        }

        /// <summary>測定開始</summary>
        public async Task<int> DoStartMsr()
        {
            // Returns the integer result of TraverseAuto.StarMsr unchanged.
            return await TraverseAuto.StarMsr();
        }

        /// <summary>TSからのデータ受信イベントハンドラ</summary>
        /// <param name="sender">イベント発信源</param>
        /// <param name="e">イベントデータ</param>
        public void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            // Only distance-data events reach TraverseAuto; every other event type is ignored.
            switch (e.EventType)
            {
                case MsrDistEventType.GetDistData:
                    TraverseAuto.OnEdmDataReceived();
                    break;
                default:
                    break;
            }
        }

        /// <summary>回転角度が変更された時の処理</summary>
        public async Task OnAngleChanged()
        {
            // Passes the angle change on and completes when TraverseAuto finishes its handling.
            await TraverseAuto.OnAngleChanged();
        }

        /// <summary>ページ番号の取得</summary>
        public TraversePage GetTraversePage()
        {
            // Copied to a local so the ref call can change the local without changing the
            // property.
            TraverseData tData = TraverseData;
            return GetTraversePage(ref tData);
        }

        /// <summary>ページ番号の取得</summary>
        /// <param name="traverseData">TraverseData</param>
        private static TraversePage GetTraversePage(ref TraverseData traverseData)
        {
            // With CurrentTraverseNum of 1 or less the 1L next-page rule applies; above 1 the 2R/L
            // rule applies. Both use Normal measure mode, whatever the mode of the session.
            if (GetIs1L(traverseData) == false)
            {
                return BaseTraverseMeasureFace2View.GetNextPage1L(TraverseData.MeasureMode.Normal,
                    ref traverseData);
            }
            else
            {
                return BaseTraverseMeasureFace2View.GetNextPage2RL(TraverseData.MeasureMode.Normal,
                    ref traverseData);
            }
        }

        /// <summary> TraverseDataを全自動をOFFに設定 </summary>
        public void SetCancel()
        {
            // Also turns off auto mode in the shared TraverseData, so other screens see the stop.
            IsCancel = true;
            TraverseData.AutoMode = TraverseData.AutoModeType.OFF;
        }

        /// <summary>写りやすさを設定</summary>
        /// <param name="mode">写りやすさを設定 true:設定する false:設定しない</param>
        public void SetEnablePrismLockedEvent(bool mode)
        {
            // The same flag goes to all three settings; nothing happens when TSControl is null.
            TSControl?.SetEnablePrismLockedEvent(mode, mode, mode);
        }
        #endregion

        #region <<< 全自動 >>>
        /// <summary> 記録するかのフラグ </summary>
        public bool IsRecored
        {
            // Like the other status properties, this reads TraverseAuto directly and needs
            // OnInitialzeView to have run.
            get { return TraverseAuto.IsRecored; }
        }

        /// <summary> 半自動が終わっているかのフラグ </summary>
        public bool IsCompleated
        {
            get { return TraverseAuto.IsCompleated; }
        }

        /// <summary> 角度がちゃんと取れているかのフラグ </summary>
        public bool? IsAngle
        {
            get { return TraverseAuto.IsAngle; }
        }

        /// <summary> 一段目なのかのフラグ </summary>
        public bool Is1L
        {
            // True when CurrentTraverseNum is greater than 1, for example 2 or more.
            get { return GetIs1L(this.TraverseData); }
        }

        /// <summary>始めの段なのか</summary>
        private static bool GetIs1L(TraverseData traverseData)
        {
            // traverseData.CurrentTraverseNum + 1が1Lになる
            return 1 < traverseData.CurrentTraverseNum;
        }
        /// <summary> 止めるor終了したかのフラグ</summary>
        public bool IsCancel { get; set; }
        #endregion
    }
}
