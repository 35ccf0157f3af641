/*
 * Hosts tabbed child fragments on the WPF tab fragment base while offering an Android-style
 * fragment API. Subclasses fill TabContentList; the WpfActivity overload of OnCreateView then
 * instantiates each listed type, links it back as its parent, creates its view, passes it to
 * OnInitializeVision and adds it as a named tab, and finally restores the saved tab. The selected
 * index is stored per concrete type name under one registry key on destroy and read back with a
 * default of 0. Navigation helpers run on the Dispatcher, and Update and Pause drive the lifecycle
 * of every sibling tab except the caller.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MelteRex.Droid
{
    public class BaseTabFragment : WpfTabFragment
    {
        /// <summary>
        /// One key for all subclasses; entries are told apart by the runtime type name.
        /// </summary>
        private const string keyName = "TabIndex";
        public List<TabContent> TabContentList { get; set; } = new List<TabContent>();

        public BaseTabFragment()
        {
            // The Android-style OnCreate does nothing here unless a subclass overrides it; the
            // activity is then taken from the top of Device's stack.
            OnCreate(null);
            Activity = Device.GetTopActivity() as BaseActivity;
        }

        public BaseApplication GlobalData
        {
            get
            {
                return BaseApplication._globalData;
            }
        }

        public BaseActivity Activity { get; set; }

        public ParcelableData ParcelableData
        {
            get
            {
                // Returns null when Attribute holds something other than ParcelableData.
                return Attribute as ParcelableData;
            }
            set
            {
                Attribute = value;
            }
        }

        public bool IsRecode { get; set; }

        public int CurrentTab
        {
            get
            {
                return SelectedIndex;
            }
            set
            {
                SelectedIndex = value;
            }
        }

        public CustomProgressDialog Progress { get; set; }

        //
        // Android.App.Fragment
        //
        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public override void OnCreateView(WpfActivity activity, IParcelable parcelable, int requestCode)
        {
            // The parcel is withheld from the base and goes only to the child fragments.
            base.OnCreateView(activity, null, requestCode);

            Activity = activity as BaseActivity;

            // initialize fragment
            foreach (var item in TabContentList)
            {
                // Each FragmentType needs a parameterless constructor and must derive from
                // BaseDependOnOSCoreFragment; otherwise a cast yields null and the next call
                // throws NullReferenceException.
                var fragment = Activator.CreateInstance(item.FragmentType) as WpfFragment;
                (fragment as BaseDependOnOSCoreFragment).ParentFragment
                    = this;

                fragment.OnCreateView(activity, parcelable, requestCode);

                OnInitializeVision(fragment);
                AddTab(item.Name, fragment);
            }

            // 初回
            OnTabIndexRestore();
        }

        /// <summary>
        /// A subclass can override this to choose the first tab instead of the saved one.
        /// </summary>
        protected virtual void OnTabIndexRestore()
        {
            CurrentTab = GetTabIndex();
        }

        //
        // Wpf.Fragment
        //
        public override void OnCreate()
        {
            base.OnCreate();

            // With three nulls only the LayoutInflater overload fits, since the other takes an
            // int, so this calls the Android-style version, which returns null unless overridden;
            // tabs are built by the WpfActivity overload.
            OnCreateView(null, null, null);
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public override void OnDestroy()
        {
            // tab indexの保存
            SaveTabIndex(CurrentTab);

            // The index is saved under this type's name, so the next instance of the same class
            // reopens that tab.
            base.OnDestroy();
        }

        protected virtual void OnInitializeVision(WpfFragment wpfFragment)
        {
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public ParcelableData GetParcelableExtraEx()
        {
            return Attribute as ParcelableData;
        }

        /// <summary>
        /// activityType needs a parameterless constructor. Invoke returns at the first await, so
        /// the activity may still be starting when this method returns.
        /// </summary>
        public void StartActivity(Type activityType, IParcelable parcelable = null)
        {
            this.Dispatcher.Invoke(
                async () =>
                {
                    WpfActivity activity = Activator.CreateInstance(activityType) as WpfActivity;
                    await StartActivity(activity, parcelable);
                }
            );
        }

        /// <summary>
        /// Builds the tabs with the given parcel and request code through the WpfActivity overload,
        /// then starts this same fragment.
        /// </summary>
        public void StartFragmentEx(IParcelable parcelable = null,
            int requestCode = -1)
        {
            this.Dispatcher.Invoke(
                async () =>
                {
                    OnCreateView(Activity, parcelable, requestCode);

                    await StartFragment(this, parcelable);
                }
            );
        }

        public bool FindFragmentEx(Type fragmentType)
        {
            return Device.FindFragment(fragmentType);
        }

        public void BackToFragmentEx(Type fragmentType)
        {
            this.Dispatcher.Invoke(
                async () =>
                {
                    await Device.BackToFragment(fragmentType, null);
                }
            );
        }

        private void SaveTabIndex(int index)
        {
            // GetType().ToString() yields the full runtime type name, so each subclass keeps its
            // own index.
            var compName = this.GetType().ToString();

            RegistryMgr.SetValue<int>(keyName, compName, index);
        }

        private int GetTabIndex()
        {
            var compName = this.GetType().ToString();

            // A missing entry gives 0, the first tab.
            return RegistryMgr.GetValue<int>(keyName, compName, 0);
        }

        /// <summary>
        /// Siblings are skipped by reference identity with ownerFragment. With doCycle each other
        /// tab is paused and then resumed; without it only OnResume runs. A null TabFragments does
        /// nothing.
        /// </summary>
        public void Update(BaseDependOnOSCoreFragment ownerFragment, bool doCycle)
        {
            var fragments = TabFragments;
            if (fragments != null)
            {
                foreach (var item in fragments)
                {
                    if (ReferenceEquals(ownerFragment, item))
                        continue;

                    if (doCycle)
                        item.OnPause();

                    item.OnResume();
                }
            }
        }

        /// <summary>
        /// Pauses every tab except ownerFragment; a null TabFragments does nothing.
        /// </summary>
        public void Pause(BaseDependOnOSCoreFragment ownerFragment)
        {
            var fragments = TabFragments;
            if (fragments != null)
            {
                foreach (var item in fragments)
                {
                    if (ReferenceEquals(ownerFragment, item))
                        continue;

                    item.OnPause();
                }
            }
        }
    }

    /// <summary>
    /// Pairs a fragment type to instantiate with its tab caption.
    /// </summary>
    public class TabContent
    {
        public TabContent(Type fragmentType, string name)
        {
            FragmentType = fragmentType;
            Name = name;
        }

        public Type FragmentType { get; set; }
        public string Name { get; set; }
    }

}
