/*
 * Edits the name and instrument height of one stored station. The constructor builds three rows: a
 * stack-backed name, a stack-backed distance for the height, and a measurement-way row bound to
 * the height row. Initialize(int) loads the station and must run before DoWork, because it sets
 * StationID. DoWork checks the name, writes both rows to their stacks and saves. The name is
 * always written; the height is written only after the user confirms a change. OnSetStackItems
 * fills the rows from a stack pick.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本测量game点内容编集view
    /// </summary>
    public class DataEditBasicMeasureStationEditView : BaseView
    {
        /// <summary>
        /// 限制无参建构子
        /// </summary>
        private DataEditBasicMeasureStationEditView()
        {
            
        }

        /// <summary>
        /// 建构子
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        public DataEditBasicMeasureStationEditView(DataCenter dataCenter)
        {
            // The rows are built before DataCenter is set; the parameterless Initialize does not
            // use DataCenter.
            Initialize();
            DataCenter = dataCenter;
        }
        
        /// <summary>
        /// DataCenter(数据设施)
        /// </summary>
        private DataCenter DataCenter { get; set; }

        void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.DataEditBasicMsr_StationEdit;
            this.LayoutType = LayoutType.Normal;

            //1row 点名
            ViewStationName = new ViewString(StackDataType.PointName);
            ViewStationName.TextMain = Properties.Resources.CommonDetail_PointName;
            ViewStationName.Item = string.Empty;
            ViewStationName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // StackPath names the stack this row reads from and writes to in WriteStack; the
            // height row uses its own path.
            ViewStationName.StackPath = StackTool.GetStackPath(null, "Station\\StationName");
            ViewList.Add(ViewStationName);

            //2row 仪器高
            ViewHeightInstrument = new ViewDistance();
            ViewHeightInstrument.TextMain = Properties.Resources.StationDetail_HeightInstrument;
            ViewHeightInstrument.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHeightInstrument.StackPath = StackTool.GetStackPath(null, "Station\\InstHieght");
            ViewList.Add(ViewHeightInstrument);

            //3row 仪器高测量方式
            ViewHeightInstWay = new ViewInstrumentHeightWay();
            // Binds the way row to ViewHeightInstrument.
            ViewHeightInstWay.SetInstance(ViewHeightInstrument, true);
            ViewList.Add(ViewHeightInstWay);
        }

        /// <summary>
        /// game点id
        /// </summary>
        private int StationID { get; set; }

        /// <summary>
        /// 点名
        /// </summary>
        public ViewString ViewStationName { get; private set; }

        /// <summary>
        /// 仪器高
        /// </summary>
        public ViewDistance ViewHeightInstrument { get; private set; }

        /// <summary>
        /// 仪器高测量方式
        /// </summary>
        public ViewInstrumentHeightWay ViewHeightInstWay { get; private set; }
        
        /// <summary>
        /// 画面初期化
        /// </summary>
        /// <param name="stationID">game点id</param>
        /// <return>成功? (true:成功  false:失败)</return>
        public bool Initialize(int stationID)
        {
            string stationName = string.Empty;
            InstrumnetHeightData instrumnetHeightData = null;
            // Nothing on screen changes when loading fails because of a non-positive ID, a missing
            // DataCenter or a missing station.
            if (InitializeMain(DataCenter, stationID, ref stationName, ref instrumnetHeightData))
            {
                // StationID is kept only on success, so DoWork saves to the station that was last
                // loaded.
                this.StationID = stationID;
                this.ViewStationName.Item = stationName;
                this.ViewHeightInstWay.InstrumnetHeightData = instrumnetHeightData;
                // The way row can be changed only when the stored height has an offset.
                this.ViewHeightInstWay.Enabled = instrumnetHeightData.HasOffset;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 画面初期化处理
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="stationID">game点id</param>
        /// <param name="stationName">game点名</param>
        /// <param name="instrumnetHeightData">仪器高data</param>
        /// <returns>成功? (true:成功  false:失败)</returns>
        private static bool InitializeMain(DataCenter dataCenter, int stationID, ref string stationName, ref InstrumnetHeightData instrumnetHeightData)
        {
            // IDs of zero or below are rejected before any database read.
            if (dataCenter != null && stationID > 0)
            {
                Station station = StationControl.SearchDB(dataCenter, stationID);   //DB内容
                if (station != null)
                {
                    // The station's InstrumentName is what this screen shows as the station name.
                    stationName = station.InstrumentName;
                    instrumnetHeightData = station.InstrumnetHeightData;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// DB登录
        /// </summary>
        /// <returns>登录(true:登录  false:不登錄)</returns>
        public async Task<bool> DoWork()
        {
            //检测内容更新
            StationControl.SearchDB(this.DataCenter, this.StationID);
            // An empty name shows a warning, and nothing is written or saved.
            if (CheckPointName(ViewStationName.Item))
            {

                //堆栈记入
                WriteStack();
                // The stacks are written before the save, so they keep the values even if
                // UpdateToDB fails or the user declines the height change.
                return await UpdateToDB(this.DataCenter, this.StationID, this.ViewStationName.Item, this.ViewHeightInstWay.InstrumnetHeightData);
            }
            return false;
        }

        /// <summary>
        /// 点名存在检测
        /// </summary>
        /// <param name="pointName">点名</param>
        /// <returns>成功? (true:成功  false:失败)</returns>
        private static bool CheckPointName(string pointName)
        {
            if (string.IsNullOrEmpty(pointName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 堆栈记入
        /// </summary>
        private void WriteStack()
        {
            // Stores the current values, then reads the stacks back so the rows show the updated
            // content.
            ViewStationName.WriteStack();
            ViewHeightInstrument.WriteStack();

            //画面绘画时检测堆栈内容
            ViewStationName.ReadStack();
            ViewHeightInstrument.ReadStack();
        }


        /// <summary>
        /// DB登录
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="stationID">game点id</param>
        /// <param name="stationName">game点名</param>
        /// <param name="instrumnetHeightData">仪器高data</param>
        /// <returns>成功?(true:成功 false:失败)</returns>
        private static async Task<bool> UpdateToDB(DataCenter dataCenter, int stationID, string stationName, InstrumnetHeightData instrumnetHeightData)
        {
            try
            {
                Station station = StationControl.SearchDB(dataCenter, stationID);
                if (station != null)
                {
                    // The name is saved without condition once the station exists.
                    StationControl.UpdateToDB_Station(dataCenter, stationID, stationName);

                    //变更的game点名
                    if (stationID == dataCenter.CurrentStation.StationID)
                    {
                        if (stationName != dataCenter.CurrentStation.InstrumentName)
                        {
                            dataCenter.CurrentStation.SetInstrumentName(stationName);
                        }
                    }

                    //变更仪器高检测
                    if (RoundCalc.Compare(instrumnetHeightData.HeightTrue, station.InstrumnetHeightData.HeightTrue) != 0)
                    {
                        if (await MesBox.ShowQuestionAsync(Properties.Resources.DataEditBasicMsrMessage_ChangeInstrumentHeight))
                        {
                            StationControl.UpdataToDB_InstrumentHeight(dataCenter, stationID, instrumnetHeightData);

                            //变更的仪器高
                            if (dataCenter.CurrentStation.StationID == stationID)
                            {
                                dataCenter.CurrentStation.SetInstrumentHeight(instrumnetHeightData);
                            }
                        }
                    }
                    // True means the name was saved, whatever happened to the height.
                    return true;
                }
            }
            catch (DCException dcex)
            {
                // DCException messages reach the user as warnings, and any other exception is
                // shown as unexpected; both cases return false.
                MesBox.ShowWarning(dcex.Message);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        

        /// <summary>
        /// 画面初期化处理
        /// </summary>
        public override void OnInitialzeView()
        {
            //不需要特别的处理
        }

        

        /// <summary>
        /// 堆栈item接收时处理
        /// </summary>
        /// <param name="item">操作item</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem tells which row opened the stack.
            if (SelItem == ViewStationName)
            {
                await ViewStationName.SetStackItem(item);
               
                NamePrmIO namePrmIo = new NamePrmIO();
                namePrmIo.Read();

                // The picked text is not used as it is: it is passed through IncrementPointName
                // with the increment read from NamePrmIO.
                ViewStationName.Item = PointNameUtility.IncrementPointName(item.Text, namePrmIo.Increment);
            }
            else if (SelItem == ViewHeightInstrument)
            {
                await ViewHeightInstrument.SetStackItem(item);
            }
        }
    }
}
