/*
 * Shows a battery on a button. While charging it switches to the BatteryCharge visual state.
 * Otherwise it switches to BatteryUncharge and swaps Content for a Viewbox from the application
 * resources, chosen by BatteryLevel. Changes to either property go through InternalUpdate.
 * InternalUpdate sets Content at once but queues the visual-state switch in _deferredActions until
 * OnApplyTemplate replays the queue and sets it to null. After that, switches run immediately.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ProjectSally.Controls
{
    [TemplateVisualState(Name = "BatteryUncharge", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "BatteryCharge", GroupName = "ActiveStates")]
    public class BatteryButton : Button
    {
        /// <summary>
        /// Holds state switches requested before the template is applied; null afterwards, which
        /// tells InternalUpdate to switch directly.
        /// </summary>
        private List<Action> _deferredActions = new List<Action>();
        /// <summary>
        /// The default of 0 does not invoke the callback, so an untouched control gets its first
        /// update from OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty BatteryLevelProperty =
            DependencyProperty.Register("BatteryLevel", typeof(int), typeof(BatteryButton), new PropertyMetadata(0, OnBatteryLevelPropertyChangedCallback));
        public static readonly DependencyProperty IsChargeProperty =
            DependencyProperty.Register("IsCharge", typeof(bool), typeof(BatteryButton), new PropertyMetadata(false, OnIsChargePropertyChangedCallback));
        public int BatteryLevel
        {
            get { return (int)GetValue(BatteryLevelProperty); }
            set { SetValue(BatteryLevelProperty, value); }
        }
        public bool IsCharge
        {
            get { return (bool)GetValue(IsChargeProperty); }
            set { SetValue(IsChargeProperty, value); }
        }

        /// <summary>
        /// Both property callbacks funnel into the same InternalUpdate, so a change to either one
        /// recomputes the state and the picture from both values.
        /// </summary>
        private static void OnBatteryLevelPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as BatteryButton;
            if (o == null)
            {
                return;
            }

            o.InternalUpdate();
        }

        private static void OnIsChargePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as BatteryButton;
            if (o == null)
            {
                return;
            }

            o.InternalUpdate();
        }

        /// <summary>
        /// Picks the state switch from IsCharge and, when not charging, replaces Content at once.
        /// Only the switch itself is deferred.
        /// </summary>
        private void InternalUpdate()
        {
            Action action = null;
            // While charging, Content is left as it was, so the last level picture stays in place
            // under the charge state.
            if(this.IsCharge)
            {
                action = () => VisualStateManager.GoToState(this, "BatteryCharge", true);
            }
            else
            {
                action = () => VisualStateManager.GoToState(this, "BatteryUncharge", true);
                // Bands are ten wide and centred on multiples of ten: below 6 shows Battery0, 6–15
                // shows Battery10, up to 96 and above showing Battery100. For example, 47 falls in
                // 46–55 and shows Battery50. Negative levels also show Battery0.
                if (BatteryLevel < 6)
                {
                    // The as cast gives null, and so an empty button, when the resource exists but
                    // is not a Viewbox.
                    this.Content = Application.Current.Resources["Battery0"] as Viewbox;
                }
                else if (BatteryLevel >= 6 && BatteryLevel < 16)
                {
                    this.Content = Application.Current.Resources["Battery10"] as Viewbox;
                }
                else if (BatteryLevel >= 16 && BatteryLevel < 26)
                {
                    this.Content = Application.Current.Resources["Battery20"] as Viewbox;
                }
                else if (BatteryLevel >= 26 && BatteryLevel < 36)
                {
                    this.Content = Application.Current.Resources["Battery30"] as Viewbox;
                }
                else if (BatteryLevel >= 36 && BatteryLevel < 46)
                {
                    this.Content = Application.Current.Resources["Battery40"] as Viewbox;
                }
                else if (BatteryLevel >= 46 && BatteryLevel < 56)
                {
                    this.Content = Application.Current.Resources["Battery50"] as Viewbox;
                }
                else if (BatteryLevel >= 56 && BatteryLevel < 66)
                {
                    this.Content = Application.Current.Resources["Battery60"] as Viewbox;
                }
                else if (BatteryLevel >= 66 && BatteryLevel < 76)
                {
                    this.Content = Application.Current.Resources["Battery70"] as Viewbox;
                }
                else if (BatteryLevel >= 76 && BatteryLevel < 86)
                {
                    this.Content = Application.Current.Resources["Battery80"] as Viewbox;
                }
                else if (BatteryLevel >= 86 && BatteryLevel < 96)
                {
                    this.Content = Application.Current.Resources["Battery90"] as Viewbox;
                }
                else if (BatteryLevel >= 96)
                {
                    this.Content = Application.Current.Resources["Battery100"] as Viewbox;
                }
            }

            // Before the template exists the switch is queued; the queue is replayed in order, so
            // the last request wins.
            if (_deferredActions != null)
            {
                _deferredActions.Add(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// InternalUpdate runs first while the queue still exists, so its switch, which reflects
        /// the current property values, is queued last.
        /// </summary>
        public override void OnApplyTemplate()
        {
            InternalUpdate();
            base.OnApplyTemplate();

            if (_deferredActions != null)
            {
                // Replays every queued switch in the order requested; the final one, added just
                // above, decides the state the control settles in.
                _deferredActions.ForEach(x => x());
            }
            // From here on switches apply immediately. A later template application performs its
            // update directly, before base.OnApplyTemplate.
            _deferredActions = null;
        }
    }
}
