/*
 * Creates and holds one instance of each road plan screen for center line, vertical and cross
 * section data. Views of the same data kind are built around one shared logic data object, so
 * state loaded by a list view, such as PrimeList or PlusList, is what its detail view reads. The
 * cross section views can reuse a RoadPlanXSectionData passed in by the caller. SetupXSection and
 * SetupUserXSection switch the three cross section views that have the flag between the plan
 * section and a user-supplied XSection.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class RoadPlanData
    {
        /// <summary>
        /// Private so that every instance is built from a DataCenter and has all of its views
        /// created.
        /// </summary>
        private RoadPlanData()
        {
        }

        /// <summary>
        /// The center line and vertical views are created first, then the cross section views with
        /// fresh cross section data.
        /// </summary>
        public RoadPlanData(DataCenter dataCenter)
        {
            CreateRoadPlanCenterLineVertical(dataCenter);
            CreateRoadPlanXSection(dataCenter, null);
        }

        /// <summary>
        /// Same as the other constructor, except that the cross section views share the given data
        /// object; null falls back to new data.
        /// </summary>
        public RoadPlanData(DataCenter dataCenter, RoadPlanXSectionData roadPlanXSectionData)
        {
            CreateRoadPlanCenterLineVertical(dataCenter);
            CreateRoadPlanXSection(dataCenter, roadPlanXSectionData);
        }

        /// <summary>
        /// ヘッダー上の道路名をセットする。
        /// </summary>
        /// <param name="name">道路名</param>
        public void SetRoadName(string name)
        {
            // A null or empty name leaves the current header text unchanged.
            if(string.IsNullOrEmpty(name))
            {
                return;
            }

            if(RoadPlanCenterLineMapAllView != null)
            {
                RoadPlanCenterLineMapAllView.SetTopRoadName(name);
            }
        }

        #region 中線詳細情報、横断、中線地図、縦断図の一連データ展開

        private void CreateRoadPlanCenterLineVertical(DataCenter dataCenter)
        {
            // The map view gets null for its logic data object, unlike the other views below.
            this.RoadPlanCenterLineMapAllView = new RoadPlanCenterLineMapAllView(dataCenter, null);

            // Each local here is one logic data object handed to all views of that kind; for
            // example, the prime list and prime detail views share rpclpd.
            var rpclged = new RoadPlanCenterLineGmElementData(dataCenter);
            RoadPlanCenterLineGmElementDetailView = new RoadPlanCenterLineGmElementDetailView(dataCenter, rpclged);
            RoadPlanCenterLineGmElementListView = new RoadPlanCenterLineGmElementListView(dataCenter, rpclged);
            RoadPlanCenterLineGmElementMapView = new RoadPlanCenterLineGmElementMapView(dataCenter, rpclged);

            var rpclpd = new RoadPlanCenterLinePrimeData(dataCenter);
            RoadPlanCenterLinePrimeDetailView = new RoadPlanCenterLinePrimeDetailView(dataCenter, rpclpd);
            RoadPlanCenterLinePrimeListView = new RoadPlanCenterLinePrimeListView(dataCenter, rpclpd);

            var rpclblsd = new RoadPlanCenterLineBrakeData(dataCenter);
            RoadPlanCenterLineBrakeListView = new RoadPlanCenterLineBrakeListView(dataCenter, rpclblsd);
            RoadPlanCenterLineBrakeDetailView = new RoadPlanCenterLineBrakeDetailView(dataCenter, rpclblsd);

            var rpclpld = new RoadPlanCenterLinePlusData(dataCenter);
            RoadPlanCenterLinePlusListView = new RoadPlanCenterLinePlusListView(dataCenter, rpclpld);
            RoadPlanCenterLinePlusDetailView = new RoadPlanCenterLinePlusDetailView(dataCenter, rpclpld);

            var rpcled = new RoadPlanCenterLineElementData(dataCenter);
            RoadPlanCenterLineInputElementDetailView = new RoadPlanCenterLineInputElementDetailView(dataCenter, rpcled);
            RoadPlanCenterLineInputElementListView = new RoadPlanCenterLineInputElementListView(dataCenter, rpcled);

            var rpvd = new RoadPlanVerticalData(dataCenter);
            RoadPlanVerticalListView = new RoadPlanVerticalListView(dataCenter, rpvd);
            RoadPlanVerticalDetailView = new RoadPlanVerticalDetailView(dataCenter, rpvd);
            RoadPlanVerticalMapView = new RoadPlanVerticalMapView(dataCenter, rpvd);

            // 3D/2D線形タブは独自に生成する(折れ線詳細があれば折れ線タブを表示する機能の為)
            RoadCenterLineTabView = new RoadCenterLineTabView(dataCenter);
        }

        private void CreateRoadPlanXSection(DataCenter dataCenter, RoadPlanXSectionData input)
        {
            RoadPlanXSectionData tmpRoadPlanXSectionData = null;
            // Builds its own cross section data only when none was supplied.
            if (input == null)
            {
                tmpRoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
            }
            else
            {
                tmpRoadPlanXSectionData = input;
            }

            // All four cross section views share the same data object, so state held there is the
            // same for all of them.
            RoadPlanXSectionListView = new RoadPlanXSectionListView(dataCenter, tmpRoadPlanXSectionData);
            RoadPlanXSectionDetailItemView = new RoadPlanXSectionDetailItemView(dataCenter, tmpRoadPlanXSectionData);
            RoadPlanXSectionDetailInfoView = new RoadPlanXSectionDetailInfoView(dataCenter, tmpRoadPlanXSectionData);
            RoadPlanXSectionMapView = new RoadPlanXSectionMapView(dataCenter, tmpRoadPlanXSectionData);
        }

        #endregion

        public RoadPlanCenterLineMapAllView RoadPlanCenterLineMapAllView { get; set; }

        public RoadPlanCenterLineGmElementDetailView RoadPlanCenterLineGmElementDetailView { get; set; }
        public RoadPlanCenterLineGmElementListView RoadPlanCenterLineGmElementListView { get; set; }
        public RoadPlanCenterLineGmElementMapView RoadPlanCenterLineGmElementMapView { get; set; }

        public RoadPlanCenterLinePrimeDetailView RoadPlanCenterLinePrimeDetailView { get; set; }
        public RoadPlanCenterLinePrimeListView RoadPlanCenterLinePrimeListView { get; set; }

        public RoadPlanCenterLineBrakeListView RoadPlanCenterLineBrakeListView { get; set; }
        public RoadPlanCenterLineBrakeDetailView RoadPlanCenterLineBrakeDetailView { get; set; }

        public RoadPlanCenterLinePlusListView RoadPlanCenterLinePlusListView { get; set; }
        public RoadPlanCenterLinePlusDetailView RoadPlanCenterLinePlusDetailView { get; set; }

        public RoadPlanCenterLineInputElementListView RoadPlanCenterLineInputElementListView { get; set; }
        public RoadPlanCenterLineInputElementDetailView RoadPlanCenterLineInputElementDetailView { get; set; }

        public RoadPlanVerticalListView RoadPlanVerticalListView { get; set; }
        public RoadPlanVerticalDetailView RoadPlanVerticalDetailView { get; set; }
        public RoadPlanVerticalMapView RoadPlanVerticalMapView { get; set; }

        public RoadPlanXSectionListView RoadPlanXSectionListView { get; set; }
        public RoadPlanXSectionDetailItemView RoadPlanXSectionDetailItemView { get; set; }
        public RoadPlanXSectionDetailInfoView RoadPlanXSectionDetailInfoView { get; set; }
        public RoadPlanXSectionMapView RoadPlanXSectionMapView { get; set; }

        public RoadCenterLineTabView RoadCenterLineTabView { get; set; }

        /// <summary>
        /// Turns user section mode off on the three cross section views that have it; their
        /// UserXSection values are left as they were.
        /// </summary>
        public void SetupXSection()
        {
            RoadPlanXSectionDetailItemView.IsUserXSection = false;
            RoadPlanXSectionDetailInfoView.IsUserXSection = false;
            RoadPlanXSectionMapView.IsUserXSection = false;
        }

        public void SetupUserXSection(XSection userXSection)
        {
            // A null section changes nothing, so the views stay in whichever mode they were in.
            if (userXSection != null)
            {
                // Each of the three views gets both the flag and the section, which keeps them in
                // the same mode.
                RoadPlanXSectionDetailItemView.IsUserXSection = true;
                RoadPlanXSectionDetailItemView.UserXSection = userXSection;
                RoadPlanXSectionDetailInfoView.IsUserXSection = true;
                RoadPlanXSectionDetailInfoView.UserXSection = userXSection;
                RoadPlanXSectionMapView.IsUserXSection = true;
                RoadPlanXSectionMapView.UserXSection = userXSection;
            }
        }
    }
}
