/*
 * Builds the first page of limit settings as two section title rows followed by six distance
 * entries. The entries hold the lower and upper height difference, the lower and upper cross
 * distance difference, the upper centre line distance difference and the upper cross section
 * difference. Each entry gets its own range, rounding, millimetre display flag and history path.
 * OnInitialzeView copies values from a FormCtrlPrmIO into the entries. DoWork reads the stored
 * values again, replaces those six from the entries, writes them back, then writes and reloads
 * every entry's history. OnSetStackItems forwards a picked history item to whichever of the six
 * entries is currently selected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ApStrings = ObveDex.Mobile.App.Properties.Resources;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// リミット設定（1ページ目）
    /// </summary>
    public class AppSettFormCtrlLimit1View : BaseView
    {
        #region プロパティ

        /// <summary>
        /// 設計高さ差高さ上限
        /// </summary>
        public ViewDistance ViewHMax { get; private set; }

        /// <summary>
        /// 設計高さ差高さ下限
        /// </summary>
        public ViewDistance ViewHMin { get; private set; }

        /// <summary>
        /// 設計横断距離差横断距離上限
        /// </summary>
        public ViewDistance ViewWMax { get; private set; }

        /// <summary>
        /// 設計横断距離差横断距離下限
        /// </summary>
        public ViewDistance ViewWMin { get; private set; }

        /// <summary>
        /// 設計中心線距離差上限
        /// </summary>
        public ViewDistance ViewCL { get; private set; }

        /// <summary>
        /// 横断面差上限
        /// </summary>
        public ViewDistance ViewCross { get; private set; }

        /// <summary>
        /// タブ名称
        /// </summary>
        public static string TabName { get { return ApStrings.FormCtrlSettings_Tab1; } }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        public AppSettFormCtrlLimit1View()
        {
            // Only the layout is built here; the entry values are filled in later by
            // OnInitialzeView.
            Initialize();
        }
        #endregion

        #region 初期化

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // A new list replaces any earlier one, and the order of the Add calls below sets the
            // on-screen order: height title, HMin, HMax, width title, WMin, WMax, CL, Cross.
            ViewList = new List<BaseViewObject>();

            // This uses the same title resource as the debug tab, so both pages share one heading.
            ViewTitle = Properties.Resources.AppSettTitle_FormCtrl;

            this.LayoutType = LayoutType.Setting;

            // 設計高さ差
            ViewTitle TitleHeight = new ViewTitle();
            // Title rows are local objects that are not kept in properties, so they take part in
            // neither loading, saving nor history.
            TitleHeight.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffHeight;
            TitleHeight.IsGoneIcon = true;
            this.ViewList.Add(TitleHeight);

            // 設計高さ差高さ下限
            ViewHMin = new ViewDistance();
            ViewHMin.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffHeightMin;
            ViewHMin.IsGoneIcon = true;
            ViewHMin.IsDspMilli = true;
            // Lower-limit entries run from a negative bound up to zero, and upper-limit entries
            // from zero up to a positive bound. Here the height pair is -500 to 0 and 0 to 500.
            ViewHMin.Min = -500;
            ViewHMin.Max = 0;
            ViewHMin.Round = 1;
            ViewHMin.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Each entry has its own path key under FormCtrlSettingsLimit, so the six histories
            // are kept apart.
            ViewHMin.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\DiffHeightMin");
            ViewList.Add(ViewHMin);

            // 設計高さ差高さ上限
            ViewHMax = new ViewDistance();
            ViewHMax.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffHeightMax;
            ViewHMax.IsGoneIcon = true;
            ViewHMax.IsDspMilli = true;
            ViewHMax.Min = 0;
            ViewHMax.Max = 500;
            ViewHMax.Round = 1;
            ViewHMax.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHMax.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\DiffHeightMax");
            ViewList.Add(ViewHMax);

            // 設計横断距離差
            ViewTitle TitleWidth = new ViewTitle();
            TitleWidth.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffWidth;
            TitleWidth.IsGoneIcon = true;
            ViewList.Add(TitleWidth);

            // 設計横断距離差横断距離下限
            ViewWMin = new ViewDistance();
            ViewWMin.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffWidthMin;
            ViewWMin.IsGoneIcon = true;
            ViewWMin.IsDspMilli = true;
            // The width pair has a narrower range than the height pair: -100 to 0 and 0 to 100.
            ViewWMin.Min = -100;
            ViewWMin.Max = 0;
            ViewWMin.Round = 1;
            ViewWMin.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewWMin.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\DiffWidthMin");
            ViewList.Add(ViewWMin);

            // 設計横断距離差横断距離上限
            ViewWMax = new ViewDistance();
            ViewWMax.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffWidthMax;
            ViewWMax.IsGoneIcon = true;
            ViewWMax.IsDspMilli = true;
            ViewWMax.Min = 0;
            ViewWMax.Max = 100;
            ViewWMax.Round = 1;
            ViewWMax.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewWMax.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\DiffWidthMax");
            ViewList.Add(ViewWMax);

            // 設計中心線距離差上限
            ViewCL = new ViewDistance();
            // The centre line and cross section values have only an upper limit; CL allows 0 to
            // 500 and Cross allows 0 to 100.
            ViewCL.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffCL;
            ViewCL.IsGoneIcon = true;
            ViewCL.IsDspMilli = true;
            ViewCL.Min = 0;
            ViewCL.Max = 500;
            ViewCL.Round = 1;
            ViewCL.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewCL.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\DiffCL");
            ViewList.Add(ViewCL);

            // 横断面差上限
            ViewCross = new ViewDistance();
            // The label reuses the same resource string as the cross-section selector on the debug
            // tab.
            ViewCross.TextMain = Properties.Resources.FormCtrlSettings_LimitDiffCross;
            ViewCross.IsGoneIcon = true;
            ViewCross.IsDspMilli = true;
            ViewCross.Min = 0;
            ViewCross.Max = 100;
            ViewCross.Round = 1;
            ViewCross.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewCross.StackPath = StackTool.GetStackPath(null, "FormCtrlSettingsLimit\\DiffCross");
            ViewList.Add(ViewCross);
        }
        #endregion

        #region メソッド

        /// <summary>
        /// データ
        /// </summary>
        public override void OnInitialzeView()
        {
            // A new FormCtrlPrmIO is created and read on every call, so the entries show the
            // values stored at that moment.
            var io = new FormCtrlPrmIO();
            io.Read();

            // 設計高さ差
            ViewHMin.Item = io.DiffHeightLo;
            // The Lo values go to the Min entries and the Hi values to the Max entries. The ranges
            // above depend on this pairing, for example the negative range of HMin fits
            // DiffHeightLo.
            ViewHMax.Item = io.DiffHeightHi;

            // 設計横断距離差
            ViewWMin.Item = io.DiffWidthLo;
            ViewWMax.Item = io.DiffWidthHi;

            // 設計中心線距離差
            ViewCL.Item = io.DiffCLLength;

            // 横断面差
            ViewCross.Item = io.DiffXSection;
        }

        /// <summary>
        /// 設定書き込み処理
        /// </summary>
        public void DoWork()
        {
            // Read runs first so the object starts from the stored values and only the six fields
            // set below are replaced before Write.
            var io = new FormCtrlPrmIO();

            // ファイルから読み込む
            io.Read();

            // 画面から値を受け取る
            // 設計高さ差
            io.DiffHeightLo = ViewHMin.Item;
            // This mirrors the pairing used in OnInitialzeView, so a value that is loaded and then
            // saved without change lands in the same field.
            io.DiffHeightHi = ViewHMax.Item;

            // 設計横断距離差
            io.DiffWidthLo = ViewWMin.Item;
            io.DiffWidthHi = ViewWMax.Item;

            // 設計中心線距離差
            io.DiffCLLength = ViewCL.Item;

            // 横断面差
            io.DiffXSection = ViewCross.Item;


            //ファイルに書き込みを行う
            io.Write();

            // 履歴保存処理
            this.WriteStack();
        }

        #region 履歴

        // 履歴保存処理
        private void WriteStack()
        {
            // 設計高さ差
            ViewHMin.WriteStack();
            // All six histories are written before any is read back.
            ViewHMax.WriteStack();

            // 設計横断距離差
            ViewWMin.WriteStack();
            ViewWMax.WriteStack();

            // 設計中心線距離差
            ViewCL.WriteStack();

            // 横断面差
            ViewCross.WriteStack();

            // 設計高さ差
            ViewHMin.ReadStack();
            // Each history is reloaded after the writes, so each entry's list of past values
            // includes what was just saved.
            ViewHMax.ReadStack();

            // 設計横断距離差
            ViewWMin.ReadStack();
            ViewWMax.ReadStack();

            // 設計中心線距離差
            ViewCL.ReadStack();

            // 横断面差
            ViewCross.ReadStack();
        }
        #endregion

        /// <summary>
        /// フォーカスが外れた時、履歴を表示
        /// </summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            //---------------------------------------------------------
            // 設計高さ差
            if (SelItem == ViewHMin)
            {
                // The chain of else-if tests sends the item to at most one entry; if a title row
                // or nothing is selected, no branch runs and the item is dropped.
                await ViewHMin.SetStackItem(item);
            }
            else if (SelItem == ViewHMax)
            {
                await ViewHMax.SetStackItem(item);
            }

            //---------------------------------------------------------
            // 設計横断距離差
            else if (SelItem == ViewWMin)
            {
                await ViewWMin.SetStackItem(item);
            }
            else if (SelItem == ViewWMax)
            {
                await ViewWMax.SetStackItem(item);
            }

            //---------------------------------------------------------
            // 設計中心線距離差
            else if (SelItem == ViewCL)
            {
                await ViewCL.SetStackItem(item);
            }

            //---------------------------------------------------------
            // 横断面差
            else if (SelItem == ViewCross)
            {
                await ViewCross.SetStackItem(item);
            }
        }
        #endregion
    }
}
