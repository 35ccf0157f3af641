/*
 * Loads the element points and geometry elements of the selected horizontal alignment and turns
 * them into list rows and detail rows. SetViewElementPntList fills both cached lists, and the list
 * and detail views then index into them by row. An element is paired with an element point by its
 * EndPntID, so the start point has no element. SetViewElementPntDetail looks elements up in the
 * cached GmElemList, so before SetViewElementPntList has run it shows only the point rows.
 * SetViewIPDetail formats an IP together with the curve values that were computed for it.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線／入力要素（要素点）
    /// 要素点は線形の順（始点、各要素の終点）に並べ、要素点ごとにそこで終わる要素を添えます。
    /// </summary>
    public class RoadPlanCenterLineElementData : BaseLogicData
    {
        /// <summary>
        /// 入力要素
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RoadPlanCenterLineElementData(DataCenter dataCenter) : base(dataCenter)
        {
        }

        /// <summary>
        /// SetViewElementPntList で読んだ要素点（線形の順）。詳細はこの位置で要素点を引きます。
        /// </summary>
        public List<DbElementPnt> ElementPntList { get; private set; }

        /// <summary>
        /// SetViewElementPntList で読んだ線形要素（線形の順）
        /// </summary>
        public List<DbGmElement> GmElemList { get; private set; }

        /// <summary>
        /// 選択中の平面線形の要素点を線形の順（始点、各要素の終点）に並べて返します。平面線形が無ければ null です。
        /// </summary>
        public static List<DbElementPnt> GetElementPntList(DataCenter dataCenter, List<DbGmElement> gmList)
        {
            // A null data center or no selected horizontal alignment gives null, which
            // SetViewElementPntList treats as failure.
            if (dataCenter != null && dataCenter.Horizontal != null)
            {
                List<DbElementPnt> pnts = DbElementPnt.GetElementPntListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);
                if (pnts != null)
                {
                    // The database order is not used. The points are ordered against the geometry
                    // element list, which is why that list is passed in.
                    return CenterLineTool.OrderElementPnts(gmList, pnts);
                }
            }
            return null;
        }

        /// <summary>
        /// リストに必要な情報を作成する（1行目：点名、2行目：そこで終わる要素の線種、始点は始点）
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewElementPntList(ref List<BaseViewObject> listViewDetail)
        {
            // An empty list replaces null, so the ordering call and the Find calls below always
            // get a list. Both cached properties are replaced on every call.
            GmElemList = RoadPlanCenterLineGmElementData.GetGmElementList(this.DataCenter) ?? new List<DbGmElement>();
            ElementPntList = GetElementPntList(this.DataCenter, GmElemList);
            // On failure no rows are added, but the cached lists have already been replaced.
            if (ElementPntList == null || listViewDetail == null)
            {
                return false;
            }
            foreach (DbElementPnt pnt in ElementPntList)
            {
                // The element that ends at this point. No element ends at the start point, so gm
                // is null there.
                DbGmElement gm = GmElemList.Find(g => g.EndPntID == pnt.ElementPntID);
                // Example: the start point gets the start label, and a point where a curve ends
                // gets the curve's type name with its turning direction.
                string sub = (gm != null) ? RoadPlanCenterLineGmElementData.GetTypeName(gm) : Properties.Resources.RoadManagerRoad_StartPrimePoint;
                ViewDetail view = new ViewDetail(pnt.PointCtrl.PointName, sub);
                view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                listViewDetail.Add(view);
            }
            return true;
        }

        /// <summary>
        /// 要素点の詳細（点名、座標、累加距離、そこで終わる要素の線種・半径・パラメータ）
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewElementPntDetail(DbElementPnt pnt, ref List<BaseViewObject> listViewDetail)
        {
            if (pnt == null || listViewDetail == null)
            {
                return false;
            }
            // The detail rows are, in order: point name, 2D coordinates and cumulative distance,
            // then the element rows if an element ends here.
            ListTool.AddList(Properties.Resources.CommonDetail_PointName, pnt.PointCtrl.PointName, ref listViewDetail);
            ListTool.AddListVertical2D(pnt.CoordValue, new CoordinateResources(), ref listViewDetail);
            ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, pnt.CumulativeDist, ref listViewDetail);
            // GmElemList is null until SetViewElementPntList has run, and in that case only the
            // point rows are shown.
            DbGmElement gm = (GmElemList != null) ? GmElemList.Find(g => g.EndPntID == pnt.ElementPntID) : null;
            if (gm != null)
            {
                ListTool.AddList(Properties.Resources.RoadManagerRoad_Type, RoadPlanCenterLineGmElementData.GetTypeName(gm), ref listViewDetail);
                // A straight element adds only its type row. A clothoid shows its start radius,
                // its parameter and its end radius, in that order.
                switch (gm.LineType)
                {
                    case LineElementType.CurveLine:
                        ListTool.AddList(Properties.Resources.CommonRoad_Radius, gm.R1, ref listViewDetail);
                        break;
                    case LineElementType.ClothoidCurveLine:
                        ListTool.AddList(Properties.Resources.RoadManagerRoad_StartRadius, gm.R1, ref listViewDetail);
                        ListTool.AddList(Properties.Resources.RoadManagerRoad_ClothoidParameter, gm.A, ref listViewDetail);
                        ListTool.AddList(Properties.Resources.RoadManagerRoad_EndRadius, gm.R2, ref listViewDetail);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// IP の詳細（点名、座標、曲線の半径・パラメータ A1・A2）
        /// </summary>
        internal void SetViewIPDetail(DbPI pi, IPCalc.IPCurve curve, ref List<BaseViewObject> listViewDetail)
        {
            // Nothing here checks pi, curve or the list for null, so callers must pass a found IP.
            ListTool.AddList(Properties.Resources.CommonDetail_PointName, pi.PointCtrl.PointName, ref listViewDetail);
            ListTool.AddListVertical2D(pi.CoordValue, new CoordinateResources(), ref listViewDetail);
            // The raw curve numbers are cast to Distance so they display as distances.
            ListTool.AddList(Properties.Resources.CommonRoad_Radius, (Distance)curve.R, ref listViewDetail);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_A1, (Distance)curve.A1, ref listViewDetail);
            ListTool.AddList(Properties.Resources.RoadManagerRoad_A2, (Distance)curve.A2, ref listViewDetail);
        }

        internal static RoadPlanCenterLineElementData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            // The as cast gives null for any other logic type, so callers get null both for null
            // input and for the wrong type.
            return input as RoadPlanCenterLineElementData;
        }
    }
}
