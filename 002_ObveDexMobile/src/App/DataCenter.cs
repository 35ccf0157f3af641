/*
 * Holds the state of the open job that views share: DB connections, job info, point-name prefix,
 * current station, coordinate list, surface data, map settings and the cumulative-distance
 * section. The constructor creates the coordinate list and both map-setting objects once, then
 * calls Clear. Clear resets the job data, and through three partial methods in the other parts it
 * also resets the road, transformation and delete-list state. The connections, log writer and map
 * settings survive Clear. SetJobItem installs a job afterwards, GetTargetCoordinate turns raw
 * observations into coordinates through CurrentStation, and SetVisibleMapEntitiy filters map
 * points.
 */
using System;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 開いているジョブのデータの中心。
    /// JobLogic がジョブごとに 1 つ作り、ジョブの DB 接続（と管理ジョブの DB 接続）、現在の器械局、
    /// 座標の一覧、ジョブ情報と測点名の接頭語、衛星測位の現在位置、面データなどを持ちます。
    /// 道路（線形・縦断・横断）、ログ、座標変換、削除する座標の一覧はそれぞれ別の部分にあります。
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// コンストラクタ（ジョブを開いていない状態）
        /// </summary>
        public DataCenter()
        {
            // The list must exist before Clear, which calls ClearAllCoordinateList on it; Clear
            // never replaces it.
            this.CoordinateControlList = new CoordinateControlList();
            this.CadControlPrmIO = new CadControlPrmIO();
            this.CadControlSvySurfacePrmIO = new CadControlPrmIO(CadControlPrmIO._keyNameSvySurface);
            Clear();
        }

        #region ジョブ

        /// <summary>
        /// ジョブの DB 接続
        /// </summary>
        public DBConnection DBConnection { get; set; }

        /// <summary>
        /// 管理ジョブの DB 接続（管理ジョブを参照しない場合は null）
        /// </summary>
        public DBConnection ControlJobDBConnection { get; set; }

        /// <summary>
        /// ジョブ情報
        /// </summary>
        public JobInfo JobInfo { get; private set; }

        /// <summary>
        /// 測点名の接頭語
        /// </summary>
        public PointPrefixInfo PointPrefixInfo { get; private set; }

        /// <summary>
        /// 測点名の表示形式
        /// </summary>
        public PointDspStyle PointDspStyle { get; set; }
        #endregion

        #region 観測

        /// <summary>
        /// 現在の器械局
        /// </summary>
        public Station CurrentStation { get; set; }

        /// <summary>
        /// 衛星測位の現在位置
        /// </summary>
        public SurveyCoordinate GNSSCurrentPosition { get; set; }

        /// <summary>
        /// ジョブの座標の一覧
        /// </summary>
        public CoordinateControlList CoordinateControlList { get; private set; }

        /// <summary>
        /// 面データ
        /// </summary>
        public SurfaceData SurfaceData { get; set; }

        /// <summary>
        /// 地図の表示設定
        /// </summary>
        public CadControlPrmIO CadControlPrmIO { get; set; }

        /// <summary>
        /// 面観測の地図の表示設定（通常の地図とは別のキーに保存）
        /// </summary>
        public CadControlPrmIO CadControlSvySurfacePrmIO { get; set; }
        #endregion

        #region 区間

        /// <summary>
        /// 横断の区間を累加距離で指定するかどうか
        /// </summary>
        public bool IsUseCumulative { get; set; }

        /// <summary>
        /// 区間の始点の累加距離
        /// </summary>
        public Distance CumulativeBP { get; set; }

        /// <summary>
        /// 区間の終点の累加距離
        /// </summary>
        public Distance CumulativeEP { get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// 開いていたジョブのデータを消す（DB 接続とログはそのまま）
        /// </summary>
        public void Clear()
        {
            this.JobInfo = new JobInfo();
            this.PointPrefixInfo = new PointPrefixInfo();
            // The style is taken from the new empty JobInfo so that it matches the cleared job.
            this.PointDspStyle = this.JobInfo.PointDspStyle;
            this.CurrentStation = new Station();
            this.GNSSCurrentPosition = new SurveyCoordinate();
            // The same list object is reused rather than replaced, so references held to it stay
            // valid.
            this.CoordinateControlList.ClearAllCoordinateList();
            // SurfaceData gets a reference back to this DataCenter.
            this.SurfaceData = new SurfaceData(this);
            this.IsUseCumulative = false;
            // DataEmpty marks both section ends as unset.
            this.CumulativeBP = Distance.DataEmpty;
            this.CumulativeEP = Distance.DataEmpty;
            // Road, transformation and delete-list state live in other parts of this partial class
            // and are reset here through partial methods. TransCoordControlData and
            // IsTransCoordCopy are not touched.
            ClearRoad();
            ClearTransCoord();
            ClearDeleteCoordList();
        }

        /// <summary>
        /// ジョブの DB 接続・ジョブ情報・接頭語をセットする
        /// </summary>
        public void SetJobItem(DBConnection dbConnection, JobInfo jobInfo, PointPrefixInfo pointPrefixInfo)
        {
            this.DBConnection = dbConnection;
            SetJobInfo(jobInfo);
            // A null prefix becomes a new PointPrefixInfo, and SetJobInfo does the same for
            // JobInfo, so neither is null after this call.
            this.PointPrefixInfo = pointPrefixInfo ?? new PointPrefixInfo();
        }

        /// <summary>
        /// ジョブ情報をセットし、測点名の表示形式と器械局の補正設定をジョブ情報に合わせる
        /// </summary>
        public void SetJobInfo(JobInfo jobInfo)
        {
            // The caller's object itself is not stored; a clone of it is, or a new JobInfo when
            // the argument is null.
            this.JobInfo = jobInfo?.Clone() ?? new JobInfo();
            this.PointDspStyle = this.JobInfo.PointDspStyle;
            // CurrentStation must already exist, which the constructor's Clear guarantees. The
            // station's correction settings are read again from each new job.
            this.CurrentStation.ReadCorrection(this.JobInfo);
        }

        /// <summary>
        /// 観測データから目標点の座標を求める。
        /// TS の観測は現在の器械局から、衛星測位の観測はジョブの座標系とジオイドで平面直角座標に変換します。
        /// </summary>
        /// <param name="rawData">観測データ</param>
        /// <param name="isRound">表示の桁で丸める場合は true</param>
        /// <returns>目標点の座標（求められない場合は空の座標）</returns>
        public Coordinate GetTargetCoordinate(BaseRawData rawData, bool isRound)
        {
            // The result starts empty, so raw data that is neither TSRawData nor GNSSRawData,
            // including null, returns an empty coordinate.
            Coordinate coord = new Coordinate();
            TSRawData tsRawData = rawData as TSRawData;
            GNSSRawData gnssRawData = rawData as GNSSRawData;
            if (tsRawData != null)
            {
                coord = this.CurrentStation.GetTargetCoordinate(tsRawData);
            }
            else if (gnssRawData != null)
            {
                // GNSS positions are converted with the job's coordinate system number and geoid
                // file, so the result depends on the JobInfo set last.
                coord = this.CurrentStation.GetTargetCoordinate(this.JobInfo.CoordinateSystemNo, gnssRawData, this.JobInfo.GeoidFilePath);
            }
            // Rounding applies after either branch. Callers that compute further, such as the GNSS
            // known-point measurement, pass false to keep full precision.
            return isRound ? RoundCalc.Round(coord) : coord;
        }

        /// <summary>
        /// 並び替えの設定（点種・点名・コード・範囲）に合う座標だけを地図に表示する
        /// </summary>
        /// <param name="sortItem">並び替えの設定</param>
        /// <returns>設定が無い場合は false</returns>
        public bool SetVisibleMapEntitiy(SortItemData sortItem)
        {
            // With no settings, map visibility is left as it was.
            if (sortItem == null)
            {
                return false;
            }
            foreach (CadEntity entity in this.CoordinateControlList.CadEntities)
            {
                CadPointEntity point = entity as CadPointEntity;
                if (point == null)
                {
                    // Only point entities are filtered; other entities keep their visibility.
                    continue;
                }
                // All four conditions must hold. Example: with UseSS true, PointName filter "ab"
                // and an empty Code, an SS-layer point named "XAB-1" inside the search range
                // becomes visible. Matching ignores case, and an empty filter accepts anything.
                point.Vsible = IsVisibleLayer(sortItem, point.Layer) &&
                    IsMatch(point.Name, sortItem.PointName) &&
                    IsMatch(point.FCode, sortItem.Code) &&
                    sortItem.IsInSearchRange(point.Location);
            }
            return true;
        }

        /// <summary>
        /// 座標のレイヤが並び替えの設定で表示する点種かどうか（座標のレイヤ以外は中心線の要素点として扱う）
        /// </summary>
        private static bool IsVisibleLayer(SortItemData sortItem, string layer)
        {
            switch (layer)
            {
                case BaseCadControl.Const_CoordinateCCLayerName:
                    return sortItem.UseCC;
                case BaseCadControl.Const_CoordinateSSLayerName:
                    return sortItem.UseSS;
                case BaseCadControl.Const_CoordinateSS_GNSSLayerName:
                    return sortItem.UseSS_GNSS;
                case BaseCadControl.Const_CoordinateUDFLayerName:
                    return sortItem.UseUDF;
                case BaseCadControl.Const_CoordinateBMLayerName:
                    return sortItem.UseBM;
                case BaseCadControl.Const_CoordinateCPLayerName:
                    return sortItem.UseCP;
                case BaseCadControl.Const_CoordinateCP_GNSSLayerName:
                    return sortItem.UseCP_GNSS;
                // Any layer not listed above, including a null layer, falls to UseEM.
                default:
                    return sortItem.UseEM;
            }
        }

        /// <summary>
        /// 絞り込みの文字列を含むかどうか（絞り込みが空の場合は常に true）
        /// </summary>
        private static bool IsMatch(string text, string filter)
        {
            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }
            // A null text is compared as empty, so it fails every non-empty filter.
            return (text ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>道路のデータを消す（道路の部分が実装します）</summary>
        partial void ClearRoad();

        /// <summary>座標変換のデータを消す（座標変換の部分が実装します）</summary>
        partial void ClearTransCoord();

        /// <summary>削除する座標の一覧を消す（削除の部分が実装します）</summary>
        partial void ClearDeleteCoordList();
        #endregion
    }
}
