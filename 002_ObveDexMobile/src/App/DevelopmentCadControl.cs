/*
 * Builds a development drawing in which X is the cumulative distance along the alignment and Y is
 * each composed point's centre-line offset multiplied by a scale rate. SetupData rebuilds both
 * layers. If cross-section data exists, it draws a dashed centre line and joins points with the
 * same code in consecutive sections. Otherwise it draws only the centre line from element and
 * intermediate coordinate points. SetupData stores the rate in the static m_Rate, and DrawXSection
 * later uses that rate to mark one section. DrawDevelopment copies the drawing from another
 * control instead of building it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class DevelopmentCadControl : RoadCadControl
    {
        //母線レイヤー表示・非表示制御用名定義
        private const string Const_DevelopmentName = "DevelopmentName";
        private const string Const_XSectionName = "DevelopmentXSectionName";

        public DevelopmentCadControl()
            : base()
        {
            MenuItemAzimuth = false;
        }

        /// <summary>
        /// 展開図レイヤー
        /// </summary>
        internal CadLayer LayerDevelopment { get; set; }

        /// <summary>
        /// 横断図マーカー用レイヤー
        /// </summary>
        internal CadLayer LayerXSection { get; set; }

        #region Layer_LayerDevelopment
        /// <summary>
        /// 展開図レイヤーを削除する
        /// </summary>
        internal void DeleteLayer_Development()
        {
            // The null check makes repeated calls harmless. Clearing the field afterwards lets
            // CreateLayer_Development build a fresh layer.
            if (LayerDevelopment != null)
            {
                DeleteLayer(LayerDevelopment.Name);
                LayerDevelopment = null;
            }
        }
        /// <summary>
        /// 展開図レイヤーを作成する
        /// </summary>
        internal void CreateLayer_Development()
        {
            // A layer is created only when the field is null, so a second call keeps the existing
            // one. To rebuild, call DeleteLayer_Development first, as SetupData does.
            if (LayerDevelopment == null)
            {
                LayerDevelopment = CreateCadLayer(Const_DevelopmentName, false);
                AddLayer(LayerDevelopment);
            }
        }
        /// <summary>
        /// 表示制御
        /// </summary>
        internal bool VisibleDevelopment
        {
            set
            {
                if (LayerDevelopment != null)
                {
                    // The flag is set on the layer object and then passed to EditLayer. When no
                    // layer exists the value is dropped, so the setter does nothing before the
                    // layer is created.
                    LayerDevelopment.Visible = value;
                    EditLayer(LayerDevelopment);
                }
            }
        }
        #endregion

        #region Layer_XSection
        /// <summary>
        /// マーカー用レイヤー
        /// </summary>
        public void DeleteLayer_XSection()
        {
            // DrawXSection calls this on every redraw, so only the latest marker remains.
            if (LayerXSection != null)
            {
                DeleteLayer(LayerXSection.Name);
                LayerXSection = null;
            }
        }
        /// <summary>
        /// マーカー用レイヤー
        /// </summary>
        internal void CreateLayer_XSection()
        {
            if (LayerXSection == null)
            {
                LayerXSection = CreateCadLayer(Const_XSectionName, false);
                AddLayer(LayerXSection);
            }
        }
        /// <summary>
        /// 表示制御
        /// </summary>
        internal bool VisibleXSection
        {
            set
            {
                if (LayerXSection != null)
                {
                    LayerXSection.Visible = value;
                    EditLayer(LayerXSection);
                }
            }
        }
        #endregion

        /// <summary>
        /// 地図を設定する。
        /// </summary>
        public void SetupData(DataCenter dc)
        {
            // DataCenter must be assigned first, because the list builder, DrawCenterLine and the
            // name lookups all read it.
            this.DataCenter = dc;

            // Both layers are deleted and recreated, so a repeat call starts from empty layers
            // instead of adding to the old drawing.
            DeleteLayer_Development();
            CreateLayer_Development();
            DeleteLayer_XSection();
            CreateLayer_XSection();
            //初期化
            double rate = 1.0d;
            List<XSectionData> xsecEdit = XSectionControlEx.GetGlobalXSectionDataList(dc);

            // With cross-section data, offsets are drawn and the rate is kept in m_Rate. Otherwise
            // only the centre line is drawn, and m_Rate keeps its previous value.
            if (xsecEdit != null && xsecEdit.Count > 0)
            {
                List<DevelopmentData> devDataList = SetupDevelopmentDataList(xsecEdit, out rate);
                m_Rate = rate;
                DrawComposedLine(devDataList, rate);
            }
            else
            {
                DrawComposedLine(SetupCoordinateDataList(), CadControl.BaseColor.Blue);
            }

            VisibleDevelopment = true;

            // both ends margin
            SetExtentMargin(10);

            AdjustPointSize();
        }

        private List<DevelopmentData> SetupDevelopmentDataList(List<XSectionData> xsecEdit, out double rate)
        {
            // The rate defaults to 1, so the out value is set even when no offset is found.
            rate = 1.0d;
            List<DevelopmentData> result = new List<DevelopmentData>();

            // These are sentinel start values. The caller passes at least one section, so the
            // station bounds always get replaced; the offset may stay negative, which the check
            // before the rate handles.
            double maxCumulative = double.MinValue;
            double minCumulative = double.MaxValue;
            double maxCLOffset = double.MinValue;

            foreach (XSectionData xsecdata in xsecEdit)
            {
                //累加のmax,min
                maxCumulative = Math.Max(maxCumulative, xsecdata.XSection.CumulativDist);
                minCumulative = Math.Min(minCumulative, xsecdata.XSection.CumulativDist);
                //CLのmax,min(座標変換のため)
                List<DbComposedPnt> cpList = new List<DbComposedPnt>();
                // Composed points are copied in their existing order into a plain list, which
                // DrawComposedSameCodeLine later searches by CPCode.
                foreach (ComposedPoint cp in xsecdata.XSection.ComposedPoints)
                {
                    cpList.Add(cp.ComposedPnt);
                }
                foreach (DbComposedPnt cp in cpList)
                {
                    // The absolute value is used so offsets on either side of the centre line
                    // count toward the same widest half-width.
                    maxCLOffset = Math.Max(maxCLOffset, Math.Abs(cp.CLOffset));
                }

                DevelopmentData devData = new DevelopmentData(xsecdata, cpList);

                result.Add(devData);
            }
            // A nonzero alignment ID replaces the cross-section station range with the alignment's
            // own span. For example, start 500 and length 250 give 500 to 750, so the centre line
            // covers the whole alignment.
            if (DataCenter.Horizontal.HorizontalID != 0)
            {
                maxCumulative = DataCenter.Horizontal.CumulativeDist + DataCenter.Horizontal.Length;
                minCumulative = DataCenter.Horizontal.CumulativeDist;
            }
            // The half-width of the plan is scaled so that the widest offset spans half the
            // station range. Example: stations 100 to 300 and a widest offset of 10 give a rate of
            // 200 * 0.5 / 10 = 10. With no composed points, or with all of them on the centre
            // line, the rate stays at 1.
            if (maxCLOffset > 0.0d)
            {
                rate = (maxCumulative - minCumulative) * 0.5 / maxCLOffset;
            }
            // The centre line is drawn here, before the caller draws the offset lines on the same
            // layer.
            DrawCenterLine(maxCumulative, minCumulative);

            return result;
        }

        private void DrawCenterLine(double maxCumulative, double minCumulative)
        {
            // This adds 5% of the span at each end. Stations 100 to 300 give a margin of 10, a
            // line from 90 to 310, and a CL label at 310 sized by that margin. A single station
            // gives zero margin.
            double lengthMargin = (maxCumulative - minCumulative) * 0.05;
            Coordinate startCoord = new Coordinate(minCumulative - lengthMargin, 0.0d);
            Coordinate endCoord = new Coordinate(maxCumulative + lengthMargin, 0.0d);
            CadLineEntity cl = new CadLineEntity(startCoord, endCoord);
            cl.LineStyle = CadEntity.LineStyle.DASHED;
            cl.Layer = LayerDevelopment.Name;

            AddEntity(cl);
            //CL表示
            CadTextEntity clname = new CadTextEntity(endCoord, "CL", lengthMargin);
            clname.Layer = LayerDevelopment.Name;
            clname.Anchor = CadTextEntity.AnchorPosition.HCenter_VBottom;
            AddEntity(clname);
            //ポイントを配置
            foreach (DbIntermediatePnt midp in DataCenter.CoordinateControlList.ListMid)
            {
                // Only points inside the unextended station range get a marker, so the margin ends
                // of the line stay empty.
                if (midp.CumulativeDist < minCumulative ||
                    midp.CumulativeDist > maxCumulative)
                {
                    continue;
                }
                // Intermediate points pass their FCode, while element points below pass an empty
                // code.
                DrawPoint(new Coordinate(midp.CumulativeDist, 0.0d), midp.PointCtrl.PointName, -1, LayerDevelopment, midp.PointCtrl.FCode);
            }
            foreach (CoordinateControlList.ElementPnt ep in DataCenter.CoordinateControlList.ListEMDist)
            {
                if (ep.CumulativDist < minCumulative ||
                    ep.CumulativDist > maxCumulative)
                {
                    continue;
                }
                DrawPoint(new Coordinate(ep.CumulativDist, 0.0d), ep.Name, -1, LayerDevelopment, string.Empty);
            }
        }

        /// <summary>
        /// 隣り合う横断の構成点を結ぶ。
        /// </summary>
        private void DrawComposedLine(List<DevelopmentData> dataList, double rate)
        {
            // Sections are paired in list order, each with the next one, so n sections give n-1
            // pairs. A list of one draws nothing, not even a name label.
            DevelopmentData start = null;
            DevelopmentData end = null;
            if (dataList.Count > 0)
            {
                start = dataList[0];
                for (int i = 1; i < dataList.Count; i++)
                {
                    end = dataList[i];
                    DrawComposedSameCodeLine(start, end, rate, CadControl.BaseColor.Blue);
                    start = end;
                }
            }
        }

        /// <summary>
        /// 同じ構成点コードの点同士を線で結ぶ。
        /// </summary>
        private void DrawComposedSameCodeLine(DevelopmentData start, DevelopmentData end, double rate, CadControl.BaseColor color)
        {
            if (start == null || end == null)
            {
                return;
            }
            // Pairing an object with itself would only give zero-length lines, so that case is
            // skipped.
            if (ReferenceEquals(start, end))
            {
                return;
            }
            for (int i = 0; i < start.ComposedPntList.Count; i++)
            {
                DbComposedPnt pt = start.ComposedPntList[i];
                // Only the first end point with the same CPCode is used. A code present in just
                // one of the two sections draws nothing.
                DbComposedPnt endcp = end.ComposedPntList.Find(cp => cp.CPCode == pt.CPCode);
                if (endcp == null)
                {
                    continue;
                }
                // Points on the centre line at both ends would only retrace the dashed CL, so they
                // are skipped.
                if (pt.CLOffset == (Distance)0.0 && endcp.CLOffset == (Distance)0.0)
                {
                    continue;
                }
                // For Muramasa jobs, the line is also left out when the end point's build form has
                // the lowest bit of Attributes set.
                if (DataCenter.JobInfo.JobType == JobType.Muramasa)
                {
                    DbBuildForm buildForm = end.XSecData.BuildForm.Find(bf => bf.BuildFormID == endcp.BuildFormID);
                    if (buildForm != null && (buildForm.Attributes & 1) != 0)
                    {
                        continue;
                    }
                }
                // X is the station and Y is the offset times the rate. For example, an offset of
                // 3.5 at rate 10 is drawn at 35.
                Coordinate stCoord = new Coordinate(start.CumulativeDist, pt.CLOffset * (Distance)rate);
                Coordinate edCoord = new Coordinate(end.CumulativeDist, endcp.CLOffset * (Distance)rate);
                DrawStraightLine(stCoord, edCoord, (int)color, LayerDevelopment);
            }
            // The name label goes on the start section of each pair, at Y = 0.
            Coordinate nameCoord = new Coordinate(start.CumulativeDist, 0.0d);
            string name = XSectionControlEx.GetXsectionName(DataCenter, start.CumulativeDist);
            DrawPoint(nameCoord, name, -1, LayerDevelopment, string.Empty);
        }

        /// <summary>
        /// 座標データから中心線を作成する。
        /// </summary>
        private List<BaseCoordSelectListView.CoordinateAllList> SetupCoordinateDataList()
        {
            List<BaseCoordSelectListView.CoordinateAllList> listAll = new List<BaseCoordSelectListView.CoordinateAllList>();
            listAll.Clear();
            // Element and intermediate points are merged and then sorted by cumulative distance,
            // so the first and last entries bound the centre line.
            AddAllList(listAll, DataCenter.CoordinateControlList.ListEM);
            AddAllList(listAll, DataCenter.CoordinateControlList.ListMid);
            Sort(listAll);
            // Fewer than two points gives null, which the drawing overload treats as nothing to
            // draw.
            if (listAll.Count >= 2)
            {
                double minCumulative = listAll[0].CumulativeDist;
                double maxCumulative = listAll[listAll.Count - 1].CumulativeDist;
                DrawCenterLine(maxCumulative, minCumulative);
                return listAll;
            }
            return null;
        }

        private void AddAllList(List<BaseCoordSelectListView.CoordinateAllList> data, List<DbElementPnt> coordList)
        {
            for (int i = 0; i < coordList.Count; i++)
            {
                DbCoordBase coord = coordList[i];
                AddToListAll(data, coord, 4);
                // AddToListAll leaves the distance as DataEmpty, so it is set here on the item
                // just appended. Element points supply _CumulativeDist.
                data[data.Count - 1].CumulativeDist = coordList[i]._CumulativeDist;
            }
        }

        private void AddAllList(List<BaseCoordSelectListView.CoordinateAllList> data, List<DbIntermediatePnt> coordList)
        {
            for (int i = 0; i < coordList.Count; i++)
            {
                DbCoordBase coord = coordList[i];
                AddToListAll(data, coord, 16);
                // Intermediate points supply CumulativeDist for the item just appended.
                data[data.Count - 1].CumulativeDist = coordList[i].CumulativeDist;
            }
        }

        private void AddToListAll(List<BaseCoordSelectListView.CoordinateAllList> data, DbCoordBase coord, int pointTypeT)
        {
            BaseCoordSelectListView.CoordinateAllList item = new BaseCoordSelectListView.CoordinateAllList();
            item.CoordBase = coord;
            item.PointType = coord.PointType;
            item.PointTypeT = pointTypeT;
            item.CumulativeDist = Distance.DataEmpty;
            item.DataSource = coord.DataSource;
            data.Add(item);
        }

        private void Sort(List<BaseCoordSelectListView.CoordinateAllList> data)
        {
            data.Sort((x, y) => CompareDistance(x.CumulativeDist, y.CumulativeDist));
        }

        private int CompareDistance(Distance a, Distance b)
        {
            // Equality is tested with Distance's own operator before the values are compared as
            // doubles.
            if (a == b)
            {
                return 0;
            }
            if ((double)a > (double)b)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// 座標リストの点を順に線で結ぶ。
        /// </summary>
        private void DrawComposedLine(List<BaseCoordSelectListView.CoordinateAllList> listData, CadControl.BaseColor color)
        {
            if (listData == null)
            {
                return;
            }
            if (listData.Count < 2)
            {
                return;
            }
            // If the first and last sorted stations are equal, there is no length to draw.
            if (listData[0].CumulativeDist == listData[listData.Count - 1].CumulativeDist)
            {
                return;
            }
            // Each point is joined to the next along Y = 0, and the last point only ends the
            // previous segment.
            for (int i = 0; i < listData.Count; i++)
            {
                Coordinate stCoord = new Coordinate(listData[i].CumulativeDist, 0.0d);
                if (i + 1 < listData.Count)
                {
                    Coordinate edCoord = new Coordinate(listData[i + 1].CumulativeDist, 0.0d);
                    DrawStraightLine(stCoord, edCoord, (int)color, LayerDevelopment);
                }
            }
            // Only the first station gets a name label.
            Coordinate nameCoord = new Coordinate(listData[0].CumulativeDist, 0.0d);
            string name = XSectionControlEx.GetXsectionName(DataCenter, listData[0].CumulativeDist);
            DrawPoint(nameCoord, name, -1, LayerDevelopment, string.Empty);
        }

        /// <summary>
        /// 展開図を描画する。
        /// </summary>
        public void DrawDevelopment(DataCenter instance)
        {
            // This copies entities and layers from the DevelopmentCadControl held by the given
            // DataCenter, then shows the copied development layer.
            SetInstance(instance, instance.DevelopmentCadControl);
            VisibleDevelopment = true;
        }

        private void SetInstance(DataCenter instance, DevelopmentCadControl input)
        {
            this.DataCenter = instance;
            // Layers are copied only when the source has them; otherwise this control's own layer
            // fields stay as they were.
            Duplicate(input);
            if (input.LayerDevelopment != null)
            {
                LayerDevelopment = CopyLayer(input.LayerDevelopment);
            }
            if (input.LayerXSection != null)
            {
                LayerXSection = CopyLayer(input.LayerXSection);
            }
        }

        /// <summary>
        /// 横断位置のマーカーを描画する。
        /// </summary>
        public void DrawXSection(XSection xSection)
        {
            // The marker layer is rebuilt on each call, so only the given section is marked. A
            // null section, or one without composed points or build forms, leaves the layer empty.
            DeleteLayer_XSection();
            CreateLayer_XSection();
            if (xSection != null && xSection.ComposedPoints != null && xSection.BuildForm != null)
            {
                for (int i = 0; i < xSection.BuildForm.Count; i++)
                {
                    int buildFormID = xSection.BuildForm[i].BuildFormID;
                    // Composed points are grouped per build form. A build form ID of 0 gives null
                    // and is skipped.
                    List<ComposedPoint> cpList = FindComposedPoints(xSection.ComposedPoints, buildFormID);
                    if (cpList != null)
                    {
                        Coordinate st = default(Coordinate);
                        Coordinate ed = default(Coordinate);
                        // Each build form gets a vertical segment of width 4 at the section's
                        // station. The layer is made visible only once a segment has been drawn.
                        if (CalcXSectionMapPosition(xSection.CumulativDist, cpList, ref st, ref ed))
                        {
                            DrawStraightLine(st, ed, 1, LayerXSection).LineWidth = 4;
                            VisibleXSection = true;
                        }
                    }
                }
            }
        }

        private static List<ComposedPoint> FindComposedPoints(List<ComposedPoint> composedPoints, int buildFormID)
        {
            if (composedPoints != null && buildFormID != 0)
            {
                // FindAll returns an empty list when nothing matches, and CalcXSectionMapPosition
                // then rejects it.
                return composedPoints.FindAll(cp => cp.BuildFormID == buildFormID);
            }
            return null;
        }

        private static bool CalcXSectionMapPosition(Distance cumulativDist, List<ComposedPoint> composedPoints, ref Coordinate st, ref Coordinate ed)
        {
            // This needs at least two points and a set station. The Y ends are the CLLength of the
            // first and last point in list order times m_Rate; for example, -4 and 6 at rate 10
            // give a segment from -40 to 60.
            if (composedPoints != null && composedPoints.Count >= 2 && cumulativDist != Distance.DataEmpty)
            {
                Distance stLength = composedPoints[0].CLLength;
                Distance edLength = composedPoints[composedPoints.Count - 1].CLLength;
                st = new Coordinate(cumulativDist, stLength * (Distance)m_Rate);
                ed = new Coordinate(cumulativDist, edLength * (Distance)m_Rate);
                return true;
            }
            return false;
        }

        //レート
        private static double m_Rate = 1.0d;

        /// <summary>
        /// Pairs one cross-section with the composed points copied from it.
        /// </summary>
        internal class DevelopmentData
        {
            public DevelopmentData(XSectionData xsecform, List<DbComposedPnt> composedList)
            {
                XSecData = xsecform;
                ComposedPntList = composedList;
            }
            public XSectionData XSecData { get; set; }
            public List<DbComposedPnt> ComposedPntList { get; set; }
            public Distance CumulativeDist
            {
                get
                {
                    // Returns DataEmpty when no cross-section is attached, instead of throwing.
                    if (XSecData == null ||
                        XSecData.XSection == null)
                    {
                        return Distance.DataEmpty;
                    }
                    return XSecData.XSection.CumulativDist;
                }
            }
        }
    }
}
