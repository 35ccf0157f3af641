/*
 * Loads and saves the division stakeout settings as named values under the App\StakeoutDivision
 * key through RegistryMgr, one value per property, each paired with a default from DefaultValue.
 * The logic constructors create an instance, call Read and copy the values they need. Write stores
 * the current properties back under the same names. Line and circle settings are kept apart, each
 * with its own count and pitch. The way, style, outside-point flag and radius are single values.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 等分杭打ちパラメータクラス
    /// </summary>
    internal class StakeoutDivisionPrmIO
    {
        /// <summary>
        /// デフォルト値
        /// </summary>
        private class DefaultValue
        {
            /// <summary>
            /// 等分出寸種別
            /// </summary>
            public static readonly BaseStakeoutDivisionLogic.DivisionStyle DisisionType = BaseStakeoutDivisionLogic.DivisionStyle.Line;

            /// <summary>
            /// 等分方式
            /// </summary>
            public static readonly BaseStakeoutDivisionLogic.Division_Way DivisionWay = BaseStakeoutDivisionLogic.Division_Way.Division;

            /// <summary>
            /// 直線分割数
            /// </summary>
            public static readonly int LineDivisionNum = 2;

            /// <summary>
            /// 直線ピッチ
            /// </summary>
            public static readonly Distance LineDivisionPitch = (Distance)0.6;

            /// <summary>
            /// 円周分割数
            /// </summary>
            public static readonly int CircleDivisionNum = 12;

            /// <summary>
            /// 円周ピッチ
            /// </summary>
            public static readonly Distance CircleDivisionPitch = (Distance)0.6;

            /// <summary>
            /// 線外点を含む
            /// </summary>
            public static readonly bool OutsidePoint = false;

            /// <summary>
            /// 半径
            /// </summary>
            public static readonly Distance Radius = (Distance)5.0;
        }

        /// <summary>
        /// レジストリパスを取得します
        /// </summary>
        private static string RegKeyName { get { return @"App\StakeoutDivision"; } }

        /// <summary>
        /// 等分出寸種別
        /// </summary>
        public BaseStakeoutDivisionLogic.DivisionStyle DisisionType { get; set; }

        /// <summary>
        /// 等分方式
        /// </summary>
        public BaseStakeoutDivisionLogic.Division_Way DivisionWay { get; set; }

        /// <summary>
        /// 直線分割数
        /// </summary>
        public int LineDivisionNum { get; set; }

        /// <summary>
        /// 直線ピッチ
        /// </summary>
        public Distance LineDivisionPitch { get; set; }

        /// <summary>
        /// 円周分割数
        /// </summary>
        public int CircleDivisionNum { get; set; }

        /// <summary>
        /// 円周ピッチ
        /// </summary>
        public Distance CircleDivisionPitch { get; set; }

        /// <summary>
        /// 線外点を含む
        /// </summary>
        public bool OutsidePoint { get; set; }

        /// <summary>
        /// 半径
        /// </summary>
        public Distance Radius { get; set; }

        /// <summary>
        /// 変数定義（文字列）
        /// </summary>
        private const string RegDisisionType = "DivisionType";
        /// <summary>
        /// Each constant is the stored name for its property, and Read and Write share them, so
        /// renaming one loses values saved under the old name. The style is stored as DivisionType,
        /// the value of RegDisisionType, not the property's spelling.
        /// </summary>
        private const string RegDivisionWay = "DivisionWay";
        private const string RegLineDivisionNum = "LineDivisionNum";
        private const string RegLineDivisionPitch = "LineDivisionPitch";
        private const string RegCircleDivisionNum = "CircleDivisionNum";
        private const string RegCircleDivisionPitch = "CircleDivisionPitch";
        private const string RegOutsidePoint = "OutsidePoint";
        private const string RegRadius = "Radius";

        /// <summary>
        /// 読み込み
        /// </summary>
        public void Read()
        {
            // Each GetValue call passes its default, so a missing setting yields the DefaultValue
            // entry; for example, with nothing stored, LineDivisionNum becomes 2 and
            // CircleDivisionNum 12. The shown logic constructors set their own style and do not
            // copy DisisionType.
            DisisionType = RegistryMgr.GetValue(RegKeyName, RegDisisionType, DefaultValue.DisisionType);
            DivisionWay = RegistryMgr.GetValue(RegKeyName, RegDivisionWay, DefaultValue.DivisionWay);
            LineDivisionNum = RegistryMgr.GetValue(RegKeyName, RegLineDivisionNum, DefaultValue.LineDivisionNum);
            LineDivisionPitch = RegistryMgr.GetValue(RegKeyName, RegLineDivisionPitch, DefaultValue.LineDivisionPitch);
            CircleDivisionNum = RegistryMgr.GetValue(RegKeyName, RegCircleDivisionNum, DefaultValue.CircleDivisionNum);
            CircleDivisionPitch = RegistryMgr.GetValue(RegKeyName, RegCircleDivisionPitch, DefaultValue.CircleDivisionPitch);
            OutsidePoint = RegistryMgr.GetValue(RegKeyName, RegOutsidePoint, DefaultValue.OutsidePoint);
            // Radius is read for every instance, though only the circle logic copies it.
            Radius = RegistryMgr.GetValue(RegKeyName, RegRadius, DefaultValue.Radius);
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        public void Write()
        {
            // Saves all eight properties under the names Read looks up, each passed with its
            // DefaultValue entry. Set the properties first, usually by calling Read, because unset
            // int and bool properties hold 0 and false, not the DefaultValue entries.
            RegistryMgr.SetValue(RegKeyName, RegDisisionType, DisisionType, DefaultValue.DisisionType);
            RegistryMgr.SetValue(RegKeyName, RegDivisionWay, DivisionWay, DefaultValue.DivisionWay);
            RegistryMgr.SetValue(RegKeyName, RegLineDivisionNum, LineDivisionNum, DefaultValue.LineDivisionNum);
            RegistryMgr.SetValue(RegKeyName, RegLineDivisionPitch, LineDivisionPitch, DefaultValue.LineDivisionPitch);
            RegistryMgr.SetValue(RegKeyName, RegCircleDivisionNum, CircleDivisionNum, DefaultValue.CircleDivisionNum);
            RegistryMgr.SetValue(RegKeyName, RegCircleDivisionPitch, CircleDivisionPitch, DefaultValue.CircleDivisionPitch);
            RegistryMgr.SetValue(RegKeyName, RegOutsidePoint, OutsidePoint, DefaultValue.OutsidePoint);
            RegistryMgr.SetValue(RegKeyName, RegRadius, Radius, DefaultValue.Radius);
        }
    }
}
