namespace ObveDex.Mobile.App
{
    // =================================================================
    //  [0] include(s)
    // -----------------------------------------------------------------
    using System;
    using System.Collections.Generic;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.DBManager;

    // =================================================================
    //  [1] public class
    // -----------------------------------------------------------------
    /// <summary>
    /// 道路（平面図）用CadView子クラス
    /// </summary>
    /// <remarks>
    /// 座標データに加えて、平面線形（中心線・要素点・IP点）、器械点、横断位置を描画する．
    /// 各レイヤは描画のたびに作り直すので、再描画しても図形は重ならない．
    /// </remarks>
    public class RoadCadControl : BaseCadControl
    {
        /// <summary>
        /// 要素点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateEMLayerName = "CoordinateEM";
        /// <summary>
        /// 中間点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateMidLayerName = "CoordinateMid";
        /// <summary>
        /// IP点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateIPLayerName = "CoordinateIP";
        /// <summary>
        /// 中心線レイヤの名称．
        /// </summary>
        internal const string Const_CenterLineLayerName = "CenterLine";
        /// <summary>
        /// 選択要素レイヤの名称．
        /// </summary>
        internal const string Const_ElementLayerName = "Element";
        /// <summary>
        /// 器械点レイヤの名称．
        /// </summary>
        internal const string Const_StationLayerName = "Station";
        /// <summary>
        /// 全横断レイヤの名称．
        /// </summary>
        internal const string Const_XSectionAllLayerName = "XSectionAll";
        /// <summary>
        /// 管理断面レイヤの名称．
        /// </summary>
        internal const string Const_XSectionCtrlLayerName = "XSectionCtrl";

        /// <summary>
        /// レイヤの種類
        /// </summary>
        public enum LayerType
        {
            /// <summary>
            /// GetLayerTypeFromString maps names to these values. None stands for any name that is
            /// not a road layer.
            /// </summary>
            None,
            CoordinateCC,
            CoordinateSS,
            CoordinateSS_GNSS,
            CoordinateUDF,
            CoordinateBM,
            CoordinateCP,
            CoordinateCP_GNSS,
            CoordinateEM,
            CoordinateMid,
            CoordinateIP,
            CenterLine,
            Element,
            Station,
            XSectionAll,
            XSectionCtrl,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoadCadControl()
            : base()
        {
            MenuItemAzimuth = true;
        }

        /// <summary>
        /// 要素点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateEM { get; set; }
        /// <summary>
        /// 中間点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateMid { get; set; }
        /// <summary>
        /// IP点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateIP { get; set; }
        /// <summary>
        /// 中心線レイヤ
        /// </summary>
        protected CadLayer LayerCenterLine { get; set; }
        /// <summary>
        /// 選択要素レイヤ
        /// </summary>
        protected CadLayer LayerElement { get; set; }
        /// <summary>
        /// 器械点レイヤ
        /// </summary>
        protected CadLayer LayerStation { get; set; }
        /// <summary>
        /// 全横断レイヤ
        /// </summary>
        protected CadLayer LayerXSectionAll { get; set; }
        /// <summary>
        /// 管理断面レイヤ
        /// </summary>
        protected CadLayer LayerXSectionCtrl { get; set; }

