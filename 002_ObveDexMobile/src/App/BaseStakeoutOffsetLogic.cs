/*
 * Holds the shared inputs for offset stakeout, observation and calculation around a reference line
 * from P1 to P2: the two end coordinates, their raw observations, and the length, width, height
 * and slope inputs. The constructor seeds every input from the last saved settings read through
 * StakeoutLineOffsetPrmIO. Coordinates and raw data start as fresh empty objects. Clear resets
 * only the points and their raw data and keeps the inputs. It then calls the derived class's
 * ClearResult so the computed results go as well.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// オフセット杭打ち・オフセット観測・オフセット計算の共通データ。
    /// 基準線（始点 P1、終点 P2）と、基準線からの延長・幅・高さの入力を持ちます。
    /// </summary>
    public abstract class BaseStakeoutOffsetLogic : BaseReferncePositionData
    {
        /// <summary>
        /// 基準線の種類
        /// </summary>
        public enum Data_Type
        {
            /// <summary>
            /// 直線
            /// </summary>
            Line,
            /// <summary>
            /// 曲線
            /// </summary>
            Curve,
            /// <summary>
            /// 切盛
            /// </summary>
            Cut_Fill,
        }

        /// <summary>
        /// コンストラクタ。延長・幅・高さの入力は前回の設定（StakeoutLineOffsetPrmIO）から読み込みます。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="dataType">基準線の種類</param>
        protected BaseStakeoutOffsetLogic(DataCenter dataCenter, Data_Type dataType)
        {
            this.DataCenter = dataCenter;
            this.DataType = dataType;

            // Every point and raw-data slot starts as a new empty object rather than null, so all
            // six are non-null right after construction.
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
            CoordPT = new SurveyCoordinate();
            RawDataP1 = new BaseRawData();
            RawDataP2 = new BaseRawData();
            RawDataPT = new BaseRawData();

            // Read loads the saved parameters once, and the properties below copy them, so a new
            // instance reopens with the previous length, width, dimension, height method, height
            // difference and slope inputs.
            StakeoutLineOffsetPrmIO prm = new StakeoutLineOffsetPrmIO();
            prm.Read();
            ReferencePositionType = prm.ReferencePositionType;
            OffsetLength = prm.Length;
            OffsetWidth = prm.Width;
            Dimention = prm.Dimention;
            P1HeightConst = prm.P1HeightConst;
            SelectWayHeight = prm.SelectWayHeight;
            DiffHeight = prm.DiffHeight;
            Slope = prm.Slope;
            SlopeRatio = prm.SlopeRatio;
            // The default point name is not part of the saved settings, so it starts empty on
            // every construction.
            DefaultPointName = string.Empty;
        }

        /// <summary>
        /// 基準線の種類
        /// </summary>
        public Data_Type DataType { get; protected set; }

        /// <summary>
        /// 始点
        /// </summary>
        public SurveyCoordinate CoordP1 { get; set; }

        /// <summary>
        /// 終点
        /// </summary>
        public SurveyCoordinate CoordP2 { get; set; }

        /// <summary>
        /// 始点の観測生データ
        /// </summary>
        public BaseRawData RawDataP1 { get; set; }

        /// <summary>
        /// 終点の観測生データ
        /// </summary>
        public BaseRawData RawDataP2 { get; set; }

        /// <summary>
        /// 延長（基準点から進行方向が正）
        /// </summary>
        public Distance OffsetLength { get; set; }

        /// <summary>
        /// 幅（進行方向の右が正、左は負）
        /// </summary>
        public Distance OffsetWidth { get; set; }

        /// <summary>
        /// 比高
        /// </summary>
        public Distance DiffHeight { get; set; }

        /// <summary>
        /// こう配 [%]
        /// </summary>
        public Distance Slope { get; set; }

        /// <summary>
        /// 勾配（1:n の n）
        /// </summary>
        public Distance SlopeRatio { get; set; }

        /// <summary>
        /// 高さの入力方法
        /// </summary>
        public RoadPlanXSectionInputPrmView.InputTypeT SelectWayHeight { get; set; }

        /// <summary>
        /// 杭の高さを計算するか（2D/3D）
        /// </summary>
        public Dimention Dimention { get; set; }

        /// <summary>
        /// 終点の高さを始点の高さと同じにするか
        /// </summary>
        public bool P1HeightConst { get; set; }

        /// <summary>
        /// 杭打ち点のデフォルトの点名（空の場合は杭打ち点の種類名）
        /// </summary>
        public string DefaultPointName { get; set; }

        /// <summary>
        /// 始終点・計算点の座標と観測データをクリアする（入力値は残します）
        /// </summary>
        public override void Clear()
        {
            // New coordinate objects replace the old ones instead of being changed in place, so
            // anything still holding the previous instances keeps their values.
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
            CoordPT = new SurveyCoordinate();
            // Raw data is emptied through RawDataTool.Empty, which receives the current object and
            // returns the value to store back in the same property.
            RawDataP1 = RawDataTool.Empty(RawDataP1);
            RawDataP2 = RawDataTool.Empty(RawDataP2);
            RawDataPT = RawDataTool.Empty(RawDataPT);
            // ClearResult runs last, after the points it was computed from are gone. OffsetLength,
            // OffsetWidth, the height and slope inputs and DefaultPointName are left untouched.
            ClearResult();
        }

        /// <summary>
        /// 計算結果をクリアする
        /// </summary>
        protected abstract void ClearResult();
    }
}
