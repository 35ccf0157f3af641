/*
 * Wraps one database intermediate-point record for the intermediate-point list and builds that
 * list for a DataCenter. CreateElemMidList turns each element point into an intermediate-point
 * record. It takes the cumulative distance and tangent angle from a geometry element that starts
 * at the point, or that ends at it, or from a point search along the alignment.
 * GetIntermediatePntList wraps those records, adds stored intermediate points whose cumulative
 * distance is not already present, and sorts the result by cumulative distance. CreateElemMidList
 * changes DataCenter state as it runs: it re-sorts ListEM in place and can fill in a missing
 * elevation on element points.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 中間点一覧のアイテム
    /// </summary>
    public class IntermediatePnt
    {
        /// <summary>
        /// 保持するDB用情報
        /// </summary>
        private DbIntermediatePnt DbIntermediatePntField;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public IntermediatePnt()
        {
            // Creates an empty record so the pass-through properties have a backing object from
            // the start.
            DbIntermediatePntField = new DbIntermediatePnt();
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        internal IntermediatePnt(DbIntermediatePnt DbIntermediatePnt)
        {
            // Every property below reads and writes through this field, so the wrapper never holds
            // values of its own.
            DbIntermediatePntField = DbIntermediatePnt;
        }

        /// <summary>
        /// Read-only identifiers taken from the record and visible only inside the assembly.
        /// </summary>
        internal int IntermediatePntID { get { return DbIntermediatePntField.IntermediatePntID; } }
        internal int HorizontalID { get { return DbIntermediatePntField.HorizontalID; } }

        /// <summary>
        /// 点名
        /// </summary>
        public string PoinName { get { return DbIntermediatePntField.PointCtrl.PointName; } }

        /// <summary>
        /// 線形要素始点が0の累距
        /// </summary>
        public ObveDex.Mobile.Common.Distance CumulativeDist
        {
            // Cumulative distance is the key that GetIntermediatePntList uses both to detect
            // duplicates and to sort the list.
            get { return DbIntermediatePntField.CumulativeDist; }
            set { DbIntermediatePntField.CumulativeDist = value; }
        }

        /// <summary>
        /// 接線の方向角
        /// </summary>
        public ObveDex.Mobile.Common.Angle TangentAngle
        {
            get { return DbIntermediatePntField.TangentAngle; }
            set { DbIntermediatePntField.TangentAngle = value; }
        }

        /// <summary>
        /// 座標値
        /// </summary>
        public ObveDex.Mobile.Common.Coordinate CoordValue { get { return DbIntermediatePntField.CoordValue; } }


        /// <summary>
        /// 属性
        /// </summary>
        public int Attributes 
        {
            // Attributes is passed through as a raw int with no interpretation here.
            get { return DbIntermediatePntField.Attributes; } 
            set { DbIntermediatePntField.Attributes = value; } 
        }

        #region 中間点一覧取得
        /// <summary>
        /// 中間点一覧の取得
        /// </summary>
        /// <param name="instance">DataCenter</param>
        /// <returns>中間点一覧</returns>
        public static List<IntermediatePnt> GetIntermediatePntList(ObveDex.Mobile.App.DataCenter instance)
        {
            // Element-derived entries are added first, so they win over stored intermediate points
            // that have the same cumulative distance.
            List<IntermediatePnt> items = new List<IntermediatePnt>();
            List<DbIntermediatePnt> list = CreateElemMidList(instance);
            foreach (DbIntermediatePnt tmp in list)
            {
                IntermediatePnt item = new IntermediatePnt(tmp);
                items.Add(item);
            }
            // A stored point is added only when no entry already in the list compares equal to it
            // by RoundCalc.Compare on cumulative distance. The list grows as points are added, so
            // duplicates within ListMid itself are also collapsed.
            foreach (DbIntermediatePnt pnt in instance.CoordinateControlList.ListMid)
            {
                if (items.Find((IntermediatePnt elem) =>
                {
                    return ObveDex.Mobile.Common.RoundCalc.Compare(elem.CumulativeDist, pnt.CumulativeDist) == 0;
                }) == null)
                {
                    IntermediatePnt item = new IntermediatePnt(pnt);
                    items.Add(item);
                }
            }

            // The final order comes from the record comparer, which is shared with
            // CompareByCumulativeDist.
            items.Sort(CompareByCumulativeDist);
            return items;
        }

        /// <summary>
        /// 現場編集（詳細設定）画面からの要素点リスト作成メソッド
        /// </summary>
        /// <param name="instance">DataCenter</param>
        /// <returns>中間点情報のリスト</returns>
        public static List<DbIntermediatePnt> CreateElemMidList(ObveDex.Mobile.App.DataCenter instance)
        {
            // Stays null when instance is null. Otherwise the method returns a list that may be
            // empty.
            List<DbIntermediatePnt> listIntermediatePnt = null;
            if (instance != null)
            {
                listIntermediatePnt = new List<DbIntermediatePnt>();
                // 累距での判定のためソートしておく
                instance.CoordinateControlList.ListEM.Sort(DbElementPnt.CompareByCumulativeDist);
                foreach (DbElementPnt ept in instance.CoordinateControlList.ListEM)
                {
                    DbIntermediatePnt listWork = new DbIntermediatePnt();
                    // A branch below may assign a tangent angle. If none does, the value stays
                    // DataEmpty, and the final HasValue check decides whether the point is kept.
                    ObveDex.Mobile.Common.Angle tangentAngle = ObveDex.Mobile.Common.Angle.DataEmpty;
                    // 座標計算された座標かどうか
                    DbGmElement work = instance.CoordinateControlList.ListGM.Find((DbGmElement gm) =>
                    {
                        // First looks for a geometry element that starts at this element point's
                        // coordinate.
                        return gm.StartPntID == ept.CoordID;
                    });
                    if (work == null)
                    {
                        // 座標計算で作成されていない座標は、主データで検索する
                        work = instance.CoordinateControlList.ListGM.Find((DbGmElement gm) =>
                        {
                            // Only if no element starts at the point, looks for one that ends at
                            // it.
                            return gm.EndPntID == ept.CoordID;
                        });
                        if (work != null)
                        {
                            // 終点側に登録のある座標の場合は、累距を主データそのものを使わずに、座標検索で算出する
                            ObveDex.Mobile.Calculation.RoadPositionInfo calcInfo =
                                ObveDex.Mobile.Calculation.RoadCalculator.SearchPoint(ept.CoordValue, work.CumulativeDist, work.CumulativeDist + work.Length, instance.CoordinateControlList.ListEM, instance.CoordinateControlList.ListGM, instance.AlignmentValid);
                            if (calcInfo != null)
                            {
                                tangentAngle = calcInfo.TangentLineAngle;
                                listWork.CumulativeDist = calcInfo.CumulativeDist;
                            }
                            else
                            {
                                // 計算できない場合、接線方向角を終点側から取得
                                tangentAngle = work.TangentAngle;
                                // 延長距離も終点側から取得
                                if (!double.IsNaN(work.Length))
                                {
                                    // If the search fails, the point takes the element's end
                                    // distance, start plus length. When the length is NaN, it
                                    // falls back to the element's start distance.
                                    listWork.CumulativeDist = work.CumulativeDist + work.Length;
                                }
                                else
                                {
                                    listWork.CumulativeDist = work.CumulativeDist;
                                }
                            }

                        }
                        else
                        {
                            // 横断方向画面からの呼び出しの際に、座標計算を行っていないことがあり得るため、
                            // 座標検索を行ない、接線方向角と累距を逆算する
                            // この処理に失敗する場合は、入力されたままの値を累距、接線方向角ともに入力する
                            ObveDex.Mobile.Calculation.RoadPositionInfo calcInfo =
                                ObveDex.Mobile.Calculation.RoadCalculator.SearchPoint(ept.CoordValue,
                                instance.Horizontal.CumulativeDist - 1,
                                instance.Horizontal.CumulativeDist + instance.Horizontal.Length + 1,
                                instance.CoordinateControlList.ListEM,
                                instance.CoordinateControlList.ListGM,
                                instance.AlignmentValid);
                            // The search window covers the whole Horizontal, widened by 1 on each
                            // side. For example, start 200 and length 50 give a window from 199 to
                            // 251.
                            if (calcInfo != null)
                            {
                                listWork.CumulativeDist = calcInfo.CumulativeDist;
                                tangentAngle = calcInfo.TangentLineAngle;
                            }
                            else
                            {
                                // The search failed here. The first element point after sorting
                                // takes the Horizontal's start distance, and any other point keeps
                                // its stored _CumulativeDist. On this path the tangent angle stays
                                // DataEmpty.
                                if (instance.CoordinateControlList.ListEM.Count > 0 && ept.CoordID == instance.CoordinateControlList.ListEM[0].ElementPntID)
                                {
                                    // 要素始点の累距0の場合は、累距0を入力
                                    listWork.CumulativeDist = instance.Horizontal.CumulativeDist;
                                }
                                else
                                {
                                    listWork.CumulativeDist = ept._CumulativeDist;
                                }
                            }
                            // 標高がない場合は縦断から計算する
                            if (ept.CoordValue.Z == null && instance.PVIPntList != null && instance.PVIPntList.Count > 0)
                            {
                                // Fills the missing elevation from the vertical PVI list at the
                                // derived cumulative distance. DbElementPnt must be a class for
                                // this assignment to a foreach variable to compile, so the ListEM
                                // entry itself gains the elevation.
                                ept.CoordValue = new ObveDex.Mobile.Common.Coordinate(
                                    ept.CoordValue.N,
                                    ept.CoordValue.E,
                                    ObveDex.Mobile.Calculation.RoadCalculator.CalcElevation(listWork.CumulativeDist, instance.PVIPntList, false));
                            }

                        }
                    }
                    else
                    {
                        // 要素登録されている場合、座標計算で作成された座標であるため、接線方向角と累距に関しては作成済みのものを取得
                        tangentAngle = work.TangentAngle;
                        // A geometry element starts at this point, so its stored tangent angle and
                        // cumulative distance are used directly.
                        listWork.CumulativeDist = work.CumulativeDist;
                    }


                    // Copies location and identity fields from the element point. PointType is set
                    // to the fixed value 4 for every record built here.
                    listWork.CoordValue = ept.CoordValue;
                    listWork.PointType = 4;
                    listWork.PointCtrl = ept.PointCtrl;
                    listWork.HorizontalID = ept.HorizontalID;
                    listWork.DataSource = ept.DataSource;
                    listWork.Note = ept.Note;

                    // NaN or infinite angles are replaced by DataEmpty before they are stored.
                    if (double.IsNaN(tangentAngle) || double.IsInfinity(tangentAngle))
                    {
                        listWork.TangentAngle = ObveDex.Mobile.Common.Angle.DataEmpty;
                    }
                    else
                    {
                        listWork.TangentAngle = tangentAngle;
                    }

                    // A non-finite cumulative distance drops the point. Otherwise the point is
                    // kept only if its tangent angle has a value, so every returned record has a
                    // finite distance and a tangent angle.
                    if (double.IsNaN(listWork.CumulativeDist) || double.IsInfinity(listWork.CumulativeDist))
                    {
                        listWork.CumulativeDist = ObveDex.Mobile.Common.Distance.DataEmpty;
                    }
                    else
                    {
                        if (listWork.TangentAngle.HasValue == true)
                        {
                            listIntermediatePnt.Add(listWork);
                        }
                    }

                }
            }
            return listIntermediatePnt;
        }

        /// <summary>
        /// 要素点情報クラスのリストを、線形要素始点=0の累距順に並び替えます。
        /// </summary>
        /// <param name="lhs">比較IntermediatePnt</param>
        /// <param name="rhs">比較IntermediatePnt</param>
        /// <returns>左辺右辺の値に応じた、-1,0,1のいずれかの値。</returns>
        public static int CompareByCumulativeDist(IntermediatePnt lhs, IntermediatePnt rhs)
        {
            // Delegates to the record comparer so that wrapped and unwrapped lists sort the same
            // way.
            return DbIntermediatePnt.CompareByCumulativeDist(lhs.DbIntermediatePntField, rhs.DbIntermediatePntField);
        }
        #endregion
    }
}
