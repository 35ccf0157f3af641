/*
 * Shows a settings page with two distance entries, a minimum and a maximum scan range, each with a
 * checkbox that switches the entry on or off. OnInitialzeView loads both distances and flags from
 * ScanRangePrmIO. DoWork validates the entries, derives the overall Enable flag, writes the
 * parameters and then saves both entries to their stacks. A pick made on the page reaches the
 * selected entry through OnSetStackItems.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測量スキャン制御距離設定ビュー
    /// </summary>
    public class SurveyScanRangeSettingsView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyScanRangeSettingsView()
           : base()
        {
            Initalize();

            return;
        }

        #region 内部メソッド

        /// <summary>
        /// 初期化を行います
        /// </summary>
        private void Initalize()
        {

            // リストの初期化
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.SurveyScanSettings_Title;

            // Both entries accept 0 to 10000 and keep their own stack under distinct paths, so
            // their histories stay separate.
            ViewScanRangeMinimum = new ViewDisanceBool();
            ViewScanRangeMinimum.TextMain = Properties.Resources.SurveyScanRange_Min;
            ViewScanRangeMinimum.Min = (Distance)0d;
            ViewScanRangeMinimum.Max = (Distance)10000d;
            ViewScanRangeMinimum.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewScanRangeMinimum.StackPath = StackTool.GetStackPath(null, "SurveyScan\\RangeMinimum");
            // SelectItemBoolChanged fires when the checkbox changes, and the handler then enables
            // the distance to match.
            ViewScanRangeMinimum.SelectItemBoolChanged += new EventHandler(ViewScanRangeEnableMin_SelectedChanged);
            ViewList.Add(ViewScanRangeMinimum);

            ViewScanRangeMaximum = new ViewDisanceBool();
            ViewScanRangeMaximum.TextMain = Properties.Resources.SurveyScanRange_Max;
            ViewScanRangeMaximum.Min = (Distance)0d;
            ViewScanRangeMaximum.Max = (Distance)10000d;
            ViewScanRangeMaximum.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewScanRangeMaximum.StackPath = StackTool.GetStackPath(null, "SurveyScan\\RangeMaximum");
            ViewScanRangeMaximum.SelectItemBoolChanged += new EventHandler(ViewScanRangeEnableMax_SelectedChanged);
            ViewList.Add(ViewScanRangeMaximum);

            return;
        }


        /// <summary>
        /// 最小距離の使用状態が変更されたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewScanRangeEnableMin_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Ties the entry's Enabled state to its checkbox, and any exception is shown to
                // the user instead of escaping the event.
                ViewScanRangeMinimum.Enabled = ViewScanRangeMinimum.ItemBool;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

            return;
        }

        /// <summary>
        /// 最大距離の使用状態が変更されたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewScanRangeEnableMax_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Applies the same rule as the minimum entry to the maximum entry.
                ViewScanRangeMaximum.Enabled = ViewScanRangeMaximum.ItemBool;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

            return;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 最小距離
        /// </summary>
        public ViewDisanceBool ViewScanRangeMinimum { get; private set; }

        /// <summary>
        /// 最大距離
        /// </summary>
        public ViewDisanceBool ViewScanRangeMaximum { get; private set; }

        /// <summary>
        /// ビュータブ文字列
        /// </summary>
        public static string TabName { get { return Properties.Resources.SurveyScanRange_Title; } }


        #endregion


        #region 仮想関数（オーバーライド）

        /// <summary>
        /// 初期化する時に呼ばれます
        /// </summary>
        public override void OnInitialzeView()
        {
            ScanRangePrmIO Scan = new ScanRangePrmIO();

            Scan.Read();
            ViewScanRangeMinimum.Item = Scan.Minimum;
            ViewScanRangeMinimum.ItemBool = Scan.EnableMinimum;
            ViewScanRangeMaximum.Item = Scan.Maximum;
            ViewScanRangeMaximum.ItemBool = Scan.EnableMaximum;
        }

        /// <summary>
        /// 設定内容をチェックして保存します
        /// </summary>
        /// <returns>保存できた場合はtrue</returns>
        public bool DoWork()
        {
            ScanRangePrmIO Scan = new ScanRangePrmIO();

            // Reading before overwriting keeps any other range parameter fields at their stored
            // values when Write runs.
            Scan.Read();
            Scan.Minimum = ViewScanRangeMinimum.Item;
            Scan.EnableMinimum = ViewScanRangeMinimum.ItemBool;
            Scan.Maximum = ViewScanRangeMaximum.Item;
            Scan.EnableMaximum = ViewScanRangeMaximum.ItemBool;

            // チェックを行います
            // 最大距離より最小距離が大きい場合エラー
            if (Scan.EnableMinimum && Scan.EnableMaximum && (double)Scan.Maximum < (double)Scan.Minimum)
            {
                MesBox.ShowToast(Properties.Resources.CommonMessage_CheckInputData);
                // Returning here skips Write and WriteStack, so nothing from this attempt is
                // stored.
                return false;
            }             
            // 最小距離と最大距離が等しい場合はエラー
            if(Scan.EnableMinimum && Scan.EnableMaximum && Scan.Minimum == Scan.Maximum)
            {
                MesBox.ShowToast(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }

            // どちらか片方でもチェックがあった場合は有効
            if (Scan.EnableMinimum || Scan.EnableMaximum)
            {
                // Enable is on when at least one limit is on: minimum on with maximum off gives
                // true, and both off gives false.
                Scan.Enable = true;
            } 
            // どちらもチェックがない場合はfalse
            else if(Scan.EnableMinimum == false && Scan.EnableMaximum == false)
            {
                Scan.Enable = false;
            }            

            // PRMに書き込みを行います
            Scan.Write();

            // Runs only after the parameters have been written and both checks have passed.
            WriteStack();

            return true;
        }

        /// <summary>
        /// スタックに保存する
        /// </summary>
        private void WriteStack()
        {
            // Writes both entries to their stacks and then reads them back.
            ViewScanRangeMinimum.WriteStack();
            ViewScanRangeMaximum.WriteStack();
            ViewScanRangeMinimum.ReadStack();
            ViewScanRangeMaximum.ReadStack();

            return;
        }

        /// <summary>
        /// ビュー上で何かの設定を行ったときに呼ばれる
        /// </summary>
        /// <param name="item"></param>
        public async override System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // Routes the picked item to whichever range entry is selected; a pick made while any
            // other item is selected is ignored.
            if (this.SelItem == ViewScanRangeMinimum)
            {
                await ViewScanRangeMinimum.SetStackItem(item);
            }
            else if (this.SelItem == ViewScanRangeMaximum)
            {
                await ViewScanRangeMaximum.SetStackItem(item);
            }

            return;
        }
        #endregion
    }

}