        #region ■レイヤ種別
        /// <summary>
        /// レイヤ名からレイヤの種類を返す．道路のレイヤでない名前は None．
        /// </summary>
        public static LayerType GetLayerTypeFromString(string layerName)
        {
            // A null name matches no case and gives None. Matching is exact and case-sensitive.
            switch (layerName)
            {
                case Const_CoordinateCCLayerName: return LayerType.CoordinateCC;
                case Const_CoordinateSSLayerName: return LayerType.CoordinateSS;
                case Const_CoordinateSS_GNSSLayerName: return LayerType.CoordinateSS_GNSS;
                case Const_CoordinateUDFLayerName: return LayerType.CoordinateUDF;
                case Const_CoordinateBMLayerName: return LayerType.CoordinateBM;
                case Const_CoordinateCPLayerName: return LayerType.CoordinateCP;
                case Const_CoordinateCP_GNSSLayerName: return LayerType.CoordinateCP_GNSS;
                case Const_CoordinateEMLayerName: return LayerType.CoordinateEM;
                case Const_CoordinateMidLayerName: return LayerType.CoordinateMid;
                case Const_CoordinateIPLayerName: return LayerType.CoordinateIP;
                case Const_CenterLineLayerName: return LayerType.CenterLine;
                case Const_ElementLayerName: return LayerType.Element;
                case Const_StationLayerName: return LayerType.Station;
                case Const_XSectionAllLayerName: return LayerType.XSectionAll;
                case Const_XSectionCtrlLayerName: return LayerType.XSectionCtrl;
            }
            return LayerType.None;
        }
        #endregion

        #region ■道路データ
        /// <summary>
        /// 道路の描画データを破棄する（ジョブ・道路の切替時）
        /// </summary>
        public void ClearRoadData(DataCenter instance)
        {
            // DataCenter is set before the cache is cleared, so the next XSectionDataAll read
            // loads from the new data center.
            this.DataCenter = instance;
            DeleteLayer_Road();
            ClearXSectionData();
        }

        /// <summary>
        /// 道路のレイヤをすべて削除する
        /// </summary>
        private void DeleteLayer_Road()
        {
            // Each property becomes null, so SetVisible skips it and later draws create fresh
            // layers.
            LayerCenterLine = DeleteRoadLayer(LayerCenterLine);
            LayerElement = DeleteRoadLayer(LayerElement);
            LayerStation = DeleteRoadLayer(LayerStation);
            LayerCoordinateEM = DeleteRoadLayer(LayerCoordinateEM);
            LayerCoordinateMid = DeleteRoadLayer(LayerCoordinateMid);
            LayerCoordinateIP = DeleteRoadLayer(LayerCoordinateIP);
            DeleteLayer_XSection();
        }

        /// <summary>
        /// レイヤを削除して null を返す
        /// </summary>
        private CadLayer DeleteRoadLayer(CadLayer layer)
        {
            // A null layer needs nothing deleted. null is returned so the caller can clear its
            // property in the same statement.
            if (layer != null)
            {
                DeleteLayer(layer.Name);
            }
            return null;
        }

        /// <summary>
        /// レイヤを作り直す（同名の古いレイヤとその図形は削除）
        /// </summary>
        private CadLayer RecreateLayer(CadLayer layer, string layerName, bool visible)
        {
            DeleteRoadLayer(layer);
            // A copied control holds its own layer object, so the name is removed as well.
            DeleteLayer(layerName);
            CadLayer result = CreateCadLayer(layerName, visible);
            AddLayer(result);
            return result;
        }

        /// <summary>
        /// 道路レイヤの表示・非表示
        /// </summary>
        public bool VisibleRoadLayer
        {
            // Only existing layers are changed. Layers drawn later use the visibility given at
            // creation, so hiding them and then redrawing shows them again.
            set
            {
                SetVisible(LayerCenterLine, value);
                SetVisible(LayerElement, value);
                SetVisible(LayerStation, value);
                SetVisible(LayerCoordinateEM, value);
                SetVisible(LayerCoordinateMid, value);
                SetVisible(LayerCoordinateIP, value);
                VisibleXSectionAll = value;
                VisibleXSectionCtrl = value;
            }
        }

        /// <summary>
        /// 全横断レイヤの表示・非表示
        /// </summary>
        public bool VisibleXSectionAll
        {
            get
            {
                // This is also false when the layer has not been created yet.
                return LayerXSectionAll != null && LayerXSectionAll.Visible;
            }
            set
            {
                SetVisible(LayerXSectionAll, value);
            }
        }

