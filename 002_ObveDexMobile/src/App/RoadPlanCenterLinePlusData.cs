/*
 * Collects the intermediate points whose Attributes have bit 0x02 set, sorts them by cumulative
 * distance and turns them into list rows that show only that distance. SetViewPlusList stores the
 * collected points in PlusList before it builds the rows. The detail view later picks a point out
 * of PlusList by row index, so the list has to be loaded before any detail lookup can succeed. The
 * detail rows for one point come from the shared routine in RoadPlanCenterLinePrimeData, so plus
 * points and prime points show the same fields.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>中線プラス点データ。</summary>
    public class RoadPlanCenterLinePlusData : BaseLogicData
    {
        #region Create

        /// <summary>コンストラクタ。</summary>
        /// <param name="dataCenter">データセンタ。</param>
        public RoadPlanCenterLinePlusData(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        #endregion

        /// <summary>読込プラス点リスト。</summary>
        public List<DbIntermediatePnt> PlusList { get; private set; }

        #region MidElm → View

        /// <summary>
        /// 山線通過点＋法線通過点を表示用リスト(CumulativeDist のみ表示)にセットする。
        /// </summary>
        /// <param name="listViewDetail">登録する BaseViewObject リスト</param>
        /// <returns>bool true:セット成功, false:セット失敗(生成エラー)</returns>
        public bool SetViewPlusList(ref List<BaseViewObject> listViewDetail)
        {
            // PlusList is replaced on every call, with null when nothing matches, so it always
            // matches the rows built next.
            PlusList = GetPlusList(DataCenter);
            return SetViewPlusListMain(PlusList, ref listViewDetail);
        }

        /// <summary>
        /// 山線通過点＋法線通過点を取得する。
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        private static List<DbIntermediatePnt> GetPlusList(DataCenter dataCenter)
        {
            // A missing link anywhere in DataCenter, CoordinateControlList or ListMid yields null
            // rather than an empty list.
            if (dataCenter != null && dataCenter.CoordinateControlList != null && dataCenter.CoordinateControlList.ListMid != null)
            {
                // The list is created only when the first point matches, so the result stays null,
                // not empty, when no point has the bit.
                List<DbIntermediatePnt> list = null;
                foreach (var mid in dataCenter.CoordinateControlList.ListMid)
                {
                    // This is a bit test on the attribute mask: 0x03 passes and 0x01 does not.
                    if ((mid.Attributes & 0x02) != 0)
                    {
                        if (list == null)
                        {
                            list = new List<DbIntermediatePnt>();
                        }

                        list.Add(mid);
                    }
                }

                if (list != null)
                {
                    // Points are ordered by RoundCalc.Compare on cumulative distance; for example,
                    // points at 120, 40 and 80 come out as 40, 80, 120.
                    list.Sort((DbIntermediatePnt x, DbIntermediatePnt y) => { return RoundCalc.Compare(x.CumulativeDist, y.CumulativeDist); });
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// 山線通過点＋法線通過点を表示用リスト(CumulativeDist のみ表示)にセットする。
        /// </summary>
        /// <param name="list">山線通過点＋法線通過点</param>
        /// <param name="listViewDetail">登録する BaseViewObject リスト</param>
        private static bool SetViewPlusListMain(List<DbIntermediatePnt> list, ref List<BaseViewObject> listViewDetail)
        {
            // With no points this returns false and leaves listViewDetail untouched, so an empty
            // result reads as a failure.
            if (list != null && listViewDetail != null)
            {
                listViewDetail.Clear();

                foreach (DbIntermediatePnt item in list)
                {
                    // ViewPrimList takes the point name as its main text, and the cumulative
                    // distance becomes the sub text.
                    listViewDetail.Add(new ViewPrimList(item, AppResources.ToString(item.CumulativeDist)));
                }

                return true;
            }

            return false;
        }

        #endregion

        #region MidElm → View(Detail)

        /// <summary>
        /// 山線通過点＋法線通過点の各パラメータを表示用リスト(Detail)にセットする。
        /// </summary>
        /// <param name="item">山線通過点＋法線通過点</param>
        /// <param name="listViewDetail">登録する BaseViewObject リスト</param>
        public bool SetViewPlusDetail(DbIntermediatePnt item, ref List<BaseViewObject> listViewDetail)
        {
            // Delegates to the prime point detail builder, so both point kinds share one detail
            // layout.
            return RoadPlanCenterLinePrimeData.SetViewPrimeDetailMain(item, ref listViewDetail);
        }

        #endregion

        /// <summary>
        /// Returns null both for null input and for logic data of another type, so callers need
        /// only one null check.
        /// </summary>
        internal static RoadPlanCenterLinePlusData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            else
            {
                return input as RoadPlanCenterLinePlusData;
            }
        }
    }
}
