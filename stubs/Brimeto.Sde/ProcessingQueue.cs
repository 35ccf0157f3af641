// Stand-in for the Brimeto scan data engine (Brimeto.Sde): a work queue served by one background
// thread, which raises DoWork for each queued item in order.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Brimeto.Sde
{
    public class ProcessingQueueEventArgs<T> : EventArgs
    {
        public ProcessingQueueEventArgs(T work)
        {
            Work = work;
        }

        public T Work { get; }
    }

    public class ProcessingQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly object _lock = new object();
        private bool _isBusy;
        private Thread _worker;

        public event EventHandler<ProcessingQueueEventArgs<T>> DoWork;

        public void QueueForWork(T work)
        {
            lock (_lock)
            {
                _queue.Enqueue(work);
                if (_worker == null)
                {
                    _worker = new Thread(Run) { IsBackground = true, Name = "Sde ProcessingQueue" };
                    _worker.Start();
                }
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Blocks until every queued item has been handled.
        /// </summary>
        public void WaitForIdle()
        {
            lock (_lock)
            {
                while (_queue.Count > 0 || _isBusy)
                {
                    Monitor.Wait(_lock);
                }
            }
        }

        private void Run()
        {
            while (true)
            {
                T work;
                lock (_lock)
                {
                    while (_queue.Count == 0)
                    {
                        Monitor.Wait(_lock);
                    }
                    work = _queue.Dequeue();
                    _isBusy = true;
                }
                try
                {
                    DoWork?.Invoke(this, new ProcessingQueueEventArgs<T>(work));
                }
                catch (Exception)
                {
                    // A failing handler loses only its own item; the queue keeps serving.
                }
                finally
                {
                    lock (_lock)
                    {
                        _isBusy = false;
                        Monitor.PulseAll(_lock);
                    }
                }
            }
        }
    }
}