        /// <summary>
        /// 管理断面レイヤの表示・非表示
        /// </summary>
        public bool VisibleXSectionCtrl
        {
            set
            {
                SetVisible(LayerXSectionCtrl, value);
            }
        }

        /// <summary>
        /// 横断レイヤを削除する
        /// </summary>
        private void DeleteLayer_XSection()
        {
            LayerXSectionAll = DeleteRoadLayer(LayerXSectionAll);
            LayerXSectionCtrl = DeleteRoadLayer(LayerXSectionCtrl);
        }

        private void SetVisible(CadLayer layer, bool visible)
        {
            if (layer != null)
            {
                layer.Visible = visible;
                EditLayer(layer);
            }
        }
        #endregion

        #region ■座標データ
        /// <summary>
        /// データセンタの道路CADの座標・道路レイヤを共有して表示する
        /// </summary>
        public void DrawCoordinate(DataCenter instance, RoadCadControl roadCadControl)
        {
            if (roadCadControl == null)
            {
                return;
            }
            SetInstanceCoordinate(instance, roadCadControl);
            // Coordinate layers are shown after sharing, whatever their state was before.
            VisibleCoorinateLayer = true;
        }

        internal override void SetInstanceCoordinate(DataCenter instance, RoadCadControl roadCadControl)
        {
            base.SetInstanceCoordinate(instance, roadCadControl);
            // Sharing with itself keeps its own layers and cross-section cache.
            if (roadCadControl == this)
            {
                return;
            }
            LayerCoordinateEM = CopyLayer(roadCadControl.LayerCoordinateEM);
            LayerCoordinateMid = CopyLayer(roadCadControl.LayerCoordinateMid);
            LayerCoordinateIP = CopyLayer(roadCadControl.LayerCoordinateIP);
            LayerCenterLine = CopyLayer(roadCadControl.LayerCenterLine);
            LayerElement = CopyLayer(roadCadControl.LayerElement);
            LayerStation = CopyLayer(roadCadControl.LayerStation);
            LayerXSectionAll = CopyLayer(roadCadControl.LayerXSectionAll);
            LayerXSectionCtrl = CopyLayer(roadCadControl.LayerXSectionCtrl);
            // The cross-section list is shared by reference. ClearXSectionData on either control
            // sets only its own field to null.
            CopyXSectionData(roadCadControl);
        }

        /// <summary>
        /// 座標一覧からの描画要求（CoordinateControlList.OnDrawCadControl）に応じて座標を描画する
        /// </summary>
        /// <returns>描画した図形．描画しなかった場合は null．</returns>
        public CadEntity DrawCoordinate(object sender, CoordinateControlList.CadDrawEventArgs e)
        {
            if (e == null)
            {
                return null;
            }
            CadPointEntity entity = null;
            switch (e.Type)
            {
                case CoordinateControlList.Type.DbCoordinate:
                    // The null needs a cast to choose between the DrawCoordinate overloads.
                    entity = DrawCoordinate(e.Data.DbCoordinate, (CadLayer)null);
                    break;
                case CoordinateControlList.Type.DbControlPoint:
                    entity = DrawCoordinate(e.Data.DbControlPoint, (CadLayer)null);
                    break;
                case CoordinateControlList.Type.DbBenchMark:
                    entity = DrawCoordinate(e.Data.DbBenchMark, (CadLayer)null);
                    break;
                case CoordinateControlList.Type.DbIntermediatePnt:
                    // Road point layers are created on demand, since this request may come before
                    // DrawCenterLine.
                    CreateLayer_CoordinateRoad();
                    entity = DrawCoordinate(e.Data.DbIntermediatePnt, LayerCoordinateMid);
                    break;
                case CoordinateControlList.Type.DbElementPnt:
                    CreateLayer_CoordinateRoad();
                    entity = DrawCoordinate(e.Data.DbElementPnt, LayerCoordinateEM);
                    break;
            }
            // Unhandled types draw nothing and return null, which is not added to PointEntities.
            if (entity != null)
            {
                PointEntities.Add(entity);
            }
            return entity;
        }

