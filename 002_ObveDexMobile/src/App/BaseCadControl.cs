/*
 * Draws survey data onto a CAD view: single points, straight, arc and clothoid lines, icons,
 * coordinate records sorted onto per-type layers, and background-image drawings held on layers
 * whose names start with a fixed prefix. InitializeCoordinateLayer deletes and recreates the
 * coordinate layers, then sends every coordinate list through DrawCoordinate, which uses the
 * SetLayerSmbol callback to pick each point's layer and icon, and records the resulting entities
 * both here and in the DataCenter. SetInstanceCoordinate instead takes over the point list and
 * copies of the layers from a RoadCadControl. Because SetLayerSmbol reads the layer properties'
 * names, those layers must exist before coordinates are drawn through it. The visibility
 * properties change a layer object and then push it back to the control with EditLayer.
 */
namespace ObveDex.Mobile.App
{
    // =================================================================
    //  [0] include(s)
    // -----------------------------------------------------------------
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.BgiManager;
    using ObveDex.Mobile.DBManager;

    // =================================================================
    //  [1] public class
    // -----------------------------------------------------------------
    /// <summary>
    /// CadView子クラス
    /// </summary>
    public class BaseCadControl : CadControl
    {
        /// <summary>
        /// 制御点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateCCLayerName = "CoordinateCC";
        /// <summary>
        /// 階段点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateSSLayerName = "CoordinateSS";
        /// <summary>
        /// 階段点（GNSS）レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateSS_GNSSLayerName = "CoordinateSS_GNSS";
        /// <summary>
        /// 未定義点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateUDFLayerName = "CoordinateUDF";
        /// <summary>
        /// 基準点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateBMLayerName = "CoordinateBM";
        /// <summary>
        /// 任意点レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateCPLayerName = "CoordinateCP";

        /// <summary>
        /// 任意点（GNSS）レイヤの名称．
        /// </summary>
        internal const string Const_CoordinateCP_GNSSLayerName = "CoordinateCP_GNSS";

        /// <summary>
        /// レイヤの表示状態データのリスト
        /// </summary>
        private List<CadLayerData> _CadLayerDatas;
        /// <summary>
        /// Backing value for VisibleCoorinateLayer, starting as true. It only remembers the last
        /// value assigned; it is not read back from the layers themselves.
        /// </summary>
        private bool m_VisibleCoordinateLayer = true;
        /// <summary>
        /// Collects every coordinate point entity drawn through DrawCoordinateAndEntity. Entries
        /// are only ever appended, and nothing in this class clears the list. SetInstanceCoordinate
        /// can replace it with another control's list object, after which both controls add to the
        /// same list.
        /// </summary>
        private List<CadPointEntity> m_PointEntities = new List<CadPointEntity>();

        /// <summary>
        /// Pairs a layer with the visibility it had when the pair was built. Later changes to the
        /// layer's Visible do not change this stored value, so VisibleAllLalyer can use it to
        /// restore the earlier state.
        /// </summary>
        public class CadLayerData
        {
            public CadLayerData(CadLayer layer)
            {
                this.CadLayer = layer;
                // Snapshot taken once here; the setter is private, so the value stays fixed
                // afterwards.
                this.Visible = layer.Visible; 
                
            }

            /// <summary>
            /// レイヤ表示状態
            /// </summary>
            public bool Visible { get; private set; }

            /// <summary>
            /// FxCADＬｙａｅｒ情報
            /// </summary>
            public CadLayer CadLayer { get;private set;}
        }

        /// <summary>
        /// 階段点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateSS { get; set; }

        /// <summary>
        /// 階段点（GNSS）レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateSS_GNSS { get; set; }
        /// <summary>
        /// 制御点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateCC { get; set; }
        /// <summary>
        /// 未定義点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateUDF { get; set; }
        /// <summary>
        /// 基準点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateBM { get; set; }
        /// <summary>
        /// 任意点レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateCP { get; set; }
        /// <summary>
        /// 任意点（GNSS）レイヤ
        /// </summary>
        protected CadLayer LayerCoordinateCP_GNSS { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseCadControl()
        {
            // All setup runs here, so every instance has its point size, extent margin and icon
            // tool before any drawing method is called.
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // 点のサイズは固定
            PointSize = 20;

            // マージンを広くとる
            SetExtentMargin(15);

            // SetLayerSmbol depends on this being non-null, because it looks up each coordinate's
            // icon through it.
            ImageIconTool = new ImageIconTool();
        }

        /// <summary>
        /// DataCenterのインスタンス
        /// </summary>
        public DataCenter DataCenter { get; set; }

        protected bool MenuItemAzimuth { get; set; }
        protected bool MenuItemNameType { get; set; }

        /// <summary>
        /// Maps a point type to the icon assigned by SetLayerSmbol.
        /// </summary>
        protected ImageIconTool ImageIconTool { get; set; }

        #region ■パブリックメソッド
        /// <summary>
        /// 基本レイヤの作成
        /// </summary>
        /// <param name="layerName">レイヤ名</param>
        /// <param name="visible">表示フラグ</param>
        /// <returns></returns>
        protected CadLayer CreateCadLayer(string layerName, bool visible)
        {
            // Every layer built here has color number 0 and a solid line style. The coordinate
            // layers pass false, so they start hidden until a visibility property turns them on.
            return new CadLayer(layerName, 0, CadEntity.LineStyle.SOLID, visible);
        }

        /// <summary>
        /// 画面に点を描画します。
        /// </summary>
        /// <param name="coord">点座標</param>
        /// <param name="pointName">点名</param>
        /// <param name="id">一意のID</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadPointEntity DrawPoint(Coordinate coord,
                                            string pointName,
                                            int id,
                                            CadLayer layer,
                                            string fcode)
        {
            // The N and E values can be null. If either one is missing, no entity is created and
            // null is returned, so callers must check for null before using the result.
            if ((coord.N == null) || (coord.E == null))
            {
                return null;
            }
            CadPointEntity entity = new CadPointEntity(coord, pointName, fcode);
            if (layer != null)
            {
                // With a null layer the entity keeps whatever layer the entity type gives it by
                // default.
                entity.Layer = layer.Name;
            }
            // DataHandle links the drawn entity back to the coordinate record's ID. The overloads
            // that take no ID pass -1 here instead.
            entity.DataHandle = id;
            AddEntity(entity);
            return entity;
        }

