/*
 * Base for bindable models: a subclass stores each property through Set, which assigns the value
 * and raises PropertyChanged with the calling property's name only when object.Equals finds it
 * different, and returns whether it changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ProjectSally.Model
{
    public class BaseModel : INotifyPropertyChanged
    {
        protected BaseModel()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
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
