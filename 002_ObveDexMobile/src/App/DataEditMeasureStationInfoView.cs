/*
 * Provides the data-edit screens for traverse stations. The info view looks up the station by
 * StationID in the database. It puts the result into the shared TraverseData and fills the
 * inherited fields. The weather view makes temperature and pressure read-only, and the operation
 * view only sets the title. The list view builds one row per stored station and offers a popup
 * menu. Deletion asks the user to confirm first, and ReInitializeListView rebuilds the rows.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Threading.Tasks;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ編集基本測量／トラバース測量基準点情報画面
    /// </summary>
    public class DataEditTraverseMeasureStationInfoView : SurveyTraverseStationInfoView
    {
        public DataEditTraverseMeasureStationInfoView(TraverseData data)
            : base(data)
        {
            ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
            // Links the height-method view to the instrument-height view, with true as the flag.
            ViewHeightInstWay.SetInstance(ViewInstrumentHeight, true);
        }

        //ListView、ListViewにて設定項目をリストアップする
        public override void OnInitialzeView()
        {
            // Does nothing when data or its DataCenter is null.
            DataCenter dataCenter = TraverseData.DataCenter;
            TraverseData data = TraverseData;
            // Taken before TraverseStation is replaced below, so the weather, model, serial and
            // observer values are copied onto the station object held before the lookup, not the
            // new one.
            var station = data.TraverseStation;
            if (data != null && dataCenter != null)
            {
                //ＤＢからデータ取得し追加までやる
                TsuikaiStation getStation = TraverseStationTool.GetTraverseStation(dataCenter, StationID);
                if (getStation != null)
                {
                    data.TraverseStation = getStation;
                    ViewInstrumentName.Item = getStation.DbTkStation.StationName;
                    InstrumnetHeightData instrumnetHeightData = new InstrumnetHeightData(getStation.DbTkStation);
                    ViewHeightInstWay.InstrumnetHeightData = instrumnetHeightData;
                    // The height-method view can be changed only when the fetched station data
                    // reports an offset.
                    ViewHeightInstWay.Enabled = instrumnetHeightData.HasOffset;
                    ViewBackSightName.Item = getStation.BackSightName;
                    station.WeatherCode = getStation.WeatherCode;
                    station.WindCode = getStation.WindCode;
                    station.Temparature = getStation.Temparature;
                    station.Pressure = getStation.Pressure;
                    station.ModelName = getStation.ModelName;
                    station.SerialNO = getStation.SerialNO;
                    station.Observer = getStation.Observer;
                    return;
                }
                else
                {
                    //見つからなかったので取りあえず空入力　-> エラーなんですがね・・
                    ViewInstrumentName.Item = "1";
                    // When no station matches StationID, the fields get fixed texts and a zero
                    // height, and TraverseStation keeps its earlier value.
                    ViewBackSightName.Item = "BS";
                    ViewInstrumentHeight.Item = Common.Distance.Zero;
                }
            }
        }

        public bool EditTraverseStation()
        {
            // Writes the current TraverseStation through TraverseStationTool and returns its
            // result.
            return TraverseStationTool.EditTraverseStation(TraverseData.DataCenter, TraverseData.TraverseStation);
        }
    }

    public class DataEditTraverseMeasureStationWeatherView : SurveyTraverseStationWeatherView
    {
        /// <summary>
        /// Passes null as the base class's second argument; temperature and pressure can be seen
        /// here but not edited.
        /// </summary>
        public DataEditTraverseMeasureStationWeatherView(TraverseData data)
        : base(data, null)
        {
            ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
            ViewTemperature.ReadOnly = true;
            ViewPressure.ReadOnly = true;
        }
    }

    public class DataEditTraverseMeasureStationOperationView : SurveyTraverseStationOperationView
    {
        public DataEditTraverseMeasureStationOperationView(TraverseData data)
            : base(data)
        {
            ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
        }
    }

    public class DataEditTraverseMeasureStationListView : BaseListView
    {
        /// <summary>
        /// Results and DetailResults are 0, ListMeasure 1, DetailStation 2, DeleteStation and
        /// Delete 3, EditStation and Edit 4.
        /// </summary>
        public enum PopupMenuItem
        {
            Results = 0, 	            //結果表示
            DetailResults = Results,
            ListMeasure,                //観測点データ
            DetailStation,              //詳細（Stationのみ
            DeleteStation,              //削除（Stationのみ
            Delete = DeleteStation,
            EditStation,                 //標定局入力（Stationのみ
            Edit = EditStation,
        }

        public DataEditTraverseMeasureStationListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
            ViewListTop = new System.Collections.Generic.List<Common.BaseViewObject>();
            ViewStationName = new Common.ViewTitle();
            ViewStationName.TextMain = Properties.Resources.DataEditBasicMsr_StationList;
            ViewListTop.Add(ViewStationName);
        }

        /// <summary>
        /// Null when LogicData is not a TraverseData.
        /// </summary>
        private TraverseData TraverseData
        {
            get
            {
                return LogicData as TraverseData;
            }
        }
        public Common.ViewTitle ViewStationName { get; private set; }

        /// <summary>
        /// ポップアップメニュー用コレクション
        /// </summary>
        public override System.Collections.Generic.List<Common.SelectItemData> PopupMenu
        {
            // Builds four entries on each access; ListMeasure is not offered, and the Results
            // caption is a fixed string instead of a resource.
            get
            {
                System.Collections.Generic.List<Common.SelectItemData> list = new System.Collections.Generic.List<Common.SelectItemData>();
                Common.SelectItemData.AddMenuItem("観測点データ：結果表示", PopupMenuItem.Results, ref list);
                Common.SelectItemData.AddMenuItem(Properties.Resources.DataEditBasicMsrMenuItem_DetailStation, PopupMenuItem.DetailStation, ref list);
                Common.SelectItemData.AddMenuItem(Properties.Resources.DataEditBasicMsrMenuItem_DeleteStation, PopupMenuItem.DeleteStation, ref list);
                Common.SelectItemData.AddMenuItem(Properties.Resources.DataEditBasicMsrMenuItem_EditStation, PopupMenuItem.EditStation, ref list);
                return list;
            }
        }

        /// <summary>
        /// ListViewに表示する用のデータセット
        /// </summary>
        /// <param name="data">ログイック用引数</param>
        /// <param name="viewList">BaseViewObjectのコレクション</param>
        /// <returns>成功の可否</returns>
        protected override bool GetData(BaseLogicData data, ref System.Collections.Generic.List<Common.BaseViewObject> viewList)
        {
            // Returns false and leaves viewList untouched when data is not a TraverseData.
            TraverseData logicData = data as TraverseData;
            if (logicData != null)
            {
                SetViewStationList(logicData, ref viewList);
                return true;
            }
            return false;
        }

        /// <summary>観測点編集画面用ViewList構築
        /// </summary>
        static bool SetViewStationList(TraverseData traverseData, ref System.Collections.Generic.List<Common.BaseViewObject> viewList)
        {
            // Clears and refills the list with one row per station from the database, skipping
            // null stations; nothing is added if the query returns null.
            if (viewList != null)
            {
                viewList.Clear();
                //取りあえずStationをリストアップ
                System.Collections.Generic.List<TsuikaiStation> traverseStationList = TraverseStationTool.GetTraverseStationList(traverseData.DataCenter);
                if (traverseStationList != null)
                {
                    foreach (TsuikaiStation station in traverseStationList)
                    {
                        Common.ViewObject view = GetViewItem(station);
                        if (view != null)
                        {
                            viewList.Add(view);
                        }
                    }
                }
            }
            return true;
        }

        //ListView２行Itemテンプレート作成
        static Common.ViewObject GetViewItem(TsuikaiStation traverseStation)
        {
            // Returns null for a null station. Otherwise it builds a two-line row, with the
            // station name on top and the backsight name below, and attaches the station so the
            // popup handlers can find it.
            Common.ViewObject view = null;
            if (traverseStation != null)
            {
                view = new Common.ViewObject();
                view.SetData(traverseStation, string.Empty);
                view.TextMain = string.Format("{0}:{1}", Properties.Resources.StationDetail_StationName, traverseStation.DbTkStation.StationName);
                view.TextSub = string.Format("{0}:{1}", Properties.Resources.CommonCaption_BS, traverseStation.BackSightName);
                view.ViewControlType = Common.ViewControlType.ListView;
                view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            }
            return view;
        }

        //トラバース観測点ステーション削除＋注意メッセージ
        public async Task<bool> Delete(int stationID)
        {
            //Stationのみの削除
            DbTkStation getStation = DbTkStation.SearchDB(DataCenter.DBConnection, stationID);
            if (getStation != null)
            {
                if (await Common.MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, getStation.StationName)) == true)
                {
                    TraverseStationTool.DeleteTraverseStation(DataCenter, stationID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// リストに入ってる項目を取得し、BaseViewObject型のコレクションにセットします
        /// </summary>
        /// <returns>成功の可否</returns>
        public bool ReInitializeListView()
        {
            // viewList starts as the same object as ViewList, so SetViewStationList clears and
            // refills it in place. The assignment only matters when the list object changes.
            System.Collections.Generic.List<Common.BaseViewObject> viewList = ViewList;
            if (GetData(TraverseData, ref viewList) == true)
            {
                ViewList = viewList;
                return true;
            }
            return false;
        }
    }
}