        /// <summary>
        /// 画面に点を描画します。
        /// </summary>
        /// <param name="elem">点要素</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadPointEntity DrawPoint(DbElementPnt elem, CadLayer layer)
        {
            // Takes the coordinate, point name, ID and feature code from the element, so it
            // returns null under the same conditions as the overload above.
            return DrawPoint(elem.CoordValue, elem.PointCtrl.PointName, elem.CoordID, layer, elem.PointCtrl.FCode);
        }

        /// <summary>
        /// 画面に直線を描画します。
        /// </summary>
        /// <param name="start">始点の座標</param>
        /// <param name="end">終線の座標</param>
        /// <param name="id">一意のID</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadLineEntity DrawStraightLine(Coordinate start,
                                                Coordinate end,
                                                int id,
                                                int clolor,
                                                CadLayer layer)
        {
            // Both endpoints need N and E values; if any of the four is missing, nothing is drawn
            // and null is returned.
            if ((start.N == null) || (start.E == null))
            {
                return null;
            }
            if ((end.N == null) || (end.E == null))
            {
                return null;
            }
            CadLineEntity entity = new CadLineEntity(start, end);
            if (layer != null)
            {
                entity.Layer = layer.Name;
            }
            entity.ColorNumber = clolor;
            // Here -1 means the line has no linked record; the shorter overloads pass that value.
            entity.DataHandle = id;
            AddEntity(entity);

            return entity;
        }