        /// <summary>
        /// 道路の座標レイヤ（要素点・中間点・IP点）が無ければ作成する
        /// </summary>
        private void CreateLayer_CoordinateRoad()
        {
            if (LayerCoordinateEM == null)
            {
                // New road point layers take the current road-coordinate visibility, so they
                // follow the last SetVisibleCoordinateLayer call.
                LayerCoordinateEM = CreateCadLayer(Const_CoordinateEMLayerName, m_VisibleRoadCoordinate);
                AddLayer(LayerCoordinateEM);
            }
            if (LayerCoordinateMid == null)
            {
                LayerCoordinateMid = CreateCadLayer(Const_CoordinateMidLayerName, m_VisibleRoadCoordinate);
                AddLayer(LayerCoordinateMid);
            }
            if (LayerCoordinateIP == null)
            {
                LayerCoordinateIP = CreateCadLayer(Const_CoordinateIPLayerName, m_VisibleRoadCoordinate);
                AddLayer(LayerCoordinateIP);
            }
        }

        /// <summary>
        /// This stays true until SetVisibleCoordinateLayer runs. It is read whenever a road point
        /// layer is created.
        /// </summary>
        private bool m_VisibleRoadCoordinate = true;

        /// <summary>
        /// 座標選択の種類に応じて座標レイヤの表示を切り替える
        /// </summary>
        /// <param name="visible">false で全座標レイヤを非表示</param>
        /// <param name="type">座標選択の種類（点種の絞り込み設定を読む）</param>
        public void SetVisibleCoordinateLayer(bool visible, CoordSelectModule.Type type)
        {
            // Point-kind filters are read anew for the given type on every call.
            SortItemData sortItem = new SortItemData();
            sortItem.ReadSortAttribute(type);

            VisibleCoordinateCC = visible && sortItem.UseCC;
            VisibleCoordinateSS = visible && sortItem.UseSS;
            VisibleCoordinateSS_GNSS = visible && sortItem.UseSS_GNSS;
            VisibleCoordinateUDF = visible && sortItem.UseUDF;
            VisibleCoordinateBM = visible && sortItem.UseBM;
            VisibleCoordinateCP = visible && sortItem.UseCP;
            VisibleCoordinateCP_GNSS = visible && sortItem.UseCP_GNSS;

            // Mid and IP points follow the element point switch.
            m_VisibleRoadCoordinate = visible && sortItem.UseEM;
            SetVisible(LayerCoordinateEM, m_VisibleRoadCoordinate);
            SetVisible(LayerCoordinateMid, m_VisibleRoadCoordinate);
            SetVisible(LayerCoordinateIP, m_VisibleRoadCoordinate);
        }

        /// <summary>
        /// 背景図面レイヤの表示・非表示
        /// </summary>
        public void SetVisibleBackGroundLayer(bool visible)
        {
            VisibleBackGroundImage = visible;
        }
        #endregion

