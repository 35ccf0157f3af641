using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 遠隔観測（REM/RDM）のデータクラスです。観測方法と観測の種類、
    /// RDM の始点・終点と 2 点間の計算結果を保持します。
    /// </summary>
    public class RemoteData : BaseLogicData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RemoteData(DataCenter dataCenter)
            : base(dataCenter)
        {
            // Empty coordinates rather than null let IsMeasuredP1 and LogWrite call IsExist2D
            // before any measurement.
            this.CoordP1 = new SurveyCoordinate();
            this.CoordP2 = new SurveyCoordinate();
            this.RdmResult = new RdmResult();
        }

        /// <summary>
        /// 遠隔観測方法
        /// </summary>
        public RemoteSurvey RemoteSurvey { get; set; }

        /// <summary>
        /// 観測方法のタイプ（MainControl:始点を固定する放射、Reset:終点を次の始点にする連続）
        /// </summary>
        public RemoteWay RemoteWay { get; set; }

        /// <summary>
        /// 始点
        /// </summary>
        public SurveyCoordinate CoordP1 { get; private set; }

        /// <summary>
        /// 終点
        /// </summary>
        public SurveyCoordinate CoordP2 { get; private set; }

        /// <summary>
        /// 始点の観測データ
        /// </summary>
        public BaseRawData RawDataP1 { get; private set; }

        /// <summary>
        /// 終点の観測データ
        /// </summary>
        public BaseRawData RawDataP2 { get; private set; }

        /// <summary>
        /// 始点から終点への方向角・距離・高低差
        /// </summary>
        public RdmResult RdmResult { get; private set; }

        /// <summary>
        /// 始点が観測済みか
        /// </summary>
        public bool IsMeasuredP1
        {
            get { return this.CoordP1.IsExist2D(); }
        }

        /// <summary>
        /// 観測した点を始点（未観測の場合）または終点にし、終点のときは始点からの結果を求める。
        /// </summary>
        /// <param name="rawData">観測データ</param>
        /// <returns>true:点の座標が求まった</returns>
        public bool SetMeasured(BaseRawData rawData)
        {
            if (rawData == null || this.DataCenter == null)
            {
                return false;
            }
            // A target without a plan position is rejected and leaves both points and the result
            // unchanged.
            Coordinate coord = this.DataCenter.GetTargetCoordinate(rawData, false);
            if (coord == null || !coord.IsExist2D())
            {
                return false;
            }
            SurveyCoordinate point = new SurveyCoordinate(coord);
            point.PointName = rawData.PointName;
            // Once a start point is set it is never cleared. Later measurements only replace the
            // end point and recompute the result.
            if (!this.IsMeasuredP1)
            {
                this.CoordP1 = point;
                this.RawDataP1 = RawDataTool.GetNewInstance(rawData);
                return true;
            }
            this.CoordP2 = point;
            this.RawDataP2 = RawDataTool.GetNewInstance(rawData);
            RdmResult result;
            BasicCalc2D.CalcRdmMain(this.CoordP1.Coordinate, this.CoordP2.Coordinate, out result);
            this.RdmResult = result;
            return true;
        }

        /// <summary>
        /// 次の終点の観測に進む。連続（Reset）では今の終点が次の始点になり、放射では始点はそのままです。
        /// </summary>
        public void NextPoint()
        {
            if (this.RemoteWay == RemoteWay.Reset)
            {
                // Without a measured end point the start is kept, so calling NextPoint twice does
                // not clear it.
                if (this.CoordP2.IsExist2D())
                {
                    // CoordP2 gets a new object just below, so P1 does not stay shared with it.
                    this.CoordP1 = this.CoordP2;
                    this.RawDataP1 = this.RawDataP2;
                }
            }
            this.CoordP2 = new SurveyCoordinate();
            this.RawDataP2 = null;
            this.RdmResult = new RdmResult();
        }

        /// <summary>
        /// 計算結果をログに記録する
        /// </summary>
        public bool LogWrite()
        {
            // With only a start point there is no result to log. After NextPoint this stays false
            // until a new end point is measured.
            if (this.DataCenter == null || !this.CoordP2.IsExist2D())
            {
                return false;
            }
            LogRecord log = new LogRecord(this.DataCenter.LogWriter, this.DataCenter.CurrentStation);
            log.LogStart(TagNo.SvyRDMCalc);
            log.LogOutAtrb(AtrNo.SvRmt_RObsMethod, (int)this.RemoteWay);
            log.LogOutCoordP1(this.CoordP1, true);
            log.LogOutCoordP2(this.CoordP2, true);
            log.LogOutValue(AtrNo.SvRmt_RSD, this.RdmResult.rSd);
            log.LogOutValue(AtrNo.SvRmt_RVD, this.RdmResult.rVd);
            log.LogOutValue(AtrNo.SvRmt_RHD, this.RdmResult.rHd);
            log.LogOutValue(AtrNo.SvRmt_RAZ, this.RdmResult.rHa);
            log.LogOutValue(AtrNo.SvRmt_SE, LogRecord.ToString_rVp(this.RdmResult.rVp));
            log.LogOutValue(AtrNo.SvRmt_RGD, LogRecord.ToString_rGD(this.RdmResult.rGd));
            log.LogEnd();
            return true;
        }
    }
}
