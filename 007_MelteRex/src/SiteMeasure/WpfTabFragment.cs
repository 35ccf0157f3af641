/*
 * Hosts child fragments as pages of a TabControl that forms this fragment's whole content, and
 * passes each lifecycle call on to them. Calls that bring the page up (create, restart, start,
 * resume, resumed, view creation, activity result) run the base first and then each tab in
 * insertion order. Pause, stop and destroy reach the tabs first and the base last.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SiteMeasure
{
    public abstract class WpfTabFragment : WpfFragment
    {
        private TabControl _tabControl = new TabControl();
        private List<WpfFragment> _tabFragments = new List<WpfFragment>();

        /// <summary>
        /// Returns a copy, so callers cannot change the internal list, and adding tabs during
        /// enumeration does not disturb it.
        /// </summary>
        public IEnumerable<WpfFragment> TabFragments => new List<WpfFragment>(_tabFragments);

        public WpfTabFragment()
        {
            Content = _tabControl;
            _tabControl.SelectionChanged += TabControl_SelectionChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the selection handler so the TabControl no longer calls into this instance.
            base.Dispose(disposing);
            _tabControl.SelectionChanged -= TabControl_SelectionChanged;
        }

        /// <summary>
        /// A null fragment is ignored. Setting Parent lets the child's own parameterless
        /// FinishFragment close this whole tab fragment rather than the child alone.
        /// </summary>
        public void AddTab(string tabName, WpfFragment fragment)
        {
            if (fragment == null)
            {
                return;
            }
            fragment.Parent = this;
            _tabFragments.Add(fragment);
            var tabItem = new TabItem()
            {
                Header = tabName,
                Content = fragment,
                FontSize = 18
            };
            _tabControl.Items.Add(tabItem);
            _tabControl.Padding = new Thickness(0, 0, 0, 0);
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Only tabs already added when OnCreate runs receive it; a later AddTab does not
            // replay earlier lifecycle calls.
            _tabFragments.ForEach(x => x.OnCreate());
        }

        public override void OnDestroy()
        {
            _tabFragments.ForEach(x => x.OnDestroy());

            base.OnDestroy();
        }

        public override void OnPause()
        {
            _tabFragments.ForEach(x => x.OnPause());

            base.OnPause();
        }

        public override void OnRestart()
        {
            base.OnRestart();

            _tabFragments.ForEach(x => x.OnRestart());
        }

        public override void OnStop()
        {
            _tabFragments.ForEach(x => x.OnStop());

            base.OnStop();
        }

        public override void OnStart()
        {
            base.OnStart();

            _tabFragments.ForEach(x => x.OnStart());
        }

        public override void OnResume()
        {
            base.OnResume();

            _tabFragments.ForEach(x => x.OnResume());
        }

        public override void OnResumed()
        {
            base.OnResumed();

            _tabFragments.ForEach(x => x.OnResumed());
        }

        public override void OnCreateView2()
        {
            base.OnCreateView2();

            _tabFragments.ForEach(x => x.OnCreateView2());
        }

        public override void OnActivityResult() {

            base.OnActivityResult();

            _tabFragments.ForEach(x => x.OnActivityResult());
        }

        public int SelectedIndex
        {
            get
            {
                return _tabControl.SelectedIndex;
            }
            set
            {
                _tabControl.SelectedIndex = value;
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnTabSelectionChanged(sender, e);
        }

        /// <summary>
        /// Subclasses override this to react to tab switches, including changes made through
        /// SelectedIndex.
        /// </summary>
        protected virtual void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
