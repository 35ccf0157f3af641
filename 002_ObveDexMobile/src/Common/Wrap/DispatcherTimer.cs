/*
 * Subclasses the WPF DispatcherTimer so that a priority value can be passed in; it is cast by its
 * numeric value to the WPF DispatcherPriority and given to the base constructor.
 */
namespace ObveDex.Mobile.Common.Wrap
{
    using global::System.Windows.Threading;

    using DT = global::System.Windows.Threading.DispatcherTimer;

    public class DispatcherTimer : DT
    {
        public DispatcherTimer(DispatcherPriority dispatcherPriority) : base(Convert(dispatcherPriority))
        {
        }

        private static global::System.Windows.Threading.DispatcherPriority Convert(DispatcherPriority dispatcherPriority)
        {
            return (global::System.Windows.Threading.DispatcherPriority)dispatcherPriority;
        }
    }
}
