// Stand-in for the Brimeto SSI SDK: Begin/End pairs of the async pattern over tasks.
using System;
using System.Threading.Tasks;

namespace Brimeto.Ssi.DriverCommon
{
    public static partial class AsyncHelper
    {
        public static IAsyncResult BeginMethod(Action action, AsyncCallback callback, object state)
        {
            return Complete(Task.Factory.StartNew(_ => action(), state), callback);
        }

        public static IAsyncResult BeginMethod<T>(Func<T> func, AsyncCallback callback, object state)
        {
            return Complete(Task.Factory.StartNew(_ => func(), state), callback);
        }

        /// <summary>Waits for the call and throws what it threw.</summary>
        public static void EndMethod(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        public static T EndMethod<T>(IAsyncResult asyncResult)
        {
            return ((Task<T>)asyncResult).GetAwaiter().GetResult();
        }

        private static TTask Complete<TTask>(TTask task, AsyncCallback callback) where TTask : Task
        {
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }
    }
}
