/*
 * Wraps one CadControl and turns coordinates into CAD entities (points, lines, arcs, polylines,
 * vertices, circles and icons), adds them to the control, and also edits, deletes and zooms. Each
 * shape has one full-parameter method, and the shorter overloads fill in the omitted colour and
 * line style from the m_LineColorNumber and m_LineStyle fields. Overloads that take
 * SurveyCoordinate unwrap its Coordinate first. The layer name last set by CreateLayer or
 * SetLayerName is stamped on every entity created afterwards, so that call must come before the
 * drawing calls that belong to the layer. Draw methods return null without drawing when the
 * control is null or a coordinate has N or E equal to Distance.DataEmpty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    public class CadDraw
    {
        #region 定義

        #region 表示色定義

        /// <summary>
        /// 画面表示色インデックスを定義します。
        /// </summary>
        public enum CadDrawColor
        {
            /// <summary>
            /// These numbers are cast to int and stored as ColorNumber on layers and entities, so
            /// renumbering a member changes the colour index the CAD side receives.
            /// </summary>
            Red = 1,        // 赤
            Yellow = 2,  // 黄
            Green = 3, //緑
            SkyBlue = 4, // 空色
            Blue = 5, // 青
            Purple = 6, // 紫
            BlackOrWhite = 7,       // 白
        }

        #endregion 表示色定義

        #endregion 定義

        #region メンバ変数
        /// <summary>
        /// Shared target layer for new entities. While it is empty, entities are added without any
        /// Layer assignment.
        /// </summary>
        private string m_LayerName = string.Empty;
        /// <summary>
        /// Default colours and style: Purple for new layers, BlackOrWhite for points, Blue for
        /// lines and circles, and a solid line style for overloads that omit one.
        /// </summary>
        private CadDrawColor m_LayerColorNumber = CadDrawColor.Purple;
        private CadDrawColor m_PointColorNumber = CadDrawColor.BlackOrWhite;
        private CadDrawColor m_LineColorNumber = CadDrawColor.Blue;
        private CadEntity.LineStyle m_LineStyle = CadEntity.LineStyle.SOLID;
        #endregion メンバ変数

        #region コンストラクタ

        /// <summary>
        /// cadはnull以外が設定されたものとして扱う
        /// </summary>
        public CadDraw(CadControl cad)
        {
            // With a null argument, CadControl stays null and every method that checks it returns
            // null or does nothing.
            if (cad != null)
                CadControl = cad;
        }
        #endregion コンストラクタ

        #region プロパティ
        public CadDrawColor LayerColorNumber
        {
            get { return m_LayerColorNumber; }
            set { m_LayerColorNumber = value; }
        }
        public CadDrawColor PointColorNumber
        {
            set { m_PointColorNumber = value; }
            get { return m_PointColorNumber; }
        }
        public CadDrawColor LineColorNumber
        {
            get { return m_LineColorNumber; }
            set { m_LineColorNumber = value; }
        }
        public CadEntity.LineStyle LineStyle
        {
            get { return m_LineStyle; }
            set { m_LineStyle = value; }
        }

        /// <summary>
        /// Set only by the constructor, so one CadDraw always targets the same control.
        /// </summary>
        public CadControl CadControl
        {
            get; private set;
        }

        #endregion プロパティ

        #region 公開メソッド

        #region レイヤ
        public CadLayer CreateLayer(string name)
        {
            // Same as the two-argument form with ForceDrawPoint off.
            return CreateLayer(name, false);
        }
        /// <summary>
        /// New layers always take m_LayerColorNumber and a SOLID style, whatever LineStyle is set
        /// to. Creating a layer also makes it the target for the entities drawn after it. Returns
        /// null and leaves m_LayerName untouched when there is no control.
        /// </summary>
        public CadLayer CreateLayer(string name, bool mode)
        {
            if (CadControl != null)
            {
                CadLayer layer = new CadLayer(name, (int)m_LayerColorNumber, CadEntity.LineStyle.SOLID, true);
                layer.ForceDrawPoint = mode;
                CadControl.AddLayer(layer);
                m_LayerName = name;
                return layer;
            }
            return null;
        }
        public void DeleteLayer(string name)
        {
            if (CadControl != null)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    // The control is asked to delete only when a layer with exactly this name
                    // exists, and the loop stops at the first match. Null or empty names are
                    // ignored.
                    foreach (CadLayer layer in CadControl.GetCadLayers())
                    {
                        if (layer.Name == name)
                        {
                            CadControl.DeleteLayer(name);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first layer whose name matches gets the new Visible value. The change goes back
        /// through EditLayer only when doEditLayer is true; otherwise only the object returned by
        /// GetCadLayers is changed.
        /// </summary>
        public void VisibleLayer(string name, bool mode, bool doEditLayer = false)
        {
            if (CadControl != null)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    CadLayer[] layers = CadControl.GetCadLayers();
                    for (int i = 0; i < layers.Length; i++)
                    {
                        if (layers[i].Name == name)
                        {
                            layers[i].Visible = mode;
                            if (doEditLayer == true)
                            {
                                CadControl.EditLayer(layers[i]);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the target layer without creating it; passing an empty string makes later
        /// entities go out with no layer.
        /// </summary>
        public void SetLayerName(string layerName)
        {
            m_LayerName = layerName;
        }
        #endregion レイヤ

        #region 座標点
        /// <summary>
        /// Builds a point entity with the point colour, the optional handle and symbol, and the
        /// current layer, then adds it. Returns null when there is no control or when N or E is
        /// DataEmpty.
        /// </summary>
        public CadPointEntity DrawPoint(string name, Coordinate coord, int coordID, System.Windows.Media.Imaging.BitmapFrame symbol, string fCode)
        {
            if (CadControl != null)
            {
                if (coord.N != Distance.DataEmpty && coord.E != Distance.DataEmpty)
                {
                    CadPointEntity pointEntity = new CadPointEntity(coord, name, fCode);
                    pointEntity.ColorNumber = (int)m_PointColorNumber;
                    // A coordID of 0 leaves DataHandle at whatever the entity starts with. Any
                    // other value, including the -1 passed by the two-argument overload, is
                    // stored.
                    if (coordID != 0)
                        pointEntity.DataHandle = coordID;
                    if (symbol != null)
                        pointEntity.Symbol = symbol;
                    if (!String.Equals(m_LayerName, string.Empty))
                        pointEntity.Layer = m_LayerName;
                    CadControl.AddEntity(pointEntity);
                    return pointEntity;
                }
            }
            return null;
        }
        public CadPointEntity DrawPoint(string name, Coordinate coord)
        {
            // Passes -1, so the point gets DataHandle -1, no symbol and an empty point code.
            return DrawPoint(name, coord, -1, null, string.Empty);
        }
        public CadPointEntity DrawPoint(SurveyCoordinate coord)
        {
            if (coord != null)
            {
                // Name, coordinate ID and point code all come from the survey coordinate, and a
                // null coord returns null.
                return DrawPoint(coord.PointName, coord.Coordinate, coord.CoordID, null, coord.PointCode);
            }
            return null;
        }
        public CadPointEntity DrawPoint(string name, SurveyCoordinate coord)
        {
            if (coord != null)
            {
                // The given name is used instead of coord.PointName, while the ID and code still
                // come from coord.
                return DrawPoint(name, coord.Coordinate, coord.CoordID, null, coord.PointCode);
            }
            return null;
        }
        public CadPointEntity DrawPoint(SurveyCoordinate coord, System.Windows.Media.Imaging.BitmapFrame symbol)
        {
            if (coord != null)
            {
                return DrawPoint(coord.PointName, coord.Coordinate, coord.CoordID, symbol, coord.PointCode);
            }
            return null;
        }
        #endregion 座標点

        #region 直線
        /// <summary>
        /// Both ends are checked for DataEmpty before anything is built, so a rejected line leaves
        /// the control untouched. The layer is set only when a target layer name is set.
        /// </summary>
        public CadLineEntity DrawLine(Coordinate start, Coordinate end, CadDrawColor colorNum, CadEntity.LineStyle lineStyle, LineWidth lineWidth)
        {
            if (null == CadControl) return null;

            if (start.N == Distance.DataEmpty || start.E == Distance.DataEmpty) return null;
            if (end.N == Distance.DataEmpty || end.E == Distance.DataEmpty) return null;

            CadLineEntity lineEntity = new CadLineEntity(start, end);
            lineEntity.LineStyle = lineStyle;
            if (m_LayerName != String.Empty)
                lineEntity.Layer = m_LayerName;
            lineEntity.ColorNumber = (int)colorNum;
            // LineWidth.Regular maps to width 2, and any other LineWidth value maps to 4.
            lineEntity.LineWidth = (lineWidth == LineWidth.Regular ? 2 : 4);
            CadControl.AddEntity(lineEntity);
            return lineEntity;
        }
        public CadLineEntity DrawLine(Coordinate start, Coordinate end, CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            // Every shorter line overload ends here, so lines drawn without an explicit width are
            // always Regular (width 2).
            return DrawLine(start, end, colorNum, lineStyle, LineWidth.Regular);
        }
        public CadLineEntity DrawLine(Coordinate start, Coordinate end, CadDrawColor colorNum)
        {
            return DrawLine(start, end, colorNum, m_LineStyle);
        }
        public CadLineEntity DrawLine(Coordinate start, Coordinate end)
        {
            return DrawLine(start, end, m_LineColorNumber, m_LineStyle);
        }
        public CadLineEntity DrawLine(SurveyCoordinate start, SurveyCoordinate end, CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            // If either end is null, the result is null; the coordinates are then checked for
            // DataEmpty by the Coordinate overload.
            if (start != null && end != null)
            {
                return DrawLine(start.Coordinate, end.Coordinate, colorNum, lineStyle);
            }
            return null;
        }
        public CadLineEntity DrawLine(SurveyCoordinate start, SurveyCoordinate end, CadDrawColor colorNum)
        {
            return DrawLine(start, end, colorNum, m_LineStyle);
        }
        public CadLineEntity DrawLine(SurveyCoordinate start, SurveyCoordinate end)
        {
            return DrawLine(start, end, m_LineColorNumber, m_LineStyle);
        }
        /// <summary>
        /// Mixed forms: the survey side must be non-null and is unwrapped, then the field colour
        /// and style are used.
        /// </summary>
        public CadLineEntity DrawLine(SurveyCoordinate start, Coordinate end)
        {
            if (start != null)
            {
                return DrawLine(start.Coordinate, end);
            }
            return null;
        }
        public CadLineEntity DrawLine(Coordinate start, SurveyCoordinate end)
        {
            if (end != null)
            {
                return DrawLine(start, end.Coordinate);
            }
            return null;
        }
        #endregion 直線

        #region ポリライン

        /// <summary>
        /// The polyline gets only style, layer and colour here and takes no coordinates. Vertices
        /// are created separately through DrawVertex.
        /// </summary>
        public CadPolylineEntity DrawPolyLine(CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            if (null == CadControl) return null;

            CadPolylineEntity polylineEntity = new CadPolylineEntity();
            polylineEntity.LineStyle = lineStyle;
            if (m_LayerName != String.Empty)
                polylineEntity.Layer = m_LayerName;
            polylineEntity.ColorNumber = (int)colorNum;
            CadControl.AddEntity(polylineEntity);
            return polylineEntity;
        }
        public CadPolylineEntity DrawPolyLine(CadDrawColor colorNum)
        {
            return DrawPolyLine(colorNum, m_LineStyle);
        }
        public CadPolylineEntity DrawPolyLine()
        {
            return DrawPolyLine(this.m_LineColorNumber, m_LineStyle);
        }
        /// <summary>
        /// Unlike the other shapes, a vertex gets no ColorNumber; only the layer is set.
        /// </summary>
        public CadVertexEntity DrawVertex(Coordinate vertex)
        {
            if (CadControl != null)
            {
                if (vertex.N != Distance.DataEmpty && vertex.E != Distance.DataEmpty)
                {
                    CadVertexEntity vertexEntity = new CadVertexEntity(vertex);
                    if (m_LayerName != String.Empty)
                        vertexEntity.Layer = m_LayerName;
                    CadControl.AddEntity(vertexEntity);
                    return vertexEntity;
                }
            }
            return null;
        }
        #endregion ポリライン

        #region 要素削除
        /// <summary>
        /// A null entity is ignored; otherwise the entity is removed from the control.
        /// </summary>
        public void DeleteLine(CadLineEntity vt)
        {
            if (vt != null)
            {
                CadControl.DeleteEntity(vt);
            }
        }
        public void DeletePoint(CadPointEntity pt)
        {
            if (pt != null)
            {
                CadControl.DeleteEntity(pt);
            }
        }
        #endregion 要素削除

        #region 円
        /// <summary>
        /// Only the centre is checked for DataEmpty. The radius goes to the entity unchecked.
        /// </summary>
        public CadCircleEntity DrawCircle(Coordinate center, Distance radius, CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            if (CadControl != null)
            {
                if (center.N != Distance.DataEmpty && center.E != Distance.DataEmpty)
                {
                    CadCircleEntity circleEntity = new CadCircleEntity(center, radius);
                    circleEntity.LineStyle = lineStyle;
                    if (m_LayerName != String.Empty)
                        circleEntity.Layer = m_LayerName;
                    circleEntity.ColorNumber = (int)colorNum;
                    CadControl.AddEntity(circleEntity);
                    return circleEntity;
                }
            }
            return null;
        }
        public CadCircleEntity DrawCircle(Coordinate center, Distance radius, CadDrawColor colorNum)
        {
            return DrawCircle(center, radius, colorNum, m_LineStyle);
        }
        public CadCircleEntity DrawCircle(Coordinate center, Distance radius)
        {
            return DrawCircle(center, radius, m_LineColorNumber, m_LineStyle);
        }
        /// <summary>
        /// A null centre returns null; otherwise the call forwards with the given or field
        /// defaults.
        /// </summary>
        public CadCircleEntity DrawCircle(SurveyCoordinate center, Distance radius, CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            if (center != null)
            {
                return DrawCircle(center.Coordinate, radius, colorNum, lineStyle);
            }
            return null;
        }
        public CadCircleEntity DrawCircle(SurveyCoordinate center, Distance radius, CadDrawColor colorNum)
        {
            if (center != null)
            {
                return DrawCircle(center.Coordinate, radius, colorNum, m_LineStyle);
            }
            return null;
        }
        public CadCircleEntity DrawCircle(SurveyCoordinate center, Distance radius)
        {
            if (center != null)
            {
                return DrawCircle(center.Coordinate, radius, m_LineColorNumber, m_LineStyle);
            }
            return null;
        }
        /// <summary>
        /// A null circle is ignored.
        /// </summary>
        public void DeleteCircle(CadCircleEntity vt)
        {
            if (vt != null)
            {
                CadControl.DeleteEntity(vt);
            }
        }
        #endregion 円

        #region 曲線
        /// <summary>
        /// Draws an arc between two points as a line entity with a bulge worked out from the radius
        /// and the arc length.
        /// </summary>
        public CadLineEntity DrawCurveLine(Coordinate start, Coordinate end, Distance radius, Distance length, CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            if (CadControl != null)
            {
                if (start.N != Distance.DataEmpty && start.E != Distance.DataEmpty)
                {
                    if (end.N != Distance.DataEmpty && end.E != Distance.DataEmpty)
                    {
                        double bulge;
                        // A zero radius gives bulge 0, which is a straight segment, and it also
                        // avoids dividing by zero.
                        if (radius != 0.0)
                        {
                            // length / radius is the central angle in radians, and the bulge is
                            // the tangent of a quarter of it. For example, radius 10 and length
                            // 15.708 give an angle of 1.5708 (a quarter turn) and bulge
                            // tan(0.3927) ≈ 0.414.
                            bulge = Math.Tan((double)(length / radius) * 0.25);
                        }
                        else
                        {
                            bulge = 0.0;
                        }
                        CadLineEntity lineEntity = new CadLineEntity(start, end);
                        lineEntity.LineStyle = lineStyle;
                        lineEntity.Bulge = bulge;
                        if (m_LayerName != String.Empty)
                            lineEntity.Layer = m_LayerName;
                        lineEntity.ColorNumber = (int)colorNum;
                        CadControl.AddEntity(lineEntity);
                        return lineEntity;
                    }
                }
            }
            return null;
        }
        public CadLineEntity DrawCurveLine(Coordinate start, Coordinate end, Distance radius, Distance length, CadDrawColor colorNum)
        {
            return DrawCurveLine(start, end, radius, length, colorNum, m_LineStyle);
        }
        public CadLineEntity DrawCurveLine(Coordinate start, Coordinate end, Distance radius, Distance length)
        {
            return DrawCurveLine(start, end, radius, length, this.m_LineColorNumber, m_LineStyle);
        }
        /// <summary>
        /// These overloads use the field line colour and, through the five-argument form, the field
        /// line style.
        /// </summary>
        public CadLineEntity DrawCurveLine(SurveyCoordinate start, Coordinate end, Distance radius, Distance length)
        {
            return DrawCurveLine(start.Coordinate, end, radius, length, this.m_LineColorNumber);
        }
        public CadLineEntity DrawCurveLine(Coordinate start, SurveyCoordinate end, Distance radius, Distance length)
        {
            return DrawCurveLine(start, end.Coordinate, radius, length, this.m_LineColorNumber);
        }
        public CadLineEntity DrawCurveLine(SurveyCoordinate start, SurveyCoordinate end, Distance radius, Distance length)
        {
            return DrawCurveLine(start.Coordinate, end.Coordinate, radius, length, this.m_LineColorNumber);
        }

        /// <summary>
        /// Takes the bulge value directly and casts it to double, with no conversion from radius or
        /// length as DrawCurveLine does.
        /// </summary>
        public CadLineEntity DrawCurve(Coordinate start, Coordinate end, Distance bulge,
                                  CadDrawColor colorNum, CadEntity.LineStyle lineStyle)
        {
            if (null == CadControl) return null;

            if (start.N == Distance.DataEmpty || start.E == Distance.DataEmpty) return null;
            if (end.N == Distance.DataEmpty || end.E == Distance.DataEmpty) return null;

            CadLineEntity lineEntity = new CadLineEntity(start, end);
            lineEntity.LineStyle = lineStyle;
            lineEntity.Bulge = (double)bulge;
            if (!String.Equals(m_LayerName, string.Empty))
                lineEntity.Layer = m_LayerName;
            lineEntity.ColorNumber = (int)colorNum;
            CadControl.AddEntity(lineEntity);
            return lineEntity;
        }

        public CadLineEntity DrawCurve(Coordinate start, Coordinate end, Distance bulge)
        {
            return DrawCurve(start, end, bulge, m_LineColorNumber, m_LineStyle);
        }

        #endregion 曲線

        #region アイコン
        public CadIconEntity DrawIcon(DrawableType iconType, Coordinate coord)
        {
            // new Size() is an empty size, so the icon is placed with no offset.
            return DrawIcon(iconType, coord, new Size());
        }
        public CadIconEntity DrawIcon(DrawableType iconType, Coordinate coord, Size offset)
        {
            if (CadControl != null)
            {
                if (coord.N != Distance.DataEmpty && coord.E != Distance.DataEmpty)
                {
                    // The image comes from AppResources by icon type, and the entity is placed at
                    // coord.
                    CadIconEntity iconEntity = new CadIconEntity(AppResources.GetImage(iconType));
                    // A non-empty offset is stored, and the search bound switches to OffsetPoint.
                    // With an empty offset, the entity's own defaults are kept.
                    if (!offset.IsEmpty)
                    {
                        iconEntity.Offset = offset;
                        iconEntity.SearchBound = CadEntity.SearchBound.OffsetPoint;
                    }
                    iconEntity.Location = coord;
                    if (m_LayerName != String.Empty)
                        iconEntity.Layer = m_LayerName;
                    CadControl.AddEntity(iconEntity);
                    return iconEntity;
                }
            }
            return null;
        }
        public CadIconEntity DrawIcon(DrawableType iconType, SurveyCoordinate coord, Size offset)
        {
            if (coord != null)
            {
                return DrawIcon(iconType, coord.Coordinate, offset);
            }
            return null;
        }
        public CadIconEntity DrawIcon(DrawableType iconType, SurveyCoordinate coord)
        {
            if (coord != null)
            {
                return DrawIcon(iconType, coord.Coordinate, new Size());
            }
            return null;
        }
        /// <summary>
        /// A null icon is ignored.
        /// </summary>
        public void DeleteIcon(CadIconEntity ic)
        {
            if (ic != null)
            {
                CadControl.DeleteEntity(ic);
            }
        }
        #endregion
        #region 編集
        /// <summary>
        /// Sends changes already made on the entity object to the control; a null entity is
        /// ignored.
        /// </summary>
        public void EditEntity(CadEntity et)
        {
            if (et != null)
            {
                CadControl.EditEntity(et);
            }
        }
        /// <summary>
        /// Updates the icon in place with its image, location and target layer, then sends it
        /// through EditEntity. Nothing changes when there is no control, coord is DataEmpty, or ic
        /// is null.
        /// </summary>
        public void EditIcon(CadIconEntity ic, DrawableType iconType, Coordinate coord)
        {
            if (CadControl != null)
            {
                if (coord.N != Distance.DataEmpty && coord.E != Distance.DataEmpty)
                {
                    if (ic != null)
                    {
                        ic.Icon = AppResources.GetImage(iconType);
                        ic.Location = coord;
                        // With no target layer set, the icon keeps its existing layer instead of
                        // being cleared.
                        if (m_LayerName != String.Empty)
                        {
                            ic.Layer = m_LayerName;
                        }
                        CadControl.EditEntity(ic);
                    }
                }
            }
        }
        public void EditIcon(CadIconEntity ic, DrawableType iconType, SurveyCoordinate coord)
        {
            if (coord != null)
            {
                EditIcon(ic, iconType, coord.Coordinate);
            }
        }
        #endregion 編集
        #region 画面制御


        /// <summary>
        /// Invalidate asks the control to repaint, so entities added or edited since the last paint
        /// appear.
        /// </summary>
        public void Update()
        {
            CadControl.Invalidate();
        }
        public void ZoomExtent()
        {
            if (CadControl != null)
            {
                CadControl.ZoomExtent();
            }
        }

        /// <summary>
        /// These overloads only copy each Coordinate into a list and forward it, so null array
        /// elements or list items are not skipped.
        /// </summary>
        public void ZoomWindow(SurveyCoordinate[] arrCoord)
        {
            List<Coordinate> listCoord = new List<Coordinate>();
            for (int i = 0; i < arrCoord.Length; i++)
            {
                listCoord.Add(arrCoord[i].Coordinate);
            }
            ZoomWindow(listCoord);
        }
        public void ZoomWindow(List<SurveyCoordinate> listCoord)
        {
            List<Coordinate> newListCoord = new List<Coordinate>();
            foreach (SurveyCoordinate coord in listCoord)
            {
                newListCoord.Add(coord.Coordinate);
            }
            ZoomWindow(newListCoord);
        }
        /// <summary>
        /// ZoomWindow
        /// </summary>
        /// <param name="arrCoord"></param>
        public void ZoomWindow(Coordinate[] arrCoord)
        {
            List<Coordinate> listCoord = new List<Coordinate>();
            for (int i = 0; i < arrCoord.Length; i++)
            {
                listCoord.Add(arrCoord[i]);
            }
            ZoomWindow(listCoord);
        }
        /// <summary>
        /// 対象の座標リストを画面に表示させます。
        /// </summary>
        /// <param name="listCoord"></param>
        public void ZoomWindow(List<Coordinate> listCoord)
        {
            if (listCoord == null) return;
            // Null or fewer than two coordinates leave the view unchanged; at least two are needed
            // to zoom.
            if (listCoord.Count <= 1) return;

            // Every coordinate is handed to CadDrawFindArea, and after FindDrawArea runs, its
            // CoordStart and CoordEnd pair becomes the window passed to the control.
            CadDrawFindArea findDrawArea = new CadDrawFindArea();
            findDrawArea.Clear();
            for (int ii = 0; ii < listCoord.Count; ii++)
            {
                findDrawArea.AddList(listCoord[ii]);
            }

            findDrawArea.FindDrawArea();
            findDrawArea.Clear();
            CadControl.ZoomWindow(findDrawArea.CoordStart, findDrawArea.CoordEnd);
        }

        /// <summary>
        /// Passes straight through to the control's GetCurrentViewport.
        /// </summary>
        public Coordinate[] GetCurrentViewport()
        {
            return CadControl.GetCurrentViewport();
        }

        #endregion 画面制御

        #endregion メソッド
    }
}
