/*
 * Deletes a clone by name after a confirmation prompt and a check that the clone exists.
 * ProcessRecord asks ShouldProcess and records the answer in bShouldContinue. If confirmed,
 * RemoveClone queries CloneManagementProxy.GetClone, then sends DeleteClone and keeps the response
 * in a field. EndProcessing reads both fields and writes the delete job to the pipeline only when
 * the operation was confirmed and a response exists.
 */
using SMCoreContracts;
using SmPSSnapin;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System;
using System.Management.Automation;

namespace SmPSSnapin
{
    [Cmdlet("Remove", "SmClone", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    public class SmRemoveClone : SnapManager.PSModule.PSCmdLetBase
    {
        #region Parameters

        /// <summary>
        /// Position 0 lets the name be given without -CloneName. -clone also works.
        /// </summary>
        [Alias(new string[] { "clone" })]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = false, HelpMessage = "Name of clone to be deleted")]
        public string CloneName
        {
            get;
            set;
        }

        #endregion

        private bool bDisposed = false;
        /// <summary>
        /// Reset on every ProcessRecord call, so EndProcessing sees the answer for the last input
        /// record.
        /// </summary>
        private bool bShouldContinue;
        /// <summary>
        /// Stays null when RemoveClone is never reached or fails before DeleteClone returns.
        /// </summary>
        private SmDeleteCloneResponse response = null;

        #region Overloaded Methods



        /// <summary>
        /// Begins the processing operation
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteVerbose("Starting Remove-SmClone.");
            LogUtility.WriteLog("Starting Remove-SmClone.");
        }
        
        protected override void ProcessRecord()
        {
            ShouldProcessReason reason = ShouldProcessReason.None;
            string Operation = MyInvocation.MyCommand.Name;
            
          
            // The same resource text serves as both description and warning, and the command name
            // serves as the caption. Because ConfirmImpact is High, the default confirmation
            // preference prompts the user.
            string target = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("IDS_CMDLET_REMOVE_CLONE");
            // Returns false with reason WhatIf when -WhatIf is given, and false when the user
            // declines. Both cases take the else branch and only log.
            bShouldContinue = ShouldProcess(target, target ?? "", Operation, out reason);
            if (bShouldContinue == true)
            {
                try
                {
                    base.ProcessRecord();
                    string message = string.Format("ProcessRecord {0} - Begin", Operation);
                    WriteVerbose(message);
                    WriteDebug(message);
                    LogUtility.WriteLog(message);

                    RemoveClone();
                    WriteDebug(string.Format("Done with {0} deletion", Operation));
                    LogUtility.WriteLog(string.Format("Done with {0} deletion", Operation));
                }
                catch (Exception ex)
                {
                    LogUtility.WriteLog(eLogLevel.Error, "Remove-SmClone failed reason = " + ex.Message);

                    // Terminating errors raised inside RemoveClone are exceptions too, so they are
                    // caught here and raised again with the same message.
                    ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }
                finally
                {
                    // Runs whether or not the delete failed.
                    WriteVerbose("ProcessRecord Remove-SmClone - End");
                }
            }
            else
            {
                WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
            }
        }


        /// <summary>
        /// Called when the user stops the command, for example with Ctrl+C. It only marks the
        /// cmdlet as disposed and writes the completion messages.
        /// </summary>
        protected override void StopProcessing()
        {
            Dispose();
            WriteVerbose("Completed Remove-SmClone.");
            WriteDebug("Completed Remove-SmClone.");
        }
        
        /// <summary>
        /// End processing
        /// </summary>
        protected override void EndProcessing()
        {
            // Nothing is written when the operation was declined or skipped.
            if (bShouldContinue == true)
            {
                WriteVerbose("Completed Remove-SmClone.");
                WriteDebug("Completed Remove-SmClone.");
                if (response != null)
                {
                    // Only the Job of the delete response is output, not the whole response.
                    WriteObject(response.Job);
                }
                Dispose();
            }
        }

        /// <summary>
        /// Only sets bDisposed. It releases nothing.
        /// </summary>
        public void Dispose()
        {
            bDisposed = true;
        }
        #endregion

        #region Remove Clone
        private void RemoveClone()
        {
            try
            {
                //  Check if the clone exists.
                //  If successful, go ahead and delete it
                //
                LogUtility.WriteLog("RemoveClone Enter");
                // The lookup request carries only the clone name and the session token.
                SmGetCloneRequest request = new SmGetCloneRequest();
                
                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
            
                
                request.Clone = new SmClone();
                request.Clone.CloneName = CloneName;
                SmGetCloneResponse getResponse = ProxyFactory.CloneManagementProxy.GetClone(request);

                // A zero count means no clone matched the name. The exception below is turned into
                // a terminating error by this method's catch.
                if (getResponse.Clones.Count == 0)
                {
                    throw new Exception("Clone " + CloneName + " does not exist");
                }
                
                SmDeleteCloneRequest deleteRequest = new SmDeleteCloneRequest();
                // A new SmClone holding just the name identifies the clone to delete, rather than
                // the object returned by GetClone.
                SmClone clone = new SmClone();
                clone.CloneName = CloneName;
                deleteRequest.clones.Add(clone);
                deleteRequest.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
                // Stored in the field so that EndProcessing can write the job.
                response = ProxyFactory.CloneManagementProxy.DeleteClone(deleteRequest);

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("RemoveClone failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
            // Reached only on success, because ThrowTerminatingError in the catch does not return.
            LogUtility.WriteLog("RemoveClone Exit"); 
        }
        #endregion
    }
}
