/*
 * Draws form-control measurement points of a cross-section onto a CAD control as icons and
 * connecting lines, and maps between section points and drawing coordinates. Initialize must run
 * first: it wraps the control in a CadDraw, keeps the section, and resets the target, two-point
 * and main layers through Clear. Each group of target items becomes an icon per item plus lines
 * linking consecutive items. The thickness item instead gets one line from the item found in the
 * section to a derived third point. Icons carry the composed point ID as data handle and lines the
 * target ID plus 1024, which FindAllCadIconEntity uses to pick them out of an entity list.
 */
namespace ObveDex.Mobile.App
{
    using System.Collections.Generic;
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;

    /// <summary>
    /// Keeps drawing state between calls: the CadDraw and section set by Initialize, and the
    /// selected icon and line entities, which Clear resets to null.
    /// </summary>
    public class FormCtrlCadDraw
    {
        public CadIconEntity IconEntity_Prism { get; set; }

        /// <summary>
        /// Icon that the public DrawIcon moves around on the target layer; it is null after Clear,
        /// so the first successful call creates it and later calls move it.
        /// </summary>
        public CadIconEntity IconEntity_Select { get; set; }

        public Distance ThicknessLength { get; set; }


        /// <summary>
        /// 選択中ラインエンティティ
        /// </summary>
        public CadLineEntity LineEntity_Select { get; set; }

        /// <summary>
        /// 選択中ラインエンティティ
        /// </summary>
        public List<CadLineEntity> LinesEntity_Select { get; set; }

        /// <summary>
        /// XSection断面CadControl
        /// </summary>
        public XSectionCadControl XSectionCadControl
        {
            get
            {
                // Null if the control given to Initialize is not an XSectionCadControl; throws if
                // Initialize has not yet created CadDraw.
                return this.CadDraw.CadControl as XSectionCadControl;
            }
        }

        public void Initialize(CadControl cadControl, XSection xSection)
        {
            // A null control leaves any previous CadDraw and section in place and skips Clear.
            if (cadControl != null)
            {
                this.CadDraw = new CadDraw(cadControl);
                this.XSection = xSection;

                this.Clear();
            }
        }

        #region private

        private CadDraw CadDraw { get; set; }

        private XSection XSection { get; set; }

        private void Clear()
        {
            if (this.CadDraw != null)
            {
                // Each layer is deleted and recreated so that every entity drawn on it earlier
                // disappears; the selection fields below are reset even when no CadDraw exists.
                this.CadDraw.DeleteLayer(LayerNameTarget);
                this.CadDraw.CreateLayer(LayerNameTarget, true);

                this.CadDraw.DeleteLayer(LayerName2Point);
                this.CadDraw.CreateLayer(LayerName2Point, true);

                this.CadDraw.DeleteLayer(LayerName);
                this.CadDraw.CreateLayer(LayerName, true);
            }

            this.IconEntity_Prism = null;
            this.IconEntity_Select = null;
            this.LineEntity_Select = null;
        }

        /// <summary>
        /// アイコンを描画する
        /// </summary>
        /// <param name="iconType">アイコン種類</param>
        public bool DrawIcon(DrawableType iconType, ComposedPoint composedPoint)
        {
            // The current icon is passed by ref so DrawIconMain can either move it or replace it
            // with a new one; the field only changes on success, so a failed call keeps the old
            // icon.
            CadIconEntity ic = this.IconEntity_Select;
            //--- アイコン描画
            if (DrawIconMain(this.CadDraw, LayerNameTarget, this.XSection, iconType, composedPoint, ref ic))
            {
                this.IconEntity_Select = ic;
                return true;
            }
            return false;
        }
        private static bool DrawIconMain(CadDraw cadDraw,  string layerName, XSection xSection, DrawableType iconType, ComposedPoint composedPoint, ref CadIconEntity cadIconEntity)
        {
            if (cadDraw != null && composedPoint != null)
            {
                // An existing icon is only relocated and iconType is ignored; a new icon is drawn
                // on layerName only when none exists yet.
                if (cadIconEntity != null)
                {
                    cadIconEntity = EditIcon(cadDraw, xSection, cadIconEntity, composedPoint);
                }
                else
                {
                    cadIconEntity = DrawIcon(cadDraw, layerName, xSection, iconType, composedPoint);
                }
                return cadIconEntity != null;
            }
            return false;
        }

