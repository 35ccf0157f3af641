using ObveDex.Mobile.App;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// アプリケーション命令.
    /// </summary>
    public enum AppPackage
    {
        /// <summary>
        /// トータルステーション操作.
        /// </summary>
        TSBasic = 0,
        /// <summary>
        /// 出力操作.
        /// </summary>
        FormControl = 1,
        SurveyOptFormCtrl = FormControl,
        /// <summary>
        /// 墨打ち操作.
        /// </summary>
        Tsuikai = 2,
        SurveyOptTsuikai = Tsuikai,
        /// <summary>
        /// GNSS操作.
        /// </summary>
        GNSSBasic = 3,
        /// <summary>
        /// 帳票操作.
        /// </summary>
        Output = 4,
        /// <summary>
        /// スキャナ操作.
        /// </summary>
        Scanner = 5,
        /// <summary>
        /// 複数点観測操作（旧GNSS Ledger）.
        /// </summary>
        GNSS_Ledger = 6,
        /// <summary>
        /// RXTランドサーベイ操作（旧GNSS R12i）.
        /// </summary>
        GNSS_R12i = 7,
        /// <summary>
        /// 出来形操作.
        /// </summary>
        Surface = 8,
        MainMenuOptSurface = Surface,
        /// <summary>
        /// 出来形ロード操作.
        /// </summary>
        Road = 9,
        /// <summary>
        /// Demo部署用.
        /// </summary>
        Demo = 10,
        /// <summary>
        /// 開発用Focus搭載調査.
        /// </summary>
        Dev_TS_Focus = 11,
        /// <summary>
        /// 開発用SPS搭載調査.
        /// </summary>
        Dev_TS_SPS = 12,
        /// <summary>
        /// 開発用Sシリーズ測量機測量.
        /// </summary>
        Dev_TS_S = 13,
        /// <summary>
        /// 開発用RTS.
        /// </summary>
        Dev_TS_RTS = 14,
        /// <summary>
        /// 開発用Sxシリーズ測量機測量.
        /// </summary>
        Dev_TS_SX = 15,
        /// <summary>
        /// 開発用Nikon測量機測量.
        /// </summary>
        Dev_TS_Bellerio = 16,
        /// <summary>
        /// 開発用GNSS測量(Sシリーズ搭載).
        /// </summary>
        Dev_GNSS_SP = 17,
        /// <summary>
        /// 開発用GNSS測量(R-4s搭載).
        /// </summary>
        Dev_GNSS_R4s = 18,
        /// <summary>
        /// 開発用GNSS測量(DA2搭載).
        /// </summary>
        Dev_GNSS_DA2 = 19,
        /// <summary>
        /// 開発用GNSS測量(R搭載).
        /// </summary>
        Dev_GNSS_R = 20,
        /// <summary>
        /// 開発用GNSS測量(マルチオーダ搭載).
        /// </summary>
        Dev_GNSS_SPS = 21,
        /// <summary>
        /// 提案部署用_東日本方法.
        /// </summary>
        SalesDept_ST = 22,
        /// <summary>
        /// 提案部署用_RTSサポート方法.
        /// </summary>
        SalesDept_BSS = 23,
        /// <summary>
        /// 提案部署用_土木事業部.
        /// </summary>
        SalesDept_NCD = 24,
        /// <summary>
        /// 提案部署用_建築事業部.
        /// </summary>
        SalesDept_NSD = 25,
        /// <summary>
        /// 開発部署用.
        /// </summary>
        AutoFocus = 26,
        FocusAuto = AutoFocus,
        /// <summary>
        /// アクセス回数限定のための物.
        /// </summary>
        Limited = 27,
        /// <summary>
        /// 開発用Ri搭載調査.
        /// </summary>
        Dev_TS_Ri = 28,
        JobRoadSelect = Road,
        Master = 30,
        TSOffset = 31,
        USBOUT = Output,
        UtilityIntersectionCalc = 33,
        UtilityOptBellerioWorld = 34,
    }
}
