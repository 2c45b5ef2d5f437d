/*
 * Tracks one asynchronous WMI operation through a ManagementOperationObserver: progress events are
 * logged, and the Completed handler stores the final status and sets a manual-reset event that
 * Wait blocks on. Only Initialize attaches the handlers, and only the string constructor calls it;
 * with the parameterless constructor, Initialize must be called before the operation starts or
 * Wait never returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Threading;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.WMI
{
    [ExcludeFromCodeCoverage]
    public class WMIObserver
    {
        public ManagementStatus status;
        public ManualResetEvent signal;
        public string m_strOp;
        public ManagementOperationObserver m_Listener;

        public WMIObserver()
        {
            signal = new ManualResetEvent(false);
            m_Listener = new ManagementOperationObserver();
            m_strOp = string.Empty;
        }

        public WMIObserver(string strOp)
        {
            signal = new ManualResetEvent(false);
            m_Listener = new ManagementOperationObserver();
            Initialize();
            m_strOp = strOp;
        }

        public void Initialize()
        {
            // Each call adds the handlers again, so calling Initialize twice makes every event run
            // twice.
            m_Listener.Completed += m_Listener_Completed;
            m_Listener.ObjectPut += m_Listener_ObjectPut;
            m_Listener.ObjectReady += m_Listener_ObjectReady;
            m_Listener.Progress += m_Listener_Progress;
        }

        public void m_Listener_Progress(object sender, ProgressEventArgs e)
        {
            try
            {
                int percentComplete = -1;
                try
                {
                    // Current is widened to long before multiplying by 100 so the product cannot
                    // overflow int; Current 3 of UpperBound 4 gives 300 / 4 = 75. An UpperBound of
                    // zero throws, leaving -1, so no percentage is logged.
                    percentComplete = (int)((long)e.Current * 100 / e.UpperBound);
                }
                catch (Exception)
                {
                    percentComplete = -1;
                }

                if (percentComplete != -1)
                {
                    string message = string.Format("Operation: {0} [{1}% complete]", m_strOp, percentComplete);
                    PelnetiaLogger.LogTrace(message, null, null);
                }

                if (!string.IsNullOrEmpty(e.Message))
                {
                    PelnetiaLogger.LogTrace(string.Format("{0} : {1} ", m_strOp, e.Message), null, null);
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Error in observer listener", ex, null);
            }
        }

        public void m_Listener_ObjectReady(object sender, ObjectReadyEventArgs e)
        {
        }

        public void m_Listener_ObjectPut(object sender, ObjectPutEventArgs e)
        {
        }

        public void Wait()
        {
            try
            {
                // Blocks with no timeout until the Completed handler sets the signal; any
                // exception from the wait is swallowed.
                signal.WaitOne();
            }
            catch (Exception)
            {
            }
        }

        public void m_Listener_Completed(object sender, CompletedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // A null argument keeps the previous status.
                    status = e.Status;
                }
                // The signal is set before logging, so the waiter is released even if logging
                // fails; it is never reset, so later Wait calls return at once.
                signal.Set();

                string message = string.Format("Operation: {0} completed (status: {1})]", m_strOp, status.ToString());
                PelnetiaLogger.LogTrace(message, null, null);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("SMWMIObserver::m_Listener_Completed with error", ex, null);
            }
        }
    }
}
