/*
 * Builds the prime point list for the center line. It takes the element and intermediate points
 * from IntermediatePnt.CreateElemMidList, drops those with bit 0x02 set and gives each remaining
 * point a tangent angle from RoadCalculator. It can then merge in input intermediate points from
 * ListMid whose cumulative distance is not already present. addElm and addMid choose which of the
 * two sets appear, and the merged list is sorted by cumulative distance. SetViewPrimeList stores
 * the result in PrimeList and turns it into rows showing coordinate and cumulative distance, and
 * SetViewPrimeDetailMain, which plus points also use, builds the rows for one point.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>中線プライム点データ。</summary>
    public class RoadPlanCenterLinePrimeData : BaseLogicData
    {
        #region Create

        /// <summary>コンストラクタ。</summary>
        /// <param name="dataCenter">データセンタ。</param>
        public RoadPlanCenterLinePrimeData(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        #endregion

        /// <summary>読込表示用点リスト。</summary>
        public List<DbIntermediatePnt> PrimeList { get; private set; }

        #region ElmPnt & MidPnt → View

        /// <summary>
        /// 読込数値表示点リストを表示用リスト(IDOrPrjcCode, CoordValue.V3D のみ表示)にセットする。
        /// </summary>
        /// <param name="listViewDetail">登録する BaseViewObject リスト</param>
        public bool SetViewPrimeList(bool addElm, bool addMid, ref List<BaseViewObject> listViewDetail)
        {
            // PrimeList is overwritten on each call and becomes null when data is missing; the
            // detail view indexes into it, so this must run before any detail lookup.
            PrimeList = GetPrimeList(DataCenter, addElm, addMid);
            return SetViewPrimeListMain(PrimeList, ref listViewDetail);
        }

        /// <summary>
        /// 表示用リストを取得する。
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        private static List<DbIntermediatePnt> GetPrimeList(DataCenter dataCenter, bool addElm, bool addMid)
        {
            // A null DataCenter or a null element list gives null, not an empty list.
            if (dataCenter != null)
            {
                // The element list is computed even when addElm is false, because it is still
                // needed to filter the input intermediate points below.
                List<DbIntermediatePnt> elemMidList = GetElemMidList(dataCenter);
                if (elemMidList != null)
                {
                    // With both flags false the result is an empty list rather than null.
                    List<DbIntermediatePnt> list = new List<DbIntermediatePnt>();
                    if (addElm)
                    {
                        list.AddRange(elemMidList);
                    }

                    #region 山寄り詳細線形は再計算機能において不要となった為適用

                    if (addMid)
                    { 
                        if (dataCenter.CoordinateControlList != null && dataCenter.CoordinateControlList.ListMid != null)
                        {
                            // プライム点リストにない入力中間点を追加する。
                            foreach (var inpt in dataCenter.CoordinateControlList.ListMid)
                            {
                                // An input point is added only when no element point shares its
                                // rounded cumulative distance. For example, with element points at
                                // 0, 100 and 200 and inputs at 100 and 150, only 150 is added.
                                // Input points are not filtered by bit 0x02 here, and two inputs
                                // at the same distance are both added.
                                if (elemMidList.Find((elem) => { return RoundCalc.Compare(inpt.CumulativeDist, elem.CumulativeDist) == 0; }) == null)
                                {
                                    list.Add(inpt);
                                }
                            }
                        }
                    }
                    #endregion
                    // Sorting after the merge interleaves both sets by cumulative distance,
                    // whichever flags were set.
                    list.Sort(DbIntermediatePnt.CompareByCumulativeDist);
                    return list;
                }
            }

            return null;
        }

        /// <summary>
        /// 要素点+中間点(詳細線形補間点、山線通過点＋法線通過点を除く)を取得。
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns></returns>
        private static List<DbIntermediatePnt> GetElemMidList(DataCenter dataCenter)
        {
            // Returns null when DataCenter is null or when CreateElemMidList yields null.
            if (dataCenter != null)
            {
                List<DbIntermediatePnt> list = IntermediatePnt.CreateElemMidList(dataCenter);
                if (list != null)
                {
                    // 山線通過点＋法線通過点を除く。
                    list.RemoveAll((DbIntermediatePnt mid) => { return (mid.Attributes & 0x02) != 0; });//複数点IP用追加条件（詳細線形補間点）

                    // 要素点通過点・中間点に対して接線角を求める。
                    foreach (var elem in list)
                    {
                        // The tangent is evaluated at each point's cumulative distance with a zero
                        // offset, using the element list, the geometry list and the PVI point list
                        // from DataCenter, and the result is written back into the point objects
                        // themselves.
                        RoadPositionInfo info = RoadCalculator.CalcCoordinate(elem.CumulativeDist, (Common.Distance)0.0,
                                                                              dataCenter.CoordinateControlList.ListEM, dataCenter.CoordinateControlList.ListGM,
                                                                              dataCenter.PVIPntList, true, false);
                        if (info != null)
                        {
                            // When the calculation returns null the point keeps its previous
                            // TangentAngle, and the detail view shows DataEmpty if that value is
                            // NaN.
                            elem.TangentAngle = info.TangentLineAngle.Normalization();
                        }
                    }

                    return list;
                }
            }

            return null;
        }

        /// <summary>
        /// 表示用リスト(IDOrPrjCode, CoordValue.V3D のみ表示)にセットする。
        /// </summary>
        /// <param name="list">要素点＋中間点</param>
        /// <param name="listViewDetail">登録する BaseViewObject リスト</param>
        private static bool SetViewPrimeListMain(List<DbIntermediatePnt> list, ref List<BaseViewObject> listViewDetail)
        {
            if (list != null && listViewDetail != null)
            {
                listViewDetail.Clear();

                // One CoordinateResources instance formats the coordinates of all rows in this
                // list.
                CoordinateResources coordResources = new CoordinateResources();
                foreach (DbIntermediatePnt item in list)
                {
                    string coord = ListTool.GetStringCoordinate(item.CoordValue, coordResources);
                    string CumulativeDist = string.Format("{0}:{1}", Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(item.CumulativeDist));
                    // The sub text has two lines: the formatted coordinate, then the cumulative
                    // label and its value.
                    string subText = string.Format("{0}\r\n{1}", coord, CumulativeDist);

                    listViewDetail.Add(new ViewPrimList(item, subText));
                }

                return true;
            }

            return false;
        }

        #endregion

        #region ElmPnt & MidPnt → View(Detail)

        /// <summary>
        /// 要素点＋中間点の各パラメータを表示用リスト(Detail)にセットする。
        /// </summary>
        /// <param name="item">要素点＋中間点</param>
        /// <param name="listViewDetail">登録する BaseViewObject リスト</param>
        public bool SetViewPrimeDetail(DbIntermediatePnt item, ref List<BaseViewObject> listViewDetail)
        {
            return SetViewPrimeDetailMain(item, ref listViewDetail);
        }

        /// <summary>
        /// Internal so the plus point data can reuse the same detail layout; when item or the list
        /// is null it returns false and adds nothing.
        /// </summary>
        internal static bool SetViewPrimeDetailMain(DbIntermediatePnt item, ref List<BaseViewObject> listViewDetail)
        {
            if (item != null && listViewDetail != null)
            {
                listViewDetail.Clear();

                // Rows appear in this order: point name, the 3D coordinate rows, tangent angle,
                // cumulative distance, note.
                listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDetail_PointName, item.PointCtrl.PointName));

                CoordinateResources coordResources = new CoordinateResources();
                ListTool.AddListVertical3D(item.CoordValue, coordResources, ref listViewDetail);

                Angle tangentAngle = item.TangentAngle.Normalization();
                // A NaN tangent angle is shown as Angle.DataEmpty instead of the normalized value;
                // any other angle is shown normalized and formatted with the argument 1.
                tangentAngle = double.IsNaN((double)item.TangentAngle) ? Angle.DataEmpty : tangentAngle;
                ListTool.AddList(Properties.Resources.RoadManagerRoad_TangentAngle, AppResources.ToString(tangentAngle, 1), ref listViewDetail);

                // A NaN cumulative distance likewise becomes Distance.DataEmpty.
                Distance dist = double.IsNaN((double)item.CumulativeDist) ? Distance.DataEmpty : item.CumulativeDist;
                ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, dist, ref listViewDetail);

                ListTool.AddList(Properties.Resources.CommonDetail_Note, item.Note, ref listViewDetail);

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Null for null input or for logic data of another type.
        /// </summary>
        internal static RoadPlanCenterLinePrimeData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            else
            {
                return input as RoadPlanCenterLinePrimeData;
            }
        }
    }
}
