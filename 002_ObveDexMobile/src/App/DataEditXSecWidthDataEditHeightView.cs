/*
 * An edit screen for the height input and the width input of one cross-section record
 * (XMeasurePnts). Initialize builds a header and two distance inputs, each with a range, empty
 * allowed and its own stack path. OnInitialzeView sorts the record into benchmark, center-start
 * and center-reference cases, and SetViewDataMain uses these to set the labels and decide whether
 * the width input is hidden, read-only or editable. DoWork copies the inputs back into the record,
 * recomputes HeightCenter, writes the input stacks and saves through XMeasureControl.UpdateToDB.
 * It reads the mode flags set by OnInitialzeView, so that must run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// DataEditXSecWidthDataEditHeightView implements Edit's DataEditXSecWidthHeight.
    /// </summary>
    public class DataEditXSecWidthDataEditHeightView : BaseView
    {
        #region コンストラクター


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="dataCenter">DataCenter。</param>
        /// <param name="data">編集対象データ。</param>
        public DataEditXSecWidthDataEditHeightView(DataCenter dataCenter, XMeasurePnts data)
            : base()
        {
            this.DataCenter = dataCenter;
            this.XMeasurePnts = data;

            this.Initialize();
        }


        #endregion  // コンストラクター


        #region メソッド


        /// <summary>
        /// Initializeを行ったりするよ。
        /// </summary>
        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.DataEditXSecWidth_MenuItemEditHeight;
            this.LayoutType = LayoutType.Normal;


            // Top。
            this.ViewListTop = new List<BaseViewObject>();

            // Header。
            this.ViewXSectionName = new ViewDetail();
            this.ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            this.ViewListTop.Add(this.ViewXSectionName);


            // Data : 高さ。
            this.ViewHeightInput = new ViewDistance();
            // Height accepts -9999.99 to 99999.99, while the width below stops at 9999.99. Both
            // accept an empty entry.
            this.ViewHeightInput.Min = (Distance)(-9999.99);
            this.ViewHeightInput.Max = (Distance)99999.99;
            this.ViewHeightInput.AcceptEmpty = true;

            this.ViewHeightInput.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Height and width use different stack paths, so their stacks are stored apart.
            this.ViewHeightInput.StackPath = StackTool.GetStackPath(null, "XSecWidth\\HeightInput");
            this.ViewList.Add(this.ViewHeightInput);

            // Data : 幅(長さ)。
            this.ViewLength = new ViewDistance();
            this.ViewLength.Min = (Distance)(-9999.99);
            this.ViewLength.Max = (Distance)9999.99;
            this.ViewLength.AcceptEmpty = true;

            this.ViewLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewLength.StackPath = StackTool.GetStackPath(null, "XSecWidth\\WidthLenght");
            this.ViewList.Add(this.ViewLength);
        }


        /// <summary>
        /// 確定。
        /// </summary>
        public void DoWork()
        {
            // GetViewData fills epnt from the inputs before the stacks are written and the record
            // is saved.
            var epnt = this.XMeasurePnts;
            this.GetViewData(ref epnt);
            this.WriteStack();

            // 保存する。
            var ctrl = new XMeasureControl(this.DataCenter);
            // The record is saved after the stacks are written.
            ctrl.UpdateToDB(epnt);
        }


        /// <summary>
        /// Viewから編集結果を取得する。
        /// </summary>
        /// <param name="xMeasurePnts">編集対象のデータ。</param>
        private void GetViewData(ref XMeasurePnts xMeasurePnts)
        {
            if (xMeasurePnts != null)
            {
                // HtInput(入力値)
                xMeasurePnts.HeightInput = this.ViewHeightInput.Item;

                // ハイトセンター(読み取り専用)
                var calc = new XSecWidthCalc(this.DataCenter);
                // Computed after HeightInput is assigned. It passes this.XMeasurePnts rather than
                // the parameter.
                xMeasurePnts.HeightCenter = (double)calc.GetHeightCenter(this.XMeasurePnts);

                // 幅（センター・計算値を使わない・値入力不明） => 計算値幅になるので不要。
                // 幅（基準高さ値・計算値を使う・計算値入力不可） => 計算値幅になるので不要。
                // 幅（基準高さ値・計算値を使わない・値入力可） => 変更後の値で更新。
                if ((this.ModeCL == false) && (this.RefHeightCL == false)
                    && (this.ViewLength.Enabled) && (this.ViewLength.Visible))
                {   // 基準高さ値・計算値を使わない・値入力可。
                    xMeasurePnts.WidthInput = this.ViewLength.Item;
                }
            }
        }


        /// <summary>
        /// スタックを書く。
        /// </summary>
        protected void WriteStack()
        {
            // Each input writes its stack and then reads it back, so the inputs reload their
            // stacks after the write.
            this.ViewHeightInput.WriteStack();
            this.ViewLength.WriteStack();

            this.ViewHeightInput.ReadStack();
            this.ViewLength.ReadStack();
        }


        /// <summary>
        /// 初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
            // The three flags are set here before SetViewDataMain uses them. ModeCL and
            // RefHeightCL are read again by GetViewData during DoWork.
            this.ModeBM = DataEditXSecWidthDataEditHeightView.IsBenchMark(this.DataCenter, this.XMeasurePnts);
            this.ModeCL = DataEditXSecWidthDataEditHeightView.IsStartPosCenter(this.XMeasurePnts);
            this.RefHeightCL = DataEditXSecWidthDataEditHeightView.IsRefPosCenter(this.XMeasurePnts);

            this.SetViewDataMain(this.XMeasurePnts, this.ModeBM, this.ModeCL, this.RefHeightCL);

            // With no record the header shows an empty name.
            this.ViewXSectionName.TextData = (this.XMeasurePnts != null) ? this.XMeasurePnts.Name : string.Empty;
        }


        /// <summary>
        /// スタック項目を設定する。
        /// </summary>
        /// <param name="item">選択された項目。</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem is compared by reference with the two inputs; any other selection is
            // ignored.
            if (this.SelItem == this.ViewHeightInput)
            {
                await this.ViewHeightInput.SetStackItem(item);
            }
            else if (this.SelItem == this.ViewLength)
            {
                await this.ViewLength.SetStackItem(item);
            }
        }


        /// <summary>
        /// BM判定。
        /// </summary>
        /// <param name="dataCenter">DataCenter。</param>
        /// <param name="xMeasurePnts">縦横断データ。</param>
        private static bool IsBenchMark(DataCenter dataCenter, XMeasurePnts xMeasurePnts)
        {
            // Loads the child point records by XMeasurePntsID. The record counts as a benchmark
            // only when there are at least two children and the first is not a backsight and has
            // PointType BM. With a single child, the result is false.
            if ((dataCenter != null) && (xMeasurePnts != null))
            {
                var ctrl = new XMeasureControl(dataCenter);

                // 現地点のレコードを取得。
                var listXpnt = ctrl.SearchDbByParentID(xMeasurePnts.XMeasurePntsID);
                if ((listXpnt != null) && (listXpnt.Count >= 2))
                {
                    if ((listXpnt[0].BackSight == false) && (listXpnt[0].PointType == (int)XSecWidthEditPointType.BM))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 始端高さ値がセンターか判定する。
        /// </summary>
        /// <param name="xMeasurePnts">縦横断データ。</param>
        private static bool IsStartPosCenter(XMeasurePnts xMeasurePnts)
        {
            // Returns true for any HeightType other than BMWidth, WidthCenter or WidthWidth, and
            // false for a null record.
            if (xMeasurePnts != null)
            {
                if (xMeasurePnts.HeightType == XSecWidthCalc.BMWidth)
                {   // BM幅が選択されていたらセンターではない。
                    return false;
                }
                else if (xMeasurePnts.HeightType == XSecWidthCalc.WidthCenter)
                {   // センター・第1覚書が選択されていたらセンターではない。
                    return false;
                }
                else if (xMeasurePnts.HeightType == XSecWidthCalc.WidthWidth)
                {   // 幅が選択されていたらセンターではない。
                    return false;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// 基準高さ値がセンターか判定する。
        /// </summary>
        /// <param name="xMeasurePnts">縦横断データ。</param>
        private static bool IsRefPosCenter(XMeasurePnts xMeasurePnts)
        {
            // True when the start height is center. Otherwise true only for WidthCenter. For
            // example, HeightType WidthCenter gives ModeCL false but RefHeightCL true.
            if (DataEditXSecWidthDataEditHeightView.IsStartPosCenter(xMeasurePnts))
            {
                return true;
            }
            else
            {
                if (xMeasurePnts.HeightType == XSecWidthCalc.WidthCenter)
                {
                    return true;
                }
                else if (xMeasurePnts.HeightType == XSecWidthCalc.WidthWidth)
                {
                    return false;
                }
            }
            return false;
        }


        /// <summary>
        /// 編集画面の表示を設定する。
        /// </summary>
        /// <param name="xMeasurePnts">縦横断データ。</param>
        /// <param name="modeBM">BM地点かどうか。</param>
        /// <param name="modeCL">始端高さ値がセンターか判定する。</param>
        /// <param name="refHeightCL">基準高さ値がセンターか判定する。</param>
        private void SetViewDataMain(XMeasurePnts xMeasurePnts, bool modeBM, bool modeCL, bool refHeightCL)
        {
            // Benchmark records use the BM label and choose center or width only by modeCL, so
            // refHeightCL has no effect on them. Other records use the center view when either
            // flag is set, and the width view with the width label only when both are false.
            if (modeBM)
            {
                if (modeCL)
                {   // BM・センターである。
                    this.SetViewData_Center(xMeasurePnts, Properties.Resources.DataEditXSecWidth_EditHeightBM);
                }
                else
                {   // BM・センターではない。
                    this.SetViewData_Width(xMeasurePnts, Properties.Resources.DataEditXSecWidth_EditHeightBM);
                }
            }
            else
            {
                if (modeCL)
                {   // センターである。
                    this.SetViewData_Center(xMeasurePnts, Properties.Resources.DataEditXSecWidth_EditHeigthCL);
                }
                else
                {
                    if (refHeightCL)
                    {   // 基準高さ値はセンターである。
                        this.SetViewData_Center(xMeasurePnts, Properties.Resources.DataEditXSecWidth_EditHeigthCL);
                    }
                    else
                    {   // センターではないし、基準高さ値もセンターではない。
                        this.SetViewData_Width(xMeasurePnts, Properties.Resources.DataEditXSecWidth_EditHeightWidth);
                    }
                }
            }
        }


        /// <summary>
        /// The width input is hidden, so GetViewData never writes WidthInput from this layout.
        /// </summary>
        private void SetViewData_Center(XMeasurePnts xMeasurePnts, string input)
        {
            this.ViewHeightInput.TextMain = input;
            this.ViewHeightInput.Item = xMeasurePnts.HeightInput;

            // 幅は表示しない。
            this.ViewLength.Visible = false;
        }


        /// <summary>
        /// The width input has three states. It is hidden when the calculated Width is DataEmpty.
        /// It is editable and shows WidthInput when that value is set. Otherwise it shows the
        /// calculated Width read-only.
        /// </summary>
        private void SetViewData_Width(XMeasurePnts xMeasurePnts, string input)
        {
            this.ViewHeightInput.TextMain = input;
            this.ViewHeightInput.Item = xMeasurePnts.HeightInput;
            this.ViewLength.TextMain = Properties.Resources.DataEditXSecWidth_EditLengthWidth;

            if (xMeasurePnts.Width == Distance.DataEmpty)
            {   // 幅なし。
                this.ViewLength.Visible = false;
            }
            else if (xMeasurePnts.WidthInput != Distance.DataEmpty)
            {   // 幅あり。
                this.ViewLength.Enabled = true;
                this.ViewLength.Item = xMeasurePnts.WidthInput;
            }
            else
            {   // 計算値幅を元に表示。
                // Disabled here, so DoWork will not save the calculated width as an input value.
                this.ViewLength.Enabled = false;
                this.ViewLength.Item = xMeasurePnts.Width;
            }
        }


        #endregion  // メソッド


        #region プロパティ


        /// <summary>
        /// DataCenter。
        /// </summary>
        private DataCenter DataCenter
        {
            // Set in the constructor; used for the benchmark lookup, the HeightCenter calculation
            // and saving.
            get;
            set;
        }


        /// <summary>
        /// 編集対象データ。
        /// </summary>
        private XMeasurePnts XMeasurePnts
        {
            // Set in the constructor; DoWork fills this same reference from the inputs before
            // saving.
            get;
            set;
        }


        /// <summary>
        /// BM判定。
        /// </summary>
        private bool ModeBM
        {
            // Set in OnInitialzeView from IsBenchMark; affects only the label and layout choice.
            get;
            set;
        }


        /// <summary>
        /// 始端高さ判定なのか幅の高さ判定なのかを判定する。
        /// </summary>
        private bool ModeCL
        {
            // Holds the result of IsStartPosCenter, set in OnInitialzeView and read by
            // GetViewData.
            get;
            set;
        }


        /// <summary>
        /// 基準高さ荷重なのか幅の高さ判定なのかを判定する。
        /// </summary>
        private bool RefHeightCL
        {
            // Holds the result of IsRefPosCenter; true also whenever ModeCL is true.
            get;
            set;
        }


        /// <summary>
        /// ヘッダー。
        /// </summary>
        public ViewDetail ViewXSectionName
        {
            get;
            private set;
        }


        /// <summary>
        /// 高さ（入力値）。
        /// </summary>
        public ViewDistance ViewHeightInput
        {
            // Its label depends on the layout SetViewDataMain chooses, and it always shows
            // HeightInput.
            get;
            private set;
        }


        /// <summary>
        /// 長さ。
        /// </summary>
        public ViewDistance ViewLength
        {
            // Hidden, read-only or editable as set by SetViewData_Center or SetViewData_Width.
            get;
            private set;
        }


        #endregion  // プロパティ
    }
}
