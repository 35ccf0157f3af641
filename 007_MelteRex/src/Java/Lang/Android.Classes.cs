/*
 * Defines small classes under the Java.Lang, Android.Views, Android.Content, Android.OS and
 * Android.Widget namespaces that carry only the constructors and members the rest of the program
 * calls. Most are empty. Intent holds an activity type, one parcelable payload and a result that
 * resets after it is read. The event-args classes carry a position or a button index.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using MelteRex.Droid;
using SiteMeasure;

namespace Java.Lang
{
    public class Object
    {
        public Object() { }
    }
}
namespace Android.Views
{
    public class ViewGroup { public ViewGroup() { } }
    public class LayoutInflater { public LayoutInflater() { } }
    public class View { public View() { } }
    public class KeyEvent : EventArgs { public KeyEvent() { } }
}
namespace Android.Content
{
    public class Intent : IDisposable, IParcelable
    {
        /// <summary>
        /// Set by the first Dispose call; later calls find it true and do nothing further.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// FirstUser is the starting value and is also what the Result getter puts back after each
        /// read.
        /// </summary>
        private Android.App.Result _Result = Android.App.Result.FirstUser;

        public Intent(Android.App.Result result)
        {
            this.Result = result;
        }

        /// <summary>
        /// The context argument is not stored; only the activity type is kept.
        /// </summary>
        public Intent(object context, Type type)
        {
            this.ActivityType = type;
        }

        public Type ActivityType { get; private set; }
        public IParcelable ParcelableData { get; private set; }

        /// <summary>
        /// The name is ignored and each call overwrites the previous payload, so only the last
        /// extra put survives.
        /// </summary>
        public void PutExtra(string name, IParcelable parcelable)
        {
            this.ParcelableData = parcelable;
        }

        /// <summary>
        /// Reading returns the stored value and resets it to FirstUser. For example, after setting
        /// Canceled, the first read gives Canceled and a second read gives FirstUser.
        /// </summary>
        public Android.App.Result Result
        {
            get
            {
                var result = _Result;
                _Result = Android.App.Result.FirstUser;
                return result;
            }
            set
            {
                _Result = value;
            }
        }

        /// <summary>
        /// Only marks the instance as disposed; the disposing flag is not used and nothing is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IDisposable reference or a
        /// using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }

    public class DialogClickEventArgs : EventArgs { public DialogClickEventArgs(int which) { this.Which = which; } public int Which { get; } }
}
namespace Android.OS
{
    public class Bundle { public Bundle() { } }
}
namespace Android.Widget
{
    public class AdapterView
    {
        public AdapterView() { }
        /// <summary>
        /// No property here is ever assigned, so Parent reads null and Position and Id read zero.
        /// </summary>
        public class ItemSelectedEventArgs : EventArgs { public AdapterView Parent { get; } public int Position { get; } public long Id { get; } public ItemSelectedEventArgs() { } }
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                this.Position = position;
            }

            public int Position { get; }
            /// <summary>
            /// Never assigned, so it is always zero.
            /// </summary>
            public long Id { get; }
        }
    }
}