        #region ■平面線形
        /// <summary>
        /// 平面線形（中心線）と要素点・IP点を描画する
        /// </summary>
        public void DrawCenterLine(DataCenter instance)
        {
            if (instance == null || instance.CoordinateControlList == null)
            {
                return;
            }
            this.DataCenter = instance;
            CoordinateControlList list = instance.CoordinateControlList;

            // The center line layer is always created visible, whatever VisibleRoadLayer was last
            // set to.
            LayerCenterLine = RecreateLayer(LayerCenterLine, Const_CenterLineLayerName, true);
            if (list.ListGM != null)
            {
                foreach (DbGmElement gm in list.ListGM)
                {
                    Coordinate start, end;
                    // Elements whose start or end point is missing or has no plan position are
                    // skipped without notice.
                    if (GetElementCoordinate(list, gm, out start, out end))
                    {
                        DrawGmElement(gm, start, end, (int)CadDraw.CadDrawColor.Red, LayerCenterLine);
                    }
                }
            }

            LayerCoordinateEM = RecreateLayer(LayerCoordinateEM, Const_CoordinateEMLayerName, m_VisibleRoadCoordinate);
            if (list.ListEM != null)
            {
                foreach (DbElementPnt em in list.ListEM)
                {
                    DrawPoint(em, LayerCoordinateEM);
                }
            }
            LayerCoordinateIP = RecreateLayer(LayerCoordinateIP, Const_CoordinateIPLayerName, m_VisibleRoadCoordinate);
            if (list.ListIP != null)
            {
                foreach (DbPI ip in list.ListIP)
                {
                    DrawPoint(ip.CoordValue, ip.PointCtrl.PointName, ip.CoordID, LayerCoordinateIP, ip.PointCtrl.FCode);
                }
            }
            // The mid-point layer is not recreated, so intermediate points drawn earlier from the
            // coordinate list stay. It is only created when missing.
            if (LayerCoordinateMid == null)
            {
                LayerCoordinateMid = CreateCadLayer(Const_CoordinateMidLayerName, m_VisibleRoadCoordinate);
                AddLayer(LayerCoordinateMid);
            }
            AdjustPointSize();
        }

        /// <summary>
        /// 指定番号の線形要素を強調表示し、その範囲を返す
        /// </summary>
        /// <param name="index">ListGM の番号</param>
        /// <param name="min">要素範囲の最小側（N,E）</param>
        /// <param name="max">要素範囲の最大側（N,E）</param>
        /// <returns>描画できた場合 true</returns>
        public bool DrawElement(DataCenter instance, int index, ref Coordinate min, ref Coordinate max)
        {
            // The layer is recreated before the argument checks, so a previous highlight is
            // removed even when false is returned.
            LayerElement = RecreateLayer(LayerElement, Const_ElementLayerName, true);
            if (instance == null || instance.CoordinateControlList == null)
            {
                return false;
            }
            DbGmElement gm = Util.Find(instance.CoordinateControlList.ListGM, index);
            Coordinate start, end;
            if (gm == null || !GetElementCoordinate(instance.CoordinateControlList, gm, out start, out end))
            {
                return false;
            }
            CadEntity entity = DrawGmElement(gm, start, end, (int)CadDraw.CadDrawColor.Yellow, LayerElement);
            CadLineEntity line = entity as CadLineEntity;
            if (line != null)
            {
                // Only a line entity gets the width 4; other entity types keep their own width.
                line.LineWidth = 4;
            }

            // min and max are written only on success. On false the caller's values are left as
            // they were.
            CadDrawFindArea area = new CadDrawFindArea();
            area.AddList(start);
            area.AddList(end);
            if (gm.LineType == LineElementType.CurveLine)
            {
                // The arc bulges away from its chord; its middle point widens the range.
                area.AddList(CalcArcMiddle(start, end, GetSignedRadius(gm), gm.Length));
            }
            // Clothoids add no extra point, so their range covers only the two ends.
            area.FindDrawArea();
            min = area.CoordStart;
            max = area.CoordEnd;
            return true;
        }

        /// <summary>
        /// 選択要素レイヤを削除する
        /// </summary>
        public void DeleteLayer_Element()
        {
            LayerElement = DeleteRoadLayer(LayerElement);
        }

