namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 使用区分
    /// </summary>
    public enum AtrNo
    {
        /// <summary>
        /// None is -1 so that LogTime becomes 0 and every real field is non-negative. A check for a
        /// field index of 0 or more excludes only None.
        /// </summary>
        None = -1,
        LogTime,					// ファイル記録時刻
        /// <summary>
        /// LogTimeTUO is 1. Job_Kind is therefore 2 and the Job_ group ends with Job_Point at 25,
        /// directly under the Coord_Point = 26 anchor.
        /// </summary>
        LogTimeTUO,

        Job_Kind,					// マーク形状
        Job_DesignFile,				// 設計データ
        Job_SvFolder,				// 出力先フォルダ
        Job_ScaleFactor,			// 縮尺係数
        Job_CR,						// 地球曲率補正／気差
        Job_Temp,					// 気温
        Job_Press,					// 気圧
        Job_PrismConst,				// ﾌﾟﾘｽﾞﾑ定数
        Job_SOFT,			// ｸｰﾘﾝｸﾞｵﾌｶﾄﾘｰ
        Job_VER,					// ﾊﾞｰｼﾞｮﾝ/ﾘﾋﾞｼﾞｮﾝ番号
        Job_INST,					// 使用機器
        Job_SN,						// ｼﾘｱﾙ番号
        Job_DUN,					// 距離
        Job_AUN,					// 角度
        Job_PUN,					// 気圧
        Job_TUN,					// 気温
        Job_ZA0,					// 天頂距離補正値
        Job_VA0,					// 鉛直角無観測
        Job_COD,					// 斜距離補正値
        Job_HA0,					// 水平角無観測
        Job_TILT,					// 本体取付け傾斜補正値
        Job_DATE,					// 年月日
        Job_SPN,			// 表示点名追番表示開始番号
        Job_Point,					// 点名

        /// <summary>
        /// The explicit 26 equals the implicit count from above. Such anchors only make values
        /// visible; they stay consistent only if members above are added or removed together with a
        /// change to the anchor.
        /// </summary>
        Coord_Point = 26,		// 点名
        Coord_N,					// Ｘ座標(Ｔ１,Ｔ３基準完全系に変換し本体内で8桁に丸めた値)
        Coord_E,					// Ｙ座標(Ｔ１,Ｔ３基準完全系に変換し本体内で8桁に丸めた値)
        Coord_Z,					// Ｚ座標(Ｔ１,Ｔ３基準完全系に変換し本体内で8桁に丸めた値)
        Coord_PType,				// 点属性
        Coord_PAtrb,				// 属性区分
        Coord_PNote,				// 注記
        Coord_PKind,				// 種別
        Coord_PSource,				// 座標発生源
        Coord_Point1,				// 位置合せ用　１自分点
        Coord_P1N,					// 座標
        Coord_P1E,					// 座標
        Coord_P1Z,					// 座標
        Coord_Point2,				// 位置合せ用　２自分点
        Coord_P2N,					// 座標
        Coord_P2E,					// 座標
        Coord_P2Z,					// 座標
        Coord_Point3,				// 位置合せ用　３方向のみ実施
        Coord_P3N,					// 座標
        Coord_P3E,					// 座標
        Coord_P3Z,					// 座標
        Coord_Point4,				// 位置合せ用　４方向のみ実施
        Coord_P4N,					// 座標
        Coord_P4E,					// 座標
        Coord_P4Z,					// 座標

        /// <summary>
        /// The Coord_ group fills 26 to 50: a point name, N, E and Z, four attribute fields, a
        /// source field, then four blocks of name plus N, E and Z. That reaches Coord_P4Z at 50, so
        /// this 51 leaves no gap.
        /// </summary>
        RoadPrm_RdName = 51,		// ロード名
        RoadPrm_RdPitch,			// ロードピッチ
        RoadPrm_SelRoad ,			// 表示中のロード名
        RoadPrm_OldRoad,			// ロード名
        RoadPrm_NewRoad,			// 新規のロード名
        RoadPrm_RmvRoad,			// 削除するロード名

        SvFrm_SlopeAera = 57,		// 斜面面積
        SvFrm_PlaneArea,			// 平面面積
        SvFrm_PlnLength,			// 平均手前距離
        SvFrm_MsrLength,			// 平均測定距離
        SvFrm_DiffLength,			// 平均差

        ImpFormat = 62,			// ｲﾝﾎﾟｰﾄ書式
        ImpFile,					// ｲﾝﾎﾟｰﾄﾌｧｲﾙ

        ExpFormat = 64,			// ｴｸｽﾎﾟｰﾄ書式

        /// <summary>
        /// TSRaw_SD is anchored at 65 and the run continues without a gap to TSRaw_P2OT at 100,
        /// which matches the TSRawOfs_LftRgt = 101 anchor. Adding a member to this run without
        /// moving the anchor gives two names the value 101. The compiler accepts duplicate enum
        /// values without warning.
        /// </summary>
        TSRaw_SD = 65,		// INSTR.HT→TGL.HT斜距離(観測値)
        TSRaw_HD,			// INSTR.HT→TGL.HT水平距離(計算値)
        TSRaw_HA,			// 水平角
        TSRaw_AZ,			// 方位角
        TSRaw_VA,			// 鉛直角
        TSRaw_HT,			// 高さ
        TSRaw_OT,			// 対象高さ
        TSRaw_OTMS,			// 対象高(親機)
        TSRaw_AverageCount,	// 反射平均回数
        TSRaw_PrismConst,	// プリズム定数値
        TSRaw_TargetKind,	// ターゲットの種類
        TSRaw_MeasureAccuracy,	// 観測精度
        TSRaw_SD1,			// P1 INSTR.HT→TGL.HT斜距離(観測値)
        TSRaw_HD1,			// P1 INSTR.HT→TGL.HT水平距離(計算値)
        TSRaw_HA1,			// P1 水平角
        TSRaw_VA1,			// P1 鉛直角
        TSRaw_HT1,			// P1 高さ
        TSRaw_PrismConst1,	// P1 プリズム定数値
        TSRaw_OT1,			// P1 対象高さ
        TSRaw_SD2,			// P2 INSTR.HT→TGL.HT斜距離(観測値)
        TSRaw_HD2,			// P2 INSTR.HT→TGL.HT水平距離(計算値)
        TSRaw_HA2,			// P2 水平角
        TSRaw_VA2,			// P2 鉛直角
        TSRaw_HT2,			// P2 高さ
        TSRaw_PrismConst2,	// P2 プリズム定数値
        TSRaw_OT2,			// P2 対象高さ
        TSRaw_P1SD,			// 反射対象点1 観測斜距離
        TSRaw_P1HA,			// 反射対象点1 水平角
        TSRaw_P1VA,			// 反射対象点1 鉛直角
        TSRaw_P1HT,			// 反射対象点1 高さ
        TSRaw_P1OT,			// 反射対象点1 高さ

        TSRaw_P2SD,			// 反射対象点2 観測斜距離
        TSRaw_P2HA,			// 反射対象点2 水平角
        TSRaw_P2VA,			// 反射対象点2 鉛直角
        TSRaw_P2HT,			// 反射対象点2 高さ
        TSRaw_P2OT,			// 反射対象点2 高さ

        /// <summary>
        /// 101 matches the end of the TSRaw_ run. The TSRawOfs_ group then fills 101 to 117, which
        /// meets SvXSec_XSectionName = 118.
        /// </summary>
        TSRawOfs_LftRgt = 101,		// 左右距離（横断測量オフセットLINE用）
        TSRawOfs_FwdBk,				// 前後距離（横断測量オフセットLINE用）
        TSRawOfs_UpDwn,				// 上下(横断測量オフセットLINE用)
        TSRawOfs_COSD,				// R.P.計算斜距離（オフセットArc）
        TSRawOfs_COHA,				// R.P.計算水平角 (大文字)  オフセットArc
        TSRawOfs_COVA,				// R.P.計算鉛直角（オフセットArc）
        TSRawOfs_COHT,				// R.P.計算高さ （オフセットArc）
        TSRawOfs_P1P2,				// リファレンスポイント線距離 オフセットArc
        TSRawOfs_P2Pt,				// リファレンスポイント線オフセット芯ずれ量 オフセットArc
        TSRawOfs_P1P2Calc,			// リファレンスポイント線オフセット芯ずれ量(計算値) オフセットArc
        TSRawOfs_AHD,				// 任意水平距離（出来形管理:観測)
        TSRawOfs_ASD,				// 任意斜距離（出来形管理:観測)
        TSRawOfs_HA1,				// 水平角１
        TSRawOfs_VA1,				// 鉛直角１
        TSRawOfs_HA2,				// 水平角２
        TSRawOfs_VA2,				// 鉛直角２
        TSRawOfs_Radius,			// 中心リファレンスラインからの半径値(m)
        SvXSec_XSectionName = 118,     // 路線名
        SvXSec_Cumulative,				// 追番
        SvXSec_DateTime,				// 日時
        SvXSec_Weather,					// 天候
        SvXSec_WindForce,				// 風力
        SvXSec_Model,					// モデル
        SvXSec_Serial,					// S/N
        SvXSec_Worker,					// 作業員
        SvXSec_IPMode,					// IP法
        SvXSec_SP,						// SP高
        SvXSec_OFD,						// OFF距離
        SvXSec_CPO,						// CP→OFF距離
        SvXSec_HBMode,					// 縦断位置の読み方
        SvXSec_WSD,						// 後視距離
        SvXSec_MPT,						// 点検図番号
        SvXSec_DIR,						// 景観単位の点数
        SvXSec_SL,						// 測線名

        /// <summary>
        /// SvXSec_ fills 118 to 134, so this 135 leaves no gap.
        /// </summary>
        SvAsBLT_Direction = 135,		// 方向 断面名
        SvAsBLT_CenterSL,				// センターSL名 断面追加
        SvAsBLT_SlopeCL ,				// SLOPECL
        SvAsBLT_Width,					// 幅
        SvAsBLT_Slope,					// 法面勾配
        SvAsBLT_CntN,					// 中心CP X座標値
        SvAsBLT_CntE,					// 中心CP Y座標値
        SvAsBLT_CntZ,					// 中心CP Z座標値
        SvAsBLT_TLAngle,				// 始点CPから水平角

        SvSlp_ObsMethod = 144,			// 観測手法
        SvSlp_SlopeArea,				// 斜面面積
        SvSlp_PlaneArea,				// 平面面積

        /// <summary>
        /// SvSlp_ takes 144 to 146, so this 147 leaves no gap. SvRmt_ then fills 147 to 154,
        /// meeting the 155 anchor below.
        /// </summary>
        SvRmt_RObsMethod = 147,		// 観測手法
        SvRmt_RSD,					// 斜距離
        SvRmt_RVD,					// 鉛直距離
        SvRmt_RHD,					// 水平距離
        SvRmt_RAZ,					// TS位置から逆側の測距点への方位角
        SvRmt_SE,					// 局所水平面上での勾配(%)
        SvRmt_RGD,					// TS位置から測距点までの水平距離
        SvRmt_HM,					// GNSS観測中に受光レベルを非表示

        SvOfsL_CPointCoordSetting = 155,	// センターリファレンスラインCPの座標登録
        SvOfsL_Ha,							// Line角度
        SvOfsL_Length,						// Line長さ
        SvOfsL_Width,						// Line幅
        SvOfsL_Height,						// Line高さ
        SvOfsL_DH,							// 水平位置
        SvOfsL_REF,							// 参照

        SvOfsC_DefCurve = 162,				// 測設位置指定方法
        SvOfsC_HA1,                         // HA1
        SvOfsC_HA2,                         // HA2
        SvOfsC_ArcLeng,						// 円弧長
        SvOfsC_Radius,						// 半径
        SvOfsC_CPointCoordSetting,			// CP1 Coordinate Setting

        SvColl_ObsMethod = 168,				// 観測手法 Surface

        /// <summary>
        /// SvFrm_SecSelection reuses the SvFrm_ prefix of the 57 group but starts a separate block
        /// at 169. It runs to SvFrm_MST at 191, which meets the 192 anchor.
        /// </summary>
        SvFrm_SecSelection = 169,			// 工事進行基準日付
        SvFrm_ConstName,					// 工事名
        SvFrm_WorkerType,					// 作業種類
        SvFrm_WatCher,						// 立会人
        SvFrm_Remarks,						// 備考
        SvFrm_ObsPoint,						// 観測点
        SvFrm_FObsMethod,					// 観測手法　基本観測
        SvFrm_DPoint,						// 設計点
        SvFrm_OPCD,							// OFF-CP距離
        SvFrm_DFSL,							// 設計ロード
        SvFrm_DFCL,							// 設計センター
        SvFrm_DFXSEC,						// 設計断面
        SvFrm_SD,							// 観測値斜距離
        SvFrm_DFSD,							// 設計斜距離
        SvFrm_WD,							// 観測値水平距離
        SvFrm_DFWD,							// 設計斜距離
        SvFrm_TH,							// 観測値高さ
        SvFrm_DFTH,							// 設計値高さ
        SvFrm_DE,							// 観測値Ｅ座標
        SvFrm_DFDE,							// 設計値Ｅ座標
        SvFrm_LAYUP,						// LAYUP値
        SvFrm_LAYDWN,						// LAYDWN値
        SvFrm_MST,							// 計算方法追番

        /// <summary>
        /// SvTSui_ fills 192 to 213 with SvTSui_INVA, meeting ObsData_RPoint = 214.
        /// </summary>
        SvTSui_HTSUI = 192,			// ≪追加点位置≫　ＨＯＲＩＺＯＮＴＡＬ
        SvTSui_VTSUI,				// ≪追加点位置≫ＶＥＲＴＩＣＡＬ
        SvTSui_SDSET,				// ≪器械高方法≫
        SvTSui_SDDOK,				// 測点ｸﾛｽ 14/07/02追加
        SvTSui_BAI,					// 倍率の文字列
        SvTSui_KAN,					// 寒暖調整の文字列
        SvTSui_KODS,				// 担当者設定_測量
        SvTSui_HKAK,				// 担当者設定_本格発注
        SvTSui_SETN,				// 設定値_通信タイムアウト
        SvTSui_SETK,				// 設定値_確認
        SvTSui_KODJ,				// 表示CD文章 
        SvTSui_TSN,					// TS入力 検測 追加観測
        SvTSui_FAC,					// 寒暖係数   TS入力 検測 追加観測
        SvTSui_TkS,					// 標000_00TS調整           TS入力 追加観測
        SvTSui_TYP,					// TS入力 型式              TS入力 検測 追加観測
        SvTSui_RTY,					// 例t23s                   TS入力 検測 追加観測
        SvTSui_BSF,					// ﾉｰﾘﾌﾚｸﾀ使用(ON/OFF)(条件)TS入力 追加観測
        SvTSui_SD1,					// 観測値斜距離             TS入力 検測 追加観測
        SvTSui_SD2,					// 設計値斜距離             TS入力 追加観測
        SvTSui_INSD,				// 斜距離(入力値)           TS入力 検測

        SvTSui_INHA,				// ≪追加点位置≫の現在値入力における 水平角
        SvTSui_INVA,				// ≪追加点位置≫の現在値入力における 鉛直角

        /// <summary>
        /// ObsData_ takes 214 to 217, so StkBatt_FX = 218 leaves no gap.
        /// </summary>
        ObsData_RPoint = 214,			// 点名
        ObsData_ObsN,					// 指定したTARGET高さ位置での観測点Ｘ(Ｎ)座標
        ObsData_ObsE,					// 指定したTARGET高さ位置での観測点Ｙ(Ｅ)座標
        ObsData_ObsZ,					// 指定したTARGET高さ位置での観測点Ｚ座標

        /// <summary>
        /// StkBatt_FX is the last explicit anchor before GNSS_Port = 349. The 131 implicit members
        /// in between fill 218 to 348 exactly, ending with GNSSRaw_OT at 348. Inserting one member
        /// here pushes GNSSRaw_OT to 349, where it collides with GNSS_Port.
        /// </summary>
        StkBatt_FX = 218,		// 範囲内外表示-FX 図形表示で使用
        StkBatt_HTD,			// 設計値高さ　直接入力
        StkBatt_HOD,			// 設計値高さ　Heigth Offset + 現場
        StkBatt_HPD,			// 設計値高さ　Heigth Parallel + 現場
        StkBatt_FCP,			// 座標-オフセット-計算XYZ出来形 設計値:計算点t[i]　法線ベクトルn[i]
        StkBatt_FCL,			// 座標-オフセット-計算XYZ出来形 設計値:左線エッジt[l]　法線ベクトルn[l]
        StkBatt_SL,				// 座標-オフセット-計算XYZ出来形 測線センター
        StkBatt_OPSL,			// 座標-オフセット-計算XYZ出来形 測線オフセット
        StkBatt_BPV,			// 座標-オフセット-計算XYZ出来形 線分長V
        StkBatt_BPH,			// 座標-オフセット-計算XYZ出来形 線分長H
        StkRoad_Stkeout,			// 路線
        StkRoad_WDistn,				// 距離
        StkRoad_WElement,			// 構成要素

        /// <summary>
        /// From this point, the StkData, StkDiv, Cogo and StnData members have no anchor of their
        /// own. Each value depends on every member above it back to StkBatt_FX = 218; for example,
        /// StkData_dN is 231.
        /// </summary>
        StkData_dN,						// -100～100までのＮ差
        StkData_dE,						// -100～100までのＥ差

        StkData_dZ,						// -100～100までのＺ差
        StkDiv_NumPart,					// 等分割点

        StkLin_LDesign,					// 直線出来形管理データ

        StkCnr_CDesign,					// コーナー出来形管理データ

        /// <summary>
        /// CogoCP_CPoint1 is 237. The Cogo, station and GNSS raw groups below all shift together if
        /// anything above changes.
        /// </summary>
        CogoCP_CPoint1,							// 始点
        CogoCP_C1N,								// 始点位置	始点N
        CogoCP_C1E,								// 始点位置	始点E
        CogoCP_C1Z,								// 始点位置	始点Z
        CogoCP_SLineDef1,						// 始点方位定義
        CogoCP_Angle1,							// 始点方位
        CogoCP_SLineDef2,						// 始点方位定義
        CogoCP_Angle2,							// 始点方位
        CogoCP_SLineDef,						// 始点方位定義
        CogoCP_CPoint2,							// 終点
        CogoCP_C2N,								// 終点位置	終点N
        CogoCP_C2E,								// 終点位置	終点E
        CogoCP_C2Z,								// 終点位置	終点Z
        CogoCP_OfAngle1,						// 終点方位定義
        CogoCP_OfAngle2,						// 終点方位定義
        CogoCP_OfLength1,						// 表示距離
        CogoCP_OfLength2,						// 表示距離
        CogoCP_CntPoint1,						// 中心点
        CogoCP_CP1N,							// 中心点位置	中心点N
        CogoCP_CP1E,							// 中心点位置	中心点E
        CogoCP_Radius1,							// 中心点半径
        CogoCP_CntPoint2,						// 中心点
        CogoCP_CP2N,							// 中心点位置	中心点N
        CogoCP_CP2E,							// 中心点位置	中心点E
        CogoCP_Radius2,							// 中心点半径

        CogoOfs_CoordCalc,
        CogoDiv_Way,							// 計算方法追番
        CogoDiv_Num,							// 分割数
        CogoDiv_Pitch,							// 間隔
        CogoAra_AREA,							// 面積
        CogoAra_PER,							// 周囲
        CogoAra_SA,								// 符号付面積
        CogoAng_AngCalc,							// 計算方法追番
        CogoAng_CA,
        CogoAng_HDP1P2,
        CogoAng_HDP1P3,
        CogoRefPt_BP,							// 不可視点座標計算　既知点リスト
        CogoRefPt_BPN,							// 不可視点座標計算　既知点リスト
        CogoRefPt_BPE,							// 不可視点座標計算　既知点リスト
        CogoRefPt_BPZ,							// 不可視点座標計算　既知点リスト
        CogoRefPt_EP,							// 不可視点座標計算　既知点リスト
        CogoRefPt_EPN,							// 不可視点座標計算　既知点リスト
        CogoRefPt_EPE,							// 不可視点座標計算　既知点リスト
        CogoRefPt_EPZ,							// 不可視点座標計算　既知点リスト
        CogoRefPt_CP,							// 不可視点座標計算　CP中心点リスト
        CogoRefPt_CPN,							// 不可視点座標計算　CP中心点リスト
        CogoRefPt_CPE,							// 不可視点座標計算　CP中心点リスト
        CogoRefPt_CPZ,							// 不可視点座標計算　CP中心点リスト
        CogoRefPt_AddDist,						// 加距

        StnData_BSDesignMethod,						//後方視通設置状態

        /// <summary>
        /// StnData_BP is 287. Station members have no explicit value, so they are only stable while
        /// the run above is unchanged.
        /// </summary>
        StnData_BP,							// BP位置,点名
        StnData_IP,							// IP位置,本線(路線)番号
        StnData_Ni,							// 設定Ｘ座標
        StnData_Ei,							// 設定Ｙ座標
        StnData_Zi,							// 設定Ｚ座標
        StnData_Nb,							// 出力Ｘ座標
        StnData_Eb,							// 出力Ｙ座標
        StnData_Zb,							// 出力Ｚ座標
        StnData_HI,							// 機械高
        StnData_HITrue,						// 機械高(表示しているフォーマットでの4捨5入した値)
        StnData_HIWay,						//　機械高、種別　横線エッジ（左or中or右、変更点）、データ送信中、エラー
        StnData_HIOffsetH,					// 機械高　水平
        StnData_HIOffsetV,					// 機械高　鉛直
        StnData_BS,							// 後視高
        StnData_AZ,							// 方位角
        StnData_OT,							// 器械高

        StnRsct_dPhi,					// 角度差
        StnRsct_SIGMA,					// 観測値より計算されたσ０
        StnRsct_stdN,					// N方向標準偏差
        StnRsct_stdE,					// E方向標準偏差
        StnRsct_stdZ,					// Z方向標準偏差
        StnRsct_KPoint,					// KPoint座標

        StnRsct_dHA,					// 角度残差   後方交会点
        StnRsct_dVD,					// 高さ残差   後方交会点
        StnRsct_dHD,					// 距離残差   後方交会点
        StnData_BenDesignMethod,						// 高さ

        StnBS_OldBSH,						// 既知水平角の設置方法データ
        StnBS_NewBSH,						// ベンチマーク

        StnKpt_KPoint,						// 既知点名
        StnKpt_N,							// Ｘ(Ｎ)座標
        StnKpt_E,							// Ｙ(Ｅ)座標
        StnKpt_Z,							// Ｚ座標
        StnKpt_SD,							// 観測値を用いた斜距離値
        StnKpt_HA,							// 観測値を用いた水平角値
        StnKpt_VA,							// 観測値を用いた鉛直角値
        StnKpt_HT,							// スファロ反射高
        StnKpt_OT,							// ターゲットの高さ

        StnKln_StdAxInstMethod,		// 基準方位データ
        StnKln_StdAxHAngle,			// 基準方位水平角
        StnKln_dHD,					// 器械点(STaとSTb)の水平距離
        StnKln_dZ,					// 器械点STaとSTbの高さ差
        StnKln_HD,					// 器械点設定(計算)水平距離
        StnKln_VD,					// 器械点設定(計算)鉛直距離

        /// <summary>
        /// MemoData is 330 and StoreDB is 331. Neither is anchored.
        /// </summary>
        MemoData,					// メモデータ
        StoreDB,

        /// <summary>
        /// GNSSRaw_PHorizontal is 332. This GNSS raw group ends at GNSSRaw_OT = 348, directly under
        /// the GNSS_Port = 349 anchor, so there is no spare value left in this run.
        /// </summary>
        GNSSRaw_PHorizontal,	// GNSS 観測生値 水平距離(計算値)
        GNSSRaw_PVertical,			// 鉛直距離
        GNSSRaw_PDOP,				// PDOP値
        GNSSRaw_PRMS,				// RMS値
        GNSSRaw_PLatitude,			// 緯度経度 緯度
        GNSSRaw_PLongitude,			// 緯度経度 経度
        GNSSRaw_PWgsHgt,			// 楕円体
        GNSSRaw_GeoidFile,			// ジオイドデータ
        GNSSRaw_NumOfSatellites,	// 衛星の数
        GNSSRaw_SolutionType,		// 観測値の精度
        GNSSRaw_RTKErrorStatus,		// 品質情報
        GNSSRaw_TotalSeconds,		// 時刻情報（秒）
        GNSSRaw_AntennaID,			// ノーマルタイプ 器械点番号
        GNSSRaw_AntennaHeight,		// アンテナ高
        GNSSRaw_AntennaTotalHeight,	// 高さ
        /// <summary>
        /// GNSS_DataFormat sits between GNSSRaw_ members and takes 347. Moving it changes
        /// GNSSRaw_OT.
        /// </summary>
        GNSS_DataFormat,
        GNSSRaw_OT,					// 対象高さ

        /// <summary>
        /// The explicit 349 has to equal one more than GNSSRaw_OT. If a member is added or removed
        /// above, this anchor must be changed to match.
        /// </summary>
        GNSS_Port = 349,			// ポート
        GNSS_BaudRate,				// 通信速度
        GNSS_Parity,				// パリティ
        GNSS_LimitVMask,			// 品質設定 衛星仰角マスク
        GNSS_LimitMinSVS,			// 品質設定 最小衛星数
        GNSS_LimitPDOP,				// 品質設定 PDOP
        GNSS_LimitHPrecision,		// 品質設定 水平精度
        GNSS_LimitVPrecision,		// 品質設定 垂直精度
        GNSS_LimitDelayCorr,		// 品質設定 遅延補正
        GNSS_SGPSL5,				// 衛星システム GPSL5
        GNSS_SGLONASS,				// 衛星システム GLONASS
        GNSS_SQZSS,					// 衛星システム QZSS
        GNSS_SGALILEO,				// 衛星システム GALILEO
        GNSS_Measure,				// 受信バンド
        GNSS_BubbleLimit,			// GNSS角度センサ機能設定 気泡管許容範囲
        GNSS_BubbleSense,			// GNSS角度センサ機能設定 気泡管SENSE
        GNSS_SBEIDOU,				// 衛星システム BEIDOU

        /// <summary>
        /// GnssTrCtd_MoveX = 366 follows GNSS_SBEIDOU at 365, so GNSS_Port through GNSS_SBEIDOU
        /// fill 349 to 365 with no gap.
        /// </summary>
        GnssTrCtd_MoveX = 366,	// サーチ＋オフセットアウト表示画面用		X移動量
        GnssTrCtd_MoveY,		// サーチ＋オフセットアウト表示画面用		Y移動量
        GnssTrCtd_Cos,			// サーチ＋オフセットアウト表示画面用		Cos
        GnssTrCtd_Sin,			// サーチ＋オフセットアウト表示画面用		Sin
        GnssTrCtd_Rotation,		// サーチ＋オフセットアウト表示画面用		回転運動
        GnssTrCtd_HOffset,		// サーチ＋オフセットアウト表示画面用		水平ずれ量

        /// <summary>
        /// SvMen_SurfacesName = 372 follows GnssTrCtd_HOffset at 371. The enum therefore runs
        /// gap-free from None = -1 to SvMen_HDiff = 376.
        /// </summary>
        SvMen_SurfacesName = 372,	// 表示サーフェス名
        SvMen_SurfaceName,			// サーフェス名
        SvMen_HTheory,				// 理論高さ
        SvMen_HMeasured,			// 測定高さ
        SvMen_HDiff,				// 高さの差
    }
}
