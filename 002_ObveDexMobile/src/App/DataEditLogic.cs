/*
 * Builds the views of the data-edit screens and hands each one a data holder that it shares with
 * the other views of the same group. Initialize creates the four holders, and each Get method then
 * returns a new view built from DataCenter and the matching holder. That way the list, detail and
 * map views of a group read and change the same data. The form-control views use
 * RoadPlanXSectionData, FormCtrlData, XSectionType and WorkerType inherited from
 * BaseFormCtrlLogic. The regio map and calc views share a RegioData object made by the map getter.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class DataEditLogic : BaseFormCtrlLogic
    {
        #region Constructor

        public DataEditLogic(DataCenter dataCenter) : base(dataCenter)
        {

        }

        #endregion Constructor

        #region Property

        /// <summary>
        /// This holder and the next are private, so other code reaches them only through the views
        /// built below.
        /// </summary>
        private DataEditBasicMeasureStationData DataEditBasicMeasureStationData { get; set; }

        private DataEditBasicMeasureData DataEditBasicMeasureData { get; set; }

        public DataEditXSecionData DataEditXSecionData { get; set; }

        public XSecWidthEditData XSecEditData { get; set; }

        #endregion Property

        #region Initialize

        /// <summary>
        /// Must run before the getters that use these holders; until then they pass null. Calling
        /// it again makes new holders, and views built earlier keep the old ones, so old and new
        /// views stop sharing data.
        /// </summary>
        public void Initialize()
        {
            this.DataEditBasicMeasureStationData = new DataEditBasicMeasureStationData(this.DataCenter);
            this.DataEditBasicMeasureData = new DataEditBasicMeasureData(this.DataCenter);
            this.DataEditXSecionData = new DataEditXSecionData(this.DataCenter);
            this.XSecEditData = new XSecWidthEditData(this.DataCenter);
        }

        #endregion Initialize

        #region BasicMeasure
        public DataEditBasicMeasureStationListView GetDataEditBasicMeasureStationListView()
        {
            return new DataEditBasicMeasureStationListView(this.DataCenter, this.DataEditBasicMeasureStationData);
        }
        public DataEditBasicMeasureStationDetailView GetDataEditBasicMeasureStationDetailView()
        {
            return new DataEditBasicMeasureStationDetailView(this.DataCenter, this.DataEditBasicMeasureStationData);
        }
        /// <summary>
        /// The station ID goes only to this list view. The GNSS list view has no station parameter.
        /// </summary>
        public DataEditBasicMeasureListTSView GetDataEditBasicMeasureListView(int stationID)
        {
            return new DataEditBasicMeasureListTSView(this.DataCenter, this.DataEditBasicMeasureData, stationID);
        }
        public DataEditBasicMeasureListGNSSView GetDataEditBasicMeasureListGNSSView()
        {
            return new DataEditBasicMeasureListGNSSView(this.DataCenter, this.DataEditBasicMeasureData);
        }
        public DataEditBasicMeasureDetailView GetDataEditBasicMeasureDetailView()
        {
            return new DataEditBasicMeasureDetailView(this.DataCenter, this.DataEditBasicMeasureData);
        }

        #endregion BasicMeasure

        #region FormCtrl
        public SurveyFormCtrlXSectionSelectListView GetSurveyFormCtrlXSectionSelectListView()
        {
            return new SurveyFormCtrlXSectionSelectListView(this.DataCenter, this.RoadPlanXSectionData);
        }

        public SurveyFormCtrlXSectionSelectMapView GetSurveyFormCtrlXSectionSelectMapView()
        {
            return new SurveyFormCtrlXSectionSelectMapView(this.DataCenter, this.RoadPlanXSectionData);
        }

        public DataEditFormCtrlInputView GetDataEditFormCtrlInputView()
        {
            var view = new DataEditFormCtrlInputView(this.DataCenter, this.RoadPlanXSectionData, this.FormCtrlData);
            // After the view is built it is given the form-control control object plus the current
            // XSectionType and WorkerType, so it shows the values they hold at this call.
            view.SetData(this.FormCtrlData.FormCtrlControl, this.XSectionType, this.WorkerType);
            return view;
        }

        public DataEditFormCtrlXSectionUserSelectView GetDataEditFormCtrlUserXSectionView()
        {
            return new DataEditFormCtrlXSectionUserSelectView(this.DataCenter, this.FormCtrlData);
        }

        /// <summary>
        /// This record view and the next get only DataCenter and share no holder with the other
        /// form-control views.
        /// </summary>
        public DataEditFormCtrlUserRecordView GetEditFormCtrlUserRecordView()
        {
            return new DataEditFormCtrlUserRecordView(this.DataCenter);
        }

        public DataEditFormCtrlRecordView GetEditFormCtrlRecordView()
        {
            return new DataEditFormCtrlRecordView(this.DataCenter);
        }

        /// <summary>
        /// Set only by GetDataEditFormCtrlRegioMapView and read by the calc view.
        /// </summary>
        private RegioData RegioData { get; set; }

        public DataEditFormCtrlRegioMapView GetDataEditFormCtrlRegioMapView()
        {
            // Each call starts a fresh RegioData, which drops any data from an earlier map
            // session. The calc view reuses this object, so it should be requested after the map
            // view; before that it receives null.
            this.RegioData = new RegioData();
            return new DataEditFormCtrlRegioMapView(this.DataCenter, this.RegioData);
        }

        public DataEditFormCtrlRegioMapCalcView GetDataEditFormCtrlRegioMapCalcView()
        {
            return new DataEditFormCtrlRegioMapCalcView(this.DataCenter, this.RegioData);
        }
        #endregion FormCtrl

        #region XSection

        public DataEditXSecRoadXSecManagerListView GetDataEditXSecRoadXSecManagerListView()
        {
            return new DataEditXSecRoadXSecManagerListView(this.DataCenter, this.DataEditXSecionData);
        }

        public DataEditXSecRoadXSecMapView GetDataEditXSecRoadXSecMapView()
        {
            // The second argument is null, and SelectedRoadData is read now, so the road must be
            // selected before this view is requested.
            return new DataEditXSecRoadXSecMapView(this.DataCenter, null, this.DataEditXSecionData.SelectedRoadData);
        }

        public DataEditXSecRoadDataManagerSurveyView GetDataEditXSecRoadDataManagerSurveyView()
        {
            return new DataEditXSecRoadDataManagerSurveyView(this.DataCenter, this.DataEditXSecionData);
        }

        public DataEditXSecRoadDataManagerResultView GetDataEditXSecRoadDataManagerResultView()
        {
            return new DataEditXSecRoadDataManagerResultView(this.DataCenter, this.DataEditXSecionData);
        }

        public DataEditXSecRoadDataManagerMapView GetDataEditXSecRoadDataManagerMapView()
        {
            // Takes only the selected road data, read at call time, not the whole
            // DataEditXSecionData holder.
            return new DataEditXSecRoadDataManagerMapView(this.DataCenter, this.DataEditXSecionData.SelectedRoadData);
        }

        public DataEditXSecRoadDataEditDetailView GetDataEditXSecRoadDataEditDetailView()
        {
            return new DataEditXSecRoadDataEditDetailView(this.DataCenter, this.DataEditXSecionData);
        }

        #endregion XSection

        #region XSecWidth
        /// <summary>
        /// XSecEditData has a public setter. If it is replaced, views built earlier keep the old
        /// object.
        /// </summary>
        public DataEditXSecWidthDataManagerSurveyView GetDataEditXSecWidthDataManagerSurveyView()
        {
            return new DataEditXSecWidthDataManagerSurveyView(this.DataCenter, this.XSecEditData);
        }

        public DataEditXSecWidthDataManagerResultView GetDataEditXSecWidthDataManagerResultView()
        {
            return new DataEditXSecWidthDataManagerResultView(this.DataCenter, this.XSecEditData);
        }

        public DataEditXSecWidthDataEditDetailView GetDataEditXSecWidthDataEditDetailView()
        {
            return new DataEditXSecWidthDataEditDetailView(this.DataCenter, this.XSecEditData);
        }

        public DataEditXSecWidthDataEditPntView GetDataEditXSecWidthDataEditPntView()
        {
            return new DataEditXSecWidthDataEditPntView(this.DataCenter, this.XSecEditData);
        }
        #endregion
    }
}
