/*
 * After a backup job runs, builds backup info from the create-backup request and the job's result,
 * and puts it in a fresh workflow context under the GET_METADATA key. It then runs
 * RegisterMetadataActivity with that context and the request, and hands back the response
 * unchanged.
 */
using SnapMgrHelper.Event;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows;
using SMCoreContracts;
using SMCoreContracts.Ems;
using SnapMgrCoreService.Workflows.Common;
using SnapMgrCoreService.Workflows.Common.Backup;
using SnapMgrCore.Ems;

using SnapMgrHelper; 

namespace SnapMgrCoreService
{
    public partial class DoNotQueueBackupHandler : JobManager.ISmJobHandler
    {
        public SmResponse PostExecute(SmRequest request, SmResponse response)
        {
            SmCreateBackupRequest smCreateBackupRequest = request as SmCreateBackupRequest;
            SmBackupInfo smBackupInfo = smCreateBackupRequest.GenerateBackupInfo(response.Result);

            SmWorkflowContext context = new SmWorkflowContext();
            context["GET_METADATA"] = smBackupInfo;

            RegisterMetadataActivity activity = new RegisterMetadataActivity();
            activity.Execute(context, request);

            return response;
        }
    }
}
