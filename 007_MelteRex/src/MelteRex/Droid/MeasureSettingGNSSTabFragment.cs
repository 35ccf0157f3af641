/*
 * Builds the GNSS measurement settings screens. A tab host holds three tabs, each a
 * BaseInitSettFragment subclass that wraps its own view. The observation and limit tabs set their
 * view's IsRTKBase from the incoming parcel; it is true only when the parcel's Int is 100. Each
 * tab's OnDoWork awaits its view's DoWork, and OnDestroy calls TabCountUp on the view before the
 * base teardown. BaseMeasureSettingFragment either copies target settings and finishes at once, or
 * first runs its view's DoWork off the UI thread under a progress dialog.
 */
using System;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// [設定] [GNSS 観測/制限/衛星]?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseTabFragment" />
    public class MeasureSettingGNSSTabFragment : BaseTabFragment
    {
        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="savedInstanceState">The saved instance state.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Tabs appear in the order they are added to TabContentList. The labels are
                // literal strings, not resources.
                var _itemA = new TabContent(typeof(MeasureSettingGNSSAntennaFragment), "観測");
                var _itemB = new TabContent(typeof(MeasureSettingGNSSLimitFragment), "制限");
                var _itemC = new TabContent(typeof(MeasureSettingGNSSSatelliteFragment), "衛星");

                TabContentList.Add(_itemA);
                TabContentList.Add(_itemB);
                TabContentList.Add(_itemC);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// [設定] [GNSS アンテナ]?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseInitSettFragment" />
    public class MeasureSettingGNSSAntennaFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is built on GlobalData.GNSSControl; the dataCenter argument is not used.
            return new MeasureSettingGNSSAntennaView(GlobalData.GNSSControl);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                // A null parcel leaves VisibleRecordType and IsRTKBase at the view's own defaults.
                // The parcel's Bool controls whether the record type is visible.
                this.ParcelableData = GetParcelableExtraEx();

                var _view = Instance as MeasureSettingGNSSAntennaView;

                if (_view != null && this.ParcelableData != null)
                {
                    _view.VisibleRecordType = this.ParcelableData.Bool;
                    _view.IsRTKBase = this.ParcelableData.Int == 100;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Called when the Fragment is visible to the user and actively running.
        /// This is generally
        /// tied to <see cref="Activity.OnResume" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // Casts to the shared GNSS settings view base, so any view derived from it gets
                // its events attached before being passed to ReinitializeControls.
                var _instance = Instance as BaseMeasureSettingGNSSView;

                if (_instance != null)
                {
                    _instance.SetEvent();
                    ReinitializeControls(_instance);
                }

            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Called when the Fragment is no longer visible to the user.  This
        /// is generally
        /// tied to <see cref="Activity.OnStop" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();
                var _instance = Instance as BaseMeasureSettingGNSSView;

                if (_instance != null)
                {
                    // Pairs with SetEvent in OnResume so the view's handlers are detached whenever
                    // the fragment stops.
                    _instance.UnSetEvent();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// Because this is async void, the caller does not wait for DoWork. Exceptions thrown by
        /// DoWork are caught and shown here instead of propagating.
        /// </summary>
        public override async void OnDoWork()
        {
            try
            {
                var _instance = Instance as MeasureSettingGNSSAntennaView;
                if (_instance != null)
                    await _instance.DoWork();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnDestroy()
        {
            try
            {
                var _instance = Instance as MeasureSettingGNSSAntennaView;
                // TabCountUp runs before base.OnDestroy while Instance is still at hand. The
                // null-conditional call skips it for other view types.
                _instance?.TabCountUp();
                base.OnDestroy();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// [設定] [GNSS 制限]?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseInitSettFragment" />
    public class MeasureSettingGNSSLimitFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // This view takes neither the data center nor a control; only IsRTKBase is set
            // afterwards from the parcel.
            return new MeasureSettingGNSSLimitView();
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtraEx();

                var _view = Instance as MeasureSettingGNSSLimitView;

                if (_view != null && this.ParcelableData != null)
                {
                    // Only the RTK flag is read here. Record-type visibility applies to the
                    // antenna tab alone.
                    _view.IsRTKBase = this.ParcelableData.Int == 100;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override async void OnDoWork()
        {
            try
            {
                var _instance = Instance as MeasureSettingGNSSLimitView;
                if (_instance != null)
                    await _instance.DoWork();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnDestroy()
        {
            try
            {
                var _instance = Instance as MeasureSettingGNSSLimitView;
                _instance?.TabCountUp();
                base.OnDestroy();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// [設定] [GNSS 衛星]?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseInitSettFragment" />
    public class MeasureSettingGNSSSatelliteFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The satellite tab keeps the inherited OnGetParcelableData, so no parcel value
            // reaches its view.
            return new MeasureSettingGNSSSatelliteView();
        }

        public override async void OnDoWork()
        {
            try
            {
                var _instance = Instance as MeasureSettingGNSSSatelliteView;
                if (_instance != null)
                    await _instance.DoWork();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnDestroy()
        {
            try
            {
                var _instance = Instance as MeasureSettingGNSSSatelliteView;
                _instance?.TabCountUp();
                base.OnDestroy();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// [設定] [共通画面]?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseFragment" />
    public abstract class BaseMeasureSettingFragment : BaseFragment
    {
        /// <summary>
        /// Remembers the row whose menu was opened, because the later popup click supplies only the
        /// chosen menu item as sender.
        /// </summary>
        private ViewObject _selItem;

        /// <summary>
        /// Called when the Fragment is visible to the user.  This is generally
        /// tied to <see cref="Activity.OnStart" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var _instance = Instance as BaseMeasureSettingView;
                // Write runs first. If IsChangeTartetType then returns false, the target settings
                // are copied and the screen finishes at once. If it returns true, DoWork runs
                // under a progress dialog first.
                _instance.Write();

                var _isSuccess = _instance.IsChangeTartetType();

                if (!_isSuccess)
                {
                    GlobalData.TargetSetData.Copy(_instance.TargetSetData);
                    Finish(ParcelableData);
                }
                else
                {
                    Progress = new CustomProgressDialog(Activity);
                    Progress.Message = AppResources.CommonMessage_ProgressDoing;
                    Progress.Show(DoWork);
                }

            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        /// <summary>
        /// Started by the progress dialog. The view's DoWork runs on the thread pool, and the copy
        /// and Finish happen only after it completes. The dialog is dismissed on both the success
        /// and the exception path, and even when the view is not a BaseMeasureSettingView.
        /// </summary>
        private async void DoWork()
        {
            try
            {
                var _instance = Instance as BaseMeasureSettingView;

                if (_instance != null)
                {
                    await System.Threading.Tasks.Task.Run(async () =>
                    {
                        await _instance.DoWork();
                    });

                    GlobalData.TargetSetData.Copy(_instance.TargetSetData);
                    Finish(ParcelableData);
                }

                Progress.Dismiss();


            }
            catch (Exception e1)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e1);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                _selItem = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                var _menu = new CustomPopupMenu(Activity, sender);
                _menu.Show(SetPopupMenuClick(Instance.GetStackListPopupMenu(_selItem)));

            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        protected override async void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                var _item = sender as SelectItemData;
                // Awaiting here means the list refresh waits until the stack item has been set.
                await (Instance as BaseMeasureSettingView)?.SetStackItem(this._selItem, _item);

                UpdateListView();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
