/*
 * Hosts the joystick setting view. The view's item-change event is subscribed on start and
 * unsubscribed on stop, and each change redraws the fragment. The view's DoWork runs when the
 * fragment is destroyed. Every override reports exceptions through MesBox.ShowUnexpected.
 */
using System;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using SiteMeasure;
using Resources = ObveDex.Mobile.App.AppResources;

namespace MelteRex.Droid
{
    /// <summary>
    /// Sample
    /// </summary>
    public class UtilityJoystickSettingFragment : BaseFragment
    {
        /// <summary>
        /// CreateInstance. Override
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new UtilityJoystickSettingView();
        }

        /// <summary>
        /// OnStart. Override
        /// </summary>
        public override void OnStart()
        {
            try
            {
                UtilityJoystickSettingView instance = this.Instance as UtilityJoystickSettingView;
                if (instance != null)
                {
                    // The handler is attached before base.OnStart, so a change raised during the
                    // base start already triggers a redraw.
                    instance.OnItemChaged += new EventHandler(this.OnItemChaged);
                }
                base.OnStart();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        private void OnItemChaged(object sender, EventArgs e)
        {
            // Any item change only invalidates the fragment, so it is drawn again.
            this.Invalidate();
        }

        /// <summary>
        /// OnStop. Override
        /// </summary>
        public override void OnStop()
        {
            try
            {

                UtilityJoystickSettingView instance = this.Instance as UtilityJoystickSettingView;
                if (instance != null)
                {
                    // Removal uses a new delegate for the same method and target, which compares
                    // equal to the one added in OnStart. Each start and stop cycle therefore
                    // leaves no handler behind.
                    instance.OnItemChaged -= new EventHandler(this.OnItemChaged);
                }
                base.OnStop();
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
                UtilityJoystickSettingView instance = this.Instance as UtilityJoystickSettingView;
                if (instance != null)
                {
                    // The view's DoWork is called at destroy time, before base.OnDestroy runs.
                    instance.DoWork();
                }
                base.OnDestroy();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
