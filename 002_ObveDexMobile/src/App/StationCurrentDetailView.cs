/*
 * Builds the rows that show the current station's setup. The constructor stores the station, an
 * empty row list and the title. OnInitialzeView fills that list through AddListCoordInst, but only
 * when a station was given. The rows depend on whether setup is done and on whether the instrument
 * coordinate has a height.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class StationCurrentDetailView : BaseView
    {
        /// <summary>
        /// The parameterless constructor is private, so instances come only from the station
        /// constructor, which creates ViewList and sets the title.
        /// </summary>
        private StationCurrentDetailView() { }

        public StationCurrentDetailView(Station station)
        {
            Station = station;
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.StationSbuMenu_StationInfo;
        }

        private Station Station { get; set; }

        public override void OnInitialzeView()
        {
            if (Station != null)
            {
                CoordinateResources coordResources = new CoordinateResources();

                // The local holds the same list object as ViewList, so the rows cleared and added
                // in the callee appear in ViewList. Only a list newly created inside the callee
                // would stay local.
                List<BaseViewObject> viewDetail = ViewList;
                AddListCoordInst(Station, coordResources, ref viewDetail);
            }
        }

        /// <summary>
        /// Returns false only when coordResources is null. The station must be non-null, which the
        /// only caller checks first.
        /// </summary>
        private bool AddListCoordInst(Station station, CoordinateResources coordResources, ref List<BaseViewObject> viewDetai)
        {
            if (coordResources != null)
            {
                // データの初期化
                if (viewDetai == null)
                {
                    viewDetai = new List<BaseViewObject>();
                }
                else
                {
                    // The list is emptied first, so calling OnInitialzeView again does not
                    // duplicate rows.
                    viewDetai.Clear();
                }

                if (station.SetupDone)
                {
                    // 観測点名
                    ListTool.AddList(Properties.Resources.StationDetail_StationName, station.InstrumentName, ref viewDetai);

                    // A Z value selects the 3D layout, which adds instrument height rows. Without
                    // Z the 2D layout shows only the plan coordinate, the backsight name and the
                    // backsight angle.
                    if (Distance.DataEmpty != station.InstrumentCoordinate.Z)
                    {
                        ListTool.AddListVertical3D(station.InstrumentCoordinate, coordResources, ref viewDetai);
                        // 後視点名
                        if (!string.IsNullOrEmpty(station.BackSightName))
                        {
                            ListTool.AddList(Properties.Resources.StationDetail_BSName, station.BackSightName, ref viewDetai);
                        }
                        // 後視方向角
                        if (Angle.DataEmpty != station.BackSightAngle)
                        {
                            ListTool.AddList(Properties.Resources.StationDetail_BSAngle, station.BackSightAngle, ref viewDetai);
                        }
                        // 高さ情報
                        ListTool.AddListInstrumentHeightData(station.InstrumnetHeightData, ref viewDetai);
                    }
                    else
                    {
                        // 観測点座標
                        ListTool.AddListVertical2D(station.InstrumentCoordinate, coordResources, ref viewDetai);
                        // 後視点名
                        if (!string.IsNullOrEmpty(station.BackSightName))
                        {
                            ListTool.AddList(Properties.Resources.StationDetail_BSName, station.BackSightName, ref viewDetai);
                        }
                        // 後視方向角
                        if (Angle.DataEmpty != station.BackSightAngle)
                        {
                            ListTool.AddList(Properties.Resources.StationDetail_BSAngle, station.BackSightAngle, ref viewDetai);
                        }
                    }
                }
                else
                {
                    // 観測点名
                    ListTool.AddList(Properties.Resources.StationDetail_StationName, string.Empty, ref viewDetai);
                    // When setup is not done, placeholder rows are added with an empty name, a
                    // default coordinate, an empty angle and an empty height, so the list keeps a
                    // fixed shape.
                    ListTool.AddListVertical3D(new SurveyCoordinate(), coordResources, ref viewDetai);
                    ListTool.AddList(Properties.Resources.StationDetail_BSAngle, Angle.DataEmpty, ref viewDetai);
                    ListTool.AddList(Properties.Resources.StationDetail_Height_HI, Distance.DataEmpty, ref viewDetai);
                }

                

                return true;
            }
            return false;
        }
    }
}