        /// <summary>
        /// 線形要素の始点・終点座標を要素点から求める
        /// </summary>
        private static bool GetElementCoordinate(CoordinateControlList list, DbGmElement gm, out Coordinate start, out Coordinate end)
        {
            start = new Coordinate();
            end = new Coordinate();
            DbElementPnt st = FindElementPnt(list.ListEM, gm.StartPntID);
            DbElementPnt ed = FindElementPnt(list.ListEM, gm.EndPntID);
            if (st == null || ed == null)
            {
                return false;
            }
            start = st.CoordValue;
            end = ed.CoordValue;
            // start and end may already be set when false is returned for a missing plan
            // coordinate.
            return start.IsExist2D() && end.IsExist2D();
        }

        /// <summary>
        /// 要素点をIDで探す（要素点ID、無ければ座標ID）
        /// </summary>
        private static DbElementPnt FindElementPnt(List<DbElementPnt> list, int id)
        {
            if (list == null)
            {
                return null;
            }
            // The coordinate ID is tried only when no element point ID matches. An element point
            // ID equal to another point's coordinate ID therefore wins.
            return list.Find(pnt => pnt.ElementPntID == id) ?? list.Find(pnt => pnt.CoordID == id);
        }

        /// <summary>
        /// 線形要素を種類に応じた図形で描画する
        /// </summary>
        private CadEntity DrawGmElement(DbGmElement gm, Coordinate start, Coordinate end, int color, CadLayer layer)
        {
            switch (gm.LineType)
            {
                case LineElementType.CurveLine:
                    return DrawCurveLine(gm, start, end, color, layer);
                case LineElementType.ClothoidCurveLine:
                    return DrawClothoidLine(gm, start, end, color, layer);
                default:
                    // Any type other than curve or clothoid is drawn straight, carrying the
                    // element ID as its data handle.
                    return DrawStraightLine(start, end, gm.GmElementID, color, layer);
            }
        }

        /// <summary>
        /// 曲線の半径（左回りは負）
        /// </summary>
        private static double GetSignedRadius(DbGmElement gm)
        {
            // Only CCW gives a negative radius; every other direction counts as clockwise.
            return (gm.Direction == DirectionType.CCW) ? -(double)gm.R1 : (double)gm.R1;
        }

        /// <summary>
        /// 円弧の中央点を求める．radius が負なら進行方向左へ膨らむ．
        /// </summary>
        /// <remarks>
        /// 弦の中点から弦に直角に矢高 r(1-cos(θ/2)) だけ離れた点（θ = 弧長 / 半径）．
        /// 例：半径 100、弧長 100π/2 の四分円では弦長 141.42、矢高 29.29．
        /// </remarks>
        internal static Coordinate CalcArcMiddle(Coordinate start, Coordinate end, double radius, double length)
        {
            Coordinate middle = new Coordinate((start.N + end.N) / 2.0, (start.E + end.E) / 2.0);
            // A zero radius has no arc, so the chord midpoint is returned.
            if (radius == 0)
            {
                return middle;
            }
            double r = Math.Abs(radius);
            // The sign of radius is dropped here and used only to choose the side. length / r / 2
            // is θ/2 in radians; for the quarter circle in the remarks it is 0.7854, whose cosine
            // is 0.7071.
            double sagitta = r * (1.0 - Math.Cos(length / r / 2.0));
            // Atan2 of (dE, dN) gives the azimuth from north, clockwise: a chord running due east
            // gives π/2, due south π.
            double azimuth = Math.Atan2(end.E - start.E, end.N - start.N);
            // A right-hand (clockwise) curve bulges to the left of the chord.
            double offsetAngle = (radius > 0) ? -Math.PI / 2.0 : Math.PI / 2.0;
            return middle.OffsetToLine(azimuth, offsetAngle, sagitta);
        }
        #endregion

        #region ■器械点
        /// <summary>
        /// 現在の器械点を描画する（器械点座標がある場合）
        /// </summary>
        public void DrawStation(DataCenter instance)
        {
            // The layer is recreated first, so an earlier icon is removed even when there is no
            // station or no plan coordinate.
            LayerStation = RecreateLayer(LayerStation, Const_StationLayerName, true);
            if (instance == null || instance.CurrentStation == null)
            {
                return;
            }
            Station station = instance.CurrentStation;
            Coordinate coord = station.InstrumentCoordinate;
            if (coord.IsExist2D())
            {
                DrawIcon(coord, AppResources.GetImage(DrawableType.TS), station.StationID, LayerStation);
            }
        }

