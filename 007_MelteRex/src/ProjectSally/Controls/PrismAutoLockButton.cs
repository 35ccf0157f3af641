/*
 * Shows an auto-lock status on a button by mapping the integer AutoLockState to one of four visual
 * states. Property changes and template application both call InternalUpdateAutoLockState. Until
 * the template is applied, the switches are queued in _deferredActions; OnApplyTemplate replays
 * them and sets the list to null, after which switches happen immediately.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ProjectSally.Controls
{
    [TemplateVisualState(Name = "AutoLockOff", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "AutoLockOn", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "AutoLocked", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "NonPrism", GroupName = "ActiveStates")]
    public class PrismAutoLockButton : Button
    {
        /// <summary>
        /// Non-null until OnApplyTemplate runs; while non-null, state switches are queued rather
        /// than applied.
        /// </summary>
        private List<Action> _deferredActions = new List<Action>();
        /// <summary>
        /// The default of 0 raises no callback, so AutoLockOff is first applied by OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty AutoLockStateProperty =
            DependencyProperty.Register("AutoLockState", typeof(int), typeof(PrismAutoLockButton), new PropertyMetadata(0, OnAutoLockStatePropertyChangedCallback));
        public int AutoLockState
        {
            get { return (int)GetValue(AutoLockStateProperty); }
            set { SetValue(AutoLockStateProperty, value); }
        }

        private static void OnAutoLockStatePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as PrismAutoLockButton;
            if(o == null)
            {
                return;
            }

            o.InternalUpdateAutoLockState();
        }

        private void InternalUpdateAutoLockState()
        {
            Action action;
            // 0 gives AutoLockOff, 1 AutoLockOn, 2 AutoLocked; any other value, such as −1 or 3,
            // falls through to NonPrism.
            if (this.AutoLockState == 0)
            {
                action = () => VisualStateManager.GoToState(this, "AutoLockOff", true);
            }
            else if(this.AutoLockState == 1)
            {
                action = () => VisualStateManager.GoToState(this, "AutoLockOn", true);
            }
            else if (this.AutoLockState == 2)
            {
                action = () => VisualStateManager.GoToState(this, "AutoLocked", true);
            }
            else
            {
                action = () => VisualStateManager.GoToState(this, "NonPrism", true);
            }

            if (_deferredActions != null)
            {
                _deferredActions.Add(action);
            }
            else
            {
                action();
            }
        }

        public override void OnApplyTemplate()
        {
            // Called before replaying the queue so that the switch for the current value is queued
            // last and wins.
            InternalUpdateAutoLockState();
            base.OnApplyTemplate();

            if (_deferredActions != null)
            {
                _deferredActions.ForEach(x => x());
            }
            // Later template applications find the list null and switch directly.
            _deferredActions = null;
        }
    }
}
