/*
 * Loads the PVI points of the current vertical from the database, sorts them by cumulative
 * distance and turns them into list rows and per-point detail rows. SetViewVerticalList must run
 * first, because it caches the sorted points in PVIList and SetViewVerticalDetail finds each
 * point's neighbours in that cached list. Building rows also writes back into the cached point
 * objects: a NaN curve length becomes 0, a missing radius is filled in, and a straight section
 * loses its curve values.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    // 縦断データにアクセスするビジネスロジック
    public class RoadPlanVerticalData : BaseLogicData
    {
        public RoadPlanVerticalData(DataCenter dataCenter) : base(dataCenter)
        {
        }

        /// <summary>
        /// Sorted points from the last successful SetViewVerticalList. It is left unchanged when
        /// reading fails, and SetViewVerticalDetail and the detail view use it by index.
        /// </summary>
        public List<DbPVIPnt> PVIList { get; set; }

        // 縦断情報　一覧を設定
        public bool SetViewVerticalList(ref List<BaseViewObject> listViewDetail)
        {
            List<DbPVIPnt> pviList = null;
            // When reading fails, nothing is cached and the caller's list is returned untouched.
            if (ReadDbPVIPnt(DataCenter, ref pviList))
            {
                PVIList = pviList;
                return SetDataListViewMain(DataCenter, pviList, ref listViewDetail);
            }
            return false;
        }

        private static bool ReadDbPVIPnt(DataCenter dataCenter, ref List<DbPVIPnt> pviList)
        {
            // With no DataCenter or a VerticalID of 0, no query runs and false is returned.
            if (dataCenter != null && (dataCenter.Vertical.VerticalID != 0))
            {
                pviList = DbPVIPnt.GetPVIPntListFromDB(dataCenter.DBConnection, dataCenter.Vertical.VerticalID);
                // The sort below works in place on this same list object, so DataCenter.PVIPntList
                // also ends up in cumulative-distance order.
                dataCenter.PVIPntList = pviList; // 取得したリストを保管
                // Success requires Util.Find to return an item for index 0. Otherwise the list is
                // still stored on DataCenter, but false is returned.
                if (Util.Find(pviList, 0) != null)
                {
                    pviList.Sort(DbPVIPnt.CompareByCumulativeDist);
                    return true;
                }
            }
            return false;
        }

        private static bool SetDataListViewMain(DataCenter dataCenter, List<DbPVIPnt> pviList, ref List<BaseViewObject> listViewDetail)
        {
            if (dataCenter != null && (listViewDetail != null))
            {
                // Rows are rebuilt from scratch. A point whose name is empty adds no row, yet the
                // method still returns true.
                listViewDetail.Clear();
                foreach (var pvi in pviList)
                {
                    string name = string.Empty;
                    if (GetPVIPntName(dataCenter, pvi, ref name))
                    {
                        AddListMain(name, pvi, ref listViewDetail);
                    }
                }
                return true;
            }
            return false;
        }

        private static bool GetPVIPntName(DataCenter dataCenter, DbPVIPnt pvi, ref string name)
        {
            if (dataCenter != null && pvi != null)
            {
                // The name comes first from the element point matched by cumulative distance in
                // ListEMDist. The fallback builds a station-number name from the horizontal
                // alignment and breaks.
                var elementPnt = XSectionControl.FindXSectionName(pvi.CumulativeDist, dataCenter.CoordinateControlList.ListEMDist);
                if (elementPnt != null)
                {
                    name = elementPnt.Name;
                }
                else
                {
                    // 入力画面でのデータ取り込みはシード座標の設定時点で仮で取り込んでいるため、
                    // 要素選択に一致しない座標が存在する可能性があるため、ナンバーポイントから求める。
                    var noPoint = new NumberPoint(dataCenter.Horizontal, dataCenter.BrakeList);
                    noPoint.CalcStationNo(pvi.CumulativeDist);
                    name = RoadPointName.ToString(noPoint.StationNO, noPoint.AddDist, dataCenter.Horizontal.IntervalMain, dataCenter.PointPrefixInfo.PrefixNO, dataCenter.PointDspStyle);
                }
                return true;
            }
            return false;
        }

        private static bool AddListMain(string name, DbPVIPnt pvi, ref List<BaseViewObject> listViewDetail)
        {
            if (!string.IsNullOrEmpty(name) && (pvi != null) && (listViewDetail != null))
            {
                var view = new ViewDetail();
                view.SetData(pvi, name);
                view.ViewControlType = ViewControlType.ListView;
                view.TextMain = name; // 名称
                view.TextSub = string.Format("{0}:{1}  {2}:{3}", Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(pvi.CumulativeDist),
                                                                 Properties.Resources.CommonDetail_Elevation, AppResources.ToString(pvi.PH));
                view.SetData(pvi, string.Empty);
                // A NaN curve length is overwritten with 0 on the point object itself, so from
                // here on it is treated as a straight section.
                if (pvi.VCL.HasValue && double.IsNaN(pvi.VCL.Double)) pvi.VCL = 0;
                // For example, a VCL of 60 picks the curve icon, while a VCL of 0 or an empty VCL
                // picks the line icon.
                var isCurve = IsCurveOrLine(pvi.VCL);
                view.Image = isCurve ? AppResources.GetImage(DrawableType.Curve) : AppResources.GetImage(DrawableType.Line);
                view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);

                // リストに追加
                listViewDetail.Add(view);
                return true;
            }
            return false;
        }

        public bool SetViewVerticalDetail(DbPVIPnt item, ref List<BaseViewObject> listViewDetail)
        {
            // Needs PVIList from SetViewVerticalList. If PVIList is null, the slope step fails and
            // no rows are added, but true is still returned.
            if (item != null && (listViewDetail != null))
            {
                listViewDetail.Clear();
                SetViewVerticalDetailMain(DataCenter, item, PVIList, ref listViewDetail);
                return true;
            }
            return false;
        }

        private static bool SetViewVerticalDetailMain(DataCenter dataCenter, DbPVIPnt pvi, List<DbPVIPnt> pviList, ref List<BaseViewObject> listViewDetail)
        {
            Distance frontSlope = Distance.DataEmpty;
            Distance iab = Distance.DataEmpty;
            Distance rearSlope = Distance.DataEmpty;
            Distance ibc = Distance.DataEmpty;
            if (CalcSlope(pvi, pviList, ref frontSlope, ref iab, ref rearSlope, ref ibc))
            {
                var noPoint = new NumberPoint(dataCenter.Horizontal, dataCenter.BrakeList);
                noPoint.CalcStationNo(pvi.CumulativeDist);
                var name = RoadPointName.ToString(noPoint.StationNO, noPoint.AddDist, dataCenter.Horizontal.IntervalMain, dataCenter.PointPrefixInfo.PrefixNO, dataCenter.PointDspStyle);
                return AddDetailMain(pvi, noPoint, frontSlope, iab, rearSlope, ibc, ref listViewDetail);
            }
            return false;
        }

        private static bool CalcSlope(DbPVIPnt pvi, List<DbPVIPnt> pviList, ref Distance frontSlope, ref Distance iab, ref Distance rearSlope, ref Distance ibc)
        {
            if (pvi != null && (pviList != null))
            {
                // Neighbours are found by PVIPntID in the sorted list, so grades are measured
                // against the adjacent points by cumulative distance.
                int index = pviList.FindIndex((DbPVIPnt input) => { return input.PVIPntID == pvi.PVIPntID; });
                // The first point has no previous neighbour, so iab and the front slope stay
                // DataEmpty. The last point likewise keeps ibc and the rear slope empty.
                if (index > 0)
                {
                    var pvi1 = Util.Find(pviList, index - 1);
                    if (pvi1 != null)
                    {
                        // Grade is rise over run. For example, a previous PH of 10.0 at 100 and
                        // this PH of 12.0 at 140 give iab 0.05, which CalcSlopeRate turns into 5
                        // percent.
                        iab = (pvi.PH - pvi1.PH) / (pvi.CumulativeDist - pvi1.CumulativeDist);

                        CalcSlopeRate(iab, ref frontSlope);
                    }
                }
                if (index < (pviList.Count - 1))
                {
                    var pvi1 = Util.Find(pviList, index + 1);
                    if (pvi1 != null)
                    {

                        ibc = (pvi1.PH - pvi.PH) / (pvi1.CumulativeDist - pvi.CumulativeDist);
                        CalcSlopeRate(ibc, ref rearSlope);
                    }
                }
                return true;
            }
            return false;
        }

        private static void CalcSlopeRate(Distance input, ref Distance slopeRate)
        {
            // Converts the ratio to percent. A NaN result is replaced by DataEmpty.
            slopeRate = input * 100;
            if (double.IsNaN(slopeRate.Double))
            {
                slopeRate = Distance.DataEmpty;
            }
        }

        // 縦断情報一覧を設定(詳細)
        private static bool AddDetailMain(DbPVIPnt pvi, NumberPoint noPoint, 
                                          Distance frontSlope, Distance iab, Distance rearSlope, Distance ibc, ref List<BaseViewObject> listViewDetail)
        {
            if (pvi != null && (listViewDetail != null))
            {
                // Rows are appended in a fixed order: station number, added distance, cumulative
                // distance, elevation, type, curve length, radius, front slope and rear slope.
                ListTool.AddList(Properties.Resources.RoadPlanVertical_StationNo, "" + noPoint.StationNO, ref listViewDetail);
                ListTool.AddList(Properties.Resources.RoadPlanVertical_AddDist, AppResources.ToString(noPoint.AddDist), ref listViewDetail);
                ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(pvi.CumulativeDist), ref listViewDetail);
                ListTool.AddList(Properties.Resources.RoadPlanVertical_Elevation, AppResources.ToString(pvi.PH), ref listViewDetail);
                if (pvi.VCL.HasValue && double.IsNaN(pvi.VCL.Double)) pvi.VCL = 0;
                var isCurve = IsCurveOrLine(pvi.VCL);
                ListTool.AddList(Properties.Resources.RoadManagerVertical_Type, isCurve ? Properties.Resources.RoadManagerRoad_Curve : Properties.Resources.RoadManagerRoad_Line, ref listViewDetail);
                ListTool.AddList(Properties.Resources.RoadPlanVertical_CurveLength, AppResources.ToString(pvi.VCL), ref listViewDetail);
                if (isCurve)
                {
                    // A missing radius is derived as |VCL / (ibc - iab)|, but only when both raw
                    // grades are usable and differ. For example, VCL 60 with iab 0.02 and ibc
                    // -0.03 gives 60 / 0.05 = 1200, which is stored on the cached point.
                    if (!pvi.VCR.HasValue && ibc.HasValue && iab.HasValue && !double.IsNaN(ibc.Double) && !double.IsNaN(iab.Double) && ibc - iab != 0)
                    {
                        pvi.VCR = Math.Abs((double)(pvi.VCL / (ibc - iab)));
                    }
                }
                else
                {
                    // 直線の時は曲線の値を消す。
                    pvi.VCL = pvi.VCR = Distance.DataEmpty;
                }
                ListTool.AddList(Properties.Resources.RoadPlanVertical_Radius, AppResources.ToString(pvi.VCR), ref listViewDetail);
                // The slope rows show percent values, whereas the radius above uses the raw
                // ratios.
                ListTool.AddList(Properties.Resources.RoadPlanVertical_FrontSlope, AppResources.ToString_rVp(frontSlope), ref listViewDetail);
                ListTool.AddList(Properties.Resources.RoadPlanVertical_RearSlope, AppResources.ToString_rVp(rearSlope), ref listViewDetail);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for a null input or for one that is not a RoadPlanVerticalData.
        /// </summary>
        internal static RoadPlanVerticalData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }

            return input as RoadPlanVerticalData;
        }

        /// <summary>
        /// Curve means the VCL has a value and is nonzero.
        /// </summary>
        private static bool IsCurveOrLine(Distance vcl)
        {
            return vcl.HasValue && (vcl != 0);
        }
    }
}
