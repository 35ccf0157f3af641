/*
 * Collects width-paling points around one center point in a private list, each tagged with a road
 * number, and answers queries over that list: road-number sequences, offset by road number,
 * pattern checks and masks, counts on one side of the center, and ordering by offset. Points enter
 * only through AddComposedPoint, so the list is in insertion order until SortByOffset reorders it.
 * GetRoadNoList, GetElementPointList and MaskPatternList all follow whatever order the list has at
 * that moment. CenterPoint and CumulativeDist are plain settable values that the class itself
 * never reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// 幅杭区間内で算出する幅杭座標値を部所を格納する
    /// </summary>
    internal class SIMAElementPaling
    {
        /// <summary>
        /// 幅杭格納Ponit・道路番号構造体
        /// </summary>
        private class PalingComposedPoint
        {
            /// <summary>
            /// Pairs a point with the road number it was added under; road numbers are not checked
            /// for uniqueness, so several entries may share one.
            /// </summary>
            public PalingComposedPoint(SIMAElementPoint point, int roadNo)
            {
                Point = point;
                RoadNo = roadNo;
            }
            public SIMAElementPoint Point { get; set; }
            public int RoadNo { get; set; }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMAElementPaling()
        {
            CumulativeDist = Distance.DataEmpty;
            CenterPoint = null;
            // The list is assigned only here, so queries on a fresh instance see an empty list
            // rather than null.
            PalingComposedPntList = new List<PalingComposedPoint>();
        }

        /// <summary>
        /// エレメントブロックの構成中心点リスト
        /// </summary>
        public SIMAElementPoint CenterPoint { get; set; }

        /// <summary>
        /// 中線ポイント加算距離
        /// </summary>
        public Distance CumulativeDist { get; set; }

        /// <summary>
        /// 幅杭座標データ
        /// </summary>
        private List<PalingComposedPoint> PalingComposedPntList { get; set; }

        /// <summary>
        /// 構成点リストに構成点を追加する
        /// </summary>
        /// <param name="point">構成点</param>
        /// <param name="roadNo">道路番号</param>
        /// <returns>true：正常 false：異常</returns>
        public bool AddComposedPoint(SIMAElementPoint point, int roadNo)
        {
            // A null point is rejected with false and nothing is stored; a repeated road number is
            // stored as another entry.
            if (point != null)
            {
                PalingComposedPoint composedPoint = new PalingComposedPoint(point, roadNo);
                PalingComposedPntList.Add(composedPoint);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 道路番号の配置順リストを生成
        /// </summary>
        public List<int> GetRoadNoList()
        {
            if (PalingComposedPntList != null)
            {
                List<int> patternList = new List<int>();
                // Road numbers come out in list order, which is insertion order or the order left
                // by SortByOffset.
                foreach (PalingComposedPoint a in PalingComposedPntList)
                {
                    patternList.Add(a.RoadNo);
                }
                return patternList;
            }
            return null;
        }
        /// <summary>
        /// 構成点リストから中心点と接続する算出点から、算出点・中心点与えられた道路番号のOffset値を求める
        /// </summary>
        /// <param name="roadNo">道路番号</param>
        /// <returns>Offset値</returns>
        public Distance GetOffset(int roadNo)
        {
            if (PalingComposedPntList != null)
            {
                // Find returns the first entry with this road number, so when several share it
                // only the earliest one's offset is returned.
                PalingComposedPoint target = PalingComposedPntList.Find(input => (input.RoadNo == roadNo));
                if (target != null)
                {
                    return target.Point.Offset;
                }
            }
            // An unknown road number is reported by exception rather than by a sentinel distance;
            // isExistRoadNo can be used first when absence is expected.
            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
        }

        /// <summary>
        /// 構成点リストと入力されたリストが同一パターンであるかチェックする
        /// </summary>
        /// <param name="roadNoList">内包パターン候補数</param>
        public bool CheckRoadNoPattern(List<int> roadNoList)
        {
            // Either list being null gives false.
            if ((roadNoList != null) && (PalingComposedPntList != null))
            {
                // 幅杭リスト数と比較し同じであるかチェックする
                if (roadNoList.Count != PalingComposedPntList.Count)
                {
                    return false;
                }

                // Order is ignored, and each input number only has to appear somewhere among the
                // stored road numbers together with the count check above; stored [2,1] matches
                // input [1,2], and stored [1,2] also matches input [1,1].
                foreach (int a in roadNoList)
                {
                    bool match = false;
                    foreach(PalingComposedPoint b in PalingComposedPntList)
                    {
                        if (b.RoadNo == a)
                        {
                            match = true;
                        }
                    }
                    if (!match)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定したIndex番目の構成点を返す
        /// </summary>
        /// <param name="index">構成点を取り出すIndex</param>
        public SIMAElementPoint GetElementPoint(int index)
        {
            // Index lookup is delegated to Util.Find, and a null result from it becomes a null
            // point here.
            PalingComposedPoint a = Util.Find(PalingComposedPntList, index);
            if (a != null)
            {
                return a.Point;
            }
            return null;
        }

        /// <summary>
        /// 構成点リストを返す
        /// </summary>
        public List<SIMAElementPoint> GetElementPointList()
        {
            if (PalingComposedPntList != null)
            {
                // A new list is built on each call, so changing it does not alter the stored
                // entries, though the point objects themselves are shared.
                List<SIMAElementPoint> pointList = new List<SIMAElementPoint>();
                foreach (PalingComposedPoint a in PalingComposedPntList)
                {
                    pointList.Add(a.Point);
                }
                return pointList;
            }
            return null;
        }

        /// <summary>
        /// 指定したPatternと合致する構成点を返す
        /// </summary>
        /// <param name="patternList">幅杭・左右線</param>
        public List<SIMAElementPoint> GetElementPointList(List<int> patternList)
        {
            if ((patternList != null) && (PalingComposedPntList != null))
            {
                List<SIMAElementPoint> pointList = new List<SIMAElementPoint>();
                // Keeps stored order, not pattern order, and the break adds each stored entry at
                // most once; stored road numbers [3,1,2] with pattern [2,3] give the points of 3
                // then 2.
                foreach (PalingComposedPoint a in PalingComposedPntList)
                {
                    bool match = false;
                    foreach (int b in patternList)
                    {
                        if (a.RoadNo == b)
                        {
                            match = true;
                            break;
                        }
                    }
                    if (match)
                    {
                        pointList.Add(a.Point);
                    }
                }
                return pointList;
            }
            return null;
        }

        /// <summary>
        /// 構成点リスト数を返す
        /// </summary>
        public int GetComposedCount()
        {
            return (PalingComposedPntList == null) ? 0 : PalingComposedPntList.Count;
        }

        /// <summary>
        /// 対象点と同じ側でOffset値が対象点以内の構成点数を返す
        /// </summary>
        public int GetLocationNumber(SIMAElementPoint targetPoint)
        {
            // Returns -1 when targetPoint or the list is null.
            if ((targetPoint != null) && (PalingComposedPntList != null))
            {
                Distance targetPoInt = targetPoint.Offset;
                int ret = 0;
                // Counts stored points on the same side of zero whose offset magnitude is no
                // greater than the target's, with the target's own offset included; offsets of
                // exactly zero are never counted, and a zero target gives 0. Example: offsets {-3,
                // -1, 2, 5} give 1 for target 2 and 2 for target -3.
                if ((double)targetPoInt > 0.0)
                {
                    // Offset値+方向 
                    foreach (PalingComposedPoint a in PalingComposedPntList)
                    {
                        Distance basePoint = a.Point.Offset;
                        if ((0.0 < (double)basePoint) && ((double)basePoint <= (double)targetPoInt))
                        {
                            ret++;
                        }
                    }
                }
                else if ((double)targetPoInt < 0.0)
                {
                    // Offset値-方向 
                    foreach (PalingComposedPoint a in PalingComposedPntList)
                    {
                        Distance basePoint = a.Point.Offset;
                        if (((double)targetPoInt <= (double)basePoint) && ((double)basePoint < 0.0))
                        {
                            ret++;
                        }
                    }
                }
                return ret;
            }
            return -1;
        }

        /// <summary>
        /// 構成点リストをOffset値でソートする
        /// </summary>
        public void SortByOffset()
        {
            if (PalingComposedPntList != null)
            {
                // Offset値順にソートを行う（昇順）
                PalingComposedPntList.Sort((lhs, rhs) =>
                {
                    // Equal offsets return 0.
                    return ((double)(lhs.Point.Offset - rhs.Point.Offset)).CompareTo(0.0);
                });
            }
        }

        /// <summary>
        /// 構成点名称の有無を判定
        /// </summary>
        /// <param name="pointName">構成点名称</param>
        public bool isExistPointName(string pointName)
        {
            // A null or empty name returns false without searching, and names are compared with
            // ordinal string equality.
            if ((PalingComposedPntList != null) && (!String.IsNullOrEmpty(pointName)))
            {
                return(PalingComposedPntList.Find(input => (input.Point.PointName == pointName)) != null);
            }
            return false;
        }
        /// <summary>
        /// 道路番号の有無を判定
        /// </summary>
        /// <param name="roadNo">道路番号</param>
        public bool isExistRoadNo(int roadNo)
        {
            if (PalingComposedPntList != null)
            {
                return (PalingComposedPntList.Find(input => (input.RoadNo == roadNo)) != null);
            }
            return false;
        }


        /// <summary>
        /// 指定状態(道路状態・・・)から更に内包する個数をMask処理して返す
        /// </summary>
        /// <param name="nextPatternList">指定状態</param>
        public List<int> MaskPatternList(List<int> nextPatternList)
        {
            List<int> nextState = null;
            // For each stored entry in list order, every equal value in nextPatternList is
            // appended, so the result follows stored order and repeats a value as often as it
            // occurs in the input; stored [2,1,3] with input [1,2,5] gives [2,1].
            if ((nextPatternList != null) && (PalingComposedPntList != null))
            {
                // nextPatternList内部でPalingComposedPntList内包道路番号から更に内包している道路番号
                foreach (PalingComposedPoint inner in PalingComposedPntList)
                {
                    foreach (int outer in nextPatternList)
                    {
                        if (inner.RoadNo == outer)
                        {
                            if (nextState == null)
                            {
                                nextState = new List<int>();
                            }
                            nextState.Add(outer);
                        }
                    }
                }
            }
            // When nothing matched, or either list was null, the input reference itself is
            // returned rather than an empty list; a null input returns null.
            return (nextState == null) ? nextPatternList : nextState;
        }
        /// <summary>
        /// 指定状態(道路状態・・・)から更に内包する個数をMask処理して返す
        /// </summary>
        public List<int> MaskPatternList()
        {
            // Masks the stored road numbers against themselves; with distinct road numbers this
            // gives the same sequence as GetRoadNoList, and an empty store returns that empty
            // list.
            List<int> patternList = GetRoadNoList();
            if (patternList != null)
            {
                return MaskPatternList(patternList);
            }
            return null;
        }

    }
}
