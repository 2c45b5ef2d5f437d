using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SnapDrive.Pelnetia.Common.Logging
{
    public enum TimerHelperTypes
    {
        JobLogging = 0,
        Alua = 1,
        Asup = 2
    };

    /// <summary>
    /// Timer Helper class that abstracts away logic to schedule a timer.
    /// </summary>
    public static class TimerHelper
    {
        /// <summary>
        /// Maintains the list of timers
        /// </summary>
        private static ConcurrentDictionary<TimerHelperTypes, Timer> Timers;

        /// <summary>
        /// Static timer lock to prevent multiple timer creations
        /// We're doing this separately since the concurrent map might block other reads. Read and update needs to be atomic.
        /// </summary>
        static private object timerLock;
        
        /// <summary>
        /// Static constructor initializing the member variables
        /// </summary>
        static TimerHelper()
        {
            try
            {
                // If this setup failed, Timers and timerLock would stay null and every later call
                // would throw.
                Timers = new ConcurrentDictionary<TimerHelperTypes, Timer>();
                timerLock = new object();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false if timer with the passed in timerKey doesnt exist.
        /// </summary>
        /// <param name="timerKey"></param>
        /// <returns>Returns false if timer with the passed in timerKey doesnt exist</returns>
        public static bool TimerSet(TimerHelperTypes timerKey)
        {
            // This is only a snapshot; Start or Stop on another thread can change the answer
            // straight away.
            return Timers.ContainsKey(timerKey);
        }

        /// <summary>
        /// Creates a timer if it doesnt exist and starts it
        /// </summary>
        /// <param name="timerKey">key to store the timer</param>
        /// <param name="tcb">timer callback function</param>
        /// <param name="timerInterval">Interval to trigger the callback</param>
        /// <returns>True if a fresh timer was created/started</returns>
        public static bool Start(TimerHelperTypes timerKey, TimerCallback tcb, TimeSpan timerInterval)
        {
            bool retVal = false;
            try
            {
                // Lookup, creation and add happen under one lock so that two callers cannot both
                // create a timer for the same key.
                lock(timerLock)
                {
                    Timer logTimer = null;
                    if (!Timers.TryGetValue(timerKey, out logTimer))
                    {
                        retVal = true; // A timer is being started
                        // The timer is created stopped, with infinite due time and period, and is
                        // started only by the Change call below.
                        logTimer = new Timer(tcb, null, Timeout.Infinite, Timeout.Infinite);
                        Timers.TryAdd(timerKey, logTimer);
                    }
                    // This runs for both new and existing timers, so calling Start again restarts
                    // the callback right away with the new interval, and returns false.
                    logTimer.Change(TimeSpan.FromTicks(0), timerInterval);
                }

            }
            catch(Exception)
            {
            }
            // False also comes back when an exception was swallowed, so false does not prove a
            // timer is running.
            return retVal;
        }

        /// <summary>
        /// Stops the timer
        /// </summary>
        /// <param name="timerKey">key that stores the timer</param>
        public static void Stop(TimerHelperTypes timerKey)
        {
            try
            {
                lock(timerLock)
                {
                    Timer logTimer = null;
                    if (Timers.TryGetValue(timerKey, out logTimer))
                    {
                        var manual = new AutoResetEvent(false);
                        // Dispose(WaitHandle) signals the event once any callback that is still
                        // running has finished.
                        logTimer.Dispose(manual);
                        // The wait is capped at two minutes; after that the timer is removed even
                        // if a callback is still running.
                        WaitHandle.WaitAll(new WaitHandle[] { manual }, TimeSpan.FromMinutes(2));
                        Timers.TryRemove(timerKey, out logTimer);
                    }
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(e);
            }
        }
    }
}