        /// <summary>
        /// 器械点の表示を消す
        /// </summary>
        public void UnDrawStation()
        {
            LayerStation = DeleteRoadLayer(LayerStation);
            // The name is deleted too, which covers a layer object copied from another control, as
            // in RecreateLayer.
            DeleteLayer(Const_StationLayerName);
        }
        #endregion

        #region ■横断
        private List<XSectionData> m_XSectionDataAll;

        /// <summary>
        /// 道路の全横断データ（初回参照時にデータセンタから読む．ClearRoadData で破棄）
        /// </summary>
        public List<XSectionData> XSectionDataAll
        {
            get
            {
                // Without a DataCenter this returns null and tries again on the next access. A
                // null load result is also retried each time.
                if (m_XSectionDataAll == null && this.DataCenter != null)
                {
                    m_XSectionDataAll = XSectionControlEx.GetGlobalXSectionDataList(this.DataCenter);
                }
                return m_XSectionDataAll;
            }
        }

        /// <summary>
        /// 管理断面（XSection.ControlSect）の横断データ
        /// </summary>
        public List<XSectionData> XSectionDataCtrl
        {
            get
            {
                List<XSectionData> all = XSectionDataAll;
                if (all == null)
                {
                    return null;
                }
                // FindAll returns a new list on every access; its items are the same objects as in
                // XSectionDataAll.
                return all.FindAll(input => input.XSection != null && input.XSection.ControlSect);
            }
        }

        /// <summary>
        /// 横断データを破棄する（次の参照で読み直す）
        /// </summary>
        private void ClearXSectionData()
        {
            m_XSectionDataAll = null;
        }

        /// <summary>
        /// 全横断の位置を描画する
        /// </summary>
        public void DrawXSectionAll(DataCenter instance)
        {
            // This is set first so that a list loaded lazily below comes from this data center. An
            // already loaded list is not reloaded here; ClearRoadData does that.
            this.DataCenter = instance;
            LayerXSectionAll = RecreateLayer(LayerXSectionAll, Const_XSectionAllLayerName, true);
            DrawXSections(XSectionDataAll, (int)CadDraw.CadDrawColor.Green, LayerXSectionAll);
        }

        /// <summary>
        /// 管理断面の位置を描画する
        /// </summary>
        public void DrawXSectionCtrl(DataCenter instance)
        {
            this.DataCenter = instance;
            LayerXSectionCtrl = RecreateLayer(LayerXSectionCtrl, Const_XSectionCtrlLayerName, true);
            DrawXSections(XSectionDataCtrl, (int)CadDraw.CadDrawColor.SkyBlue, LayerXSectionCtrl);
        }

        private void DrawXSections(List<XSectionData> list, int color, CadLayer layer)
        {
            if (list == null)
            {
                return;
            }
            foreach (XSectionData data in list)
            {
                Coordinate start, end;
                if (data.XSection != null && CalcXSectionLine(data.XSection, out start, out end))
                {
                    // DataHandle carries the cross-section ID for selection.
                    DrawStraightLine(start, end, data.XSection.XSectionID, color, layer);
                }
            }
        }

