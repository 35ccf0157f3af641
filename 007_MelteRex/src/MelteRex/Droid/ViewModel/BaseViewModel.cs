/*
 * Base for view models that raise INotifyPropertyChanged. Set stores a value and raises
 * PropertyChanged, named after the calling property, only when the value differs by Equals.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MelteRex.Droid.ViewModel
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns true when the value changed; setting an equal value returns false and raises
        /// nothing.
        /// </summary>
        protected bool Set<T>(ref T property, T value, [CallerMemberName] string name = null)
        {
            if (!Equals(property, value))
            {
                property = value;
                RaisePropertyChanged(name);
                return true;
            }

            return false;
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
