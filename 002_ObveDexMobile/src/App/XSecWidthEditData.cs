/*
 * Names and classifies the rows of one station's width-survey data for display. Initialize stores
 * the measuring-order list and numbers its foresights. ToStringFW then turns a point ID into a
 * label: the centre label, a TP name, the foresight number, or, for a backsight, the name of the
 * point it sights. ToStringPole names a tape offset after its parent point plus its one-based
 * place among that parent's offsets. Call Initialize or GetFWPointNum again after ListAllData
 * changes, or plain foresights keep their old numbers.
 */
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭測量データ編集のデータ
    /// </summary>
    /// <remarks>
    /// The station being edited with its measured data, and the names and kinds shown for its
    /// rows: foresights are numbered 1, 2, ... in measuring order (the centre and TPs go by their
    /// kind), a tape offset is named after its point with its number among that point's offsets
    /// ("3-1"), a backsight by the point it sights.
    /// </remarks>
    public class XSecWidthEditData : BaseLogicData
    {
        /// <summary>
        /// Maps a foresight's XMeasurePntID to its one-based number in measuring order. Only
        /// GetFWPointNum fills it.
        /// </summary>
        private Dictionary<int, int> m_fwNumbers = new Dictionary<int, int>();

        public XSecWidthEditData(DataCenter dataCenter)
            : base(dataCenter)
        {
            this.XMeasureControl = new XMeasureControl(dataCenter);
            this.ListAllData = new List<XSecAllData>();
        }

        /// <summary>
        /// 編集する測点
        /// </summary>
        public XMeasurePnts XMeasurePnts { get; set; }

        public XMeasureControl XMeasureControl { get; private set; }

        /// <summary>
        /// 計測順の全データ
        /// </summary>
        public List<XSecAllData> ListAllData { get; private set; }

        public static XSecWidthEditData GetInstance(BaseLogicData data)
        {
            // Yields null when data is null or is another BaseLogicData type.
            return data as XSecWidthEditData;
        }

        public void Initialize(List<XSecAllData> listAllData)
        {
            // A null list becomes an empty one, so the Find calls below work on no rows instead of
            // a null reference.
            this.ListAllData = listAllData ?? new List<XSecAllData>();
            GetFWPointNum();
        }

        /// <summary>
        /// 前視点の番号を付け直す
        /// </summary>
        public void GetFWPointNum()
        {
            m_fwNumbers.Clear();
            // Every non-backsight point is counted, including the centre, TPs and benchmarks, so a
            // plain foresight's number is its place among all foresights. For rows BS, centre, A,
            // B the centre gets 1, A gets 2 and B gets 3.
            int number = 0;
            foreach (XSecAllData data in this.ListAllData)
            {
                if (data.XMeasurePnt != null && !data.XMeasurePnt.BackSight)
                {
                    m_fwNumbers[data.XMeasurePnt.XMeasurePntID] = ++number;
                }
            }
        }

        /// <summary>
        /// 点の名称
        /// </summary>
        public string ToStringFW(int xMeasurePntID)
        {
            XMeasurePnt pnt = FindPnt(xMeasurePntID);
            if (pnt == null)
            {
                return string.Empty;
            }
            if (pnt.BackSight)
            {
                return ToStringBSRefPoint(pnt, false);
            }
            // The centre is recognised by its type flag or by the centre TP number. This test runs
            // before the TP test, so a TP numbered Center is shown as the centre rather than as
            // TP999.
            if ((pnt.PointType & XMsrPointTypeT.CenterPoint) != 0 || pnt.TPNumber == XSecWidthCalc.Center)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypeCenter;
            }
            if ((pnt.PointType & XMsrPointTypeT.TPPoint) != 0)
            {
                return XSecWidthCalc.GetTPName(pnt);
            }
            int number;
            // A point found only through the database has no entry in the map and gets an empty
            // name.
            return m_fwNumbers.TryGetValue(xMeasurePntID, out number) ? number.ToString() : string.Empty;
        }

        /// <summary>
        /// 点の種別
        /// </summary>
        public string ToStringFW(XMeasurePnt xMeasurePnt)
        {
            return ToStringPointType(xMeasurePnt.PointType);
        }

        /// <summary>
        /// テープオフセットの名称
        /// </summary>
        public string ToStringPole(int xsTapeOffsetID)
        {
            int index = this.ListAllData.FindIndex(input => input.XMeasureTapeOffset != null && input.XMeasureTapeOffset.XSTapeOffsetID == xsTapeOffsetID);
            if (index < 0)
            {
                return string.Empty;
            }
            int parentID = this.ListAllData[index].XMeasureTapeOffset.XMeasurePntID;
            // The number follows list order, not ID order. If point 5 has offsets 21 then 22 and
            // point 5 is named "3", offset 22 becomes "3-2".
            int number = this.ListAllData.FindAll(input => input.XMeasureTapeOffset != null && input.XMeasureTapeOffset.XMeasurePntID == parentID)
                .FindIndex(input => input.XMeasureTapeOffset.XSTapeOffsetID == xsTapeOffsetID) + 1;
            return string.Format("{0}-{1}", ToStringFW(parentID), number);
        }

        /// <summary>
        /// 全データの中のテープオフセットの名称
        /// </summary>
        public static string ToStringPole(List<XSecAllData> listAllData, int xsTapeOffsetID)
        {
            // The throwaway instance has no DataCenter, so FindPnt cannot fall back to the
            // database. A parent missing from the list yields a name such as "-1".
            var editData = new XSecWidthEditData(null);
            editData.Initialize(listAllData);
            return editData.ToStringPole(xsTapeOffsetID);
        }

        /// <summary>
        /// BSで視準した点の名称、または種別
        /// </summary>
        /// <param name="isType">[in]種別を返すか</param>
        public string ToStringBSRefPoint(XMeasurePnt xMeasurePnt, bool isType)
        {
            if (isType)
            {
                // A backsight with no type bits and no parent is labelled as the benchmark.
                return (xMeasurePnt.PointType == 0 && !xMeasurePnt.ParentID.HasValue)
                    ? Properties.Resources.SurveyXSectionWidth_PointTypeBenchMark
                    : ToStringPointType(xMeasurePnt.PointType);
            }
            // A parent equal to the point's own ID is skipped. Otherwise ToStringFW would find the
            // same backsight and call back here without end.
            if (xMeasurePnt.ParentID.HasValue && xMeasurePnt.ParentID.Value != xMeasurePnt.XMeasurePntID)
            {
                return ToStringFW(xMeasurePnt.ParentID.Value);
            }
            // Without a parent, the sighted point is named from the backsight's own observation if
            // it has one, and by its type label otherwise.
            if (xMeasurePnt.TSRawID.HasValue)
            {
                TSRawData raw = new RawDataControl(this.DataCenter).SearchDB(xMeasurePnt.TSRawID.Value);
                if (raw != null)
                {
                    return raw.PointName;
                }
            }
            return ToStringPointType(xMeasurePnt.PointType);
        }

        private static string ToStringPointType(int pointType)
        {
            // The order of these checks sets precedence when several flags are set. A point
            // flagged both benchmark and centre is shown as the benchmark.
            if ((pointType & XMsrPointTypeT.BMPoint) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypeBenchMark;
            }
            if ((pointType & XMsrPointTypeT.CenterPoint) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypeCenter;
            }
            if ((pointType & XMsrPointTypeT.TPPoint) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypeTP;
            }
            if ((pointType & XMsrPointTypeT.ChangePoint) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypeTurningPoint;
            }
            if ((pointType & XMsrPointTypeT.WidthPoint) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypeWidth;
            }
            if ((pointType & XMsrPointTypeT.PrevPoint) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypePrev;
            }
            if ((pointType & XMsrPointTypeT.PoleData) != 0)
            {
                return Properties.Resources.SurveyXSectionWidth_PointTypePole;
            }
            return Properties.Resources.SurveyXSectionWidth_PointTypeRegular;
        }

        private XMeasurePnt FindPnt(int xMeasurePntID)
        {
            XSecAllData data = this.ListAllData.Find(input => input.XMeasurePnt != null && input.XMeasurePnt.XMeasurePntID == xMeasurePntID);
            if (data != null)
            {
                return data.XMeasurePnt;
            }
            // The database lookup runs only when a DataCenter was given. The static ToStringPole
            // instance gets null here.
            return (this.DataCenter != null) ? this.XMeasureControl.SearchDBXMeasurePnt(xMeasurePntID) : null;
        }
    }
}
