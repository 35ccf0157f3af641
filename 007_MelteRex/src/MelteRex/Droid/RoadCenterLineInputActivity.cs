/*
 * Hosts the road center line input screens: an activity opens the element list, and a set of
 * fragments each pair an Android lifecycle with one view object that does the data work. Most
 * input fragments only pick their view type in OnCreateInstance and take showing OK and saving on
 * confirm from a shared base, which awaits the view's OnDoWork and finishes on success. Bearing
 * input hands off to a coordinate fragment: the road position travels through
 * GlobalData.SelectData, and a marker in the returned ParcelableData is checked before saving.
 * List fragments send item taps, option menus and popup menus to detail, edit, delete and map
 * fragments, by list position or record ID. Every handler catches any exception and reports it
 * through MesBox.ShowUnexpected so nothing leaves the lifecycle callback.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System.Linq;
using System.Collections.Generic;
using SiteMeasure;

namespace MelteRex.Droid
{
    /// <summary>
    /// RoadCenterLineInputActivity
    /// </summary>
    public class RoadCenterLineInputActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーション名
        /// </summary>
        public override string ApplicationTitle { get { return AppResources.MainMenu_Job_DesignData; } }

        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="bundle">Bundle</param>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // base.OnCreate runs first so the activity is set up before StartFragment places a
                // fragment into it, and the saved bundle is forwarded to StartFragment.
                base.OnCreate(bundle);
                // The element list fragment is the first screen shown by this activity.
                StartFragment(bundle, typeof(RoadPlanCenterLineInputElementListFragment));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// RoadCenterLineInputBearingCoordFragment
    /// </summary>
    public class RoadCenterLineInputBearingCoordFragment : BaseFragment
    {
        /// <summary>
        /// インデックス
        /// </summary>
        private int Index { get; set; }

        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Builds a new RoadCenterLineInputBearingCoordView on GlobalData.DataCenter each time.
            // The list, detail and map fragments further down instead return views already held by
            // GlobalData.JobLogic.RoadPlanData.
            return new RoadCenterLineInputBearingCoordView(GlobalData.DataCenter);
        }

        /// <summary>
        /// OnGetParcelableData
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // The base step runs first, then the launch extra is read into ParcelableData.
                // OnButtonOKClick later hands that same object to Finish.
                base.OnGetParcelableData();
                this.ParcelableData = GetParcelableExtra();
                // With no launch data the ID falls back to 0 and Index to -1, so opening this
                // fragment with no extra calls InitialzeView(0, -1, ...).
                int id = ((this.ParcelableData != null) ? this.ParcelableData.ID : 0);
                // Index is kept in a property because OnButtonOKClick passes it to DoWork again
                // once the user confirms.
                Index = ((this.ParcelableData != null) ? this.ParcelableData.Index : -1);
                // Initialization happens only when Instance really is the bearing coordinate view;
                // any other type is skipped without a message.
                RoadCenterLineInputBearingCoordView instance = (Instance as RoadCenterLineInputBearingCoordView);
                if (instance != null)
                {
                    // The starting coordinate and cumulative distance come from
                    // GlobalData.SelectData. RoadCenterLineInputBearingFragment fills both in just
                    // before it opens this fragment.
                    instance.InitialzeView(id, Index, GlobalData.SelectData.CoordInst, GlobalData.SelectData.CumulativeDist);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Shows the OK button so the user can confirm the coordinate; the computation and
                // saving happen in OnButtonOKClick.
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnButtonOKClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The view is fetched before base.OnButtonOKClick runs, and DoWork is attempted
                // only after the base handler has returned.
                RoadCenterLineInputBearingCoordView instance = (Instance as RoadCenterLineInputBearingCoordView);
                base.OnButtonOKClick(sender, e);
                // DoWork gets the Index saved at launch. When it returns false, nothing is written
                // to SelectData and the fragment stays open.
                if ((instance != null) && (instance.DoWork(Index)))
                {
                    // The computed end coordinate replaces GlobalData.SelectData.CoordInst.
                    // RoadCenterLineInputBearingFragment.OnActivityResult passes this value to its
                    // own DoWork after this fragment finishes.
                    GlobalData.SelectData.CoordInst = instance.EndElemCoord;
                    // Hands back the same ParcelableData this fragment was launched with, so the
                    // Int value the bearing fragment set (1024) returns unchanged.
                    Finish(this.ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// RoadCenterLineInputBPCoordFragment
    /// </summary>
    public class RoadCenterLineInputBPCoordFragment : BaseRoadCenterLineInputBPFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The three BP fragments differ only in which reference position view they create. OK
            // visibility and the awaited save come from BaseRoadCenterLineInputBPFragment.
            return new RoadCenterLineInputBPCoordView(dataCenter);
        }
    }

    /// <summary>
    /// RoadCenterLineInputBPAngleFragment
    /// </summary>
    public class RoadCenterLineInputBPAngleFragment : BaseRoadCenterLineInputBPFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Angle variant of the BP input; the view is built on the dataCenter argument.
            return new RoadCenterLineInputBPAngleView(dataCenter);
        }
    }

    /// <summary>
    /// RoadCenterLineInputBPElemFragment
    /// </summary>
    public class RoadCenterLineInputBPElemFragment : BaseRoadCenterLineInputBPFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Element variant of the BP input; like the coordinate and angle variants it takes its
            // OK handling from the shared base.
            return new RoadCenterLineInputBPElemView(dataCenter);
        }
    }

    /// <summary>
    /// BaseRoadCenterLineInputBPFragment
    /// </summary>
    public abstract class BaseRoadCenterLineInputBPFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Every BP input screen shows OK; the derived classes add nothing to OnStart.
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnButtonOKClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The base handler runs before the view's work. It also runs before the first
                // await, so it completes synchronously on the calling thread.
                base.OnButtonOKClick(sender, e);
                // The cast targets BaseRoadCenterLineInputView, so a view returned by a subclass
                // has to derive from it; otherwise instance is null and OK does nothing.
                BaseRoadCenterLineInputView instance = (Instance as BaseRoadCenterLineInputView);
                // OnDoWork is awaited inside the try. In this async void method, an exception
                // thrown by the awaited work surfaces at the await and is caught below.
                if ((instance != null) && (await instance.OnDoWork()))
                {
                    // The fragment closes only when OnDoWork reports true.
                    Finish(this.ParcelableData);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }
    }

    /// <summary>
    /// RoadCenterLineInputIPCoordFragment
    /// </summary>
    public class RoadCenterLineInputIPCoordFragment : BaseRoadCenterLineInputFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // IP coordinate, angle and element inputs all derive from
            // BaseRoadCenterLineInputFragment; this one only chooses the coordinate view.
            return new RoadCenterLineInputIPCoordView(dataCenter);
        }
    }

    /// <summary>
    /// RoadCenterLineInputIPAngleFragment
    /// </summary>
    public class RoadCenterLineInputIPAngleFragment : BaseRoadCenterLineInputFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Chooses the angle view. OK handling is not overridden in this class, so it comes
            // from BaseRoadCenterLineInputFragment.
            return new RoadCenterLineInputIPAngleView(dataCenter);
        }
    }

    /// <summary>
    /// RoadCenterLineInputElemFragment
    /// </summary>
    public class RoadCenterLineInputElemFragment : BaseRoadCenterLineInputFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The element input adds event wiring on resume and stop on top of the shared base
            // behaviour.
            return new RoadCenterLineInputElementView(dataCenter);
        }

        /// <summary>
        /// OnResume
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // The base resume step runs first. The view's events are then attached, and the
                // controls are rebuilt from the view.
                base.OnResume();
                RoadCenterLineInputElementView instance = (Instance as RoadCenterLineInputElementView);
                if (instance != null)
                {
                    // SetEvent is balanced by UnSetEvent in OnStop, so the handlers are attached
                    // on every resume and detached on every stop; a resume after a stop attaches
                    // them again.
                    instance.SetEvent();
                    ReinitializeControls(instance);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnStop
        /// </summary>
        public override void OnStop()
        {
            try
            {
                // The base stop step runs before the view's events are detached.
                base.OnStop();
                RoadCenterLineInputElementView instance = (Instance as RoadCenterLineInputElementView);
                if (instance != null)
                {
                    // Undoes the SetEvent call made in OnResume.
                    instance.UnSetEvent();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// RoadCenterLineInputBearingFragment
    /// </summary>
    public class RoadCenterLineInputBearingFragment : BaseRoadCenterLineInputFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The bearing input overrides OK and OnActivityResult, so saving takes two steps
            // through RoadCenterLineInputBearingCoordFragment instead of finishing directly.
            return new RoadCenterLineInputBearingView(dataCenter);
        }

        /// <summary>
        /// OnResume
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // Same resume and stop pairing as the element fragment: events are attached and
                // the controls rebuilt on resume, and the events are detached on stop.
                base.OnResume();
                RoadCenterLineInputBearingView instance = (Instance as RoadCenterLineInputBearingView);
                if (instance != null)
                {
                    instance.SetEvent();
                    ReinitializeControls(instance);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnStop
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();
                RoadCenterLineInputBearingView instance = (Instance as RoadCenterLineInputBearingView);
                if (instance != null)
                {
                    instance.UnSetEvent();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnButtonOKClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // OK does not save here. It computes the end coordinate, stores the road position
                // and opens the coordinate fragment; saving happens only in OnActivityResult.
                RoadCenterLineInputBearingView instance = (Instance as RoadCenterLineInputBearingView);
                // Both conditions must hold: the end coordinate calculation for the view's Index
                // succeeds, and RoadPosition is non-null. If either fails, nothing is stored and
                // no fragment opens.
                if ((instance.CalcEndCoord(instance.Index)) &&
                    (instance.RoadPosition != null))
                {
                    // The center coordinate is wrapped in a new SurveyCoordinate and stored with
                    // the cumulative distance. RoadCenterLineInputBearingCoordFragment reads both
                    // values in OnGetParcelableData.
                    GlobalData.SelectData.CoordInst = new SurveyCoordinate(instance.RoadPosition.CenterCoord);
                    GlobalData.SelectData.CumulativeDist = instance.RoadPosition.CumulativeDist;
                    // Reuses this fragment's own launch data, so its ID and Index carry over to
                    // the coordinate fragment; a fresh ParcelableData is used when there was none.
                    ParcelableData data = ((this.ParcelableData != null) ? this.ParcelableData :
                        new ParcelableData());
                    // 1024 marks this request; OnActivityResult proceeds only when the returned
                    // data carries the same Int value.
                    data.Int = 1024;
                    instance.ReturnCoordView = true;
                    // The coordinate fragment reads this object as its launch extra and passes the
                    // same object to Finish when its DoWork succeeds.
                    StartFragmentEx(typeof(RoadCenterLineInputBearingCoordFragment), data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnActivityResult
        /// </summary>
        /// <param name="data">ResultData</param>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                // Runs after the coordinate fragment returns, when GlobalData.SelectData.CoordInst
                // holds the end coordinate that fragment stored.
                RoadCenterLineInputBearingView instance = (Instance as RoadCenterLineInputBearingView);
                ParcelableData parcelData = GetResultExtra(data);
                // Results without the 1024 marker are ignored. On a match, DoWork gets the ID from
                // the returned data, the view's Index and the stored coordinate, and the fragment
                // finishes only if DoWork returns true.
                if ((parcelData.Int == 1024) &&
                    (instance.DoWork(parcelData.ID, instance.Index, GlobalData.SelectData.CoordInst)))
                {
                    // Finishes with this fragment's own launch data, not the returned result
                    // object.
                    Finish(this.ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// RoadCenterLineInputBrakeFragment
    /// </summary>
    public class RoadCenterLineInputBrakeFragment : BaseRoadCenterLineInputFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Opened with no data from the brake list's Add button, and with a brake ID and Index
            // -1 from its Edit menu.
            return new RoadCenterLineInputBrakeView(dataCenter);
        }
    }

    /// <summary>
    /// RoadPlanCenterLineBrakeListFragment
    /// </summary>
    public class RoadPlanCenterLineBrakeListFragment : BaseRoadPlanListFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Returns the list view held in GlobalData.JobLogic.RoadPlanData rather than creating
            // a new one.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineBrakeListView;
        }

        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                // Relabels OK as Add; pressing it opens the brake input screen with no
                // ParcelableData.
                ButtonOKCaption = AppResources.CommonCaption_Add;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnListView_ItemClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // A plain tap stores the tapped row as SelectData and goes straight to the detail
                // screen, the same action as the popup's Detail entry.
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
                ItemMenuClick_Detail(sender, e);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnOptionsItemSelected
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                // id starts at 0 and is used only when GetMenuItem returns true after writing the
                // chosen item through ref.
                RoadPlanCenterLineBrakeListView.OptionMenuItem id = 0;
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    // MapAll is the only option item handled here; the base handler has already
                    // run for every item.
                    if (id == RoadPlanCenterLineBrakeListView.OptionMenuItem.MapAll)
                    {
                        ItemMenuClick_MapAll(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnPopupMenu_ItemClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                RoadPlanCenterLineBrakeListView.PopupMenuItem id = 0;
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    // Detail, Edit and Delete each act on the row currently held in SelectData;
                    // any other popup id matches no case and does nothing.
                    switch (id)
                    {
                        case RoadPlanCenterLineBrakeListView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case RoadPlanCenterLineBrakeListView.PopupMenuItem.Edit:
                            ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case RoadPlanCenterLineBrakeListView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnButtonOKClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // Add flow: the input fragment starts with no ParcelableData, unlike Edit, which
                // passes the brake ID.
                base.OnButtonOKClick(sender, e);
                StartFragmentEx(typeof(RoadCenterLineInputBrakeFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 詳細メニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                // Needs both a selected row and a view; without either, the request is ignored.
                if ((this.SelectData != null) && (Instance != null))
                {
                    // The detail screen is addressed by the row's position in Instance.ViewList,
                    // found by GetSelectedIndex, not by the brake ID.
                    int index = GetSelectedIndex(this.SelectData, Instance.ViewList);
                    ParcelableData data = new ParcelableData();
                    data.Index = index;
                    StartFragmentEx(typeof(RoadPlanCenterLineBrakeDetailFragment), data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 編集メニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                // Edit requires the selected row to be a ViewBrakeList; a row of any other type is
                // ignored.
                ViewBrakeList data = (this.SelectData as ViewBrakeList);
                if (data != null)
                {
                    ParcelableData parcelData = new ParcelableData();
                    // Edit identifies the record by BrakeID and sets Index to -1, so the input
                    // fragment receives an ID rather than a list position.
                    parcelData.ID = data.Item.BrakeID;
                    parcelData.Index = -1;
                    StartFragmentEx(typeof(RoadCenterLineInputBrakeFragment), parcelData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 削除メニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                // Delete needs both the list view and a ViewBrakeList row.
                RoadPlanCenterLineBrakeListView instance = (Instance as RoadPlanCenterLineBrakeListView);
                ViewBrakeList data = (this.SelectData as ViewBrakeList);
                if ((instance != null) && (data != null))
                {
                    // BrakeTool.DeleteData is awaited, and the screen is refreshed only when it
                    // returns true; otherwise the list is left as it was.
                    if (await BrakeTool.DeleteData(GlobalData.DataCenter, data.Item))
                    {
                        // After a delete, the view reloads its data first, then the display and
                        // controls are rebuilt from it, so the removed row no longer appears.
                        instance.OnInitialzeView();
                        UpdateDisplay(false);
                        ReinitializeControls(Instance);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Map Allメニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private void ItemMenuClick_MapAll(object sender, EventArgs e)
        {
            try
            {
                // Opens the center line map of all elements; no selection or ParcelableData is
                // passed.
                StartFragmentEx(typeof(CenterLineMapAllFlagment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// RoadPlanCenterLineBrakeDetailFragment
    /// </summary>
    public class RoadPlanCenterLineBrakeDetailFragment : BaseDetailFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Reuses the detail view held in GlobalData.JobLogic.RoadPlanData.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineBrakeDetailView;
        }

        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OnVisibleButton runs after base.OnStart; the brake detail, GmElement detail and
                // GmElement map screens all call it at this point.
                OnVisibleButton();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// RoadPlanCenterLineGmElementListFragment
    /// </summary>
    public class RoadPlanCenterLineGmElementListFragment : BaseRoadPlanListFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Returns the GmElement list view held in GlobalData.JobLogic.RoadPlanData.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineGmElementListView;
        }

        /// <summary>
        /// OnResume
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // Unlike the brake list, this list reloads its view and rebuilds its controls on
                // every resume, and does so before base.OnResume runs.
                RoadPlanCenterLineGmElementListView instance = (Instance as RoadPlanCenterLineGmElementListView);
                if (instance != null)
                {
                    instance.OnInitialzeView();
                    ReinitializeControls(instance);
                }
                base.OnResume();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnListView_ItemClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
                // A plain tap selects the row and opens its detail screen, as the popup's Detail
                // entry does.
                ItemMenuClick_Detail(sender, e);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnOptionsItemSelected
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                RoadPlanCenterLineGmElementListView.OptionMenuItem id = 0;
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    // MapAll is the only option item handled after the base handler.
                    if (id == RoadPlanCenterLineGmElementListView.OptionMenuItem.MapAll)
                    {
                        ItemMenuClick_MapAll(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnPopupMenu_ItemClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                RoadPlanCenterLineGmElementListView.PopupMenuItem id = 0;
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    // The popup offers Detail and a map of the single element, and both use the
                    // row's list position; other ids are ignored.
                    switch (id)
                    {
                        case RoadPlanCenterLineGmElementListView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case RoadPlanCenterLineGmElementListView.PopupMenuItem.GmElemMap:
                            ItemMenuClick_GmElemMap(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 詳細メニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if ((this.SelectData != null) && (Instance != null))
                {
                    // The row's position in Instance.ViewList, passed as Index, tells the detail
                    // fragment which element to show.
                    int index = GetSelectedIndex(this.SelectData, Instance.ViewList);
                    ParcelableData parcelData = new ParcelableData();
                    parcelData.Index = index;
                    StartFragmentEx(typeof(RoadPlanCenterLineGmElementDetailFragment), parcelData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// GmElem Mapメニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private void ItemMenuClick_GmElemMap(object sender, EventArgs e)
        {
            try
            {
                if ((this.SelectData != null) && (Instance != null))
                {
                    // The single-element map receives the same list position; the map fragment
                    // then draws using its view's Index.
                    int index = GetSelectedIndex(this.SelectData, Instance.ViewList);
                    ParcelableData parcelData = new ParcelableData();
                    parcelData.Index = index;
                    StartFragmentEx(typeof(RoadPlanCenterLineGmElementMapFragment), parcelData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Map Allメニューをタップした。
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        private void ItemMenuClick_MapAll(object sender, EventArgs e)
        {
            try
            {
                // Opens the map of all center line elements without passing a selection.
                StartFragmentEx(typeof(CenterLineMapAllFlagment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// RoadPlanCenterLineGmElementDetailFragment
    /// </summary>
    public class RoadPlanCenterLineGmElementDetailFragment : BaseDetailFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineGmElementDetailView;
        }

        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                OnVisibleButton();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// RoadPlanCenterLineGmElementMapFragment
    /// </summary>
    public class RoadPlanCenterLineGmElementMapFragment : BaseSelectMapPrevNextFragment
    {
        /// <summary>
        /// OnCreateInstance
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>Instance</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Returns the element map view held in GlobalData.JobLogic.RoadPlanData; the base map
            // fragment provides previous and next navigation.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineGmElementMapView;
        }

        /// <summary>
        /// OnCadControlDrawNext
        /// </summary>
        /// <param name="cadControlImageView">CadControlImageView</param>
        protected override void OnCadControlDrawNext(ObveDex.Mobile.Cad.CadControlImageView cadControlImageView)
        {
            try
            {
                // On each draw-next callback, the selected element is drawn onto the image view's
                // RoadCadControl, but only when Instance is the GmElement map view.
                RoadPlanCenterLineGmElementMapView instance = (Instance as RoadPlanCenterLineGmElementMapView);
                if (instance != null)
                {
                    DrawElement(GlobalData.DataCenter, instance, cadControlImageView);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// DrawElement
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <param name="instance">Instance</param>
        /// <param name="cadControlImageView">CadControlImageView</param>
        /// <returns>Result</returns>
        private static bool DrawElement(DataCenter dataCenter, BaseDetailMapView instance,
            ObveDex.Mobile.Cad.CadControlImageView cadControlImageView)
        {
            // Returns false without drawing when the image view or the view is null, when the
            // image view has no RoadCadControl, or when the view is another BaseDetailMapView
            // type.
            if ((cadControlImageView != null) && (instance != null))
            {
                global::ObveDex.Mobile.App.RoadCadControl cadControl = cadControlImageView.RoadCadControl;
                RoadPlanCenterLineGmElementMapView mapView = (instance as RoadPlanCenterLineGmElementMapView);
                if ((cadControl != null) && (mapView != null))
                {
                    // The element is chosen by mapView.Index and drawn through a ref to the local
                    // cadControl; the view's bool result is returned unchanged.
                    return (mapView.DrawElement(dataCenter, mapView.Index, ref cadControl));
                }
            }
            return (false);
        }

        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Button visibility is set after the base start step, as in the detail fragments.
                OnVisibleButton();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnCadControlEntitySelected
        /// </summary>
        /// <param name="entList">選択した線データリスト</param>
        /// <param name="me">マウス情報</param>
        protected override void OnCadControlEntitySelected(List<ObveDex.Mobile.Cad.CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                // After the base handler processes the selected entities, the view's own selection
                // data is cleared.
                base.OnCadControlEntitySelected(entList, me);
                RoadPlanCenterLineGmElementMapView instance = (Instance as RoadPlanCenterLineGmElementMapView);
                if (instance != null)
                {
                    instance.OnClearSelectData();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnCadControlEntityClicked
        /// </summary>
        /// <param name="entList">Clicked entityList</param>
        /// <param name="me">mouseEventArgs</param>
        protected override void OnCadControlEntityClicked(List<ObveDex.Mobile.Cad.CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);
                // Entity clicks go to the shared CadControlEntityClicked together with
                // OnCacControlEntityClickedCallback, which shows the toast.
                CadControlEntityClicked(entList, me, OnCacControlEntityClickedCallback);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OnPopupMenu_ItemClick
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event argument.</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // Popup choices go through PopupMenuItemClick with the same callback, so they end
                // in the same toast as entity clicks; base.OnPopupMenu_ItemClick is not called
                // here.
                PopupMenuItemClick(sender, e, OnCacControlEntityClickedCallback);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnCadControlTimer
        /// </summary>
        protected override void OnCadControlTimer(object sender, EventArgs e)
        {
            try
            {
                // On each timer tick the base handler runs first, then ShowToast is called.
                base.OnCadControlTimer(sender, e);
                ShowToast();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnCacControlEntityClickedCallback
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                // Shared by the entity click and popup paths above; its only action is ShowToast.
                ShowToast();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
