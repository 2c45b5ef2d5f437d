/*
 * Queries clones through the clone-management service, filtered by clone, dataset, backup and
 * application object. Each result is passed through CloneInfo.GetCloneInfo before it is written.
 * Every filter is optional, but the request objects are always built, so unset filters travel as
 * null fields inside them. Errors from the service or the proxy become a terminating "Get Clone
 * failed" error, and the verbose end marker is written in every case.
 */
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using System;
using System.Management.Automation;

namespace SnapManager.Client.PSModule
{
    [Cmdlet(VerbsCommon.Get, "SmClone", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class GetClone : SnapManager.PSModule.PSCmdLetBase
    {
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of Clone")]
        public string CloneName { get; set; }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Id of Clone")]
        public string CloneId { get; set; }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of Dataset")]
        public string Dataset { get; set; }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of Backup")]
        public string BackupName { get; set; }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Id of Backup")]
        public string BackupId { get; set; }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Application object")]
        public string AppObjectName
        {
            get;
            set;
        }

        protected override void ProcessRecord()
        {
            try
            {
                WriteVerbose("ProcessRecord - Begin");
                base.ProcessRecord();

                SmGetCloneRequest request = new SmGetCloneRequest();
                // With no parameters at all, every filter field is null, and the service decides
                // what an unfiltered query returns.
                request.Clone = new SmClone { CloneID = CloneId, CloneName = CloneName };
                request.datasetName = Dataset;
                request.Backup = new SmBackup { BackupName = BackupName, BackupId = BackupId };
                // The single AppObjectName value is sent as both the object's Id and its Name.
                request.AppObject = new SmObject { Id = AppObjectName, Name = AppObjectName };
                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
                
                SmGetCloneResponse response = ProxyFactory.CloneManagementProxy.GetClone(request);

                // A non-zero error code is reported as a failure rather than an empty result.
                if (response != null && response.Result._errorCode == 0)
                {
                    // Each clone becomes one pipeline object. A null response skips both branches
                    // and ends with no output and no error.
                    foreach (SmClone clone in response.Clones)
                    {
                        WriteObject(SnapManager.PSModule.CloneInfo.GetCloneInfo(clone));
                    }
                }
                else if (response != null)
                {
                    // The service message is thrown so that the catch below reports it under the
                    // "Get Clone failed" id.
                    throw new Exception(response.Result._message);
                }
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Get Clone failed", ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerbose("ProcessRecord - End");
            }
        }
    }
}
