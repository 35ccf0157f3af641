/*
 * Holds the export settings of the data exchange screen in memory and moves them to and from the
 * registry under one key path. Read loads each of the seven properties by its value name, passing
 * the matching DefaultValue entry along, and Write stores the current property values back the
 * same way. The value-name constants, the DefaultValue entries and the properties correspond one
 * to one, so adding a setting means extending all three as well as both Read and Write. Callers
 * are expected to call Read before using the properties and Write after changing them.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// エクスポート設定入出力
    /// </summary>
    class DataExchangeExportrmIO
    {
        #region 定数

        /// <summary>
        /// レジストリ格納先
        /// </summary>
        private const string keyName = "App\\DataExchange";

        /// <summary>
        /// 出力種別
        /// </summary>
        private const string exportType = "ExportType";

        /// <summary>
        /// 出力フォーマット
        /// </summary>
        private const string exportFormat = "ExportFormat";

        /// <summary>
        /// 出力フォーマット
        /// 観測
        /// </summary>
        private const string exportFormatSurvey = "ExportFormatSurvey";

        /// <summary>
        /// 出力フォーマット
        /// 座標
        /// </summary>
        private const string exportFormatCoord = "ExportFormatCoord";

        /// <summary>
        /// 出力フォーマット
        /// 線形
        /// </summary>
        private const string exportFormatDesign = "ExportFormatDesign";

        /// <summary>
        /// 出力フォーマット
        /// ログ
        /// </summary>
        private const string exportFormatLog = "ExportFormatLog";

        /// <summary>
        /// 出力フィルタ
        /// </summary>
        private const string exportFilter = "ExportFilter";

        #endregion

        #region 初期値設定

        /// <summary>
        /// Default for each stored setting, handed to RegistryMgr together with its value name; for
        /// example a fresh export type is Coordinate, the general format is APA_Coord and the
        /// filter is off (false). Being static readonly, these values are shared by every instance.
        /// </summary>
        private class DefaultValue
        {
            /// <summary>
            /// 出力種別
            /// </summary>
            public static readonly DataExchangeExportView.ExportType ExportType = DataExchangeExportView.ExportType.Coordinate;

            /// <summary>
            /// 出力フォーマット
            /// </summary>
            public static readonly ExportFormat ExportFormat = ExportFormat.APA_Coord;

            /// <summary>
            /// 出力フォーマット
            /// 観測
            /// </summary>
            public static readonly ExportFormat ExportFormatSurvey = ExportFormat.APA_Tsuikai;

            /// <summary>
            /// 出力フォーマット
            /// 座標
            /// </summary>
            public static readonly ExportFormat ExportFormatCoord = ExportFormat.CSV_Coord;

            /// <summary>
            /// 出力フォーマット
            /// 線形
            /// </summary>
            public static readonly ExportFormat ExportFormatDesign = ExportFormat.SIMA_Road;

            /// <summary>
            /// 出力フォーマット
            /// ログ
            /// </summary>
            public static readonly ExportFormat ExportFormatLog = ExportFormat.Log_HTML;

            /// <summary>
            /// 出力フィルタ
            /// </summary>
            public static readonly bool ExportFilter = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 出力種別
        /// </summary>
        public DataExchangeExportView.ExportType ExportType { set; get; }

        /// <summary>
        /// 出力フォーマット
        /// </summary>
        public ExportFormat ExportFormat { set; get; }

        /// <summary>
        /// 出力フォーマット
        /// 観測
        /// </summary>
        public ExportFormat ExportFormatSurvey { set; get; }

        /// <summary>
        /// 出力フォーマット
        /// 座標
        /// </summary>
        public ExportFormat ExportFormatCoord { set; get; }

        /// <summary>
        /// 出力フォーマット
        /// 線形
        /// </summary>
        public ExportFormat ExportFormatDesign { set; get; }

        /// <summary>
        /// 出力フォーマット
        /// ログ
        /// </summary>
        public ExportFormat ExportFormatLog { set; get; }

        /// <summary>
        /// 出力フィルタ
        /// </summary>
        public bool ExportFilter { set; get; }

        #endregion

        #region メソッド

        /// <summary>
        /// 読込
        /// </summary>
        public void Read()
        {
            // Until Read runs, the auto-properties hold only their language defaults (the zero
            // enum value and false), not the DefaultValue entries, so an instance should be read
            // before its values are shown or written back.
            ExportType = RegistryMgr.GetValue(keyName, exportType, DefaultValue.ExportType);
            ExportFormat = RegistryMgr.GetValue(keyName, exportFormat, DefaultValue.ExportFormat);
            // Each format property has its own value name, so the survey, coordinate, design and
            // log formats are remembered separately from the general ExportFormat.
            ExportFormatSurvey = RegistryMgr.GetValue(keyName, exportFormatSurvey, DefaultValue.ExportFormatSurvey);
            ExportFormatCoord = RegistryMgr.GetValue(keyName, exportFormatCoord, DefaultValue.ExportFormatCoord);
            ExportFormatDesign = RegistryMgr.GetValue(keyName, exportFormatDesign, DefaultValue.ExportFormatDesign);
            ExportFormatLog = RegistryMgr.GetValue(keyName, exportFormatLog, DefaultValue.ExportFormatLog);
            ExportFilter = RegistryMgr.GetValue(keyName, exportFilter, DefaultValue.ExportFilter);
        }

        /// <summary>
        /// 書込
        /// </summary>
        public void Write()
        {
            // Write mirrors Read value name for value name; each stored string, such as
            // "ExportType", is what Read looks up, so changing a constant's text would leave
            // values saved under the old name unread. The DefaultValue entry is handed over with
            // each value here as well.
            RegistryMgr.SetValue(keyName, exportType, this.ExportType, DefaultValue.ExportType);
            RegistryMgr.SetValue(keyName, exportFormat, this.ExportFormat, DefaultValue.ExportFormat);
            RegistryMgr.SetValue(keyName, exportFormatSurvey, this.ExportFormatSurvey, DefaultValue.ExportFormatSurvey);
            RegistryMgr.SetValue(keyName, exportFormatCoord, this.ExportFormatCoord, DefaultValue.ExportFormatCoord);
            RegistryMgr.SetValue(keyName, exportFormatDesign, this.ExportFormatDesign, DefaultValue.ExportFormatDesign);
            RegistryMgr.SetValue(keyName, exportFormatLog, this.ExportFormatLog, DefaultValue.ExportFormatLog);
            RegistryMgr.SetValue(keyName, exportFilter, this.ExportFilter, DefaultValue.ExportFilter);
        }

        #endregion
    }
}
