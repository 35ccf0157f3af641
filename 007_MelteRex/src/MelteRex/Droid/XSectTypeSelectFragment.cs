/*
 * Lets the user choose one cross-section type when a road has several, then completes the road
 * selection. The choice is written to GlobalData.JobLogic.RoadSelectView.ViewXSectType. That
 * view's DoWork then runs while a progress dialog is shown. Afterwards the module finishes and, if
 * parcel data arrived, UtilityCommSubMenuTSActivityEx is started.
 */
using Android.Widget;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;
using Android.App;

namespace MelteRex.Droid
{
    public class XSectTypeSelectFragment : BaseFragment
    {
        #region Override
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.GetXSectTypeSelectView();
        }
        #endregion

 
		#region Property

		private bool IsStartingApp { get; set; }
		#endregion
		#region Override
        protected override void OnGetParcelableData() {
            try {
                base.OnGetParcelableData();

                this.ParcelableData = this.GetParcelableExtra();
                if (this.ParcelableData != null) {
				    // The contents of the parcel are not read; only its presence sets
				    // IsStartingApp. RoadSelectFragment sends data only when its own flag is set.
				    this.IsStartingApp = true;
                }
            } catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                XSectTypeSelectView.View_XSectType selected = 
                    this.CustomFragmentAdapter.GetItem(sender, e) as XSectTypeSelectView.View_XSectType;

                GlobalData.JobLogic.RoadSelectView.ViewXSectType.Item = selected.Item;

                this.Progress = new CustomProgressDialog(Activity);
                this.Progress.Message = RoadSelectView.RoadManagerMessage_Progress;
                this.Progress.Show(this.DoWork);
                
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void DoWork()
        {
            try
            {
                // Unlike RoadSelectFragment's DoWork, this calls the view's DoWork directly rather
                // than through Task.Run.
                GlobalData.JobLogic.RoadSelectView.DoWork();
                Progress.Dismiss();
                // The module is finished before the next activity is started.
                FinishModule();
                if(IsStartingApp) {
                    Activity.StartActivity(typeof(UtilityCommSubMenuTSActivityEx));
                }
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }

        }

        #region Method

        public override void OnFocusControl()
        {
            try
            {
                SetListViewRequestFocus(0);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
