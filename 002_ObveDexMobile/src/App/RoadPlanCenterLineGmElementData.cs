/*
 * Loads the geometry elements of the selected horizontal alignment and formats them as list rows
 * and detail rows. SetViewElementList caches the elements in alignment order, and the detail and
 * map screens find an element by its position in that cache. Start and end point names are found
 * by element point ID in the ordered element point list. A missing list or ID gives an empty name.
 * GetTypeName is shared with the element point data, so both screens label element types the same
 * way.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線／線形要素（計算書）
    /// </summary>
    public class RoadPlanCenterLineGmElementData : BaseLogicData
    {
        /// <summary>
        /// 線形要素
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RoadPlanCenterLineGmElementData(DataCenter dataCenter) : base(dataCenter)
        {
        }

        /// <summary>
        /// SetViewElementList で読んだ線形要素（線形の順）。詳細・地図はこの位置で要素を引きます。
        /// </summary>
        public List<DbGmElement> GmElemList { get; private set; }

        /// <summary>
        /// 選択中の平面線形の線形要素（線形の順）。平面線形が無ければ null です。
        /// </summary>
        public static List<DbGmElement> GetGmElementList(DataCenter dataCenter)
        {
            // This gives null when there is no data center or no selected horizontal alignment.
            // SetViewElementList then reports failure, and the element point loader falls back to
            // an empty list.
            if (dataCenter != null && dataCenter.Horizontal != null)
            {
                return DbGmElement.GetGmElementListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);
            }
            return null;
        }

        /// <summary>
        /// リストに必要な情報を作成する（1行目：要素名と線種、2行目：始点～終点の点名）
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewElementList(ref List<BaseViewObject> listViewDetail)
        {
            // The cache is replaced on every call, and the list rows keep its order, so a row
            // index is a position in GmElemList.
            GmElemList = GetGmElementList(this.DataCenter);
            if (GmElemList == null || listViewDetail == null)
            {
                return false;
            }
            // The element points are loaded once for all rows. If they are null, GetPointName
            // returns empty names.
            List<DbElementPnt> pnts = RoadPlanCenterLineElementData.GetElementPntList(this.DataCenter, GmElemList);
            foreach (DbGmElement elem in GmElemList)
            {
                // Example: an element named E3 that is a curve shows "E3:" followed by the curve
                // type name. A start point named P1 and an end point named P2 give the second line
                // "P1 - P2".
                string main = string.Format("{0}:{1}", elem.ElementName, GetTypeName(elem));
                string sub = string.Format("{0} - {1}", GetPointName(pnts, elem.StartPntID), GetPointName(pnts, elem.EndPntID));
                ViewDetail view = new ViewDetail(main, sub);
                view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                listViewDetail.Add(view);
            }
            return true;
        }

        /// <summary>
        /// 要素の詳細（要素名、線種、始終点、累加距離、長さ、半径、パラメータ、接線方向角）
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewElementDetail(DbGmElement elem, ref List<BaseViewObject> listViewDetail)
        {
            if (elem == null || listViewDetail == null)
            {
                return false;
            }
            // The element points are reloaded on each call and ordered against the cached
            // GmElemList from the last SetViewElementList.
            List<DbElementPnt> pnts = RoadPlanCenterLineElementData.GetElementPntList(this.DataCenter, GmElemList);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_ElementName, elem.ElementName, ref listViewDetail);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_Type, GetTypeName(elem), ref listViewDetail);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_StartPointName, GetPointName(pnts, elem.StartPntID), ref listViewDetail);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_EndPointName, GetPointName(pnts, elem.EndPntID), ref listViewDetail);
            ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, elem.CumulativeDist, ref listViewDetail);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_SegmentLength, elem.Length, ref listViewDetail);
            // A straight element adds no radius or parameter rows. A clothoid lists its start
            // radius, its end radius and then its parameter.
            switch (elem.LineType)
            {
                case LineElementType.CurveLine:
                    ListTool.AddList(Properties.Resources.CommonRoad_Radius, elem.R1, ref listViewDetail);
                    break;
                case LineElementType.ClothoidCurveLine:
                    ListTool.AddList(Properties.Resources.RoadManagerRoad_StartRadius, elem.R1, ref listViewDetail);
                    ListTool.AddList(Properties.Resources.RoadManagerRoad_EndRadius, elem.R2, ref listViewDetail);
                    ListTool.AddList(Properties.Resources.RoadManagerRoad_ClothoidParameter, elem.A, ref listViewDetail);
                    break;
            }
            // The tangent angle is added for every line type, after any type-specific rows.
            ListTool.AddList(Properties.Resources.RoadManagerRoad_TangentAngle, elem.TangentAngle, ref listViewDetail);
            return true;
        }

        /// <summary>
        /// 線種の表示名（曲線は回る向きも）
        /// </summary>
        internal static string GetTypeName(DbGmElement elem)
        {
            // Any direction other than CCW is labelled clockwise. The label is computed for every
            // element but used only for curves and clothoids.
            string direction = (elem.Direction == DirectionType.CCW) ? Properties.Resources.RoadManagerRoad_Counterclockwise
                                                                      : Properties.Resources.RoadManagerRoad_Clockwise;
            switch (elem.LineType)
            {
                case LineElementType.CurveLine:
                    return ViewLineElementType.GetString(Properties.Resources.RoadManagerRoad_Curve, direction);
                case LineElementType.ClothoidCurveLine:
                    return ViewLineElementType.GetString(Properties.Resources.RoadManagerRoad_Clothoid, direction);
                // Every line type other than a curve or a clothoid gets the plain line label, with
                // no direction.
                default:
                    return Properties.Resources.RoadManagerRoad_Line;
            }
        }

        private static string GetPointName(List<DbElementPnt> pnts, int elementPntID)
        {
            // A null list or an ID that is not found both give an empty name, so a list row can
            // show " - " with one or both sides blank.
            DbElementPnt pnt = (pnts != null) ? pnts.Find(p => p.ElementPntID == elementPntID) : null;
            return (pnt != null) ? pnt.PointCtrl.PointName : string.Empty;
        }

        internal static RoadPlanCenterLineGmElementData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            // The as cast gives null when the logic object is of another type.
            return input as RoadPlanCenterLineGmElementData;
        }
    }
}