        /// <summary>
        /// 現在工事計測点描画する
        /// </summary>
        /// <param name="itemsPntsList">工事計測点リスト</param>
        /// <returns>成否</returns>
        public bool DrawIconComposedPoint(List<List<FormCtrlSetup.TargetData>> itemsPntsList, FormCtrlSetup.TargetData targetData)
        {
            // Both branches call Clear first, which also drops the selected icon and line. The
            // thickness item uses its own drawing with a derived end point; every other item uses
            // the sequential point-to-point drawing on the main layer.
            if (targetData.FormCtrlTarget.ControlItem == FormCtrlItemType.Thickness)
            {   // 各種厚
                // ポイント描画
                this.Clear();
                return DrawComposedPointThickness(this.CadDraw, LayerName, this.XSection, itemsPntsList, targetData);
            }

            // ポイント描画
            this.Clear();
            return DrawComposedPointMain(this.CadDraw, LayerName, this.XSection, itemsPntsList, targetData);
        }

        private static bool DrawComposedPointMain(CadDraw cadDraw, string layerName, XSection xSection, List<List<FormCtrlSetup.TargetData>> itemsPntsList, FormCtrlSetup.TargetData targetData, bool isIconDraw = true)
        {
            if (cadDraw != null && itemsPntsList != null)
            {
                // Each inner list is an independent chain: count and start restart per list, so no
                // line joins the last item of one list to the first of the next.
                foreach (var items in itemsPntsList)
                {
                    int count = 0;
                    FormCtrlSetup.TargetData start = null;
                    foreach (var item in items)
                    {
                        var pnt = Util.Find(item.ComposedPointList, 0);
                        // Items without a first composed point are skipped and do not advance
                        // count, so the chain continues from the last drawn item. Example: items
                        // A, B (no point), C give a single line A to C.
                        if (pnt != null)
                        {
                            // アイコンを描画
                            if (isIconDraw)
                            {
                                DrawIcon(cadDraw, layerName, xSection, item.ImageID, pnt);
                            }

                            if (count == 0)
                            {
                                start = item;
                            }

                            // ラインを描画
                            if (items.Count > 1 && count != 0)
                            {
                                bool select = (targetData != null && targetData.FormCtrlTarget.FormCtrlTargetID == item.FormCtrlTarget.FormCtrlTargetID);
                                DrawLine(cadDraw, layerName, xSection, start, item, select);
                                start = item;
                            }

                            ++count;
                        }
                    }
                }

                return true;
            }
            return false;
        }
        private static bool DrawComposedPointThickness(CadDraw cadDraw, string layerName, XSection xSection, List<List<FormCtrlSetup.TargetData>> itemsPntsList, FormCtrlSetup.TargetData targetData)
        {
            if (cadDraw != null && itemsPntsList != null && targetData != null)
            {
                // Computed once for the whole section and used as the vertical shift of every
                // thickness line in every group.
                var thicknessLength = CalcThicknessLength(xSection);

                foreach (var items in itemsPntsList)
                {
                    // start is the first item whose first point belongs to the section's own
                    // points, and end is the first other item in the list; a group lacking either
                    // draws nothing.
                    var start = FindTrgetDataCurrent(xSection, items);
                    var end = FindTargetDataOther(start, items);
                    if (start != null && end != null)
                    {
                        var pnt = Util.Find(start.ComposedPointList, 0);
                        if (pnt != null)
                        {
                            // アイコンを描画
                            DrawIcon(cadDraw, layerName, xSection, start.ImageID, pnt);
                        }

                        // Selection is judged on the start item's target ID; targetData is already
                        // known to be non-null here.
                        bool select = (targetData != null && targetData.FormCtrlTarget.FormCtrlTargetID == start.FormCtrlTarget.FormCtrlTargetID);
                        DrawLine(cadDraw, layerName, xSection, start, end, select, thicknessLength);
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Items whose composed point list is empty are skipped.
        /// </summary>
        private static FormCtrlSetup.TargetData FindTrgetDataCurrent(XSection xSection, List<FormCtrlSetup.TargetData> itemsPnt)
        {
            if (xSection != null && itemsPnt != null)
            {
                foreach (var item in itemsPnt)
                {
                    var first = Util.Find(item.ComposedPointList, 0);
                    // Matching is by ComposedPntID against the section's point list, so the first
                    // item in list order whose first point appears there is returned; null if none
                    // does.
                    var pnt = (first == null) ? null : xSection.ComposedPoints.Find(input => input.ComposedPntID == first.ComposedPntID);
                    if (pnt != null)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        private static FormCtrlSetup.TargetData FindTargetDataOther(FormCtrlSetup.TargetData targetData, List<FormCtrlSetup.TargetData> itemsPnt)
        {
            // Returns the first entry that is not the same object as targetData, by reference
            // comparison; a list holding only targetData yields null.
            if (targetData != null && itemsPnt != null)
            {
                for (int index = 0; index < itemsPnt.Count; ++index)
                {
                    var pnt = Util.Find(itemsPnt, index);
                    if (pnt != targetData)
                    {
                        return pnt;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ３点中心値表示（厚み画面専用）
        /// </summary>
        /// <param name="xSection">断面情報</param>
        /// <returns>中心値</returns>
        private static Distance CalcThicknessLength(XSection xSection)
        {
            if (xSection != null && xSection.ComposedPoints != null)
            {
                // Tracks the smallest and largest CLLength among the section points; the result is
                // one tenth of that span. Example: offsets from -3.0 to 7.0 give a span of 10.0
                // and a thickness length of 1.0.
                Distance minOffsetLen = double.MaxValue;
                Distance maxOffsetLen = double.MinValue;

                foreach (var composedPoint in xSection.ComposedPoints)
                {
                    if (minOffsetLen > composedPoint.CLLength)
                    {
                        minOffsetLen = composedPoint.CLLength;
                    }

                    if (maxOffsetLen < composedPoint.CLLength)
                    {
                        maxOffsetLen = composedPoint.CLLength;
                    }
                }

                return (maxOffsetLen - minOffsetLen) * 0.1;
            }

            return 0.0;
        }

        /// <summary>
        /// ３点中心値計算
        /// </summary>
        /// <param name="sp">ポイント１</param>
        /// <param name="ep">ポイント２</param>
        /// <param name="xSection">断面情報</param>
        /// <param name="thicknessLength">離れ</param>
        /// <returns>３点目</returns>
        private static ComposedPoint CalcThicknessPnt(ComposedPoint sp, ComposedPoint ep, XSection xSection, Distance thicknessLength)
        {
            // The derived point takes ep's offset and sp's height shifted by thicknessLength
            // toward ep's height: upward when sp is lower, otherwise (equal heights included)
            // downward. Example: sp height 5.0, ep height 7.0 and thickness 1.0 give height 6.0 at
            // ep's offset.
            ComposedPoint pnt = new ComposedPoint();
            Distance offsetLen = ep.CLLength;
            pnt.CLLength = offsetLen;
            if ((sp.Height - ep.Height) < 0)
            {
                pnt.Height = sp.Height + thicknessLength;
            }
            else
            {
                pnt.Height = sp.Height - thicknessLength;
            }
            return pnt;
        }

        /// <summary>
        /// 計測点２点間描画
        /// </summary>
        /// <param name="itemsPntsList">工事計測点リスト</param>
        /// <returns>成否</returns>
        public bool DrawIconComposedPoint2Point(List<List<FormCtrlSetup.TargetData>> itemsPntsList, FormCtrlSetup.TargetData targetData)
        {
            // Only the two-point layer is reset, so the main and target layers and the selected
            // entities stay; the points are joined by lines without icons.
            this.CadDraw.DeleteLayer(LayerName2Point);
            this.CadDraw.CreateLayer(LayerName2Point, true);

            return DrawComposedPointMain(this.CadDraw, LayerName2Point, this.XSection, itemsPntsList, targetData, false);
        }

        /// <summary>
        /// Returns a shifted point when composedPoint is not one of the section's own points and
        /// ctlItem has at least two points; otherwise it returns composedPoint unchanged. The
        /// listed point matching composedPoint's ID (the second one if the first does not match)
        /// keeps its offset. The other point's height is shifted toward it by one tenth of the
        /// section's offset span.
        /// </summary>
        public ComposedPoint CalcThicknessPnt(ComposedPoint composedPoint, XSection xSection, FormCtrlSetup.TargetData ctlItem)
        {
            if (composedPoint != null 
                && xSection != null 
                && ctlItem != null 
                && xSection.ComposedPoints.Find(input => input.ComposedPntID == composedPoint.ComposedPntID) == null)
            {
                var thicknessLength = CalcThicknessLength(xSection);
                var start = Util.Find(ctlItem.ComposedPointList, 0);
                var end = Util.Find(ctlItem.ComposedPointList, 1);
                if (start != null && end != null)
                {
                    var current = (composedPoint.ComposedPntID == start.ComposedPntID) ? start : end;
                    var other = (composedPoint.ComposedPntID != start.ComposedPntID) ? start : end;
                    return CalcThicknessPnt(other, current, xSection, thicknessLength);
                }
            }
            return composedPoint;
        }

        private static Coordinate GetMapCoord(FormControlMeasurePoint input, XSection xSection)
        {
            // Same mapping as the ComposedPoint overload, but the height comes from the survey
            // coordinate's Z. An all-empty coordinate results when the survey coordinate or the
            // offset is missing.
            Coordinate mapCoord;

            //--- 座標変換（座標はy, x）
            if (input.SurveyCoordinate != null && input.CLLength != Distance.DataEmpty)
            {
                // 右路線のNx座標符号を反転
                Distance offsetDist = IsStructureTypeRiver(xSection) ? -input.CLLength : input.CLLength;
                mapCoord = new Coordinate((double)input.SurveyCoordinate.Coordinate.Z, (double)offsetDist);
            }
            else
            {
                mapCoord = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty); ;
            }

            return mapCoord;
        }

        /// <summary>
        /// 描画上の座標変換を行う
        /// </summary>
        /// <param name="point">計測箇所</param>
        /// <param name="xSection">断面情報</param>
        /// <returns>描画上のXY座標</returns>
        public static Coordinate GetMapCoord(ComposedPoint point, XSection xSection)
        {
            Coordinate mapCoord;

            //--- 座標変換（座標はy, x）
            if (point != null && point.CLLength != Distance.DataEmpty)
            {
                // 右路線のNx座標符号を反転
                Distance offsetDist = IsStructureTypeRiver(xSection) ? -point.CLLength : point.CLLength;
                // Height becomes the first component and offset the second, matching the N and E
                // that GetComposedPointFromMapCoord compares against. Example: on a river section,
                // offset 2.5 and height 10.0 map to (10.0, -2.5).
                mapCoord = new Coordinate((double)point.Height, (double)offsetDist);
            }
            else
            {
                // A null point or an empty offset yields an all-empty coordinate rather than null.
                mapCoord = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty); ;
            }

            return mapCoord;
        }

        private static bool IsStructureTypeRiver(XSection xSection)
        {
            // Only River and PaviorRiver flip the offset sign; a null section counts as not river.
            if (xSection != null)
            {
                // 右路線のNx座標符号を反転
                if (xSection.StructureType == StructureType.River
                    || xSection.StructureType == StructureType.PaviorRiver)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 描画上の座標から断面点座標を取得
        /// </summary>
        public static ComposedPoint GetComposedPointFromMapCoord(Coordinate xSectionMapCoord, XSection xSection)
        {
            //--- 座標変換（座標はy, x）
            if (xSection != null && xSection.ComposedPoints != null)
            {
                bool isRiver = IsStructureTypeRiver(xSection);
                // Reverses GetMapCoord: it returns the first section point whose height and signed
                // offset both compare equal under RoundCalc.Compare, and null when none match.
                ComposedPoint point = xSection.ComposedPoints.Find(input => 0 == RoundCalc.Compare(input.Height, xSectionMapCoord.N) 
                                                                         && 0 == RoundCalc.Compare(isRiver ? -input.CLLength : input.CLLength, xSectionMapCoord.E));
                if (point != null)
                {
                    return point;
                }
            }

            return null;
        }

        #region 捜索
        public static List<CadEntity> FindAllCadIconEntity(List<CadEntity> entList)
        {
            // Icons are taken only from the main layer with a non-negative handle, keeping the
            // first per distinct handle. Lines with a handle above 1024 from any layer follow
            // them. A null list returns null.
            if (entList != null)
            {
                List<CadEntity> findList = new List<CadEntity>();
                //--- アイコン捜索
                var _iconList = entList.FindAll(input =>
                                                input.Type == CadEntity.EntityType.Icon
                                                && input.DataHandle >= 0
                                                && input.Layer == LayerName);
                if (_iconList != null)
                {
                    foreach (var item in _iconList)
                    {
                        // 重複回避
                        if (findList.Find(input => input.DataHandle == item.DataHandle) == null)
                        {
                            findList.Add(item);
                        }
                    }
                }

                //--- ライン捜索
                var _lineList = entList.FindAll(input =>
                                                input.Type == CadEntity.EntityType.Line
                                                && input.DataHandle > 1024);
                // Lines are added without deduplication; because DrawLine adds 1024 to the target
                // ID, this filter keeps the lines drawn here whose target ID is above zero.
                if (_lineList != null)
                {
                    findList.AddRange(_lineList);
                }

                return findList;
            }
            return null;
        }
        #endregion

        private static string LayerName
        {
            // Main layer for point icons and lines, and the only layer FindAllCadIconEntity
            // accepts icons from.
            get { return "FormControlLayer"; }
        }

        private static string LayerName2Point
        {
            get { return "FormControlLayer2Point"; }
        }

        private static string LayerNameTarget
        {
            get { return "FormControlTargetLayer"; }
        }

        private static CadIconEntity DrawIcon(CadDraw cadDraw, string layerName, XSection xSection, DrawableType iconType, ComposedPoint composedPoint)
        {
            // Draws at the mapped coordinate, moves the new icon onto layerName and tags it with
            // the composed point ID; returns null when CadDraw produced no icon.
            if (cadDraw != null && composedPoint != null)
            {
                // 座標変換
                Coordinate mapCoord = GetMapCoord(composedPoint, xSection);

                // 描画
                CadIconEntity ic = cadDraw.DrawIcon(iconType, mapCoord);
                if (ic != null)
                {
                    // Layer変更
                    ic.Layer = layerName;
                    ic.DataHandle = composedPoint.ComposedPntID;
                    return ic;
                }
            }
            return null;
        }

        private static CadIconEntity EditIcon(CadDraw cadDraw, XSection xSection, CadIconEntity ic, ComposedPoint composedPoint)
        {
            // Moves an existing icon to the mapped position and pushes the change through
            // EditEntity; its layer and data handle stay as they were.
            if (cadDraw != null && ic != null && composedPoint != null)
            {
                // 座標変換
                Coordinate mapCoord = GetMapCoord(composedPoint, xSection);

                // 移動
                ic.Location = mapCoord;
                cadDraw.EditEntity(ic);

                return ic;
            }
            return null;
        }

        private static CadLineEntity DrawLine(CadDraw cadDraw, string layerName, XSection xSection, FormCtrlSetup.TargetData start, FormCtrlSetup.TargetData end, bool selected)
        {
            // Distance.DataEmpty as thickness length means the end point is drawn where it is,
            // with no derived third point.
            return DrawLine(cadDraw, layerName, xSection, start, end, selected, Distance.DataEmpty);
        }
        private static CadLineEntity DrawLine(CadDraw cadDraw, string layerName, XSection xSection, FormCtrlSetup.TargetData start, FormCtrlSetup.TargetData end, bool selected, Distance thicknessLength)
        {
            if (cadDraw != null && start != null && end != null)
            {
                var startComposedPoint = Util.Find(start.ComposedPointList, 0);
                var endComposedPoint = Util.Find(end.ComposedPointList, 0);
                if (startComposedPoint != null && endComposedPoint != null)
                {
                    // 座標変換
                    Coordinate startCoord = GetMapCoord(startComposedPoint, xSection);
                    // Only the end point is replaced; the start coordinate was already mapped from
                    // the original start point.
                    if (thicknessLength != Distance.DataEmpty)
                    {
                        // ３点中心値表示（厚み画面専用）
                        endComposedPoint = CalcThicknessPnt(startComposedPoint, endComposedPoint, xSection, thicknessLength);
                    }
                    Coordinate endCoord = GetMapCoord(endComposedPoint, xSection);

                    // 描画
                    CadDraw.CadDrawColor color = CadDraw.CadDrawColor.Yellow;
                    if (start.ImageID == DrawableType.FCtrlGreen
                     && end.ImageID == DrawableType.FCtrlGreen)
                    {
                        color = CadDraw.CadDrawColor.Green;
                    }
                    if (selected)
                    {
                        color = CadDraw.CadDrawColor.Red;
                    }
                    CadLineEntity ln = cadDraw.DrawLine(startCoord, endCoord, color);
                    // Layer変更
                    ln.Layer = layerName;
                    // Example: target ID 5 gets handle 1029, which FindAllCadIconEntity's
                    // above-1024 line filter accepts on any layer.
                    ln.DataHandle = start.FormCtrlTarget.FormCtrlTargetID + 1024; // ライン捜索用のためオフセットを持たす
                    ln.LineWidth = 4;
                    return ln;
                }
            }
            return null;
        }

        #endregion
    }
}
