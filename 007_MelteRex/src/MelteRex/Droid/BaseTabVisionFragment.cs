/*
 * Adds vision handling to the tab host. Each child passed to OnInitializeVision is set up for
 * vision and appended to _Fragments, which gives the list tab order because each tab is added
 * right after its hook. A tab selection on this control picks the child at the selected index as
 * the current fragment and subscribes it to sensor events. OnStart refreshes the status-bar vision
 * icon, resubscribes sensors and registers every child's vision menu handler with Device; OnPause
 * hides the icon and clears the handlers, and OnDestroy empties the list.
 */
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MelteRex.Droid
{
    public class BaseTabVisionFragment : BaseTabFragment
    {
        /// <summary>
        /// Children in tab order; OnTabSelectionChanged looks them up by tab index.
        /// </summary>
        List<BaseDependOnOSCoreFragment> _Fragments = new List<BaseDependOnOSCoreFragment>();
        BaseDependOnOSCoreFragment _CurrentFragment;

        protected override void OnInitializeVision(WpfFragment wpfFragment)
        {
            try
            {
                var baseFragment = wpfFragment as BaseDependOnOSCoreFragment;
                if (baseFragment != null)
                {
                    // recordfragmentなど、同じキーのfragmentがあるので、
                    // 初回のみ初期化
                    bool doVisionCommand = _Fragments.Count == 0;

                    // fragmentごとにバインディングされます。
                    baseFragment.OnInitializeVisionModule(doVisionCommand);

                    // fragmentの配列
                    _Fragments.Add(baseFragment);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// SelectionChanged also bubbles up from nested selectors; only a TabControl whose selected
        /// item belongs to the sender's own Items counts, so selections in child tabs' controls are
        /// ignored.
        /// </summary>
        protected override void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var originalSource = sender as TabControl;

                var selectTab = e.OriginalSource as TabControl;
                if (selectTab != null)
                {
                    if (!IsSelectMainTab(originalSource, selectTab))
                    {
                        return;
                    }

                    // select fragment
                    var fragment = Util.Find<BaseDependOnOSCoreFragment>(_Fragments, selectTab.SelectedIndex);
                    // When no fragment is found, _CurrentFragment and the sensor subscription stay
                    // as they were.
                    if (fragment != null)
                    {
                        fragment.OnSubscribeSensorEvent();
                        _CurrentFragment = fragment;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Items are compared by reference with the selected item; any null argument or null Items
        /// gives false.
        /// </summary>
        private bool IsSelectMainTab(TabControl tabControl, TabControl selectTab)
        {
            if (tabControl != null
                && tabControl.Items != null
                && selectTab != null)
            {
                foreach (var item in tabControl.Items)
                {
                    if(item == selectTab.SelectedItem)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // update
                _CurrentFragment?.SetStatusBarVisionIconModule(
                   VisionVisibleTool.GetHasVision(GlobalData.TSControl));
                // _CurrentFragment is null until a tab selection has been handled, so the status
                // icon and sensors are not updated before then.
                _CurrentFragment?.OnSubscribeSensorEvent();

                AddOnVisionMenuClick(_Fragments);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Builds one EventHandler per child in list order; a null list sends null to Device, which
        /// OnPause uses.
        /// </summary>
        private void AddOnVisionMenuClick(List<BaseDependOnOSCoreFragment> fragments)
        {
            if (fragments != null)
            {
                var list = new List<EventHandler>();
                foreach (var item in fragments)
                {
                    var handler = new EventHandler(item.OnVisionMenuClick);
                    list.Add(handler);
                }

                Device.AddOnVisionMenuClick(list);
            }
            else
            {
                Device.AddOnVisionMenuClick(null);
            }
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                _CurrentFragment?.SetStatusBarVisionIconModule(false);

                // remove
                AddOnVisionMenuClick(null);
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
                base.OnDestroy();

                _Fragments?.Clear();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
