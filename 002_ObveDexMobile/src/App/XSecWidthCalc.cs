using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭測量の計算
    /// </summary>
    /// <remarks>
    /// Works out the offset from the centre (Length, right positive) and the ground height of
    /// every point of a width-survey station from its TS observations, in measuring order:
    /// <list type="bullet">
    /// <item>A backsight (BS) starts a setup. It sights a point of known stake top: the point of
    /// its ParentID, or for the first BS the height reference (XMeasurePnts.HeightInput, its
    /// ground is that minus the BS stake length).</item>
    /// <item>A BS with MsrState 1 (start, instrument off the section) carries an observation; the
    /// collimation height is stake top + target height - vertical distance, and the later points
    /// are placed by their plane vectors from the BS target, along the line from the BS target to
    /// the first point of the setup (LeftSide First_Right / First_Left gives its side).</item>
    /// <item>A BS with MsrState 0 stands the instrument over the sighted point on the section;
    /// the collimation height is stake top + instrument height, and the points lie at the
    /// horizontal distance to the side given by LeftSide.</item>
    /// <item>A foresight's stake top is collimation + vertical distance - target height, its
    /// ground that minus its stake length. Tape offsets add their offsets to their point.</item>
    /// </list>
    /// Lengths are then taken from the measured centre point, if there is one, and with HeightType
    /// WidthCenter (height given at the centre, first BS at a width stake) heights are shifted so
    /// that the centre stake top is the input height. Benchmark points are not section points and
    /// are left out of the results.
    /// </remarks>
    public class XSecWidthCalc
    {
        /// <summary>
        /// 測定方向 (XMeasurePnt.LeftSide)。First_* は据付の最初の点
        /// </summary>
        public enum RightLeft { Normal_Right, Normal_Left, First_Right, First_Left }

        /// <summary>
        /// 中心杭をTPとしたときのTP番号 (TPの番号は1から、TPでない点は-1)
        /// </summary>
        public const int Center = 999;

        /// <summary>
        /// 高さ基準の種類 (XMeasurePnts.HeightType)：標高点から幅杭へ
        /// </summary>
        public const int BMWidth = 1;

        /// <summary>
        /// 高さ基準の種類：中心の高さを入力、幅杭へBS
        /// </summary>
        public const int WidthCenter = 2;

        /// <summary>
        /// 高さ基準の種類：幅杭の高さを入力
        /// </summary>
        public const int WidthWidth = 3;

        private const int MsrStateOnXSection = 0;

        public XSecWidthCalc(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.ListAllData = new List<XSecAllData>();
        }

        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 最初のBS (高さの基準) の計測点ID (ないとき0)
        /// </summary>
        public int FirstBSPointID { get; private set; }

        /// <summary>
        /// 最後に計測したBS以外の点のID (ないとき0)
        /// </summary>
        public int PrevPointID { get; private set; }

        /// <summary>
        /// 計測順の全データ (計測点とその後にテープオフセット)
        /// </summary>
        public List<XSecAllData> ListAllData { get; private set; }

        /// <summary>
        /// 測点の中心点 (BS以外で中心の種別、または中心のTP番号の点。ないときnull)
        /// </summary>
        public XMeasurePnt FindCenter(XMeasurePnts xMeasurePnts)
        {
            List<XMeasurePnt> list = new XMeasureControl(this.DataCenter).GetXMeasurePntListFromDB(xMeasurePnts.XMeasurePntsID);
            if (list == null)
            {
                return null;
            }
            return list.Find(input => !input.BackSight && (input.PointType & XMsrPointTypeT.CenterPoint) != 0)
                ?? list.Find(input => !input.BackSight && input.TPNumber == Center);
        }

        /// <summary>
        /// 中心の地盤高 (中心を計測していないときDataEmpty)
        /// </summary>
        public Distance GetHeightCenter(XMeasurePnts xMeasurePnts)
        {
            List<XMsrResult> list = CalcXSec(xMeasurePnts);
            XMsrResult center = (list != null) ? list.Find(IsCenter) : null;
            return (center != null) ? center.Height : Distance.DataEmpty;
        }

        /// <summary>
        /// TP名
        /// </summary>
        public static string GetTPName(XMeasurePnt xMeasurePnt)
        {
            return string.Format("{0}{1}", Properties.Resources.SurveyXSectionWidth_PointTypeTP, xMeasurePnt.TPNumber);
        }

        /// <summary>
        /// 測点の全点の幅と高さを計算する
        /// </summary>
        /// <returns>左から右の順の結果 (計測点がないときnull)</returns>
        public List<XMsrResult> CalcXSec(XMeasurePnts xMeasurePnts)
        {
            this.FirstBSPointID = 0;
            this.PrevPointID = 0;
            this.ListAllData = new List<XSecAllData>();
            if (xMeasurePnts == null)
            {
                return null;
            }
            List<XMeasurePnt> pnts = new XMeasureControl(this.DataCenter).GetXMeasurePntListFromDB(xMeasurePnts.XMeasurePntsID);
            if (pnts == null)
            {
                return null;
            }
            this.ListAllData = ReadAllData(this.DataCenter, pnts);

            var results = new List<XMsrResult>();
            var byID = new Dictionary<int, XMsrResult>();
            var setup = new Setup();
            int fwNumber = 0;
            foreach (XMeasurePnt pnt in pnts)
            {
                DbTSRawData raw = pnt.TSRawID.HasValue ? DbTSRawData.SearchDB(this.DataCenter.DBConnection, pnt.TSRawID.Value) : null;
                if (pnt.BackSight)
                {
                    XMsrResult reference = StartSetup(xMeasurePnts, pnt, raw, byID, setup);
                    if (reference != null)
                    {
                        results.Add(reference);
                        byID[pnt.XMeasurePntID] = reference;
                    }
                    continue;
                }
                this.PrevPointID = Math.Max(this.PrevPointID, pnt.XMeasurePntID);
                if (raw == null || !setup.IsValid)
                {
                    continue;
                }
                if (!setup.Collimation.HasValue)
                {
                    // 器械が横断上：器械高は観測の器械点から
                    DbStation station = DbStation.SearchDB(this.DataCenter.DBConnection, raw.StationID);
                    setup.Collimation = setup.RefTop + ((station != null && station.Hi.HasValue) ? (double)station.Hi : 0.0);
                }
                double hd = (double)raw.SD * Math.Sin((double)raw.VA);
                double vd = (double)raw.SD * Math.Cos((double)raw.VA);
                double ht = raw.Ht.HasValue ? (double)raw.Ht : 0.0;
                double stake = Value(pnt.StakeLen);
                var result = new XMsrResult();
                result.XMeasurePntID = pnt.XMeasurePntID;
                result.PointType = pnt.PointType;
                result.TPNumber = pnt.TPNumber;
                result.HeightStake = pnt.StakeLen;
                result.Height = (Distance)(setup.Collimation.Value + vd - ht - stake);
                result.Length = (Distance)CalcLength(setup, pnt, hd, (double)raw.HA, out bool vector);
                result.Vector = vector;
                result.PointName = ((pnt.PointType & XMsrPointTypeT.BMPoint) != 0) ? string.Empty : (++fwNumber).ToString();
                byID[pnt.XMeasurePntID] = result;
                if ((pnt.PointType & XMsrPointTypeT.BMPoint) == 0)
                {
                    results.Add(result);
                    AddTapeOffsets(result, results);
                }
            }

            Normalize(xMeasurePnts, results);
            results.Sort((x, y) => ((double)x.Length).CompareTo((double)y.Length));
            return results;
        }

        /// <summary>
        /// 計測点ごとにそのテープオフセットを続けた全データ
        /// </summary>
        internal static List<XSecAllData> ReadAllData(DataCenter dataCenter, List<XMeasurePnt> pnts)
        {
            var list = new List<XSecAllData>();
            if (pnts != null)
            {
                foreach (XMeasurePnt pnt in pnts)
                {
                    list.Add(new XSecAllData(pnt));
                    List<XMeasureTapeOffset> offsets = XMeasureControl.GetXMeasureTapeOffsetListFromDB(dataCenter, pnt.XMeasurePntID);
                    if (offsets != null)
                    {
                        offsets.ForEach(input => list.Add(new XSecAllData(input)));
                    }
                }
            }
            return list;
        }

        private class Setup
        {
            public bool IsValid;
            public double RefTop;
            public double RefLength;
            public double? Collimation;
            public bool OnXSection;
            public double BsN;
            public double BsE;
            public double DirN;
            public double DirE;
            public bool HasDirection;
        }

        /// <summary>
        /// BSで据付を始める。最初のBSは基準点の結果を返す
        /// </summary>
        private XMsrResult StartSetup(XMeasurePnts xMeasurePnts, XMeasurePnt bs, DbTSRawData raw, Dictionary<int, XMsrResult> byID, Setup setup)
        {
            XMsrResult reference = null;
            XMsrResult parent;
            setup.IsValid = true;
            setup.HasDirection = false;
            setup.Collimation = null;
            if (bs.ParentID.HasValue && byID.TryGetValue(bs.ParentID.Value, out parent))
            {
                setup.RefLength = (double)parent.Length;
                setup.RefTop = (double)parent.Height + Value(bs.StakeLen);
            }
            else if (this.FirstBSPointID == 0 && xMeasurePnts.HeightInput.HasValue)
            {
                this.FirstBSPointID = bs.XMeasurePntID;
                setup.RefLength = 0.0;
                setup.RefTop = (double)xMeasurePnts.HeightInput;
                if ((bs.PointType & XMsrPointTypeT.BMPoint) == 0)
                {
                    reference = new XMsrResult();
                    reference.XMeasurePntID = bs.XMeasurePntID;
                    reference.PointType = bs.PointType;
                    reference.TPNumber = bs.TPNumber;
                    reference.HeightStake = bs.StakeLen;
                    reference.Length = (Distance)0.0;
                    reference.Height = (Distance)(setup.RefTop - Value(bs.StakeLen));
                }
            }
            else
            {
                setup.IsValid = false;
                return null;
            }
            setup.OnXSection = (bs.MsrState == MsrStateOnXSection);
            if (!setup.OnXSection && raw != null)
            {
                double hd = (double)raw.SD * Math.Sin((double)raw.VA);
                setup.Collimation = setup.RefTop + (raw.Ht.HasValue ? (double)raw.Ht : 0.0) - (double)raw.SD * Math.Cos((double)raw.VA);
                setup.BsN = hd * Math.Cos((double)raw.HA);
                setup.BsE = hd * Math.Sin((double)raw.HA);
            }
            else
            {
                setup.OnXSection = true;
            }
            return reference;
        }

        /// <summary>
        /// 中心からの幅
        /// </summary>
        private static double CalcLength(Setup setup, XMeasurePnt pnt, double hd, double ha, out bool vector)
        {
            RightLeft side = (RightLeft)pnt.LeftSide;
            double sign = (side == RightLeft.First_Left || side == RightLeft.Normal_Left) ? -1.0 : 1.0;
            if (setup.OnXSection)
            {
                vector = false;
                return setup.RefLength + sign * hd;
            }
            vector = true;
            double dn = hd * Math.Cos(ha) - setup.BsN;
            double de = hd * Math.Sin(ha) - setup.BsE;
            if (!setup.HasDirection)
            {
                double len = Math.Sqrt(dn * dn + de * de);
                if (len == 0.0)
                {
                    return setup.RefLength;
                }
                // 最初の点でBSからの横断方向を決める
                setup.DirN = sign * dn / len;
                setup.DirE = sign * de / len;
                setup.HasDirection = true;
            }
            return setup.RefLength + dn * setup.DirN + de * setup.DirE;
        }

        private void AddTapeOffsets(XMsrResult pnt, List<XMsrResult> results)
        {
            List<XMeasureTapeOffset> offsets = XMeasureControl.GetXMeasureTapeOffsetListFromDB(this.DataCenter, pnt.XMeasurePntID);
            if (offsets == null)
            {
                return;
            }
            int number = 0;
            foreach (XMeasureTapeOffset offset in offsets)
            {
                var pole = new XMsrResult();
                pole.XMeasurePntID = offset.XSTapeOffsetID;
                pole.PointType = XMsrPointTypeT.PoleData;
                pole.TPNumber = pnt.TPNumber;
                pole.Length = (Distance)((double)pnt.Length + Value(offset.OffsetW));
                pole.Height = (Distance)((double)pnt.Height + Value(offset.OffsetH));
                pole.PointName = string.Format("{0}-{1}", pnt.PointName, ++number);
                pole.Vector = pnt.Vector;
                results.Add(pole);
            }
        }

        /// <summary>
        /// 中心を幅の原点にし、中心の高さ指定なら高さを合わせる
        /// </summary>
        private static void Normalize(XMeasurePnts xMeasurePnts, List<XMsrResult> results)
        {
            XMsrResult center = results.Find(IsCenter);
            if (center == null)
            {
                return;
            }
            double shiftLength = (double)center.Length;
            double shiftHeight = 0.0;
            if (xMeasurePnts.HeightType == WidthCenter && xMeasurePnts.HeightInput.HasValue)
            {
                shiftHeight = ((double)xMeasurePnts.HeightInput - Value(center.HeightStake)) - (double)center.Height;
            }
            foreach (XMsrResult result in results)
            {
                result.Length = (Distance)((double)result.Length - shiftLength);
                result.Height = (Distance)((double)result.Height + shiftHeight);
            }
        }

        private static bool IsCenter(XMsrResult result)
        {
            return result.PointType != XMsrPointTypeT.PoleData
                && ((result.PointType & XMsrPointTypeT.CenterPoint) != 0 || result.TPNumber == Center);
        }

        private static double Value(Distance value)
        {
            return value.HasValue ? (double)value : 0.0;
        }
    }
}
