/*
 * Schedules the background usage (EMS) messages sent to a storage system, using three thread-pool
 * timers that all depend on one lookup of a target address. Initialize queues timer creation on
 * the thread pool, so the caller returns at once. The startup timer sends one message and then
 * stops itself; the weekly timer falls back to a faster retry schedule while no storage system is
 * known; the daily timer simply skips a run when there is nothing to send to. Each callback locks
 * its own timer, so a slow run and the next tick of that timer never overlap.
 */
using System;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using System.Threading;
using SnapDrive.Pelnetia.Core.Storage;
using System.Linq;
using SMCoreContracts;
using SnapDrivePlugIn;
using System.Collections.Generic;

namespace SnapDrive.Service
{
    internal class EMSHelper
    {
        /// <summary>
        /// The timer fields are static while the callbacks are instance methods, so they are shared
        /// by every EMSHelper instance, and a second Initialize replaces the stored timers.
        /// </summary>
        private static Timer startupMessageTimer;
        private static Timer emsMessageTimer;
        private static Timer dailyCloudCheckTimer;
        /// <summary>
        /// Restore interval used when the weekly timer leaves retry mode: 7*24*60*60*1000 =
        /// 604,800,000 ms, which still fits in an int (max 2,147,483,647).
        /// </summary>
        private static int emsTimerInterval = 7 * 24 * 60 * 60 * 1000;
        /// <summary>
        /// True while the weekly timer is on its retry schedule; it also suppresses that callback's
        /// begin and end logging so that hourly retries do not flood the log.
        /// </summary>
        private static bool timerIntervalChanged = false;
        private static bool startupTimerRetry = false;
        /// <summary>
        /// Read here only as a gate: until it is true, every callback finds no target and does
        /// nothing. This class never sets it to true.
        /// </summary>
        internal static bool cacheInitialized = false;
        /// <summary>
        /// The two logged flags make each waiting condition write a single event-log entry per
        /// stretch of waiting; they reset as soon as the condition clears, so a later stretch logs
        /// again.
        /// </summary>
        private bool loggedCache = false;
        private bool loggedFiler = false;

        // RM029969
        // The spinning timers caused a CPU spike - decrease the spinning timers intervals 10 min and  1 hour respectively
        // The intervals here are milliseconds = 600000ms = 10min, 3600000 = 1Hr
        // set the retry interval to be different from the regular,retry feature interval
        private int RetryStart = 600000;
        /// <summary>
        /// Both retry fields are overwritten by the configuration before any timer that reads them
        /// is created.
        /// </summary>
        private int RetryFeature = 3600000;

        internal EMSHelper()
        { }

        public void Initialize()
        {
            ThreadPool.QueueUserWorkItem(InitializeEMSTimers);
        }

        public void InitializeEMSTimers(object stateInfo)
        {
            try
            {
                int startDelay = 60 * 1000;
                int firstTimerDelay = 5 * 60 * 1000;
                int emsmessageTimerInterval = 7 * 24 * 60 * 60 * 1000;
                int cloudTimerDelay = 10 * 60 * 1000;
                int cloudTimerInterval = 24 * 60 * 60 * 1000;
                // The configuration sets all of them, and both retry fields, through the out
                // parameters (its own defaults where it holds no value).
                ConfigManager.GetEMSTimerIntervals(out startDelay, out firstTimerDelay, out emsmessageTimerInterval, out cloudTimerDelay, out cloudTimerInterval, out RetryStart, out RetryFeature);

                // The first startup attempt comes after startDelay, then repeats every RetryStart
                // (10 minutes by default) until a send succeeds.
                startupMessageTimer = new Timer(StartupEMSMessageCallback, null, startDelay, RetryStart);

                emsMessageTimer = new Timer(EMSMessageTimerCallback, null, firstTimerDelay, emsmessageTimerInterval);

                // No retry schedule here: a run with no target is skipped and the next attempt is
                // a full day later.
                dailyCloudCheckTimer = new Timer(CloudDailyCheckCallback, null, cloudTimerDelay, cloudTimerInterval);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Initialize Timers failed", ex);
            }
        }

        private void CloudDailyCheckCallback(object stateInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                lock (dailyCloudCheckTimer)
                {
                    // The text is only a prefix for the "waiting for cache" event message.
                    var file = GetStorageSystemForEMS("cloud daily ");
                    if (file == null)
                    {
                        // no storage systems
                        PelnetiaLogger.LogInfo("no storage system for cloud EMS");
                        return;
                    }
                    PelnetiaLogger.LogInfo("Sending cloud EMS message");
                    UsageHelper.SendCloudEMSMessage(file);
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("daily cloud check timer callback error " + ex.Message + " : inner : " + (ex.InnerException != null ? ex.InnerException.Message : " no inner message"));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the address to send EMS messages to, or null when the cache is not ready or no
        /// ONTAP system is known. It picks the first ONTAP system, and from it the first IP address
        /// or, if none, its name; for example a system with no addresses yields its name.
        /// </summary>
        private string GetStorageSystemForEMS(string message)
        {
            // get cache
            if (!cacheInitialized)
            {
                // log to event
                if (!loggedCache)
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 24, 120, (message + " message timer, waiting for cache to initialize"));
                    loggedCache = true;
                }
                return null;
            }
            loggedCache = false;

            var storageSystems = StorageSystemManager.ONTAPStorageSystems;
            // Checked only after the cache gate, so an empty list here means the cache is loaded
            // but holds no ONTAP systems.
            if (storageSystems.Count() == 0)
            {
                // log to event
                if (!loggedFiler)
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 24, 120, "no DataONTAP storage systems");
                    loggedFiler = true;
                }
                return null;
            }
            loggedFiler = false;

