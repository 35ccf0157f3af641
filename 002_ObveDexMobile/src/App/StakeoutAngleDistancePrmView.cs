/*
 * Screen that takes a horizontal angle, an offset distance and an optional height difference and
 * turns them into a stakeout coordinate from the current station. DoWork checks the distance and
 * fills a blank angle from the instrument, or uses 0 when that is not possible. It then rotates
 * the angle by the backsight when HA0 is set to backsight and computes the point. On success it
 * saves the inputs to the registry and the input stacks. OnInitialzeView loads the fields from the
 * shared logic object and hides the height field when the set-up station has no elevation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標放樣パラメータ設定(座標点)画面View
    /// </summary>
    public class StakeoutAngleDistancePrmView : BaseView
    {
        #region CONSTANST
        #region OptionMenuItem
        /// <summary>
        /// 座標放樣パラメータ設定(座標点)画面オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// HA0設定(＋設定)(-設定) 
            /// </summary>
            HA0Set,
            NullPoint,
        }
        #endregion
        #endregion
        #region PROPERTY
        /// <summary>
        /// データクラス
        /// </summary>
        private StakeoutAngleDistanceLogic Data { get; set; }

        public StakeoutAngleDistancePrmView(StakeoutAngleDistanceLogic data)
        {
            Data = data;
            Initalize();
        }

        /// <summary>
        /// Builds the three input fields in display order. The angle and the height difference
        /// accept a blank, the distance is limited to 0.01–9999.99 and the height difference to
        /// ±99.99, and each StackPath keys that field's input history.
        /// </summary>
        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;

            ViewTitle = Resources.MainMenu_Stakeout_AngDist;

            ViewHA = new ViewAngle();
            ViewHA.TextMain = Resources.Items_HA;
            ViewHA.AcceptEmpty = true;
            ViewHA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHA.StackPath = StackTool.GetStackPath(null, @"StakeoutAngle\OffsetHA");
            ViewList.Add(ViewHA);

            ViewLength = new ViewDistance();
            ViewLength.TextMain = Resources.SurveyLineOffset_OffsetLength;
            ViewLength.Min = 0.01;
            ViewLength.Max = 9999.99;
            ViewLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewLength.StackPath = StackTool.GetStackPath(null, @"StakeoutAngle\OffsetLength");
            ViewList.Add(ViewLength);
            
            ViewVerticalDiff = new ViewDistance();
            ViewVerticalDiff.TextMain = Resources.Items_VD;
            ViewVerticalDiff.AcceptEmpty = true;
            ViewVerticalDiff.Min = -99.99;
            ViewVerticalDiff.Max = 99.99;
            ViewVerticalDiff.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewVerticalDiff.StackPath = StackTool.GetStackPath(null, @"StakeoutAngle\OffsetVertical");
            ViewList.Add(ViewVerticalDiff);
        }

        public ViewAngle ViewHA { get; set; }

        public ViewDistance ViewLength { get; set; }

        public ViewDistance ViewVerticalDiff { get; set; }

        /// <summary>
        /// Set only by a successful DoWork, it holds the computed point for the caller.
        /// </summary>
        public StakeoutInfo StakeoutInfo { get; private set; }
        #endregion

        #region OVERRIDE FUNCTIONS
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> selectDatas = new List<SelectItemData>();

                // HA0Set is the only entry added to the option menu.
                SelectItemData.AddMenuItem<OptionMenuItem>(Resources.HASetupTitle_HA0, OptionMenuItem.HA0Set, ref selectDatas);

                return selectDatas;
            }
        }
        #endregion

        #region FUCTIONS
        /// <summary>
        /// 座標放樣パラメータ設定(座標点)画面の処理
        /// </summary>
        /// <param name="tsControl">TS通信クラスのインスタンス</param>
        /// <returns>解結果 true:成功,false:失敗</returns>
        public bool DoWork(TSControl tsControl)
        {
            // Without logic data nothing is computed and false is returned.
            if (Data != null)
            {
                Station station = Data.DataCenter.CurrentStation;

                //入力データチェック
                if (!CheckInputData(ViewLength.Item)) { return false; }

                // Remembers whether the user typed an angle, so that a measured angle can be
                // blanked again after the calculation.
                bool hasHAValue = true;
                if (ViewHA.Item == Angle.DataEmpty)
                {
                    hasHAValue = false;

                    Angle ha = Angle.DataEmpty;
                    // Reads the current angle from the instrument. If there is no instrument or it
                    // fails to connect, 0 is used instead.
                    if (GetViewHAAngle(tsControl, station, ref ha))
                    {
                        ViewHA.Item = ha; 
                    }
                    else
                    {
                        ViewHA.Item = (Angle)0;
                    }
                }
 
                Data.Length = ViewLength.Item;
                // GetViewHAAngle subtracts the backsight and GetRotateHAAngle adds it back, so
                // when both apply a measured angle reaches Data.HA unchanged; for example, 100°
                // measured with a 30° backsight shows as 70° and is stored as 100°.
                Data.HA = GetRotateHAAngle(ViewHA.Item, station);
                Data.VerticalDiff = ViewVerticalDiff.Item;
                // The height difference may be blank, in which case CalcStakeoutPoint drops the
                // station elevation.
                StakeoutInfo stakeoutInfo = CalcStakeoutPoint(Data, station, Data.HA, Data.Length, Data.VerticalDiff);
                if (stakeoutInfo != null)
                {
                    this.StakeoutInfo = stakeoutInfo;

                    // Only on success are the distance and height difference saved as the next
                    // defaults and all three values pushed to their input stacks.
                    StakeoutAngleDistancePrmIO prmIO = new StakeoutAngleDistancePrmIO();
                    prmIO.Read();
                    prmIO.Length = Data.Length;
                    prmIO.VerticalDiff = Data.VerticalDiff;
                    prmIO.Write();

                    ViewHA.WriteStack();
                    ViewLength.WriteStack();
                    ViewVerticalDiff.WriteStack();

                    ViewHA.ReadStack();
                    ViewLength.ReadStack();
                    ViewVerticalDiff.ReadStack();

                    //初期値はブランクにする
                    if (!hasHAValue) { ViewHA.Item = Angle.DataEmpty; }
                    if (!Data.Length.HasValue) { ViewLength.Item = Distance.DataEmpty; }
                    if (!Data.VerticalDiff.HasValue) { ViewVerticalDiff.Item = Distance.DataEmpty; }

                    return true;
                }
                else
                {
                    // On failure StakeoutInfo keeps its earlier value and nothing is saved.
                    MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
                }
            }

            return false;
        }

        /// <summary>
        /// 入力されているデータをチェック
        /// </summary>
        /// <param name="data">距離</param>
        /// <returns>解結果 true:ＯＫ,false:ＮＧ</returns>
        private static bool CheckInputData(Distance data)
        {
            //データ未入力/0が入力されているか
            if (data == Distance.DataEmpty || data == 0)
            {
                MesBox.ShowWarning(Resources.CommonMessage_InputData);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when an instrument is given and connects. The angle is made relative
        /// to the backsight only when the station is set up and HA0 uses the backsight.
        /// </summary>
        private static bool GetViewHAAngle(TSControl tsControl, Station station, ref Angle haAngle)
        {
            if (tsControl != null)
            {
                if (!CommPortTool.AutoConnect(tsControl)) { return false; }

                //観測
                haAngle = tsControl.GetHAngle();
                tsControl.AngleUpdateEnabled = false;

                if (station.SetupDone && IsHA0BackSight)
                {
                    haAngle = (haAngle - station.BackSightAngle).Normalization();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the backsight angle only when HA0 uses the backsight and the station has one; for
        /// example, 70° with a 30° backsight gives 100° before normalization.
        /// </summary>
        public static Angle GetRotateHAAngle(Angle angle, Station station)
        {
            if (IsHA0BackSight && station.BackSightAngle.HasValue)
            {
                return (angle + station.BackSightAngle).Normalization();
            }
            return angle;
        }

        /// <summary>
        /// Reads the angle parameters from storage on every access.
        /// </summary>
        static bool IsHA0BackSight
        {
            get
            {
                AnglePrmIO app = new AnglePrmIO();
                app.Read();
                return app.H0Direction == AngleH0Direction.BackSight;
            }
        }

        private static StakeoutInfo CalcStakeoutPoint(StakeoutAngleDistanceLogic data,Station station, Angle ha, Distance length, Distance height)
        {
            // Needs a station, an angle and a non-zero distance, otherwise it returns null.
            if (station != null && ha.HasValue && length.HasValue && length != 0)
            {
                Coordinate inst = station.InstrumentCoordinate;
                // Without a height difference the instrument elevation is emptied, so that no
                // elevation is passed into the offset calculation.
                if(!height.HasValue)
                {
                    inst = new Coordinate(inst.N, inst.E,Distance.DataEmpty);
                }

                Coordinate outCoord;


                // The angle goes through TurnHAngle before the offset calculation, and only a
                // SUCCESS result produces a point.
                ha = BasicCalc2D.TurnHAngle(ha);
                ERROR_CODE errCode = BasicCalc2D.GetCoordFromOffset(inst, ha, length, 0, height, out outCoord);
                if (errCode == ERROR_CODE.SUCCESS)
                {
                    SurveyCoordinate sc = new SurveyCoordinate(outCoord);
                    // Uses DefaultPointName when it is set, else the SO coordinate type name, as
                    // the base for a point name that is unique among angle-distance stakeout
                    // points.
                    string defName = !string.IsNullOrEmpty(data.DefaultPointName)? data.DefaultPointName : Resources.CommonCoordType_SO;
                    sc.PointName = StakeoutTools.GetUniquePointName(data.DataCenter, defName, CoordinateControl.StakeoutType.StakeoutAngleDistance);
                    return new StakeoutInfo(sc, CoordinateControl.StakeoutType.StakeoutAngleDistance);
                }
            }

            return null;
        }

        public override void OnInitialzeView()
        {
            StakeoutAngleDistanceLogic data = Data;
            if (data != null)
            {
                DataCenter dataCenter = data.DataCenter;

                ViewHA.Item = data.HA;
                ViewLength.Item = data.Length;
                ViewVerticalDiff.Item = data.VerticalDiff;

                bool visible = true;
                // Hides the height field only when the station is set up and its instrument
                // coordinate has no Z, and with no data center the field stays visible.
                if (dataCenter != null && dataCenter.CurrentStation.SetupDone)
                {
                    if (!dataCenter.CurrentStation.InstrumentCoordinate.Z.HasValue)
                    {
                        visible = false;
                    }
                }

                ViewVerticalDiff.Visible = visible;
            }
        }

        /// <summary>
        /// Hands HA0 setting over to the horizontal angle setup screen.
        /// </summary>
        public async Task<bool> SetHA0(DataCenter dataCenter, TSControl tsControl)
        {
            return await SetupHorizontalAngleView.SetHA0(dataCenter, tsControl);
        }

        /// <summary>
        /// Sends a picked stack entry to whichever of the three fields is selected, and ignores any
        /// other selection.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewHA) { await ViewHA.SetStackItem(item); }
            else if (SelItem == ViewLength) { await ViewLength.SetStackItem(item); }
            else if (SelItem == ViewVerticalDiff) { await ViewVerticalDiff.SetStackItem(item); }
        }
        #endregion
    }
}
