/*
 * The plugin code is fixed to SMSQL, so every request gets an SmSqlVerificationWorkflow. The
 * request itself is not read.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows
{
    public class SmVerificationWorkflowFactory
    {
        public static SmWorkflow Create(SMCoreContracts.SmVerifyBackupRequest request)
        {
            var pluginCode = SmPluginCode.SMSQL;
            SmWorkflow workflow = null;
            switch(pluginCode)
            {
                case SmPluginCode.SMSQL:
                    workflow = new SmSqlVerificationWorkflow();
                    break;
                case SmPluginCode.SDW:
                    break;
                case SmPluginCode.SC_SPE:
                    break;
                case SmPluginCode.SMO:
                    break;
            }
            return workflow;
        }
    }
}
