/*
 * Builds a settings screen of six numeric limits: three bounded ViewInt items with stack histories
 * and three ViewPrecision selectors that run from 0 to a maximum. OnInitialzeView loads the stored
 * values from a new MeasureSettingGNSSPrmIO and hides every item except the vertical mask for an
 * RTK base. DoWork saves the limits and stacks first. When the shared CommonData.MeasureSetting
 * exists, it then copies the values into it and lets CommonData.RecodeData adjust the minimum
 * satellite count. TabCountUp feeds the same shared counter that RecodeData checks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// モバイルGNSS利用制限画面
    /// </summary>
    public class MeasureSettingGNSSLimitView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MeasureSettingGNSSLimitView()
        {
            Initalize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.GNSS_MeasureSetting;
            LayoutType = LayoutType.Setting;

            ViewVerticalMask = new ViewInt();
            ViewVerticalMask.TextMain = Properties.Resources.CommonGNSS_VerticalMask;
            ViewVerticalMask.Min = 0;
            ViewVerticalMask.Max = 30;
            ViewVerticalMask.UnitString = Properties.Resources.CommonDetail_DegreetUnit;
            ViewVerticalMask.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Each ViewInt gets its own stack path under GNSSMsrSetting; the three ViewPrecision
            // selectors get none.
            ViewVerticalMask.StackPath = StackTool.GetStackPath(null, "GNSSMsrSetting\\VerticalMask");
            ViewList.Add(ViewVerticalMask);

            ViewMinSVS = new ViewInt();
            ViewMinSVS.TextMain = Properties.Resources.CommonGNSS_MinSVs;
            // The range is 4 to 10. RecodeData may later raise the shared value to 6 or 7, which
            // still lies inside this range.
            ViewMinSVS.Min = 4;
            ViewMinSVS.Max = 10;
            ViewMinSVS.UnitString = Properties.Resources.CommonGNSS_SVs;
            ViewMinSVS.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewMinSVS.StackPath = StackTool.GetStackPath(null, "GNSSMsrSetting\\MinSVS");
            ViewList.Add(ViewMinSVS);

            ViewPDOP = new ViewInt();
            ViewPDOP.TextMain = Properties.Resources.CommonGNSS_PDOP;
            ViewPDOP.Min = 1;
            ViewPDOP.Max = 30;
            ViewPDOP.UnitString = Properties.Resources.CommonDetail_LessThanUnit;
            ViewPDOP.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPDOP.StackPath = StackTool.GetStackPath(null, "GNSSMsrSetting\\PDOP");
            ViewList.Add(ViewPDOP);

            // ViewPrecision(50, ...) builds 51 choices, 0 through 50, and shows 0 as a fixed label
            // instead of a number.
            ViewHorizontalPrecision = new ViewPrecision(50, Properties.Resources.CommonDetail_PrismConstUnit);
            ViewHorizontalPrecision.TextMain = Properties.Resources.CommonGNSS_HorizontalPrecision;
            ViewList.Add(ViewHorizontalPrecision);

            ViewVerticalPrecision = new ViewPrecision(50, Properties.Resources.CommonDetail_PrismConstUnit);
            ViewVerticalPrecision.TextMain = Properties.Resources.CommonGNSS_VerticalPrecision;
            ViewList.Add(ViewVerticalPrecision);

            // The delay selector offers ten choices, 0 through 9, and uses the timeout unit
            // string.
            ViewDelayCorr = new ViewPrecision(9, Properties.Resources.CommunicationsTimeout_UnitString);
            ViewDelayCorr.TextMain = Properties.Resources.CommonGNSS_DelayCorr;
            ViewList.Add(ViewDelayCorr);
        }

        /// <summary>
        /// 仰角制限
        /// </summary>
        public ViewInt ViewVerticalMask { get; private set; }

        /// <summary>
        /// 最少衛星数
        /// </summary>
        public ViewInt ViewMinSVS { get; private set; }

        /// <summary>
        /// DOP値制限
        /// </summary>
        public ViewInt ViewPDOP { get; private set; }

        /// <summary>
        /// 規定水平精度
        /// </summary>
        public ViewPrecision ViewHorizontalPrecision { get; private set; }

        /// <summary>
        /// 規定垂直精度
        /// </summary>
        public ViewPrecision ViewVerticalPrecision { get; private set; }

        /// <summary>
        /// ネットワーク補正情報データ遅延制限
        /// </summary>
        public ViewPrecision ViewDelayCorr { get; private set; }

        /// <summary>
        /// RTK基地局であるか
        /// </summary>
        public bool IsRTKBase { get; set; }

        /// <summary>
        /// 画面を初期化する 派生側で処理を上書きすること
        /// </summary>
        public override void OnInitialzeView()
        {
            MeasureSettingGNSSPrmIO mPrm = new MeasureSettingGNSSPrmIO();
            mPrm.Read();
            ViewVerticalMask.Item = mPrm.LimitVerticalMask;
            ViewMinSVS.Item = mPrm.LimitMinSVS;
            // IsRTKBase is read here, so it must be set before this method runs. When it is true
            // only the vertical mask stays visible, although all six items still receive their
            // stored values.
            ViewMinSVS.Visible = (IsRTKBase == false);
            ViewPDOP.Item = mPrm.LimitPDOP;
            ViewPDOP.Visible = (IsRTKBase == false);
            ViewHorizontalPrecision.Item = mPrm.LimitHorizontalPrecision;
            ViewHorizontalPrecision.Visible = (IsRTKBase == false);
            ViewVerticalPrecision.Item = mPrm.LimitVerticalPrecision;
            ViewVerticalPrecision.Visible = (IsRTKBase == false);
            ViewDelayCorr.Item = mPrm.LimitDelayCorr;
            ViewDelayCorr.Visible = (IsRTKBase == false);
        }

        /// <summary>
        /// 作業実行処理
        /// </summary>
        public async Task DoWork()
        {
            // 設定保存
            WriteLimit();

            // スタック保存
            WriteStack();

            // Saving happens before this check and does not depend on it. When
            // CommonData.MeasureSetting is null, only the saved settings change, RecodeData is not
            // called, and TabCount keeps its value.
            if (CommonData.MeasureSetting != null)
            {
                // The values are copied before RecodeData runs so its check sees this screen's
                // MinSVS. If RecodeData raises that value, it writes the raised value through
                // WriteLimitMinSVS after the value WriteLimit saved above.
                CommonData.MeasureSetting.LimitVerticalMask = ViewVerticalMask.Item;
                CommonData.MeasureSetting.LimitMinSVS = ViewMinSVS.Item;
                CommonData.MeasureSetting.LimitPDOP = ViewPDOP.Item;
                CommonData.MeasureSetting.LimitHorizontalPrecision = ViewHorizontalPrecision.Item;
                CommonData.MeasureSetting.LimitVerticalPrecision = ViewVerticalPrecision.Item;
                CommonData.MeasureSetting.LimitDelayCorr = ViewDelayCorr.Item;
                await CommonData.RecodeData();
            }
        }

        /// <summary>
        /// TAB数インクリメント
        /// </summary>
        public void TabCountUp()
        {
            // This counter is shared with the satellite screen's TabCountUp. For example, one call
            // from each screen makes 2, which lets the next RecodeData go ahead.
            CommonData.TabCount++;
        }

        /// <summary>
        /// ネリ条件を保存する
        /// </summary>
        void WriteLimit()
        {
            // A fresh instance is used without calling Read, and only the six limit fields are set
            // before WriteLimit is called.
            MeasureSettingGNSSPrmIO mPrm = new MeasureSettingGNSSPrmIO();
            mPrm.LimitVerticalMask = ViewVerticalMask.Item;
            mPrm.LimitMinSVS = ViewMinSVS.Item;
            mPrm.LimitPDOP = ViewPDOP.Item;
            mPrm.LimitHorizontalPrecision = ViewHorizontalPrecision.Item;
            mPrm.LimitVerticalPrecision = ViewVerticalPrecision.Item;
            mPrm.LimitDelayCorr = ViewDelayCorr.Item;
            mPrm.WriteLimit();
        }

        /// <summary>
        /// 各項目のスタックファイルを書き込む
        /// </summary>
        protected void WriteStack()
        {
            // Only the three ViewInt items keep stacks. All three are written first, and then each
            // one is read again.
            ViewVerticalMask.WriteStack();
            ViewMinSVS.WriteStack();
            ViewPDOP.WriteStack();
            ViewVerticalMask.ReadStack();
            ViewMinSVS.ReadStack();
            ViewPDOP.ReadStack();
        }

        /// <summary>
        /// アイテムのスタックデータをセットする
        /// </summary>
        /// <param name="item">スタックデータ</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem is compared by reference with the three ViewInt items. A selection on any
            // ViewPrecision matches none of them, so the call does nothing.
            if (SelItem == ViewVerticalMask)
            {
                await ViewVerticalMask.SetStackItem(item);
                return;
            }
            if (SelItem == ViewMinSVS)
            {
                await ViewMinSVS.SetStackItem(item);
                return;
            }
            if (SelItem == ViewPDOP)
            {
                await ViewPDOP.SetStackItem(item);
                return;
            }
        }

        /// <summary>
        /// 精度設定リスト
        /// </summary>
        public class ViewPrecision : ViewObject
        {
            /// <summary>
            /// The constructor adds one entry per value from 0 to max inclusive, which gives max+1
            /// choices, and then starts at 0, the entry shown as the fixed label.
            /// </summary>
            public ViewPrecision(int max, string unitStr)
            {
                UnitString = unitStr;
                ViewControlType = ViewControlType.Select;
                for (int i = 0; i <= max; i++)
                {
                    StackList.Add(new SelectItemData(i, ToString(i, unitStr)));
                }
                Item = 0;
            }

            public int Item
            {
                get
                {
                    // The stored data is cast to int, which matches the int values the constructor
                    // passes to each entry.
                    return (int)SelectItemData.Data;
                }
                set
                {
                    // Setting a value builds the same text as the constructor's list entry for
                    // that value; for example, 12 with unit U gives "12 U".
                    SetData(value, ToString(value, UnitString));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            static private string ToString(int type, string unitString)
            {
                // Zero maps to this fixed label whatever the unit is. Any other value is followed
                // by a space and the unit, or stands alone when the unit is null or empty.
                if (type == 0) return "無効";

                string str = type.ToString();
                if (string.IsNullOrEmpty(unitString) == false)
                {
                    return $"{str} {unitString}";
                }
                return str;
            }
        }
    }
}
