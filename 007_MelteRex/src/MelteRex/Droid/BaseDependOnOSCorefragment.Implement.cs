/*
 * Base for screens that show a view model's rows in WPF list views, turn mouse, touch and keyboard
 * input into Android-style virtual callbacks, and wrap screen navigation. A subclass first calls
 * InitialzeControls to register its top, main and button lists and create ButtonModel, then
 * OnInitializeControls to bind a BaseView and attach mouse handlers. When the screen loads, OnLoad
 * waits until it is active and runs OnLoaded, which attaches touch handlers. Results from a
 * started fragment come back through the shared GlobalData.SelectData.Intent and are routed to
 * OnActivityResult(ResultData). Two timestamps, ButtonModel.DateTime and _DateTimeListItemClick,
 * drop repeated button and item clicks that arrive within 500 ms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ProjectSally.ViewModel;
using Brimeto.Ssi.Interfaces.Joystick;

using SiteMeasure;
using Android.Content;
using Communications = ObveDex.Mobile.Communications;
namespace MelteRex.Droid
{
    public partial class BaseDependOnOSCoreFragment : SiteMeasure.WpfFragment
    {
        /// <summary>
        /// The two IDs are stored as the Data of the fixed Help and Exit entries built by
        /// GetOptionMenuDatas, and OverflowMenusClicked matches them. A subclass menu entry whose
        /// Data is 1024 or 1025 is therefore treated as Help or Exit rather than reaching
        /// OnOptionsItemSelected.
        /// </summary>
        private const int HelpOptionMenuID = 1024;
        private const int AppCloseOptionMenuID = 1025;

        /// <summary>
        /// Backing field for BackKeyMode; FinishFragment does nothing unless this is Back.
        /// </summary>
        private BackKeyType _BackKeyType;
        /// <summary>
        /// Set once in OnCreate from the shared GlobalData.DisplayID counter. It is passed as the
        /// request code when this fragment starts another, and GetResultExtra accepts a result only
        /// when its request code equals this value; 0 means not yet assigned.
        /// </summary>
        private int DisplayID;
        /// <summary>
        /// Guards DoWorkButtonTouch so the button touch handlers are attached only once, even
        /// though OnLoaded can run again (DoKeyEnterCore calls it).
        /// </summary>
        private bool _IsAddPreviewTouchDown;
        /// <summary>
        /// Set in OnStop and cleared in OnStart; ButtonClickCore ignores touches while it is true.
        /// </summary>
        private bool _onStoped;
        /// <summary>
        /// The model last passed to OnInitializeControls. OnResumed rebinds it, Invalidate
        /// reinitializes from it, and InvalidateOptionsMenu reads its option entries.
        /// </summary>
        protected BaseView _BaseView;
        /// <summary>
        /// The three controls registered by InitialzeControls: the top item list, the main item
        /// list and the one-row button list bound to ButtonModel.
        /// </summary>
        private System.Windows.Controls.ListView _contentListTop;
        private System.Windows.Controls.ListView _contentList;
        private System.Windows.Controls.ListView _contentListButton;

        #region property
        protected int NumColumns { get; set; } = 2;
        public BaseApplication GlobalData
        {
            get
            {
                // Reads a static instance, so every fragment shares the same GlobalData and
                // SelectData.
                return BaseApplication._globalData;
            }
        }
        /// <summary>
        /// Time of the last accepted item click. It starts at MinValue, so the first click always
        /// passes the 500 ms gap test in the main list's mouse-up handler.
        /// </summary>
        private DateTime _DateTimeListItemClick = DateTime.MinValue;

        /// <summary>
        /// OnCreateView(WpfActivity, ...) sets both Activity and ActivityParents to the same
        /// activity. The constructor fills ActivityParents earlier from the top activity, so it is
        /// available before OnCreateView runs.
        /// </summary>
        public BaseActivity Activity { get; set; }
        public BaseActivity ActivityParents { get; set; }
        public ResultData ActivityResultData { get; set; }
        /// <summary>
        /// Setting the mode also sets back-button visibility: the button shows only for Back, and
        /// Finish, None or Option hide it.
        /// </summary>
        public BackKeyType BackKeyMode
        {
            get { return this._BackKeyType; }
            set
            {
                this._BackKeyType = value;
                this.VisibleButtonBack = value == BackKeyType.Back;
            }
        }
        protected ListView ListView { get; set; }
        protected ListView ListViewTop { get; set; }
        /// <summary>
        /// OnListViewItemStackClick uses this adapter to map the clicked control to its row item.
        /// </summary>
        protected CustomFragmentAdapter CustomFragmentAdapter { get; } = new CustomFragmentAdapter();
        /// <summary>
        /// Rebuilt by InvalidateOptionsMenu as Help, the view's entries, then Exit.
        /// </summary>
        protected List<SelectItemData> OptionMenuDatas { get; set; }
        public WpfFragment ParentFragment { get; set; }
        public ParcelableData ParcelableData { get; set; }
        public CustomProgressDialog Progress { get; set; }
        /// <summary>
        /// Set true by OnLoaded; until then Invalidate does not reinitialize.
        /// </summary>
        protected bool IsOnLoaded { get; private set; }
        #endregion
        #region フラグ
        /// <summary>
        /// None and Option take the implicit values 2 and 3; only Back is tested in this class.
        /// </summary>
        public enum BackKeyType
        {
            Back = 0,
            Finish = 1,
            None,
            Option
        }
        #endregion

        #region button 
        #region properties
        /// <summary>
        /// All Visible, Enabled and Caption properties pass through to ButtonModel, which
        /// OnInitializeButtonControls creates. Before that call these accessors, and the
        /// BackKeyMode setter, throw NullReferenceException.
        /// </summary>
        public virtual bool VisibleButtonOK
        {
            get { return this.ButtonModel.VisibleButtonOK; }
            set
            {
                this.ButtonModel.VisibleButtonOK = value;
            }
        }
        public virtual bool VisibleButtonCenter
        {
            get { return this.ButtonModel.VisibleButtonCenter; }
            set { this.ButtonModel.VisibleButtonCenter = value; }
        }
        public virtual bool VisibleButtonBack
        {
            get { return this.ButtonModel.VisibleButtonBack; }
            set { this.ButtonModel.VisibleButtonBack = value; }
        }
        public virtual bool VisibleButtonLeft
        {
            get { return this.ButtonModel.VisibleButtonLeft; }
            set { this.ButtonModel.VisibleButtonLeft = value; }
        }
        #endregion
        #region en/disable
        public virtual bool EnabledButtonOK
        {
            get { return this.ButtonModel.EnabledButtonOK; }
            set
            {
                this.ButtonModel.EnabledButtonOK = value;
            }
        }
        public virtual bool EnabledButtonBack
        {
            get { return this.ButtonModel.EnabledButtonBack; }
            set { this.ButtonModel.EnabledButtonBack = value; }
        }
        public virtual bool EnabledButtonCenter
        {
            get { return this.ButtonModel.EnabledButtonCenter; }
            set { this.ButtonModel.EnabledButtonCenter = value; }
        }
        public virtual bool EnabledButtonLeft
        {
            get { return this.ButtonModel.EnabledButtonLeft; }
            set { this.ButtonModel.EnabledButtonLeft = value; }
        }
        #endregion
        #region caption
        public virtual string ButtonOKCaption
        {
            get { return this.ButtonModel.ButtonOKCaption; }
            set
            {
                this.ButtonModel.ButtonOKCaption = value;
            }
        }
        public virtual string ButtonCenterCaption
        {
            get { return this.ButtonModel.ButtonCenterCaption; }
            set
            {
                this.ButtonModel.ButtonCenterCaption = value;
            }
        }
        public virtual string ButtonLeftCaption
        {
            get { return this.ButtonModel.ButtonLeftCaption; }
            set
            {
                this.ButtonModel.ButtonLeftCaption = value;
            }
        }
        public virtual string ButtonBackCaption
        {
            get { return this.ButtonModel.ButtonBackCaption; }
            set
            {
                this.ButtonModel.ButtonBackCaption = value;
            }
        }
        #endregion
        /// <summary>
        /// Also holds the DateTime that OnMultiClickCheck compares against to drop rapid repeat
        /// button touches.
        /// </summary>
        protected ViewModel.CommonButtonModel ButtonModel { get; set; }

        #endregion
        #region button click event
        /// <summary>
        /// Reached from a touch on the OK button (ButtonClickCore), from the model's handler, and
        /// from Enter or F4 through DoKeyOk.
        /// </summary>
        protected virtual void OnButtonOKClick(object sender, EventArgs e)
        {
        }
        private void ButtonOKClick(object sender, RoutedEventArgs e)
        {
            this.OnButtonOKClick(sender, e);
        }
        protected virtual void OnButtonCenterClick(object sender, EventArgs e)
        {
        }
        private void ButtonCenterClick(object sender, RoutedEventArgs e)
        {
            this.OnButtonCenterClick(sender, e);
        }
        protected virtual void OnButtonLeftClick(object sender, EventArgs e)
        {
        }
        private void ButtonLeftClick(object sender, RoutedEventArgs e)
        {
            this.OnButtonLeftClick(sender, e);
        }
        /// <summary>
        /// The default back action finishes this fragment through FinishFragmentEx, which does not
        /// check BackKeyMode, with no result data.
        /// </summary>
        protected virtual void OnButtonBackClick(object sender, EventArgs e)
        {
            FinishFragmentEx();
        }
        private void ButtonBackClick(object sender, RoutedEventArgs e)
        {
            this.OnButtonBackClick(sender, e);
        }
        #endregion
        #region ListView
        /// <summary>
        /// Called with ItemClickEventArgs built only from the row index, from either the mouse-up
        /// handler or the touch handler.
        /// </summary>
        protected virtual void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
        }
        protected virtual void OnListView_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
        }
        protected virtual void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
        }
        protected virtual void OnListView_ItemStackClick(object sender, EventArgs e)
        {
        }

        #endregion
        #region PopupMenu
        protected virtual void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
        }
        #endregion
        #region CAD
        protected virtual void OnCadControlInitialize(object sender, EventArgs e)
        {
        }
        protected virtual void OnCadControlPaint(object sender, EventArgs e)
        {
        }
        protected virtual void OnCadControlPainted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Both CAD callbacks make this fragment the activity's current one, so overrides should
        /// call the base method to keep that.
        /// </summary>
        protected virtual void OnCadControlEntitySelected(List<ObveDex.Mobile.Cad.CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            this.Activity.CurrentFragment = this;
        }
        protected virtual void OnCadControlEntityClicked(List<ObveDex.Mobile.Cad.CadEntity> entList, System.Windows.Forms.MouseEventArgs me)
        {
            this.Activity.CurrentFragment = this;
        }
        #endregion
        #region Compass
        protected virtual void OnMapPropertyClicked(object sender, EventArgs e)
        {
        }
        #endregion
        #region OptionMenu
        protected virtual void OnPopupMenuMap_ItemClick(object sender, EventArgs e)
        {
        }
        protected virtual void OnOptionsItemSelected(object sender, EventArgs e)
        {
        }
        protected virtual void OnOptionsItemHelpSelected(object sender, EventArgs e)
        {
            // The manual is looked up under the Personal special folder joined with
            // ConstantData.AppPath.
            var pathFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ObveDex.Mobile.Common.ConstantData.AppPath);
            var pathFilename = System.IO.Path.Combine(pathFolder, "SiteMeasure Manual.pdf");
            ProjectSally.Utility.OpenPdf(pathFilename);
        }
        /// <summary>
        /// The Start and End hooks bracket the confirmation dialog, and End runs whether the user
        /// confirms or cancels. FinishModule only queues the activity finish on the dispatcher, so
        /// End can run before the activity has closed.
        /// </summary>
        protected virtual async void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
        {
            this.StartOnOptionsItemAppCloseSelected();

            var applicationName = this.ActivityParents.ApplicationTitle;
            if (await ObveDex.Mobile.Common.MesBox.ShowQuestionAsync(string.Format(AppResources.CommonMenu_ExitAsk, applicationName)))
            {
                FinishModule();
            }
            this.EndOnOptionsItemAppCloseSelected();
        }

        protected virtual void StartOnOptionsItemAppCloseSelected()
        {
        }

        protected virtual void EndOnOptionsItemAppCloseSelected()
        {
        }
        #endregion
        #region CreateView, Initialize, OnResume, InvalidateOptionsMenu
        /// <summary>
        /// Both activity properties become null if the activity is not a BaseActivity. The
        /// Android-style OnCreateView is then called with nulls, so subclasses build their view in
        /// that one override for both this entry and OnCreateView2.
        /// </summary>
        public override void OnCreateView(WpfActivity activity, IParcelable parcelable, int requestCode)
        {
            base.OnCreateView(activity, parcelable, requestCode);
            this.Activity = activity as BaseActivity;
            this.ActivityParents = activity as BaseActivity;
            this.OnCreateView(null, null, null);
        }
        /// <summary>
        /// Same as the overload above, but keeps the current Activity and ActivityParents.
        /// </summary>
        public override void OnCreateView2()
        {
            base.OnCreateView2();
            this.OnCreateView(null, null, null);
        }
        public virtual Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return null;
        }

        protected virtual Android.Views.View InitializeControls(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, BaseView input)
        {
            return null;
        }
        /// <summary>
        /// Each list's ItemsSource is cleared and reassigned so WPF rebuilds the rows even when the
        /// collection instance is unchanged. The ListView wrappers are recreated with index -1,
        /// meaning no row is selected, even when the control is null.
        /// </summary>
        public override void OnResumed()
        {
            base.OnResumed();
            if (this._BaseView != null)
            {
                if (this._contentListTop != null)
                {
                    this._contentListTop.ItemsSource = null;
                    this._contentListTop.ItemsSource = this._BaseView.ViewListTop;
                }
                this.ListViewTop = new ListView(this._contentListTop, -1);

                if (this._contentList != null)
                {
                    this._contentList.ItemsSource = null;
                    this._contentList.ItemsSource = this._BaseView.ViewList;
                }
                this.ListView = new ListView(this._contentList, -1);
            }
        }

        /// <summary>
        /// Focus is set before the menu state changes; any exception is shown as an
        /// unexpected-error message and not rethrown.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                OnFocusControl();

                this.OnHambergerMenuVisible(true);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                this.OnHambergerMenuVisible(false);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// Sets the title, numbers the rows and binds them, then adds one mouse-up handler per
        /// list. Each call adds another handler, so binding the same list twice raises each
        /// callback twice. If ViewList or contentList is null, only the title and _BaseView are
        /// updated.
        /// </summary>
        protected void OnInitializeControls(BaseView input, System.Windows.Controls.ListView contentList, System.Windows.Controls.ListView contentTopList = null)
        {
            this.Title = input.ViewTitle;
            if (input.ViewList != null && contentList != null)
            {
                if (contentList.ItemsSource != null)
                {
                    contentList.ItemsSource = null;
                }

                // IDs are assigned before binding so each row's ID matches its position in
                // ViewList.
                SetItemID(ref input);
                contentList.ItemsSource = input.ViewList;
                this.ListView = new ListView(contentList, -1);

                if (contentTopList != null)
                {
                    if (contentTopList.ItemsSource != null)
                    {
                        contentTopList.ItemsSource = null;
                    }

                    contentTopList.ItemsSource = input.ViewListTop;
                    this.ListViewTop = new ListView(contentTopList, -1);

                    // The top list reacts only to its menu and stack icons; a plain tap on a top
                    // row raises no item click.
                    contentTopList.PreviewMouseLeftButtonUp += new MouseButtonEventHandler((vsender, ve) => {
                        if (contentTopList.SelectedIndex >= 0)
                        {
                            if (IsVisibleEnabled(contentTopList))
                            {
                                var originalSource = ve.OriginalSource as Image;
                                if (originalSource != null && originalSource.Name == "ImageItemMenu")
                                {
                                    this.ListView = new ListView(contentTopList, contentTopList.SelectedIndex);
                                    this.Activity.CurrentFragment = this;
                                    this.Activity.CurrentFragment.PopupMenuBaseControl = originalSource;
                                    this.OnListView_ItemMenuClick(vsender, EventArgs.Empty);
                                }
                                else if (originalSource != null && originalSource.Name == "ImageItemStack")
                                {
                                    this.ListView = new ListView(contentTopList, contentTopList.SelectedIndex);
                                    this.Activity.CurrentFragment = this;
                                    this.Activity.CurrentFragment.PopupMenuBaseControl = originalSource;
                                    this.OnListView_ItemStackClick(vsender, EventArgs.Empty);
                                }
                            }
                        }
                    });
                }

                // A tap on the image named ImageItemMenu opens the row menu, and a tap on
                // ImageItemStack opens the stack. Any other tap counts as an item click only if
                // more than 500 ms have passed since the last one; for example, taps at 0 ms and
                // 300 ms give one click, and a third at 600 ms gives another.
                contentList.PreviewMouseLeftButtonUp += new MouseButtonEventHandler((vsender, ve) => {
                    if (contentList.SelectedIndex >= 0)
                    {
                        if (IsVisibleEnabled(contentList))
                        {
                            var originalSource = ve.OriginalSource as Image;
                            if (originalSource != null && originalSource.Name == "ImageItemMenu")
                            {
                                this.ListView = new ListView(contentList, contentList.SelectedIndex);
                                this.Activity.CurrentFragment = this;
                                this.Activity.CurrentFragment.PopupMenuBaseControl = originalSource;
                                this.OnListView_ItemMenuClick(vsender, EventArgs.Empty);
                            }
                            else if (originalSource != null && originalSource.Name == "ImageItemStack")
                            {
                                this.ListView = new ListView(contentList, contentList.SelectedIndex);
                                this.Activity.CurrentFragment = this;
                                this.Activity.CurrentFragment.PopupMenuBaseControl = originalSource;
                                this.OnListView_ItemStackClick(vsender, EventArgs.Empty);
                            }
                            else if ((DateTime.Now - this._DateTimeListItemClick).TotalMilliseconds > 500)
                            {
                                this._DateTimeListItemClick = DateTime.Now;
                                var args = new Android.Widget.AdapterView.ItemClickEventArgs(contentList.SelectedIndex);
                                this.OnListView_ItemClick(vsender, args);
                            }
                        }
                    }
                    // The selection is cleared after every tap, so a second tap on the same row
                    // selects it again and is not ignored by the SelectedIndex >= 0 test. The top
                    // list's selection is not cleared here.
                    contentList.SelectedIndex = -1;
                });
            }
            // Stored even when nothing was bound, so later rebinding and option menus use this
            // model.
            this._BaseView = input;
        }

        private static bool IsVisibleEnabled(System.Windows.Controls.ListView contentList)
        {
            // A row is clickable only if it is a BaseViewObject that is both visible and enabled;
            // anything else, or no selection, gives false.
            var obj = contentList.SelectedItem as BaseViewObject;
            return (obj != null && obj.Visible && obj.Enabled);
        }

        /// <summary>
        /// Gives rows IDs 0, 1, 2 ... in list order and copies the view's layout type to each.
        /// ViewList must be non-null; OnInitializeControls checks this before calling.
        /// </summary>
        protected void SetItemID(ref BaseView input)
        {
            int id = 0;
            foreach (BaseViewObject vObj in input.ViewList)
            {
                vObj.LayoutType = input.LayoutType;
                vObj.SetID(id);
                id++;
            }
        }

        public void SetTitle(string title)
        {
            // Null or empty titles are ignored, so the current title stays.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }
        }

        public void ReinitializeControls(BaseView input)
        {
            if (input != null)
            {
                // Dispatcher.Invoke returns once the async lambda reaches its first await, so the
                // caller does not wait. Task.Delay(1) pushes ReinitializeControlsMain behind the
                // dispatcher work already in progress. A null input does nothing.
                Dispatcher.Invoke(async () => {
                    await Task.Delay(1);
                    this.ReinitializeControlsMain(input, EventArgs.Empty);
                });
            }
        }

        protected virtual void ReinitializeControlsMain(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns true on every path; reinitialization happens only after OnLoaded has run.
        /// </summary>
        protected internal virtual bool Invalidate()
        {
            if (this.IsOnLoaded)
            {
                this.ReinitializeControls(this._BaseView);
            }
            return true;
        }

        /// <summary>
        /// Asks the parent tab fragment to update this child. Nothing happens when there is no
        /// parent or it is not a BaseTabFragment.
        /// </summary>
        public void UpdateDisplay(bool doCycle = false)
        {
            if (this.ParentFragment != null)
            {
                var target = this.ParentFragment as BaseTabFragment;
                if (target != null)
                {
                    target.Update(this, doCycle);
                }
            }
        }

        public void PauseDisplay()
        {
            if (this.ParentFragment != null)
            {
                var target = this.ParentFragment as BaseTabFragment;
                if (target != null)
                {
                    target.Pause(this);
                }
            }
        }

        #endregion


        #region Compass
        /// <summary>
        /// Builds new items that copy Text, Data and Image and raise OnPopupMenuMap_ItemClick. A
        /// null or empty list returns null, not an empty list.
        /// </summary>
        protected List<SelectItemData> SetPopupMenuMapClick(List<SelectItemData> list)
        {
            List<SelectItemData> menuItems = null;

            if (list != null)
            {
                foreach (SelectItemData input in list)
                {
                    var itemData = new SelectItemData(null);
                    itemData.Text = input.Text;
                    itemData.Data = input.Data;
                    itemData.Image = input.Image;

                    itemData.Click += new EventHandler(this.OnPopupMenuMap_ItemClick);

                    if (menuItems == null)
                    {
                        menuItems = new List<SelectItemData>();
                    }
                    menuItems.Add(itemData);
                }
            }

            return menuItems;
        }
        #endregion
        #region PopupMenu Click
        /// <summary>
        /// Same copy as SetPopupMenuMapClick, but the new items raise OnPopupMenu_ItemClick.
        /// </summary>
        protected List<SelectItemData> SetPopupMenuClick(List<SelectItemData> list)
        {
            List<SelectItemData> menuItems = null;

            if (list != null)
            {
                foreach (SelectItemData input in list)
                {
                    var itemData = new SelectItemData(null);
                    itemData.Text = input.Text;
                    itemData.Data = input.Data;
                    itemData.Image = input.Image;

                    itemData.Click += new EventHandler(this.OnPopupMenu_ItemClick);

                    if (menuItems == null)
                    {
                        menuItems = new List<SelectItemData>();
                    }

                    menuItems.Add(itemData);
                }
            }

            return menuItems;
        }
        #endregion
        #region ListView Stack
        /// <summary>
        /// Returns the position of the first element equal to item by Equals, or -1 when either
        /// argument is null or nothing matches.
        /// </summary>
        protected int GetSelectedIndex(BaseViewObject item, List<BaseViewObject> list)
        {
            int index = -1;
            if (item != null && list != null)
            {
                index = list.FindIndex(input =>
                {
                    return input.Equals(item);
                });
            }
            return index;
        }
        /// <summary>
        /// Anchor for the next popup: the row's menu or stack icon that was tapped, set on the
        /// activity's current fragment.
        /// </summary>
        public object PopupMenuBaseControl { get; set; }
        protected virtual void OnListViewItemStackClick(BaseView instance, object sender)
        {
            try
            {
                // The selected row is stored on the view before its stack entries are requested,
                // because GetStackListPopupMenu builds the menu for that row.
                instance.SelItem = CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewObject;

                var p = new CustomPopupMenu(Activity, sender);
                // Menu entries pass through SetPopupMenuClick, so choosing one raises
                // OnPopupMenu_ItemClick.
                p.Show(SetPopupMenuClick(instance.GetStackListPopupMenu(instance.SelItem)), true);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// The stack is updated with the chosen entry, and only then is the list view refreshed.
        /// </summary>
        protected virtual async void OnPopupMenuItemClick(BaseView instance, object sender)
        {
            try
            {
                var item = sender as SelectItemData;
                await instance.OnSetStackItems(item);
                UpdateListView();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region InvalidateOptionalMenu
        public override void InvalidateOptionsMenu()
        {
            // A null _BaseView still yields the Help and Exit entries.
            this.OptionMenuDatas = this.GetOptionMenuDatas(this._BaseView?.OptionMenuDatas);
            this.InitOverflowMenus(this.OptionMenuDatas);
        }

        protected List<SelectItemData> GetOptionMenuDatas(List<SelectItemData> inputList, bool isHelp = false)
        {
            // The Exit label uses the activity's application title, or a resource string when
            // there is no activity.
            string optionLabel = AppResources.CommonMenu_Application;

            if (this.Activity != null)
            {
                optionLabel = this.Activity.ApplicationTitle;
            }
            return GetOptionMenuDatas(optionLabel, inputList, isHelp);
        }

        /// <summary>
        /// Orders entries as Help, then the caller's entries, then Exit; for example, two caller
        /// entries give four items. When isHelp is true the list is empty, so no overflow menu
        /// items appear.
        /// </summary>
        private static List<SelectItemData> GetOptionMenuDatas(string appCloseString, List<SelectItemData> inputList, bool isHelp = false)
        {
            var targetList = new List<SelectItemData>();

            if (isHelp)
            {
                return targetList;
            }

            var option = new SelectItemData(AppResources.CommonMenu_Help, HelpOptionMenuID);
            targetList.Add(option);

            if (inputList == null)
            {
                inputList = new List<SelectItemData>();
            }
            targetList.AddRange(inputList);

            option = new SelectItemData(string.Format(AppResources.CommonMenu_Exit, appCloseString), AppCloseOptionMenuID);
            targetList.Add(option);

            return targetList;
        }

        /// <summary>
        /// The menu list is created on first use and cleared every time, so each call replaces the
        /// menu. Each command carries its SelectItemData back to OverflowMenusClicked. A null list
        /// leaves the menu empty.
        /// </summary>
        protected void InitOverflowMenus(List<SelectItemData> optionMenuDatas)
        {
            if (this.OverflowMenus == null)
            {
                this.OverflowMenus = new List<PopupMenuItem>();
            }
            this.OverflowMenus.Clear();

            if (optionMenuDatas != null)
            {
                foreach (SelectItemData item in optionMenuDatas)
                {
                    var command = new AsyncCommand(this.OverflowMenusClicked, item);
                    var menu = new PopupMenuItem(item.Text, item.Image, command);
                    this.OverflowMenus.Add(menu);
                }
            }
        }

        /// <summary>
        /// Every non-null Data is cast to int, so a subclass entry whose Data is not a boxed int
        /// throws here. Items without Data are ignored, and the method returns false on every path.
        /// </summary>
        private async Task<bool> OverflowMenusClicked(object input)
        {
            var selectItemData = input as SelectItemData;
            if (selectItemData != null && selectItemData.Data != null)
            {

                switch ((int)selectItemData.Data)
                {
                    case HelpOptionMenuID:
                        this.OnOptionsItemHelpSelected(selectItemData, EventArgs.Empty);
                        break;
                    case AppCloseOptionMenuID:
                        // The Exit path waits about 10 ms on a worker thread before raising the
                        // exit question.
                        await Task.Run(() =>
                        {
                            Thread.Sleep(10);
                        });
                        this.OnOptionsItemAppCloseSelected(selectItemData, EventArgs.Empty);
                        break;
                    default:
                        this.OnOptionsItemSelected(selectItemData, EventArgs.Empty);
                        break;
                }
            }
            return false;
        }
        #endregion

        #region map
        protected virtual void SetMapDirection(MapInfo.Direction input)
        {
        }

        protected virtual void SetMapScale(int resID, string text)
        {
        }

        public virtual void SetMapScale(string text)
        {
        }

        public virtual void SetVisibleMapScale(bool visible)
        {
        }
        #endregion
        #region Application Features
        public void StartFragment(Type fragmentType, Action function = null)
        {
            this.StartFragment(fragmentType, null, function);
        }

        public void StartFragment(Type fragmentType, IParcelable parcelable, Action function = null)
        {
            // The target is created by reflection, so the type needs a public parameterless
            // constructor and must derive from WpfFragment. TargetFragment is set to this so the
            // result can reach this fragment's OnActivityResult, and DisplayID is sent as the
            // request code. The callback runs after the base StartFragment completes.
            this.Dispatcher.Invoke(async () =>
            {
                var target = Activator.CreateInstance(fragmentType) as WpfFragment;
                this.TargetFragment = this;
                target.OnCreateView(this.ActivityParents, parcelable, this.DisplayID);
                await this.StartFragment(target, parcelable);
                function?.Invoke();
            });
        }
        public void StartFragmentEx(Type fragmentType, Action function = null)
        {
            this.StartFragment(fragmentType, function);
        }

        public void StartFragmentEx(Type fragmentType, IParcelable parcelable, Action funcion = null)
        {
            this.StartFragment(fragmentType, parcelable, funcion);
        }

        public void StartFragmentEx(IParcelable parcelable = null, Action funcion = null)
        {
            // Re-runs creation on this same instance and starts it again, rather than making a new
            // fragment.
            this.Dispatcher.Invoke(async () =>
            {
                this.TargetFragment = this;
                this.OnCreateView(this.ActivityParents, parcelable, this.DisplayID);
                await this.StartFragment(this, parcelable);
                funcion?.Invoke();
            });
        }

        public void StartActivity(Intent intent)
        {
            this.Dispatcher.Invoke(async () => {
                // The activity is created by reflection from intent.ActivityType and started with
                // the intent's parcel.
                var target = Activator.CreateInstance(intent.ActivityType) as WpfActivity;
                await this.StartActivity(target, intent.ParcelableData);
            });
        }

        public void StartFragmentProgress(Type fragmentType)
        {
            this.StartFragmentProgress(fragmentType, null, null);
        }

        public void StartFragmentProgress(Type fragmentType, IParcelable parcelable, Action function = null)
        {
            // A new progress dialog replaces Progress on each call; it is dismissed from the
            // StartFragment callback, before the caller's own callback runs.
            this.Progress = new CustomProgressDialog(this.Activity);
            this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
            this.Progress.Show(() =>
            {
                this.StartFragment(fragmentType, parcelable, () => {
                    this.Progress.Dismiss();
                    function?.Invoke();
                });
            });
        }

        public void FinishModule(Action function = null)
        {
            this.Dispatcher.Invoke(async () => {
                // Finishes the whole parent activity, not just this fragment.
                await this.ActivityParents.FinishActivity();
                function?.Invoke();
            });
        }

        public void FinishFragment(Action function = null)
        {
            this.Dispatcher.Invoke(async () =>
            {
                // Outside Back mode nothing happens, and the callback does not run either.
                if (this.BackKeyMode == BackKeyType.Back)
                {
                    await base.FinishFragment(null);
                    function?.Invoke();
                }
            });
        }

        public void FinishFragmentEx(ParcelableData value = null)
        {
            // Finishes regardless of BackKeyMode and returns value as the result data.
            this.Dispatcher.Invoke(async () => {
                await base.FinishFragment(value);
            });
        }

        public bool Finish(ParcelableData value)
        {
            return this.Finish(value, typeof(ParcelableData).ToString());
        }

        /// <summary>
        /// Stores an Ok intent in the shared SelectData, keyed by the type name when a value is
        /// given, then finishes this fragment. The shown callers pass the full type name, which is
        /// never empty, so they get true.
        /// </summary>
        private bool Finish(IParcelable value, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                this.GlobalData.SelectData.Intent = new Intent(Android.App.Result.Ok);
                if (value != null)
                {
                    this.GlobalData.SelectData.Intent.PutExtra(name, value);
                }
                this.FinishFragmentEx(value as ParcelableData);
                return true;
            }
            return false;
        }

        public bool FinishEx(ParcelableData value)
        {
            return this.Finish(value, typeof(ParcelableData).ToString());
        }

        public void BackToFragment(Type fragmentType, Action function = null)
        {
            this.Dispatcher.Invoke(async () => {
                // Returns to an existing fragment of this type on the device stack; the
                // found/not-found result is discarded.
                await Device.BackToFragment(fragmentType);
                function?.Invoke();
            });
        }

        public void BackToFragmentEx(Type fragmentType, Action function = null)
        {
            this.Dispatcher.Invoke(async () => {
                var hit = await Device.BackToFragment(fragmentType);
                if (!hit)
                {
                    //スタック上に存在しない場合は画面遷移する
                    this.StartFragment(fragmentType, null, function);
                }
                function?.Invoke();
            });
        }

        /// <summary>
        /// This overload always requires station setup and passes no parcel.
        /// </summary>
        public async Task<bool> StartFragmentMeaasureEx(Type fragmentTypeTS, Type fragmentTypeGNSS)
        {
            return await StartFragmentMeasureEx(fragmentTypeTS, fragmentTypeGNSS, true, null);
        }

        public async Task<bool> StartFragmentMeaasureEx(Type fragmentTypeTS, Type fragmentTypeGNSS, bool station, bool is3D = true)
        {
            return await StartFragmentMeasureEx(fragmentTypeTS, fragmentTypeGNSS, station, null, is3D);
        }
        /// <summary>
        /// With the Master package installed and the stored connection style set to GNSS, the GNSS
        /// screen opens only if the receiver check passes; otherwise nothing opens. Any other
        /// style, or no Master package, takes the total-station path. The method returns true on
        /// every path.
        /// </summary>
        public async Task<bool> StartFragmentMeasureEx(Type fragmentTypeTS, Type fragmentTypeGNSS, bool station, ParcelableData parcelableData, bool is3D = true)
        {
            if (AppPackageTool.CheckPackage(AppPackage.Master))
            {
                var connectStyle = new ConnectInstrumnetStylePrmIO();
                connectStyle.Read();
                if (connectStyle.ConnectInstrumnetStyle == ConnectInstrumnetStyle.GNSS)
                {
                    if (await this.GlobalData.CheckConnectedGNSS())
                    {
                        this.StartFragmenGNSSEx(fragmentTypeGNSS, parcelableData);
                    }
                }
                else
                {
                    await this.StartFragmenTSEx(fragmentTypeTS, station, parcelableData, is3D);
                }
            }
            else
            {
                await this.StartFragmenTSEx(fragmentTypeTS, station, parcelableData, is3D);
            }

            return true;
        }

        /// <summary>
        /// For the VRS rover correction source with a missing user ID or password, the rover
        /// settings screen opens instead, with the intended GNSS screen's full type name in
        /// parcel.String. If the VRS settings are null, nothing opens. Other correction sources
        /// open the GNSS screen directly.
        /// </summary>
        private void StartFragmenGNSSEx(Type fragmentTypeGNSS, ParcelableData parcelableData)
        {
            var prm = new Communications.CorrectionDataSourceRtkRoverPrmIO();
            prm.Read();

            if (prm.CorrectionDataSourceType == Communications.GNSSSurveySettings.Type.VrsRover)
            {
                var settings = Communications.GNSSSurveySettings.GetCurrentSettingsVRSRover();

                if (settings != null)
                {
                    if (string.IsNullOrEmpty(settings.VrsRover.Password) || string.IsNullOrEmpty(settings.VrsRover.UserID))
                    {
                        if (parcelableData == null)
                        {
                            parcelableData = new ParcelableData();
                        }
                        parcelableData.String = fragmentTypeGNSS.FullName;
                        this.StartFragmentEx(typeof(HardwareControlGNSSRoverPrmFragment), parcelableData);
                    }
                    else
                    {
                        this.StartFragmentEx(fragmentTypeGNSS, parcelableData);
                    }
                }
            }
            else
            {
                this.StartFragmentEx(fragmentTypeGNSS, parcelableData);
            }
        }

        /// <summary>
        /// With station true, the station setup check must pass before the measure screen opens
        /// behind a progress dialog; otherwise the station setup activity is started instead.
        /// Returns true on every path.
        /// </summary>
        private async Task<bool> StartFragmenTSEx(Type fragmentTypeTS, bool station, ParcelableData parcelableData, bool is3D = true)
        {
            if(station)
            {
                if(await StationTools.CheckStationSetup(GlobalData.DataCenter, is3D))
                {
                    this.StartFragmentProgress(fragmentTypeTS, parcelableData);
                }
                else
                {
                    ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                }
            }
            else
            {
                this.StartFragmentProgress(fragmentTypeTS, parcelableData);
            }

            return true;
        }
        /// <summary>
        /// GlobalDataに座標情報を保存
        /// </summary>
        protected bool SetSurveyCoordinateToGlobalData(SurveyCoordinate coord)
        {
            // Replaces the whole shared list with this one coordinate. Returns false and leaves
            // the list alone if either the list or coord is null.
            if (this.GlobalData.SelectData.SurveyCoordinates != null && coord != null)
            {
                this.GlobalData.SelectData.SurveyCoordinates.Clear();
                this.GlobalData.SelectData.SurveyCoordinates.Add(coord);
                return true;
            }
            return false;
        }
        /// <summary>
        /// GlobalDataにRTK基準局情報を保存
        /// </summary>
        protected bool SetRTKBaseCoordinateToGlobalData(SurveyCoordinate coord, CoordInputType inputType)
        {
            // coord must be non-null. The base coordinate takes its coordinate system number and
            // geoid file from the current job and replaces any earlier RTK base in SelectData.
            var no = this.GlobalData.DataCenter.JobInfo.CoordinateSystemNo;
            var geoidFilePath = this.GlobalData.DataCenter.JobInfo.GeoidFilePath;
            var rtkBaseCoord = new Communications.RTKBaseCoordinate(coord.CoordID, coord.DataSource, coord.Coordinate.N, coord.Coordinate.E, coord.Coordinate.Z, inputType, coord.PointName, geoidFilePath, no);
            this.GlobalData.SelectData.RTKBaseCoordinate = rtkBaseCoord;
            return true;
        }

        public ParcelableData GetParcelableExtra()
        {
            // Returns null when the attribute is missing or is not a ParcelableData.
            return this.Attribute as ParcelableData;
        }

        public ParcelableData GetParcelableExtraEx()
        {
            return this.Attribute as ParcelableData;
        }

        public override void OnCreate()
        {
            try
            {
                var globalData = this.GlobalData;
                // The counter is taken only while DisplayID is 0, so a repeated OnCreate keeps the
                // same ID. For example, with the counter at 5 this fragment gets 5 and the counter
                // becomes 6.
                if (globalData != null && this.DisplayID == 0)
                {
                    this.DisplayID = globalData.DisplayID;
                    globalData.DisplayID++;
                }
                base.OnCreate();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #region specific request results flag TargetRequestCode

        /// <summary>
        /// Immutable bundle of request code, result and intent, passed to
        /// OnActivityResult(ResultData).
        /// </summary>
        public class ResultData
        {
            public ResultData(int requestCode, Android.App.Result resultCode, Android.Content.Intent intent)
            {
                this.RequestCode = requestCode;
                this.Result = resultCode;
                this.Intent = intent;
            }
            public int RequestCode { get; private set; }
            public Android.App.Result Result { get; private set; }
            public Android.Content.Intent Intent { get; private set; }
        }

        public override void OnActivityResult()
        {
            // Reads the shared intent left by Finish, and forwards it only for an Ok result to the
            // fragment that started the screen. TargetFragment is cleared either way, so one start
            // delivers at most one result. The shared Intent itself is not cleared here.
            if (GlobalData.SelectData.Intent != null && this.TargetFragment != null)
            {
                var result = GlobalData.SelectData.Intent.Result;
                if (result == Android.App.Result.Ok)
                {
                    var data = new ResultData(this.TargetRequestCode, result, GlobalData.SelectData.Intent);
                    var fragment = this.TargetFragment as BaseDependOnOSCoreFragment;
                    if (fragment != null)
                    {
                        fragment.OnActivityResult(data);
                    }
                }
                this.TargetFragment = null;
            }
        }

        public virtual void OnActivityResult(ResultData data)
        {
        }

        /// <summary>
        /// Returns the parcel only when the request code equals this fragment's DisplayID, the
        /// result is Ok and an intent exists; otherwise it returns null.
        /// </summary>
        public ParcelableData GetResultExtra(ResultData data)
        {
            if (this.DisplayID == data.RequestCode)
            {
                if (data.Result == Android.App.Result.Ok)
                {
                    if (data.Intent != null)
                    {
                        return data.Intent.ParcelableData as ParcelableData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetResultExtra, this skips the request-code and result checks and needs only
        /// non-null data and intent.
        /// </summary>
        public ParcelableData GetResultExtraEx(ResultData data)
        {
            if (data != null)
            {
                if (data.Intent != null)
                {
                    return data.Intent.ParcelableData as ParcelableData;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the row the result refers to. A coordinate row takes the shared SurveyCoordinate.
        /// A raw-data row takes the total-station raw data when it is non-empty, otherwise the GNSS
        /// raw data. Returns false when nothing was applied.
        /// </summary>
        public bool SetData(ResultData data, List<BaseViewObject> list)
        {
            var param = this.GetResultExtraEx(data);
            if (param != null)
            {
                var obj = CoordSelectModuleFragment.Find(param, list);
                if (obj != null)
                {
                    if (obj.ViewControlType == ViewControlType.CoordinateData)
                    {
                        var coord = obj as ObveDex.Mobile.Common.ViewSurveyCoordinate;
                        if (coord != null)
                        {
                            coord.SetData(GlobalData.SelectData.SurveyCoordinate);
                            return true;
                        }
                    }
                    else if (obj.ViewControlType == ViewControlType.RawData)
                    {
                        var rawdata = obj as ObveDex.Mobile.Common.ViewRawData;
                        if (rawdata != null)
                        {
                            var tsRawData = GlobalData.SelectData.TSRawData;
                            if (tsRawData != null && !tsRawData.IsEmpty)
                            {
                                rawdata.Item = new TSRawData(tsRawData);
                                return true;
                            }

                            var gnssRawData = GlobalData.SelectData.GNSSRawData;
                            if (gnssRawData != null && !gnssRawData.IsEmpty)
                            {
                                rawdata.Item = new GNSSRawData(gnssRawData);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
        #endregion

        #region keycode

        /// <summary>
        /// Members take the values 0 to 3 in the order listed; JoysticStart maps each to a compass
        /// direction.
        /// </summary>
        public enum Keycode
        {
            DpadRight,
            DpadLeft,
            DpadDown,
            DpadUp,
        }
        #endregion
        #region Key Iventer
        protected virtual void OnKeyBordClick(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape or F1 act as back, F2 as left, F3 as center, and Return or F4 as enter.
                // The Apps key or F12 call the parent activity's menu handler only while the
                // instrument is connected. Arrow keys are marked handled so WPF does not also move
                // focus or scroll.
                switch (e.Key)
                {
                    case Key.Escape:
                    case Key.F1:
                        this.OnDoKeyEscape(sender, e);
                        break;
                    //F2
                    case Key.F2:
                        this.DoKeyLeft();
                        break;
                    //F3
                    case Key.F3:
                        this.DoKeyCenter();
                        break;
                    case Key.Return:
                    case Key.F4:
                        this.OnDoKeyEnter(sender, e);
                        break;
                    case Key.Tab:
                        this.OnDoKeyTab(sender, e);
                        break;
                    case Key.Apps:
                    case Key.F12:
                        if (this.ActivityParents.GlobalData.TSControl?.ConnectionState == Communications.TSControl.TConnectionState.Connected)
                        {
                            this.ActivityParents.OnBrimetoMenuClick(sender, e);
                        }
                        break;
                    case Key.Down:
                        OnKeyDownDpad(Keycode.DpadDown);
                        e.Handled = true;
                        break;
                    case Key.Up:
                        OnKeyDownDpad(Keycode.DpadUp);
                        e.Handled = true;
                        break;
                    case Key.Left:
                        OnKeyDownDpad(Keycode.DpadLeft);
                        e.Handled = true;
                        break;
                    case Key.Right:
                        OnKeyDownDpad(Keycode.DpadRight);
                        e.Handled = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnKeyBordUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only arrow releases are forwarded, and they are not marked handled.
                switch (e.Key)
                {
                    case Key.Down:
                        OnKeyUpDpad(Keycode.DpadDown);
                        break;
                    case Key.Up:
                        OnKeyUpDpad(Keycode.DpadUp);
                        break;
                    case Key.Left:
                        OnKeyUpDpad(Keycode.DpadLeft);
                        break;
                    case Key.Right:
                        OnKeyUpDpad(Keycode.DpadRight);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        protected virtual async void OnDoKeyEnter(object sender, KeyEventArgs e)
        {
            // Enter is first offered to the top list, then to the main list; OK is pressed only
            // when the key did not come from an editor in either list.
            if (!await this.DoKeyEnterCore(this._contentListTop, e))
            {
                if (!await this.DoKeyEnterCore(this._contentList, e))
                {
                    this.DoKeyOk();
                }
            }
        }
        protected virtual async void OnDoKeyTab(object sender, KeyEventArgs e)
        {
            // Tab moves within the top list if the key came from there, otherwise within the main
            // list.
            if (!await this.DoKeyTabCore(this._contentListTop, e))
            {
                await this.DoKeyTabCore(this._contentList, e);
            }
        }
        protected virtual void OnDoKeyEscape(object sender, KeyEventArgs e)
        {
            // Back fires only when the key did not come from a text box or combo box in either
            // list, so Escape inside an editor does not close the screen.
            var indexTop = FindIndex(this._contentListTop, e);
            var index = FindIndex(this._contentList, e);
            if (indexTop == -1 && index == -1)
            {
                this.DoKeyEscape();
            }
        }
        private async void OnLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                // Polls every 10 ms on a worker thread until the fragment reports active. Each
                // check is marshalled to the UI thread because IsActive belongs to it; OnLoaded
                // then runs on the UI thread.
                await Task.Run(() =>
                {
                    do
                    {
                        Thread.Sleep(10);
                    } while (!Dispatcher.Invoke(() => { return IsActive; }));
                });
                Dispatcher.Invoke(() =>
                {
                    this.OnLoaded();
                });
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        protected virtual void OnLoaded()
        {
            // Marked first so Invalidate can act even if the setup below fails.
            this.IsOnLoaded = true;
            try
            {

                this._contentListButton?.Focus();

                DoWorkButtonTouch(this._contentList, this._contentListButton);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
            if (this.ButtonModel != null)
            {
                // Stamping the time makes buttons ignore touches for 500 ms after load.
                this.ButtonModel.DateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Attaches a touch handler to each FlatButton in the root grid of the button list's first
        /// row. The button list must already hold the ButtonModel row, since Items[0] throws on an
        /// empty list. In the main list, only sensor rows using the NormalSelect or
        /// NormalSelectStack layout get a handler on their Border.
        /// </summary>
        private void DoWorkButtonTouch(System.Windows.Controls.ListView contentList, System.Windows.Controls.ListView contentListButton)
        {
            if (contentListButton == null)
            {
                return;
            }

            var uie = this.GetFindFlatButtons(contentListButton, contentListButton.Items[0]);
            if (uie != null && this._IsAddPreviewTouchDown == false)
            {
                this._IsAddPreviewTouchDown = true;
                foreach (var uobj in uie)
                {
                    var button = uobj as SiteMeasure.FlatButton;
                    if (button != null)
                    {
                        button.PreviewTouchDown += new EventHandler<TouchEventArgs>((vsender, ve) =>
                        {
                            this.ButtonClickCore(contentListButton, button);
                        });
                    }
                }
            }

            if (contentList == null)
            {
                return;
            }

            foreach (var v in contentList.Items)
            {
                var target = this.GetMenuUIElement(contentList, v);
                if (target != null)
                {
                    target.PreviewTouchDown += new EventHandler<TouchEventArgs>((vsender, ve) =>
                    {
                        // The row index is found again on each touch because the handler is shared
                        // by row element. Stamping the click time makes the mouse-up that follows
                        // a touch fall inside the 500 ms gap, so one tap gives one item click.
                        var index = FindMenuIndex(contentList, vsender);
                        this._DateTimeListItemClick = DateTime.Now;
                        var originalSource = ve.OriginalSource as Image;
                        if (originalSource != null && originalSource.Name == "ImageItemMenu")
                        {
                            this.ListView = new ListView(contentList, index);
                            this.Activity.CurrentFragment = this;
                            this.Activity.CurrentFragment.PopupMenuBaseControl = originalSource;
                            this.OnListView_ItemMenuClick(vsender, EventArgs.Empty);
                        }
                        else
                        {
                            var args = new Android.Widget.AdapterView.ItemClickEventArgs(index);
                            this.OnListView_ItemClick(contentList, args);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Linear search over the rows; returns -1 when no row's element is the sender.
        /// </summary>
        private int FindMenuIndex(System.Windows.Controls.ListView contentList, object sender)
        {
            int i = 0;
            foreach (var v in contentList.Items)
            {
                if (this.GetMenuUIElement(contentList, v) == sender)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the row's root as a Border only for sensor rows in the NormalSelect or
        /// NormalSelectStack layout, and null for every other row or a row without a container.
        /// </summary>
        private UIElement GetMenuUIElement(System.Windows.Controls.ListView contentList, object findItem)
        {
            var dependencyObject = this.FindDependencyObject(contentList, findItem);
            if (dependencyObject != null)
            {
                var detail = findItem as ViewDetail;
                if (detail != null)
                {
                    var type = detail.LayoutType;
                    if ((type == LayoutType.NormalSelectStack || type == LayoutType.NormalSelect)
                        && detail.ViewControlType == ViewControlType.Sensor)
                    {
                        return dependencyObject as Border;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Drops touches within 500 ms of the last one and any touch after OnStop. It then picks
        /// the handler from the button's CommandParameter: OK, Center, Left or Back. OK and Back
        /// move focus to the button list first, so focus leaves any field being edited before the
        /// handler runs.
        /// </summary>
        private void ButtonClickCore(System.Windows.Controls.ListView contentListButton, UIElement button)
        {
            var flat = button as SiteMeasure.FlatButton;
            if (flat != null && this.OnMultiClickCheck())
            {
                if (this._onStoped)
                {
                    return;
                }
                this.ButtonModel.DateTime = DateTime.Now;
                var tag = flat.CommandParameter as string;

                if (tag == "OK")
                {
                    contentListButton?.Focus();
                    this.OnButtonOKClick(this, EventArgs.Empty);
                }
                else if (tag == "Center")
                {
                    this.OnButtonCenterClick(this, EventArgs.Empty);
                }
                else if (tag == "Left")
                {
                    this.OnButtonLeftClick(this, EventArgs.Empty);
                }
                else if (tag == "Back")
                {
                    contentListButton?.Focus();

                    this.OnButtonBackClick(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// For example, with the last press at 0 ms, a touch at 400 ms is dropped and one at 600 ms
        /// passes. ButtonModel must already exist.
        /// </summary>
        protected virtual bool OnMultiClickCheck()
        {
            var doClick = (DateTime.Now - this.ButtonModel.DateTime).TotalMilliseconds > 500;
            return doClick;
        }

        public override void OnStart()
        {
            try
            {
                this._onStoped = false;
                base.OnStart();
                // Registering OnMessageDone returns focus to the button list whenever a message
                // box closes.
                MesBox.SetOnMessageDone(this.OnMessageDone);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnMessageDone()
        {
            try
            {
                this._contentListButton?.Focus();
                
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnHideOptionMenu()
        {
            try
            {
                base.OnHideOptionMenu();
                this._contentListButton?.Focus();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
        /// <summary>
        /// The flag is set after base.OnStop, so touches are ignored from then until OnStart.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            this._onStoped = true;
        }
        #region InitialzeControls
        /// <summary>
        /// Must run before OnInitializeControls and before the screen loads, because the key, focus
        /// and touch logic read these three fields and ButtonModel.
        /// </summary>
        protected void InitialzeControls(System.Windows.Controls.ListView contentListTop, System.Windows.Controls.ListView contetList, System.Windows.Controls.ListView contentListButton)
        {
            this._contentListTop = contentListTop;
            this._contentList = contetList;
            this._contentListButton = contentListButton;
            OnInitializeButtonControls(contentListButton);
        }

        protected virtual void OnInitializeButtonControls(System.Windows.Controls.ListView contentListButton)
        {
            // The four button events go straight to the virtual click hooks. The model is then
            // bound as a single-row ItemsSource, and its row template draws the buttons that
            // DoWorkButtonTouch finds.
            this.ButtonModel = new ViewModel.CommonButtonModel(new EventHandler(this.OnButtonOKClick),
                new EventHandler(this.OnButtonCenterClick),
                new EventHandler(this.OnButtonLeftClick),
                new EventHandler(this.OnButtonBackClick));

            var bList = new List<ViewModel.CommonButtonModel>();
            bList.Add(this.ButtonModel);
            if (contentListButton != null)
            {
                contentListButton.ItemsSource = bList;
            }
        }

        async protected Task<bool> MoveFocus(DependencyObject dependencyObject)
        {
            // Tries the row's text box, then its combo box. After focusing, it waits 100 ms and
            // reports whether focus actually stayed; it returns false when the row has neither.
            System.Windows.Controls.Control customTextBox = this.FindCustomTextBox(dependencyObject);
            if (customTextBox != null)
            {
                customTextBox.Focus();
                await Task.Delay(100);
                return customTextBox.IsFocused;
            }

            customTextBox = this.FindComboBox(dependencyObject);
            if (customTextBox != null)
            {
                customTextBox.Focus();
                await Task.Delay(100);
                return customTextBox.IsFocused;
            }

            return false;
        }

        /// <summary>
        /// Maps the key event's source editor to its row index through the editor's DataContext.
        /// Returns -1 if the source is neither a CustomTextBox nor a ComboBox, or its row is not in
        /// this list.
        /// </summary>
        protected static int FindIndex(System.Windows.Controls.ListView listView, KeyboardEventArgs e)
        {
            var index = -1;
            var customTextBox = e.OriginalSource as CustomTextBox;
            if (customTextBox != null)
            {
                index = FindIndexCore(listView, customTextBox.DataContext);
                if (index != -1)
                {
                    return index;
                }
            }

            var comboBox = e.OriginalSource as ComboBox;
            if (comboBox != null)
            {
                index = FindIndexCore(listView, comboBox.DataContext);
                if (index != -1)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Compares rows by reference, so a row equal by value but not the same instance is not
        /// found.
        /// </summary>
        private static int FindIndexCore(System.Windows.Controls.ListView listView, object dataContext)
        {
            var obj = dataContext as BaseViewObject;
            if (obj != null && listView != null)
            {
                for (var i = 0; i < listView.Items.Count; i++)
                {
                    if (listView.Items[i] == obj)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        protected DependencyObject FindNextDependencyObject(System.Windows.Controls.ListView listView, int index, bool isNext)
        {
            // An out-of-range index returns null instead of throwing.
            if (0 <= index && index < listView.Items.Count)
            {
                var obj = GetNextPrevItem(listView, index, isNext);
                if (obj != null)
                {
                    return this.FindDependencyObject(listView, obj);
                }
            }
            return null;
        }

        /// <summary>
        /// Scans without wrapping. For example, with rows [title, disabled text, text] and index 0
        /// forward, row 2 is returned; from the last row forward the result is null.
        /// </summary>
        private static BaseViewObject GetNextPrevItem(System.Windows.Controls.ListView listView, int index, bool isNext)
        {
            if (isNext)
            {
                for (var i = index + 1; i < listView.Items.Count; i++)
                {
                    var obj = GetNextPrevItemCore(listView, i);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            else
            {
                for (var i = index - 1; i >= 0; i--)
                {
                    var obj = GetNextPrevItemCore(listView, i);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            return null;
        }

        private static BaseViewObject GetNextPrevItemCore(System.Windows.Controls.ListView listView, int i)
        {
            var obj = listView.Items[i];
            // Detail, title and bool rows are never focus targets; other rows must be visible,
            // enabled and not read-only.
            if (obj is ViewDetail) { return null; }
            if (obj is ViewTitle) { return null; }
            if (obj is ViewBool) { return null; }

            var target = obj as BaseViewObject;
            if (target != null && target.Visible && target.Enabled && !target.ReadOnly)
            {
                return target;
            }
            return null;
        }

        /// <summary>
        /// Depth-first search returning the first descendant of the requested type in visual-tree
        /// order.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                var childOfChild = this.FindVisualChild<childItem>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }
        protected DependencyObject FindTopDependencyObject(System.Windows.Controls.ListView listView)
        {
            for (var i = 0; i < listView.Items.Count; i++)
            {
                var obj = GetNextPrevItemCore(listView, i);
                if (obj != null)
                {
                    return this.FindDependencyObject(listView, obj);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null when the row has no generated container yet. Otherwise it returns the root
        /// element of the row template inside the container's ContentPresenter.
        /// </summary>
        protected DependencyObject FindDependencyObject(System.Windows.Controls.ListView listView, object findItem)
        {
            var container = listView.ItemContainerGenerator.ContainerFromItem(findItem);
            if (container != null)
            {
                return VisualTreeHelper.GetChild(this.FindVisualChild<ContentPresenter>(container), 0);
            }
            return null;
        }
        /// <summary>
        /// Expects the template root to be a Grid whose second child is a Grid holding the editor
        /// first; a root with fewer than two children throws.
        /// </summary>
        protected Control FindCustomTextBox(DependencyObject dependencyObject)
        {
            var grid1 = dependencyObject as Grid;

            if (grid1 != null)
            {
                var grid2 = grid1.Children[1] as Grid;
                if (grid2 != null)
                {
                    return grid2.Children[0] as CustomTextBox;
                }
            }

            return null;
        }
        protected Control FindComboBox(DependencyObject dependencyObject)
        {
            var grid1 = dependencyObject as Grid;

            if (grid1 != null)
            {
                var grid2 = grid1.Children[1] as Grid;
                if (grid2 != null)
                {
                    return grid2.Children[0] as ComboBox;
                }
            }

            return null;
        }

        protected Control FindListView(DependencyObject dependencyObject)
        {
            var grid1 = dependencyObject as Grid;

            if (grid1 != null)
            {
                var grid2 = grid1.Children[1] as Grid;
                if (grid2 != null)
                {
                    return grid2.Children[0] as ComboBox;
                }
            }

            return null;
        }
        protected Control FindToggleSwitch(DependencyObject dependencyObject)
        {
            var grid1 = dependencyObject as Grid;
            if (grid1 != null)
            {
                // Expects the root Grid's second child to be a ToggleSwitch whose content Grid
                // holds the Button at position 1.
                var grid2 = (grid1.Children[1] as ToggleSwitch).Content as Grid;

                if (grid2 != null)
                {
                    return grid2.Children[1] as Button;
                }
            }

            return null;
        }
        #region Flatbutton
        /// <summary>
        /// Returns every child of the root grid; the caller picks out the FlatButtons.
        /// </summary>
        protected UIElementCollection FindFlatButtons(DependencyObject dependencyObject)
        {
            var grid1 = dependencyObject as Grid;
            if (grid1 != null)
            {
                return grid1.Children;
            }

            return null;
        }

        protected UIElementCollection GetFindFlatButtons(System.Windows.Controls.ListView contentList, object findItem)
        {
            var dependencyObject = FindDependencyObject(contentList, findItem);
            if (dependencyObject != null)
            {
                return FindFlatButtons(dependencyObject);
            }
            return null;
        }
        #endregion
        protected static bool IsClickOK(System.Windows.Controls.ListView listView, int index)
        {
            // index must be in range; a row that is not a BaseViewObject gives false.
            var viewOBj = listView.Items[index] as BaseViewObject;
            if (viewOBj != null)
            {
                return viewOBj.IsClickOK;
            }
            return false;
        }
        /// <summary>
        /// Each DoKey method fires its button handler only when that button is both visible and
        /// enabled, and returns whether it fired.
        /// </summary>
        protected bool DoKeyOk()
        {
            if (this.VisibleButtonOK && this.EnabledButtonOK)
            {
                this.OnButtonOKClick(this, EventArgs.Empty);
                return true;
            }
            return false;
        }
        protected bool DoKeyEscape()
        {
            if (this.VisibleButtonBack && this.EnabledButtonBack)
            {
                this.OnButtonBackClick(this, EventArgs.Empty);
                return true;
            }
            return false;
        }
        protected bool DoKeyCenter()
        {
            if (this.VisibleButtonCenter && this.EnabledButtonCenter)
            {
                this.OnButtonCenterClick(this, EventArgs.Empty);
                return true;
            }
            return false;
        }
        protected bool DoKeyLeft()
        {
            if (this.VisibleButtonLeft && this.EnabledButtonLeft)
            {
                this.OnButtonLeftClick(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        protected virtual void OnKeyDownDpad(Keycode keycode)
        {
        }

        protected virtual void OnKeyUpDpad(Keycode keyCode)
        {
        }

        protected void JoysticStart(Keycode keycode)
        {
            // Down, Up, Left and Right map to South, North, West and East; a null joystick tool
            // makes this a no-op.
            switch (keycode)
            {
                case Keycode.DpadDown:
                    this._hardButtonJoyStickTools?.StartJoystick(DirectionPreset.South);
                    break;
                case Keycode.DpadUp:
                    this._hardButtonJoyStickTools?.StartJoystick(DirectionPreset.North);
                    break;
                case Keycode.DpadLeft:
                    this._hardButtonJoyStickTools?.StartJoystick(DirectionPreset.West);
                    break;
                case Keycode.DpadRight:
                    this._hardButtonJoyStickTools?.StartJoystick(DirectionPreset.East);
                    break;
            }
        }
        protected void JoysticStop()
        {
            this._hardButtonJoyStickTools?.StopJoystick();
        }

        /// <summary>
        /// Returns false when the key did not come from an editor in this list, letting the caller
        /// try another list. Otherwise focus moves to the next editable row, and OK is pressed too
        /// if the current row has IsClickOK set. From the last editable row, a one-item list reruns
        /// OnLoaded and presses OK. A longer list moves focus back to its first editable row and
        /// presses OK only if that focus held.
        /// </summary>
        protected async Task<bool> DoKeyEnterCore(System.Windows.Controls.ListView listView, KeyEventArgs e)
        {
            var index = FindIndex(listView, e);

            if (index >= 0)
            {
                var target = this.FindNextDependencyObject(listView, index, true);
                if (target != null)
                {
                    var isClickOK = false;
                    if (IsClickOK(listView, index))
                    {
                        isClickOK = true;
                    }

                    if (await this.MoveFocus(target))
                    {
                        // Handled multiple skipout
                        e.Handled = true;
                    }

                    if (isClickOK)
                    {
                        this.DoKeyOk();
                    }
                }
                else
                {
                    if (listView.Items.Count == 1)
                    {
                        this.OnLoaded();
                        this.DoKeyOk();
                    }
                    else
                    {
                        this._contentListButton?.Focus();

                        target = this.FindTopDependencyObject(listView);
                        if (target != null)
                        {
                            if (await this.MoveFocus(target))
                            {
                                // Handled multiple skipout
                                e.Handled = true;

                                this.DoKeyOk();
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }
        protected async Task<bool> DoKeyTabCore(System.Windows.Controls.ListView listView, KeyEventArgs e)
        {
            var index = FindIndex(listView, e);

            if (index >= 0)
            {
                var nextOrPrev = true;

                // Shift goes to the previous row. Any other combination, such as Ctrl, keeps the
                // forward direction set above.
                switch (e.KeyboardDevice.Modifiers)
                {
                    case ModifierKeys.None:
                        nextOrPrev = true;
                        break;
                    case ModifierKeys.Shift:
                        nextOrPrev = false;
                        break;
                }

                var target = this.FindNextDependencyObject(listView, index, nextOrPrev);
                if (target != null)
                {
                    // True only when focus actually moved; otherwise the caller tries the next
                    // list.
                    if (await this.MoveFocus(target))
                    {
                        // Handled multiple skipout
                        e.Handled = true;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Inside a parent fragment the main list is made unfocusable. Focus goes to the button
        /// list only when OK is visible and enabled.
        /// </summary>
        public virtual void OnFocusControl()
        {
            if (this.ParentFragment != null)
            {
                SetListViewUnfocusable();
            }

            if (this.VisibleButtonOK && this.EnabledButtonOK)
            {
                this._contentListButton?.Focus();
            }
        }

        /// <summary>
        /// Makes the main list focusable and selects the row only if the index is in range; it does
        /// not move keyboard focus.
        /// </summary>
        protected void SetListViewRequestFocus(int item = 0)
        {
            var list = this._contentList;
            if (list != null)
            {
                list.Focusable = true;
                if (0 <= item && item < list.Items.Count)
                {
                    list.SelectedIndex = item;
                }
            }
        }
        protected void SetListViewUnfocusable()
        {
            var list = this._contentList;
            if (list != null)
            {
                list.Focusable = false;
            }
        }


        protected virtual void OnHambergerMenuVisible(bool visible)
        {
            try
            {
                this.SetHambergerMenuVisible(false, null, null);
            }
            catch(Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        public void SetHambergerMenuVisible(bool value, EventHandler titleClick, EventHandler hambergerMenuClick)
        {
            if (value)
            {
                Device.OnTitleClick -= titleClick;
                Device.OnHambergerMenuClick += hambergerMenuClick;
            }
            else
            {
                Device.OnTitleClick -= titleClick;
                Device.OnHambergerMenuClick -= hambergerMenuClick;
            }
            // Menu visibility and action-bar coloring are always switched together.
            Device.IsVisibleHambergerMenu = value;
            Device.IsSetActionBarColor = value;
        }
        public object Context { get; set; }
        public virtual void OnDestroyOptionsMenu()
        {
        }

        public object PopView { get; set; }

        protected void UpdateListView()
        {
        }
    }
}
