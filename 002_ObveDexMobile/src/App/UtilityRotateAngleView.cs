/*
 * Provides the rotation tab that turns the total station to an entered vertical and horizontal
 * angle. Each angle field's checkbox state is kept in its ReadOnly flag. OnInitialzeView restores
 * that flag from RotationPrmIO through FlipState, and WriteStack saves it back whenever Rotate
 * runs. Rotate uses a checked field's value, adding the backsight angle to HA when the station is
 * set up with a backsight H0 direction, and substitutes the instrument's current angle for
 * unchecked or empty fields. SetHA0 zeroes the instrument's horizontal angle and replaces a
 * finished station setup with one at the origin.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    public class UtilityRotateAngleView : BaseView
    {
        #region == コンストラクタ ==

        /// <summary>
        /// tsControl may be null; in that case Rotate returns false before doing anything else.
        /// </summary>
        public UtilityRotateAngleView(DataCenter dataCenter, TSControl tsControl)
        {
            TSControl = tsControl;
            DataCenter = dataCenter;
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            // タイトル
            ViewTitle = Resources.CadControl_Rotation;

            // VA
            ViewVA = new ViewAngle();
            ViewVA.TextMain = Resources.CommonAngle_VA;
            ViewVA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewVA.StackPath
                = StackTool.GetStackPath
                    (null
                    , "Common" + StackTool.SplitKey
                              + "RotateRangeVA");
            // An empty field is allowed; Rotate then substitutes the instrument's current angle
            // for that axis.
            ViewVA.AcceptEmpty = true;
            ViewList.Add(ViewVA);

            // HA
            ViewHA = new ViewAngle();
            ViewHA.TextMain = Resources.CommonAngle_HA;
            ViewHA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHA.StackPath
                = StackTool.GetStackPath
                    (null
                    , "Common" + StackTool.SplitKey
                              + "RotateRangeHA");
            ViewHA.AcceptEmpty = true;
            ViewList.Add(ViewHA);
        }

        #endregion

        private DataCenter DataCenter { get; set; }

        private TSControl TSControl { get; set; }

        #region Property

        public ViewAngle ViewVA { get; private set; }

        public ViewAngle ViewHA { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityRotateTab_Angle; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            ViewVA.ReadStack();
            ViewHA.ReadStack();
            // When the stack has no stored value, VA starts at π/2 radians and HA at 0.
            if (!ViewVA.Item.HasValue)
            {
                ViewVA.Item = new Angle(Math.PI / 2);
            }

            if (!ViewHA.Item.HasValue)
            {
                ViewHA.Item = new Angle(0);
            }

            var prm = new RotationPrmIO();
            prm.Read();
            // ReadOnly is first set to the stored flag and then inverted by FlipState, so a stored
            // IsVA of true leaves the field editable with the CheckOn image. WriteStack later
            // stores !ReadOnly, which gives true again.
            ViewVA.ReadOnly = prm.IsVA;
            FlipState(ViewVA);
            ViewHA.ReadOnly = prm.IsHA;
            FlipState(ViewHA);
        }
            
        
        /// <summary>
        /// Inverts the checkbox state and keeps the icon in step with it: a read-only field shows
        /// CheckOff and an editable one shows CheckOn.
        /// </summary>
        public void FlipState(ViewObject input)
        {
            input.ReadOnly = !input.ReadOnly;
            input.ImageItemMenu = input.ReadOnly? AppResources.GetImage(DrawableType.CheckOff) : AppResources.GetImage(DrawableType.CheckOn);
        }
        

        #region == 回転　 ==

        public async Task<bool> Rotate()
        {
            Angle ha, va;

            // With no instrument controller the rotation is skipped and no message is shown.
            if (TSControl == null)
            {
                return false;
            }

            ha = ViewHA.Item;
            va = ViewVA.Item;

            // セット値（器械点方位角、距離）
            var prm = new AnglePrmIO();
            prm.Read();

            var isStakeOutVA = false;
            var isStakeOutHA = false;

            // This saves the field values to the stack and persists the checkbox states. The out
            // flags then say which axes should use the entered values.
            WriteStack(out isStakeOutVA, out isStakeOutHA);

            // With a completed setup and a BackSight H0 direction, the entered HA is treated as
            // relative to the backsight. For example, an entry of 10° with a backsight angle of
            // 30° gives 40°.
            if ((DataCenter != null) && (DataCenter.CurrentStation != null) && DataCenter.CurrentStation.SetupDone
                && (prm.H0Direction == AngleH0Direction.BackSight))
            {
                // 器械点からの方位角回転の場合
                ha +=  DataCenter.CurrentStation.BackSightAngle;
            }

            // An empty or unchecked HA is replaced by the instrument's current horizontal angle,
            // so that axis does not move. This also discards the backsight addition above.
            if ((!ha.HasValue) || (!isStakeOutHA))
            {
                ha = TSControl.GetHAngle();
            }

            if ((!va.HasValue) || (!isStakeOutVA))
            {
                Angle HA;
                Angle VA;
                TSControl.GetCurrentAngle(out HA, out VA);
                va = VA;
            }

            // The turn is attempted only when the instrument is connected and both angles are
            // non-empty. Otherwise false is returned without a message.
            if ((TSControl.ConnectionState == TSControl.TConnectionState.Connected) && (ha != Angle.DataEmpty)
                && (va != Angle.DataEmpty))
            {
                // TurnTo runs on a worker thread so the UI is not blocked. A false result shows a
                // warning and returns false.
                if ((!(await Task.Run(() => { return TSControl.TurnTo(ha, va, true); })))) //'true':加算
                {
                    MesBox.ShowWarning(Resources.CommonMessage_FailedRotate);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// ストックに値保存判断
        /// </summary>
        private void WriteStack(out bool isVA, out bool isHA)
        {
            // The values are written and then read back so the on-screen fields show what was
            // stored.
            ViewVA.WriteStack();
            ViewHA.WriteStack();

            // 画面を明示的に更新
            ViewVA.ReadStack();
            ViewHA.ReadStack();
            
            var prm = new RotationPrmIO();
            prm.Read();
            // The stored flag is the opposite of ReadOnly: an editable (checked) field stores
            // true.
            prm.IsVA = !ViewVA.ReadOnly;
            isVA = prm.IsVA;
            prm.IsHA = !ViewHA.ReadOnly;
            isHA = prm.IsHA;
            prm.Write();
        }

        #endregion

        #region == 水平角0セット ==

        /// <summary>
        /// 水平角0セット
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        public async Task<bool> SetHA0()
        {
            // The && short-circuits, so SetHA0Main does not run when IsOK returns false, for
            // example when the user declines the question.
            return (await IsOK(DataCenter)) && SetHA0Main(DataCenter, TSControl);
        }

        /// <summary>
        /// 水平角0セットを続行するか尋ねます。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>true:続行，false:中止</returns>
        private static async Task<bool> IsOK(DataCenter dataCenter)
        {
            // A null DataCenter returns false. Without a completed setup it continues without
            // asking. With a completed setup it asks the user whether to clear it.
            return (dataCenter != null)
                && ((!dataCenter.CurrentStation.SetupDone)
                || (await MesBox.ShowQuestionAsync(Resources.HASetupMessage_ClearStationSetup)));
        }

        /// <summary>
        /// 水平角0セット
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">トータルステーション操作制御</param>
        private static bool SetHA0Main(DataCenter dataCenter , TSControl tsControl)
        {
            if ((dataCenter != null)
                && (tsControl != null))
            {
                // The instrument's horizontal angle is set to 0 first; station data is touched
                // only if this succeeds.
                var ret = tsControl.SetHAngle(0);

                // When a setup existed, it is cleared and replaced by a station at (0,0,0) with a
                // backsight angle of 0 and dummy heights, since its orientation no longer matches
                // the instrument.
                if (ret
                    && dataCenter.CurrentStation.SetupDone)
                {
                    //現在のステーションマーク、後視をクリア
                    dataCenter.CurrentStation.ClearSetup();

                    //後視方向設定
                    var newStation = new Station();
                    newStation.SetBackSightAngle(0);

                    //器械点設定(0,0,0で設定する)
                    newStation.SetInstrumentCoordinate(new Coordinate(0, 0, 0));

                    //器械・ターゲット高設定
                    newStation.SetInstrumentDummy();
                    // The new station is added to the local database only when a job is open, but
                    // CurrentStation takes its values either way.
                    var jobRoadCheck =  new JobRoadCheck(dataCenter);
                    if (jobRoadCheck.IsOpenJob)
                    {
                        StationControl.AddToDBLocalStation(dataCenter, newStation);
                    }
                    dataCenter.CurrentStation.Copy(newStation);
                }

                // Returns the instrument result, whether or not a station setup was replaced.
                return ret;
            }

            return false;
        }

        #endregion

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // The chosen stack entry goes to whichever angle field is currently selected. Any
            // other selection is ignored.
            if (SelItem == ViewVA)
            {
                await ViewVA.SetStackItem(item);
            }
            else if (SelItem == ViewHA)
            {
                await ViewHA.SetStackItem(item);
            }
        }

        #endregion
    }
}
