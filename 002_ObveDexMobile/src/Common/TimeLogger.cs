/*
 * Writes timestamped text lines to a log file from a background task. Initialize stores the file
 * path, and GetInstance creates the single shared logger on its first call after a path has been
 * set, returning null before that. Enque stamps each line with stopwatch ticks and queues it in a
 * BlockingCollection, but only while the static _enable flag is true. LogTask drains the queue on
 * a thread-pool task, writes to a StreamWriter opened for appending, and flushes at most about
 * once a second. Close stops further adds, waits for the task and disposes the writer.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ObveDex.Mobile.Common
{
    public class TimeLogger
    {
        private StreamWriter _writeStream;
        private CancellationTokenSource _cancelTokenSource;
        private Task _task;
        private static TimeLogger _timeLogger;

        /// <summary>
        /// Initialize TimeLogger
        /// </summary>
        /// <param name="path"></param>
        /// <param name="logName"></param>
        public static void Initialize(string path,string logName)
        {
            _name =Path.Combine(path,logName);
        }

        public static TimeLogger GetInstance()
        {
            // Initialize must run first; a later Initialize call does not replace a logger that
            // already exists.
            if (_timeLogger == null && _name != null)
            {
                _timeLogger = new TimeLogger(_name);
            }

            return _timeLogger;
        }

        private BlockingCollection<string> _queBlockingCollection = new BlockingCollection<string>();
        private Stopwatch _stopwatch = new Stopwatch();
        
        private static string _name;



        private static bool _enable;

        private TimeLogger(string filePath)
        {
            // true opens the file for appending, so lines from earlier runs are kept and each
            // start adds a new banner.
            _writeStream = new StreamWriter(filePath, true);
            _cancelTokenSource = new CancellationTokenSource();
            _stopwatch.Start();
            Enque("######################################################################");
            Enque("# Start log");
            Enque("######################################################################");

            // The task starts after the banner is queued; if _enable is false, LogTask returns at
            // once and nothing is written.
            _task = LogTask();
        }

        ~TimeLogger()
        {
            Close();
        }

        public async Task Close()
        {
            // After CompleteAdding, an Enque call made while _enable is true throws
            // InvalidOperationException from BlockingCollection.Add.
            _queBlockingCollection.CompleteAdding();
            await _task;
            _writeStream.Dispose();
        }

        /// <summary>
        /// ネストを許容できるメソッド
        /// </summary>
        /// <param name="actionName">アクション名</param>
        /// <param name="action">実行するアクション</param>
        public void EnqueWithAction(string actionName, Action action)
        {
            // Start and end markers (:1 and :0) bracket the action, so nested calls give nested
            // marker pairs; if the action throws, the end marker is not queued.
            Enque("[~1]" + actionName + ":1");
            action();
            Enque("[~1]" + actionName + ":0");
        }

        /// <param name="item"></param>
        public void Enque(string item)
        {
            if (_enable)
            {
                // ElapsedTicks × 100 is zero-padded to 20 digits, so the lines compare in time
                // order as plain text.
                item = String.Format("{0:D20}", _stopwatch.ElapsedTicks * 100) + " |" + item;
                _queBlockingCollection.Add(item);
            }
        }

        /// <summary>
        /// loging on otherThread.
        /// </summary>
        /// <returns></returns>
        private async Task LogTask()
        {
            if (!_enable)
            {
                return;
            }

            await Task.Run(async () =>
            {
                //FlushInterval
                Stopwatch sw = new Stopwatch();
                sw.Start();
                bool flaushReq;
                var timeStampFlush = sw.ElapsedMilliseconds;
                var timeStamp = sw.ElapsedMilliseconds;

                try
                {
                    flaushReq = false;
                    while (!_cancelTokenSource.IsCancellationRequested)
                    {
                        // Flushes only when something has been written since the last flush and
                        // more than 1000 ms have passed since it.
                        Action checkFlush = () =>
                            {
                                var now = sw.ElapsedMilliseconds;
                                if (1000 < Math.Abs(timeStampFlush - now) && flaushReq)
                                {
                                    timeStampFlush = now;
                                    Console.WriteLine("flush");
                                    _writeStream.Flush();
                                    flaushReq = false;
                                }
                            };

                        // Lines are written one per loop pass, and only within 1 ms of the last
                        // wake-up; otherwise the task sleeps 30 ms and resets that mark, so queued
                        // lines are written in bursts right after each pause.
                        if (0 < _queBlockingCollection.Count)
                        {
                            //直近1msのあいだにEnqueされていたら、次のログは何か関連して出力されている
                            if (1 >= Math.Abs(sw.ElapsedMilliseconds - timeStamp))
                            {
                                String text;
                                if (_queBlockingCollection.TryTake(out text))
                                {
                                    flaushReq = true;
                                    _writeStream.WriteLine(text);

                                    //一定間隔でFlushする
                                    checkFlush();
                                }

                            }
                            else
                            {
                                await Task.Delay(30);
                                timeStamp = sw.ElapsedMilliseconds;
                            }
                        }
                        else
                        {
                            checkFlush();

                            // With an empty queue the task checks the flush timer and polls again
                            // after 100 ms.
                            await Task.Delay(100);
                            timeStamp = sw.ElapsedMilliseconds;
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // On InvalidOperationException the buffered lines are flushed before the task
                    // ends; any other exception is printed to the console without a flush.
                    _writeStream.Flush();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });
        }
    }
}
