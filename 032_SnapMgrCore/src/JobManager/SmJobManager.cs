/*
 * Runs jobs kept in a persistent SmQueue and tracks each one through the statuses New, Queued,
 * Running, Completed and Retry. AddJob stores a request and asks the consumer whether it can run
 * now; it then starts the job on a thread-pool thread, deletes it, or marks it Queued. A timer
 * later offers every Queued request to the consumer again. ExecuteAndUpdateQueue runs a job and,
 * depending on the outcome, removes it or returns it to Queued. Most status changes are written
 * back through SmQueue.Update, so the stored copy shows the monitor which jobs it may pick up.
 */
using System;
using System.Threading;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace JobManager
{
    public class SmJobManager
    {
        public SmJobManager(String qPath, ISmJobManagerConsumer consumerImpl)
        {
            if (String.IsNullOrEmpty(qPath))
                throw new System.ArgumentException("qPath cannot be null or empty");

            if (null == consumerImpl)
                throw new System.ArgumentNullException();

            // The queue is opened or created before the timer exists because the timer callback
            // reads it; the first tick comes InitialWaitTime after construction.
            _jobQ = new SmQueue(qPath);
            // monitor the Q
            _jobQMonitor = new Timer(_monitorQ, null, InitialWaitTime, WakeUpInterval);
            _consumerImpl = consumerImpl;
        }


        /// <summary>
        /// Utility method which executes the request, and based on the job status, takes 
        /// appropriate action on the request.
        /// </summary>
        /// <param name="request"></param>
        private void ExecuteAndUpdateQueue(SmRequest request)
        {
            // The job id is read null-safely so that -1 can serve as the log job id, and the
            // finally block can close that log file, even when the request or its Job is null.
            long jobId = request == null || request.Job == null ? -1 : request.Job.Id;
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, String.Format("Executing job {0}", request.Job.Id), null);
                // Running is stored before the consumer executes the job, so the monitor, which
                // takes only Queued entries, does not start it a second time.
                request.Job.Status = SmJobStatus.Running;
                _jobQ.Update(request);

                SmResponse response = _consumerImpl.Execute(request);
                // Any status other than Completed or Retry leaves the stored entry as it was saved
                // before the run, marked Running.
                if (response.Job.Status == SmJobStatus.Completed)
                {
                    LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, String.Format("Job completed, removing from queue"), null);
                    _jobQ.Remove(request);
                }
                else if (response.Job.Status == SmJobStatus.Retry)
                {
                    LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, String.Format("retrying job"), null);
                    // Setting the job back to Queued lets the next monitor tick offer it to the
                    // consumer again.
                    request.Job.Status = SmJobStatus.Queued;
                    _jobQ.Update(request);
                }
            }
            catch (Exception ex)
            {
                SmExceptionHandler.HandleException(ex, "ExecuteAndUpdateQueue");
                // A job whose run threw is taken off the queue like a finished one; left there as
                // Running, the monitor would never pick it up again.
                if (request != null && request.Job != null)
                {
                    try
                    {
                        _jobQ.Remove(request);
                    }
                    catch (Exception removeEx)
                    {
                        SmExceptionHandler.HandleException(removeEx, "ExecuteAndUpdateQueue");
                    }
                }
            }
            finally
            {
                // The per-job log file is closed on every path, including after an exception.
                LogUtility.CloseJobFile(jobId);
            }
        }


        /// <summary>
        /// Utility Method to call Add on Q and Start a task which will process the request
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public SmResponse AddJob(SmRequest item)
        {
            // The job is stored as New, a status the monitor ignores, while CanExecute is deciding
            // what to do with it.
            item.Job.Status = SmJobStatus.New;
            // The response wraps the request as it stands now; later status changes are not waited
            // for, and exceptions from Add or CanExecute go to the caller.
            var response = new SmResponse(item);

            LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, "Adding job to queue", null);
            _jobQ.Add(item);
            LogUtility.WriteLog("Job added to queue");
            
            var status = _consumerImpl.CanExecute(item);
            LogUtility.WriteLog("Can execute completed " + status);

            switch (status)
            {
                // On eSuccess the job runs on a pool thread and AddJob returns at once; the stored
                // copy stays New until ExecuteAndUpdateQueue marks it Running.
                case SmStatus.eSuccess:
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        ExecuteAndUpdateQueue(item);
                    });
                    break;

                // OkToDelete removes the stored request without running it.
                case SmStatus.OkToDelete:
                    _jobQ.Remove(item);
                    break;

                // Every other status parks the job as Queued so the timer retries it later.
                default:
                    item.Job.Status = SmJobStatus.Queued;
                    _jobQ.Update(item);
                    break;
            }
            return response;
        }

        /// <summary>
        /// Monitors the Job Q
        /// </summary>
        /// <param name="state"></param>
        private void _monitorQ(Object state)
        {
            // Each entry is rebuilt from the queue's messages, so status changes below act on this
            // copy and reach the queue only through Update.
            var queuedRequests = _jobQ.GetQueuedRequests();
            queuedRequests.ForEach(queuedRequest =>
            {
                try
                {
                    // Only Queued entries are taken; New and Running ones are left alone so that a
                    // job already in progress is not started twice.
                    if (queuedRequest != null && queuedRequest.Job.Status == SmJobStatus.Queued)
                    {
                        // The job is switched to New and stored before CanExecute is called, so a
                        // timer tick that rereads the queue meanwhile will not select it.
                        queuedRequest.Job.Status = SmJobStatus.New;
                        _jobQ.Update(queuedRequest);

                        if (_consumerImpl.CanExecute(queuedRequest) == SmStatus.eSuccess)
                        {
                            // Running is set only in memory here; ExecuteAndUpdateQueue stores it
                            // when it starts.
                            queuedRequest.Job.Status = SmJobStatus.Running;
                            ThreadPool.QueueUserWorkItem(o =>
                            {
                                ExecuteAndUpdateQueue(queuedRequest);
                            });
                        }
                        else
                        {
                            queuedRequest.Job.Status = SmJobStatus.Queued;
                            _jobQ.Update(queuedRequest);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SmExceptionHandler.HandleException(ex, "_monitorQ");
                    // A failure between storing New and starting the job would otherwise leave it
                    // New for good, so it is put back to Queued; a job that failed in any other
                    // state is left as is.
                    if (queuedRequest != null && queuedRequest.Job.Status == SmJobStatus.New)
                    {
                        try
                        {
                            queuedRequest.Job.Status = SmJobStatus.Queued;
                            _jobQ.Update(queuedRequest);
                        }
                        catch (Exception updateEx)
                        {
                            SmExceptionHandler.HandleException(updateEx, "_monitorQ");
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Constants
        /// </summary>
        public static readonly int DelayInMinutes = 5;
        /// <summary>
        /// 1 * 60 * 1000 * 5 = 300000 ms, so both the first tick and each later tick come after
        /// five minutes.
        /// </summary>
        private static readonly int InitialWaitTime = 1 * 60 * 1000 * DelayInMinutes;
        private static readonly int WakeUpInterval = 1 * 60 * 1000 * DelayInMinutes;

        /// <summary>
        /// Member variables
        /// </summary>
        private SmQueue _jobQ;
        private Timer _jobQMonitor;
        private ISmJobManagerConsumer _consumerImpl;
    } /* End of SmJobManager class */
}
