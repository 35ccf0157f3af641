/*
 * Loads and saves the joystick's two speed values and its reverse flag as three named values under
 * one RegistryMgr path. A caller creates an instance, calls Read, changes the properties and then
 * calls Write.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョイスティックの設定
    /// </summary>
    public class JoystickSettingPrmIO
    {
        #region 定数
        private const string RootPathReg = @"App\Joystick";
        private const string SmallAccelerationReg = @"SmallAcceleration";
        private const string LargeAccelerationReg = @"LargeAcceleration";
        private const string IsReverseReg = @"IsReverse";

        /// <summary>
        /// Fallback arguments passed to RegistryMgr.GetValue: 5 for the small speed, 30 for the
        /// large speed, and off for reverse.
        /// </summary>
        private class DefaultValue
        {
            public static readonly int SmallAcc = 5;
            public static readonly int LargeAcc = 30;
            public static readonly bool IsReverse = false;
        }
        #endregion

        #region プロパティ

        public int SmallAcceleration { get; set; }
        public int LargeAcceleration { get; set; }
        public bool IsReverse { get; set; }
        #endregion

        #region レジストリ読み書き

        /// <summary>
        /// パラメータの読み込み
        /// </summary>
        public void Read()
        {
            // Each property is read from its own value name under RootPathReg, with the matching
            // DefaultValue entry as the fallback argument.
            SmallAcceleration = RegistryMgr.GetValue(RootPathReg, SmallAccelerationReg, DefaultValue.SmallAcc);
            LargeAcceleration = RegistryMgr.GetValue(RootPathReg, LargeAccelerationReg, DefaultValue.LargeAcc);
            IsReverse = RegistryMgr.GetValue(RootPathReg, IsReverseReg, DefaultValue.IsReverse);
        }

        /// <summary>
        /// パラメータの保存
        /// </summary>
        public void Write()
        {
            // Writes the current property values back as they are, with no range or ordering check
            // in this method.
            RegistryMgr.SetValue(RootPathReg, SmallAccelerationReg, SmallAcceleration);
            RegistryMgr.SetValue(RootPathReg, LargeAccelerationReg, LargeAcceleration);
            RegistryMgr.SetValue(RootPathReg, IsReverseReg, IsReverse);
        }
        #endregion
    }
}