        /// <summary>
        /// 画面に直線を描画します。
        /// </summary>
        /// <param name="start">始点の座標</param>
        /// <param name="end">終線の座標</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadLineEntity DrawStraightLine(Coordinate start,
                                                Coordinate end,
                                                int clolor,
                                                CadLayer layer)
        {
            // Same as the full overload, with the ID fixed at -1.
            return DrawStraightLine(start, end, -1, clolor, layer);
        }


        /// <summary>
        /// 画面に直線を描画します。
        /// </summary>
        /// <param name="start">始点の座標</param>
        /// <param name="end">終線の座標</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadLineEntity DrawStraightLine(Coordinate start,
                                                Coordinate end,
                                                CadLayer layer)
        {
            // Uses ID -1 and color number 0.
            return DrawStraightLine(start, end, -1, 0, layer);
        }

        /// <summary>
        ///画面に曲線を描画します。
        /// </summary>
        /// <param name="elem">直線要素</param>
        /// <param name="start">始点座標</param>
        /// <param name="end">終点座標</param>
        /// <param name="color">表示色</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadLineEntity DrawCurveLine(DbGmElement elem,
                                              Coordinate start,
                                              Coordinate end,
                                              int color,
                                              CadLayer layer)
        {
            // Same rule as for straight lines: both endpoints need N and E, otherwise the method
            // returns null.
            if ((start.N == null) || (start.E == null))
            {
                return null;
            }
            if ((end.N == null) || (end.E == null))
            {
                return null;
            }
            // The arc is a line entity with a bulge. Unlike the straight-line and point methods,
            // no DataHandle is set here.
            CadLineEntity entity = new CadLineEntity(start, end);
            double r;
            // The radius is negated for counterclockwise elements, so the sign of the bulge
            // carries the turning direction.
            if (elem.Direction == DirectionType.CCW)
            {
                r = elem.R1 * -1;
            }
            else
            {
                r = elem.R1;
            }

            // With a zero radius, the length cannot be divided by it, so the segment is drawn
            // straight with a bulge of 0.
            if (r != 0)
            {
                // Length divided by radius gives the arc's central angle in radians, and the bulge
                // is the tangent of a quarter of that angle. For example, length 100 and R1 200
                // clockwise give an angle of 0.5 and a bulge of tan(0.125) ≈ 0.1257;
                // counterclockwise gives about -0.1257.
                double bulgeAngle = elem.Length / r;
                entity.Bulge = Math.Tan(bulgeAngle * 0.25);
            }
            else
            {
                entity.Bulge = 0;
            }

            if (layer != null)
            {
                entity.Layer = layer.Name;
            }
            entity.ColorNumber = color;
            AddEntity(entity);

            return entity;
        }

        /// <summary>
        ///画面に曲線を描画します。
        /// </summary>
        /// <param name="elem">直線要素</param>
        /// <param name="start">始点座標</param>
        /// <param name="end">終点座標</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadLineEntity DrawCurveLine(DbGmElement elem,
                                              Coordinate start,
                                              Coordinate end,
                                              CadLayer layer)
        {
            // Draws with color number 0.
            return DrawCurveLine(elem, start, end, 0, layer);
        }


        /// <summary>
        /// 画面にマイクロ計算クロソイド線を描画します。
        /// </summary>
        /// <param name="elem">直線要素</param>
        /// <param name="start">始点座標</param>
        /// <param name="end">終点座標</param>
        /// <param name="color">表示色</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadClothoidEntity DrawClothoidLine(DbGmElement elem,
                                                     Coordinate start,
                                                     Coordinate end,
                                                     int color,
                                                     CadLayer layer)
        {
            // The endpoint checks match the other line methods, so an incomplete coordinate gives
            // null and no entity.
            if ((start.N == null) || (start.E == null))
            {
                return null;
            }
            if ((end.N == null) || (end.E == null))
            {
                return null;
            }
            double r1 = elem.R1;
            double r2 = elem.R2;

            // For counterclockwise elements both the start and end radii are negated, the same
            // sign convention DrawCurveLine uses for arcs.
            if (elem.Direction == DirectionType.CCW)
            {
                r1 = elem.R1 * -1;
                r2 = elem.R2 * -1;
            }
            // The clothoid entity receives the two signed radii and the element's A value
            // converted to double; the curve shape itself is worked out inside CadClothoidEntity.
            CadClothoidEntity entity = new CadClothoidEntity(start, end, r1, r2, (double)elem.A);
            if (layer != null)
            {
                entity.Layer = layer.Name;
            }
            entity.ColorNumber = color;
            AddEntity(entity);

            return entity;
        }

        /// <summary>
        /// 画面にマイクロ計算クロソイド線を描画します。
        /// </summary>
        /// <param name="elem">直線要素</param>
        /// <param name="start">始点座標</param>
        /// <param name="end">終点座標</param>
        /// <param name="layer">描画レイヤ</param>
        /// <returns></returns>
        protected CadClothoidEntity DrawClothoidLine(DbGmElement elem,
                                              Coordinate start,
                                              Coordinate end,
                                              CadLayer layer)
        {
            // Draws with color number 0.
            return DrawClothoidLine(elem, start, end, 0, layer);
        }

        /// <summary>
        ///  画面にアイコンを描画します
        /// </summary>
        /// <param name="coord">座標</param>
        /// <param name="icon">アイコン情報</param>
        /// <param name="id">一意のID</param>
        /// <param name="layer">表示レイヤ</param>
        /// <returns></returns>
        protected CadIconEntity DrawIcon(Coordinate coord, BitmapFrame icon,
                                        int id, CadLayer layer)
        {
            // A missing N or E, or a null bitmap, returns null without adding anything.
            if ((coord.N == null) || (coord.E == null))
            {
                return null;
            }
            if (icon == null)
            {
                return null;
            }
            CadIconEntity icEntity = new CadIconEntity(icon);
            icEntity.Location = coord;
            icEntity.DataHandle = id;
            if (layer != null)
            {
                icEntity.Layer = layer.Name;
            }
            AddEntity(icEntity);
            return icEntity;
        }

        /// <summary>
        ///  画面にアイコンを描画します
        /// </summary>
        /// <param name="coord">座標</param>
        /// <param name="icon">アイコン情報</param>
        /// <param name="id">一意のID</param>
        /// <param name="layer">表示レイヤ</param>
        /// <returns></returns>
        protected CadIconEntity DrawIcon(Coordinate coord, BitmapFrame icon, CadLayer layer)
        {
            // Uses -1 as the linked ID.
            return DrawIcon(coord, icon, -1, layer);
        }

        /// <summary>
        /// Returns null for a null record, for points whose converted type is JKP, and for records
        /// missing N or E. The callback runs after the given layer is applied but before AddEntity,
        /// so it can replace that layer and set the symbol before the entity is registered.
        /// </summary>
        internal CadPointEntity DrawCoordinate(DbCoordBase coord, CadLayer layer, bool flag, LayerSmbolDelegate callback)
        {
            if (coord == null)
            {
                return null;
            }

            //国土基本図表示しない
            if (CoordinateControl.ConvertPointType(coord.PointType) == (int)TsaPointType.JKP)
            {
                return null;
            }

            if (coord.CoordValue.N != null)
            {
                if (coord.CoordValue.E != null)
                {
                    CadPointEntity entity = new CadPointEntity(coord.CoordValue,
                                                        coord.PointCtrl.PointName, coord.PointCtrl.FCode);
                    entity.DataHandle = coord.CoordID;
                    if (layer != null)
                    {
                        entity.Layer = layer.Name;
                    }
                    // When flag is false or there is no callback, the entity keeps the passed
                    // layer and gets no symbol.
                    if (flag && callback != null)
                    {
                        callback(coord, entity);
                    }

                    AddEntity(entity);
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the layer and icon for one coordinate point from its converted type. It
        /// dereferences the layer properties' names, so it throws if the matching layer has not
        /// been created yet.
        /// </summary>
        private void SetLayerSmbol(DbCoordBase coord, CadPointEntity pt)
        {
            int pointType = CoordinateControl.ConvertPointType(coord.PointType);
            switch (pointType)
            {
                case (int)TsaPointType.CNTRL: //制御点
                    pt.Layer = LayerCoordinateCC.Name;
                    break;
                // DKP and SKP points share one layer pair, and their data source decides between
                // the GNSS layer and the ordinary one.
                case (int)TsaPointType.DKP: //伸縮点
                case (int)TsaPointType.SKP: //測設点
                    if (coord.DataSource == DataSource.Gnss)
                    {
                        pt.Layer = LayerCoordinateSS_GNSS.Name;
                    }
                    else
                    {
                        pt.Layer = LayerCoordinateSS.Name;
                    }
                    break;
                case (int)TsaPointType.UDF:  //未定義点
                    pt.Layer = LayerCoordinateUDF.Name;
                    break;
                case (int)TsaPointType.CP:  //任意点
                    pt.Layer = LayerCoordinateCP.Name;
                    break;
                // Matches a converted type equal to the sum of the CP and GNSS values, which sends
                // those points to the GNSS variant of the CP layer.
                case (int)TsaPointType.CP + (int)TsaPointType.GNSS:  //任意点
                    pt.Layer = LayerCoordinateCP_GNSS.Name;
                    break;
                case (int)TsaPointType.BM:  //基準点
                    pt.Layer = LayerCoordinateBM.Name;
                    break;
                // MID and JKP change no layer, so those points keep the layer they already had,
                // but they still get an icon below.
                case (int)TsaPointType.MID:  //中間点
                    break;
                case (int)TsaPointType.JKP: //国土基本図
                    break;
                default:
                    // Other values are tested bitwise. Any value that contains the CP bits is
                    // drawn with the CP icon and placed on LayerCoordinateCC. A value containing
                    // the MID bits gets the MID icon and keeps its layer. Anything else is looked
                    // up by its raw value.
                    if ((pointType & (int)TsaPointType.CP) > 0)
                    { 
                        pointType = (int)TsaPointType.CP;
                        pt.Layer = LayerCoordinateCC.Name;
                    }
                    else if ((pointType & (int)TsaPointType.MID) > 0)
                    {
                        pointType = (int)TsaPointType.MID;
                    }
                    break;
            }

            // The icon is chosen from pointType after the default branch may have replaced it, so
            // a combined value uses the CP or MID icon.
            pt.Symbol= this.ImageIconTool.GetIconByPiontType(pointType);
        }

        /// <summary>
        ///  画面に座標データを描画します
        /// </summary>
        /// <param name="coord">座標データ</param>
        /// <param name="layer">表示レイヤ</param>
        /// <returns></returns>
        public CadPointEntity DrawCoordinate(DbCoordBase coord, CadLayer layer)
        {
            // The public overload always applies SetLayerSmbol, so for most point types the chosen
            // layer overrides the layer argument.
            return DrawCoordinate(coord, layer, true, SetLayerSmbol);
        }
        #endregion

        #region ■座標データ

        /// <summary>
        /// 座標データの表示・非表示
        /// </summary>
        public bool VisibleCoorinateLayer
        {
            get
            {
                return m_VisibleCoordinateLayer;
            }
            set
            {
                // Each per-layer setter skips a layer that is still null, so this is harmless
                // before the layers exist.
                m_VisibleCoordinateLayer = value;
                VisibleCoordinateCC = value;
                VisibleCoordinateSS = value;
                VisibleCoordinateSS_GNSS = value;
                VisibleCoordinateUDF = value;
                VisibleCoordinateBM = value;
                VisibleCoordinateCP = value;
                VisibleCoordinateCP_GNSS = value;
            }
        }

        public List<CadPointEntity> PointEntities
        {
            get
            {
                return m_PointEntities;
            }
            protected set
            {
                m_PointEntities = value;
            }
        }

        /// <summary>
        /// Does nothing if the DataCenter has no RoadCadControl; in that case visibility is not
        /// touched either. Otherwise it takes over the road control's coordinate data and then
        /// shows all seven coordinate layers.
        /// </summary>
        public void DrawCoordinate(DataCenter instance)
        {
            // instance.CadControlが作成されている場合に、このメソッドを通る．
            // 関数を呼び出してる箇所も確認しておく．
            if (instance.RoadCadControl == null)
            {
                return;
            }

            SetInstanceCoordinate(instance, instance.RoadCadControl);
            VisibleCoorinateLayer = true;
        }

        /// <summary>
        /// DataCenter is assigned first because later drawing code reads it. The road control is
        /// then duplicated, its point list is shared, and each coordinate layer is rebuilt as a
        /// separate object.
        /// </summary>
        internal virtual void SetInstanceCoordinate(DataCenter instance, RoadCadControl roadCadControl)
        {
            // DCがnullの場合に、AddCadEntity等でNull例外になる．
            this.DataCenter = instance;

            Duplicate(roadCadControl);

            // The list reference is shared, not copied, so entities added on either control appear
            // in both.
            PointEntities = roadCadControl.PointEntities;
            LayerCoordinateCC = CopyLayer(roadCadControl.LayerCoordinateCC);
            LayerCoordinateSS = CopyLayer(roadCadControl.LayerCoordinateSS);
            LayerCoordinateSS_GNSS = CopyLayer(roadCadControl.LayerCoordinateSS_GNSS);
            LayerCoordinateUDF = CopyLayer(roadCadControl.LayerCoordinateUDF);
            LayerCoordinateBM = CopyLayer(roadCadControl.LayerCoordinateBM);
            LayerCoordinateCP = CopyLayer(roadCadControl.LayerCoordinateCP);
            LayerCoordinateCP_GNSS = CopyLayer(roadCadControl.LayerCoordinateCP_GNSS);
        }

        /// <summary>
        /// Returns null for null input; otherwise a new layer with the same name, color number,
        /// line style and visibility. Visibility changes on the copy therefore do not alter the
        /// source layer object.
        /// </summary>
        protected CadLayer CopyLayer(CadLayer input)
        {
            if (input != null)
            {
                return new CadLayer(input.Name, input.ColorNumber, input.LineStyle, input.Visible);
            }
            return null;
        }

        /// <summary>
        /// データセンタ配下の座標データをレイヤ毎に画面に表示する
        /// </summary>
        /// <param name="instance">データセンタ</param>
        public void InitializeCoordinateLayer(DataCenter instance)
        {
            // Must be set before the loops, because DrawCoordinateAndEntity adds to
            // DataCenter.CoordinateControlList.CadEntities.
            DataCenter = instance;

            // Deleting first nulls every layer property, so the Create calls, which only build
            // missing layers, always make fresh ones.
            DeleteLayer_Coordinate();
            CreateLayer_Coordinate();

            //座標データ
            instance.CoordinateControlList.CadEntities.Clear();
            //制御点
            foreach (DbCoordinate coord in instance.CoordinateControlList.ListCC)
            {
                // Each list is drawn in turn with a null layer argument, leaving layer choice to
                // SetLayerSmbol.
                DrawCoordinateAndEntity(coord);
            }
            //階段点
            foreach (DbCoordinate coord in instance.CoordinateControlList.ListSS)
            {
                DrawCoordinateAndEntity(coord);
            }
            //未定義点
            foreach (DbCoordinate coord in instance.CoordinateControlList.ListUDF)
            {
                DrawCoordinateAndEntity(coord);
            }
            //基準点
            foreach (DbCoordBase coord in instance.CoordinateControlList.ListBM)
            {
                DrawCoordinateAndEntity(coord);
            }

            //任意点
            foreach (DbControlPoint cp in instance.CoordinateControlList.ListCP)
            {
                DrawCoordinateAndEntity(cp);
            }

            // Intermediate points fall into the MID case, which assigns no layer, so they stay on
            // the entity's default layer.
            foreach (DbIntermediatePnt mid in instance.CoordinateControlList.ListMid)
            {
                DrawCoordinateAndEntity(mid);
            }

            // Runs only after every point has been added, so the adjustment covers the whole set.
            AdjustPointSize();
        }

        /// <summary>
        /// Records that produce no entity (null, JKP, or missing N/E) are skipped. Every entity
        /// that is drawn goes into both this control's list and the DataCenter's list.
        /// </summary>
        private void DrawCoordinateAndEntity(DbCoordBase input)
        {
            CadPointEntity entity = DrawCoordinate(input, null);
            if (entity != null)
            {
                m_PointEntities.Add(entity);
                DataCenter.CoordinateControlList.CadEntities.Add(entity);
            }
        }

        /// <summary>
        /// 座標データのレイヤを作成
        /// </summary>
        protected void CreateLayer_Coordinate()
        {
            // Builds the seven coordinate layers, all hidden, skipping any that already exist.
            // There is no layer for MID or JKP points.
            CreateLayer_CoordinateCC();
            CreateLayer_CoordinateSS();
            CreateLayer_CoordinateUDF();
            CreateLayer_CoordinateBM();
            CreateLayer_CoordinateCP();
        }

        /// <summary>
        /// 制御点レイヤを作成
        /// </summary>
        private void CreateLayer_CoordinateCC()
        {
            if (LayerCoordinateCC == null)
            {
                LayerCoordinateCC = CreateCadLayer(Const_CoordinateCCLayerName, false);
                AddLayer(LayerCoordinateCC);
            }
        }

        /// <summary>
        /// 階段点レイヤを作成
        /// </summary>
        private void CreateLayer_CoordinateSS()
        {
            // The SS group has two layers, the plain one and the GNSS one, and each is created on
            // its own if missing.
            if (LayerCoordinateSS == null)
            {
                LayerCoordinateSS = CreateCadLayer(Const_CoordinateSSLayerName, false);
                AddLayer(LayerCoordinateSS);
            }

            if (LayerCoordinateSS_GNSS == null)
            {
                LayerCoordinateSS_GNSS = CreateCadLayer(Const_CoordinateSS_GNSSLayerName, false);
                AddLayer(LayerCoordinateSS_GNSS);
            }
        }

        /// <summary>
        /// 未定義点レイヤを作成
        /// </summary>
        private void CreateLayer_CoordinateUDF()
        {
            if (LayerCoordinateUDF == null)
            {
                LayerCoordinateUDF = CreateCadLayer(Const_CoordinateUDFLayerName, false);
                AddLayer(LayerCoordinateUDF);
            }
        }

        /// <summary>
        /// 基準点レイヤを作成
        /// </summary>
        private void CreateLayer_CoordinateBM()
        {
            if (LayerCoordinateBM == null)
            {
                LayerCoordinateBM = CreateCadLayer(Const_CoordinateBMLayerName, false);
                AddLayer(LayerCoordinateBM);
            }
        }

        /// <summary>
        /// 任意点レイヤを作成
        /// </summary>
        private void CreateLayer_CoordinateCP()
        {
            // Like the SS group, the CP group creates its plain and GNSS layers separately.
            if (LayerCoordinateCP == null)
            {
                LayerCoordinateCP = CreateCadLayer(Const_CoordinateCPLayerName, false);
                AddLayer(LayerCoordinateCP);
            }

            if (LayerCoordinateCP_GNSS == null)
            {
                LayerCoordinateCP_GNSS = CreateCadLayer(Const_CoordinateCP_GNSSLayerName, false);
                AddLayer(LayerCoordinateCP_GNSS);
            }
        }

        /// <summary>
        /// 座標データのレイヤを削除
        /// </summary>
        protected void DeleteLayer_Coordinate()
        {
            // Each step removes a layer from the control by name and nulls the property, so a
            // later CreateLayer_Coordinate builds new layers.
            DeleteLayer_CoordinateCC();
            DeleteLayer_CoordinateSS();
            DeleteLayer_CoordinateUDF();
            DeleteLayer_CoordinateBM();
            DeleteLayer_CoordinateCP();
        }

        /// <summary>
        /// 制御点レイヤを削除
        /// </summary>
        private void DeleteLayer_CoordinateCC()
        {
            if (LayerCoordinateCC != null)
            {
                DeleteLayer(LayerCoordinateCC.Name);
                LayerCoordinateCC = null;
            }
        }

        /// <summary>
        /// 階段点レイヤを削除
        /// </summary>
        private void DeleteLayer_CoordinateSS()
        {
            if (LayerCoordinateSS != null)
            {
                DeleteLayer(LayerCoordinateSS.Name);
                LayerCoordinateSS = null;
            }
            if (LayerCoordinateSS_GNSS != null)
            {
                DeleteLayer(LayerCoordinateSS_GNSS.Name);
                LayerCoordinateSS_GNSS = null;
            }
        }

        /// <summary>
        /// 未定義点レイヤを削除
        /// </summary>
        private void DeleteLayer_CoordinateUDF()
        {
            if (LayerCoordinateUDF != null)
            {
                DeleteLayer(LayerCoordinateUDF.Name);
                LayerCoordinateUDF = null;
            }
        }

        /// <summary>
        /// 基準点レイヤを削除
        /// </summary>
        private void DeleteLayer_CoordinateBM()
        {
            if (LayerCoordinateBM != null)
            {
                DeleteLayer(LayerCoordinateBM.Name);
                LayerCoordinateBM = null;
            }
        }

        /// <summary>
        /// 任意点レイヤを削除
        /// </summary>
        private void DeleteLayer_CoordinateCP()
        {
            if (LayerCoordinateCP != null)
            {
                DeleteLayer(LayerCoordinateCP.Name);
                LayerCoordinateCP = null;
            }
            if (LayerCoordinateCP_GNSS != null)
            {
                DeleteLayer(LayerCoordinateCP_GNSS.Name);
                LayerCoordinateCP_GNSS = null;
            }
        }

        
        #region ■背景図面
        /// <summary>
        /// With mode true this returns layers whose names begin with BgiLayerHeader; with false,
        /// all other layers that have a non-empty name. It returns null rather than an empty list
        /// when nothing matches.
        /// </summary>
        public List<CadLayer> GetBackGroundImageLayers(bool mode)
        {
            return GetBackGroundImageLayers(this, mode);
        }
        private static List<CadLayer> GetBackGroundImageLayers(CadControl cadControl, bool mode)
        {
            List<CadLayer> list = null;

            if (cadControl != null)
            {
                CadLayer[] layers = cadControl.GetCadLayers();
                if (layers != null)
                {
                    foreach (CadLayer layer in layers)
                    {
                        if (CheckBackGroundImageLayer(layer.Name, mode)==true)
                        {
                            // The list is created only when the first layer matches, which is why
                            // an unmatched search yields null.
                            if (list == null)
                            {
                                list = new List<CadLayer>();
                            }
                            list.Add(layer);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// A null or empty name returns false in both modes. An IndexOf result of 0 means the name
        /// starts with the prefix.
        /// </summary>
        private static bool CheckBackGroundImageLayer(string layerName, bool mode)
        {
            if (!String.IsNullOrEmpty(layerName))
            {
                bool flag = (layerName.IndexOf(BgiLayerHeader) == 0);

                if (mode == false)
                {
                    return !flag;
                }
                return flag;
            }
            return false;
        }

        public void DeleteBackGroundImageLayers(int bgiID)
        {
            List<CadLayer> list = GetBackGroundImageLayers(this, true);
            if (list != null)
            {
                foreach (CadLayer layer in list)
                {
                    if (bgiID == -1)
                    {
                        DeleteLayer(layer.Name);
                    }
                    else
                    {
                        var layerName = GetBgiLayerName(bgiID);
                        if (layer.Name.IndexOf(layerName) == 0)
                        {
                            DeleteLayer(layer.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null list is skipped. Layers are added before entities so the layer names the entities
        /// refer to already exist.
        /// </summary>
        public void AddBackGroundImageToCadData(List<DbBgiLayer> layers, List<DbBgiEntityBase> entities)
        {
            if (layers != null)
            {
                ToCadLayer(layers);
            }

            if (entities != null)
            {
                ToCadEntity(entities);
            }
        }
        private void ToCadLayer(List<DbBgiLayer> layers)
        {
            foreach (DbBgiLayer layer in layers)
            {
                // The stored line style number is cast directly to the CAD line style enum.
                CadLayer visionLayer = new CadLayer(layer.LayerName, layer.ColorCode, (CadEntity.LineStyle)layer.LineStyle,
                                                layer.Visible);

                // A layer named "0" is updated through EditLayer instead of being added as a new
                // layer.
                if (visionLayer.Name == "0")
                {
                    EditLayer(visionLayer);
                }
                else
                {
                    AddLayer(visionLayer);
                }

            }
        }

        /// <summary>
        /// Converts each stored entity according to its Type and casts it to the matching stored
        /// class, so a Type that does not match the object's class throws. Unknown types are
        /// skipped.
        /// </summary>
        private void ToCadEntity(List<DbBgiEntityBase> entities)
        {
            foreach (DbBgiEntityBase entity in entities)
            {
                CadEntity.EntityType type = entity.Type;

                switch (type)
                {
                    case CadEntity.EntityType.Point:
                        {
                            DbBgiEntityPoint point = (DbBgiEntityPoint)entity;

                            // Background points carry an empty name and feature code.
                            CadPointEntity visionPoint = new CadPointEntity(point.P, string.Empty, string.Empty);
                            visionPoint.Layer = point.Layer.LayerName;
                            visionPoint.ColorNumber = point.ColorCode;

                            AddEntity(visionPoint);
                        }
                        break;
                    case CadEntity.EntityType.Circle:
                        {
                            DbBgiEntityCircle circle = (DbBgiEntityCircle)entity;
                            CadCircleEntity visionCircle = new CadCircleEntity(circle.Center, circle.Radius);
                            visionCircle.Layer = circle.Layer.LayerName;
                            visionCircle.ColorNumber = circle.ColorCode;
                            visionCircle.LineStyle = circle.LineStyle;

                            AddEntity(visionCircle);
                        }
                        break;
                    case CadEntity.EntityType.Line:
                        {
                            DbBgiEntityLine line = (DbBgiEntityLine)entity;
                            CadLineEntity visionLine = new CadLineEntity(line.P1, line.P2);
                            visionLine.Layer = line.Layer.LayerName;
                            visionLine.ColorNumber = line.ColorCode;
                            visionLine.LineStyle = line.LineStyle;
                            visionLine.Bulge = line.Bulge;
                            AddEntity(visionLine);
                        }
                        break;
                    case CadEntity.EntityType.Text:
                        {
                            DbBgiEntityText text = (DbBgiEntityText)entity;
                            CadTextEntity visionText = new CadTextEntity(text.BasePoint, text.Text, 50);
                            visionText.Layer = text.Layer.LayerName;
                            visionText.ColorNumber = text.ColorCode;
                            visionText.Rotation = text.RotationAngle;
                            visionText.Anchor = text.Anchor;

                            AddEntity(visionText);
                        }
                        break;
                    case CadEntity.EntityType.Polyline:
                        {
                            DbBgiEntityPolyline polyLine = (DbBgiEntityPolyline)entity;
                            // The polyline entity is added first, and its vertices follow as
                            // separate entities in order, each taking the polyline's layer and
                            // color.
                            CadPolylineEntity visionPolyline = new CadPolylineEntity();
                            visionPolyline.Layer = polyLine.Layer.LayerName;
                            visionPolyline.ColorNumber = polyLine.ColorCode;
                            visionPolyline.LineStyle = polyLine.LineStyle;

                            AddEntity(visionPolyline);

                            foreach (DbBgiPolylineVertex vertex in polyLine.Vertices)
                            {
                                CadVertexEntity visionVertex = new CadVertexEntity(vertex.P);
                                visionVertex.Layer = visionPolyline.Layer;
                                visionVertex.ColorNumber = visionPolyline.ColorNumber;
                                visionVertex.Bulge = vertex.Bulge;

                                AddEntity(visionVertex);
                            }

                            // A closed polyline repeats its first vertex at the end, so Vertices
                            // must have at least one entry.
                            if (polyLine.Closed)
                            {
                                DbBgiPolylineVertex vertex = polyLine.Vertices[0];
                                CadVertexEntity visionVertex = new CadVertexEntity(vertex.P);
                                visionVertex.Layer = visionPolyline.Layer;
                                visionVertex.ColorNumber = visionPolyline.ColorNumber;
                                visionVertex.Bulge = vertex.Bulge;

                                AddEntity(visionVertex);
                            }
                        }
                        break;
                    case CadEntity.EntityType.Iamge:
                        {
                            DbBgiEntityImage image = (DbBgiEntityImage)entity;
                            CadImageEntity visionImage = new CadImageEntity(image.Image, image.PointStart, image.PointEnd);
                            visionImage.Layer = image.Layer.LayerName;
                            visionImage.ColorNumber = image.ColorCode;

                            AddEntity(visionImage);
                        }
                        break;
                    default:
                        break;
                }

            }
            // After all entities are added, the ones on background-image layers are moved to the
            // front of the entity order using a name-prefix predicate.
            SwapEntityToFirst(entity => entity.Layer.StartsWith(BgiLayerHeader));
        }

        /// <summary>
        /// Every background-image layer name starts with this prefix; GetBgiLayerName extends it
        /// with an ID and a colon.
        /// </summary>
        public static string BgiLayerHeader
        {
            get
            {
                return "@Bgi:";
            }
        }

        public static string GetBgiLayerName(int bgiID)
        {
            return string.Format("{0}{1}:", BgiLayerHeader, bgiID.ToString());
        }

        /// <summary>
        /// CAD情報を、レイヤ表示状態データに変換する
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static List<CadLayerData> ConvertCadLayersToCadLayerDatas(List<CadLayer> layers)
        {
            // The result is never null; each input layer gets one entry recording its current
            // visibility, and a null input throws in the foreach.
            List<CadLayerData> list = new List<CadLayerData>();
            foreach (var item in layers)
            {
                var data = new CadLayerData(item);

                if (list == null)
                {
                    list = new List<CadLayerData>();
                }

                list.Add(data);
            }
            return list;
        }
        #endregion

        #endregion

        #region ■表示状態
        /// <summary>
        /// 制御点レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateCC
        {
            // This property can only be set. A null layer is ignored, and otherwise EditLayer
            // applies the changed visibility to the control. The other six coordinate visibility
            // setters below work the same way.
            set
            {
                if (LayerCoordinateCC != null)
                {
                    LayerCoordinateCC.Visible = value;
                    EditLayer(LayerCoordinateCC);
                }
            }
        }

        /// <summary>
        /// 階段点レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateSS
        {
            set
            {
                if (LayerCoordinateSS != null)
                {
                    LayerCoordinateSS.Visible = value;
                    EditLayer(LayerCoordinateSS);
                }
            }
        }

        /// <summary>
        /// 階段点（GNSS）レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateSS_GNSS
        {
            set
            {
                if (LayerCoordinateSS_GNSS != null)
                {
                    LayerCoordinateSS_GNSS.Visible = value;
                    EditLayer(LayerCoordinateSS_GNSS);
                }
            }
        }

        /// <summary>
        /// 未定義点レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateUDF
        {
            set
            {
                if (LayerCoordinateUDF != null)
                {
                    LayerCoordinateUDF.Visible = value;
                    EditLayer(LayerCoordinateUDF);
                }
            }
        }

        /// <summary>
        /// 基準点レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateBM
        {
            set
            {
                if (LayerCoordinateBM != null)
                {
                    LayerCoordinateBM.Visible = value;
                    EditLayer(LayerCoordinateBM);
                }
            }
        }

        /// <summary>
        /// 任意点レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateCP
        {
            set
            {
                if (LayerCoordinateCP != null)
                {
                    LayerCoordinateCP.Visible = value;
                    EditLayer(LayerCoordinateCP);
                }
            }
        }

        /// <summary>
        /// 任意点（GNSS）レイヤの表示状態
        /// </summary>
        internal bool VisibleCoordinateCP_GNSS
        {
            set
            {
                if (LayerCoordinateCP_GNSS != null)
                {
                    LayerCoordinateCP_GNSS.Visible = value;
                    EditLayer(LayerCoordinateCP_GNSS);
                }
            }
        }

        /// <summary>
        /// 背景図面レイヤの表示状態
        /// </summary>
        public bool VisibleBackGroundImage
        {
            // Walks every layer in the control and changes only those whose names start with
            // BgiLayerHeader.
            set
            {
                CadLayer[] layers = GetCadLayers();

                foreach (CadLayer layer in layers)
                {
                    if (layer.Name.StartsWith(BgiLayerHeader))
                    {
                        layer.Visible = value;
                        EditLayer(layer);
                    }
                }
            }
        }


        /// <summary>
        /// With visible true, each layer returns to the visibility recorded in its CadLayerData;
        /// with false, all of them are hidden. Only layer objects are changed, with no EditLayer
        /// call. Returns false only for a null list.
        /// </summary>
        private static bool VisibleAllLalyer(List<CadLayerData> list, bool visible)
        {
            if (list != null)
            {
                foreach (var data in list)
                {
                    data.CadLayer.Visible = visible ? data.Visible : false;
                }
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Signature for the DrawCoordinate callback, which gets the source record and the new
        /// entity before the entity is added; SetLayerSmbol matches it.
        /// </summary>
        internal delegate void LayerSmbolDelegate(DbCoordBase coord, CadPointEntity pt);
    }
}
