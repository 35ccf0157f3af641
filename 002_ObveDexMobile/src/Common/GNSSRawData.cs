/*
 * Holds one GNSS position record: position and precision figures, satellite counts, receiver and
 * antenna details, the VCV values, and alignment, motion, tilt and velocity readings. Most
 * properties have private setters and are filled through the Set methods, while antenna,
 * data-source, alignment, motion, velocity and tilt values are assigned directly. Clear resets the
 * record to empty markers: DataEmpty for angles and distances, 0 for counts and IDs, NaN for tilt
 * and velocity, and −1 for the two enums. Copy transfers a record member by member, base-class
 * values included. The two constructors start from Clear and Copy respectively.
 */
using System;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss;

using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// The time stamp, point name, code and type, and the raw, point and station IDs are not
    /// declared here; they come from BaseRawData, and Copy and Clear set them as well.
    /// </summary>
    public class GNSSRawData : BaseRawData
    {
        /// <summary>
        /// 水平方向精度
        /// </summary>
        public Distance PrecisionHorizontal { get; private set; }

        /// <summary>
        /// 垂直方向精度
        /// </summary>
        public Distance PrecisionVertical { get; private set; }

        /// <summary>
        /// PDOP(Position Dilution Of Precision)
        /// </summary>
        public Distance PrecisionPDOP { get; private set; }

        /// <summary>
        /// RMS
        /// </summary>
        public Distance PrecisionRMS { get; private set; }

        /// <summary>
        /// 緯度
        /// </summary>
        public Angle PositionLatitude { get; private set; }

        /// <summary>
        /// 経度
        /// </summary>
        public Angle PositionLongitude { get; private set; }

        /// <summary>
        /// WGS84 ノイズ含楕円体高
        /// </summary>
        public Distance PositionWgsHgt { get; private set; }

        /// <summary>
        /// WGS84 バイアス除去緯度
        /// </summary>
        public Angle PositionGroundLatitude { get; private set; }

        /// <summary>
        /// WGS84 バイアス除去経度
        /// </summary>
        public Angle PositionGroundLongitude { get; private set; }

        /// <summary>
        /// WGS84 バイアス除去楕円体高（アンテナ高さ差し引き）
        /// </summary>
        public Distance PositionGroundWgsHgt { get; private set; }

        /// <summary>
        /// 衛星数
        /// </summary>
        public int NumberOfSatellites { get; private set; }

        /// <summary>
        /// 捕捉衛星数 GPS
        /// </summary>
        public int Satellite_G_Count { get; private set; }

        /// <summary>
        /// 捕捉衛星数 QZS
        /// </summary>
        public int Satellite_J_Count { get; private set; }

        /// <summary>
        /// 捕捉衛星数 GLONASS
        /// </summary>
        public int Satellite_R_Count { get; private set; }

        /// <summary>
        /// 捕捉衛星数 GALILEO
        /// </summary>
        public int Satellite_E_Count { get; private set; }

        /// <summary>
        /// 捕捉衛星数 BEIDOU
        /// </summary>
        public int Satellite_C_Count { get; private set; }

        /// <summary>
        /// L5使用設定
        /// </summary>
        public bool EnableL5 { get; private set; }
        /// <summary>
        /// エポック数
        /// </summary>
        public int EpocNum { get; private set; }
        /// <summary>
        /// 垂直方向制限マスク高さ
        /// </summary>
        public int LimitVerticalMask { get; private set; }
        /// <summary>
        /// 衛星数閾値
        /// </summary>
        public int LimitMinSVS { get; private set; }

        /// <summary>
        /// レシーバーID
        /// </summary>
        public int ReceiverID { get; private set; }

        /// <summary>
        /// レシーバー名
        /// </summary>
        public string ReceiverName { get; private set; }
        /// <summary>
        /// 取得したデータの種類
        /// </summary>
        public GNSSSurveySettings.Type DataSourceType { get; set; }
        /// <summary>
        /// RTK基準局ID
        /// </summary>	
        public int RTKBaseID { get; private set; }

        /// <summary>
        /// Clear sets this to SolutionType.Unavailable; otherwise it changes through
        /// SetSolutionType or Copy.
        /// </summary>
        public SolutionType SolutionType { get; private set; }
        /// <summary>
        /// Written by SetRTKErrorStatus and carried over by Copy.
        /// </summary>
        public RTKErrorStatus RTKErrorStatus { get; private set; }

        /// <summary>
        /// Written by SetTotalSeconds.
        /// </summary>
        public double TotalSeconds { get; private set; }


        /// <summary>
        /// アンテナID
        /// </summary>	
        public int AntennaID { get; set; }
        /// <summary>
        /// アンテナ高さ
        /// </summary>
        public Distance AntennaHeight { get; set; }
        /// <summary>
        /// アンテナ高さの補正値
        /// </summary>
        public Distance AntennaTotalHeight { get; set; }

        /// <summary>
        /// VCV_xx
        /// </summary>		
        public double VCVxx { get; private set; }

        /// <summary>
        /// VCV_xy
        /// </summary>		
        public double VCVxy { get; private set; }

        /// <summary>
        /// VCV_xz
        /// </summary>		
        public double VCVxz { get; private set; }

        /// <summary>
        /// VCV_yy
        /// </summary>		
        public double VCVyy { get; private set; }

        /// <summary>
        /// VCV_yz
        /// </summary>		
        public double VCVyz { get; private set; }

        /// <summary>
        /// VCV_zz
        /// </summary>		
        public double VCVzz { get; private set; }

        /// <summary>
        /// Public setters, so callers assign these directly rather than through a Set method. Clear
        /// marks the velocity values unset with NaN.
        /// </summary>
        public IMUAlignmentStatus AlignmentStatus { get; set; }
        public double VelocityHeading { get; set; }
        public double VelocityHorizontal { get; set; }
        public double VelocityVertical { get; set; }

        /// <summary>
        /// Clear stores −1 here, which matches none of MotionState's named members and so serves as
        /// "unset".
        /// </summary>
        public MotionState State { get; set; }
        /// <summary>
        /// Tilt angles and their precisions are NaN after Clear. Any comparison with NaN is false,
        /// so unset values must be detected with double.IsNaN.
        /// </summary>
        public double TiltPitch { get; set; }
        public double TiltRoll { get; set; }
        public double TiltYaw { get; set; }
        public double TiltPitchPrecision { get; set; }
        public double TiltRollPrecision { get; set; }
        public double TiltYawPrecision { get; set; }

        #region コンストラクタ

        /// <summary>
        /// 対象変数なしのコンストラクタ
        /// </summary>
        public GNSSRawData()
        {
            // Starts from the same empty markers Clear produces.
            Clear();
        }

        /// <summary>
        /// 対象変数ありのコンストラクタ
        /// </summary>
        /// <param name="input">GNSSRawData型オブジェクト</param>
        public GNSSRawData(GNSSRawData input)
        {
            // Copy runs on a fresh instance, so any member Copy does not list keeps its type
            // default rather than Clear's marker. A null input ends in Clear and yields an empty
            // record.
            Copy(input);
        }

        #endregion

        /// <summary>
        /// Clear stores -1 for this enum, which is Unknown.
        /// </summary>
        public enum IMUAlignmentStatus
        {
            /// <summary>
            /// NotAvailable is 0, the default for a field of this type. Coarse and Fine follow as 2
            /// and 3.
            /// </summary>
            NotAvailable,
            Unaligned,
            /// <summary>
            /// Alias of Unaligned with the same value 1. Both names compare equal and cannot appear
            /// as separate case labels in one switch.
            /// </summary>
            NotAligned = Unaligned,
            Coarse,
            Fine,
            Unknown = -1
        }
        public enum MotionState
        {
            Roving,
            Static,
            PoleTipStatic
        }


        #region メソッド

        // コピー
        public void Copy(GNSSRawData input)
        {
            // A null input falls through to Clear instead of throwing. A member missing from the
            // list below keeps the destination's previous value after a copy.
            if (input != null)
            {
                // 位置情報
                this.PositionLatitude = input.PositionLatitude;
                this.PositionLongitude = input.PositionLongitude;
                this.PositionWgsHgt = input.PositionWgsHgt;
                this.PrecisionHorizontal = input.PrecisionHorizontal;
                this.PrecisionVertical = input.PrecisionVertical;
                this.PrecisionRMS = input.PrecisionRMS;
                this.PrecisionPDOP = input.PrecisionPDOP;
                this.NumberOfSatellites = input.NumberOfSatellites;
                this.SolutionType = input.SolutionType;
                this.RTKErrorStatus = input.RTKErrorStatus;
                // The time stamp lives in the base class and is written through SetTimeStamp.
                this.SetTimeStamp(input.TimeStamp);
                // アンテナ情報
                this.AntennaID = input.AntennaID;
                this.AntennaHeight = input.AntennaHeight;
                this.AntennaTotalHeight = input.AntennaTotalHeight;
                // ポイント情報
                this.PointName = input.PointName;
                this.PointCode = input.PointCode;
                this.PointType = input.PointType;

                this.Satellite_G_Count = input.Satellite_G_Count;
                this.Satellite_J_Count = input.Satellite_J_Count;
                this.Satellite_R_Count = input.Satellite_R_Count;
                this.Satellite_E_Count = input.Satellite_E_Count;
                this.Satellite_C_Count = input.Satellite_C_Count;
                this.EnableL5 = input.EnableL5;
                this.EpocNum = input.EpocNum;
                this.LimitVerticalMask = input.LimitVerticalMask;
                this.LimitMinSVS = input.LimitMinSVS;

                this.ReceiverID = input.ReceiverID;
                this.ReceiverName = input.ReceiverName;
                this.DataSourceType = input.DataSourceType;
                this.RTKBaseID = input.RTKBaseID;
                // The base-class identifiers are copied too, so the duplicate keeps the same raw,
                // point and station IDs.
                this.RawID = input.RawID;
                this.PointID = input.PointID;
                this.StationID = input.StationID;
                this.VCVxx = input.VCVxx;
                this.VCVxy = input.VCVxy;
                this.VCVxz = input.VCVxz;
                this.VCVyy = input.VCVyy;
                this.VCVyz = input.VCVyz;
                this.VCVzz = input.VCVzz;
                // Alignment, velocity, motion and tilt values are copied as they are, NaN and −1
                // markers included.
                this.AlignmentStatus = input.AlignmentStatus;
                this.VelocityHeading = input.VelocityHeading;
                this.VelocityHorizontal = input.VelocityHorizontal;
                this.VelocityVertical = input.VelocityVertical;
                this.State = input.State;
                this.TiltPitch = input.TiltPitch;
                this.TiltRoll = input.TiltRoll;
                this.TiltYaw = input.TiltYaw;
                this.TiltPitchPrecision = input.TiltPitchPrecision;
                this.TiltRollPrecision = input.TiltRollPrecision;
                this.TiltYawPrecision = input.TiltYawPrecision;
                this.PositionGroundLatitude = input.PositionGroundLatitude;
                this.PositionGroundLongitude = input.PositionGroundLongitude;
                this.PositionGroundWgsHgt = input.PositionGroundWgsHgt;

            }
            else
            {
                // データ空白
                Clear();
            }
        }

        // クリア
        public void Clear()
        {
            // 位置情報
            this.PositionLatitude = Angle.DataEmpty;
            this.PositionLongitude = Angle.DataEmpty;
            this.PositionWgsHgt = Distance.DataEmpty;
            this.PrecisionHorizontal = Distance.DataEmpty;
            this.PrecisionVertical = Distance.DataEmpty;
            this.PrecisionPDOP = Distance.DataEmpty;
            this.PrecisionRMS = Distance.DataEmpty;
            // Counts use 0 for empty rather than a marker, so "no satellites" and "not set" look
            // the same.
            this.NumberOfSatellites = 0;
            this.SolutionType = SolutionType.Unavailable;
            // DateTime.MinValue is the empty time stamp.
            this.SetTimeStamp(DateTime.MinValue);
            // アンテナ情報
            this.AntennaID = 0;
            this.AntennaHeight = Distance.DataEmpty;
            this.AntennaTotalHeight = Distance.DataEmpty;
            // ポイント情報
            this.PointName = String.Empty;
            this.PointCode = String.Empty;
            this.PointType = 0;

            this.Satellite_G_Count = 0;
            this.Satellite_J_Count = 0;
            this.Satellite_R_Count = 0;
            this.Satellite_E_Count = 0;
            this.Satellite_C_Count = 0;
            this.EnableL5 = false;
            this.EpocNum = 0;
            this.LimitVerticalMask = 0;
            this.LimitMinSVS = 0;

            this.ReceiverID = 0;
            this.ReceiverName = String.Empty;
            this.DataSourceType = GNSSSurveySettings.Type.Unknown;
            this.RTKBaseID = 0;

            // All six VCV values become 0 rather than a marker, so an unset set cannot be told
            // apart from real zeros.
            this.VCVxx = 0;
            this.VCVxy = 0;
            this.VCVxz = 0;
            this.VCVyy = 0;
            this.VCVyz = 0;
            this.VCVzz = 0;

            // −1 is IMUAlignmentStatus.Unknown.
            this.AlignmentStatus = (IMUAlignmentStatus)(-1);
            this.VelocityHorizontal = double.NaN;
            this.VelocityHeading = double.NaN;
            this.VelocityVertical = double.NaN;
            // −1 is not a named MotionState member.
            this.State = (MotionState)(-1);
            this.TiltPitch = double.NaN;
            this.TiltRoll = double.NaN;
            this.TiltYaw = double.NaN;
            this.TiltPitchPrecision = double.NaN;
            this.TiltRollPrecision = double.NaN;
            this.TiltYawPrecision = double.NaN;
            this.PositionGroundLatitude = Angle.DataEmpty;
            this.PositionGroundLongitude = Angle.DataEmpty;
            this.PositionGroundWgsHgt = Distance.DataEmpty;
        }

        /// <summary>
        /// 精度情報をセットする
        /// </summary>
        /// <param name="hPrecision">水平方向精度情報</param>
        /// <param name="vPrecision">垂直方向精度情報</param>
        public void SetPrecision(Distance hPrecision, Distance vPrecision)
        {
            // One call sets both precisions; a single one cannot be changed on its own.
            this.PrecisionHorizontal = hPrecision;
            this.PrecisionVertical = vPrecision;
        }

        /// <summary>
        /// PDOP情報をセットする
        /// </summary>
        /// <param name="pdop">PDOP</param>
        public void SetPDOP(Distance pdop)
        {
            this.PrecisionPDOP = pdop;
        }

        /// <summary>
        /// RMS情報をセットする
        /// </summary>
        /// <param name="rms">RMS</param>
        public void SetRMS(Distance rms)
        {
            this.PrecisionRMS = rms;
        }

        /// <summary>
        /// 座標情報をセットする
        /// </summary>
        /// <param name="lat">緯度</param>
        /// <param name="lon">経度</param>
        /// <param name="wgsHgt">楕円体高(衛星測位計算アルゴリズムによるもの)</param>
        /// 
        public void SetCoordinate(Angle lat, Angle lon, Distance wgsHgt)
        {
            this.PositionLatitude = lat;
            this.PositionLongitude = lon;
            this.PositionWgsHgt = wgsHgt;
        }

        /// <summary>
        /// Fills the bias-removed latitude, longitude and height separately from SetCoordinate;
        /// neither call touches the other set. Per the property comments, this height has the
        /// antenna height subtracted, but the method only stores what it is given.
        /// </summary>
        public void SetGroundCoordinate(Angle lat, Angle lon, Distance wgsHgt)
        {
            this.PositionGroundLatitude = lat;
            this.PositionGroundLongitude = lon;
            this.PositionGroundWgsHgt = wgsHgt;
        }

        /// <summary>
        /// 衛星数セット
        /// </summary>
        /// <param name="numberOfSatellites"></param>
        public void SetNumberOfSatellites(int numberOfSatellites)
        {
            this.NumberOfSatellites = numberOfSatellites;
        }

        /// <summary>
        /// The counts are plain ints in G, J, R, E, C order, so swapped arguments still compile.
        /// NumberOfSatellites is not derived from them; it is set through SetNumberOfSatellites.
        /// </summary>
        public void SetSatellitesCount(int satellite_G_Count, int satellite_J_Count, int satellite_R_Count, int satellite_E_Count, int satellite_C_Count)
        {
            this.Satellite_G_Count = satellite_G_Count;
            this.Satellite_J_Count = satellite_J_Count;
            this.Satellite_R_Count = satellite_R_Count;
            this.Satellite_E_Count = satellite_E_Count;
            this.Satellite_C_Count = satellite_C_Count;

        }

        public void SetEnableL5(bool enableL5)
        {
            this.EnableL5 = enableL5;
        }

        public void SetEpocNum(int epocNum)
        {
            this.EpocNum = epocNum;
        }

        /// <summary>
        /// The mask and the minimum-satellite threshold are stored with the data; nothing in this
        /// class applies them.
        /// </summary>
        public void SetLimitVerticalMask(int limitVerticalMask)
        {
            this.LimitVerticalMask = limitVerticalMask;
        }

        public void SetLimitMinSVS(int limitMinSVS)
        {
            this.LimitMinSVS = limitMinSVS;
        }

        /// <summary>
        /// GPS受信機情報セット
        /// </summary>
        /// <param name="receiverID">受信機ID</param>
        /// <param name="receiverName">受信機名</param>
        public void SetReceiver(int receiverID, string receiverName)
        {
            this.ReceiverID = receiverID;
            this.ReceiverName = receiverName;
        }

        /// <summary>
        /// RTK基準局ID
        /// </summary>
        /// <param name="rTKBaseID"></param>
        public void SetRTKBaseID(int rTKBaseID)
        {
            this.RTKBaseID = rTKBaseID;
        }

        public void SetSolutionType(SolutionType solutionType)
        {
            this.SolutionType = solutionType;
        }
        public void SetRTKErrorStatus(RTKErrorStatus rtkErrorStatus)
        {
            this.RTKErrorStatus = rtkErrorStatus;
        }
        public void SetTotalSeconds(double totalSeconds)
        {
            this.TotalSeconds = totalSeconds;
        }

        /// <summary>
        /// Stores the six values in xx, xy, xz, yy, yz, zz order as positional doubles, so the
        /// argument order must match.
        /// </summary>
        public void SetVCV(double xx, double xy, double xz, double yy, double yz, double zz)
        {
            this.VCVxx = xx;
            this.VCVxy = xy;
            this.VCVxz = xz;
            this.VCVyy = yy;
            this.VCVyz = yz;
            this.VCVzz = zz;
        }

        public bool IsEmpty
        {
            // Only the WGS84 height decides this. Latitude, longitude and every other member are
            // ignored, so a record with only a height counts as not empty.
            get { return !PositionWgsHgt.HasValue; }
        }


        #endregion

    }
}
