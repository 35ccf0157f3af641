/*
 * Abstract Android fragment that shows a list of reference positions from a view object supplied
 * by a subclass, and sends each item's menu choice to a measurement, coordinate entry, coordinate
 * selection or GNSS standalone positioning screen. When an item's menu button is tapped, the item,
 * its main text and its list index are saved in properties, and the view builds the popup entries.
 * A single entry runs at once; otherwise a popup is shown and its click goes through the same
 * dispatcher. Each action first checks that a job is open, then starts the next fragment with a
 * ParcelableData built from the saved values. Results returned from those fragments are merged
 * into the view's list and the controls are rebuilt.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.OS;
using SiteMeasure;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    public abstract class BaseReferencePositionFragment : BaseDependOnOSFragment
    {
        protected readonly int _RTKBaseID = 100;
        /// <summary>
        /// Main text of the item whose menu was last opened; sent as the target point name to the
        /// measure fragments.
        /// </summary>
        string TargetPointName { get; set; } = string.Empty;
        /// <summary>
        /// List position of that item, -1 until a menu has been opened; sent as the ID to the
        /// measure fragments.
        /// </summary>
        int ViewIndex { get; set; } = -1;
        /// <summary>
        /// Item last picked, kept so the async handlers that run after the popup can still reach
        /// it; each handler casts it to the coordinate type it needs.
        /// </summary>
        protected BaseViewObject ViewObjectBackup { get; set; } = null;
        /// <summary>
        /// Set from the view's GetPopupMenu out flag and forwarded as Bool when coordinate
        /// selection opens.
        /// </summary>
        bool Is3DChecked { get; set; } = false;
        protected BaseReferencePositionView Instance { get; set; }

        /// <summary>
        /// Subclasses build the concrete view here; it is called with the global data center only
        /// while Instance is still null.
        /// </summary>
        protected abstract BaseReferencePositionView OnCreateInstance(DataCenter dataCenter);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                // Instance is kept across view recreation, so parcelable data is read only on
                // first creation, while OnInitialzeView and control setup run every time.
                if (Instance == null)
                {
                    Instance = OnCreateInstance(GlobalData.DataCenter);
                    // Empty hook that lets subclasses read data passed in, right after the
                    // instance exists.
                    OnGetParcelableData();
                }
                if (Instance != null)
                {
                    Instance.OnInitialzeView();
                    view = InitializeControls(inflater, container, Instance);
                }
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
            // Null when no instance was created or an exception was reported.
            return view;
        }

        protected virtual void OnGetParcelableData()
        {
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // The options menu is rebuilt from the view's menu data on each start;
                // InvalidateOptionsMenu makes Android redraw it.
                SetOptionMenu();
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }

        private void SetOptionMenu()
        {
            var view = Instance;
            if (view != null)
            {
                OptionMenuDatas = GetOptionMenuDatas(view.OptionMenuDatas, false);
                if (Activity != null)
                {
                    Activity.InvalidateOptionsMenu();
                }
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                // Returned data goes into the view list first, then the view rereads its data,
                // then the controls are rebuilt from it.
                SetData(data, Instance.ViewList);
                Instance.OnGetViewData();
                ReinitializeControls(Instance);
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var view = Instance;
                if (view != null)
                {
                    var itemData = CustomFragmentAdapter.GetItem(ListView, sender);
                    ViewObjectBackup = itemData;
                    if (itemData != null)
                    {
                        TargetPointName = itemData.TextMain;
                    }
                    ViewIndex = CustomFragmentAdapter.GetItemIndex(ListView, sender);
                    bool IsShow3DMenu = false;
                    // GetPopupMenu reports through the ref flag whether the 3D option applies.
                    List<SelectItemData> popupMenu = view.GetPopupMenu(itemData, ref IsShow3DMenu);
                    Is3DChecked = IsShow3DMenu;
                    // With one entry the popup is skipped and that entry's Data, a PopupMenuItem,
                    // runs directly.
                    if (popupMenu.Count == 1)
                    {
                        SelectItemEvent((BaseReferencePositionView.PopupMenuItem)popupMenu[0].Data);
                    }
                    else
                    {
                        CustomPopupMenu popupMenu1 = new CustomPopupMenu(Activity, sender);
                        popupMenu1.Show(SetPopupMenuClick(popupMenu), false);
                    }
                }
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                // Measure is only the starting value for the ref; when the sender carries no
                // PopupMenuItem, the click goes to the shared handler instead.
                BaseReferencePositionView.PopupMenuItem menu = BaseReferencePositionView.PopupMenuItem.Measure;
                if (SelectItemData.GetMenuItem(sender, ref menu))
                {
                    SelectItemEvent(menu);
                }
                else
                {
                    OnPopupMenuItemClick(Instance, sender);
                }
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }

        /// <summary>
        /// Each branch has the view read its data before the action starts; enum values not listed
        /// here do nothing.
        /// </summary>
        private void SelectItemEvent(BaseReferencePositionView.PopupMenuItem menuItem)
        {
            switch (menuItem)
            {
                case BaseReferencePositionView.PopupMenuItem.Measure:
                    Instance.OnGetViewData();
                    // false means a plain measurement; Measure_StationSetUP passes true.
                    ItemMenuClick_Measure(this, EventArgs.Empty, false);
                    break;
                case BaseReferencePositionView.PopupMenuItem.Measure_StationSetUP:
                    Instance.OnGetViewData();
                    ItemMenuClick_Measure(this, EventArgs.Empty, true);
                    break;
                case BaseReferencePositionView.PopupMenuItem.CoordNew:
                    Instance.OnGetViewData();
                    ItemMenuClick_CoordNew(this, EventArgs.Empty);
                    break;
                case BaseReferencePositionView.PopupMenuItem.CoordSelect:
                    Instance.OnGetViewData();
                    ItemMenuClick_CoordSelect(this, EventArgs.Empty);
                    break;
                case BaseReferencePositionView.PopupMenuItem.GNSSAlonePositioning:
                    Instance.OnGetViewData();
                    ItemMenuClick_GNSSAlonePositioning(this, EventArgs.Empty);
                    break;
            };
        }

        protected override void OnListView_ItemStackClick(object sender, EventArgs e) => OnListViewItemStackClick(Instance, sender);

        /// <summary>
        /// async void cannot pass exceptions to the caller, so each such handler catches and
        /// reports them itself.
        /// </summary>
        private async void ItemMenuClick_Measure(object sender, EventArgs e, bool stationSetup)
        {
            try
            {
                if (!await CheckJobSelect())
                {
                    return;
                }
                ParcelableData sendData = new ParcelableData();
                sendData.String = TargetPointName;
                sendData.ID = ViewIndex;
                // Both the total-station and GNSS measure fragments are passed along with the
                // station-setup flag; those fragments read String as the point name and return the
                // whole data through Finish.
                await StartFragmentMeasureEx(typeof(ReferencePositionMeasureFragment), typeof(ReferencePositionMeasureGNSSFragment), stationSetup, sendData, true);
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
        /// <summary>
        /// True when a job is open; otherwise the user is asked to pick one, the job manager opens
        /// on yes, and false is returned either way so the caller stops.
        /// </summary>
        protected async System.Threading.Tasks.Task<bool> CheckJobSelect()
        {
            var jobUtil = new JobRoadCheck(GlobalData.DataCenter);
            if (!jobUtil.IsOpenJob)
            {
                if (await jobUtil.ShowQuestion_SelectJob())
                {
                    ActivityParents.StartActivityModule(typeof(JobManagerActivity));
                }
                return false;
            }
            return true;
        }

        private async void ItemMenuClick_CoordNew(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckJobSelect())
                {
                    return;
                }
                // Nothing opens unless the saved item is a ViewSurveyCoordinate.
                ShowCoordInputFragment(ViewObjectBackup as ViewSurveyCoordinate, this, typeof(CoordInputManualFragment));
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
        /// <summary>
        /// Sends the item ID, its search type as Int, its CoordID and the 3D flag; returns false
        /// without navigating when the item is not a survey coordinate or the fragment is null.
        /// </summary>
        bool ShowCoordSelectFragment(ViewObject itemData, BaseDependOnOSFragment fragment)
        {
            var cs = itemData as ViewSurveyCoordinate;
            if (cs != null && fragment != null)
            {
                ParcelableData sendData = new ParcelableData();
                sendData.ID = cs.ID;
                sendData.Int = (int)cs.SearchPointType;
                sendData.CoordID = cs.Item.CoordID;
                sendData.Bool = Is3DChecked;
                StartFragment(cs.SearchPointType, fragment, sendData);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Point, road, nail, level, representative, CAD and control-point types open the tab
        /// selector and ByCalculation opens the no-search list, e.g. ByCAD goes to
        /// CoordSelectTabFragment; Offset, Intersection and unlisted types open nothing.
        /// </summary>
        private static void StartFragment(CoordSelectModule.Type type, BaseDependOnOSFragment fragment, ParcelableData sendData)
        {
            switch (type)
            {
                case CoordSelectModule.Type.ByPoint:
                case CoordSelectModule.Type.ByRoad:
                case CoordSelectModule.Type.ByMagneticNail:
                case CoordSelectModule.Type.ByLevel:
                case CoordSelectModule.Type.ByRepresentative:
                case CoordSelectModule.Type.ByCAD:
                case CoordSelectModule.Type.ControlPoint:
                case CoordSelectModule.Type.ControlAllKpointBMPoint:
                    fragment.StartFragmentEx(typeof(CoordSelectTabFragment), sendData);
                    break;
                case CoordSelectModule.Type.Offset:
                case CoordSelectModule.Type.Intersection:
                    break;
                case CoordSelectModule.Type.ByCalculation:
                    fragment.StartFragmentEx(typeof(CoordSelectNoSearchListFragment), sendData);
                    break;
            }
        }

        private async void ItemMenuClick_CoordSelect(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckJobSelect())
                {
                    return;
                }
                ViewSurveyCoordinate itemData = ViewObjectBackup as ViewSurveyCoordinate;
                ShowCoordSelectFragment(itemData, this);
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
        /// <summary>
        /// Sends the item ID and its Dimention as Int to the given fragment type.
        /// </summary>
        static bool ShowCoordInputFragment(ViewObject itemData, BaseDependOnOSFragment fragment, Type nextFragment)
        {
            var cs = itemData as ViewSurveyCoordinate;
            if (cs != null && fragment != null)
            {
                ParcelableData sendData = new ParcelableData();
                sendData.ID = cs.ID;
                sendData.Int = (int)cs.Dimention;
                fragment.StartFragmentEx(nextFragment, sendData);
                return true;
            }
            return false;
        }

        private async void ItemMenuClick_GNSSAlonePositioning(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckJobSelect())
                {
                    return;
                }
                ShowAlonePositioningFragment(ViewObjectBackup as ViewGNSSCoordinate, this, typeof(GNSSInputAlonePositioningFragment));
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
        /// <summary>
        /// Only the ID is sent; returns false when the item is not a ViewGNSSCoordinate.
        /// </summary>
        static bool ShowAlonePositioningFragment(ViewObject itemData, BaseDependOnOSFragment fragment, Type nextFragment)
        {
            var cs = itemData as ViewGNSSCoordinate;
            if (cs != null && fragment != null)
            {
                ParcelableData sendData = new ParcelableData();
                sendData.ID = cs.ID;
                fragment.StartFragmentEx(nextFragment, sendData);
                return true;
            }
            return false;
        }
    }
}
