/*
 * Edits one cross-section width measurement point. Initialize builds every row once;
 * OnInitialzeView fills the header and calls SetViewData, which hides all rows and then shows only
 * those that fit the point's kind (BM, back-sight or measured point). DoWork writes the edited
 * values back to the database and follows the same three-way split. Back-sight points save target
 * and instrument height or pass stake length through related back-sight records. Measured points
 * save type and direction and may flip their siblings, and BM points then have heights from the
 * center recomputed. Display and save share the XMeasurePnt property, which must be set before
 * OnInitialzeView and DoWork run.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ編集断面図幅点編集画面
    /// </summary>
    public class DataEditXSecWidthDataEditPntView : BaseView
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public DataEditXSecWidthDataEditPntView(DataCenter dataCenter, XSecWidthEditData xSecEditData)
        {
            // Both references are stored before Initialize because the display and save methods
            // read them later; the point itself is supplied separately through XMeasurePnt.
            DataCenter = dataCenter;
            XSecEditData = xSecEditData;
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // Rows in ViewList form the editable body and rows in ViewListTop form the read-only
            // header. Every row is created here once and SetViewData only toggles Visible, so a
            // row not added here can never appear.
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            //// 画面タイトル
            ViewTitle = Properties.Resources.DataEditBasicMsr_DataEdit;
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
            //// 目標高
            ViewHeightTarget = new ViewDistance()
            {
                TextMain = Properties.Resources.TargetSet_HT,
                Min = -9.99d,
                Max = 99.99d
            };
            // The image and stack path give this field a stack of stored entries. OnSetStackItems
            // routes a picked entry back here, and WriteStack saves to the same path.
            ViewHeightTarget.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHeightTarget.StackPath = StackTool.GetStackPath(null, @"Measure\TargetHeight");
            ViewList.Add(ViewHeightTarget);
            //// 器械高
            ViewHeightInstrument = new ViewDistance()
            {
                TextMain = Properties.Resources.StationDetail_HeightInstrument
            };
            ViewList.Add(ViewHeightInstrument);
            //// 器械高（計算方法）
            ViewHeightInstWay = new ViewInstrumentHeightWay()
            {
                Enabled = false
            };
            // The method selector is handed the instrument height field and starts disabled.
            // SetupBSPoint fills its InstrumnetHeightData, which UpdateBSPoint later passes to the
            // database.
            ViewHeightInstWay.SetInstance(ViewHeightInstrument, false);
            ViewList.Add(ViewHeightInstWay);
            //// 杭幅
            ViewStakeHeight = new ObveDex.Mobile.Common.ViewDistance()
            {
                Min = -9.99d,
                Max = 99.99d,
                AcceptEmpty = true
            };
            // AcceptEmpty lets this field hold Distance.DataEmpty, which SetupBMPoint shows for BM
            // points; the range -9.99 to 99.99 matches the target height field.
            ViewStakeHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewStakeHeight.StackPath = StackTool.GetStackPath(null, @"XSecWidth\StakeHeight");
            ViewList.Add(ViewStakeHeight);
            //// BM点区分（BS点）
            ViewBSPoint = new View_PointTypeEdit()
            {
                TextMain = Properties.Resources.SurveyXSectionWidth_BSType
            };
            ViewList.Add(ViewBSPoint);
            //// 点区分（連続，変化点，中心）
            ViewPointTypeEdit = new View_PointTypeEdit()
            {
                TextMain = Properties.Resources.SurveyXSectionWidth_PointType
            };
            ViewList.Add(ViewPointTypeEdit);
            //// 測定方向（左右）
            ViewDirection = new BaseSurveyXSectionWidthPointTypeView.View_Direction()
            {
                TextMain = Properties.Resources.SurveyXSectionWidth_Direction
            };
            // The direction row uses the list type of the width point type view; OnInitialzeView
            // seeds its list before SetDirection picks an entry.
            ViewList.Add(ViewDirection);
        }

        /// <summary>
        /// 画面表示データ初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // MsrState 0 maps to InstrumentPosition.Left and any other value to Right. This
            // position seeds the direction list that SetDirection later picks from by first or
            // last entry.
            if (XMeasurePnt != null)
            {
                // 表示データ初期化
                // 断面図名
                ViewXSectionName.TextData = XSecEditData.XMeasurePnts.Name;
                // 名称
                ViewPointName.TextData = XSecEditData.ToStringFW(XMeasurePnt.XMeasurePntID);
                // 器械設置位置
                ViewDirection.InitializeStackList((XMeasurePnt.MsrState == 0) ? InstrumentPosition.Left : InstrumentPosition.Right);
            }
            // 表示データ設定
            SetViewData();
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
        /// 断面図作業データ
        /// </summary>
        private XSecWidthEditData XSecEditData
        {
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
        /// 杭幅用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDistance ViewStakeHeight
        {
            get;
            private set;
        }
        /// <summary>
        /// BM点区分（BS点）用ビューオブジェクト
        /// </summary>
        public View_PointTypeEdit ViewBSPoint
        {
            get;
            private set;
        }
        /// <summary>
        /// 点区分（連続，変化点，中心）用ビューオブジェクト
        /// </summary>
        public View_PointTypeEdit ViewPointTypeEdit
        {
            get;
            private set;
        }
        /// <summary>
        /// 測定方向（左右）用ビューオブジェクト
        /// </summary>
        public BaseSurveyXSectionWidthPointTypeView.View_Direction ViewDirection
        {
            get;
            private set;
        }

        /// <summary>
        /// 目標高用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDistance ViewHeightTarget
        {
            get;
            private set;
        }
        /// <summary>
        /// 器械高用ビューオブジェクト
        /// </summary>
        public ObveDex.Mobile.Common.ViewDistance ViewHeightInstrument
        {
            get;
            private set;
        }
        /// <summary>
        /// 器械高（計算方法）用ビューオブジェクト
        /// </summary>
        public ViewInstrumentHeightWay ViewHeightInstWay
        {
            get;
            private set;
        }

        /// <summary>
        /// 断面測点情報
        /// </summary>
        public XMeasurePnt XMeasurePnt
        {
            // The point being edited is not set by the constructor, so callers assign it before
            // OnInitialzeView and DoWork. Every save method writes through this same object.
            get;
            set;
        }

        /// <summary>
        /// 編集内容を登録する
        /// </summary>
        public void DoWork()
        {
            try
            {
                // クリップボード
                WriteStack();
                // Stack values are written before this check, so they are stored even when no
                // point is set. The stake length is copied first so that both the back-sight and
                // the measured branch save it.
                if (XMeasurePnt != null)
                {
                    // 杭幅
                    XMeasurePnt.StakeLen = ViewStakeHeight.Item;

                    // BackSight is checked before PointType here. A back-sight point whose
                    // PointType equals BM therefore takes the back-sight branch, while SetViewData
                    // shows it with the BM layout.
                    if (XMeasurePnt.BackSight)
                    {
                        // BS点の場合
                        UpdateBSPoint();
                    }
                    else
                    {
                        // 測定点の場合
                        UpdateFSPoint();
                        // After the measured-point save, a BM point also has heights from the
                        // center recomputed for the whole group, the same call the back-sight path
                        // ends with.
                        if (XMeasurePnt.PointType == (int)SurveyPointType.BM)
                        {
                            // BM点区分の場合
                            UpdateBMPoint();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the database updates is shown to the user instead of
                // propagating, so DoWork returns no result.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// BS点を更新する
        /// </summary>
        private void UpdateBSPoint()
        {
            // Passes the group, the point, the edited target height and the instrument height data
            // held by the method selector.
            UpdateBSPointMain(DataCenter, XSecEditData.XMeasurePnts, XMeasurePnt, ViewHeightTarget.Item, ViewHeightInstWay.InstrumnetHeightData);
        }
        /// <summary>
        /// Requires the data center, group and point; if any of them is null, nothing is written.
        /// Target height is written before the full point record, and the group-wide height
        /// recomputation runs last so it sees every change made above.
        /// </summary>
        private static bool UpdateBSPointMain(DataCenter dataCenter, XMeasurePnts xMeasurePnts, XMeasurePnt xMeasurePnt, Distance heightTarget, InstrumnetHeightData instrumnetHeightData)
        {
            if ((dataCenter != null) && (xMeasurePnts != null) && (xMeasurePnt != null))
            {
                XMeasureControl control = new XMeasureControl(dataCenter);
                XSecWidthEditParts parts = new XSecWidthEditParts(dataCenter);

                // ターゲット高
                control.UpdateToDBTargetHeight(xMeasurePnt, heightTarget);
                control.UpdateToDB(xMeasurePnt);

                // MsrState 0 (reference reflector left of the instrument) saves instrument height,
                // matching SetupBSPoint, which shows the instrument height rows only in that case.
                // Any other state instead copies the stake length to related back-sight records.
                if (xMeasurePnt.MsrState == 0)
                {
                    // 基準反射鏡設置位置：器械左側
                    // 器械高
                    parts.UpdateToDB_InstrumentHeight(xMeasurePnt, instrumnetHeightData);
                }
                else
                {
                    // 基準反射鏡設置位置：器械右側
                    // 杭長
                    UpdateBSPoint_StakeLengthToParent(dataCenter, xMeasurePnt, xMeasurePnt.StakeLen);
                    // Propagation goes both ways: up through every ancestor and down through
                    // back-sight descendants, all receiving the value just saved on this point.
                    UpdateBSPoint_StakeLengthToChildlen(dataCenter, xMeasurePnt, xMeasurePnt.StakeLen);
                }

                // 中心点から各点の高さ計算処理
                parts.UpdateToDB_HeightCenter(xMeasurePnts, true);
            }
            return false;
        }
        /// <summary>
        /// Walks the ParentID chain recursively: each ancestor found gets the stake length and is
        /// saved, then its own parent is visited. The walk stops at a point with no ParentID or
        /// whose parent is not found. Ancestors are updated whether or not they are back-sight
        /// points. Example: A with parent B, whose parent is C, updates B, then C, then stops when
        /// C's parent is missing.
        /// </summary>
        private static void UpdateBSPoint_StakeLengthToParent(DataCenter dataCenter, XMeasurePnt xmeasurePnt, Distance stakeLen)
        {
            if (dataCenter != null)
            {
                if (xmeasurePnt.ParentID.HasValue)
                {
                    XMeasurePnt parentPnt = XMeasureControl.SearchDBXMeasurePnt(dataCenter, xmeasurePnt.ParentID.Value);
                    if (parentPnt != null)
                    {
                        parentPnt.StakeLen = stakeLen;
                        XMeasureControl control = new XMeasureControl(dataCenter);
                        control.UpdateToDB(parentPnt);
                        UpdateBSPoint_StakeLengthToParent(dataCenter, parentPnt, stakeLen);
                    }
                }
            }
        }
        /// <summary>
        /// Visits children depth-first and updates only back-sight children. A child that is not
        /// back-sight is skipped along with everything beneath it, and a null child list ends that
        /// branch.
        /// </summary>
        private static void UpdateBSPoint_StakeLengthToChildlen(DataCenter dataCenter, XMeasurePnt xmeasurePnt, Distance stakeLen)
        {
            if ((dataCenter != null) && (xmeasurePnt != null))
            {
                XMeasureControl control = new XMeasureControl(dataCenter);
                System.Collections.Generic.List<XMeasurePnt> childrenPnts = control.GetChildrenFromDB(xmeasurePnt);
                if (childrenPnts != null)
                {
                    foreach (XMeasurePnt childrenPnt in childrenPnts)
                    {
                        if (childrenPnt.BackSight)
                        {
                            childrenPnt.StakeLen = stakeLen;
                            control.UpdateToDB(childrenPnt);
                            UpdateBSPoint_StakeLengthToChildlen(dataCenter, childrenPnt, stakeLen);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 測定点を更新する
        /// </summary>
        private void UpdateFSPoint()
        {
            XMeasurePnt xMeasurePnt = XMeasurePnt;
            // A BM point shows neither the point type nor the direction, so both are kept as stored.
            if (xMeasurePnt.PointType != (int)SurveyPointType.BM)
            {
            // Continue sets NoSortFlag to true and Regular sets it to false. SetPointType reads
            // the flag the same way, so the choice survives a reload. For turning or center
            // points, the single locked entry makes this false.
            xMeasurePnt.NoSortFlag = (ViewPointTypeEdit.Item == XSecEditPointType.Continue);
            // Only a LeftSide of 0 or 1 is rewritten; other stored values are kept. RtoL or
            // InstrumentRight gives 0, and any other direction gives 1.
            if ((xMeasurePnt.LeftSide == 0) || (xMeasurePnt.LeftSide == 1))
            {
                xMeasurePnt.LeftSide = ((ViewDirection.Item == BaseSurveyXSectionWidthPointTypeView.Direction.RtoL) || (ViewDirection.Item == BaseSurveyXSectionWidthPointTypeView.Direction.InstrumentRight)) ? 0 : 1;
            }
            }

            // The point is passed both as the group argument and as the point, so the group ID
            // used for reversal is read from the point object.
            UpdateFSPointMain(DataCenter, XMeasurePnt, xMeasurePnt, ViewHeightTarget.Item);
        }
        /// <summary>
        /// Saves the point record first, then its target height, and reverses its siblings when the
        /// point is a first point. Returns true once the writes are made and false if any argument
        /// is null.
        /// </summary>
        private static bool UpdateFSPointMain(DataCenter dataCenter, XMeasurePnt xMeasurePnts, XMeasurePnt xMeasurePnt, Distance heightTarget)
        {
            if ((dataCenter != null) && (xMeasurePnts != null) && (xMeasurePnt != null))
            {
                XMeasureControl control = new XMeasureControl(dataCenter);
                control.UpdateToDB(xMeasurePnt);

                // ターゲット高
                control.UpdateToDBTargetHeight(xMeasurePnt, heightTarget);

                if (XSecWidthEditParts.IsFirst(xMeasurePnt))
                {
                    // 初期点の場合：反転処理
                    ReverseDirection(dataCenter, xMeasurePnts.XMeasurePntsID, xMeasurePnt);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Loads the group's points that share this point's ParentID. Left and right are flipped on
        /// each one that is neither a back-sight point nor itself a first point, so the edited
        /// first point and back-sight records stay unchanged.
        /// </summary>
        private static void ReverseDirection(DataCenter dataCenter, int xMeasurePntsID, XMeasurePnt xMeasurePnt)
        {
            System.Collections.Generic.List<XMeasurePnt> list = XMeasureControl.SearchDbByParentID(dataCenter, xMeasurePntsID, xMeasurePnt.ParentID);
            foreach (XMeasurePnt work in list)
            {
                if ((!work.BackSight) && (!XSecWidthEditParts.IsFirst(work)))
                {
                    // 反転処理を行う
                    ReverseRightLeft(dataCenter, work);
                }
            }
        }
        /// <summary>
        /// Normal_Left becomes Normal_Right and every other value becomes Normal_Left, then the
        /// point is saved. Example: Normal_Right flips to Normal_Left, and a second call flips it
        /// back to Normal_Right.
        /// </summary>
        private static void ReverseRightLeft(DataCenter dataCenter, XMeasurePnt xMeasurePnt)
        {
            if (dataCenter != null)
            {
                if (xMeasurePnt != null)
                {
                    // 左右反転
                    XSecWidthCalc.RightLeft rightLeft = (XSecWidthCalc.RightLeft)xMeasurePnt.LeftSide;
                    rightLeft = (rightLeft == XSecWidthCalc.RightLeft.Normal_Left) ? XSecWidthCalc.RightLeft.Normal_Right : XSecWidthCalc.RightLeft.Normal_Left;
                    xMeasurePnt.LeftSide = (int)rightLeft;

                    XMeasureControl control = new XMeasureControl(dataCenter);
                    control.UpdateToDB(xMeasurePnt);
                }
            }
        }

        /// <summary>
        /// BM点を更新する
        /// </summary>
        private void UpdateBMPoint()
        {
            // Recomputes heights from the center across the whole group, with the same flag as the
            // back-sight path.
            XSecWidthEditParts parts = new XSecWidthEditParts(DataCenter);
            parts.UpdateToDB_HeightCenter(XSecEditData.XMeasurePnts, true);
        }

        /// <summary>
        /// クリップボードに保存する
        /// </summary>
        private void WriteStack()
        {
            // Each field writes its value to its stack path, and both writes happen before either
            // field reloads from its stack.
            ViewHeightTarget.WriteStack();
            ViewStakeHeight.WriteStack();
            ViewHeightTarget.ReadStack();
            ViewStakeHeight.ReadStack();
        }

        /// <summary>
        /// 表示枠にデータを設定する
        /// </summary>
        private void SetViewData()
        {
            // 全ての表示項目を非表示にする
            SetAllItemInvisible();
            // 目標高
            ViewHeightTarget.Item = XSecWidthEditParts.GetTargetHeight(DataCenter, XMeasurePnt);
            // Target height is loaded for every point kind and is the only row shown in all three
            // layouts. The rows below are chosen by PointType first and BackSight second.
            ViewHeightTarget.Visible = true;

            // PointType is compared for equality with BM here, while SetBSPointType tests bits, so
            // only a value exactly equal to BM takes this branch.
            if (XMeasurePnt.PointType == (int)SurveyPointType.BM)
            {
                // BM点
                SetupBMPoint();
            }
            else
            {
                if (XMeasurePnt.BackSight)
                {
                    // BS点
                    SetupBSPoint();
                }
                else
                {
                    // 測定点
                    SetupFSPoint();
                }
            }
        }
        /// <summary>
        /// 全ての表示項目を非表示にする
        /// </summary>
        private void SetAllItemInvisible()
        {
            // Every row is hidden first so that switching between layouts never leaves a row from
            // another layout showing; each Setup method then turns on only its own rows.
            ViewStakeHeight.Visible = false;
            ViewBSPoint.Visible = false;
            ViewPointTypeEdit.Visible = false;
            ViewDirection.Visible = false;
            ViewHeightTarget.Visible = false;
            ViewHeightInstrument.Visible = false;
            ViewHeightInstWay.Visible = false;
        }
        /// <summary>
        /// BM点作成
        /// </summary>
        private void SetupBMPoint()
        {
            //// 杭幅
            SetStakeHeight(Properties.Resources.DataEditXSecWidth_DetailStakeHeight2, Distance.DataEmpty, false);

            // BM点区分（BS点）
            SetBSPointType();
        }
        /// <summary>
        /// BS点作成
        /// </summary>
        private void SetupBSPoint()
        {
            // Instrument height rows appear only when MsrState is 0, the same case in which
            // UpdateBSPointMain saves instrument height. Otherwise only the stake length and type
            // rows are added.
            if (XMeasurePnt.MsrState == 0)
            {
                // 器械設置位置が器械の左側
                ViewHeightInstWay.InstrumnetHeightData = XSecWidthEditParts.GetInstrumnetHeightData(DataCenter, XMeasurePnt);
                ViewHeightInstrument.Visible = true;
                ViewHeightInstWay.Visible = true;
            }
            //// 杭幅
            SetStakeHeight(Properties.Resources.SurveyXSectionWidth_HeightStakeBS, XMeasurePnt.StakeLen, true);
            // BM点区分（BS点）
            SetBSPointType();
        }
        /// <summary>
        /// 測定点作成
        /// </summary>
        private void SetupFSPoint()
        {
            //// 杭幅
            SetStakeHeight(Properties.Resources.DataEditXSecWidth_DetailStakeHeight2, XMeasurePnt.StakeLen, true);
            // 点区分（連続，変化点，中心）選択
            SetPointType();
            // 測定方向
            SetDirection();
        }
        /// <summary>
        /// 点区分選択する
        /// </summary>
        private void SetPointType()
        {
            // Clear runs before adding so that repeated setup starts from an empty list.
            ViewPointTypeEdit.Visible = true;
            ViewPointTypeEdit.Clear();
            // TPNumber -1 marks a point that is neither center nor turning point; such a point
            // offers Regular and Continue and stays editable. Any other TPNumber shows one fixed,
            // locked entry. A value equal to XSecWidthCalc.Center gives Center, and any other
            // value gives TurningPoint labelled by GetTPName.
            if (XMeasurePnt.TPNumber != -1)
            {
                // 中心
                if (XMeasurePnt.TPNumber == XSecWidthCalc.Center)
                {
                    ViewPointTypeEdit.AddSelectItem(XSecEditPointType.Center);
                }
                else
                {
                    // 変化点
                    ViewPointTypeEdit.AddSelectItem(XSecEditPointType.TurningPoint, XSecWidthCalc.GetTPName(XMeasurePnt));
                }
                ViewPointTypeEdit.SelectFirstStackList();
                ViewPointTypeEdit.Enabled = false;
            }
            else
            {
                // 連続、通常
                ViewPointTypeEdit.AddSelectItem(XSecEditPointType.Regular);
                ViewPointTypeEdit.AddSelectItem(XSecEditPointType.Continue);
                // NoSortFlag picks between the two entries, mirroring how UpdateFSPoint sets the
                // flag from the choice.
                if (XMeasurePnt.NoSortFlag)
                {
                    ViewPointTypeEdit.Item = XSecEditPointType.Continue;
                }
                else
                {
                    ViewPointTypeEdit.Item = XSecEditPointType.Regular;
                }
                ViewPointTypeEdit.Enabled = true;
            }
        }
        /// <summary>
        /// BS点区分選択する
        /// </summary>
        private void SetBSPointType()
        {
            ViewBSPoint.Clear();
            // Bits are tested in a fixed priority: BM, Center, MainTurning, WidthPoint, PrevPoint;
            // only the first match is added. Example: a value with both the Center and WidthPoint
            // bits shows Center. With none of these bits the list stays empty.
            if ((XMeasurePnt.PointType & (int)SurveyPointType.BM) == (int)SurveyPointType.BM)
            {
                // BM点
                ViewBSPoint.AddSelectItem(XSecEditPointType.BM);
            }
            else if ((XMeasurePnt.PointType & (int)SurveyPointType.Center) == (int)SurveyPointType.Center)
            {
                // 中心
                ViewBSPoint.AddSelectItem(XSecEditPointType.Center);
            }
            else if ((XMeasurePnt.PointType & (int)SurveyPointType.MainTurning) == (int)SurveyPointType.MainTurning)
            {
                // 基準変化点             
                ViewBSPoint.AddSelectItem(XSecEditPointType.TurningPoint);
            }
            else if ((XMeasurePnt.PointType & (int)SurveyPointType.WidthPoint) == (int)SurveyPointType.WidthPoint)
            {
                // 幅杭 
                ViewBSPoint.AddSelectItem(XSecEditPointType.Width);
            }
            else if ((XMeasurePnt.PointType & (int)SurveyPointType.PrevPoint) == (int)SurveyPointType.PrevPoint)
            {
                // 前点
                ViewBSPoint.AddSelectItem(XSecEditPointType.PrevPoint);
            }
            // The row is locked; the type is shown but DoWork never reads it back.
            ViewBSPoint.SelectFirstStackList();
            ViewBSPoint.Enabled = false;
            ViewBSPoint.Visible = true;
        }
        /// <summary>
        /// 測定方向選択する
        /// </summary>
        private void SetDirection()
        {
            // Only First_Right and First_Left show the direction row, picking the first or the
            // last entry of the list seeded in OnInitialzeView. Any other LeftSide value leaves
            // the row hidden.
            switch ((XSecWidthCalc.RightLeft)XMeasurePnt.LeftSide)
            {
                case XSecWidthCalc.RightLeft.First_Right:
                    ViewDirection.SelectFirstStackList();
                    ViewDirection.Visible = true;
                    break;
                case XSecWidthCalc.RightLeft.First_Left:
                    ViewDirection.SelectLastStackList();
                    ViewDirection.Visible = true;
                    break;
            }
        }
        /// <summary>
        /// 杭幅を設定する
        /// </summary>
        private void SetStakeHeight(string textMain, Distance height, bool enabled)
        {
            // The label comes from the caller and differs for back-sight points. The value and
            // Enabled flag also come from the caller, so BM points see an empty, locked field.
            ViewStakeHeight.TextMain = textMain;
            ViewStakeHeight.Item = height;
            ViewStakeHeight.Enabled = enabled;
            ViewStakeHeight.Visible = true;
        }

        /// <summary>
        /// 選択中の項目にスタック項目を設定する
        /// </summary>
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // Only the target height and stake fields have stacks; a pick made while any other row
            // is selected is ignored.
            if (SelItem == ViewHeightTarget)
            {
                await ViewHeightTarget.SetStackItem(item);
            }
            else if (SelItem == ViewStakeHeight)
            {
                await ViewStakeHeight.SetStackItem(item);
            }
        }

        /// <summary>
        /// 点区分項目
        /// </summary>
        public class View_PointTypeEdit : ViewObject
        {
            /// <summary>
            /// 初期化
            /// </summary>
            public View_PointTypeEdit()
            {
                // The Select control type makes this a pick list whose entries are the
                // SelectItemData objects in StackList.
                ViewControlType = ViewControlType.Select;
            }
            /// <summary>
            /// 値
            /// </summary>
            public XSecEditPointType Item
            {
                get
                {
                    // Data that is not an XSecEditPointType yields -1 cast to the enum, which
                    // matches no member. Comparisons such as the Continue check in UpdateFSPoint
                    // then come out false.
                    if (SelectItemData.Data.GetType() == typeof(XSecEditPointType))
                    {
                        return (XSecEditPointType)SelectItemData.Data;
                    }
                    else
                    {
                        return (XSecEditPointType)(-1);
                    }
                }
                set
                {
                    // Setting stores the value with its fixed resource text, so a turning point
                    // set this way gets the generic text rather than a name passed to
                    // AddSelectItem.
                    SetData(value, ToString(value));
                }
            }
            /// <summary>
            /// スタックリストを作成する時に呼ばれます
            /// </summary>
            protected override void OnStackListAdd<T>(T item)
            {
                // The item is boxed and cast to XSecEditPointType; a null item adds nothing.
                object objVal = item;
                if (objVal != null)
                {
                    XSecEditPointType pointType = (XSecEditPointType)objVal;
                    SelectItemData SelectItemData = new SelectItemData(objVal, ToString(pointType));
                    StackList.Add(SelectItemData);
                }
            }
            /// <summary>
            /// このクラスにの文字列表現を返します
            /// </summary>
            public override string ToString()
            {
                // Returns the selected entry's text, so a turning point shows its own name.
                return SelectItemData.Text;
            }
            /// <summary>
            /// 計測種別を表す文字列表現を返します
            /// </summary>
            private static string ToString(XSecEditPointType type)
            {
                // Values with no case, including the -1 that Item can return, map to an empty
                // string.
                switch (type)
                {
                    case XSecEditPointType.Regular:
                        return Properties.Resources.SurveyXSectionWidth_PointTypeRegular;
                    case XSecEditPointType.TurningPoint:
                        return Properties.Resources.SurveyXSectionWidth_PointTypeTurningPoint;
                    case XSecEditPointType.Continue:
                        return Properties.Resources.SurveyXSectionWidth_PointTypeContinious;
                    case XSecEditPointType.Center:
                        return Properties.Resources.SurveyXSectionWidth_PointTypeCenter;
                    case XSecEditPointType.BM:
                        return Properties.Resources.SurveyXSectionWidth_PointTypeBenchMark;
                    case XSecEditPointType.PrevPoint:
                        return Properties.Resources.SurveyXSectionWidth_PointTypePrev;
                    case XSecEditPointType.Width:
                        return Properties.Resources.SurveyXSectionWidth_PointTypeWidth;
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// SelectItemDataを追加する
            /// </summary>
            public void AddSelectItem(XSecEditPointType pointType, string tpName = null)
            {
                SelectItemData SelectItemData = null;
                // Turning points use the caller's name (empty when null) instead of the resource
                // text, so each turning point can carry its own label.
                if (pointType == XSecEditPointType.TurningPoint)
                {
                    SelectItemData = new SelectItemData(pointType, (tpName != null) ? tpName : string.Empty);
                }
                else
                {
                    SelectItemData = new SelectItemData(pointType, ToString(pointType));
                }
                StackList.Add(SelectItemData);
            }
        }
        /// <summary>
        /// 断面図幅の測定点区分
        /// </summary>
        public enum XSecEditPointType
        {
            /// <summary>
            /// 通常
            /// </summary>
            Regular,
            /// <summary>
            /// 連続
            /// </summary>
            Continue,
            /// <summary>
            /// 変化点
            /// </summary>
            TurningPoint,
            /// <summary>
            /// 中心
            /// </summary>
            Center,
            /// <summary>
            /// 前点
            /// </summary>
            PrevPoint,
            /// <summary>
            /// BM点
            /// </summary>
            BM,
            /// <summary>
            /// 幅杭
            /// </summary>
            Width,
        }
    }
}