            // get ip
            SDStorageSystemId sdss = storageSystems.First();
            var fileForEMS = (sdss.IPAddresses.Count() > 0) ? sdss.IPAddresses.First().ToString() : sdss.Name;

            PelnetiaLogger.LogInfo("returning file for EMS " + fileForEMS);
            return fileForEMS;
        }

        private void StartupEMSMessageCallback(object stateInfo)
        {
            try
            {
                // only log in the startup timer does not need to know if we have a storage system or not
                if (!startupTimerRetry)
                {
                    PelnetiaLogger.LogBeginFunction();
                }
                // The lock on the timer object serializes overlapping ticks, so at most one
                // startup message is sent before the timer is stopped.
                lock (startupMessageTimer)
                {
                    var fileForEMS = GetStorageSystemForEMS("startup");
                    if (fileForEMS == null)
                    {
                        // no DataOnTAP storage systems
                        if (!startupTimerRetry)
                        {
                            PelnetiaLogger.LogInfo("no storage system found, going into retry, log messages supressed");
                        }
                        // Set before the finally block runs, so once retrying has begun the
                        // end-of-function log is skipped along with later begin logs.
                        startupTimerRetry = true;
                        return;
                    }

                    // found DataONTAP storage system
                    startupTimerRetry = false;
                    PelnetiaLogger.LogInfo("sending startup EMS message, disabling this timer");
                    // If this send throws, the timer is not stopped below, so the next tick tries
                    // again after RetryStart.
                    UsageHelper.SendStartupEMSMessage(fileForEMS);
                    // turn off the timer
                    startupMessageTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("startup timer callback error " + ex.Message + " : inner : " + (ex.InnerException != null ? ex.InnerException.Message : " no inner message"));
            }
            finally
            {
                if (!startupTimerRetry)
                {
                    PelnetiaLogger.LogEndFunction();
                }
            }
        }

        public void EMSMessageTimerCallback(object stateInfo)
        {
            try
            {
                // The retry flag is read and changed only inside this lock, so two ticks cannot
                // both switch the schedule.
                lock (emsMessageTimer)
                {
                    // need to do this here while we are locked
                    // only log in the startup timer does not need to know if we have a storage system or not

                    if (!timerIntervalChanged)
                    {
                        PelnetiaLogger.LogBeginFunction();
                    }

                    var fileForEMS = GetStorageSystemForEMS("ems");
                    if (fileForEMS == null)
                    {
                        // no DataOnTAP storage systems
                        if (!timerIntervalChanged)
                        {
                            PelnetiaLogger.LogInfo("no storage system found, going into retry, log messages supressed");
                            timerIntervalChanged = true;
                            // the EMS message timer interval is 7 days, which is too long to retry if we aren't sure we have sent the message
                            emsMessageTimer.Change(60 * 1000, RetryFeature);
                        }
                        // if we are already in this retry state, just return
                        return;
                    }

                    // found DataONTAP storage system
                    if (timerIntervalChanged)
                    {
                        // reset back to the original timer interval, we were just retrying waiting for a DataONTAP storage system
                        emsMessageTimer.Change(emsTimerInterval, emsTimerInterval);
                        PelnetiaLogger.LogInfo("storage system found, continuing, log messages re-enabled");
                        timerIntervalChanged = false;
                    }

                    // Runs while the timer lock is still held, so the next tick waits until the
                    // counts are gathered and sent.
                    GenerateInfoForEMSMessage(fileForEMS);
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("timer callback error {0} : inner : {1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : " no inner message"));
            }
            finally
            {
                if (!timerIntervalChanged)
                {
                    PelnetiaLogger.LogEndFunction();
                }
            }
        }

        /// <summary>
        /// Gathers the number of storage systems of each kind and the cluster size, then starts
        /// feature tracking and sends the usage message to ipOrDNS. Failures are logged and not
        /// rethrown, so a callback that calls this carries on.
        /// </summary>
        internal void GenerateInfoForEMSMessage(string ipOrDNS)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                int controllerCount = StorageSystemManager.StorageSystems.Count();
                int eSeriesStorageCount = StorageSystemManager.ESeriesStorageSystems.Count();
                int flashRayStorageCount = StorageSystemManager.FlashrayStorageSystems.Count();

                ClusterHelper helper = new ClusterHelper();
                string clusterName;
                List<string> clusterNodes;
                bool clustered = helper.IsClusterSystem(out clusterName, out clusterNodes);
                // A host that is not clustered reports size 0; a two-node cluster reports 2.
                int clusterSize = clustered ? clusterNodes.Count() : 0;

                // Using EMS Stats to Track File system DSC
                DataMiningHelper.InitializeFeatureTracking(ipOrDNS);
                UsageManager.SendEmsMessage(ipOrDNS, null, controllerCount, clusterSize, eSeriesStorageCount, flashRayStorageCount);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("timer callback error {0} : inner : {1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : " no inner message"));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Disposes all three timers, taking each timer's lock first so that a callback still
        /// running on it finishes before it is disposed.
        /// </summary>
        internal void Uninitialize()
        {
            // Dispose timers
            var timers = new Timer[] { emsMessageTimer, dailyCloudCheckTimer, startupMessageTimer };
            foreach (var timer in timers)
            {
                try
                {
                    // A timer that was never created is null, so lock throws; the empty catch
                    // swallows it and the remaining timers are still disposed.
                    lock (timer)
                    {
                        timer.Dispose();
                    }
                }
                catch
                {
                }
            }
        }
    }
}
