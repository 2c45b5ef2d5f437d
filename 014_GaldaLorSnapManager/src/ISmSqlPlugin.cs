/*
 * Declares a WCF service contract that merges several inherited plugin, log, clone, policy and
 * settings contracts and adds three operations: repository database migration, live database
 * verification and scheduler task actions. Only VerifyLiveDatabase is also reachable over HTTP, as
 * a POST to the VerifyLiveDatabase URI template.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Logs;
using SnapMgrContracts;

namespace GaldaLor.SnapManager
{
    [ServiceContract]
    public interface ISmSqlPlugin : ISMPlugin,
                        ISMCoreBase,
                        IGetLogs,
                        ISnapMgrCloneService,
                        ISmServiceProvider,
                        ISMPolicy,
                        ISetLogSettings

    {
        #region Repository Migration
        [OperationContract]
        SMResult MigrateRepositoryDataBase(SmProtectRepositoryRequest request);
        #endregion repository migration

        #region Verification
        [OperationContract]
        [WebInvoke(UriTemplate = "VerifyLiveDatabase", Method = "POST")]
        SmVerifyResourcesResponse VerifyLiveDatabase(SmVerifyResourcesRequest request);
        #endregion

        #region Scheduler
        [OperationContract]
        SmSetSchedulerTaskActionResponse SchedulerTaskAction(SmSetSchedulerTaskActionRequest request);
        #endregion
    }
}
