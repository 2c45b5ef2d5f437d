/*
 * Handles ALUA path requests by passing repair and query calls to ALUAManagement, and by starting,
 * re-timing or stopping a periodic repair timer. Each public method first builds a response whose
 * Result has SDError 0. It throws a PelnetiaException for a null request. It then turns any
 * exception into that response's Result with SDError 102, so errors come back in the response and
 * do not escape. The timer is addressed through TimerHelper by TimerHelperTypes.Alua.
 * SetSdAluaPaths turns it on or off, and each tick runs AluaTimerCallback, which calls
 * AluaStateMonitor and swallows any failure.
 */
using SMCoreContracts;
using System;
using System.Collections.Generic;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// The class has no fields, so all timer state lives in TimerHelper under the Alua key.
    /// </summary>
    public class SDAluaManagementServiceProvider : SDAluaManagement
    {
        public SMCoreContracts.RepairSdAluaPathsResponse RepairSdAluaPaths(SMCoreContracts.RepairSdAluaPathsRequest request)
        {
            SMCoreContracts.RepairSdAluaPathsResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The response is built before the null check, so both catch blocks below have an
                // object to write the error into.
                response = new RepairSdAluaPathsResponse();
                response.Result = new SDMessage();
                response.Result.SDError = 0;

                if (null == request)
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException("Invalid input specified for setting active/optimize path of alua disk", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaEx);

                    throw pelnetiaEx;
                }

                // On success the pre-built response is replaced by the one ALUAManagement returns,
                // Result included.
                response = ALUAManagement.RepairSdAluaPaths(request);
            }
            catch (PelnetiaException pelnetiaEx)
            {
                PelnetiaLogger.LogError(pelnetiaEx);
                // PelnetiaException can be assigned to Result, so the exception itself travels
                // back to the caller. SDError is then forced to 102, whatever it held before.
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                // A non-Pelnetia exception is wrapped with the original as its cause, so the
                // caller sees the same Result shape and code 102.
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to set active/optimize path of alua disk", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SMCoreContracts.GetSdAluaPathsResponse GetSdAluaPaths(SMCoreContracts.GetSdAluaPathsRequest request)
        {
            SMCoreContracts.GetSdAluaPathsResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new GetSdAluaPathsResponse();
                response.Result = new SDMessage();
                response.Result.SDError = 0;

                if (null == request)
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException("Invalid input specified for getting alua-enabled disks", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaEx);

                    throw pelnetiaEx;
                }

                // As with repair, the returned response fully replaces the one built above.
                response = ALUAManagement.GetSdAluaPaths(request);
            }
            catch (PelnetiaException pelnetiaEx)
            {
                PelnetiaLogger.LogError(pelnetiaEx);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to get alua-enabled disks", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public SMCoreContracts.SetSdAluaPathsResponse SetSdAluaPaths(SMCoreContracts.SetSdAluaPathsRequest request)
        {
            SMCoreContracts.SetSdAluaPathsResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new SetSdAluaPathsResponse();
                response.Result = new SDMessage();
                response.Result.SDError = 0;

                if (null == request)
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException("Invalid input specified for enabling/disabling ALUA state monitor", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaEx);

                    throw pelnetiaEx;
                }

                // A TimerInterval of 0 stops the monitor. Any other value is taken as minutes; for
                // example, 5 gives TimeSpan.FromMinutes(5) between repair runs.
                if (0 == request.TimerInterval)
                {
                    // Disable ALUA state monitor
                    PelnetiaLogger.LogTrace("Disable ALUA state monitor");

                    TimerHelper.Stop(TimerHelperTypes.Alua);
                }
                else
                {
                    // The bool from Start only chooses which trace line is written. Per those
                    // messages, true means a fresh start and false means the interval of a running
                    // monitor was changed.
                    if (TimerHelper.Start(TimerHelperTypes.Alua,
                       AluaTimerCallback, TimeSpan.FromMinutes(request.TimerInterval)))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Start ALUA state monitor with time interval {0} minute(s)", request.TimerInterval));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("Change ALUA state monitor time to time interval {0} minute(s)", request.TimerInterval));
                    }
                }

                // Echoes the requested interval, 0 included. This line is skipped if an earlier
                // step throws.
                response.TimerInterval = request.TimerInterval;
            }
            catch (PelnetiaException pelnetiaEx)
            {
                PelnetiaLogger.LogError(pelnetiaEx);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to enable/disable ALUA state monitor", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// The timer's state argument is not used.
        /// </summary>
        private void AluaTimerCallback(object state)
        {
            // No operation outside need to know the result, need to ensure the exception won't crash the timer and the service.
            try
            {
                // Any exception from the monitor is swallowed here, so a failing repair produces
                // no result anywhere.
                AluaStateMonitor();
            }
            catch { }
        }

        // Add to repair ALUA-enabled disks when the MPIO starts to work after a recover.
        private void AluaStateMonitor()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SMCoreContracts.RepairSdAluaPathsResponse response = null;
                // Builds a request with an empty MountPaths list, so it names no particular paths.
                // The returned response is not examined.
                response = ALUAManagement.RepairSdAluaPaths(new RepairSdAluaPathsRequest{
                    MountPaths = new List<string>()});
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // Failures are only logged and not rethrown, so these paths return normally to
                // AluaTimerCallback.
                PelnetiaLogger.LogError(pelnetiaEx);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to repair ALUA paths of disks", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }
}
