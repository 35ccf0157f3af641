/*
 * Maps coordinate components and their labels onto first, second and third display axes according
 * to the saved CoordinatePrmIO. IsNorthFirst, derived from Order, decides whether the first axis
 * is N or E. SelectNorth and SelectEast pick the label text from DspLabel. The public getters
 * combine these two, so a change to Order moves values and labels together.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標の表示設定（CoordinatePrmIO）に従った、座標成分の並びとラベル。
    /// 第1軸・第2軸は並び順（Order）で北方向・東方向のどちらかになり、
    /// ラベルは表示形式（DspLabel）で X/Y/Z、Y/X/Z（Y が北方向）、N/E/H のいずれかになります。
    /// </summary>
    public class CoordinateResources
    {
        /// <summary>
        /// コンストラクタ（保存された座標の表示設定を読み込む）
        /// </summary>
        public CoordinateResources()
        {
            Prm = new CoordinatePrmIO();
            // Settings are read only here, so an instance does not see later changes; create a new
            // one to pick them up.
            Prm.Read();
        }

        /// <summary>
        /// 座標の表示設定
        /// </summary>
        public CoordinatePrmIO Prm { get; private set; }

        /// <summary>
        /// 第1軸が北方向の場合は true
        /// </summary>
        private bool IsNorthFirst
        {
            // Any Order other than Ascending puts east first.
            get { return Prm.Order == CoordinatePrmIO.TypeCoordNEOrder.Ascending; }
        }

        #region 座標値

        /// <summary>第1軸の値（成分が無い場合は DataEmpty）</summary>
        public Distance GetCoordinateFirst(Coordinate coord)
        {
            return IsNorthFirst ? coord.N : coord.E;
        }

        /// <summary>第2軸の値（成分が無い場合は DataEmpty）</summary>
        public Distance GetCoordinateSecond(Coordinate coord)
        {
            return IsNorthFirst ? coord.E : coord.N;
        }

        /// <summary>第1軸の値</summary>
        public Distance GetCoordinateFirst(SurveyCoordinate coord)
        {
            // A null SurveyCoordinate yields DataEmpty instead of reaching the Coordinate
            // overload.
            return (coord == null) ? Distance.DataEmpty : GetCoordinateFirst(coord.Coordinate);
        }

        /// <summary>第2軸の値</summary>
        public Distance GetCoordinateSecond(SurveyCoordinate coord)
        {
            return (coord == null) ? Distance.DataEmpty : GetCoordinateSecond(coord.Coordinate);
        }

        /// <summary>高さの値</summary>
        public Distance GetCoordinateThird(SurveyCoordinate coord)
        {
            return (coord == null) ? Distance.DataEmpty : GetCoordinateThird(coord.Coordinate);
        }

        /// <summary>高さの値（成分が無い場合は DataEmpty）</summary>
        public Distance GetCoordinateThird(Coordinate coord)
        {
            // Height does not depend on Order; only its label depends on DspLabel.
            return coord.Z;
        }
        #endregion

        #region ラベル

        /// <summary>第1軸のラベル</summary>
        public string GetLabelFirstAxis()
        {
            // Example: Order Ascending with DspLabel YXZ gives Y here and X for the second axis.
            // With any other Order and the default label style, the first axis is east and is
            // labelled with CommonCoordinate_Y.
            return IsNorthFirst ? GetLabelNorth() : GetLabelEast();
        }

        /// <summary>第2軸のラベル</summary>
        public string GetLabelSecondAxis()
        {
            return IsNorthFirst ? GetLabelEast() : GetLabelNorth();
        }

        /// <summary>第1軸の項目名</summary>
        public string GetLabelFirst()
        {
            return GetLabelFirstAxis();
        }

        /// <summary>第2軸の項目名</summary>
        public string GetLabelSecond()
        {
            return GetLabelSecondAxis();
        }

        /// <summary>高さの項目名</summary>
        public string GetLabelThird()
        {
            // Only NEH uses CommonCoordinate_H; every other label style uses CommonCoordinate_Z.
            return (Prm.DspLabel == CoordinatePrmIO.TypeLabel.NEH) ? Resources.CommonCoordinate_H : Resources.CommonCoordinate_Z;
        }

        /// <summary>
        /// 第1軸に対応する文字列を選ぶ（X/Y 表示では北方向の軸の文字、N/E 表示では N か E の文字）
        /// </summary>
        /// <param name="textX">X 軸の文字列</param>
        /// <param name="textY">Y 軸の文字列</param>
        /// <param name="textN">N 軸の文字列</param>
        /// <param name="textE">E 軸の文字列</param>
        public string GetLabelFirst(string textX, string textY, string textN, string textE)
        {
            // The caller supplies one text per label style and axis, and the same Order and
            // DspLabel rules pick among them. For example, north first with NEH returns textN, and
            // east first with YXZ returns textX.
            return IsNorthFirst ? SelectNorth(textX, textY, textN) : SelectEast(textX, textY, textE);
        }

        /// <summary>
        /// 第2軸に対応する文字列を選ぶ
        /// </summary>
        public string GetLabelSecond(string textX, string textY, string textN, string textE)
        {
            return IsNorthFirst ? SelectEast(textX, textY, textE) : SelectNorth(textX, textY, textN);
        }

        /// <summary>第1軸の差のラベル</summary>
        public string GetLabelFirstDiff()
        {
            // The difference label is the axis label with a lowercase d in front, so it follows
            // both Order and DspLabel.
            return "d" + GetLabelFirstAxis();
        }

        /// <summary>第2軸の差のラベル</summary>
        public string GetLabelSecondDiff()
        {
            return "d" + GetLabelSecondAxis();
        }

        /// <summary>高さの差のラベル</summary>
        public string GetLabelThirdDiff()
        {
            return "d" + GetLabelThird();
        }

        private string GetLabelNorth()
        {
            return SelectNorth(Resources.CommonCoordinate_X, Resources.CommonCoordinate_Y, Resources.CommonCoordinate_N);
        }

        private string GetLabelEast()
        {
            return SelectEast(Resources.CommonCoordinate_X, Resources.CommonCoordinate_Y, Resources.CommonCoordinate_E);
        }

        private string SelectNorth(string textX, string textY, string textN)
        {
            switch (Prm.DspLabel)
            {
                // YXZ names the north axis Y, the reverse of the default.
                case CoordinatePrmIO.TypeLabel.YXZ:
                    return textY;
                case CoordinatePrmIO.TypeLabel.NEH:
                    return textN;
                // Any DspLabel other than YXZ and NEH uses X for north.
                default:
                    return textX;
            }
        }

        private string SelectEast(string textX, string textY, string textE)
        {
            switch (Prm.DspLabel)
            {
                case CoordinatePrmIO.TypeLabel.YXZ:
                    return textX;
                case CoordinatePrmIO.TypeLabel.NEH:
                    return textE;
                // Matching the default above, Y is the east label outside YXZ and NEH.
                default:
                    return textY;
            }
        }
        #endregion
    }
}
