/*
 * Shows the end point of an element computed by the bearing-and-distance method and lets the user
 * fix its point name. The N, E and cumulative-distance fields are read-only. InitialzeView must
 * run before DoWork: it stores the end coordinate in CoordInst and proposes a name. DoWork then
 * checks the name and coordinate and builds EndElemCoord from CoordInst plus the entered name.
 * When an existing element is edited, the proposed name is that element's current end point name.
 * Otherwise, or when that name is empty, it is a station name built from the cumulative distance
 * by ToStationName.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 方向角・距離法：方向角と長さから求めた要素の終点を確認し、終点の点名を決めます。
    /// 点名は、編集では今の終点の名前、それ以外は終点の累加距離から作る測点名です。
    /// </summary>
    public class RoadCenterLineInputBearingCoordView : BaseView
    {
        /// <summary>
        /// Views are appended to ViewList in this order: point name, first axis, second axis,
        /// cumulative distance.
        /// </summary>
        public RoadCenterLineInputBearingCoordView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            ViewList = new List<BaseViewObject>();
            ViewTitle = ViewHorizontalMethod.ToString(dataCenter);
            LayoutType = LayoutType.Normal;

            ViewPointName = new ViewString(StackDataType.PointName);
            ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            ViewList.Add(ViewPointName);

            CoordinateResources coordResource = new CoordinateResources();
            ViewCoordN = NewReadOnly(coordResource.GetLabelFirstAxis());
            ViewCoordE = NewReadOnly(coordResource.GetLabelSecondAxis());
            ViewCumulativeDist = NewReadOnly(Properties.Resources.CommonRoad_Cumulative);
        }

        /// <summary>
        /// Appends a read-only distance view to ViewList, so it follows the views already added.
        /// </summary>
        private ViewDistance NewReadOnly(string text)
        {
            var view = new ViewDistance();
            view.TextMain = text;
            view.ReadOnly = true;
            ViewList.Add(view);
            return view;
        }

        private DataCenter DataCenter { get; set; }

        /// <summary>終点の座標（点名なし）</summary>
        private SurveyCoordinate CoordInst { get; set; }

        public ViewString ViewPointName { get; private set; }
        public ViewDistance ViewCoordN { get; private set; }
        public ViewDistance ViewCoordE { get; private set; }
        public ViewDistance ViewCumulativeDist { get; private set; }

        /// <summary>
        /// 決定した終点（点名つき）
        /// </summary>
        public SurveyCoordinate EndElemCoord { get; private set; }

        /// <summary>
        /// 終点の座標と累加距離を表示し、点名を決める
        /// </summary>
        /// <param name="id">編集する要素の ID（追加・挿入は 0）</param>
        /// <param name="index">挿入位置（編集・追加は -1）</param>
        /// <param name="coordInst">終点の座標</param>
        /// <param name="cumulativeDist">終点の累加距離</param>
        public void InitialzeView(int id, int index, SurveyCoordinate coordInst, Distance cumulativeDist)
        {
            // A null coordinate is replaced by an empty SurveyCoordinate so the coordinate
            // displays below have something to read; DoWork later refuses it if IsExist2D is
            // false.
            CoordInst = coordInst ?? new SurveyCoordinate();
            CoordinateResources coordResource = new CoordinateResources();
            ViewCoordN.Item = coordResource.GetCoordinateFirst(CoordInst.Coordinate);
            ViewCoordE.Item = coordResource.GetCoordinateSecond(CoordInst.Coordinate);
            ViewCumulativeDist.Item = cumulativeDist;

            string name = string.Empty;
            // Only editing (non-zero id with index -1) looks up an existing name; adding and
            // inserting go straight to the station name.
            if (id != 0 && index == -1)
            {
                var tool = new CenterLineTool(DataCenter);
                // The element is found by ID and its end point through EndPntID; if either is
                // missing, the name stays empty and the fallback applies.
                DbGmElement gm = tool.GmElementList.Find(g => g.GmElementID == id);
                DbElementPnt end = (gm != null) ? tool.ElementPntList.Find(p => p.ElementPntID == gm.EndPntID) : null;
                if (end != null)
                {
                    name = end.PointCtrl.PointName;
                }
            }
            // Also reached when the stored end point has an empty name.
            if (string.IsNullOrEmpty(name))
            {
                name = ToStationName(DataCenter, cumulativeDist);
            }
            ViewPointName.Item = name;
        }

        /// <summary>
        /// 累加距離の測点名（測点 No と追加距離）
        /// </summary>
        internal static string ToStationName(DataCenter dataCenter, Distance cumulativeDist)
        {
            // With no horizontal alignment or no distance value, the name is empty and DoWork will
            // ask the user for one.
            if (dataCenter == null || dataCenter.Horizontal == null || !cumulativeDist.HasValue)
            {
                return string.Empty;
            }
            Distance pitch = dataCenter.Horizontal.IntervalMain;
            // A zero or negative main interval would make the division below meaningless, so no
            // station name is produced.
            if (!pitch.HasValue || pitch <= 0.0)
            {
                return string.Empty;
            }
            // The tiny tolerance lets a quotient such as 2.9999999999997, caused by rounding,
            // count as station 3. With 1234.5 and a pitch of 20, the quotient is 61.725, so the
            // station is 61.
            int stationNO = (int)Math.Floor(cumulativeDist / pitch + 1.0E-9);
            // The additional distance is the remainder past that station: 1234.5 minus 61 times 20
            // gives 14.5. It can be a tiny negative value when the tolerance rounds up.
            Distance addDist = cumulativeDist - stationNO * (double)pitch;
            return RoadPointName.ToString(stationNO, addDist, pitch, dataCenter.PointPrefixInfo.PrefixNO, dataCenter.PointDspStyle);
        }

        /// <summary>
        /// 点名を検査して終点を決める
        /// </summary>
        /// <param name="index">挿入位置（編集・追加は -1）</param>
        public bool DoWork(int index)
        {
            // The name is checked first, so an empty name is reported even when the coordinate is
            // also missing.
            if (string.IsNullOrEmpty(ViewPointName.Item))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }
            if (CoordInst == null || !CoordInst.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            // The name is set on the new EndElemCoord and not on CoordInst.
            EndElemCoord = new SurveyCoordinate(CoordInst);
            EndElemCoord.PointName = ViewPointName.Item;
            // The name history is written only after the input is accepted.
            ViewPointName.WriteStack();
            return true;
        }

        /// <summary>
        /// All setup happens in the constructor and InitialzeView.
        /// </summary>
        public override void OnInitialzeView()
        {
        }
    }
}
