/*
 * Keeps four coordinate display settings: the label style, the north/east order, the azimuth
 * reference direction and the coordinate list order. The constructor sets each one to its default.
 * Read loads all four from the key Settings\Coordinate through RegistryMgr, and Write stores them
 * back under the same key. Each of these calls passes the matching default along with the value
 * name.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    public class CoordinatePrmIO
    {
        #region enum

        /// <summary>
        /// Each member has an explicit number, so adding or reordering members leaves the numbers
        /// of the existing members unchanged.
        /// </summary>
        public enum TypeLabel
        {
            XYZ = 0,
            YXZ = 1,
            NEH = 2
        }

        public enum TypeCoordNEOrder
        {
            Ascending = 0,
            Descending = 1
        }

        public enum TypeCoordZOrder
        {
            XYZ = 0,
            ZXY = 1
        }

        public enum AzimuthDirection
        {
            North = 0,
            South = 1
        }

        /// <summary>
        /// Single source for the defaults used by the constructor, Read and Write, so changing a
        /// value here changes it for all three.
        /// </summary>
        private class DefaultValue
        {
            public static readonly TypeLabel DspLabel = TypeLabel.XYZ;
            public static readonly TypeCoordNEOrder Order = TypeCoordNEOrder.Ascending;
            public static readonly AzimuthDirection Azimuth = AzimuthDirection.North;
            public static readonly TypeCoordZOrder CoordListOrder = TypeCoordZOrder.XYZ;
        }
        #endregion
        /// <summary>
        /// Read and Write look up the same key and value names, so renaming one changes where both
        /// methods read and write that setting.
        /// </summary>
        private const string keyName = @"Settings\Coordinate";
        private const string DspReg = "Label";
        private const string OrderReg = "Order";
        private const string AzReg = "Azimuth";
        private const string CoordListOrderReg = "CoordListOrder";

        public CoordinatePrmIO()
        {
            DspLabel = DefaultValue.DspLabel;
            Order = DefaultValue.Order;
            Azimuth = DefaultValue.Azimuth;
            CoordListOrder = DefaultValue.CoordListOrder;
        }

        // プロパティ
        public TypeLabel DspLabel { get; set; }
        public TypeCoordNEOrder Order { get; set; }
        public AzimuthDirection Azimuth { get; set; }
        public TypeCoordZOrder CoordListOrder { get; set; }


        /// <summary>
        /// レジストリから読み込み
        /// </summary>
        public void Read()
        {
            DspLabel = RegistryMgr.GetValue<TypeLabel>(keyName, DspReg, DefaultValue.DspLabel);
            Order = RegistryMgr.GetValue<TypeCoordNEOrder>(keyName, OrderReg, DefaultValue.Order);
            Azimuth = RegistryMgr.GetValue<AzimuthDirection>(keyName, AzReg, DefaultValue.Azimuth);
            CoordListOrder = RegistryMgr.GetValue<TypeCoordZOrder>(keyName, CoordListOrderReg, DefaultValue.CoordListOrder);
        }

        /// <summary>
        /// レジストリから書き込み
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<TypeLabel>(keyName, DspReg, DspLabel, DefaultValue.DspLabel);
            RegistryMgr.SetValue<TypeCoordNEOrder>(keyName, OrderReg, Order, DefaultValue.Order);
            RegistryMgr.SetValue<AzimuthDirection>(keyName, AzReg, Azimuth, DefaultValue.Azimuth);
            RegistryMgr.SetValue<TypeCoordZOrder>(keyName, CoordListOrderReg, CoordListOrder, DefaultValue.CoordListOrder);
        }
    }
}
