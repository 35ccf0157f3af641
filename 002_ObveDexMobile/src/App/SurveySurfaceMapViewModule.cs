/*
 * Draws surface-survey measure points on a road CAD map, picking each icon by comparing the
 * point's height difference with tolerances read from SurfacePrmIO, and handles picking a point
 * and the toast that describes it. The module keeps its own DbSurfaceMeasurePnt list: the
 * constructor seeds it, DoWork extends it and ResetMsrPnts replaces it. OnInitializeControls must
 * run first: it copies background content into the control, caches tolerances, creates CadDraw and
 * draws the point layer. Each OnCadControlDrawBase then rebuilds the nav layer and draws points
 * not yet shown. Selection sets SelectedMeasurePnt, which drives the toast text and
 * GetSelectedPointColor.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;
    using System;
    using System.Linq;
    using ObveDex.Mobile.App.Properties;
    using System.Drawing;
    using System.Collections.Generic;

    public class SurveySurfaceMapViewModule : BaseMapViewModule
    {
        /// <summary>
        /// Set once OnInitializeControls has copied the background and cached the tolerances; while
        /// it is true, GetTorerance returns the cached pair instead of reading SurfacePrmIO. A
        /// doForce call clears it.
        /// </summary>
        private bool _IsInitialized;
        /// <summary>
        /// Cached tolerance bounds, compared with a fresh read on each later OnInitializeControls
        /// call to decide whether the point layer must be redrawn.
        /// </summary>
        private double _ToleranceMax;
        private double _ToleranceMin;
        /// <summary>
        /// Layer holding the measure-point icons; it is deleted and recreated before every full
        /// redraw so icons are not drawn twice.
        /// </summary>
        private readonly string PointLayerName = "SurveySruface";
        /// <summary>
        /// Layer for the instrument-to-target line and the measured-point icon, rebuilt on every
        /// OnCadControlDrawBase call.
        /// </summary>
        private readonly string NavLayerName  = "SurveySrufaceNav";
        /// <summary>
        /// The constructor copies msrData's entries into this list, so points recorded later reach
        /// it only through DoWork.
        /// </summary>
        private List<DbSurfaceMeasurePnt> SurfaceMeasurePnts { get; set; } = new List<DbSurfaceMeasurePnt>();

        public SurveySurfaceMapViewModule(DataCenter dataCenter, SurfaceMeasureData msrData)
            : base(dataCenter, CadControl.Type.Road)
        {
            DataCenter = dataCenter;
            SurfaceMeasurePnts.AddRange(msrData.SurfaceMeasurePnts);
        }

        private CogoCalcAreaData CalcAreaData { get; set; }
        private CadDraw          CadDraw      { get; set; }
        private CadDraw          CadNavDraw   { get; set; }

        /// <summary>
        /// Latest coordinate from OnUpdateMsrData; when it is non-null, DrawUpdatedPoints draws a
        /// line to it from the instrument.
        /// </summary>
        private SurveyCoordinate MeasuredCoord { get; set; }
        /// <summary>
        /// Point picked on the map; when null, the toast text is empty and GetSelectedPointColor
        /// returns the inactive colour.
        /// </summary>
        private DbSurfaceMeasurePnt SelectedMeasurePnt { get; set; }

        public override List<SelectItemData> PopupMenuMap => GetPopupMenuMap_RotateScalePointName();
        public Coordinate InstrumentCoordinate => DataCenter.CurrentStation.InstrumentCoordinate;

        /// <summary>
        /// Only appends the point; it is drawn on the next DrawUpdatedPoints pass.
        /// </summary>
        public void DoWork(DbSurfaceMeasurePnt surfaceMeasurePnts)
        {
            SurfaceMeasurePnts.Add(surfaceMeasurePnts);
        }

        public void OnUpdateMsrData(SurveyCoordinate coord)
        {
            MeasuredCoord = coord;
        }

        public bool OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me, bool sound) 
        {
            // Cleared first so a null list or a miss leaves no earlier selection behind.
            SelectedMeasurePnt = null;

            if (entList == null)
            {
                return false;
            }
            // The first point entity whose DataHandle matches a stored CoordID wins; later
            // entities are not examined.
            foreach (CadEntity cadent in entList)
            {
                if (cadent.Type != CadEntity.EntityType.Point)
                    continue;
                var pt = cadent as CadPointEntity;
                if (pt == null)
                    continue;

                List<DbSurfaceMeasurePnt> selected = SurfaceMeasurePnts.Where(coord => coord.CoordID == pt.DataHandle).ToList();

                if (selected.Count == 0)
                    continue;

                SelectedMeasurePnt = selected.First();

                // The sound plays only for a successful pick, and only when the caller asks for
                // it.
                if ( sound) { Sound.Play(Sound.CommonSound.Pic); }
                return true;
            }

            return false;
        }

        protected override string OnCreateShowToastMessage()  { return CreateShowToastMessage(); }

        /// <summary>
        /// Builds tab-separated lines joined by CRLF: point name, first and second axis, the third
        /// axis only when Z has a value, then theoretical, measured and difference heights. Returns
        /// an empty string when nothing is selected, which ShowToast treats as nothing to show.
        /// </summary>
        public string CreateShowToastMessage()
        {
            var retVal = string.Empty;
            var coordinateResources = new CoordinateResources();

            // Gives "title\tdata", with CRLF appended on request, or an empty string when either
            // part is null or empty; the height checks below use that empty result to spot missing
            // values.
            Func<string, string, bool, string> ShowString =
                new Func<string, string, bool, string>(
                (strTitle, strData, addCRLF) =>
                {
                    if (string.IsNullOrEmpty(strTitle) || string.IsNullOrEmpty(strData))
                        return string.Empty;

                    var line = string.Format("{0}\t{1}", strTitle, strData);
                    if (addCRLF)
                        line += "\r\n";

                    return line;
                });

            if (SelectedMeasurePnt != null && coordinateResources != null)
            {
                Coordinate point = SelectedMeasurePnt.CoordValue;
                string ptname = SelectedMeasurePnt.dbPointCtrlField.PointName;
                // fcode stays empty, so each axis label is followed only by the full-width
                // spacing.
                string fcode  = "";

                string ptname_txt = ShowString(Resources.CommonDetail_PointName + ":", ptname, true);
                string firstxis_txt = ShowString(coordinateResources.GetLabelFirstAxis() + "　　" + fcode, AppResources.ToString(coordinateResources.GetCoordinateFirst(point), false), true);
                string sexdxis_txt = ShowString(coordinateResources.GetLabelSecondAxis() + "　　" + fcode, AppResources.ToString(coordinateResources.GetCoordinateSecond(point), false), true);
                string thirdxis_txt = string.Empty;
                if (point.Z.HasValue)
                    thirdxis_txt = ShowString(coordinateResources.GetLabelThird() + "　　" + fcode, AppResources.ToString(coordinateResources.GetCoordinateThird(point), false), true);

                string htheory_txt = ShowString(Resources.SurveySurface_HeightTheory, AppResources.ToString(new Distance(SelectedMeasurePnt.HeightTheory), true), true);
                string hmeasured_txt = ShowString(Resources.SurveySurface_HeightMeasured, AppResources.ToString(new Distance(SelectedMeasurePnt.HeightMeasured), true), true);
                string hdiff_txt = ShowString(Resources.SurveySurface_HeightDiff + "　", AppResources.ToString(new Distance(SelectedMeasurePnt.HeightDiff), false), true);

                // A missing height becomes a "----- m" placeholder, so all three height lines
                // always appear. Example: if the difference formats to empty, the last line is its
                // title, a tab and "----- m", with no trailing CRLF.
                if (htheory_txt.Length == 0)
                    htheory_txt = ShowString(Resources.SurveySurface_HeightTheory, "----- m", true);

                if (hmeasured_txt.Length == 0)
                    hmeasured_txt = ShowString(Resources.SurveySurface_HeightMeasured, "----- m", true);

                if (hdiff_txt.Length == 0)
                    hdiff_txt = ShowString(Resources.SurveySurface_HeightDiff + "　", "----- m", false);

                retVal = ptname_txt + firstxis_txt + sexdxis_txt + thirdxis_txt + htheory_txt + hmeasured_txt + hdiff_txt;
            }

            return retVal;
        }

        public SurveyCoordinate GetMeasuredPoint()
        {
            return MeasuredCoord;
        }


        /// <summary>
        /// Reads the tolerances from SurfacePrmIO on every call rather than using the cached pair,
        /// then maps the selected point's HeightDiff to a nav colour.
        /// </summary>
        public Color GetSelectedPointColor()
        {
            if (SelectedMeasurePnt == null)
                return SurfaceMeasureData.NavInactiveColor;

            var prm = new SurfacePrmIO();
            prm.Read();

            return SurfaceMeasureData.GetNavColor(SelectedMeasurePnt.HeightDiff, prm.ToleranceMin, prm.ToleranceMax);
        }

        /// <summary>
        /// Replaces the points, refreshes the cached tolerances and rebuilds the point layer. Does
        /// nothing when msrPnts is null or CadDraw has not yet been created by
        /// OnInitializeControls.
        /// </summary>
        public void ResetMsrPnts(List<DbSurfaceMeasurePnt> msrPnts)
        {

            if (msrPnts != null && CadDraw != null)
            {
                // A new list is built so later changes to the caller's list do not alter this
                // module's points.
                SurfaceMeasurePnts = new List<DbSurfaceMeasurePnt>();
                SurfaceMeasurePnts.AddRange(msrPnts);

                var prmIO = new SurfacePrmIO();
                prmIO.Read();

                _ToleranceMax = prmIO.ToleranceMax;
                _ToleranceMin = prmIO.ToleranceMin;

                CadDraw.DeleteLayer(PointLayerName);
                CadDraw.CreateLayer(PointLayerName);
                DrawPoints(CadDraw);
            }
        }

        public override void OnInitialzeView()
        {
            base.OnInitialzeView();
        }

        /// <summary>
        /// On the first call, or with doForce, copies every layer and entity whose name starts with
        /// BgiLayerHeader from DataCenter.RoadCadControl into cadControl, caches the tolerances and
        /// redraws the point layer. Later calls only re-read the tolerances and redraw when either
        /// bound changed; otherwise CadDraw is left as it is.
        /// </summary>
        public override void OnInitializeControls(CadControl cadControl, bool doForce = false)
        {
            bool needUpdateControl = false;
            RoadCadControl roadCadControl = cadControl as RoadCadControl;

            if (doForce) { _IsInitialized = false; }
            if (!_IsInitialized)
            {
                foreach (CadLayer layer in DataCenter.RoadCadControl.GetCadLayers())
                {
                    if (layer.Name.StartsWith(BaseCadControl.BgiLayerHeader))
                        roadCadControl.AddLayer(new CadLayer(layer.Name, layer.ColorNumber, layer.LineStyle, true));
                }

                // Each background entity is rebuilt as a new object of the same kind with its
                // layer, colour and that kind's style fields, so the two controls do not share
                // entity instances. Kinds are tried in the order image, point, circle, line, text,
                // polyline, vertex; any other kind is skipped.
                foreach (CadEntity cadEntity in DataCenter.RoadCadControl.GetEntityList())
                {
                    if (cadEntity.Layer.StartsWith(BaseCadControl.BgiLayerHeader))
                    {
                        CadImageEntity cadImage = cadEntity as CadImageEntity;
                        if (cadImage != null)
                        {
                            roadCadControl.AddEntity(new CadImageEntity(cadImage.Image, cadImage.LocationStart, cadImage.LocationEnd) { Layer = cadEntity.Layer, ColorNumber = cadImage.ColorNumber });
                            continue;
                        }
                        else
                        {
                            CadPointEntity cadPoint = cadEntity as CadPointEntity;
                            if (cadPoint != null)
                            {
                                roadCadControl.AddEntity(new CadPointEntity(cadPoint.Location, cadPoint.Name, cadPoint.FCode) { Layer = cadEntity.Layer, ColorNumber = cadPoint.ColorNumber });
                                continue;
                            }
                            else
                            {
                                CadCircleEntity cadCircle = cadEntity as CadCircleEntity;
                                if (cadCircle != null)
                                {
                                    roadCadControl.AddEntity(new CadCircleEntity(cadCircle.Location, cadCircle.Radius) { Layer = cadEntity.Layer, ColorNumber = cadCircle.ColorNumber, LineStyle = cadCircle.LineStyle });
                                    continue;
                                }
                                else
                                {
                                    CadLineEntity cadLine = cadEntity as CadLineEntity;
                                    if (cadLine != null)
                                    {
                                        roadCadControl.AddEntity(new CadLineEntity(cadLine.LocationStart, cadLine.LocationEnd) { Layer = cadEntity.Layer, ColorNumber = cadLine.ColorNumber, LineStyle = cadLine.LineStyle, Bulge = cadLine.Bulge });
                                        continue;
                                    }
                                    else
                                    {
                                        CadTextEntity cadText = cadEntity as CadTextEntity;
                                        if (cadText != null)
                                        {
                                            roadCadControl.AddEntity(new CadTextEntity(cadText.Location, cadText.Text, cadText.Height) { Layer = cadEntity.Layer, ColorNumber = cadText.ColorNumber, Rotation = cadText.Rotation, Anchor = cadText.Anchor });
                                            continue;
                                        }
                                        else
                                        {
                                            CadPolylineEntity cadPolyline = cadEntity as CadPolylineEntity;
                                            if (cadPolyline != null)
                                            {
                                                // The polyline is copied with only its layer, colour
                                                // and line style; CadVertexEntity items in the list
                                                // are copied by the next branch.
                                                roadCadControl.AddEntity(new CadPolylineEntity() { Layer = cadEntity.Layer, ColorNumber = cadPolyline.ColorNumber, LineStyle = cadPolyline.LineStyle });
                                                continue;
                                            }
                                            else
                                            {
                                                CadVertexEntity cadVertex = cadEntity as CadVertexEntity;
                                                if (cadVertex != null)
                                                {
                                                    roadCadControl.AddEntity(new CadVertexEntity(cadVertex.Location)
                                                    {
                                                        Layer = cadEntity.Layer,
                                                        ColorNumber = cadVertex.ColorNumber,
                                                        Bulge = cadVertex.Bulge
                                                    });
                                                }
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                var prmIO = new SurfacePrmIO();
                prmIO.Read();

                _ToleranceMax = prmIO.ToleranceMax;
                _ToleranceMin = prmIO.ToleranceMin;

                needUpdateControl = true;
                _IsInitialized = true;
            }
            else
            {
                // Once initialised, only a change in either tolerance triggers a redraw. For
                // example, a maximum that changes from 0.05 to 0.10 makes every icon be chosen
                // again.
                var prm = new SurfacePrmIO();
                prm.Read();
                if (_ToleranceMax != prm.ToleranceMax || _ToleranceMin != prm.ToleranceMin)
                    needUpdateControl = true;

                _ToleranceMax = prm.ToleranceMax;
                _ToleranceMin = prm.ToleranceMin;
            }

            if (needUpdateControl)
            {
                // A new CadDraw is bound to the given control, and the point layer is recreated
                // before drawing so old icons are dropped.
                RoadCadControl = roadCadControl;
                CadDraw = new CadDraw(roadCadControl);

                CadDraw.DeleteLayer(PointLayerName);
                CadDraw.CreateLayer(PointLayerName);
                DrawPoints(CadDraw);
            }
        }

        /// <summary>
        /// Runs on each control redraw: it rebinds to the control, recreates the nav layer and
        /// draws points not yet on the map plus the measured target. Exceptions are shown through
        /// MesBox.ShowUnexpected instead of propagating.
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                if (cadcontrol is RoadCadControl cadDrawer)
                {
                    RoadCadControl = cadDrawer;
                    CadNavDraw = new CadDraw(cadDrawer);

                    CadNavDraw.DeleteLayer(NavLayerName);
                    CadNavDraw.CreateLayer(NavLayerName);
                    DrawUpdatedPoints(CadDraw, CadNavDraw);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnDeleteLayer(CadControl cadControl)
        {
        }

        public override void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me, System.EventHandler func)
        {
        }

        /// <summary>
        /// Works through CadDraw rather than the passed control, so OnInitializeControls must have
        /// created CadDraw first.
        /// </summary>
        public override void SetVisibelMeasuredPoints(CadControl cadcontrol, bool visible)
        {
            {
                CadDraw.VisibleLayer(PointLayerName, visible, true);
                CadDraw.Update();
            }
        }

        /// <summary>
        /// Draws the station first, then one icon per stored point, chosen from the nav type of
        /// HeightDiff against the tolerances. CoordID goes in as the data handle, the value the
        /// selection methods compare with an entity's DataHandle.
        /// </summary>
        public bool DrawPoints(CadDraw cadDraw)
        {
            RoadCadControl roadCadControl = cadDraw.CadControl as RoadCadControl;
            roadCadControl.DrawStation(DataCenter);

            double minTol, maxTol;
            GetTorerance(out minTol, out maxTol);

            // 카드 컨트롤에 그림을 그린다
            foreach ((DbSurfaceMeasurePnt, int) pt in SurfaceMeasurePnts.Select((DbSurfaceMeasurePnt coord, int index) => (coord, index)))
            {
                var pointData = pt.Item1;

                var iconType = SurfaceMeasureData.GetIcon(SurfaceMeasureData.GetNavType(pointData.HeightDiff, minTol, maxTol));
                cadDraw.DrawPoint(pointData.PointCtrl.PointName, pointData.CoordValue, pointData.CoordID, AppResources.GetImage(iconType), string.Empty);
            }

            return true;
        }

        /// <summary>
        /// For each stored point, scans the control's point entities by name. A point is drawn only
        /// when the scan reaches the last entity without a name match, so points already present
        /// are not duplicated. Example: with entities "1" and "2" and stored points "1", "2" and
        /// "3", only "3" is drawn.
        /// </summary>
        private bool DrawUpdatedPoints(CadDraw cadDraw, CadDraw cadNavDraw) 
        {
            List<CadEntity> entityList = RoadCadControl.GetEntityList()
                .Where(cadEntity => cadEntity is CadPointEntity)
                .ToList();
            double minTol, maxTol;
            GetTorerance(out minTol, out maxTol);

            foreach (var pt in this.SurfaceMeasurePnts)
            {
                foreach ((CadPointEntity, int) pointEntiy in entityList.Select((CadEntity pointEntity, int index) => ((CadPointEntity)pointEntity, index)))
                {
                    (CadPointEntity, int) pointEntiy0 = pointEntiy;
                    CadPointEntity cadPoint = pointEntiy0.Item1;
                    int entityIndex = pointEntiy0.Item2;
                    if (cadPoint.Name == pt.PointCtrl.PointName)
                    {
                        break;
                    }
                    if (entityIndex == entityList.Count - 1)
                    {
                        DrawableType iconType = SurfaceMeasureData.GetIcon(SurfaceMeasureData.GetNavType(pt.HeightDiff, minTol, maxTol));
                        cadDraw.DrawPoint(pt.PointCtrl.PointName, pt.CoordValue, pt.CoordID, AppResources.GetImage(iconType), string.Empty);
                    }
                }
            }

            if (MeasuredCoord != null)
            {
                // The line gets colour number 3, and the measured point is drawn with data handle
                // -1.
                var instrPos = InstrumentCoordinate;
                cadNavDraw.DrawLine(instrPos, MeasuredCoord.Coordinate).ColorNumber = 3;
                cadNavDraw.DrawPoint(MeasuredCoord.PointName, MeasuredCoord.Coordinate, -1, AppResources.GetImage(DrawableType.Icon_PoleObserve), string.Empty);
            }

            return true;
        }

        /// <summary>
        /// Before initialisation, each call reads SurfacePrmIO afresh; afterwards the cached pair
        /// is returned.
        /// </summary>
        private void GetTorerance(out double min, out double max)
        {
            if (_IsInitialized)
            {
                min = _ToleranceMin;
                max = _ToleranceMax;
                return;
            }

            var prm = new SurfacePrmIO();
            prm.Read();
            min = prm.ToleranceMin;
            max = prm.ToleranceMax;

        }

        public override void OnClearSelectData()
        {
            SelectedMeasurePnt = null;
        }

        public override void OnIntializeSelectData(CadEntity cadEntity)
        {
            OnSetEntitySelected(cadEntity);
        }

        /// <summary>
        /// Picks the stored point whose CoordID equals the entity's DataHandle and reports whether
        /// one was found; List.Find returns the first match or null.
        /// </summary>
        public override bool OnSetEntitySelected(CadEntity cadEntity) 
        {
            if (SurfaceMeasurePnts != null)
            {
                SelectedMeasurePnt = SurfaceMeasurePnts.Find(input => input.CoordID == cadEntity.DataHandle);
                return SelectedMeasurePnt != null;
            }

            return false;

        }

        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> cadPointList)
        {
            return BaseCoordSelectMapView.ConvertToSelectItemDatas(cadPointList);
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList) { return false; }

        /// <summary>
        /// Shows the selected point's text for 6000 ms; nothing is shown when that text is empty.
        /// </summary>
        public void ShowToast(Color bgBrush)
        {
            string messageShow = OnCreateShowToastMessage();
            if (!string.IsNullOrEmpty(messageShow))
                MesBox.ShowToast(messageShow, 6000, bgBrush);
        }

        /// <summary>
        /// Refreshes a toast that is already showing by cancelling it and showing it again with the
        /// current text; with no toast showing, it does nothing.
        /// </summary>
        public void ShowToastUpdate(Color bgBrush)
        {
            if (MesBox.IsToasting)
            {
                MesBox.ShowToastCancel();
                ShowToast(bgBrush);
            }
        }

        public void ShowToastUpdate()
        {
            ShowToastUpdate(Color.White);
        }
    }
}
