/*
 * Lets the user edit the instrument model name, serial number and observer for a traverse station.
 * OnInitialzeView resolves the station ID through SurveyTraverseStationInfoView.GetStationID. It
 * then fills the three fields from that station's database row, or from the stored instrument
 * parameters when no row exists. DoWork copies the edited values onto
 * TraverseData.TraverseStation, writes them back to the instrument parameters when StationID is 0,
 * and then saves the field entries to their input stacks. OnSetStackItems sends a picked stack
 * entry to whichever of the three fields is selected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.DBManager;

using ObveDex.Mobile;
using System.Windows;


namespace ObveDex.Mobile.App
{
    public class SurveyTraverseStationOperationView : BaseView
    {
        /// <summary>
        /// The data is stored before Initalize runs. The fields stay empty until OnInitialzeView
        /// fills them.
        /// </summary>
        public SurveyTraverseStationOperationView(TraverseData data)
        {
            TraverseData = data;
            Initalize();
        }

        /// <summary>
        /// Builds the three string fields in display order, each with a drop-down stack under the
        /// "Common" stack path. Only the observer field sets AcceptEmpty.
        /// </summary>
        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Resources.SurveyTraverseTitle_Settings;

            ViewModel = new ViewString();
            ViewModel.TextMain = Resources.SettingsInstrument_ModelName;
            ViewModel.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewModel.StackPath = StackTool.GetStackPath(null, "Common\\Model");
            ViewList.Add(ViewModel);

            ViewSerial = new ViewString();
            ViewSerial.TextMain = Resources.SettingsInstrument_SerialNo;
            ViewSerial.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewSerial.StackPath = StackTool.GetStackPath(null, "Common\\SerialNo");
            ViewList.Add(ViewSerial);

            ViewObserver = new ViewString();
            ViewObserver.TextMain = Resources.SettingsObserver_Name;
            ViewObserver.AcceptEmpty = true;
            ViewObserver.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewObserver.StackPath = StackTool.GetStackPath(null, "Common\\Observer");
            ViewList.Add(ViewObserver);
        }

        /// <summary>
        /// Supplies both the station list used to resolve the station ID and the DataCenter whose
        /// database is searched.
        /// </summary>
        protected TraverseData TraverseData { get; set; }
        /// <summary>
        /// Set by the caller after construction. It is passed to GetStationID when the screen
        /// opens, and GetViewData checks it for 0 to decide whether to update the instrument
        /// parameters.
        /// </summary>
        public int StationID { get; set; }
        public ViewString ViewModel { get; private set; }
        public ViewString ViewSerial { get; private set; }
        public ViewString ViewObserver { get; private set; }

        public override void OnInitialzeView()
        {
            // When there is no traverse data, the fields keep whatever values they already hold.
            TraverseData traverseData = this.TraverseData;
            if (traverseData != null)
            {
                // StationIDを求める
                int stationID = SurveyTraverseStationInfoView.GetStationID(traverseData.TraverseStation, this.StationID);

                // Stationの情報を読み込む
                string modelName, serialNo, observer;
                // The resolved stationID, not the raw StationID property, picks the database row.
                ReadStationInfo(TraverseData.DataCenter, stationID, out modelName, out serialNo, out observer);

                // 読み込んだ情報を元に画面表示データを作成する
                ViewModel.Item = modelName;
                ViewSerial.Item = serialNo;
                ViewObserver.Item = observer;
            }
        }

        /// <summary>
        /// Gives empty strings when dataCenter is null. An existing station row takes priority over
        /// the instrument parameters, so a station that is already stored shows its own saved
        /// values.
        /// </summary>
        private static void ReadStationInfo(DataCenter dataCenter, int stationID, out string modelName, out string serialNo, out string observer)
        {
            // The out values start as empty strings so that every path leaves them assigned,
            // including the path where dataCenter is null.
            modelName = serialNo = observer = string.Empty;

            if (dataCenter != null)
            {
                // A null result means the station has no saved row yet, so the code falls back to
                // the parameter store below.
                DbTkStation dbStation = DbTkStation.SearchDB(dataCenter.DBConnection, stationID);
                if (dbStation != null)
                {
                    // 継続後視の場合はDBから情報を得る
                    modelName = dbStation.ModelName;
                    serialNo = dbStation.SerialNo;
                    observer = dbStation.Observer;
                }
                else
                {
                    // 新規観測の場合は機器設定パラメータから情報を得る
                    InstrumentPrmIO prm = new InstrumentPrmIO();
                    prm.Read();
                    modelName = prm.ModelName;
                    serialNo = prm.SerialNo;
                    observer = prm.Observer;
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when there is no current traverse station. Otherwise
        /// it copies the screen values first and saves the stack entries second, then returns true.
        /// </summary>
        public bool DoWork()
        {
            TsuikaiStation traverseStation = TraverseData.TraverseStation;
            if (traverseStation != null)
            {
                // 画面からデータを取得する
                GetViewData(ref traverseStation);

                // データをスタックに格納する
                WriteStack();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Overwrites the station's model, serial and observer with the current field values. This
        /// happens even when a field is empty.
        /// </summary>
        private void GetViewData(ref TsuikaiStation traverseStation)
        {
            if (traverseStation != null)
            {
                // 画面上のデータを写し取る
                traverseStation.ModelName = ViewModel.Item;
                traverseStation.SerialNO = ViewSerial.Item;
                traverseStation.Observer = ViewObserver.Item;

                // With StationID 0, the values also go into InstrumentPrmIO, which is the same
                // store ReadStationInfo falls back to for stations with no database row.
                if (StationID == 0)
                {
                    // 機器設定パラメータにも反映する
                    InstrumentPrmIO prm = new InstrumentPrmIO();
                    // Read runs before the three properties are set, so any other settings the
                    // parameter object holds are carried through to Write unchanged.
                    prm.Read();
                    prm.ModelName = ViewModel.Item;
                    prm.SerialNo = ViewSerial.Item;
                    prm.Observer = ViewObserver.Item;
                    prm.Write();
                }
            }
        }

        /// <summary>
        /// Saves each field's current value into its stack, then reads every stack back into its
        /// field. Each field's write happens before its read.
        /// </summary>
        private void WriteStack()
        {
            ViewModel.WriteStack();
            ViewSerial.WriteStack();
            ViewObserver.WriteStack();

            ViewModel.ReadStack();
            ViewSerial.ReadStack();
            ViewObserver.ReadStack();
        }

        /// <summary>
        /// Finds the target field by comparing references with SelItem. A selection that matches
        /// none of the three fields is ignored.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewModel)
                await ViewModel.SetStackItem(item);
            else if (SelItem == ViewSerial)
                await ViewSerial.SetStackItem(item);
            else if (SelItem == ViewObserver)
                await ViewObserver.SetStackItem(item);
        }
    }
}
