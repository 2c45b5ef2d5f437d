/*
 * Sends job status requests to the job status service, either on the caller's thread with Post or
 * through a queue that one background task drains with PostAsync. PostAsync and the worker share
 * the queue and the running flag under one lock, so at most one worker runs and queued requests go
 * out in order. Post logs and swallows failures, and SkipUpdate makes every send do nothing.
 */
using System.Collections;
using System;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    public static class SmUpdateJobStatusRequestExtension
    {
        private static readonly Object JobStatusLock = new Object();
        private static readonly Queue StatusQueue = new Queue();
        /// <summary>
        /// True while a worker task is draining the queue. It is set and cleared only under
        /// JobStatusLock.
        /// </summary>
        private static bool bRunning = false;

        public static bool SkipUpdate { get; set; }

        public static void Post(this SmUpdateJobStatusRequest self)
        {
            try
            {
                if (SkipUpdate) return;
                SmsRestHelper.Post<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(self,
                    "JobStatusService.svc", "UpdateJobStatus", false);
            }
            catch (Exception ex)
            {
                SmExceptionHandler.HandleException(ex, "Post");
                return;
            }
        }

        public static void PostAsync(this SmUpdateJobStatusRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, @"Sending Asynchronous update...");
            lock (JobStatusLock)
            {
                StatusQueue.Enqueue(request);
                if (!bRunning)
                {
                    bRunning = true;
                    new Task(PostStatusAsync).Start();
                }
            }
        }

        private static void PostStatusAsync()
        {
            while (true)
            {
                SmUpdateJobStatusRequest request = null;
                lock (JobStatusLock)
                {
                    request = StatusQueue.Dequeue() as SmUpdateJobStatusRequest;
                }

                if (request != null)
                    request.Post();

                lock (JobStatusLock)
                {
                    // The empty check runs under the same lock that PostAsync enqueues under. A
                    // request added now is either seen by this loop or starts a new worker, so
                    // none is left behind.
                    if (StatusQueue.Count == 0)
                    {
                        bRunning = false;
                        break;
                    }
                }
            }
        }
    }
}
