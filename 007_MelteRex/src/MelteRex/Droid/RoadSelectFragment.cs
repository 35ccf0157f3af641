/*
 * Lists the roads of the current job and makes a tapped road the active road. A tap stores the row
 * in SelectData and loads its horizontal alignment into the RoadSelectView. The view's DoWork then
 * runs behind a progress dialog when the road has zero or one cross-section type; with several
 * types, XSectTypeSelectFragment opens instead. Row menus reuse SelectData for detail, rename and
 * delete, and the list is reloaded after each successful change. The OK button opens
 * RoadSelectNewFragment, and a result Int of 1024 reloads the list and moves on to
 * RoadCenterLineInputActivity. IsStartingApp comes from the incoming parcel data and decides
 * whether UtilityCommSubMenuTSActivityEx is launched after the work.
 */
using Android.Widget;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;
using Android.App;
using Android.Content.PM;

using System.Threading.Tasks;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class RoadSelectFragment : BaseFragment
    {
        #region Override
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.CreateRoadSelectView();
        }
        
        #endregion

        /// <summary>
        /// Holds the row chosen most recently, by a plain tap or by a row-menu tap. The Detail,
        /// Edit and Delete handlers read it later and do nothing while it is null.
        /// </summary>
        private RoadSelectView.View_RoadSelect SelectData { get; set; }

        #region Property

        /// <summary>
        /// True when the incoming parcel's Int is non-zero. After the road work finishes, it adds a
        /// jump to UtilityCommSubMenuTSActivityEx, and it also decides whether parcel data is
        /// forwarded to XSectTypeSelectFragment.
        /// </summary>
        private bool IsStartingApp { get; set; }
        #endregion
 
        
        
        #region Override
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                this.ParcelableData = this.GetParcelableExtra();
                if (this.ParcelableData != null)
                {
                    // A parcel Bool of true selects the Option back-key mode, and false selects
                    // None. Without parcel data, both properties keep their defaults.
                    this.BackKeyMode = this.ParcelableData.Bool? BackKeyType.Option: BackKeyType.None;
                    this.IsStartingApp = this.ParcelableData.Int != 0;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
       public override void OnStart()
        {
            try
            {
                base.OnStart();

                // The New button is offered only for normal jobs. A missing DataCenter or JobInfo
                // counts as not normal, so the button is hidden.
                Boolean isNormal = IsJobTypeNormal(GlobalData.DataCenter);
                this.VisibleButtonOK = isNormal;
                this.ButtonOKCaption = AppResources.CommonCaption_New;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static bool IsJobTypeNormal(DataCenter dataCenter)
        {
            return 
                dataCenter != null && 
                dataCenter.JobInfo != null && 
                dataCenter.JobInfo.JobType == ObveDex.Mobile.DBManager.JobType.JOBTP_NORMAL;
        }
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Instance is cast with as, so a view of another type skips all the work below
                // without an error.
                RoadSelectView roadSelect = this.Instance as RoadSelectView;
                this.SelectData = this.CustomFragmentAdapter.GetItem(sender, e) as RoadSelectView.View_RoadSelect;
                if (this.SelectData != null && roadSelect != null)
                {
                    roadSelect.ViewRoadSelect = this.SelectData;

                    // The view receives the selected row and its alignment by HorizontalID first,
                    // and every branch below continues from that state.
                    roadSelect.InitialzeHorizontal(
                        this.SelectData.Horizontal.HorizontalID,
                        this.SelectData);
                    
                    // No cross-section types, whether ListXSectType is null or has Count 0: the
                    // work runs at once, and no type is set here.
                    if (this.SelectData.ListXSectType == null || this.SelectData.ListXSectType.Count == 0)
                    {
                        this.Progress = new CustomProgressDialog(Activity);
                        this.Progress.Message = RoadSelectView.RoadManagerMessage_Progress;
                        this.Progress.Show(this.DoWork);
                    }
                    else if (this.SelectData.ListXSectType.Count == 1)
                    {
                        // Exactly one type: it is chosen automatically, without asking the user,
                        // and then the same progress work runs.
                        roadSelect.ViewXSectType.Item = this.SelectData.ListXSectType[0];
                        this.Progress = new CustomProgressDialog(Activity);
                        this.Progress.Message = RoadSelectView.RoadManagerMessage_Progress;
                        this.Progress.Show(this.DoWork);
                    } else {
                        // Two or more types need a choice from the user. A ParcelableData is
                        // passed only when IsStartingApp is set. XSectTypeSelectFragment sets its
                        // own IsStartingApp whenever it receives any parcel data, so passing null
                        // keeps the flag off there.
                        ParcelableData data = IsStartingApp ? new ParcelableData() : null;
                        base.StartFragment(typeof(XSectTypeSelectFragment), data);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
       
        /// <summary>
        /// Declared async void and handed to the progress dialog as a callback. The view's DoWork
        /// runs on a thread-pool thread through Task.Run. After the await, the dialog is dismissed
        /// and this module is finished; only then is UtilityCommSubMenuTSActivityEx started, and
        /// only when IsStartingApp is set.
        /// </summary>
        private async void DoWork()
        {
            try
            {
                await Task.Run(() => { ((RoadSelectView)Instance).DoWork(); });
                Progress.Dismiss();
                FinishModule();
                if(IsStartingApp) {
                    Activity.StartActivity(typeof(UtilityCommSubMenuTSActivityEx));

                }
            }
            catch (Exception ex)
            {
                // The dialog is dismissed on failure as well, before the error box is shown, so it
                // does not stay over the error box.
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }

        }


        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                RoadSelectView view = this.Instance as RoadSelectView;
                // Overwrites SelectData with the row that owns the tapped menu button, so the
                // Detail, Edit and Delete actions below act on that row.
                this.SelectData = 
                    this.CustomFragmentAdapter.GetItem(this.ListView, sender) as RoadSelectView.View_RoadSelect;
                CustomPopupMenu customPopupMenu = new CustomPopupMenu(Activity, sender);
                // The popup is built from the view's PopupMenu items and is shown only when the
                // cast to RoadSelectView succeeded.
                if (view != null)
                 
                    customPopupMenu.Show(
                        this.SetPopupMenuClick(view.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // Detail is only the starting value. The index filled by ref is used only when
                // GetMenuItem returns true, and values other than the three cases fall through the
                // switch with no action.
                RoadSelectView.PopupMenuItem index = RoadSelectView.PopupMenuItem.Detail;
                if (SelectItemData.GetMenuItem<RoadSelectView.PopupMenuItem>(sender, ref index))
                {
                    switch (index)
                    {
                        case RoadSelectView.PopupMenuItem.Detail:
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case RoadSelectView.PopupMenuItem.Edit:
                            this.ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case RoadSelectView.PopupMenuItem.Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // RoadSelectNewFragment finishes with Int set to 1024 after a successful create,
                // and OnActivityResult below checks for that value.
                this.StartFragment(typeof(RoadSelectNewFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                RoadSelectView view = this.Instance as RoadSelectView;

                base.OnActivityResult(data);

                ParcelableData result = this.GetResultExtra(data);
				// A new road was created: reload the list and go on to the center line input.
				if (result != null && result.Int == 1024 &&
                    view != null)
				{
					// Reloading data
					view.OnInitialzeView();
                    // Controls are rebuilt from the reloaded view so the new road appears in the
                    // list.
                    this.ReinitializeControls(view);

                    // This module is finished before RoadCenterLineInputActivity is started
                    // through the parent activity.
                    this.FinishModule();
                    this.ActivityParents.StartActivityModule(typeof(RoadCenterLineInputActivity));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region Method

        public override void OnFocusControl()
        {
            try
            {
                // Index 0 gives focus to the first list row whenever focus is requested for this
                // fragment.
                SetListViewRequestFocus(0);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region ButtonMenu

        /// <summary>
        /// ButtonEvent - Detail。
        /// </summary>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                RoadSelectView view = this.Instance as RoadSelectView;

                if (this.SelectData != null && view != null)
                {
                    ParcelableData resultVal = new ParcelableData();
                    // Only the horizontal ID is sent, and the detail screen receives it in
                    // ParcelableData.ID.
                    resultVal.ID = this.SelectData.Horizontal.HorizontalID;
                    this.StartFragment(typeof(RoadSelectDetailFragment), resultVal);

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ButtonEvent - Edit。
        /// </summary>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                RoadSelectView view = this.Instance as RoadSelectView;
                if (this.SelectData != null && view != null)
                {
                    // Prompts for a new road name, pre-filled with the current alignment name.
                    CustomInputDialog dialog = new CustomInputDialog(Activity);
                    dialog.Title = AppResources.CommonItem_RoadName;
                    dialog.SetData((object)(this.SelectData.Alignment.Name), 1, 32, typeof(string));
                    dialog.ButtonOKClick += (_s, _e) =>
                    {
                        // The rename goes through RoadSelectNewView.Edit on the selected
                        // alignment. Only a true result reloads the list and dismisses the dialog;
                        // on false the dialog stays open. EventFinsh is called in both cases.
                        if (RoadSelectNewView.Edit(GlobalData.DataCenter, this.SelectData.Alignment, dialog.Text))
                        {
                            // Reloading data
                            view.OnInitialzeView();
                            this.ReinitializeControls(view);

                            dialog.Dismiss();
                        }
                        dialog.EventFinsh();

                    };
                    dialog.Show();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ButtonEvent - Delete。
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                RoadSelectView view = this.Instance as RoadSelectView;
                if (this.SelectData != null && view != null)
                {
                    // The delete is awaited, and the list is reloaded only when it returns true. A
                    // false result leaves the list as it is.
                    if ((await view.Delete(this.SelectData)))               
                    {
                        // Reloading data
                        view.OnInitialzeView();
                        this.ReinitializeControls(view);
                    }
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
