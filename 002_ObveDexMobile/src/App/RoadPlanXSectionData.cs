/*
 * Builds the list of design cross sections for the selected road and hands it to the list and
 * detail screens. SetXSectionListAll recomputes XSectionList from the road data. The two
 * SetViewXSectionList methods refresh that list and append one row per section; the second keeps
 * only control sections, filtered by whether a measurement point recorded on the current alignment
 * refers to them. The static GetViewXSection and GetXSection let detail tabs turn a list index
 * back into a cross section, recomputed with the current road data or falling back to the stored
 * one.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断
    /// 選択中の道路の設計横断面（全部と管理断面）を算出して一覧・詳細に渡します。
    /// </summary>
    public class RoadPlanXSectionData : BaseLogicData
    {
        /// <summary>
        /// 横断
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RoadPlanXSectionData(DataCenter dataCenter) : base(dataCenter)
        {
        }

        /// <summary>
        /// 全設計横断面（累加距離の順）。SetXSectionListAll で作ります。
        /// </summary>
        public List<XSectionData> XSectionList { get; private set; }

        /// <summary>
        /// 詳細のタブで表示中の横断面の番号（無いときは -1）
        /// </summary>
        public int Index { get; set; } = -1;

        /// <summary>
        /// 一覧に出した管理断面。SetViewXSectionListFromControl で作ります。
        /// </summary>
        public List<XSectionData> XSectionFromControlList { get; private set; }

        /// <summary>
        /// 全設計横断面を算出し直します。
        /// </summary>
        public void SetXSectionListAll()
        {
            // The result may be null; the methods below treat a null list as failure.
            XSectionList = XSectionControlEx.GetGlobalXSectionDataList(this.DataCenter);
        }

        /// <summary>
        /// 全設計横断面の一覧（横断名と累加距離）
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewXSectionListAll(ref List<BaseViewObject> listViewDetail)
        {
            // Recomputes before building rows so they reflect the current road data; rows are
            // appended to whatever listViewDetail already holds, not replacing it.
            SetXSectionListAll();
            if (XSectionList == null || listViewDetail == null)
            {
                return false;
            }
            foreach (XSectionData data in XSectionList)
            {
                listViewDetail.Add(CreateListItem(data));
            }
            return true;
        }

        /// <summary>
        /// 管理断面の一覧（計測済み・未計測で絞り込み）
        /// </summary>
        /// <param name="unMeasured">未計測の管理断面を出すか</param>
        /// <param name="measured">計測済みの管理断面を出すか</param>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewXSectionListFromControl(bool unMeasured, bool measured, ref List<BaseViewObject> listViewDetail)
        {
            SetXSectionListAll();
            // Reset before the null check, so after a failure this list is empty rather than left
            // over from an earlier call.
            XSectionFromControlList = new List<XSectionData>();
            if (XSectionList == null || listViewDetail == null)
            {
                return false;
            }
            // Read once per call; when no alignment is selected it is empty, and every control
            // section then counts as unmeasured.
            List<int> measuredIDs = GetMeasuredXSectionIDs(this.DataCenter);
            foreach (XSectionData data in XSectionList)
            {
                // Only sections flagged as control sections are listed.
                if (!data.XSection.ControlSect)
                {
                    continue;
                }
                bool isMeasured = measuredIDs.Contains(data.XSection.XSectionID);
                // Both flags true lists every control section and both false lists none; with only
                // unMeasured set, a section is kept only when no measurement point carries its ID.
                if ((isMeasured && measured) || (!isMeasured && unMeasured))
                {
                    // Added in the same order as the rows appended here, so the n-th row appended
                    // by this call matches XSectionFromControlList[n].
                    XSectionFromControlList.Add(data);
                    listViewDetail.Add(CreateListItem(data));
                }
            }
            return true;
        }

        /// <summary>
        /// 一覧の横断面を、今の道路データで算出し直した横断面（算出できないときは一覧のもの）
        /// </summary>
        public static XSection GetXSection(DataCenter dataCenter, XSectionData data)
        {
            if (data == null)
            {
                return null;
            }
            // Filled by CalcXSection at the stored cumulative distance with the current section
            // type, and returned only when the calculation succeeds.
            XSection xSection = new XSection();
            if (dataCenter != null &&
                XSectionControlEx.CalcXSection(dataCenter, data.XSection.CumulativDist, xSection, dataCenter.XSectType) == CalcResultStatus.Success)
            {
                return xSection;
            }
            // Fallback when there is no data center or the calculation does not succeed.
            return data.XSection;
        }

        /// <summary>
        /// 詳細・地図に出す横断面：ユーザー横断を使うときはそれ、それ以外は一覧の index 番目を算出し直したもの
        /// </summary>
        internal static XSection GetViewXSection(DataCenter dataCenter, BaseLogicData data, int index, bool isUserXSection, XSection userXSection)
        {
            // A user-chosen section wins even when it is null, so the list is not consulted at
            // all.
            if (isUserXSection)
            {
                return userXSection;
            }
            RoadPlanXSectionData logic = GetInstance(data);
            if (logic == null)
            {
                return null;
            }
            // Filled lazily when a detail tab is shown before any list was built.
            if (logic.XSectionList == null)
            {
                logic.SetXSectionListAll();
            }
            // When Util.Find gives null, GetXSection returns null, which the tabs treat as
            // failure.
            return GetXSection(dataCenter, Util.Find(logic.XSectionList, index));
        }

        public static RoadPlanXSectionData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            // Null for logic data of any other type.
            return input as RoadPlanXSectionData;
        }

        private static ViewDetail CreateListItem(XSectionData data)
        {
            // The subtitle reads as the cumulative-distance label, a colon, then the formatted
            // distance.
            string sub = string.Format("{0}:{1}", Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(data.XSection.CumulativDist));
            ViewDetail view = new ViewDetail(data.XSection.Name, sub);
            view.SetData(data, data.XSection.Name);
            view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            return view;
        }

        /// <summary>
        /// 選択中の路線で出来形計測の記録がある横断面のID
        /// </summary>
        private static List<int> GetMeasuredXSectionIDs(DataCenter dataCenter)
        {
            List<int> ids = new List<int>();
            if (dataCenter == null || dataCenter.Horizontal == null)
            {
                return ids;
            }
            // All measurement point sets are read, then filtered by alignment below.
            List<DbFormControlMeasurePnts> sets = DbFormControlMeasurePnts.GetMeasurePntsListFromDB(dataCenter.DBConnection);
            if (sets == null)
            {
                return ids;
            }
            foreach (DbFormControlMeasurePnts set in sets)
            {
                // Only sets recorded on the currently selected alignment count.
                if (set.AlignmentID != dataCenter.Horizontal.HorizontalID)
                {
                    continue;
                }
                List<DbFormControlMeasurePnt> pnts = DbFormControlMeasurePnt.GetMeasurePntListFromDB(dataCenter.DBConnection, set.FCMsrPntsID);
                if (pnts == null)
                {
                    continue;
                }
                foreach (DbFormControlMeasurePnt pnt in pnts)
                {
                    // Points without a cross section ID are skipped, and each ID is stored once
                    // however many points refer to it.
                    if (pnt.XSectionID.HasValue && !ids.Contains(pnt.XSectionID.Value))
                    {
                        ids.Add(pnt.XSectionID.Value);
                    }
                }
            }
            return ids;
        }
    }
}
