/*
 * Turns the progress bar's Value into twenty on/off Visibility properties, one for each twentieth
 * of the Maximum-minus-Minimum range, plus a BackVisible flag and an even BackSpan count derived
 * from how many blocks are on. The constructor hooks ValueChanged, and that single handler
 * computes everything in order: first the twenty block flags, then the back flags, which are read
 * from those block flags. The results are stored as dependency properties on the instance, so
 * anything bound to them sees each update. They are recomputed only when Value changes, not when
 * Minimum or Maximum change by themselves.
 */
using System.Windows;
using System.Windows.Controls;

namespace SiteMeasure
{
    /// <summary>
    /// Minimum, Maximum and Value come from the base ProgressBar. The properties added here are
    /// computed results, exposed through getters with private setters.
    /// </summary>
    public class ProgressBarEx : ProgressBar
    {

        #region DependencyProperty
        /// <summary>
        /// Each BlockN pair has the same shape: a registered Visibility property that defaults to
        /// Hidden, and a CLR wrapper whose getter and private setter go through GetValue and
        /// SetValue. Because the default is Hidden, every block stays hidden until the first
        /// ValueChanged.
        /// </summary>
        public static DependencyProperty Block1VisibleProperty
            = DependencyProperty.RegisterAttached("Block1Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        /// <summary>
        /// Within this class only ProgressBarEx_ValueChanged calls the private setter, so the
        /// getter returns whatever that handler last wrote.
        /// </summary>
        public Visibility Block1Visible
        {
            get => (Visibility)GetValue(Block1VisibleProperty);
            private set => SetValue(Block1VisibleProperty, value);
        }

        public static DependencyProperty Block2VisibleProperty
        = DependencyProperty.RegisterAttached("Block2Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block2Visible
        {
            get => (Visibility)GetValue(Block2VisibleProperty);
            private set => SetValue(Block2VisibleProperty, value);
        }

        public static DependencyProperty Block3VisibleProperty
        = DependencyProperty.RegisterAttached("Block3Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block3Visible
        {
            get => (Visibility)GetValue(Block3VisibleProperty);
            private set => SetValue(Block3VisibleProperty, value);
        }

        public static DependencyProperty Block4VisibleProperty
        = DependencyProperty.RegisterAttached("Block4Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block4Visible
        {
            get => (Visibility)GetValue(Block4VisibleProperty);
            private set => SetValue(Block4VisibleProperty, value);
        }

        public static DependencyProperty Block5VisibleProperty
        = DependencyProperty.RegisterAttached("Block5Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block5Visible
        {
            get => (Visibility)GetValue(Block5VisibleProperty);
            private set => SetValue(Block5VisibleProperty, value);
        }

        public static DependencyProperty Block6VisibleProperty
        = DependencyProperty.RegisterAttached("Block6Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block6Visible
        {
            get => (Visibility)GetValue(Block6VisibleProperty);
            private set => SetValue(Block6VisibleProperty, value);
        }

        public static DependencyProperty Block7VisibleProperty = DependencyProperty.RegisterAttached("Block7Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block7Visible
        {
            get => (Visibility)GetValue(Block7VisibleProperty);
            private set => SetValue(Block7VisibleProperty, value);
        }

        public static DependencyProperty Block8VisibleProperty = DependencyProperty.RegisterAttached("Block8Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block8Visible
        {
            get => (Visibility)GetValue(Block8VisibleProperty);
            private set => SetValue(Block8VisibleProperty, value);
        }

        public static DependencyProperty Block9VisibleProperty = DependencyProperty.RegisterAttached("Block9Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block9Visible
        {
            get => (Visibility)GetValue(Block9VisibleProperty);
            private set => SetValue(Block9VisibleProperty, value);
        }

        public static DependencyProperty Block10VisibleProperty = DependencyProperty.RegisterAttached("Block10Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block10Visible
        {
            get => (Visibility)GetValue(Block10VisibleProperty);
            private set => SetValue(Block10VisibleProperty, value);
        }

        public static DependencyProperty Block11VisibleProperty = DependencyProperty.RegisterAttached("Block11Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block11Visible
        {
            get => (Visibility)GetValue(Block11VisibleProperty);
            private set => SetValue(Block11VisibleProperty, value);
        }

        public static DependencyProperty Block12VisibleProperty = DependencyProperty.RegisterAttached("Block12Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block12Visible
        {
            get => (Visibility)GetValue(Block12VisibleProperty);
            private set => SetValue(Block12VisibleProperty, value);
        }

        public static DependencyProperty Block13VisibleProperty = DependencyProperty.RegisterAttached("Block13Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block13Visible
        {
            get => (Visibility)GetValue(Block13VisibleProperty);
            private set => SetValue(Block13VisibleProperty, value);
        }

        public static DependencyProperty Block14VisibleProperty = DependencyProperty.RegisterAttached("Block14Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block14Visible
        {
            get => (Visibility)GetValue(Block14VisibleProperty);
            private set => SetValue(Block14VisibleProperty, value);
        }

        public static DependencyProperty Block15VisibleProperty = DependencyProperty.RegisterAttached("Block15Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block15Visible
        {
            get => (Visibility)GetValue(Block15VisibleProperty);
            private set => SetValue(Block15VisibleProperty, value);
        }

        public static DependencyProperty Block16VisibleProperty = DependencyProperty.RegisterAttached("Block16Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block16Visible
        {
            get => (Visibility)GetValue(Block16VisibleProperty);
            private set => SetValue(Block16VisibleProperty, value);
        }

        public static DependencyProperty Block17VisibleProperty = DependencyProperty.RegisterAttached("Block17Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block17Visible
        {
            get => (Visibility)GetValue(Block17VisibleProperty);
            private set => SetValue(Block17VisibleProperty, value);
        }

        public static DependencyProperty Block18VisibleProperty = DependencyProperty.RegisterAttached("Block18Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block18Visible
        {
            get => (Visibility)GetValue(Block18VisibleProperty);
            private set => SetValue(Block18VisibleProperty, value);
        }

        public static DependencyProperty Block19VisibleProperty = DependencyProperty.RegisterAttached("Block19Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block19Visible
        {
            get => (Visibility)GetValue(Block19VisibleProperty);
            private set => SetValue(Block19VisibleProperty, value);
        }

        public static DependencyProperty Block20VisibleProperty = DependencyProperty.RegisterAttached("Block20Visible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility Block20Visible
        {
            get => (Visibility)GetValue(Block20VisibleProperty);
            private set => SetValue(Block20VisibleProperty, value);
        }

        /// <summary>
        /// BackSpan defaults to 1, which is the same value the handler writes when all twenty
        /// blocks are lit. It keeps its previous value whenever the handler returns early because
        /// block 1 is hidden.
        /// </summary>
        public static DependencyProperty BackSpanProperty = DependencyProperty.RegisterAttached("BackSpan", typeof(int), typeof(ProgressBarEx), new FrameworkPropertyMetadata(1));
        public int BackSpan
        {
            get => (int)GetValue(BackSpanProperty);
            private set => SetValue(BackSpanProperty, value);
        }

        /// <summary>
        /// Defaults to Hidden. The handler leaves it Visible only when block 1 is lit and at least
        /// one later block is not.
        /// </summary>
        public static DependencyProperty BackVisibleProperty = DependencyProperty.RegisterAttached("BackVisible", typeof(Visibility), typeof(ProgressBarEx), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility BackVisible
        {
            get => (Visibility)GetValue(BackVisibleProperty);
            private set => SetValue(BackVisibleProperty, value);
        }
        #endregion

        /// <summary>
        /// Because of this subscription, the block properties are computed only in response to
        /// Value changing. Until then every block keeps its Hidden default and BackSpan stays 1.
        /// </summary>
        public ProgressBarEx() : base()
        {
            this.ValueChanged += ProgressBarEx_ValueChanged;
        }

        /// <summary>
        /// The twenty threshold tests must run before the BackSpan chain, because that chain reads
        /// the Block values written just above it.
        /// </summary>
        private void ProgressBarEx_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The step is one twentieth of (Maximum - Minimum), and block k lights when k steps
            // are at most Value. Example with Minimum 0 and Maximum 100: the step is 5, so Value
            // 12 lights blocks 1 and 2 (thresholds 5 and 10) and leaves block 3 (threshold 15)
            // hidden. The thresholds are not offset by Minimum, so with Minimum 50 and Maximum 150
            // the step is still 5 and Value 50 already lights blocks 1 through 10. When Maximum
            // equals Minimum the step is 0, so any Value of zero or more lights every block.
            Block1Visible = ((Maximum - Minimum) / 20) * 1 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block2Visible = ((Maximum - Minimum) / 20) * 2 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block3Visible = ((Maximum - Minimum) / 20) * 3 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block4Visible = ((Maximum - Minimum) / 20) * 4 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block5Visible = ((Maximum - Minimum) / 20) * 5 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block6Visible = ((Maximum - Minimum) / 20) * 6 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block7Visible = ((Maximum - Minimum) / 20) * 7 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block8Visible = ((Maximum - Minimum) / 20) * 8 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block9Visible = ((Maximum - Minimum) / 20) * 9 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block10Visible = ((Maximum - Minimum) / 20) * 10 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block11Visible = ((Maximum - Minimum) / 20) * 11 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block12Visible = ((Maximum - Minimum) / 20) * 12 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block13Visible = ((Maximum - Minimum) / 20) * 13 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block14Visible = ((Maximum - Minimum) / 20) * 14 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block15Visible = ((Maximum - Minimum) / 20) * 15 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block16Visible = ((Maximum - Minimum) / 20) * 16 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block17Visible = ((Maximum - Minimum) / 20) * 17 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block18Visible = ((Maximum - Minimum) / 20) * 18 <= Value ? Visibility.Visible : Visibility.Hidden;
            Block19Visible = ((Maximum - Minimum) / 20) * 19 <= Value ? Visibility.Visible : Visibility.Hidden;
            // Block 20's threshold is the full width of the range, so it lights once Value reaches
            // Maximum - Minimum; with Minimum 0 that point is exactly Maximum.
            Block20Visible = ((Maximum - Minimum) / 20) * 20 <= Value ? Visibility.Visible : Visibility.Hidden;

            // If not even the first step is reached, nothing is lit, so the backdrop is hidden and
            // BackSpan is left as it was rather than recomputed.
            if (Block1Visible == Visibility.Hidden)
            {
                BackVisible = Visibility.Hidden;
                return;
            }
            // Set to Visible before the span is known; the check after the chain may switch it
            // back to Hidden.
            BackVisible = Visibility.Visible;
            // The chain finds the first hidden block k and yields 2 × (k − 1). When the step is
            // positive, the thresholds rise with k, so the lit blocks form an unbroken run
            // starting at block 1 and the result is twice the number of lit blocks. For Value 12
            // on a 0–100 range, block 3 is the first hidden one, which gives 4. If no block is
            // hidden, the chain falls through to 1.
            BackSpan = Block2Visible == Visibility.Hidden ? 2 :
                       Block3Visible == Visibility.Hidden ? 4 :
                       Block4Visible == Visibility.Hidden ? 6 :
                       Block5Visible == Visibility.Hidden ? 8 :
                       Block6Visible == Visibility.Hidden ? 10 :
                       Block7Visible == Visibility.Hidden ? 12 :
                       Block8Visible == Visibility.Hidden ? 14 :
                       Block9Visible == Visibility.Hidden ? 16 :
                       Block10Visible == Visibility.Hidden ? 18 :
                       Block11Visible == Visibility.Hidden ? 20 :
                       Block12Visible == Visibility.Hidden ? 22 :
                       Block13Visible == Visibility.Hidden ? 24 :
                       Block14Visible == Visibility.Hidden ? 26 :
                       Block15Visible == Visibility.Hidden ? 28 :
                       Block16Visible == Visibility.Hidden ? 30 :
                       Block17Visible == Visibility.Hidden ? 32 :
                       Block18Visible == Visibility.Hidden ? 34 :
                       Block19Visible == Visibility.Hidden ? 36 :
                       Block20Visible == Visibility.Hidden ? 38 : 1;
            // A span of 1 means all twenty blocks are lit, and in that case the backdrop is hidden
            // again, overriding the Visible set above.
            if (BackSpan == 1)
            {
                BackVisible = Visibility.Hidden;
            }
        }
    }
}
