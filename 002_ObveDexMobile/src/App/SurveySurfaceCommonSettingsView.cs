/*
 * Settings screen for the upper and lower height tolerances used in surface measurement. Initalize
 * builds a header and two distance inputs, each limited to ±99.999 and each keeping an input
 * history under its own stack path. OnInitialzeView fills the inputs from the stored surface
 * parameters. DoWork checks that the maximum is strictly greater than the minimum, saves the
 * values and then adds them to the history. OnSetStackItems puts a chosen history entry into
 * whichever input is selected.
 */
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 任意面管理共通設定画面のビュークラス
    /// </summary>
    public class SurveySurfaceCommonSettingsView : BaseView
    {
        #region Properties、フィールド

        /// <summary>
        /// スキャンデータクラス
        /// </summary>
        private ScanData Data { get; set; }

        /// <summary>
        /// 許容範囲(MAX)項目を取得します。
        /// </summary>
        public ViewDistance ViewToleranceMax { get; private set; }

        /// <summary>
        /// 許容範囲(MIN)項目を取得します。
        /// </summary>
        public ViewDistance ViewToleranceMin { get; private set; }

        #endregion

        /// <summary>
        ///  SurveySurfaceCommonSettingsViewメンバを初期化する
        /// <param name="data">ScanData値</param>
        /// </summary>
        public SurveySurfaceCommonSettingsView(ScanData data)
        {
            Data = data;
            Initalize();
        }

        /// <summary>
        /// トレランス項目などの画面表示するリストを生成して準備
        /// </summary>
        private void Initalize()
        {
            // A ViewDetail is added first and serves as the section heading for the two inputs.
            ViewList = new System.Collections.Generic.List<BaseViewObject>();

            LayoutType = LayoutType.Setting;

            ViewTitle = Properties.Resources.SurveySurfaceSettings_Title;

            var viewdetial = new ViewDetail();
            viewdetial.TextMain = Properties.Resources.SurveySurface_Torerance;
            ViewList.Add(viewdetial);

            ViewToleranceMax = new ViewDistance();
            ViewToleranceMax.TextMain = Properties.Resources.SurveySurface_ToreranceMax;
            // The range allows negative values, so the upper tolerance can be below zero as long
            // as it stays above the minimum.
            ViewToleranceMax.Min = -99.999;
            ViewToleranceMax.Max = 99.999;
            ViewToleranceMax.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); ;
            // Each input has its own stack path, so the histories for maximum and minimum are kept
            // separately.
            ViewToleranceMax.StackPath = StackTool.GetStackPath(null, @"SurfaceMeasure\ToleranceMax");
            ViewList.Add(ViewToleranceMax);

            ViewToleranceMin = new ViewDistance();
            ViewToleranceMin.TextMain = Properties.Resources.SurveySurface_ToreranceMin;
            ViewToleranceMin.Min = -99.999;
            ViewToleranceMin.Max = 99.999;
            ViewToleranceMin.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow); ;
            ViewToleranceMin.StackPath = StackTool.GetStackPath(null, @"SurfaceMeasure\ToleranceMin");
            ViewList.Add(ViewToleranceMin);
        }

        /// <summary>
        /// 表示される前に値を更新することができる簡易的
        /// </summary>
        public override void OnInitialzeView()
        {
            // Both inputs are reloaded from storage each time the view is about to show,
            // discarding any edits that were not saved.
            SurfacePrmIO prmIO = new SurfacePrmIO();
            prmIO.Read();

            ViewToleranceMax.Item = prmIO.ToleranceMax;
            ViewToleranceMin.Item = prmIO.ToleranceMin;
        }

        /// <summary>
        ///　タップ時に動作させ値の更新
        /// </summary>
        public bool DoWork()
        {
            // The stored parameters are read first, then the two tolerances are replaced, before
            // Write.
            SurfacePrmIO prmIO = new SurfacePrmIO();
            prmIO.Read();

            //値を更新
            prmIO.ToleranceMax = ViewToleranceMax.Item;
            prmIO.ToleranceMin = ViewToleranceMin.Item;

            // Example: maximum -0.01 and minimum 0.01 fail here. An error is shown and nothing is
            // written.
            if (prmIO.ToleranceMax < prmIO.ToleranceMin)
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }

            // Equal bounds, for example 0.02 and 0.02, are also rejected, so a saved range always
            // has a maximum strictly greater than its minimum.
            if (prmIO.ToleranceMax == prmIO.ToleranceMin)
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }

            //保存
            prmIO.Write();

            //補正項目をスタック
            WriteStack();

            // Returns true only after the values are saved and added to the history.
            return true;
        }
        /// <summary>
        /// 許容範囲の履歴は最大save回数までをスタック
        /// </summary>
        private void WriteStack()
        {
            // Each value is pushed to its history first, and then the history is read back so the
            // inputs offer the updated entries.
            ViewToleranceMax.WriteStack();
            ViewToleranceMin.WriteStack();

            ViewToleranceMax.ReadStack();
            ViewToleranceMin.ReadStack();
        }

        /// <summary>
        /// スタックアイテムのボタンが押されたときの
        /// </summary>
        /// <param name="item">項目</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            //トレランスの許容値が変更される場合
            if (SelItem == ViewToleranceMax)
            {
                // The chosen entry goes only to the input that is currently selected. If neither
                // input is selected, nothing changes.
                await ViewToleranceMax.SetStackItem(item);
                return;
            }
            //トレランスの許容値が変更される場合
            if (SelItem == ViewToleranceMin)
            {
                await ViewToleranceMin.SetStackItem(item);
                return;
            }
        }
    }
}
