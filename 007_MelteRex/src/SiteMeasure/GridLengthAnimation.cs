using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SiteMeasure
{
    /// <summary>
    /// GridLength türündeki özelliklerin (satır/sütun boyutları) animasyon değerini hesaplar.
    /// https://stackoverflow.com/questions/3575483/animating-height-of-grid-row-in-wpf
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));

        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        /// <summary>
        /// Interpolates linearly between From and To using the clock's progress. Both branches give
        /// the same value: from 4 to 2 at progress 0.5 yields 3, and from 1 to 3 at progress 0.25
        /// yields 1.5.
        /// </summary>
        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            GridLength fromValue = (GridLength)GetValue(FromProperty);
            GridLength toValue = (GridLength)GetValue(ToProperty);

            //if one of the values have been Automatic, we can't do the conversion
            //so we just inmediately return the final value
            //if both values have the same type, we can do the conversion as well
            if (fromValue.GridUnitType != toValue.GridUnitType)
                return toValue;

            double from = fromValue.Value;
            double to = toValue.Value;

            if (from > to)
            {
                return new GridLength((1 - animationClock.CurrentProgress.Value) * (from - to) + to, fromValue.GridUnitType);
            }


            return new GridLength(animationClock.CurrentProgress.Value * (to - from) + from, fromValue.GridUnitType);

        }

        /// <summary>
        /// Restricts the animation to GridLength properties such as row heights and column widths.
        /// </summary>
        public override Type TargetPropertyType => typeof(GridLength);

        /// <summary>
        /// Freezable copies are made through this method, so it must return this type for a
        /// storyboard to clone the animation.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();

        }

        public GridLength From
        {
            get => ((GridLength)(GetValue(FromProperty)));
            set => SetValue(FromProperty, value);
        }

        public GridLength To
        {
            get => ((GridLength)(GetValue(ToProperty)));
            set => SetValue(ToProperty, value);
        }
    }
}
