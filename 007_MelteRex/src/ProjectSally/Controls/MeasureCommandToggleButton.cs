/*
 * A command toggle button whose template visual state follows the integer MeasureState. Each
 * change picks one of four states in the ActiveStates group and moves to it with transitions.
 * Changes made before the template is applied are queued in _deferredActions and replayed in order
 * after base.OnApplyTemplate; after that the list is null and changes apply at once. IsPrism is
 * only stored here.
 */
using System.Collections.Generic;
using System.Windows;

namespace ProjectSally.Controls
{
    /// <summary>
    /// These four names are the only states InternalUpdateMeasureState passes to
    /// VisualStateManager. If a template lacks one, GoToState returns false and the look does not
    /// change.
    /// </summary>
    [TemplateVisualState(Name = "StandardOff", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "StandardOn", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "TrackingOff", GroupName = "ActiveStates")]
    [TemplateVisualState(Name = "TrackingOn", GroupName = "ActiveStates")]
    public class MeasureCommandToggleButton : CommandToggleButton
    {
        /// <summary>
        /// MeasureState プロパティの識別子です。
        /// </summary>
        public static readonly DependencyProperty MeasureStateProperty = DependencyProperty.Register("MeasureState", typeof(int), typeof(MeasureCommandToggleButton),
            new PropertyMetadata(0, OnMeasureStatePropertyChangedCallback));

        /// <summary>
        /// プリズム種類選択状況を取得または、設定します。
        /// </summary>
        public static readonly DependencyProperty IsPrismProperty = DependencyProperty.Register("IsPrism", typeof(bool), typeof(MeasureCommandToggleButton), new PropertyMetadata(true));

        /// <summary>
        /// OnApplyTemplateより先に状態を切り替えた時用。
        /// </summary>
        private List<System.Action> _deferredActions = new List<System.Action>();

        /// <summary>
        /// 計測のアイコン選択状態を取得します。
        /// 測定状態 (0:未計測、1:計測(ﾌﾟﾘｽﾞﾑ低反射)、2:計測及びストリーム(ﾌﾟﾘｽﾞﾑ低反射)、3:計測(ﾌﾟﾘｽﾞﾑﾅｼ)、4:計測及びストリーム(ﾌﾟﾘｽﾞﾑﾅｼ)
        /// </summary>
        /// <remarks>
        /// プリズム有
        /// 0:未計測、1:計測(ﾌﾟﾘｽﾞﾑ低反射)、2:計測及びストリーム(ﾌﾟﾘｽﾞﾑ低反射)
        /// プリズムなし
        /// 0:未計測、3:計測(ﾌﾟﾘｽﾞﾑﾅｼ)、4:計測及びストリーム(ﾌﾟﾘｽﾞﾑﾅｼ)
        /// </remarks>
        public int MeasureState
        {
            // Defaults to 0. Every set that changes the value runs InternalUpdateMeasureState
            // through the change callback.
            get { return (int)GetValue(MeasureStateProperty); }
            set { SetValue(MeasureStateProperty, value); }
        }
        public bool IsPrism
        {
            get { return (bool)GetValue(IsPrismProperty); }
            set { SetValue(IsPrismProperty, value); }
        }

        /// <summary>
        /// MeasureState プロパティが変更された際に呼び出されます。 
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnMeasureStatePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as MeasureCommandToggleButton;
            if (self == null)
            {
                return;
            }

            self.InternalUpdateMeasureState();
        }

        /// <summary>
        /// 計測状態を更新します。
        /// </summary>
        private void InternalUpdateMeasureState()
        {
            // Mapping: 0 gives StandardOff, 1 gives StandardOn and 2 gives TrackingOff. Every
            // other value, including 3, 4 and negatives, gives TrackingOn.
            System.Action updateMeasureState;
            if (MeasureState == 0)
            {
                updateMeasureState = () =>
                {
                    VisualStateManager.GoToState(this, "StandardOff", true);
                };
            }
            else if (MeasureState == 1)
            {
                updateMeasureState = () =>
                {
                    VisualStateManager.GoToState(this, "StandardOn", true);
                };
            }
            else if (MeasureState == 2)
            {
                updateMeasureState = () =>
                {
                    VisualStateManager.GoToState(this, "TrackingOff", true);
                };
            }
            else
            {
                updateMeasureState = () =>
                {
                    VisualStateManager.GoToState(this, "TrackingOn", true);
                };
            }

            // Before the first OnApplyTemplate the list exists and the action is queued until the
            // template is in place. Afterwards the action runs immediately.
            if (_deferredActions != null)
            {
                _deferredActions.Add(updateMeasureState);
            }
            else
            {
                updateMeasureState.Invoke();
            }
        }

        /// <summary>
        /// ControlTemplate の適用時に呼び出されます。
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Queues the current state once more, so the replay below ends on it even if nothing
            // was queued earlier. On a later template reapplication the list is already null, so
            // this call applies the state directly, before base.OnApplyTemplate.
            InternalUpdateMeasureState();
            base.OnApplyTemplate();

            if (_deferredActions != null)
            {
                // Queued actions run in the order added, so the MeasureState set last before the
                // template wins.
                _deferredActions.ForEach(x => x.Invoke());
            }
            // Nulling the list switches InternalUpdateMeasureState to immediate mode from now on.
            _deferredActions = null;
        }
    }
}
