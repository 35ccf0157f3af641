/*
 * Builds and drives a settings screen for sorting map features by point name, attribute code and
 * an optional search range around a reference point. Initialize lays out the fields in ViewList
 * once. OnInitialzeView fills them from the sort settings stored through DataCenter.
 * WriteParameter copies them back into SortItem, can validate them, records input histories and
 * persists the settings. The reference point can be filled from the instrument station or the
 * controller's current position, both offered through PopupMenu. The static DoWork rereads the
 * stored settings and applies them to the visible map, so it reflects only what was last written.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System.Drawing;
using System;
using System.Collections.Generic;
namespace ObveDex.Mobile.App
{
    public class CoordSelectSortTypeView : BaseReferencePositionView
    {
        /// <summary>
        /// These field views are created in Initialize and are null until it has run.
        /// </summary>
        public ViewString ViewPointName { get; private set; }
        public ViewString ViewCode { get; private set; }
        public ViewTitle ViewHelpMessage { get; private set; }
        public ViewBool ViewUseSeachRange { get; private set; }
        public ViewSurveyCoordinate ViewRefPoint { get; private set; }
        public ViewDistance ViewSearchRange { get; private set; }
                    
        CoordSelectSortTypeView() { }
        public CoordSelectSortTypeView(DataCenter dataCenter)
        {
            // Initialize uses its own parameter because the DataCenter property is only assigned
            // afterwards.
            Initialize(dataCenter);
            DataCenter = dataCenter;
        }

        void Initialize(DataCenter dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            //点名称
            {   
                ViewPointName = new ViewString();
                ViewPointName.AcceptEmpty = true;
                ViewPointName.TextMain = Resources.CommonDetail_PointName;
                ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                ViewPointName.StackPath = StackTool.GetStackPath(dataCenter, @"CoordSort\SearchPointName");
                ViewList.Add(ViewPointName);
            }

            //属性
            {
                ViewCode = new ViewString();
                ViewCode.AcceptEmpty = true;
                ViewCode.TextMain = Resources.CommonDetail_Attribute;
                ViewCode.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                // The attribute history path is built with null instead of the DataCenter, unlike
                // the point-name and reference-point paths; the range path below does the same.
                ViewCode.StackPath = StackTool.GetStackPath(null, @"CoordInput\PointCode");
                ViewList.Add(ViewCode);
            }
             
            {
                // Blank small row used as a spacer before the search section.
                var d = new ViewDetail();
                d.TextMain = string.Empty;
                d.ViewControlSize = ViewControlSize.Small;
                ViewList.Add(d);
            }

            //近辺検索
            {
                ViewHelpMessage = new ViewTitle();
                ViewHelpMessage.TextMain = Resources.DataOperationSortType_HelpMessage;
                ViewHelpMessage.ViewControlSize = ViewControlSize.Small;
                ViewHelpMessage.BackColor = Color.LightGray;
                ViewList.Add(ViewHelpMessage);

                var d = new ViewDetail();
                d.TextMain = string.Empty;
                d.ViewControlSize = ViewControlSize.Small;

                //検索範囲を指定
                {
                    ViewUseSeachRange = new ViewBool();
                    ViewUseSeachRange.TextMain = Resources.DataOperationSortType_SearchRange;
                    // Toggling this checkbox enables or disables the reference-point and range
                    // fields through ViewUseSearchRange_SelectedChange.
                    ViewUseSeachRange.SelectedChanged += ViewUseSearchRange_SelectedChange;
                    ViewList.Add(ViewUseSeachRange);

                    //基準点
                    ViewRefPoint = new ViewSurveyCoordinate(dataCenter);
                    ViewRefPoint.TextMain = Resources.CommonCoordType_CP;
                    ViewRefPoint.StackPath = StackTool.GetStackPath(dataCenter, @"CoordSort\SearchRefPoint");
                    // NoSearch is set here; the instrument and current-position entries of
                    // PopupMenu fill this field through SetData.
                    ViewRefPoint.SearchPointType = CoordSelectModule.Type.NoSearch;
                    ViewList.Add(ViewRefPoint);

                    //検索範囲
                    ViewSearchRange = new ViewDistance();
                    ViewSearchRange.TextMain = Resources.DataOperationSortType_SearchRange;
                    // The range cannot be set below 1 distance unit.
                    ViewSearchRange.Min = (Distance)1d;
                    ViewSearchRange.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
                    ViewSearchRange.StackPath = StackTool.GetStackPath(null, @"CoordSort\SearchRange");
                    ViewList.Add(ViewSearchRange);
                }
            }
        }

        void ViewUseSearchRange_SelectedChange(object sender, EventArgs e)
        {
            try
            {
                var item = sender as ViewBool;
                // Only a ViewBool sender is handled; any other sender leaves the fields as they
                // are.
                if (item == null)
                {
                    return;
                }
                var en = item.Item;
                ViewRefPoint.Enabled = en;
                ViewSearchRange.Enabled = en;
                // When enabled, the stored reference point and range are reloaded into the fields
                // and the flag is persisted at once; when disabled, the fields are only greyed out
                // and nothing is written until WriteParameter runs.
                if(en == true)
                {
                    SortItemData sortItemData = new SortItemData();
                    sortItemData.ReadSortType(DataCenter);
                    ViewRefPoint.Item = sortItemData.SearchRefCoord;
                    ViewSearchRange.Item = sortItemData.SearchRange;
                    // Only UseSearchRange is changed on SortItem here; its other members keep the
                    // values read in OnInitialzeView or set since.
                    SortItem.UseSearchRange = ViewUseSeachRange.Item;
                    SortItem.WriteSortType(DataCenter);
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported to the user instead of leaving the event handler.
                MesBox.ShowUnexpected(ex);
            }
        }
        
        /// <summary>
        /// Working copy of the sort settings, created in OnInitialzeView, so the methods that use
        /// it must run after that.
        /// </summary>
        SortItemData SortItem { get; set; }

        DataCenter DataCenter { get; set; }

        public CoordSelectModule.Type SearchPointType { get; set; }


        public enum PopupMenuItem
        {
            InstrumentCoord,
            CurrentPosition,
            /// <summary>
            /// BasePosi and WorkingCoordinate are aliases: BasePosi equals InstrumentCoord (0) and
            /// WorkingCoordinate equals CurrentPosition (1).
            /// </summary>
            BasePosi = InstrumentCoord,
            WorkingCoordinate = CurrentPosition,
        }

        public static string TabName
        {
            get
            {
                return Resources.DataOperationSortTab_Type;
            }
        }

        /// <summary>
        /// 座標種別
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                bool useCurrentPosition = false;

                // The base menu is built for the reference-point field, then one extra entry is
                // added: the instrument point when the connection is not GNSS, or the current
                // position when it is.
                List<SelectItemData> popupMenu = GetPopupMenu(ViewRefPoint, ref useCurrentPosition);

                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    //追加[標準の追加項目]器械点は最初の1項目
                    SelectItemData.AddMenuItem(Resources.StationDetail_CoordInstrument, PopupMenuItem.InstrumentCoord, ref popupMenu);
                }
                else
                {
                    //追加[GNSS独自の追加項目]器械点なしで最初の現在位置
                    SelectItemData.AddMenuItem(Resources.DataOperationSortType_CurrentPosition, PopupMenuItem.CurrentPosition, ref popupMenu);
                }
                return popupMenu;
            }
            set
            {
                // The getter never reads this stored value; it rebuilds the menu on each access.
                base.PopupMenu = value;
            }
        }

        /// <summary>
        /// 地物近辺検索用データを初期化します
        /// </summary>
        public override void OnInitialzeView()
        {
            SortItem = new SortItemData();

            SortItem.ReadSortType(DataCenter);

            ViewPointName.Item = SortItem.PointName;
            ViewCode.Item = SortItem.Code;
            // The reference point and range are loaded only when the range search was on;
            // otherwise those fields keep whatever they held.
            if(SortItem.UseSearchRange)
            {
                ViewRefPoint.Item = SortItem.SearchRefCoord;
                ViewSearchRange.Item = SortItem.SearchRange;
            }
            // The checkbox is set last, after its dependent fields, so if its change handler runs
            // it finds them already filled.
            ViewUseSeachRange.Item = SortItem.UseSearchRange;
        }
        
        //受け渡し近辺検索して監査ソートタイプに表示する
        public bool DoWork()
        {
            // Applies the stored settings, not the current field values.
            return DoWork(DataCenter);
        }

        /// <summary>
        /// 地物近辺検索用データへ格納します
        /// </summary>
        public bool WriteParameter(bool flag)
        {
            // SortItem is updated from every field before validation, so a false return still
            // leaves the in-memory settings changed, though neither the histories nor the stored
            // settings are written.
            SortItem.SearchRange = ViewSearchRange.Item;
            SortItem.PointName = ViewPointName.Item;
            SortItem.Code = ViewCode.Item;
            SortItem.UseSearchRange = ViewUseSeachRange.Item;
            // The reference point is assigned to SortItem and kept in sc for the checks below.
            SurveyCoordinate sc  = SortItem.SearchRefCoord = ViewRefPoint.Item;
            // With flag false the values are stored unchecked. With flag true the checks run only
            // when the range search is on, in this order: a reference point is chosen, it has 2D
            // coordinates, and a range is set. The first failure warns and returns false.
            if (flag == true)
            {
                if (SortItem.UseSearchRange == true)
                {               
                    //エラーチェック
                    if (sc == null || sc.IsEmpty() == true)
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_SelectData);
                        return false;
                    }

                    //二次元座標登録していない
                    if (sc.IsExist2D() == false)
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_NotCoordData);
                        return false;
                    }

                    //検索範囲
                    if (SortItem.SearchRange.HasValue == false)
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_SelectData);
                        return false;
                    }
                    
                }
            }
            
            // Input histories are written for the field views, then the settings are persisted,
            // which is where DoWork later reads them from.
            ViewPointName.WriteStack();
            ViewCode.WriteStack();
            ViewRefPoint.WriteStack();
            ViewSearchRange.WriteStack();
            SortItem.WriteSortType(DataCenter);
            return true;
        }

        /// <summary>
        /// Nothing to collect here; WriteParameter reads the field values itself.
        /// </summary>
        public override void OnGetViewData()
        {} //ないので空

        /// <summary>
        /// 指定内容に基づき、データ画面に表示しているマップの地物を並び替えます
        /// 地物ソートから、参照されている
        /// </summary>
        internal static bool DoWork(DataCenter dataCenter)
        {
            // A fresh SortItemData is read instead of this view's SortItem, so unsaved edits are
            // not applied until WriteParameter has run; the return value is that of
            // SetVisibleMapEntitiy.
            SortItemData sortItem = new SortItemData();
            sortItem.ReadSortType(dataCenter);
            return dataCenter.SetVisibleMapEntitiy(sortItem);
        }

        /// <summary>
        /// 器械点を現在の座標に設定する
        /// </summary>
        public void SetViewRefPoint_InstrumentCoord()
        {
            // Without a completed station setup, the user is warned and neither SortItem nor the
            // field changes.
            if (DataCenter.CurrentStation.SetupDone == true)
            {
				//ソート情報を更新
                SortItem.UseInstrumentCoord = true;
				//表示状態の座標を更新
                var sc = new SurveyCoordinate(DataCenter.CurrentStation.InstrumentCoordinate);
                // The copy is labelled with the instrument-point name; together with the
                // UseInstrumentCoord flag, it reaches the stored settings only through
                // WriteParameter.
                sc.PointName = Resources.StationDetail_CoordInstrument;
                ViewRefPoint.SetData(sc);
            }
            else
            {
                MesBox.ShowWarning(Resources.StationMessage_NotStationSetup);
            }

        }

        /// <summary>
        /// 現在位置(観測なし)を現在の座標に設定する
        /// </summary>
        public void SetViewRefPoint_CurrentPosition()
        {
            // c is filled by reference from the controller's location; if that call returns false,
            // a calculation warning is shown and nothing changes.
            Coordinate c = new Coordinate(); ;
            //現在位置
            if(ObveDex.Mobile.Communications.TSControl.GetControllerLocation(ref c))
            {
                //座標変換
                var t = DataCenter.TransCoordData;
                // When coordinate transformation is enabled and set up, only N and E go through
                // the Helmert transform, so a location (N, E, Z) becomes (ret[0], ret[1], Z).
                if (t != null && t.Enable == true && t.IsSettingDone == true)
                {
                    //GNSS－座標変換される
                    var tr = TransCoord.GetInstance();
                    var ret = tr.CalcCoordHelmert(c.N, c.E, c.Z);
                    c = new Coordinate(ret[0],ret[1],c.Z);
                }
               
                // The possibly transformed position is shown in the field, labelled as the current
                // position, and is also stored in DataCenter.GNSSCurrentPosition.
                SortItem.UseCurrentPosition = true;
                var sc = new SurveyCoordinate(c);
                sc.PointName = Resources.DataOperationSortType_CurrentPosition;
                ViewRefPoint.SetData(sc);
                DataCenter.GNSSCurrentPosition.Coordinate = c;
            }
            else
            {
                MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
            }
        }
        
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // Routes a picked history item to whichever of the name, code or range fields is
            // selected; a selected reference point or any other selection is ignored.
            if(SelItem == ViewPointName)
            {
                await ViewPointName.SetStackItem(item);
            }
            else if (SelItem == ViewCode)
            {
                await ViewCode.SetStackItem(item);
            }
            else if (SelItem == ViewSearchRange)
            {
                await ViewSearchRange.SetStackItem(item);
            }
        }
    }
}
