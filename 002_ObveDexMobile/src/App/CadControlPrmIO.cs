/*
 * Keeps the eight CAD display settings (a rotation value plus seven on/off flags) and moves them
 * between the properties and stored values under one key path through RegistryMgr. Both
 * constructors only load the built-in defaults from the nested DefaultValue class and never touch
 * storage. To use stored values, a caller calls Read, changes the properties, then calls Write to
 * save them. Each setting has a fixed value name from the private constants, and the key path
 * chosen at construction is used for every read and write. Clear writes defaults back to storage
 * and leaves the properties unchanged.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    // 縦横回転、マーキング等のＣＡＤ描画で必要な設定値の読み書きを行います。
    public class CadControlPrmIO
    {

        #region 公開メソッド

        // キー名配置場所
        public static readonly string _keyNameDef = "App\\CadControl";
        /// <summary>
        /// A second key path that a caller can pass to the keyName constructor, so the same value
        /// names are stored apart from those under _keyNameDef.
        /// </summary>
        public static readonly string _keyNameSvySurface = "App\\CadControlSvySruface";
        /// <summary>
        /// 既定の値を読み出し、パラメータのデフォルト値として設定します。
        /// </summary>
        public CadControlPrmIO()
        {
            // Only in-memory defaults are set here; stored values replace them only when Read is
            // called.
            Rotation = DefaultValue.Rotation;
            Scale = DefaultValue.Scale;
            PointName = DefaultValue.PointName;
            CenterLine = DefaultValue.CenterLine;
            XSection = DefaultValue.XSection;
            Coordinate = DefaultValue.Coordinate;
            Detail = DefaultValue.Detail;
            BackGround = DefaultValue.BackGround;
        }
        /// <summary>
        /// keyName must not be null, because its Length is read. An empty string keeps the
        /// _keyNameDef path set by the field initializer, and any other string replaces it for all
        /// later reads and writes.
        /// </summary>
        public CadControlPrmIO(string keyName)
        {
            if (keyName.Length != 0)
            {
                _RegKeyName = keyName;
            }
            Rotation = DefaultValue.Rotation;
            Scale = DefaultValue.Scale;
            PointName = DefaultValue.PointName;
            CenterLine = DefaultValue.CenterLine;
            XSection = DefaultValue.XSection;
            Coordinate = DefaultValue.Coordinate;
            Detail = DefaultValue.Detail;
            BackGround = DefaultValue.BackGround;
        }

        /// <summary>
        /// 縦横回転
        /// </summary>
        public CadControl.Rotation Rotation { get; set; }

        /// <summary>
        /// 縮尺表示
        /// </summary>
        public bool Scale { get; set; }

        /// <summary>
        /// 点名
        /// </summary>
        public bool PointName { get; set; }

        /// <summary>
        /// 中心線
        /// </summary>
        public bool CenterLine { get; set; }

        /// <summary>
        /// 横断測量
        /// </summary>
        public bool XSection { get; set; }

        /// <summary>
        /// 座標
        /// </summary>
        public bool Coordinate { get; set; }

        /// <summary>
        /// 詳細
        /// </summary>
        public bool Detail { get; set; }

        /// <summary>
        /// 背景画像
        /// </summary>
        public bool BackGround { get; set; }

        /// <summary>
        /// 値を読み込みます。
        /// </summary>
        public void Read()
        {
            // Each property is fetched by its value name under the current key, with the matching
            // DefaultValue entry passed as the last argument, and every property is overwritten.
            Rotation = RegistryMgr.GetValue(RegKeyName, RotationReg, DefaultValue.Rotation);
            Scale = RegistryMgr.GetValue(RegKeyName, ScaleReg, DefaultValue.Scale);
            PointName = RegistryMgr.GetValue(RegKeyName, PointNameReg, DefaultValue.PointName);
            CenterLine = RegistryMgr.GetValue(RegKeyName, CenterLineReg, DefaultValue.CenterLine);
            XSection = RegistryMgr.GetValue(RegKeyName, XSectionReg, DefaultValue.XSection);
            Coordinate = RegistryMgr.GetValue(RegKeyName, CoordinateReg, DefaultValue.Coordinate);
            Detail = RegistryMgr.GetValue(RegKeyName, DetailReg, DefaultValue.Detail);
            BackGround = RegistryMgr.GetValue(RegKeyName, BackGroundReg, DefaultValue.BackGround);
        }

        /// <summary>
        /// Refreshes only Detail from storage and leaves the other seven properties as they are.
        /// </summary>
        public void ReadDetail()
        {
            Detail = RegistryMgr.GetValue(RegKeyName, DetailReg, DefaultValue.Detail);
        }
        /// <summary>
        /// 値を書き込みます。
        /// </summary>
        public void Write()
        {
            // Each property is written under its own value name, with the matching default as the
            // last argument. The properties themselves are not changed, so Write can be repeated
            // with the same result.
            RegistryMgr.SetValue(RegKeyName, RotationReg, Rotation, DefaultValue.Rotation);
            RegistryMgr.SetValue(RegKeyName, ScaleReg, Scale, DefaultValue.Scale);
            RegistryMgr.SetValue(RegKeyName, PointNameReg, PointName, DefaultValue.PointName);
            RegistryMgr.SetValue(RegKeyName, CenterLineReg, CenterLine, DefaultValue.CenterLine);
            RegistryMgr.SetValue(RegKeyName, XSectionReg, XSection, DefaultValue.XSection);
            RegistryMgr.SetValue(RegKeyName, CoordinateReg, Coordinate, DefaultValue.Coordinate);
            RegistryMgr.SetValue(RegKeyName, DetailReg, Detail, DefaultValue.Detail);
            RegistryMgr.SetValue(RegKeyName, BackGroundReg, BackGround, DefaultValue.BackGround);
        }
        public void Clear()
        {
            // Writes the default for each listed value name straight to storage. The properties of
            // this instance keep their current values until Read is called again.
            RegistryMgr.SetValue(RegKeyName, RotationReg, DefaultValue.Rotation, DefaultValue.Rotation);
            RegistryMgr.SetValue(RegKeyName, ScaleReg, DefaultValue.Scale, DefaultValue.Scale);
            RegistryMgr.SetValue(RegKeyName, PointNameReg, DefaultValue.PointName, DefaultValue.PointName);
            RegistryMgr.SetValue(RegKeyName, CenterLineReg, DefaultValue.CenterLine, DefaultValue.CenterLine);
            RegistryMgr.SetValue(RegKeyName, XSectionReg, DefaultValue.XSection, DefaultValue.XSection);
            RegistryMgr.SetValue(RegKeyName, CoordinateReg, DefaultValue.Coordinate, DefaultValue.Coordinate);
            RegistryMgr.SetValue(RegKeyName, BackGroundReg, DefaultValue.BackGround, DefaultValue.BackGround);
        }
        #endregion 公開メソッド

        #region プロパティ

        /// <summary>
        /// Read-only view of the key path: it can only be set through the constructor, so an
        /// instance keeps one key for its whole life.
        /// </summary>
        private string RegKeyName
        {
            get { return _RegKeyName; }
        }

        #endregion プロパティ

        #region レジストリキー

        // 縦横回転
        private const string RotationReg = "Azimuth";
        // 縮尺表示
        private const string ScaleReg = "Scale";
        // 点名
        private const string PointNameReg = "PointName";
        // 中心線
        private const string CenterLineReg = "CenterLine";
        // 横断測量
        private const string XSectionReg = "XSection";
        // 座標
        private const string CoordinateReg = "Coordinate";
        // 詳細
        private const string DetailReg = "Detail";
        // 背景
        private const string BackGroundReg = "BackGround";

        #endregion レジストリキー

        #region フィールド 

        /// <summary>
        /// This initializer runs before either constructor body, so the default path holds unless
        /// the keyName constructor gives a non-empty name.
        /// </summary>
        private string _RegKeyName = _keyNameDef;

        #endregion フィールド

        #region デフォルト値

        /// <summary>
        /// デフォルト値を管理するクラスです。
        /// </summary>
        private class DefaultValue
        {
            /// <summary>
            /// Values used at construction and passed to every storage call: rotation R0, and every
            /// display flag true except XSection, which is false.
            /// </summary>
            public static readonly CadControl.Rotation Rotation = CadControl.Rotation.R0;        // 縦横回転
            public static readonly bool Scale = true;                                            // 縮尺表示
            public static readonly bool PointName = true;                                        // 点名
            public static readonly bool CenterLine = true;                                       // 中心線
            public static readonly bool XSection = false;                                        // 横断測量
            public static readonly bool Coordinate = true;                                       // 座標
            public static readonly bool Detail = true;                                           // 詳細
            public static readonly bool BackGround = true;                                       // 背景
        }

        #endregion
    }
} //end of ObveDex.Mobile.App
