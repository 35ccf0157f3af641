/*
 * Drives the stakeout measurement screen for a total station. Once vision initialisation ends, it
 * sets the navigation direction and may switch the pager to the staff page. It then turns the
 * instrument toward the stakeout target under a progress dialog, and only after that lets the base
 * class finish its vision-end initialisation. For protocols other than GTL_521 it subscribes to
 * the view's turn-finished event and marks a turn as pending. Any tilt-over-range event that
 * arrives during the turn is held and replayed when the turn ends. OnPause sends a stop command,
 * and the options menu can force a new turn.
 */
using System;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;

using System.Windows.Forms;

using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    /// <summary>
    /// [測定画面] 杭打(工程データ)[TS]Base Fragmentを表す
    /// </summary>
    public abstract class BaseStakeoutMeasureTSFragment : BaseMeasureTSFragment
    {
        /// <summary>
        /// True while no turn is pending. It starts true so that tilt events arriving before any
        /// turn reach the base handler directly. OnResumeDoWork clears it and OnTrunToFinsh sets it
        /// back.
        /// </summary>
        private bool isTrunFinsh { get; set; } = true;

        /// <summary>
        /// Notes that a tilt-over-range event was held back during a turn. OnTrunToFinsh then
        /// raises it once instead of re-enabling the measure button.
        /// </summary>
        private bool isTiltOverEvent { get; set; }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // With the simulator protocol the measure button starts disabled. OnTrunToFinsh
                // enables it after the turn, unless a held tilt event is replayed instead.
                if (Instance is BaseStakeoutMeasureTSView
                    && GlobalData.TSControl != null
                    && GlobalData.TSControl.InstInformation.Protocol == TSControl.TSProtocolType.SIMULATOR_GTL)
                {
                    EnabledButtonMsr = false;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnInitalizeVisionEnd()
        {
            try
            {
                // OnResumeDoWork must come first so the turn-finished handler is registered and
                // isTrunFinsh is cleared before the turn starts. The base OnInitalizeVisionEnd is
                // deliberately not called here; StakeoutTrunToCore calls it after the turn.
                OnResumeDoWork();
                StakeoutTrunTo();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        private void OnResumeDoWork()
        {
            // Views that are not stakeout views skip all of this, so no turn handler is registered
            // for them.
            var _instance = Instance as BaseStakeoutMeasureTSView;

            if (_instance != null)
            {
                _instance.SetNaviDirection();

                // In data recorder mode the pager stays where it is. Otherwise it jumps to the
                // staff page without animation; an index of -1 means the view has no such page.
                if (!TSControl.IsDataRecorderMode)
                {
                    var _index = _instance.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Staff);

                    if (_index != -1)
                    {
                        ViewPager.SetCurrentItem(_index, false);
                    }
                }

                if (GlobalData.TSControl != null)
                {
                    // GTL_521 receives the stakeout command directly and never waits for a
                    // turn-finished event, so isTrunFinsh keeps its value. Every other protocol
                    // registers the handler and marks a turn as pending.
                    if (GlobalData.TSControl.InstInformation.Protocol == TSControl.TSProtocolType.GTL_521)
                    {
                        _instance.SendStakeoutCommand();
                    }
                    else
                    {
                        _instance.OnTrunToFinsh += OnTrunToFinsh;
                        isTrunFinsh = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hands the work to the dispatcher from a thread-pool task, so this method returns at
        /// once. The options menu passes isForce as true; the vision-end path uses false.
        /// </summary>
        private void StakeoutTrunTo(bool isForce = false)
        {
            Task.Run(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    StakeoutTrunToCore(isForce);
                });
            });
        }

        private void StakeoutTrunToCore(bool isForce)
        {
            // The turn runs inside the dialog's work callback. Only after it returns are the base
            // vision-end initialisation and the dialog dismissal dispatched together. A forced
            // re-turn therefore also reruns the base initialisation.
            Progress = new CustomProgressDialog(Activity);
            Progress.Message = AppResources.CommonMessage_ProgressDoing;
            Progress.Show(() =>
            {
                (Instance as BaseStakeoutMeasureTSView).StakeoutTrunTo(isForce);

                Dispatcher.Invoke(() =>
                {
                    base.OnInitalizeVisionEnd();
                    Progress.Dismiss();
                });
            });
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                var _instance = Instance as BaseStakeoutMeasureTSView;
                if (_instance != null)
                {
                    // The instrument is told to stop on every pause, whatever the protocol.
                    _instance.SendStopCommand();

                    if (GlobalData.TSControl != null && GlobalData.TSControl.InstInformation.Protocol == TSControl.TSProtocolType.SIMULATOR_GTL)
                    {
                        _instance.OnTrunToFinsh -= OnTrunToFinsh;
                    }
                }

            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnButtonMsrClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonMsrClick(sender, e);

                var _instance = Instance as BaseStakeoutMeasureTSView;
                if (_instance != null)
                {
                    // If the distance measurement status is Idle after the base click, nothing
                    // more happens. Otherwise the pager is switched to the staff page on the UI
                    // thread.
                    if (GlobalData.TSControl != null && GlobalData.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.Idle)
                    {
                        return;
                    }

                    var _index = _instance.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Staff);

                    if (_index != -1 && Activity != null)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            ViewPager.SetCurrentItem(_index, false);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // None is only the starting value. GetMenuItem writes the chosen item into it, and
                // the switch runs only when GetMenuItem reports success.
                var _objid = BaseMeasureTSView.OptionMenuItem.None;

                if (SelectItemData.GetMenuItem<BaseMeasureTSView.OptionMenuItem>(sender, ref _objid))
                {
                    switch (_objid)
                    {
                        case BaseMeasureTSView.OptionMenuItem.MesSetting:
                            StartFragment(new AppSettStakeoutFragment().GetType());
                            break;
                        // Twist0 repeats the turn with isForce set but does not call
                        // OnResumeDoWork. The event subscription and isTrunFinsh are therefore
                        // left as they are.
                        case BaseMeasureTSView.OptionMenuItem.Twist0:
                            StakeoutTrunTo(true);
                            break;
                    }
                }
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }


        protected override void OnTiltOverRange(object sender, EventArgs e)
        {
            // While a turn is pending, the event is only noted. Because the note is a single flag,
            // at most one event is replayed later, however many arrive.
            if (isTrunFinsh)
            {
                base.OnTiltOverRange(sender, e);
            }
            else
                isTiltOverEvent = true;
        }

        protected override void OnStartMeasureSetItem()
        {
            StartFragment(typeof(StakeoutMeasureItemSetTabFragment));
        }

        //ステークアウト回転終了
        private void OnTrunToFinsh(object sender, EventArgs e)
        {
            // State changes are moved onto the UI thread. If the fragment has no Activity, nothing
            // is reset and isTrunFinsh stays false.
            try
            {
                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        // A held tilt event takes precedence: it is replayed through the base
                        // handler with a null sender, and the measure button is left unchanged.
                        if (isTiltOverEvent)
                        {
                            isTiltOverEvent = false;
                            base.OnTiltOverRange(null, new EventArgs());
                        }
                        else
                            EnabledButtonMsr = true;

                        isTrunFinsh = true;
                    });
                }
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }
    }
}