        /// <summary>
        /// 平面図上の横断線（左端から右端）を求める
        /// </summary>
        /// <remarks>
        /// 構成点の平面座標が2点以上あれば、中心線からの距離（左が負）の最小・最大の点を結ぶ．
        /// 無ければ中心座標から横断方向（右向きの方位角）へ、最も離れた構成点の距離だけ両側へ延ばす．
        /// </remarks>
        internal static bool CalcXSectionLine(XSection xSection, out Coordinate start, out Coordinate end)
        {
            start = new Coordinate();
            end = new Coordinate();
            // No composed points means no line at all, even when a center coordinate exists.
            if (xSection.ComposedPoints == null || xSection.ComposedPoints.Count == 0)
            {
                return false;
            }

            ComposedPoint left = null;
            ComposedPoint right = null;
            double maxLength = 0.0;
            foreach (ComposedPoint cp in xSection.ComposedPoints)
            {
                // Points without CLLength are ignored entirely. Points with CLLength but no plan
                // coordinate still widen maxLength, though they cannot be line ends.
                if (!cp.CLLength.HasValue)
                {
                    continue;
                }
                double length = cp.CLLength;
                maxLength = Math.Max(maxLength, Math.Abs(length));
                if (!cp.Coordinate.IsExist2D())
                {
                    continue;
                }
                if (left == null || length < left.CLLength)
                {
                    left = cp;
                }
                if (right == null || length > right.CLLength)
                {
                    right = cp;
                }
            }

            // Two distinct points are needed. With one usable point, or all usable points at the
            // same CLLength, the strict comparisons keep the first point as both left and right,
            // and the fallback below is tried.
            if (left != null && right != null && left != right)
            {
                start = left.Coordinate;
                end = right.Coordinate;
                return true;
            }

            // The fallback is symmetric: with offsets -5.0 and 7.5 it spans 7.5 on each side, 15.0
            // in all. A maxLength of 0 means no offset was known, and nothing is drawn.
            if (maxLength > 0.0 && xSection.CenterCoordinate.IsExist2D() && xSection.DirectionAzimuth.HasValue)
            {
                // start takes the negative distance, matching the left-is-negative offsets above.
                start = xSection.CenterCoordinate.OffsetToLine(xSection.DirectionAzimuth, 0.0, -maxLength);
                end = xSection.CenterCoordinate.OffsetToLine(xSection.DirectionAzimuth, 0.0, maxLength);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 選択図形から横断を探し、見つかれば横断（XSection）を sender にして callback を呼ぶ
        /// </summary>
        public void SelectedXSectionAll(CadControl.SelectEntityEventArgs args, EventHandler callback)
        {
            SelectedXSection(args, Const_XSectionAllLayerName, XSectionDataAll, callback);
        }

        /// <summary>
        /// 選択図形から管理断面を探し、見つかれば横断（XSection）を sender にして callback を呼ぶ
        /// </summary>
        public void SelectedXSectionCtrl(CadControl.SelectEntityEventArgs args, EventHandler callback)
        {
            SelectedXSection(args, Const_XSectionCtrlLayerName, XSectionDataCtrl, callback);
        }

        private static void SelectedXSection(CadControl.SelectEntityEventArgs args, string layerName, List<XSectionData> list, EventHandler callback)
        {
            // Any null argument ends the search without calling back.
            if (args == null || args.EntityList == null || list == null || callback == null)
            {
                return;
            }
            foreach (CadEntity entity in args.EntityList)
            {
                // Entities on other layers are skipped, so the same ID drawn on the All and Ctrl
                // layers is resolved per layer.
                if (entity.Layer != layerName)
                {
                    continue;
                }
                // DataHandle holds the XSectionID set in DrawXSections.
                XSectionData data = list.Find(input => input.XSection != null && input.XSection.XSectionID == entity.DataHandle);
                if (data != null)
                {
                    // Only the first cross section hit is reported.
                    callback(data.XSection, EventArgs.Empty);
                    return;
                }
            }
        }

        /// <summary>
        /// 横断データを複写元から引き継ぐ
        /// </summary>
        private void CopyXSectionData(RoadCadControl input)
        {
            // If the source has not loaded its list yet, this copies null, and this control loads
            // its own on first access.
            m_XSectionDataAll = input.m_XSectionDataAll;
        }
        #endregion
    }
}
