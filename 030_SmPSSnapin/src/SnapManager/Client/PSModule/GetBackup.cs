using System;
using System.Management.Automation;
using System.Text;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SnapMgrCoreResource;

using SMCoreContracts;
using SnapManager.PSModule;

namespace SnapManager.Client.PSModule
{
    /// <summary>
    /// SupportsShouldProcess adds -WhatIf and -Confirm, but this read-only cmdlet never calls
    /// ShouldProcess.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmBackup", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class GetBackup : PSCmdLetBase
    {
        #region Cmdlet parameters
             

        /// <summary>
        /// Gets or sets the name of the backup.
        /// </summary>
        /// <value>The name of the backup.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of Backup")]
        public string BackupName
        {
            get;
            set;
        }

         
        /// <summary>
        /// Gets or sets the id of the backup.
        /// </summary>
        /// <value>The id of the backup.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Id of Backup")]
        public string BackupId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the app object.
        /// </summary>
        /// <value>The name of the app object.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Application object")]      
        public string AppObjectName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the id of the app object.
        /// </summary>
        /// <value>The id of the app object.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Id of the Application object.")]
        public string AppObjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets if the backup is archived (secondary).
        /// </summary>
        /// <value>Whether archived backups are returned.</value>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Get backups that are archieved")]      
        public SwitchParameter Secondary
        {
            get;
            set;
        }


        #endregion


        #region Overrides

        /// <summary>
        /// Execution starts here.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteVerbose("ProcessRecord - Begin");
                // The base ProcessRecord runs first, before the request is built and before Token
                // is read below.
                base.ProcessRecord();

                SmGetBackupRequest request = new SmGetBackupRequest();

                // Name and id are both copied, including nulls. Any combination of them is left
                // for the server to resolve.
                request.Backup.BackupName = BackupName;
                request.Backup.BackupId = BackupId;
                // The application object may be given by name or by id, not both. Giving both
                // throws before any server call.
                if (!string.IsNullOrEmpty(AppObjectName) && !string.IsNullOrEmpty(AppObjectId))
                {
                    throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.APP_RESOURCE_ID_OR_NAME));
                }
                // Only one of these two blocks can run, because of the check above. Each sets the
                // object's name or id, never both.
                if (!string.IsNullOrEmpty(AppObjectName))
                {
                    SmObject appObject = new SmObject();
                    appObject.Name = AppObjectName;
                    request.AppObject = appObject;
                }
                if (!string.IsNullOrEmpty(AppObjectId))
                {
                    SmObject appObject = new SmObject();
                    appObject.Id = AppObjectId;
                    request.AppObject = appObject;
                }

                // A filter is always sent, so IsSecondary is always explicit. It is false when
                // -Secondary is not given.
                request.BackupFilter = new SmBackupFilter();

                // The explicit bool cast is what turns the switch into true or false.
                request.BackupFilter.IsSecondary = (bool)Secondary;
                            
                request.UserOperationContext.User.Token = Token;                        
                 SmGetBackupResponse response = ProxyFactory.BackupProxy.GetBackups(request); 
                // Output is written only when the error code is 0. A nonzero code or a null
                // response writes nothing and raises no error.
                if (response != null && response.Result._errorCode == 0)
                {
                    // This assumes Backups is non-null whenever the error code is 0.
                    foreach (SmBackup smBackup in response.Backups)
                    {
                        // Each backup is converted by BackupInfo.GetBackupInfo before writing, so
                        // callers receive that shape rather than the raw SmBackup.
                        WriteObject(SnapManager.PSModule.BackupInfo.GetBackupInfo(smBackup));
                    }
                }


            }
            catch (Exception exception)
            {
                // Every failure, including the name-and-id conflict, surfaces as one terminating
                // error with the "Backup failed" id.
                ThrowTerminatingError(new ErrorRecord(new Exception(exception.Message), "Backup failed", ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerbose("ProcessRecord - End");
            }
        }


        #endregion

    }
}
