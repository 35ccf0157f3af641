/*
 * Builds the shared GNSS measurement settings screen as an ordered list of view items: antenna
 * type, averaging count, antenna height, antenna offset, total antenna height, record type,
 * measure mode, bubble limit and bubble sensitivity. The antenna is fixed to the ID reported by a
 * connected receiver, or else to the saved setting. Offset and total height are derived values:
 * two event handlers recompute total height as the antenna offset plus the entered height whenever
 * either input changes. Derived screens fill the items with values and call SetEvent and
 * UnSetEvent to attach and detach the antenna-type link. WriteStack and OnSetStackItems pass
 * edit-history values to the three numeric inputs.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using System.Threading.Tasks;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測定開始画面の
    /// </summary>
    public abstract class BaseMeasureSettingGNSSView : BaseView
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public BaseMeasureSettingGNSSView(GNSSControl gnssControl)
        {
            // GNSSControl must be assigned before Initalize runs, because Initalize and
            // View_MeasureMode read it to choose the antenna and the measure options.
            GNSSControl = gnssControl;
            Initalize();
        }

        /// <summary>
        /// gnsscontrol
        /// </summary>
        public GNSSControl GNSSControl { get; set; }

        #region "初期化処理"
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initalize()
        {
            // The order of additions fixes the order in which items appear on the screen.
            ViewList = new List<BaseViewObject>();

            //タイトルそのほかの設定
            ViewTitle = Properties.Resources.GNSS_MeasureSetting;
            LayoutType = LayoutType.Setting;

            // アンテナは強制的に取得したものを表示する
            MeasureSettingGNSSPrmIO io = new MeasureSettingGNSSPrmIO();
            io.Read();
            // A connected receiver's reported antenna takes priority over the saved setting; the
            // saved value is used only when no control is passed.
            AntennaVM.Antenna_ID antennaid = GNSSControl != null ? (AntennaVM.Antenna_ID)GNSSControl.InstInformation.AntennaID : io.AntennaID;

            // The antenna selector lists only this one antenna, so the user sees it but cannot
            // switch to another.
            ViewAntennaType = new View_AntenaType(antennaid);
            ViewList.Add(ViewAntennaType);

            //平均化回数
            ViewAverageCount = new ViewInt();
            ViewAverageCount.TextMain = Properties.Resources.TargetSet_AverageCount;
            ViewAverageCount.Min = 1;
            ViewAverageCount.Max = 99;
            ViewAverageCount.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewAverageCount.StackPath = StackTool.GetStackPath(null, @"GNSSMsrSetting\AverageCount");
            ViewList.Add(ViewAverageCount);

            //アンテナ高
            ViewAntennaHeight = new ViewDistance();
            ViewAntennaHeight.TextMain = Properties.Resources.CommonGNSS_AntennaHeight;
            ViewAntennaHeight.Min = (Distance)0.000;
            ViewAntennaHeight.Max = (Distance)99.999;
            ViewAntennaHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewAntennaHeight.StackPath = StackTool.GetStackPath(null, @"GNSSMsrSetting\AntennaHeight");
            // Only the height input is linked here; the antenna-type link is attached later
            // through SetEvent so derived screens decide when it becomes active.
            ViewAntennaHeight.SelectedChanged += this.antennaHeight_SelectedChanged;
            ViewList.Add(ViewAntennaHeight);

            //アンテナオフセット
            ViewAntennaOffset = new ViewDistance();
            ViewAntennaOffset.TextMain = Properties.Resources.CommonGNSS_AntennaOffset;
            // Offset and total height are shown read-only because the change handlers compute
            // them.
            ViewAntennaOffset.Editable = false;
            ViewList.Add(ViewAntennaOffset);

            //総合アンテナ高
            ViewAntennaTotalHeight = new ViewDistance();
            ViewAntennaTotalHeight.TextMain = Properties.Resources.CommonGNSS_AntennaTotalHeight;
            ViewAntennaTotalHeight.Editable = false;
            ViewList.Add(ViewAntennaTotalHeight);

            //計算種別
            ViewRecordType = new View_RecordType();
            ViewList.Add(ViewRecordType);

            //測定方法
            ViewMeasureMode = new View_MeasureMode(GNSSControl);
            ViewList.Add(ViewMeasureMode);

            //気泡管限界
            ViewBubbleLimit = new ViewInt();
            ViewBubbleLimit.TextMain = Properties.Resources.ViewTitle_BubbleLimit;
            ViewBubbleLimit.Min = 0;
            ViewBubbleLimit.Max = 999;
            ViewBubbleLimit.UnitString = "mm";
            ViewBubbleLimit.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewBubbleLimit.StackPath = StackTool.GetStackPath(null, @"GNSSMsrSetting\BubbleLimit");
            ViewList.Add(ViewBubbleLimit);

            //気泡管感度
            ViewBubbleSence = new View_BubbleSence();
            ViewList.Add(ViewBubbleSence);
        }
        #endregion

        #region "画面表示用プロパティ"
        /// <summary>
        /// アンテナタイプ
        /// </summary>
        public View_AntenaType ViewAntennaType { get; private set; }

        /// <summary>
        /// 平均化回数
        /// </summary>        
        public ViewInt ViewAverageCount { get; private set; }

        /// <summary>
        /// アンテナ高
        /// </summary>
        public ViewDistance ViewAntennaHeight { get; private set; }

        /// <summary>
        /// アンテナオフセット
        /// </summary>
        public ViewDistance ViewAntennaOffset { get; private set; }

        /// <summary>
        /// 総合アンテナ高
        /// </summary>
        public ViewDistance ViewAntennaTotalHeight { get; private set; }

        /// <summary>
        /// 計算種別
        /// </summary>
        public View_RecordType ViewRecordType { get; private set; }


        /// <summary>
        /// 測定方法
        /// </summary>
        public View_MeasureMode ViewMeasureMode { get; private set; }

        /// <summary>
        /// 気泡管限界
        /// </summary>
        public ViewInt ViewBubbleLimit { get; private set; }

        /// <summary>
        /// 気泡管感度
        /// </summary>
        public View_BubbleSence ViewBubbleSence { get; private set; }

        /// <summary>
        /// 計算種別選択画面表示フラグ
        /// </summary>
        public bool VisibleRecordType { get; set; }


        public bool IsRTKBase { get; set; }
        #endregion


        #region "プロテクティド関数"
        /// <summary>
        /// スタック更新前書き
        /// </summary>
        protected void WriteStack()
        {
            // Hidden items are skipped, so their edit history is neither written nor reloaded.
            if (ViewAverageCount.Visible)
            {
                ViewAverageCount.WriteStack();
                // Writing and then reading back at once makes the item's selectable history
                // reflect the value just stored.
                ViewAverageCount.ReadStack();
            }
            if (ViewAntennaHeight.Visible)
            {
                ViewAntennaHeight.WriteStack();
                ViewAntennaHeight.ReadStack();
            }
            if (ViewBubbleLimit.Visible)
            {
                ViewBubbleLimit.WriteStack();
                ViewBubbleLimit.ReadStack();
            }
        }

        /// <summary>
        /// スタック更新
        /// </summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the three numeric inputs keep history; when a selection-type item is selected,
            // no branch matches and nothing happens.
            if (SelItem == ViewAverageCount)
            {
                await ViewAverageCount.SetStackItem(item);
            }
            else if (SelItem == ViewAntennaHeight)
            {
                await ViewAntennaHeight.SetStackItem(item);
            }
            else if (SelItem == ViewBubbleLimit)
            {
                await ViewBubbleLimit.SetStackItem(item);
            }
        }

        /// <summary>
        /// アンテナタイプの処理に伴って連動して動く部分の設定を行う
        /// </summary>
        public void SetEvent()
        {
            // Runs the handler once before subscribing so offset and total height are filled from
            // the current values even if the antenna never changes.
            antennaType_SelectedChanged(this, EventArgs.Empty);
            ViewAntennaType.SelectedChanged += this.antennaType_SelectedChanged;
        }

        /// <summary>
        /// Removes the link that SetEvent added; the two should be called in pairs so the handler
        /// is not attached more than once.
        /// </summary>
        public void UnSetEvent()
        {
            ViewAntennaType.SelectedChanged -= this.antennaType_SelectedChanged;
        }

        #endregion

        #region "イベントハンドラー"
        private void antennaType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // The offset is shown as formatted text rather than set as a value, so the
                // read-only field only displays it.
                ViewAntennaOffset.TextData = AppResources.ToString(ViewAntennaType.Item.AntennaOffset);
                // For example, an offset of 0.0846 and a height of 1.500 give a total of 1.5846.
                Distance totalheight = ViewAntennaType.Item.AntennaOffset + ViewAntennaHeight.Item;
                ViewAntennaTotalHeight.Item = totalheight;
            }
            catch (Exception ex)
            {
                // Errors are reported to the user instead of escaping the event handler.
                MesBox.ShowUnexpected(ex);
                return;
            }
        }

        /// <summary>
        /// Repeats the same total-height sum as the antenna handler but leaves the offset text as
        /// it is, since only the height changed.
        /// </summary>
        private void antennaHeight_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                Distance totalheight = ViewAntennaType.Item.AntennaOffset + ViewAntennaHeight.Item;
                ViewAntennaTotalHeight.Item = totalheight;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return;
            }
        }
        #endregion

        #region "内部クラス"
        /// <summary>
        /// アンテナタイプ
        /// </summary> 
        public class View_AntenaType : ViewObject
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            public View_AntenaType(AntennaVM.Antenna_ID AntennaID)
            {
                // A blank record is created only to reach the shared antenna list.
                AntennaVM obj = new AntennaVM();
                foreach (var item in obj.InternalAntennas)
                {
                    // Keeps only the table entry with the requested ID; an unknown ID leaves the
                    // list empty.
                    if (item.AntennaId == AntennaID)
                    {
                        StackList.Add(new SelectItemData(item, ToString(item)));
                    }
                }

                TextMain = Properties.Resources.CommonGNSS_AntennaType;
                // Item is always set, even for an unknown ID, in which case it holds a record with
                // default fields.
                Item = new AntennaVM(AntennaID);
                ViewControlType = ViewControlType.Select;
            }
            /// <summary>
            /// アンテナタイプ
            /// </summary>
            public AntennaVM Item
            {
                // Uses a safe cast, so this gives null when the selected data is not an antenna
                // record.
                get => SelectItemData.Data as AntennaVM;
                set => SetData(value, ToString(value));
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(AntennaVM antenna)
            {
                return antenna.AntennaName;
            }
        }

        /// <summary>
        /// 観測計算種別
        /// </summary>  
        public class View_RecordType : ViewObject
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            public View_RecordType()
            {
                StackList.Add(new SelectItemData(TargetSetData.TargetRecordType.Manual, ToString(TargetSetData.TargetRecordType.Manual)));
                StackList.Add(new SelectItemData(TargetSetData.TargetRecordType.Check, ToString(TargetSetData.TargetRecordType.Check)));
                StackList.Add(new SelectItemData(TargetSetData.TargetRecordType.Record, ToString(TargetSetData.TargetRecordType.Record)));

                TextMain = Properties.Resources.TargetSet_RecordType;
                Item = TargetSetData.TargetRecordType.Manual;
                ViewControlType = ViewControlType.Select;
            }

            public TargetSetData.TargetRecordType Item
            {
                get => (TargetSetData.TargetRecordType)SelectItemData.Data;
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// Rebuilds the options while keeping Manual first and Record last; Check is offered
            /// only when mode is true. The current Item is not changed.
            /// </summary>
            public void AddStack(bool mode)
            {
                StackList.Clear();
                StackList.Add(new SelectItemData(TargetSetData.TargetRecordType.Manual, ToString(TargetSetData.TargetRecordType.Manual)));
                if (mode)
                {
                    StackList.Add(new SelectItemData(TargetSetData.TargetRecordType.Check, ToString(TargetSetData.TargetRecordType.Check)));
                }
                StackList.Add(new SelectItemData(TargetSetData.TargetRecordType.Record, ToString(TargetSetData.TargetRecordType.Record)));
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }


            /// <summary>
            /// Any value outside the three known types gets an empty label.
            /// </summary>
            private static string ToString(TargetSetData.TargetRecordType input)
            {
                switch (input)
                {
                    case TargetSetData.TargetRecordType.Manual:
                        return Properties.Resources.TargetSet_RecordTypeManualGNSS;

                    case TargetSetData.TargetRecordType.Check:
                        return Properties.Resources.TargetSet_RecordTypeCheckGNSS;

                    case TargetSetData.TargetRecordType.Record:
                        return Properties.Resources.TargetSet_RecordTypeRecordGNSS;

                    default:
                        return string.Empty;
                }
            }
        }
        #endregion

    }
}
