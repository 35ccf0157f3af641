/*
 * Wraps one coordinate record for list display, adding a selection flag and read-only properties
 * that read the wrapped record on every access, plus fixed-width text rows built from them.
 */
using ProjectSally.DatabaseExtensions;

namespace ProjectSally.Model
{
    /// <summary>基準点データを保持する</summary>
    public class DbCoordinateProvider : BaseModel
    {
        /// <summary>座標データ</summary>
        public DbCoordinateExt Coord { get; private set; }

        bool _isSelected;
        /// <summary>選択済み</summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        /// <summary>点番号</summary>
        public int No
        {
            get { return Coord.No; }
        }

        /// <summary>点名</summary>
        public string Name
        {
            get { return Coord.Name; }
        }

        /// <summary>X座標</summary>
        public double X
        {
            get { return Coord.X; }
        }

        /// <summary>Y座標</summary>
        public double Y
        {
            get { return Coord.Y; }
        }

        /// <summary>Z座標</summary>
        public double Z
        {
            get { return Coord.Z; }
        }

        /// <summary>水平有効</summary>
        public string ValidXY
        {
            // Shows a circle when the record reports IsValid and an empty string otherwise; ValidZ
            // does the same with IsValid3D.
            get { return Coord.IsValid ? "○" : ""; }
        }
        /// <summary>標高有効</summary>
        public string ValidZ
        {
            get { return Coord.IsValid3D ? "○" : ""; }
        }
        /// <summary>水平有効</summary>
        public bool IsValidXY
        {
            get { return Coord.IsValid; }
        }
        /// <summary>標高有効</summary>
        public bool IsValidZ
        {
            get { return Coord.IsValid3D; }
        }

        /// <summary>表示用行(点番号&点名)</summary>
        public string NoNmRow
        {
            // Pads the number to 5 characters on the left and the name to 16 on the right; for
            // example, No 12 and name A give NO[   12][A followed by 15 spaces]. Longer values are
            // not cut.
            get { return "NO[" + No.ToString().PadLeft(5) + "][" + Name.PadRight(16) + "]"; }
        }

        /// <summary>表示用行(X座標)</summary>
        public string XRow
        {
            // Formats four decimals right-aligned in 13 characters; for example, 1234.5 becomes
            // 1234.5000 with four leading spaces. The decimal separator follows the current
            // culture.
            get { return " X[" + X.ToString("F4").PadLeft(13) + "]"; }
        }

        /// <summary>表示用行(Y座標)</summary>
        public string YRow
        {
            get { return " Y[" + Y.ToString("F4").PadLeft(13) + "]"; }
        }

        /// <summary>表示用行(Z座標)</summary>
        public string ZRow
        {
            get { return " Z[" + Z.ToString("F4").PadLeft(13) + "]"; }
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="coord">座標データ</param>
        public DbCoordinateProvider(DbCoordinateExt coord)
        {
            // Keeps the reference, so later changes to the record show through the read-only
            // properties.
            Coord = coord;
        }
    }
}
