/*
 * Shared base for measurement fragments. On start, it passes the current view's measurement page
 * list to an overridable pager hook and then runs the base start logic. On pause, it asks the
 * pager to save its current item. Subclasses must supply the connection check and may override the
 * button, setting and caption hooks, which do nothing here. Exceptions raised during start and
 * pause are shown through the message box instead of being thrown on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public abstract class BaseMeasureFragment : BaseCoreFragment
    {
        #region Constant
        /// <summary>
        /// These IDs sit outside the 1 to 16 range used by Resource.Id below.
        /// </summary>
        protected const int ManualMeasureID = 128;
        protected const int MeasureSettingID = 129;
        #endregion

        #region Property
        public ViewPager ViewPager { get; set; }
        #endregion

        #region IF
        protected abstract Task<bool> OnCheckConnect();
        #endregion

        #region Protected
        /// <summary>
        /// The measure button's enabled state is stored on the button model's center button.
        /// </summary>
        protected virtual bool EnabledButtonMsr
        {
            get { return ButtonModel.EnabledButtonCenter; }
            set { ButtonModel.EnabledButtonCenter = value; }
        }
        protected virtual bool ReinitializeTopView(BaseMeasureView instance)
        {
            return false;
        }
        protected virtual bool ReinitializeViewPager(List<BaseMeasurePage> input)
        {
            return false;
        }
        #endregion

        #region Life Cycle
        public override void OnStart()
        {
            try
            {
                // If the created view is not a BaseMeasureView, neither the pager hook nor
                // base.OnStart runs, so the base start logic is skipped.
                var instance = this.Instance as BaseMeasureView;
                if (instance != null)
                {
                    // This runs before base.OnStart, and the flag it returns is discarded.
                    this.ReinitializeViewPager(instance.MeasurePageList);

                    base.OnStart();
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                // With no pager assigned, pause still completes after base.OnPause.
                this.ViewPager?.SaveCurrentItem();
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        #endregion

        #region EventArgs
        protected virtual void OnButtonOKClicked(object sender, EventArgs e)
        {
        }
        protected virtual void OnButtonMsrClick(object sender, EventArgs e)
        {
        }
        protected virtual void OnMeasureSettingClick(ParcelableData parcelableData)
        {
        }
        protected virtual void OnStartMeasureSetItem()
        {
        }
        protected virtual void SetViewEnabled(int id, bool enabled)
        {
        }
        protected virtual void SetButtonCaption(int id, string input)
        {
        }
        protected override void OnListView_ItemStackClick(object sender, EventArgs e)
        {
            OnListViewItemStackClick(this.Instance, sender);
        }
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            OnPopupMenuItemClick(this.Instance, sender);
        }
        #endregion

        #region Sub ClassName
        /// <summary>
        /// In this class and its subclasses, the name Resource resolves to this nested class, not
        /// to a namespace-level Resource type, so the fixed numbers below are used.
        /// </summary>
        protected static class Resource
        {
            public static class Id      // 需與 Layout 一致
            {
                public static int buttonOK { get { return 10; } }
                public static int buttonMsr { get { return 1; } }
                public static int measureSetting { get { return 11; } }
                public static int textHT { get { return 12; } }
                public static int textPrism { get { return 13; } }
                public static int imageHT { get { return 14; } }
                public static int imagePrism { get { return 15; } }
                public static int textPtName { get { return 16; } }
            }
        }
        #endregion
    }
}
