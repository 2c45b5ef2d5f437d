/*
 * Purges jobs through the job management proxy, selected by a job id and an optional
 * completion-date window. ProcessRecord sends the request built by BuildRequestObject, which
 * rejects an end time earlier than the start time. A nonzero error code in the response, or any
 * exception, ends the cmdlet with a terminating error.
 */
#region Namespace
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using SmCore = SMCoreContracts;
using SnapMgrContract = SnapMgrContracts;
#endregion Namespace

namespace SnapManager.Client.PSModule
{
    /// <summary>
    /// Removes jobs.
    /// </summary>
    // This commandlet remove jobs, job_ results and job_tasks.
    [Cmdlet(VerbsCommon.Remove, "SmJobs")]
    public class RemoveSmFailedJobs : PSCmdLetBase
    {
        #region Cmdlet Parameters
        /// <summary>
        /// Not nullable, so when omitted the request is sent with Job.Id 0.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Job Id.")]
        public int JobId { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Include jobs completed after this date.")]
        public DateTime? StartTime { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Include jobs completed before this date.")]
        public DateTime? EndTime { get; set; }
        #endregion

        #region cmdlet Record Processing Method

        protected override void ProcessRecord()
        {
            try
            {
                string commandletName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting commandlet {0}", commandletName));

                // BuildRequestObject runs first and may throw on a bad date range; that exception
                // lands in the catch below.
                var purgeResponse = ProxyFactory.JobManagementProxyManager.PurgeJobs(BuildRequestObject());
                // Failure is judged by a nonzero _errorCode, not by the message; a null response
                // counts as success.
                if (purgeResponse != null && purgeResponse.Result._errorCode != 0)
                {
                    var terminatingError = new ErrorRecord(new Exception(purgeResponse.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                    ThrowTerminatingError(terminatingError);
                }

                WriteDebug(string.Format("Commandlet {0} ended successfully", commandletName));
            }
            catch (Exception ex)
            {
                SnapMgrContract.LogUtility.WriteLog(SnapMgrContract.eLogLevel.Error, "Remove Failed SmJobs commandlet failed with reason: " + ex.Message);
                var terminatingError = new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this);
                ThrowTerminatingError(terminatingError);
            }
        }
        #endregion

        private SnapMgrContract.JobPurgeRequest BuildRequestObject()
        {
            var request = new SnapMgrContract.JobPurgeRequest();
            request.UserOperationContext.User.Token = Token;
            request.Job.Id = JobId;

            // Only checked when both dates are given. An EndTime equal to StartTime passes, while
            // an EndTime one second earlier throws.
            if (StartTime != null && EndTime != null && EndTime.Value.CompareTo(StartTime.Value) < 0)
            {
                throw new Exception("Specified date range is invalid: EndTime should come after StartTime.");
            }

            // Each date is copied only when supplied, so giving one bound alone leaves the other
            // at the request default.
            if (StartTime != null)
            {
                request.StartTime = StartTime.Value;
            }

            if (EndTime != null)
            {
                request.EndTime = EndTime.Value;
            }

            return request;
        }
    }
}
