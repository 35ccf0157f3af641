/*
 * Provides a map view for picking one survey coordinate by tapping point entities on a road CAD
 * control, and three list views that show center-line points, control-job points and duplicate
 * station numbers. When the control asks for its base drawing, DrawBase builds a CadDraw over the
 * RoadCadControl, draws coordinates and stations, and can add a dotted circle around
 * CoordCenterPoint once Radius is set. A tapped point goes through FindCoord: first the selection
 * layer, then the coordinate layers allowed by the stored sort attributes, then the OnFindCoord
 * hook. SetSelectDataToIcon then redraws the selection marker and stores the result in SelectData,
 * which Coordinate exposes. The drawing helpers do nothing while CadDraw is null, so selection
 * drawing depends on OnCadControlDrawBase having run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static ObveDex.Mobile.App.CadDraw;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Brimeto.Sil.SpatialImageProvider;

namespace ObveDex.Mobile.App
{
    #region CoordSelect Utility

    /// <summary>
    /// Map view for choosing one coordinate. It keeps the current selection in SelectData and owns
    /// two CAD layers: the selection marker layer and the instrument circle layer.
    /// </summary>
    public class BaseCoordSelectMapView : BaseDetailMapView
    {
        #region OptionMenu

        /// <summary>
        /// Several names are aliases that share a value. StationSetup and StnSetup are 0, Settings,
        /// SetSearch and TypeChange are 1, New and ManualInputCoord are 2, and Delete and
        /// CoordDelete are 3. Only four distinct values exist, so a switch can't have separate
        /// cases for aliased names.
        /// </summary>
        public enum OptionMenuItem
        {
            StationSetup,
            StnSetup = StationSetup,
            Settings,
            New,
            ManualInputCoord = New,
            Delete,
            CoordDelete = Delete,
            SetSearch = Settings,
            TypeChange = Settings,
        }
        #endregion

        /// <summary>
        /// Holds the chosen coordinate together with the CAD entities drawn for it. The constructor
        /// fills SurveyCoordinate, so a freshly built instance can be read, for example its
        /// CoordID, without a null check.
        /// </summary>
        private class CoordSelectData
        {
            public CoordSelectData()
            {
                SurveyCoordinate = new SurveyCoordinate();
            }

            public SurveyCoordinate SurveyCoordinate { get; set; }
            public CadIconEntity CadIconEntity { get; set; }
            public CadPointEntity CadPointEntity { get; set; }
        }

        /// <summary>
        /// Layer for the selection marker. CreateLayerMain deletes and recreates it on each
        /// selection, so drawing a new selection clears the previous marker.
        /// </summary>
        private const string m_LayerName = "MapSelect";
        private CoordSelectData SelectData { get; set; }
        /// <summary>
        /// DataEmpty means no instrument circle. Change it only through Radius so the visibility
        /// flag stays in step.
        /// </summary>
        private Common.Distance m_Radius = Common.Distance.DataEmpty;
        /// <summary>
        /// Layer holding the instrument circle and icon. OnDeleteLayer removes it together with the
        /// selection layer.
        /// </summary>
        private string m_SationLayerName = "MapSelectStation";
        /// <summary>
        /// Set by DrawCircleFromInstrument. It is replaced each time the circle is redrawn.
        /// </summary>
        private CadIconEntity InstIconEntity { get; set; }
        private CadCircleEntity InstCircleEntity { get; set; }

        // NTK-734 Option objects to Map Select
        public CadDraw CadDraw { get; set; }

        /// <summary>
        /// Callable only from inside this class. It sets the menu flag but leaves SearchPointType
        /// untouched.
        /// </summary>
        private BaseCoordSelectMapView()
        {
            UseStationSetupOptionMenu = false;
        }

        /// <summary>
        /// Uses a road-type CAD control, hides the station setup menu item by default and allows
        /// every point type to be searched.
        /// </summary>
        public BaseCoordSelectMapView(DataCenter dataCenter)
            : base(dataCenter, null, ObveDex.Mobile.Cad.CadControl.Type.Road)
        {
            UseStationSetupOptionMenu = false;
            SearchPointType = CoordSelectModule.Type.AllPoint;
        }

        /// <summary>
        /// Returns null after OnClearSelectData, or before any selection has been made.
        /// </summary>
        public SurveyCoordinate Coordinate
        {
            get
            {
                if (SelectData != null)
                {
                    return SelectData.SurveyCoordinate;
                }

                return null;
            }
        }

        /// <summary>
        /// Center used together with Radius for the instrument circle. A null value or one without
        /// a 2D position draws no circle.
        /// </summary>
        public SurveyCoordinate CoordCenterPoint { get; set; }
        /// <summary>
        /// The setter also decides whether DrawBase may draw the instrument circle.
        /// </summary>
        public Common.Distance Radius
        {
            get
            {
                return m_Radius;
            }
            set
            {
                m_Radius = value;
                // For example, setting 25 m makes the circle eligible, and setting DataEmpty hides
                // it on the next DrawBase.
                VisibleCircleFromInstrument = (m_Radius == Common.Distance.DataEmpty) ? false : true;
            }
        }

        private bool VisibleCircleFromInstrument { get; set; }

        /// <summary>
        /// Builds a new list on each get, in this order: station setup, New, Search, Delete. New
        /// and Search appear only while a job with a non-empty name is open.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> menuLIst = new List<SelectItemData>();
                if (UseStationSetupOptionMenu)
                {
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_StationSetup, OptionMenuItem.StationSetup, ref menuLIst);
                }

                if (this.DataCenter.JobInfo != null && !string.IsNullOrEmpty(this.DataCenter.JobInfo.JobName))
                {
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonCaption_New, OptionMenuItem.New, ref menuLIst);
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.Communications_Search, OptionMenuItem.Settings, ref menuLIst);
                }
                // NTK-191 Delete all job values function added
                if (UseSelectDelete)
                {
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonMenuItem_Deletes, OptionMenuItem.Delete, ref menuLIst);
                }
                return menuLIst;
            }
        }
        public bool UseStationSetupOptionMenu { get; set; }
        public bool UseSelectDelete { get; set; }

        /// <summary>
        /// Rotate, scale and point-name items are always present. Cross-section items are appended
        /// only for the control, SS, BM and combined control/BM search types.
        /// </summary>
        public override List<SelectItemData> PopupMenuMap
        {
            get
            {
                List<SelectItemData> outputList = GetPopupMenuMap_RotateScalePointName();
                switch (SearchPointType)
                {
                    case CoordSelectModule.Type.Control:
                    case CoordSelectModule.Type.SS:
                    case CoordSelectModule.Type.BM:
                    case CoordSelectModule.Type.ControlAndBMPoint:
                        List<SelectItemData> menu2 = GetPopupMenuMap_CoordXSection();
                        outputList.AddRange(menu2);
                        break;
                    default:
                        break;
                }
                return outputList;
            }
        }

        /// <summary>
        /// Whether anything can be deleted is decided by DataCenter.SetDeleteCoordList. On false
        /// the user is warned and the caller gets false.
        /// </summary>
        public bool CheckDeletableCoordinate()
        {
            if (this.DataCenter.SetDeleteCoordList())
            {
                return true;
            }
            else
            {
                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NoDeletableData);
                return false;
            }
        }

        // NTK-284 NGAGE Map layer off for cross secction
        private bool DrawBase(DataCenter dataCenter, ref ObveDex.Mobile.App.RoadCadControl roadCadControl)
        {
            // A new CadDraw is bound to the control on every call, so earlier entity references
            // belong to the previous CadDraw. Without both arguments nothing is drawn and the
            // result is false.
            if (dataCenter != null && roadCadControl != null)
            {
                // NTK-704 Option objects to Map Select
                this.CadDraw = new CadDraw(roadCadControl);

                // NTK-895 1491-31 While drawing the cogo it also erases the previous layer of the station in map.
                roadCadControl.DrawCoordinate(dataCenter);
                // Called after DrawCoordinate so the layers matching the current search type are
                // shown.
                roadCadControl.SetVisibleCoordinateLayer(true, SearchPointType);
                // The circle needs all three conditions: a radius set, a coordinate-type job, and
                // the ControlAndBMPoint search type. Any other combination skips it.
                if (VisibleCircleFromInstrument && dataCenter.JobInfo.JobType == JobType.Coordinate&&SearchPointType == CoordSelectModule.Type.ControlAndBMPoint)
                {
                    DrawCircleFromInstrument(CoordCenterPoint, Radius, roadCadControl);
                }

                // Stations are drawn last, after the coordinates and the optional circle.
                roadCadControl.DrawStation(dataCenter);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws only when the center has a 2D position and the radius is not DataEmpty. The
        /// station layer is recreated first, so any earlier circle and icon are removed.
        /// </summary>
        private void DrawCircleFromInstrument(SurveyCoordinate coordCenterPoint, ObveDex.Mobile.Common.Distance radius, ObveDex.Mobile.App.RoadCadControl roadCadControl)
        {
            if (coordCenterPoint != null && radius != ObveDex.Mobile.Common.Distance.DataEmpty && roadCadControl != null)
            {
                if (coordCenterPoint.IsExist2D())
                {
                    CreateLayerMain(this.CadDraw, m_SationLayerName);
                    // The viewport is read right after ZoomExtent and applied again with
                    // ZoomWindow once the circle and icon are drawn. The view therefore ends
                    // framed at the extent taken before the new entities were added.
                    roadCadControl.ZoomExtent();
                    Common.Coordinate[] coordinate = roadCadControl.GetCurrentViewport();
                    // Blue dotted circle of the given radius, centered on the instrument point,
                    // followed by a TS icon at the same point.
                    this.InstCircleEntity = this.CadDraw.DrawCircle(coordCenterPoint, radius, ObveDex.Mobile.App.CadDraw.CadDrawColor.Blue, CadEntity.LineStyle.DOT);
                    this.InstIconEntity = this.CadDraw.DrawIcon(DrawableType.TS, coordCenterPoint);
                    roadCadControl.ZoomWindow(coordinate);
                }
            }
        }

        /// <summary>
        /// Which coordinate layers count is read from the stored attributes for AllPoint, whatever
        /// SearchPointType is. If the main lookup fails, the OnFindCoord hook gets a chance.
        /// </summary>
        private bool FindCoord(CadPointEntity pt, ref SurveyCoordinate coordinate)
        {
            SortItemData sortItemData = new SortItemData();
            sortItemData.ReadSortAttribute(CoordSelectModule.Type.AllPoint);

            // OnFindCoord runs only when FindCoordMain returns false.
            return FindCoordMain(this.DataCenter, SelectData, pt, m_LayerName, sortItemData, ref coordinate) ? true : OnFindCoord(pt, ref coordinate);
        }

        /// <summary>
        /// A point on the selection layer matches only if its DataHandle equals the stored
        /// selection's CoordID, and then the stored coordinate is copied. A point on any other
        /// layer is looked up in the DataCenter lists, but only when its layer type is allowed and
        /// the entity is visible. A match is copied into the caller's coordinate object; the
        /// reference is not replaced.
        /// </summary>
        private static bool FindCoordMain(DataCenter dataCenter, CoordSelectData coordSelectData, CadPointEntity pt, string layerName, SortItemData sortItemData, ref SurveyCoordinate coordinate)
        {
            if (dataCenter != null && pt != null && !string.IsNullOrEmpty(layerName))
            {
                // Select Data
                if (pt.Layer == layerName)
                {
                    // For example, with a stored selection whose CoordID is 12, tapping a marker
                    // whose DataHandle is 12 returns the stored coordinate. A marker with any
                    // other handle returns false.
                    if (coordSelectData != null && pt.DataHandle == coordSelectData.SurveyCoordinate.CoordID)
                    {
                        coordinate.Copy(coordSelectData.SurveyCoordinate);
                        return true;
                    }
                }
                else if (IsUseLayer(RoadCadControl.GetLayerTypeFromString(pt.Layer), sortItemData))
                {
                    FindSurveyCoordinate findSurveyCoord = new FindSurveyCoordinate(dataCenter);
                    SurveyCoordinate coord = findSurveyCoord.Find(pt);
                    // A coordinate found in the lists is still rejected when its entity is hidden.
                    if (coord != null && pt.Vsible)
                    {
                        coordinate.Copy(coord);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false only for a listed coordinate layer type whose flag is off. Layer types not
        /// listed here always pass.
        /// </summary>
        private static bool IsUseLayer(RoadCadControl.LayerType type, SortItemData sortItem)
        {
            switch (type)
            {
                case RoadCadControl.LayerType.CoordinateBM:
                    if (sortItem.UseBM == false)
                    {
                        return false;
                    }
                    break;
                case RoadCadControl.LayerType.CoordinateCC:
                    if (sortItem.UseCC == false)
                    {
                        return false;
                    }
                    break;
                case RoadCadControl.LayerType.CoordinateCP:
                    if (sortItem.UseCP == false)
                    {
                        return false;
                    }
                    break;
                case RoadCadControl.LayerType.CoordinateCP_GNSS:
                    if (sortItem.UseCP_GNSS == false)
                    {
                        return false;
                    }
                    break;
                // EM, Mid and IP points share the UseEM flag. For example, a Mid point with UseEM
                // off is rejected.
                case RoadCadControl.LayerType.CoordinateEM:
                case RoadCadControl.LayerType.CoordinateMid:
                case RoadCadControl.LayerType.CoordinateIP:
                    if (sortItem.UseEM == false)
                    {
                        return false;
                    }
                    break;
                case RoadCadControl.LayerType.CoordinateSS:
                    if (sortItem.UseSS == false)
                    {
                        return false;
                    }
                    break;
                case RoadCadControl.LayerType.CoordinateSS_GNSS:
                    if (sortItem.UseSS_GNSS == false)
                    {
                        return false;
                    }
                    break;
                case RoadCadControl.LayerType.CoordinateUDF:
                    if (sortItem.UseUDF == false)
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Works on a local copy of the reference. SelectData is replaced only when drawing
        /// succeeds, and a null coordinate leaves the selection as it was.
        /// </summary>
        protected bool SetSelectDataToIcon(SurveyCoordinate coordinate)
        {
            if (coordinate != null)
            {
                CoordSelectData outdata = SelectData;

                if (SetSelectDataToIconMain(coordinate, this.CadDraw, m_LayerName, ref outdata))
                {
                    SelectData = outdata;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The layer is recreated first, so the previous marker is gone before anything is drawn.
        /// The result depends on the sign of CoordID. Zero gives an empty selection with no
        /// entities. A negative ID draws a point and a target icon. A positive ID draws only the
        /// icon. The method returns true whenever its arguments are usable, even if nothing was
        /// drawn.
        /// </summary>
        private static bool SetSelectDataToIconMain(SurveyCoordinate coord, CadDraw cadDraw, string layerName, ref CoordSelectData coordSelectData)
        {
            if (coord != null && cadDraw != null && !string.IsNullOrEmpty(layerName))
            {
                CreateLayerMain(cadDraw, layerName);
                CoordSelectData outData = new CoordSelectData();

                if (coord.CoordID == 0)
                {
                    outData.CadPointEntity = null;
                    outData.CadIconEntity = null;
                    outData.SurveyCoordinate.Empty();
                }
                else if (coord.CoordID < 0)
                {
                    // True when the H_LIMITED bit is clear. With the bit set, nothing is drawn and
                    // the selection keeps the fresh, unfilled SurveyCoordinate from the
                    // constructor.
                    if ((coord.Type & SurveyCoordinateType.H_LIMITED) <= 0)
                    {
                        outData.CadPointEntity = cadDraw.DrawPoint(coord);
                        outData.CadIconEntity = cadDraw.DrawIcon(DrawableType.Targetpo, coord);
                        outData.SurveyCoordinate = coord;
                    }
                }
                else
                {
                    outData.CadIconEntity = cadDraw.DrawIcon(DrawableType.Targetpo, coord);
                    outData.SurveyCoordinate = coord;
                }

                coordSelectData = outData;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Clears the selection marker layer by recreating it on the current CadDraw.
        /// </summary>
        public void CreateLayer()
        {
            CreateLayerMain(this.CadDraw, m_LayerName);
        }

        /// <summary>
        /// Deleting before creating means the layer always starts empty. Without a CadDraw or a
        /// layer name nothing happens and the result is false.
        /// </summary>
        private static bool CreateLayerMain(CadDraw cadDraw, string layerName)
        {
            if (cadDraw != null && !string.IsNullOrEmpty(layerName))
            {
                cadDraw.DeleteLayer(layerName);
                cadDraw.CreateLayer(layerName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hook for points outside the handled layers. This base version finds nothing, so those
        /// taps fail unless a derived view overrides it.
        /// </summary>
        protected virtual bool OnFindCoord(CadPointEntity pt, ref SurveyCoordinate coordinate)
        {
            return false;
        }

        /// <summary>
        /// This map view supplies no list rows through this hook, so it always returns false.
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            return false;
        }

        // NTK-284 NGAGE Map layer off for cross secction
        public override void OnCadControlDrawBase(ObveDex.Mobile.Cad.CadControl cadcontrol)
        {
            // Any exception is shown in a message box instead of propagating. Only a
            // RoadCadControl is drawn on and stored; other control types are ignored.
            try
            {
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null)
                {
                    DrawBase(this.DataCenter, ref roadCadControl);
                    this.RoadCadControl = roadCadControl;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        /// <summary>
        /// Both layers are removed through CadDraw rather than the passed control. While CadDraw is
        /// unset, nothing happens.
        /// </summary>
        public override void OnDeleteLayer(ObveDex.Mobile.Cad.CadControl roadCadControl)
        {
            DeleteLayerMain(this.CadDraw, m_LayerName);
            DeleteLayerMain(this.CadDraw, m_SationLayerName);
        }

        /// <summary>
        /// Only a missing CadDraw is checked; the layer name is passed on as is.
        /// </summary>
        private static bool DeleteLayerMain(CadDraw cadDraw, string layerName)
        {
            // NTK-704 Option objects to Map Select
            if (cadDraw != null)
            {
                cadDraw.DeleteLayer(layerName);
                return true;
            }
            return false;
        }

        public override void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me, EventHandler func)
        {

        }

        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// Stores the entity's location, name and handle directly, with no database lookup and no
        /// marker drawn.
        /// </summary>
        public override void OnIntializeSelectData(ObveDex.Mobile.Cad.CadEntity cadEntity)
        {
            SetSelectData(cadEntity);
        }

        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            return SetEntitySelected(cadEntity, true);
        }
        /// <summary>
        /// Only point entities can be selected. The lookup and the marker drawing must both
        /// succeed, and the sound plays only after that.
        /// </summary>
        private bool SetEntitySelected(CadEntity cadEntity, bool sound)
        {
            if (cadEntity != null)
            {
                CadPointEntity pt = cadEntity as CadPointEntity;
                if (pt != null)
                {
                    ObveDex.Mobile.App.SurveyCoordinate coord = new SurveyCoordinate();

                    if (FindCoord(pt, ref coord) && SetSelectDataToIcon(coord))
                    {
                        if (sound)
                        {
                            Sound.Play(Sound.CommonSound.Pic);
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Coordinate returns null afterwards. The marker already drawn on the layer stays until
        /// the layer is recreated or deleted.
        /// </summary>
        public override void OnClearSelectData()
        {
            SelectData = null;
        }

        /// <summary>
        /// Returns an empty string when nothing is selected, because ToStringCoordinate rejects a
        /// null coordinate.
        /// </summary>
        protected override string OnCreateShowToastMessage()
        {
            CoordinateResources coordinateResouces = new CoordinateResources();

            return ToStringCoordinate(this.Coordinate, coordinateResouces);
        }

        /// <summary>
        /// Builds "label\t\tvalue" lines for the point name, the first axis and the second axis,
        /// plus the third axis only when Z is present. The line break after the second axis is
        /// added only when a third line follows, so the text never ends with a line break. A part
        /// with an empty label or value is left out entirely.
        /// </summary>
        public static string ToStringCoordinate(SurveyCoordinate coord, CoordinateResources prm)
        {
            if (coord != null && prm != null)
            {
                string strPointname = GetString(Properties.Resources.CommonDetail_PointName + ":", coord.PointName);
                string strCoord1 = GetString(prm.GetLabelFirstAxis(), AppResources.ToString(prm.GetCoordinateFirst(coord), false));
                string strCoord2 = GetString(prm.GetLabelSecondAxis(), AppResources.ToString(prm.GetCoordinateSecond(coord), false), coord.Coordinate.Z.HasValue);
                string strCoord3 = string.Empty;
                if (coord.Coordinate.Z.HasValue)
                {
                    strCoord3 = GetString(prm.GetLabelThird(), AppResources.ToString(prm.GetCoordinateThird(coord), false), false);
                }

                return strPointname + strCoord1 + strCoord2 + strCoord3;
            }

            return string.Empty;
        }

        private static string GetString(string strTitle, string strData)
        {
            return GetString(strTitle, strData, true);
        }

        /// <summary>
        /// An empty title or empty data gives an empty string, which removes that part from the
        /// composed text.
        /// </summary>
        private static string GetString(string strTitle, string strData, bool addCRLF)
        {
            if (!string.IsNullOrEmpty(strTitle) && !string.IsNullOrEmpty(strData))
            {
                string retVal = string.Format("{0}\t\t{1}", strTitle, strData);
                if (addCRLF)
                {
                    retVal += "\r\n";
                }
                return retVal;
            }

            return string.Empty;
        }

        /// <summary>
        /// Delegates to the static converter so other views can share it.
        /// </summary>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> cadPointList)
        {
            return ConvertToSelectItemDatas(cadPointList);
        }

        /// <summary>
        /// Keeps only point entities that have a symbol, in input order. When handles repeat, the
        /// first item is kept; for example, handles 5, 7, 5 give items 5 and 7.
        /// </summary>
        public static List<SelectItemData> ConvertToSelectItemDatas(List<CadEntity> cadPointList)
        {
            List<SelectItemData> selectItems = new List<SelectItemData>();

            if (cadPointList != null)
            {
                foreach (CadEntity cadEnt in cadPointList)
                {
                    CadPointEntity cadPoint = cadEnt as CadPointEntity;
                    if (cadPoint != null && cadPoint.Symbol != null)
                    {
                        SelectItemData item = new SelectItemData(cadPoint, cadPoint.Name);
                        item.Image = cadPoint.Symbol;

                        if (FindSelectItemData(selectItems, cadPoint.DataHandle) == null)
                        {
                            selectItems.Add(item);
                        }
                    }
                }
            }

            return selectItems;
        }

        /// <summary>
        /// The sort type and order come from stored settings. CoordID, or any unknown type, sorts
        /// by handle: ascending for Old, otherwise descending. PointName sorts by text: descending
        /// for Old, otherwise ascending. For example, handles 3, 9, 5 with Old become 3, 5, 9.
        /// </summary>
        public static void SortSelectItemData(ref List<SelectItemData> selectItems)
        {
            SortItemData sortItemData = new SortItemData();
            sortItemData.ReadSortOrder();

            switch (sortItemData.SortType)
            {
                case Sort_Type.CoordID:
                default:
                    {
                        switch (sortItemData.SortOrder)
                        {
                            case Sort_Order.Old:
                                // List.Sort is not stable, so items with equal keys may change
                                // relative order.
                                selectItems.Sort((SelectItemData lhs, SelectItemData rhs) =>
                                {
                                    CadEntity lhsEnt = lhs.Data as CadEntity;
                                    CadEntity rhsEnt = rhs.Data as CadEntity;
                                    // Equal handles, including an item compared with itself,
                                    // return 0; otherwise the lower handle comes first.
                                    if (lhsEnt.DataHandle == rhsEnt.DataHandle)
                                    {
                                        return 0;
                                    }
                                    if (lhsEnt.DataHandle < rhsEnt.DataHandle)
                                    {
                                        return -1;
                                    }
                                    else
                                    {
                                        return 1;
                                    }
                                });
                                break;
                            default:
                                selectItems.Sort((SelectItemData lhs, SelectItemData rhs) =>
                                {
                                    CadEntity lhsEnt = lhs.Data as CadEntity;
                                    CadEntity rhsEnt = rhs.Data as CadEntity;
                                    // In this descending branch, equal handles return 0;
                                    // otherwise the higher handle comes first.
                                    if (lhsEnt.DataHandle == rhsEnt.DataHandle)
                                    {
                                        return 0;
                                    }
                                    if (lhsEnt.DataHandle < rhsEnt.DataHandle)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        return -1;
                                    }
                                });
                                break;
                        }
                        return;
                    }
                case Sort_Type.PointName:
                    {
                        switch (sortItemData.SortOrder)
                        {
                            case Sort_Order.Old:
                                selectItems.Sort((SelectItemData lhs, SelectItemData rhs) =>
                                {
                                    // Negating the comparison reverses the text order, so Old
                                    // lists names from Z to A.
                                    return string.Compare(lhs.Text, rhs.Text) * -1;
                                });
                                break;
                            default:
                                selectItems.Sort((SelectItemData lhs, SelectItemData rhs) =>
                                {
                                    return string.Compare(lhs.Text, rhs.Text);
                                });
                                break;
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// Returns the first item whose entity handle matches. It returns null when the list is
        /// null or no item matches.
        /// </summary>
        public static SelectItemData FindSelectItemData(List<SelectItemData> selectItems, int dataHandle)
        {
            if (selectItems != null)
            {
                return selectItems.Find((SelectItemData input) =>
                   {
                       return (input.Data as CadEntity).DataHandle == dataHandle;
                   });
            }
            return null;
        }

        /// <summary>
        /// Stores the caller's object by reference, so later changes to it show through Coordinate.
        /// A null argument still creates an empty holder, so Coordinate then returns an empty
        /// coordinate rather than null.
        /// </summary>
        public void SetSelectData(SurveyCoordinate surveyCoordinate)
        {
            if (SelectData == null)
            {
                SelectData = new CoordSelectData();
            }
            if (surveyCoordinate != null)
            {
                SelectData.SurveyCoordinate = surveyCoordinate;
                SelectData.SurveyCoordinate.CoordID = surveyCoordinate.CoordID;
            }
        }

        /// <summary>
        /// Fills the selection from the entity's location, name and handle. A non-point entity
        /// leaves the holder as it is, creating an empty one if none existed.
        /// </summary>
        public void SetSelectData(CadEntity cadEntity)
        {
            if (SelectData == null)
            {
                SelectData = new CoordSelectData();
            }

            CadPointEntity cadPoint = cadEntity as CadPointEntity;
            if (cadPoint != null)
            {
                SelectData.SurveyCoordinate = new SurveyCoordinate(cadPoint.Location);
                SelectData.SurveyCoordinate.PointName = cadPoint.Name;
                SelectData.SurveyCoordinate.CoordID = cadPoint.DataHandle;
            }
        }

        /// <summary>
        /// Looks up the full stored coordinate behind a point entity. When the entity is not a
        /// point or no match exists, the selection is left unchanged.
        /// </summary>
        public void FindAndSetSelectData(CadEntity cadEntity)
        {
            FindSurveyCoordinate findSurveyCoord = new FindSurveyCoordinate(this.DataCenter);
            CadPointEntity cadPoint = cadEntity as CadPointEntity;
            if (cadPoint != null)
            {
                SurveyCoordinate coord = findSurveyCoord.Find(cadPoint);
                if (coord != null)
                {
                    SetSelectData(coord);
                }
            }
        }

        /// <summary>
        /// Binds a DataCenter so a point entity can be resolved to its stored coordinate by layer
        /// type and handle.
        /// </summary>
        public class FindSurveyCoordinate
        {
            public FindSurveyCoordinate(DataCenter instance)
            {
                this.DataCenter = instance;
            }

            private DataCenter DataCenter { get; set; }

            public SurveyCoordinate Find(CadPointEntity pt)
            {
                return Find(this.DataCenter, pt);
            }

            /// <summary>
            /// SS and SS_GNSS both search ListSS, and CP and CP_GNSS both search ListCP. Unknown
            /// layer types, or missing lists, give null.
            /// </summary>
            public static SurveyCoordinate Find(DataCenter dataCenter, CadPointEntity data)
            {
                if (dataCenter != null && dataCenter.CoordinateControlList != null && data != null)
                {
                    switch (RoadCadControl.GetLayerTypeFromString(data.Layer))
                    {
                        case RoadCadControl.LayerType.CoordinateCC:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListCC);
                        case RoadCadControl.LayerType.CoordinateSS:
                        case RoadCadControl.LayerType.CoordinateSS_GNSS:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListSS);
                        case RoadCadControl.LayerType.CoordinateUDF:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListUDF);
                        case RoadCadControl.LayerType.CoordinateBM:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListBM);
                        case RoadCadControl.LayerType.CoordinateCP:
                        case RoadCadControl.LayerType.CoordinateCP_GNSS:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListCP);
                        case RoadCadControl.LayerType.CoordinateEM:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListEM);
                        case RoadCadControl.LayerType.CoordinateMid:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListMid);
                        case RoadCadControl.LayerType.CoordinateIP:
                            return FindCoordinate(data, dataCenter.CoordinateControlList.ListIP);
                    }
                }
                return null;
            }

            /// <summary>
            /// Finds the first entry whose CoordID equals the entity's DataHandle. The index, which
            /// is -1 when nothing matches, goes to Util.Find, and only a non-null result is
            /// converted.
            /// </summary>
            private static SurveyCoordinate FindCoordinate<T>(CadPointEntity data, List<T> input) where T : DbCoordBase
            {
                if (data != null && input != null)
                {
                    int findIndex = input.FindIndex((T coord) =>
                    {
                        return coord.CoordID == data.DataHandle;
                    });

                    T findData = Util.Find<T>(input, findIndex);
                    if (findData != null)
                    {
                        return CoordinateControl.ConvertToSurveyCoordinate(findData);
                    }
                }
                return null;
            }
        }
    }

    //NTK-235 1451 51 Add road as source for coordselect
    //NTK-465 Road Cross-Section should not take control point as they are not part of transformation.
    //NTK-598 1472 Select point changes added.
    // NTK-693 Select Point -> Road. Show only center points on the map and all in the list in Table view
    public class CoordSelectCenterLineListView : BaseCoordSelectListView
    {
        /// <summary>
        /// Restricts the search to center points.
        /// </summary>
        public CoordSelectCenterLineListView(DataCenter dataCenter) : base(dataCenter)
        {
            SearchPointType = CoordSelectModule.Type.CenterPoint;
        }

        /// <summary>
        /// Produces "Cumulative:value" followed by a line break and the coordinate text. A null
        /// item gives an empty string.
        /// </summary>
        protected override string ToStringCoordinate(BaseCoordSelectListView.CoordinateAllList item, CoordinateResources prm)
        {
            if (item != null)
            {
                Coordinate val = item.CoordBase.CoordValue;
                string cumulativeString = AppResources.ToString(item.CumulativeDist);
                string coordString = ListTool.GetStringCoordinate(val, prm);
                return string.Format("{0}:{1}\r\n{2}", Properties.Resources.CommonRoad_Cumulative, cumulativeString, coordString);
            }
            return string.Empty;
        }
    }


    //NTK-243
    //1452-03 Add SelectPoint > Others > Control Job -> CMD command for points
    public class CoordSelectControlJobListView : BaseCoordSelectListView
    {
        /// <summary>
        /// Result of the last same-name search. It is null when no coordinate with that name was
        /// found.
        /// </summary>
        private List<SurveyCoordinate> CoordList { get; set; }
        /// <summary>
        /// The search filter is turned off for this list.
        /// </summary>
        public CoordSelectControlJobListView(DataCenter dataCenter) : base(dataCenter)
        {
            // NTK-516 Release2 10.14 Select point list not closed for station setup
            ViewTitle = Properties.Resources.CommonMenuItem_CoordSelectControlJob;
            IsUseSearchFilter = false;
        }

        protected override string ToStringCoordinate(BaseCoordSelectListView.CoordinateAllList item, CoordinateResources prm)
        {
            return BaseCoordSelectListView.GetStringCoordinate(item, prm);
        }

        // The list shows the control job's points, read from its own database.
        protected override CoordinateControlList OnGetCoordinateControlList()
        {
            // The list is read from the control job's connection, not from the main job database.
            CoordinateControlList list = new CoordinateControlList();
            list.InitialCoordinate(this.DataCenter.ControlJobDBConnection, null, false);
            return list;
        }

        /// <summary>
        /// Returns false without a dialog when no coordinate has that name. Otherwise it returns
        /// the user's answer to the same-name warning.
        /// </summary>
        public async Task<bool> FindSameNameCoord(SurveyCoordinate coord)
        {
            CoordList = FindSameNameCoordMain(this.DataCenter, coord);

            if (CoordList == null)
            {
                return false;
            }
            else
            {
                return await MesBox.ShowWarningAsync(Properties.Resources.DataEditFormCtrlMessage_SameName);
            }
        }

        private static List<SurveyCoordinate> FindSameNameCoordMain(DataCenter dataCenter, SurveyCoordinate coord)
        {
            if (dataCenter != null && coord != null)
            {
                // Searches the main job database by point name, with type 0, under the current
                // horizontal ID.
                List<SurveyCoordinate> coordlist = CoordinateControl.SearchCoordinateByNameAndType(dataCenter.DBConnection, coord.PointName, 0, dataCenter.Horizontal.HorizontalID);
                // A non-null first element means at least one match. An empty list is treated as
                // no match.
                if (Util.Find(coordlist, 0) != null)
                {
                    return coordlist;
                }
            }
            return null;
        }

        public bool AddToDB(SurveyCoordinate coord)
        {
            return AddToDBMain(this.DataCenter, coord);
        }

        /// <summary>
        /// Changes the caller's object before saving: CoordID is reset to 0, the type becomes
        /// NORMAL and the source becomes Upload. The record is then logged and a toast is shown.
        /// </summary>
        private static bool AddToDBMain(DataCenter dataCenter, SurveyCoordinate coord)
        {
            if (dataCenter != null && coord != null)
            {
                coord.CoordID = 0;
                coord.Type = SurveyCoordinateType.NORMAL;
                coord.DataSource = SurveyCoordinate.DataSourceT.Upload;
                CoordinateControl.AddToDB_Coordinate(dataCenter, coord);
                LogRecord.CoordinateLog(dataCenter, coord, string.Empty);
                MesBox.ShowToast(Properties.Resources.CommonMessage_RecordData);
                return true;
            }
            return false;
        }
    }

    //NTK-356 1461-11 Duplicate stations number listing
    //NTK-240 
    //NTK-542: 10.14 G2D-WFT: Add road as source for coordselect-->
    public class CoordSelectDupulicateListView : BaseCoordSelectListView
    {
        /// <summary>
        /// Initialze replaces the lists set by the base constructor, and the cumulative-distance
        /// row is then added as the only top item.
        /// </summary>
        public CoordSelectDupulicateListView(DataCenter dataCenter) : base(dataCenter)
        {
            this.DataCenter = dataCenter;
            Initialze();
            ViewTitle = Properties.Resources.CommonMenuItem_CoordSelect;
            ViewCumulative.TextMain = Properties.Resources.CommonRoad_Cumulative;

            ViewListTop.Add(this.ViewCumulative);
        }

        /// <summary>
        /// Creates empty view lists and the cumulative row. The constructor needs them before it
        /// adds the row.
        /// </summary>
        private void Initialze()
        {
            ViewListTop = new List<BaseViewObject>();
            ViewCumulative = new ViewDetail();
            ViewList = new List<BaseViewObject>();
        }

        /// <summary>
        /// Left empty; the view objects are set up in the constructor instead.
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        public ViewDetail ViewCumulative { get; protected set; }

        /// <summary>
        /// Adds one row per duplicate position found on the named center line. An empty position
        /// list passes null to AddList but still returns true; only a null position list returns
        /// false.
        /// </summary>
        public bool AddList(string centerName)
        {
            List<RoadPosition> roadPositionList = ObveDex.Mobile.App.RoadUtility.GetNumberPointOnCenterLineDuplicate(this.DataCenter, centerName);
            if (roadPositionList != null)
            {
                List<BaseCoordSelectListView.CoordinateAllList> list = null;
                foreach (RoadPosition roadPosition in roadPositionList)
                {
                    BaseCoordSelectListView.CoordinateAllList item = GetCoordinateAllList(roadPosition);
                    if (list == null)
                    {
                        list = new List<BaseCoordSelectListView.CoordinateAllList>();
                    }
                    list.Add(item);
                }

                AddList(list);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps a road position as a DbCoordinate carrying the center coordinate and the point
        /// name, and keeps the cumulative distance beside it.
        /// </summary>
        private static BaseCoordSelectListView.CoordinateAllList GetCoordinateAllList(RoadPosition roadPosition)
        {
            if (roadPosition != null)
            {
                BaseCoordSelectListView.CoordinateAllList data = new BaseCoordSelectListView.CoordinateAllList();
                data.CoordBase = new DbCoordinate();
                data.CoordBase.CoordValue = roadPosition.CenterCoord;
                data.CoordBase.PointCtrl = new DbPointNameControl();
                data.CoordBase.PointCtrl.PointName = roadPosition.Name;
                data.CumulativeDist = roadPosition.CumulativeDist;

                return data;
            }

            return null;
        }

        /// <summary>
        /// Returns DataEmpty when the row does not hold one of these wrapped positions.
        /// </summary>
        public Common.Distance GetCumulativeDist(ViewObject data)
        {
            if (data != null)
            {
                BaseCoordSelectListView.CoordinateAllList item = data.SelectItemData.Data as BaseCoordSelectListView.CoordinateAllList;
                if (item != null)
                {
                    return item.CumulativeDist;
                }
            }

            return Common.Distance.DataEmpty;
        }

        /// <summary>
        /// Uses the same "Cumulative:value" header and line break as the center-line list.
        /// </summary>
        protected override string ToStringCoordinate(BaseCoordSelectListView.CoordinateAllList item, CoordinateResources prm)
        {
            string addString = string.Format("{0}:{1}", Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(item.CumulativeDist));
            string coordString = ObveDex.Mobile.Common.ListTool.GetStringCoordinate(item.CoordBase.CoordValue, prm);
            return string.Format("{0}\r\n{1}", addString, coordString);
        }
    }
    #endregion
}
