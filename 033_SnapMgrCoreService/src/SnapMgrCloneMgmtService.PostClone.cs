using SMCoreContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    public partial class SnapMgrCloneMgmtService
    {
        /// <summary>
        /// The clean-up after a clone belongs to the database: the request is passed to the SQL
        /// plug-in's management service on this host, as the clone workflow's own step does.
        /// </summary>
        public SmPostCloneResponse PostClone(SmPostCloneRequest request)
        {
            return RestAdapter.InvokeUrl<SmPostCloneRequest, SmPostCloneResponse>(request, SmPluginCode.SMSQL, "SqlManagementService", "PostClone");
        }
    }
}
