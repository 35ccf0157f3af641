/*
 * A settings tab for the ranging accuracy of the current target setting, which applies to TS only.
 * The options are three MeasureAccuracy values, labelled with TargetSetData's own text. The shown
 * value is read from TargetSetReg.ReadCurrent each time the tab opens. DoWork saves only on TS,
 * through Store, which reads the current target setting, changes only its accuracy and writes it
 * back.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「測距の初期設定」画面 クラス（TS は現在のターゲット設定の測定精度）
    /// </summary>
    public class InitSettRangingView : BaseView
    {
        #region == コンストラクタ ==

        /// <param name="isTS">TS 用の画面なら true（GNSS には測距の精度がない）</param>
        public InitSettRangingView(bool isTS)
        {
            // IsTS is set first, because Initialize uses it to hide the selector on GNSS.
            IsTS = isTS;
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            // タイトル
            ViewTitle = Resources.MainMenu_Utility_InitSett;

            // 測定精度（表示文字はターゲット設定と同じもの）
            ViewAccuracy = new ViewObject();
            ViewAccuracy.ViewControlType = ViewControlType.Select;
            ViewAccuracy.TextMain = Resources.UtilityInitSettTab_Ranging;
            ViewAccuracy.IsGoneIcon = true;
            foreach (MeasureAccuracy accuracy in new[] { MeasureAccuracy.Accurate, MeasureAccuracy.Normal, MeasureAccuracy.coarse })
            {
                // A throwaway TargetSetData supplies the label, so the text matches the target
                // setting screen.
                var target = new TargetSetData();
                target.Accuracy = accuracy;
                ViewAccuracy.StackList.Add(new SelectItemData(accuracy, target.AccuracyStr));
            }
            ViewAccuracy.Visible = IsTS;
            ViewList.Add(ViewAccuracy);
        }

        #endregion

        #region Property

        /// <summary>TS 用の画面か</summary>
        private bool IsTS { get; set; }

        /// <summary>測定精度</summary>
        public ViewObject ViewAccuracy { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Ranging; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // The current target's accuracy is loaded even on GNSS, where the control is hidden.
            TargetSetData target = TargetSetReg.ReadCurrent();
            ViewAccuracy.SelectItemData.Data = target.Accuracy;
        }

        /// <summary>
        /// レジストリ書込み（現在のターゲット設定の精度だけを変える）
        /// </summary>
        public void DoWork()
        {
            // On GNSS nothing is written, so the stored accuracy stays as it was.
            if (IsTS)
            {
                Store((MeasureAccuracy)ViewAccuracy.SelectItemData.Data);
            }
        }

        /// <summary>
        /// 現在のターゲット設定の測定精度を保存する
        /// </summary>
        public static void Store(MeasureAccuracy accuracy)
        {
            // The whole current target setting is read and written back, so only its accuracy
            // changes.
            TargetSetData target = TargetSetReg.ReadCurrent();
            target.Accuracy = accuracy;
            TargetSetReg.WriteCurrent(target);
        }

        #endregion
    }
}
