/*
 * Edits or adds one pole record, a width and height offset attached to a cross-section point.
 * OnInitialzeView decides between adding and editing from EditID. It fills the fields from the
 * stored record or, when adding, from last-used values read through XSectionPolePrmIO. DoWork
 * collects the fields into the record, saves them as the next last-used values, writes the stacks
 * and then adds or updates in the database. Side is stored in the sign of OffsetW, positive for
 * right and negative for left, while the width field always shows the magnitude.
 */
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ編集断面図幅標柱編集画面
    /// </summary>
    public class DataEditXSecWidthDataEditPoleView : BaseView
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public DataEditXSecWidthDataEditPoleView(DataCenter dataCenter, XMeasurePnts xMeasurePnts)
        {
            // The group supplies the header name. EditID, PrevPointID, XMeasurePntsID and
            // PointName are set separately and are read when OnInitialzeView and DoWork run.
            DataCenter = dataCenter;
            XMeasurePnts = xMeasurePnts;
            Initialize();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            // 画面タイトル
            ViewTitle = Properties.Resources.SurveyXSectionWidth_PoleManage;
            LayoutType = LayoutType.Normal;

            //
            // 表示項目群
            ViewListTop = new System.Collections.Generic.List<BaseViewObject>();
            //// 断面図名
            ViewXSectionName = new ObveDex.Mobile.Common.ViewDetail()
            {
                TextMain = Properties.Resources.CommonRoad_XSectionName
            };
            ViewListTop.Add(ViewXSectionName);
            //// 名称
            ViewPointName = new ObveDex.Mobile.Common.ViewDetail()
            {
                TextMain = Properties.Resources.CommonDetail_PointName
            };
            ViewListTop.Add(ViewPointName);
            //// 方向（左右）
            ViewRightLeft = new ViewRightLeft()
            {
                TextMain = Properties.Resources.CommonRoad_HD_XSectionItemDirection
            };
            ViewList.Add(ViewRightLeft);
            //// 幅
            ViewWidth = new ObveDex.Mobile.Common.ViewDistance()
            {
                TextMain = Properties.Resources.CommonRoad_HD_XSectionItem,
                Min = (Distance)0,
                Max = 99.99d
            };
            // Width is entered as a magnitude from 0 to 99.99 because the direction row carries
            // the sign; height is relative and may go down to -99.99.
            ViewWidth.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewWidth.StackPath = StackTool.GetStackPath(null, @"XSecWidth\PoleWidth");
            ViewList.Add(ViewWidth);
            //// 高さ
            ViewHeight = new ObveDex.Mobile.Common.ViewDistance()
            {
                TextMain = Properties.Resources.CommonRoad_RelativeHeight,
                Min = -99.99d,
                Max = 99.99d
            };
            ViewHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHeight.StackPath = StackTool.GetStackPath(null, @"XSecWidth\PoleHeight");
            ViewList.Add(ViewHeight);
        }

        /// <summary>
        /// DataCenter
        /// </summary>
        private DataCenter DataCenter
        {
            get;
            set;
        }
        /// <summary>
        /// 新規追加かどうか
        /// </summary>
        private bool IsNew
        {
            // Set only in OnInitialzeView, where it is true when EditID is zero or negative;
            // DoWork uses it to choose between adding and updating.
            get;
            set;
        }
        /// <summary>
        /// 断面測点情報
        /// </summary>
        private XMeasurePnts XMeasurePnts
        {
            get;
            set;
        }
        /// <summary>
        /// 標柱情報
        /// </summary>
        private XMeasureTapeOffset XMeasureTapeOffset
        {
            // Loaded in OnInitialzeView only when editing, so it stays null for a new pole until
            // GetViewData creates a record.
            get;
            set;
        }

        /// <summary>
        /// 断面図名用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDetail ViewXSectionName
        {
            get;
            private set;
        }
        /// <summary>
        /// 名称（点名）用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDetail ViewPointName
        {
            get;
            private set;
        }
        /// <summary>
        /// 方向（左右）用ビューオブジェクト
        /// </summary>
        public ViewRightLeft ViewRightLeft
        {
            get;
            private set;
        }
        /// <summary>
        /// 幅用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDistance ViewWidth
        {
            get;
            private set;
        }
        /// <summary>
        /// 高さ用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDistance ViewHeight
        {
            get;
            private set;
        }

        /// <summary>
        /// 標柱ID
        /// </summary>
        public int EditID
        {
            get;
            set;
        }
        /// <summary>
        /// 前点ID
        /// </summary>
        public int PrevPointID
        {
            // Parent point for a new pole: AddPoleData rejects it unless it is greater than 0 and
            // stores it as the pole's XMeasurePntID.
            get;
            set;
        }
        /// <summary>
        /// 断面図測定グループID
        /// </summary>
        public int XMeasurePntsID
        {
            // Used only to load the group name from the database when the passed group has none.
            get;
            set;
        }
        /// <summary>
        /// 点名
        /// </summary>
        public string PointName
        {
            get;
            set;
        }

        /// <summary>
        /// 編集内容を登録する
        /// </summary>
        /// <returns>true .. 正常終了, false .. 異常終了</returns>
        public bool DoWork()
        {
            // GetViewData may replace a null record with a new one through the ref argument; the
            // new object goes to this local, not to the property.
            XMeasureTapeOffset xMeasureTapeOffset = this.XMeasureTapeOffset;
            GetViewData(XMeasurePnts, ref xMeasureTapeOffset);
            WriteStack();
            // Adding needs a positive PrevPointID, and editing needs the stored record to be found
            // again. Both return false otherwise, without showing a message.
            if (IsNew)
            {
                // 新規追加
                // 登録
                return AddPoleData(DataCenter, PrevPointID, xMeasureTapeOffset);
            }
            else
            {
                // 編集
                // 標柱情報を更新する
                return EditPoleData(DataCenter, xMeasureTapeOffset);
            }
        }

        /// <summary>
        /// 画面表示データを取得する
        /// </summary>
        private void GetViewData(XMeasurePnts xMeasurePnts, ref XMeasureTapeOffset xMeasureTapeOffset)
        {
            // 前回値読み込み
            XSectionPolePrmIO prmIO = new XSectionPolePrmIO();
            // The last-used values are loaded first; OffsetW and OffsetH are then replaced and
            // written back, so the next new pole starts from what is saved now.
            prmIO.Read();

            if (xMeasurePnts != null)
            {
                // 画面の表示データを取得する
                ViewXSectionName.TextData = (xMeasurePnts != null) ? xMeasurePnts.Name : string.Empty;
                if (xMeasureTapeOffset == null)
                {
                    xMeasureTapeOffset = new XMeasureTapeOffset();
                }
                if (xMeasureTapeOffset != null)
                {
                    // Right gives a factor of 1 and anything else gives -1. Example: Left with a
                    // width of 1.25 stores OffsetW -1.25 in both the record and the last-used
                    // values. OnInitialzeView later turns -1.25 back into Left and 1.25.
                    double flagW = (ViewRightLeft.Item == RightLeft.Right) ? 1 : -1;
                    prmIO.OffsetW = xMeasureTapeOffset.OffsetW = ViewWidth.Item * flagW;

                    prmIO.OffsetH = xMeasureTapeOffset.OffsetH = ViewHeight.Item;

                    prmIO.Write();
                }
            }
        }
        /// <summary>
        /// 標柱データを追加する
        /// </summary>
        private static bool AddPoleData(DataCenter dataCenter, int prefPointID, XMeasureTapeOffset xMeasureTapeOffset)
        {
            // Builds a fresh pole through PoleMapData, copying only the two offsets and the parent
            // point ID. It then adds the pole, shows the record message and returns true.
            if (dataCenter != null)
            {
                if (prefPointID > 0)
                {
                    if (xMeasureTapeOffset != null)
                    {
                        if (xMeasureTapeOffset != null)
                        {
                            // 標柱作成
                            PoleMapData poleMapData = new PoleMapData();
                            poleMapData.XMeasureTapeOffset.OffsetH = xMeasureTapeOffset.OffsetH;
                            poleMapData.XMeasureTapeOffset.OffsetW = xMeasureTapeOffset.OffsetW;
                            poleMapData.XMeasureTapeOffset.XMeasurePntID = prefPointID;
                            XMeasureControl xmControl = new XMeasureControl(dataCenter);
                            xmControl.AddToDB(poleMapData.XMeasureTapeOffset);
                            MesBox.ShowRecordMessage(null);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 標柱データを編集する
        /// </summary>
        private static bool EditPoleData(DataCenter dataCenter, XMeasureTapeOffset xMeasureTapeOffset)
        {
            // The stored record is fetched again by XSTapeOffsetID and only its two offsets are
            // changed, so its other fields are saved as read from the database.
            if ((dataCenter != null) && (xMeasureTapeOffset != null))
            {
                XMeasureTapeOffset work = XMeasureControl.SearchDBXMeasureTapeOffset(dataCenter, xMeasureTapeOffset.XSTapeOffsetID);
                if (work != null)
                {
                    work.OffsetH = xMeasureTapeOffset.OffsetH;
                    work.OffsetW = xMeasureTapeOffset.OffsetW;
                    XMeasureControl xmControl = new XMeasureControl(dataCenter);
                    xmControl.UpdateToDB(work);
                    MesBox.ShowRecordMessage(null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// クリップボードに保存する
        /// </summary>
        private void WriteStack()
        {
            // Writes both values to their stacks, then reloads both.
            ViewWidth.WriteStack();
            ViewHeight.WriteStack();
            ViewWidth.ReadStack();
            ViewHeight.ReadStack();
        }

        /// <summary>
        /// 画面表示データ初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // 前回値読み込み
            XSectionPolePrmIO prmIO = new XSectionPolePrmIO();
            prmIO.Read();

            if (XMeasurePnts != null)
            {
                IsNew = (EditID <= 0); // 標柱IDが最小値なら、新規作成
                string name = XMeasurePnts.Name;
                // The group's own name is used when present. Otherwise, with a positive
                // XMeasurePntsID, the name is read from the database, and a missing row gives an
                // empty name.
                if (string.IsNullOrEmpty(name) && (XMeasurePntsID > 0))
                {
                    DbXMeasurePnts dbXMeasurePnts = DbXMeasurePnts.SearchDB(DataCenter.DBConnection, XMeasurePntsID);
                    name = (dbXMeasurePnts != null) ? dbXMeasurePnts.Name : string.Empty;
                }
                ViewXSectionName.TextData = name;
                ViewPointName.TextData = PointName;
                if (!IsNew)
                {
                    XMeasureTapeOffset = XMeasureControl.SearchDBXMeasureTapeOffset(DataCenter, EditID);
                }
                XMeasureTapeOffset xMeasureTapeOffset = XMeasureTapeOffset;
                // If the record to edit is not found, the fields fall back to last-used values as
                // for a new pole. An OffsetW of 0 shows as Right.
                if (!IsNew && (xMeasureTapeOffset != null))
                {
                    // 編集時
                    ViewRightLeft.Item = (xMeasureTapeOffset.OffsetW >= 0) ? RightLeft.Right : RightLeft.Left;
                    ViewWidth.Item = System.Math.Abs(xMeasureTapeOffset.OffsetW);
                    ViewHeight.Item = xMeasureTapeOffset.OffsetH;
                }
                else
                {
                    // 新規作成
                    ViewRightLeft.Item = (prmIO.OffsetW >= 0) ? RightLeft.Right : RightLeft.Left;
                    ViewWidth.Item = System.Math.Abs(prmIO.OffsetW);
                    ViewHeight.Item = prmIO.OffsetH;
                }
            }
        }

        /// <summary>
        /// 選択中の項目にスタック項目を設定する
        /// </summary>
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // Only width and height have stacks; a pick made while another row is selected is
            // ignored.
            if (SelItem == ViewWidth)
            {
                await ViewWidth.SetStackItem(item);
            }
            else if (SelItem == ViewHeight)
            {
                await ViewHeight.SetStackItem(item);
            }
        }
    }
}
