namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Mainから呼び出されるインスタンス
    /// </summary>
    public enum DrawableType
    {
        /// <summary>
        /// メインメニュー、ジョブマネージャ
        /// </summary>
        MainMenu_JobManager = 0x0000,
        /// <summary>
        /// メインメニュー、座標データ
        /// </summary>
        MainMenu_CoordinateData,
        /// <summary>
        /// メインメニュー、路線データ
        /// </summary>
        MainMenu_RoadManager,
        /// <summary>
        /// メインメニュー、設計データ
        /// </summary>
        MainMenu_DesignData,
        /// <summary>
        /// 観測データ
        /// </summary>
        ObservationData,
        /// <summary>
        /// 観測(GNSS)データ
        /// </summary>
        ObservationGNSSData,
        /// <summary>
        /// メインメニュー、データ入出力
        /// </summary>
        MainMenu_DataIO,
        /// <summary>
        /// メインメニュー、ログファイル入力
        /// </summary>
        MainMenu_Log,
        /// <summary>
        /// メインメニュー、測器設置
        /// </summary>
        MainMenu_StationSetup,
        /// <summary>
        /// メインメニュー、設計座標データ
        /// </summary>
        MainMenu_DesignCenterData,
        /// <summary>
        /// メインメニュー、設計鉛直データ
        /// </summary>
        MainMenu_DesignVerticalData,
        /// <summary>
        /// メインメニュー、設計横断データ
        /// </summary>
        MainMenu_DesignXSectionData,
        /// <summary>
        /// メインメニュー、IP座標
        /// </summary>
        MainMenu_RoadIPCoord,
        /// <summary>
        /// メインメニュー、IP角距
        /// </summary>
        MainMenu_RoadIPAngDist,
        /// <summary>
        /// メインメニュー、BC-DH
        /// </summary>
        MainMenu_RoadBearDist,
        /// <summary>
        /// メインメニュー、BC要素
        /// </summary>
        MainMenu_RoadElem,
        /// <summary>
        /// メニュー、データ入力
        /// </summary>
        MainMenu_DataIn,
        /// <summary>
        /// メニュー、データ出力
        /// </summary>
        MainMenu_DataOut,
        /// <summary>
        /// 観測記録
        /// </summary>
        ObservationFormControl,
        /// <summary>
        /// 観測記録、管理データ
        /// </summary>
        ObservationFormCtrl_ControlData,
        /// <summary>
        /// 観測記録、作業情報
        /// </summary>
        ObservationFormCtrl_UserData,
        /// <summary>
        /// 観測記録、自由情報
        /// </summary>
        ObservationFormCtrl_RegioData,
        /// <summary>
        /// メインメニュー、ジョブ
        /// </summary>
        MainMenu_Job,
        /// <summary>
        /// メインメニュー、測量
        /// </summary>
        MainMenu_Survey,
        /// <summary>
        /// メインメニュー、出来形管理
        /// </summary>
        MainMenu_Stakeout,
        /// <summary>
        /// メインメニュー、計算
        /// </summary>
        MainMenu_Cogo,
        /// <summary>
        /// メインメニュー、測器情報
        /// </summary>
        MainMenu_Utility,
        /// <summary>
        /// メインメニュー、アンテナ計算
        /// </summary>
        MainMenu_Antenna,
        /// <summary>
        /// アンテナ高 計算
        /// </summary>
        icon_naviPos,
        /// <summary>
        /// 器械点の設定
        /// </summary>
        StationKnown,
        /// <summary>
        /// 後方交会法
        /// </summary>
        StationResectionPoints,
        /// <summary>
        /// 器械点の設定
        /// </summary>
        StationKnownLine,
        /// <summary>
        /// レベル観測
        /// </summary>
        StationBenchmark,
        /// <summary>
        /// 後方視通ベイ確認
        /// </summary>
        StationBSCheck,
        /// <summary>
        /// ゼロセット
        /// </summary>
        StationZeroSet,
        /// <summary>
        /// 既知点入力
        /// </summary>
        StationDataImport,
        /// <summary>
        /// 情報
        /// </summary>
        MainMenu_info,
        /// <summary>
        /// 基本観測
        /// </summary>
        SurveyBasicMeasure,
        /// <summary>
        /// フォームコントローラ―
        /// </summary>
        SurveyFormCtrl,
        /// <summary>
        /// 断面観測
        /// </summary>
        SurveyXSection,
        /// <summary>
        /// 追加観測
        /// </summary>
        SurveyTsuikai,
        /// <summary>
        /// 斜面角度
        /// </summary>
        SurveySlope,
        /// <summary>
        /// 遠隔三次元観測
        /// </summary>
        SurveyRemote,
        /// <summary>
        /// オフセット測量 LINE
        /// </summary>
        SurveyOffsetLine,
        /// <summary>
        /// オフセット測量 ARC
        /// </summary>
        SurveyOffsetArc,
        /// <summary>
        /// 出来形管理観測 BM後視距離・TPO-OFF
        /// </summary>
        SurveyAsBuilt,
        /// <summary>
        /// 基本観測[GNSS]
        /// </summary>
        SurveyBasicMeasureGNSS,
        /// <summary>
        /// フォームコントローラ―[GNSS]
        /// </summary>
        SurveyFormCtrlGNSS,
        /// <summary>
        /// 断面観測[GNSS]
        /// </summary>
        SurveyXSectionGNSS,
        /// <summary>
        /// 遠隔三次元観測[GNSS]
        /// </summary>
        SurveyRemoteGNSS,
        /// <summary>
        /// オフセット測量 LINE[GNSS]
        /// </summary>
        SurveyOffsetLineGNSS,
        /// <summary>
        /// オフセット測量 ARC[GNSS]
        /// </summary>
        SurveyOffsetArcGNSS,
        /// <summary>
        /// 出来形管理観測 BM後視距離・TPO-OFF[GNSS]
        /// </summary>
        SurveyAsBuiltGNSS,
        /// <summary>
        /// 座標計算・オフセット角
        /// </summary>
        OfsAngle,
        /// <summary>
        /// カラム中心計算観測
        /// </summary>
        OfsColumnCenterCalc,
        /// <summary>
        /// カラム中心目視
        /// </summary>
        OfsColumnCenterSight2,
        /// <summary>
        /// 自動追加観測
        /// </summary>
        SurveyTsuikaiAuto,
        /// <summary>
        /// ハーフ追加観測
        /// </summary>
        SurveyTsuikaiHalf,
        /// <summary>
        /// RMT観測
        /// </summary>
        SurveyREM,
        /// <summary>
        /// 放射のみ
        /// </summary>
        SurveyRDMRadial,
        /// <summary>
        /// 放射＋光波
        /// </summary>
        SurveyRDMContinue,
        /// <summary>
        /// 放射のみ[GNSS]
        /// </summary>
        SurveyRDMRadialGNSS,
        /// <summary>
        /// 放射＋光波[GNSS]
        /// </summary>
        SurveyRDMContinueGNSS,
        /// <summary>
        /// 座標
        /// </summary>
        MainMenu_XSectionRadialCoord,
        /// <summary>
        /// 路線
        /// </summary>
        MainMenu_XSectionRadialRoad,
        /// <summary>
        /// 高さ
        /// </summary>
        MainMenu_XSectionRadialHight,
        /// <summary>
        /// 座標[GNSS]
        /// </summary>
        MainMenu_XSectionRadialCoordGNSS,
        /// <summary>
        /// 路線[GNSS]
        /// </summary>
        MainMenu_XSectionRadialRoadGNSS,
        /// <summary>
        /// 点検結果記録
        /// </summary>
        SurveyInspectorCheck,
        /// <summary>
        /// 点検結果記録[GNSS]
        /// </summary>
        SurveyInspectorCheckGNSS,
        /// <summary>
        /// TS観測リスト
        /// </summary>
        MeasureList_TS,
        /// <summary>
        /// GNSS観測リスト
        /// </summary>
        MeasureList_GNSS,
        /// <summary>
        /// 記録済み座標
        /// </summary>
        CoordList,
        /// <summary>
        /// 座標計算出来形
        /// </summary>
        StakeoutCoord,
        /// <summary>
        /// 路線計算出来形
        /// </summary>
        StakeoutRoad,
        /// <summary>
        /// 小運搬
        /// </summary>
        MainMenu_BatterRail,
        /// <summary>
        /// 座標-角距オフセット計算出来形
        /// </summary>
        StakeoutAngleDist,
        /// <summary>
        /// 等間隔分割計算出来形
        /// </summary>
        StakeoutDivision,
        /// <summary>
        /// 座標計算出来形(Point)
        /// </summary>
        StakeoutCoordPoint,
        /// <summary>
        /// 座標計算出来形(List)
        /// </summary>
        StakeoutCoordList,
        /// <summary>
        /// 路線計算出来形(Point)
        /// </summary>
        StakeoutRoadPoint,
        /// <summary>
        /// 路線計算出来形(List)
        /// </summary>
        StakeoutRoadList,
        /// <summary>
        /// 等間隔分割計算出来形（円弧寸法指定）
        /// </summary>
        StakeoutDivisionArc,
        /// <summary>
        /// 等間隔分割計算出来形（半径寸法指定）
        /// </summary>
        StakeoutDivisionRadius,
        /// <summary>
        /// 座標-オフセット-計算XYZ出来形
        /// </summary>
        StakeoutOffset,
        /// <summary>
        /// 座標-コーナー-座標出来形
        /// </summary>
        StakeoutCorner,
        /// <summary>
        /// ２直線交点
        /// </summary>
        MainMenu_CogoIntersection,
        /// <summary>
        /// オフセット点
        /// </summary>
        MainMenu_CogoOffsetPoint,
        /// <summary>
        /// 平面積計算
        /// </summary>
        MainMenu_CogoArea,
        /// <summary>
        /// 座標-器械点変換
        /// </summary>
        MainMenu_CogoRawCoordExchange,
        /// <summary>
        /// 路線と座標の変換
        /// </summary>
        MainMenu_CogoRoadRefPoint,
        /// <summary>
        /// 横断幅杭
        /// </summary>
        MainMenu_CogoWidthStake,
        /// <summary>
        /// 座標 → 角距
        /// </summary>
        MainMenu_CogoCoord2Raw,
        /// <summary>
        /// 角距 → 座標
        /// </summary>
        MainMenu_CogoRaw2Coord,
        /// <summary>
        /// 座標から交点計算
        /// </summary>
        MainMenu_CogoIntersection4P,
        /// <summary>
        /// 直線と路線から交点計算
        /// </summary>
        MainMenu_CogoIntersectionCL,
        /// <summary>
        /// 路線と路線から交点計算
        /// </summary>
        MainMenu_CogoIntersectionCC,
        /// <summary>
        /// 直線とオフセット点から交点計算
        /// </summary>
        MainMenu_CogoIntersectionPT,
        /// <summary>
        /// 仕様設定
        /// </summary>
        MainMenu_CommSettings,
        /// <summary>
        /// プリズム・機種
        /// </summary>
        MainMenu_ModelConfig,
        /// <summary>
        /// 初期設定
        /// </summary>
        MainMenu_InitialSettings,
        /// <summary>
        /// アプリケーション設定
        /// </summary>
        MainMenu_AppSettings,
        /// <summary>
        /// 本体設定
        /// </summary>
        MainMenu_HardSettings,
        /// <summary>
        /// 登録番号
        /// </summary>
        MainMenu_RegString,
        /// <summary>
        /// 登録コード入力
        /// </summary>
        MainMenu_RegCode,
        /// <summary>
        /// 転送・座標登録
        /// </summary>
        MainMenu_TransferCoord,
        /// <summary>
        /// 機械改差及び偏心
        /// </summary>
        MainMenu_Calibration2,
        /// <summary>
        /// スキャン
        /// </summary>
        MainMenu_Scan,
        /// <summary>
        /// 器械点の設定
        /// </summary>
        MainMenu_StationSetupSettings,
        /// <summary>
        /// Every member after MainMenu_JobManager takes the previous value plus one, so inserting
        /// or removing an entry anywhere above the end renumbers everything below it. Any stored or
        /// persisted number would then name a different screen or icon. New entries are only
        /// harmless when added after Icon_TeleDisabled.
        /// </summary>
        MainMenu_FormCtrlSettings,
        /// <summary>
        /// 断面
        /// </summary>
        MainMenu_XSectionRadialSettings,
        /// <summary>
        /// 出来形
        /// </summary>
        MainMenu_StakeoutSettings,
        /// <summary>
        /// ロックアンドゴー
        /// </summary>
        MainMenu_LockAndGo,
        /// <summary>
        /// From here the list moves from screen identifiers to image and icon identifiers. They
        /// share one number sequence with the screens, so the split is only a convention and no
        /// value range separates the two kinds.
        /// </summary>
        AppMain,
        /// <summary>
        /// None is an ordinary member in the middle of the sequence, not zero. Code that treats
        /// default(DrawableType) as "nothing" gets MainMenu_JobManager, because that member is the
        /// one equal to 0.
        /// </summary>
        None,
        /// <summary>
        /// TS and brimeto carry no summary. Their meaning comes only from the code that uses them,
        /// so keep their relative position unchanged.
        /// </summary>
        TS,
        brimeto,
        /// <summary>
        /// Icon_More, Icon_Scale and Icon_North are consecutive. Code that steps from one to the
        /// next by adding 1 relies on this order.
        /// </summary>
        Icon_More,
        Icon_Scale,
        Icon_North,
        /// <summary>
        /// Cancel is an image identifier here, not a dialog result. It has no relation to any
        /// framework enum with the same name.
        /// </summary>
        Cancel,
        /// <summary>
        /// About
        /// </summary>
        About_Image,
        /// <summary>
        /// The three job icons stay adjacent so that current, reference and plain job states map to
        /// neighbouring values.
        /// </summary>
        Icon_Job_Current,
        Icon_Job_Reference,
        Icon_Job,
        /// <summary>
        /// Line and Curve are drawing images. They are separate from the LineType enum, whose
        /// Straight and Curve members start again at 0.
        /// </summary>
        Line,
        Curve,
        /// <summary>
        /// 変位あり
        /// </summary>
        ChangedPoint,
        /// <summary>
        /// 座標同期
        /// </summary>
        SyncFile,
        /// <summary>
        /// Binder and the Menu_ entries that follow have no summary. Reordering them changes every
        /// value after them just as much as reordering documented entries does.
        /// </summary>
        Binder,
        Menu_LaserPointer,
        Menu_TrackLight,
        Menu_ReticleLight,
        /// <summary>
        /// Menu_AutoLock stays directly before AutoFocus. Keep the menu toggles together if a loop
        /// walks them by value.
        /// </summary>
        Menu_AutoLock,
        /// <summary>
        /// オートフォーカス
        /// </summary>
        AutoFocus,
        /// <summary>
        /// Menu_Bubble through Menu_TSMode form one run of five consecutive values.
        /// </summary>
        Menu_Bubble,
        Menu_Turn,
        Menu_Search,
        Menu_JoyStick,
        Menu_TSMode,
        /// <summary>
        /// 接続
        /// </summary>
        icon_serial,
        /// <summary>
        /// ジョブ
        /// </summary>
        icon_menu01,
        /// <summary>
        /// 計測設定
        /// </summary>
        icon_menu02,
        /// <summary>
        /// 作業担当
        /// </summary>
        icon_menu03,
        /// <summary>
        /// 計算
        /// </summary>
        icon_menu05,
        /// <summary>
        /// 傾斜
        /// </summary>
        StatusBar_Tilt_Off,
        /// <summary>
        /// 傾斜
        /// </summary>
        StatusBar_Tilt_Stable,
        /// <summary>
        /// 傾斜
        /// </summary>
        StatusBar_Tilt_Stable1,
        /// <summary>
        /// 傾斜
        /// </summary>
        StatusBar_Tilt_Moving,
        /// <summary>
        /// レーザーポインター
        /// </summary>
        StatusBar_LaserPointer_Off,
        /// <summary>
        /// StatusBar_LaserPointer_On directly follows _Off. Code that selects between the two with
        /// Off plus a 0 or 1 offset depends on that adjacency. The same holds for the TrackLight
        /// pair.
        /// </summary>
        StatusBar_LaserPointer_On,
        /// <summary>
        /// トラッキングライト
        /// </summary>
        StatusBar_TrackLight_Off,
        /// <summary>
        /// StatusBar_TrackLight_On is Off plus one, matching the laser pointer pair above.
        /// </summary>
        StatusBar_TrackLight_On,
        /// <summary>
        /// サーチ範囲
        /// </summary>
        StatusBar_SearchLock_Off,
        /// <summary>
        /// Lock, Unlock1 and the auto-lock animation directly follow StatusBar_SearchLock_Off,
        /// giving one off state and three active states in a row.
        /// </summary>
        StatusBar_SearchLock_Lock,
        StatusBar_SearchLock_Unlock1,
        /// <summary>
        /// StatusBar_Animation_AutoLock sits inside the search-lock run, not in a separate
        /// animation group.
        /// </summary>
        StatusBar_Animation_AutoLock,
        /// <summary>
        /// ケーブル断線
        /// </summary>
        StatusBar_Connection_Lost,
        /// <summary>
        /// 電源
        /// </summary>
        StatusBar_BattAC,
        /// <summary>
        /// StatusBar_Batt0 to StatusBar_Batt5 are six consecutive values. A battery level of 0 to 5
        /// maps onto them as StatusBar_Batt0 plus the level, so a level of 3 gives StatusBar_Batt3.
        /// A level outside 0 to 5 would land on an unrelated member: level 6 gives
        /// StatusBar_BtConnected.
        /// </summary>
        StatusBar_Batt0,
        /// <summary>
        /// Keep the battery steps contiguous and in rising order. StatusBar_BattAC sits just before
        /// StatusBar_Batt0, so StatusBar_Batt0 minus one is the AC image, not a further level.
        /// </summary>
        StatusBar_Batt1,
        StatusBar_Batt2,
        StatusBar_Batt3,
        StatusBar_Batt4,
        /// <summary>
        /// StatusBar_Batt5 is the last battery step. The Bluetooth images follow immediately.
        /// </summary>
        StatusBar_Batt5,
        /// <summary>
        /// Bluetooth
        /// </summary>
        StatusBar_BtConnected,
        /// <summary>
        /// Bluetooth
        /// </summary>
        StatusBar_BtNotConnected,
        /// <summary>
        /// Video
        /// </summary>
        StatusBar_video,
        /// <summary>
        /// ステータスライト
        /// </summary>
        StatusBar_Statuslight,
        /// <summary>
        /// 機器アイコン
        /// </summary>
        StatusBar_Startup,
        /// <summary>
        /// チェックボックスON
        /// </summary>
        CheckOn,
        /// <summary>
        /// チェックボックスON
        /// </summary>
        CheckOn_Yellow,
        /// <summary>
        /// チェックボックスON
        /// </summary>
        CheckOn_Green,
        /// <summary>
        /// チェックボックスON
        /// </summary>
        CheckOn_Red,
        /// <summary>
        /// チェックボックスON
        /// </summary>
        CheckOn_Black,
        /// <summary>
        /// チェックボックスOFF
        /// </summary>
        CheckOff,
        /// <summary>
        /// チェックボックスOFF
        /// </summary>
        CheckOff_Yellow,
        /// <summary>
        /// チェックボックスOFF
        /// </summary>
        CheckOff_Green,
        /// <summary>
        /// チェックボックスOFF
        /// </summary>
        CheckOff_Red,
        /// <summary>
        /// チェックボックスOFF
        /// </summary>
        CheckOff_Black,
        /// <summary>
        /// ラジオボタン
        /// </summary>
        Icon_RadioOn,
        /// <summary>
        /// ラジオボタン
        /// </summary>
        Icon_RadioOff,
        /// <summary>
        /// These arrow and menu images have no summary. Their values depend only on their position
        /// in the sequence.
        /// </summary>
        icon_arrowDown,
        icon_arrowRight,
        icon_hamburger,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordBase,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordBaseGNSS,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordBM,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordPrime,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordObserve,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordSO,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordCalc,
        /// <summary>
        /// 座標
        /// </summary>
        Icon_CoordUndefined,
        /// <summary>
        /// 点検結果記録画像
        /// </summary>
        Targetpo,
        /// <summary>
        /// The six point colours are consecutive, from PointGreen to PointGray.
        /// </summary>
        PointGreen,
        PointRed,
        PointYellow,
        PointBlack,
        PointBlue,
        PointGray,
        /// <summary>
        /// 使用値候補
        /// </summary>
        Icon_PoleObserve,
        /// <summary>
        /// FCtrlYellow, FCtrlRed and FCtrlGreen are ordered differently from the PointGreen group
        /// above. Do not assume the same colour sits at the same offset in both groups.
        /// </summary>
        FCtrlYellow,
        FCtrlRed,
        FCtrlGreen,
        /// <summary>
        /// 基本観測４種
        /// </summary>
        Measure_Sigma,
        /// <summary>
        /// The Measure_ images continue the run started by Measure_Sigma. Insert nothing between
        /// them if code indexes the group from its first member.
        /// </summary>
        Measure_ColonSDAve,
        Measure_ColonCorr,
        Measure_Colon,
        Measure_BtnNonPrism,
        Measure_BtnPrism,
        Measure_HeightTarget,
        Measure_PrismPrm,
        /// <summary>
        /// プリズム
        /// </summary>
        Prism,
        /// <summary>
        /// 座標-角距オフセット計算
        /// </summary>
        Icon_Flip,
        /// <summary>
        /// The six stakeout arrows are consecutive: up, right, left, front, down, back. The order
        /// is not a clockwise sequence, so a direction index has to follow this exact order.
        /// </summary>
        StakeArrowUp,
        StakeArrowRight,
        StakeArrowLeft,
        StakeArrowFront,
        StakeArrowDown,
        StakeArrowBack,
        /// <summary>
        /// Icon_NaviHead and Icon_NaviNorth differ from icon_naviHead and icon_naviNorth only by
        /// case. Enum names are case-sensitive, so these are four distinct members with four
        /// distinct values.
        /// </summary>
        Icon_NaviHead,
        Icon_NaviNorth,
        Icon_Minus,
        Icon_Plus,
        /// <summary>
        /// Lower-case counterparts of the navigation icons above. They must not be merged or
        /// renamed to match, because each keeps its own number.
        /// </summary>
        icon_naviNorth,
        icon_naviHead,
        /// <summary>
        /// Icon_NaviDir1 to Icon_NaviDir4 are four consecutive values, so a direction index 0 to 3
        /// maps onto them as Icon_NaviDir1 plus the index.
        /// </summary>
        Icon_NaviDir1,
        Icon_NaviDir2,
        Icon_NaviDir3,
        Icon_NaviDir4,
        /// <summary>
        /// 座標計算出来形
        /// </summary>
        StakeoutArcGNSS,
        /// <summary>
        /// Icon_StartupAR has no summary and stands alone between the stakeout and Bluetooth
        /// images.
        /// </summary>
        Icon_StartupAR,
        /// <summary>
        /// 接続
        /// </summary>
        icon_bluetooth,
        /// <summary>
        /// BluetoothRadioBridge comes before the three signal-quality images. The quality images
        /// therefore do not start at the first Bluetooth-related value.
        /// </summary>
        BluetoothRadioBridge,
        /// <summary>
        /// スキャン
        /// </summary>
        BluetoothExcellent,
        /// <summary>
        /// BluetoothExcellent, BluetoothGood and BluetoothBad run from best to worst in rising
        /// value.
        /// </summary>
        BluetoothGood,
        BluetoothBad,
        /// <summary>
        /// スキャン
        /// </summary>
        Scan_Delete,
        /// <summary>
        /// The scan images stay in one run. Scan_360, Scan_270, Scan_180 and Scan_090 descend in
        /// angle while rising in value.
        /// </summary>
        Scan_DeleteAll,
        Scan_Reverse,
        /// <summary>
        /// Survey_Scan sits inside the scan image run, between the edit actions and the angle
        /// images.
        /// </summary>
        Survey_Scan,
        Scan_360,
        Scan_270,
        Scan_180,
        Scan_090,
        /// <summary>
        /// 座標（設計値）
        /// </summary>
        SurveySurface,
        /// <summary>
        /// GNSS+TS
        /// </summary>
        UnderArrow,
        /// <summary>
        /// 接続
        /// </summary>
        icon_GNSSSetting,
        /// <summary>
        /// icon_app02 has no summary. Its value depends only on its position.
        /// </summary>
        icon_app02,
        /// <summary>
        /// スカイプロット(グレー)
        /// </summary>
        icon_skyplot1,
        /// <summary>
        /// スカイプロット(緑)
        /// </summary>
        icon_skyplot2,
        /// <summary>
        /// スカイプロット(黄)
        /// </summary>
        icon_skyplot3,
        /// <summary>
        /// スカイプロット(赤)
        /// </summary>
        icon_skyplot4,
        /// <summary>
        /// スカイプロット(ベース局)
        /// </summary>
        icon_skyplot5,
        /// <summary>
        /// The large skyplot images run 1 to 5 in the same order as icon_skyplot1 to icon_skyplot5.
        /// Each large image is the small one plus 5; for example, icon_skyplot3 plus 5 is
        /// icon_skyplot3_Large. That offset only holds while nothing is inserted between the two
        /// groups.
        /// </summary>
        icon_skyplot1_Large,
        icon_skyplot2_Large,
        icon_skyplot3_Large,
        icon_skyplot4_Large,
        icon_skyplot5_Large,
        /// <summary>
        /// icon_antenna and the entries after it end the skyplot block. icon_skyplot0 comes later
        /// in the list, so the skyplot images are not in numeric order starting from 0.
        /// </summary>
        icon_antenna,
        icon_satellite,
        /// <summary>
        /// The ic_action_ names follow a different naming pattern from the rest of the list but
        /// share its numbering.
        /// </summary>
        ic_action_warning,
        ic_action_flag,
        ic_action_nolimit,
        /// <summary>
        /// スカイプロット(null)
        /// </summary>
        icon_skyplot0,
        /// <summary>
        /// Skyplot0, Skyplot15 and Skyplot30 are distinct from icon_skyplot0. The numbers in their
        /// names are part of the names and are not their enum values.
        /// </summary>
        Skyplot0,
        Skyplot15,
        Skyplot30,
        /// <summary>
        /// The R12i images form one consecutive run of seven.
        /// </summary>
        R12i_icon,
        R12i,
        R12i_Bottom1,
        R12i_Bottom,
        R12i_Left,
        R12i_Right,
        R12i_Down,
        /// <summary>
        /// Bubble_CailbIMU and Bubble_Cailb are used under these exact spellings. Renaming them
        /// breaks every reference to them.
        /// </summary>
        Bubble_CailbIMU,
        Bubble_Cailb,
        /// <summary>
        /// 接続
        /// </summary>
        compe10Small1,
        /// <summary>
        /// 接続
        /// </summary>
        compe10SmallRed,
        /// <summary>
        /// 接続
        /// </summary>
        compe10Small1Red,
        /// <summary>
        /// 接続
        /// </summary>
        compe10Small,
        /// <summary>
        /// キャリブレーション
        /// </summary>
        Calibration01,
        /// <summary>
        /// ビジョン操作アイコン_ズーム拡大
        /// </summary>
        Icon_MinusVision,
        /// <summary>
        /// ビジョン操作アイコン_ズーム拡大_無効時
        /// </summary>
        Icon_MinusVisionDisabled,
        /// <summary>
        /// ビジョン操作アイコン_ズーム縮小
        /// </summary>
        Icon_PlusVision,
        /// <summary>
        /// ビジョン操作アイコン_ズーム縮小_無効時
        /// </summary>
        Icon_PlusVisionDisabled,
        /// <summary>
        /// ビジョン操作アイコン_画角 Wide
        /// </summary>
        Icon_Wide,
        /// <summary>
        /// ビジョン操作アイコン_画角 Wide
        /// </summary>
        Icon_WideDisabled,
        /// <summary>
        /// ビジョン操作アイコン_画角 Tele
        /// </summary>
        Icon_Tele,
        /// <summary>
        /// ビジョン操作アイコン_画角 Tele
        /// </summary>
        Icon_TeleDisabled,
        /// <summary>
        /// No icon: a sentinel that has no drawable file.
        /// </summary>
        none,
        // Icons of the SiteMeasure desktop screens: action bar, main menu, maps and lists.
        AboutLogo,
        CreateDatfileButton_Text_BluetoothDevice,
        DataBaseBackgroundImage240x320,
        Expansion,
        ExpansionUp,
        Ic56chart,
        Ic56hospital,
        Ic56shop,
        Ic56student,
        IconCommonSettings64,
        IconJobMenu64,
        IconKeisanMenu64,
        IconKuiMenu64,
        IconSokuryouMenu64,
        LanIcon_Direction,
        MapDirectionNorth,
        MapProperty,
        MapScale,
        MenuBackGroundImageMId48,
        MenuJobCoordinate48,
        MenuJobDataIO48,
        MenuJobDesign48,
        MenuJobLog48,
        MenuJobObservation48,
        MenuKeisanEhoukyori24,
        MenuKeisanKoten24,
        MenuKeisanMenseki24,
        MenuKeisanOhu24,
        MenuKuidashiAzkyori24,
        MenuKuidashiBunkatu24,
        MenuKuidashiCoord,
        MenuKuidashiKadoutori24,
        MenuKuidashiOfutu24,
        MenuKuidashiRoad24,
        MenuLanAppConnecting,
        MenuNwScanLib,
        MenuSokuryouAz24,
        MenuSokuryouBatter24,
        MenuSokuryouKihon24,
        MenuSokuryouOhu24,
        MenuSokuryouRemote24,
        MenuSokuryouSetting48,
        MenuSokuryouTaifunou24,
        MenuSokuryouXhou24,
        MenuSokuryouZatsu24,
        MenuSokuryouZsuikai24,
        MenuSurfaceCtrl64,
        MenuZuhenKoutensyuusei24,
        ic_tool_menu,
        lb_input,
        lb_prism,
        m050_01_mapsetup,
        scale,
        x001_lc_autolock_off,
        x001_lc_autolock_on,
        x001_lc_autolock_succeeded,
        x001_lc_battery_100,
        x001_lc_battery_20,
        x001_lc_battery_40,
        x001_lc_battery_60,
        x001_lc_battery_80,
        x001_lc_battery_charging,
        x001_lc_battery_empty,
        x001_lc_laser_off,
        x001_lc_laser_on,
        x001_lc_tilt_correct_stop,
        x001_lc_tilt_incorrect,
        x001_lc_tilt_incorrect_detectable,
        x001_tilt_correct,
        x004_lc_trackinglight_on,
        x004_lc_trackinglight_voff,
        x005_bluetooth_ellipse,
        x007_change_appearance,
        CoordSelectChecked,
        CoordSelectUnChecked,
        Icon_CoordFieldCheckSetting,
        Icon_SelectCheckOn,
        Icon_SelectCheckOff,
        MapTypeCheckOn,
        MapTypeCheckOff,
        Measure,
        MeasureGNSS,
        icon_msr_rtk_fix,
        icon_msr_rtk_error,
        icon_msr_rtk_fix_caution,
    };
}
