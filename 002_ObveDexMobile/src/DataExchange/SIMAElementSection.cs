/*
 * Holds one element block of a road alignment: its curve kind (line, arc or clothoid), radius and
 * clothoid values, IP reference, block length and an ordered list of element points. Points are
 * appended through AddToElementPoint, optionally after SetPointName replaces each point's name
 * with the name of the context coordinate that shares its point number. The list can then be
 * reordered by added distance and read back by position, name or number, and the head, tail and
 * indexed getters all go through Util.Find.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// エレメントブロック保存用クラス
    /// </summary>
    public class SIMAElementSection
    {
        #region enum

        /// <summary>
        /// エレメントブロックの線型
        /// </summary>
        public enum SectionType
        {
            Line = 0,   // 直線
            radius,     // 円弧
            clothoid    // クロソイド
        }
        #endregion enum

        #region Constructor/Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">エレメントブロックの線型</param>
        public SIMAElementSection(SectionType type)
        {
            Type = type;
            ElementPntList = new List<SIMAElementPoint>();
            RefIP = null;
            Radius = Distance.DataEmpty;
            IPType = DBManager.IPType.Unknown;
            ParamA = 0.0;
            StartRadius = Distance.DataEmpty;
            EndRadius = Distance.DataEmpty;
            Distance = Distance.DataEmpty;
            TangentLineAngle = 0.0;
        }
        #endregion Constructor/Destructor

        #region Property

        /// <summary>
        /// エレメントブロックの線型
        /// </summary>
        public SectionType Type { get; set; }

        /// <summary>
        /// エレメントブロックの曲線半径
        /// </summary>
        /// <remarks>
        /// 内径：-，外径：+
        /// </remarks>
        public Distance Radius { get; set; }

        /// <summary>
        /// エレメントブロックの情報
        /// </summary>
        public IPType IPType { get; set; }

        /// <summary>
        /// クロソイドのパラメータA
        /// </summary>
        public double ParamA { get; set; }

        /// <summary>
        /// 曲線始点の半径
        /// </summary>
        public Distance StartRadius { get; set; }

        /// <summary>
        /// 曲線終点の半径
        /// </summary>
        public Distance EndRadius { get; set; }

        /// <summary>
        /// エレメントブロックの構成点リスト
        /// </summary>
        public List<SIMAElementPoint> ElementPntList { get; set; }

        /// <summary>
        /// エレメントブロックを参照するIP
        /// </summary>
        public SIMAElementPoint RefIP { get; set; }

        /// <summary>
        /// エレメントブロックの区間距離（先頭～終点）
        /// </summary>
        public Distance Distance { get; set; }

        /// <summary>
        /// 接線長
        /// </summary>
        public double TangentLineAngle { get; set; }
        #endregion Property

        #region Method

        /// <summary>
        /// エレメントポイントの追加（点名の入れ替えを行う）
        /// </summary>
        /// <param name="context">[SIMARoadContext]データ</param>
        /// <param name="elementPoint">[SIMAElementPoint]エレメントポイント</param>
        /// <returns>true：正常 false：異常</returns>
        public bool AddToElementPoint(SIMARoadContext context, SIMAElementPoint elementPoint)
        {
            // Both arguments must be non-null; the point is added whether or not a matching
            // coordinate was found, and without a match it keeps its own name.
            if ((context != null) && (elementPoint != null))
            {
                // 点名を入れ替える
                SetPointName(context, ref elementPoint);
                return AddToElementPoint(elementPoint);
            }
            return false;
        }

        /// <summary>
        /// エレメントに格納しているIP点番号から、エレメントブロックの点名をコンテキストに存在する設計座標から取得して設定する。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="elementPoint">エレメントから入れ替える点名(参照引数であるので、呼出元に反映される)</param>
        /// <returns>成功 = true</returns>
        public static bool SetPointName(SIMARoadContext context, ref SIMAElementPoint elementPoint)
        {
            if ((context != null) && (elementPoint != null))
            {
                // Lookup is by PointNo, and the first coordinate entry with that number supplies
                // the new name, which passes through the PointName setter and so loses any leading
                // or trailing CR/LF.
                List<SIMARoadContext.CoordPointNo> coordList = context.CoordPointNoList;
                // 存在SIMA座標リストが存在しない場合はUNDEFINDの為処理無し
                if (coordList != null)
                {
                    int pointNo = elementPoint.PointNo;
                    SIMARoadContext.CoordPointNo coordPointNo = coordList.Find(input => (input.PointNo == pointNo));
                    if (coordPointNo != null)
                    {
                        // 名称を変換する
                        elementPoint.PointName = coordPointNo.DbCoordinate.PointCtrl.PointName;
                        return true;
                    }
                }
            }
            // False means there was no context list or no match, and the point's name is left
            // unchanged.
            return false;
        }

        /// <summary>
        /// エレメントポイントの追加
        /// </summary>
        /// <param name="elementPoint">[SIMAElementPoint]エレメントポイント</param>
        /// <returns>true：正常 false：異常</returns>
        public bool AddToElementPoint(SIMAElementPoint elementPoint)
        {
            if (elementPoint != null)
            {
                // Recreates the list if a caller set ElementPntList to null through its public
                // setter.
                if (ElementPntList == null)
                {
                    ElementPntList = new List<SIMAElementPoint>();
                }
                ElementPntList.Add(elementPoint);
                return true;
            }
            return false;
        }

        /// <summary>
        /// エレメントポイント（先頭）を返す化
        /// </summary>
        /// <returns>[SIMAElementPoint]エレメントポイント</returns>
        public SIMAElementPoint GetTopElementPoint()
        {
            return Util.Find(ElementPntList, 0);
        }

        /// <summary>
        /// 要素の末端しているエレメントポイントを取得(SIMA左右転換機能)
        /// </summary>
        public SIMAElementPoint GetTailElementPoint()
        {
            // An empty list passes -1 to Util.Find.
            if (ElementPntList != null)
            {
                // 配列やList型には0から数えた列番号（インデックス番号）があり 最後のインデックス番号はリストの数-1になる。
                // （Dim list1(10)で考えると 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 の11個数え方と番号が1つ違う）
                return Util.Find(ElementPntList, ElementPntList.Count - 1);
            }
            return null;
        }

        /// <summary>
        /// 指定したIndexに存在するエレメントポイントを取得(SIMA左右転換機能)
        /// </summary>
        public SIMAElementPoint GetElementPoint(int index)
        {
            return Util.Find(ElementPntList, index);
        }

        /// <summary>
        /// 指定したIndexに存在するエレメントポイントを削除(SIMA左右転換機能)
        /// </summary>
        public bool RemoveElementPoint(int index)
        {
            // Negative or out-of-range indexes return false instead of throwing, and after a
            // removal the later points shift down by one.
            if (ElementPntList != null && 0 <= index && index < ElementPntList.Count)
            {
                ElementPntList.RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// SIMAエレメントポイントを検索
        /// </summary>
        /// <param name="pointName">[STRING]エレメント点名</param>
        /// <returns>[SIMAElementPoint]エレメントポイント</returns>
        public SIMAElementPoint SearchPoint(string pointName)
        {
            if (ElementPntList != null)
            {
                // Returns the first point whose name is equal; a null pointName matches points
                // whose name is null.
                return ElementPntList.Find(input => (input.PointName == pointName));
            }
            return null;
        }

        /// <summary>
        /// SIMAエレメントポイントを検索
        /// </summary>
        /// <param name="pointNo">[INT]BIC番号</param>
        /// <returns>[SIMAElementPoint]エレメントポイント</returns>
        public SIMAElementPoint SearchPoint(int pointNo)
        {
            if (ElementPntList != null)
            {
                // Returns the first point with that number, because adding does not check numbers
                // for uniqueness.
                return ElementPntList.Find(input => (input.PointNo == pointNo));
            }
            return null;
        }

        /// <summary>
        ///   加算距離順に整列
        ///   　加算距離の昇順に整列する
        /// </summary>
        /// <returns>true：正常 false：異常</returns>
        public bool SortByCumulativeDist()
        {
            if (ElementPntList != null)
            {
                // Sorts in place with List.Sort, which is not stable, so points with equal added
                // distances may swap.
                ElementPntList.Sort(ComparsionByCumulativeDist);
                return true;
            }
            return false;
        }

        /// <summary>
        ///   加算距離の比較メソッド
        /// </summary>
        /// <param name="lhs">比較値</param>
        /// <param name="rhs">比較値</param>
        /// <returns>-1：lhsが小さい 1：lhsが大きい 0：等しい</returns>
        private static int ComparsionByCumulativeDist(SIMAElementPoint lhs, SIMAElementPoint rhs)
        {
            // Only the sign of the distance difference matters: AddDist 10.5 against 12.0 gives
            // -1.5 and so -1.
            double ret = (double)(lhs.AddDist - rhs.AddDist);
            if (ret < 0.0)
            {
                return -1;
            }
            if (ret > 0.0)
            {
                return 1;
            }
            return 0;
        }
        #endregion Method
    }
}
