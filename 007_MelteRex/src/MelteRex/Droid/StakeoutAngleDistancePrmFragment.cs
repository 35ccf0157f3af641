/*
 * Collects angle-distance stakeout parameters and passes them on to measurement. OK validates them
 * through the view's DoWork with the total station control, copies the resulting StakeoutInfo into
 * the shared StakeoutLogic, records this fragment as the page to return to, and opens
 * StakeoutMeasureFragment. The NullPoint option first confirms the instrument connection, then
 * runs SetHA0 behind a progress dialog. On success it resets the saved station and
 * horizontal-angle offset before redrawing the view.
 */
using Android.Widget;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;
using Android.App;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    public class StakeoutAngleDistancePrmFragment : BaseFragment
    {
		#region Override
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutAngleDistancePrmView(GlobalData.StakeoutAngleDistanceLogic);
		}
		#endregion

		#region LifeCycle
        public override void OnStart()
		{
			try
			{
				base.OnStart();

				this.VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
        #endregion
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
			try
			{
				base.OnButtonOKClick(sender, e);

				StakeoutAngleDistancePrmView view = this.Instance as StakeoutAngleDistancePrmView;
				if (view != null && view.DoWork(GlobalData.TSControl))
				{
					GlobalData.StakeoutLogic.StakeoutInfo = view.StakeoutInfo;
					GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutAngleDistancePrmFragment);
					base.StartFragmentEx(typeof(StakeoutMeasureFragment));

				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
        }

		/// <summary>
		/// Only the NullPoint menu item is handled here. The index starts at NullPoint, but it is
		/// trusted only when GetMenuItem returns true.
		/// </summary>
		protected override async void OnOptionsItemSelected(object sender, EventArgs e) {
			try {
				StakeoutAngleDistancePrmView view = this.Instance as StakeoutAngleDistancePrmView;
				base.OnOptionsItemSelected(sender, e);

				StakeoutAngleDistancePrmView.OptionMenuItem index = StakeoutAngleDistancePrmView.OptionMenuItem.NullPoint;
				if (SelectItemData.GetMenuItem<StakeoutAngleDistancePrmView.OptionMenuItem>(sender, ref index) && index == StakeoutAngleDistancePrmView.OptionMenuItem.NullPoint) {
					if (await CheckConnected()) {
						this.Progress = new CustomProgressDialog(Activity);
						this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
						this.Progress.Show(this.DoWork);
					}
				}
			} catch (Exception ex) {
				MesBox.ShowUnexpected(ex);
			}
		}
        /// <summary>
        /// When the stored communication setting is NotConnect, the check passes without contacting
        /// the instrument. Otherwise the result of GlobalData.CheckConnectedTS decides.
        /// </summary>
        private async Task<bool> CheckConnected() {
            DebugPrmIO io = new DebugPrmIO();
            io.Read();
            if (io.CommWay == CommWay.NotConnect) {
                return true;
            } else {
                return await GlobalData.CheckConnectedTS();
            }
        }

        private async void DoWork()
        {
			try
			{
				StakeoutAngleDistancePrmView view = this.Instance as StakeoutAngleDistancePrmView;
				if(await view.SetHA0(GlobalData.DataCenter, GlobalData.TSControl)) {
					// A false result from SetHA0 skips these resets and the redraw, but the dialog
					// is still dismissed below.
					JobReturnPrmIO.WriteStation(-1, false);
					JobReturnPrmIO.WriteHAOffset(Angle.DataEmpty);
					view.OnInitialzeView();
					this.ReinitializeControls(this.Instance);
				} 


                Progress.Dismiss();
			}
			catch (Exception ex)
			{
				Progress.Dismiss();
				MesBox.ShowUnexpected(ex);
			}

        }
    }
}
