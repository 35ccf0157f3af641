using System;
using System.Windows.Threading;

namespace GARTEBEX.DataExchange.Utilities
{
    /// <summary>
    /// Thrown when trying to access a singleton before is has been initialized.
    /// </summary>
    public class SingletonNotInitializedException : Exception
    {
        public SingletonNotInitializedException()
        {
        }
    }

    /// <summary>
    /// Handles marshalling methods onto the main thread - this is more elegant than passing the form object around, which is the alternative.
    /// </summary>
    public class MainThreadInvoker
    {
        private static MainThreadInvoker _instance;
        private Dispatcher _mainForm;

        private bool _appIsExiting;
        
        private MainThreadInvoker()
        {
        }

        private MainThreadInvoker(Dispatcher mainForm)
        {
            _mainForm = mainForm;
        }

        /// <summary>
        /// Throws before CreateInstance and after DeleteInstance; Log catches this to fall back to
        /// adding directly.
        /// </summary>
        public static MainThreadInvoker Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new SingletonNotInitializedException();
                }

                return _instance;
            }
        }

        public static void CreateInstance(Dispatcher mainForm)
        {
            // A second CreateInstance is ignored, so the first dispatcher stays in use until
            // DeleteInstance.
            if (_instance != null)
            {
                return;
            }

            _instance = new MainThreadInvoker(mainForm);
        }

        public static void DeleteInstance()
        {
            if (_instance != null)
            {
                _instance = null;
            }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            // After AppIsExiting, actions are dropped without running and without any error.
            if (!_appIsExiting)
                _mainForm.BeginInvoke(action);
        }

        public void InvokeOnMainThread(Action action)
        {
            // Invoke blocks the caller until the action has run on the dispatcher thread.
            if (!_appIsExiting)
                _mainForm.Invoke(action);
        }

        public void AppIsExiting()
        {
            _appIsExiting = true;
        }
    }
}
