/*
 * Holds the shared state of the cross-section (width) survey and edit screens and builds their
 * views. The constructor creates one XSecWidthData and one XSecWidthManageData. Every factory
 * method passes those same references to a new view, so all views work on one edit state. The
 * data-edit manager views take the manage data, and the survey views take the cross-section data.
 * The instrument control and target settings are not stored here; callers pass them for each
 * measuring view. The display type starts as None, and callers set it.
 */
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 路線座標 横断（幅員）の観測・編集画面の制御クラスです。
    /// 編集中の横断データと測点管理データ、画面の表示方法を保持します。
    /// </summary>
    public class SurveyXSectionEditLogic
    {
        /// <summary>
        /// 横断画面の表示方法
        /// </summary>
        public enum SurveyXSectionDisplayType
        {
            /// <summary>
            /// The plain members take values 0 to 5, from None up to Result. The later members are
            /// aliases that reuse those values.
            /// </summary>
            None,
            DataEdit,
            ExecutionWDH,
            ExecutionWDHAdd,
            ManagerEdit,
            Result,
            /// <summary>
            /// An alias equals its target, so StationSetup, Normal and Result are all 5, and
            /// FullScreen, NextXSection and ManagerEdit are all 4. Two alias names cannot both be
            /// case labels in one switch, and ToString may return either name.
            /// </summary>
            StationSetup = Result,
            BackSight = ExecutionWDHAdd,
            FirstForeSight = ExecutionWDH,
            NextXSection = ManagerEdit,
            Normal = Result,
            FullScreen = ManagerEdit,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public SurveyXSectionEditLogic(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            // The constructor creates both data objects once; their setters are private, so the
            // references stay fixed for the life of this object.
            this.XSecData = new XSecWidthData(dataCenter);
            this.XSecManageData = new XSecWidthManageData(dataCenter);
            // None means no screen mode has been chosen yet.
            this.XSectionDisplayType = SurveyXSectionDisplayType.None;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 観測中の横断データ
        /// </summary>
        public XSecWidthData XSecData { get; private set; }

        /// <summary>
        /// 測点の追加・編集の管理データ
        /// </summary>
        public XSecWidthManageData XSecManageData { get; private set; }

        /// <summary>
        /// 横断画面の表示方法
        /// </summary>
        public SurveyXSectionDisplayType XSectionDisplayType { get; set; }

        /// <summary>
        /// 測点の追加か編集かを設定します。
        /// </summary>
        public void SetXSectionManageType(XSectionManageType type)
        {
            // The type is stored on the shared manage data and not here, so any view holding that
            // object sees the same value.
            this.XSecManageData.XSectionManageType = type;
        }

        /// <summary>
        /// データ編集 横断（幅員）の測点管理一覧ビュー
        /// </summary>
        public DataEditXSecWidthXSecManagerView GetDataEditXSecWidthXSecManagerView()
        {
            // Each call builds a new view; nothing is cached, and repeated calls give separate
            // views over the same manage data.
            return new DataEditXSecWidthXSecManagerView(this.DataCenter, this.XSecManageData);
        }

        /// <summary>
        /// データ編集 横断（幅員）の測点情報ビュー
        /// </summary>
        public DataEditXSecWidthXSecManagerEditInfoView GetDataEditXSecWidthXSecManagerEditInfoView()
        {
            // The info view and the weather view receive only the manage data, without the data
            // center.
            return new DataEditXSecWidthXSecManagerEditInfoView(this.XSecManageData);
        }

        /// <summary>
        /// データ編集 横断（幅員）の測点の気象ビュー
        /// </summary>
        public DataEditXSecWidthXSecManagerEditWeatherView GetDataEditXSecWidthXSecManagerEditWeatherView()
        {
            return new DataEditXSecWidthXSecManagerEditWeatherView(this.XSecManageData);
        }

        /// <summary>
        /// データ編集 横断（幅員）の測点（横断）ビュー
        /// </summary>
        public DataEditXSecWidthXSecManagerEditXSectionView GetDataEditXSecWidthXSecManagerEditXSectionView()
        {
            return new DataEditXSecWidthXSecManagerEditXSectionView(this.DataCenter, this.XSecManageData);
        }

        /// <summary>
        /// 幅杭横断測量 高さの基準の画面
        /// </summary>
        public SurveyXSectionWidthStationHeightView GetSurveyXSectionWidthStationHeightView()
        {
            // The station and measuring views all receive the same XSecData, so a value set on one
            // screen is there for the next.
            return new SurveyXSectionWidthStationHeightView(this.DataCenter, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 据付（器械の位置と BS）の画面
        /// </summary>
        public SurveyXSectionWidthStationBSView GetSurveyXSectionWidthStationBSView()
        {
            return new SurveyXSectionWidthStationBSView(this.DataCenter, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 標高点の観測画面
        /// </summary>
        public SurveyXSectionWidthMeasureBMView GetSurveyXSectionWidthMeasureBMView(TSControl tsControl, TargetSetData targetSet)
        {
            // The instrument control and the target set go straight to the view and are not kept
            // by this class.
            return new SurveyXSectionWidthMeasureBMView(this.DataCenter, tsControl, targetSet, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 BS の観測画面
        /// </summary>
        public SurveyXSectionWidthMeasureBSView GetSurveyXSectionWidthMeasureBSView(TSControl tsControl, TargetSetData targetSet)
        {
            return new SurveyXSectionWidthMeasureBSView(this.DataCenter, tsControl, targetSet, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 前視点の観測画面
        /// </summary>
        public SurveyXSectionWidthMeasureFSView GetSurveyXSectionWidthMeasureFSView(TSControl tsControl, TargetSetData targetSet, bool isFirst)
        {
            // isFirst is passed through unchanged to the foresight view.
            return new SurveyXSectionWidthMeasureFSView(this.DataCenter, tsControl, targetSet, this.XSecData, isFirst);
        }

        /// <summary>
        /// 幅杭横断測量 据付の最初の前視点の点種の画面
        /// </summary>
        public SurveyXSectionWidthPointTypeFirstView GetSurveyXSectionWidthPointTypeFirstView()
        {
            return new SurveyXSectionWidthPointTypeFirstView(this.DataCenter, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 前視点の点種の画面
        /// </summary>
        public SurveyXSectionWidthPointTypeNormalView GetSurveyXSectionWidthPointTypeNormalView()
        {
            return new SurveyXSectionWidthPointTypeNormalView(this.DataCenter, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 横断図（showSkipButton:ポールを選べる、showUnitCaption:測点の操作のメニュー）
        /// </summary>
        public SurveyXSectionWidthPoleManageView GetSurveyXSectionWidthPoleManageView(bool showSkipButton, bool showUnitCaption)
        {
            // Both flags pass through to the view unchanged.
            return new SurveyXSectionWidthPoleManageView(this.DataCenter, this.XSecData, showSkipButton, showUnitCaption);
        }

        /// <summary>
        /// 幅杭横断測量 TP の一覧
        /// </summary>
        public SurveyXSectionWidthTPSelectListView GetSurveyXSectionWidthTPSelectListView()
        {
            // The list and the map selection views are built over the same XSecData.
            return new SurveyXSectionWidthTPSelectListView(this.DataCenter, this.XSecData);
        }

        /// <summary>
        /// 幅杭横断測量 TP を横断図から選ぶ画面
        /// </summary>
        public SurveyXSectionWidthTPSelectMapView GetSurveyXSectionWidthTPSelectMapView()
        {
            return new SurveyXSectionWidthTPSelectMapView(this.DataCenter, this.XSecData);
        }
    }
}
