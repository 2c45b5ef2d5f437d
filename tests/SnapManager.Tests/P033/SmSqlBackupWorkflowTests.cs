using System.Linq;
using SMCoreContracts;
using SnapMgrCoreService.Workflows;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// The SQL backup workflow as SmBackupWorkflowFactory builds it for a host whose plug-in is SMSQL, and the
    /// steps that its grouping runs. No SQL Server is here.
    /// </summary>
    public class SmSqlBackupWorkflowTests
    {
        [Fact]
        public void AFullBackupPolicyWithoutABatchSizeGroupsTheDatabasesByTheDefaultBatchSize()
        {
            var request = new SmCreateBackupRequest { ProtectionGroup = new SmProtectionGroup(), Policy = new SmPolicy() };
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL });
            request.Policy.AppPolicies.Add(new SmSqlPolicy { SmSqlBackupType = SmSqlBackupType.FullBackup, MaxDbConcurrentBackup = null });
            var workflow = SmBackupWorkflowFactory.Create(request);
            workflow.Initialize(request);

            workflow.Activities.Single(activity => activity.Name == "Creating SQL Backup").Execute(workflow.WorkflowContext, request);

            Assert.Equal(35, workflow.WorkflowContext.GetValueOrDefault("DatabasePerGroup", 0));
        }
    }
}
