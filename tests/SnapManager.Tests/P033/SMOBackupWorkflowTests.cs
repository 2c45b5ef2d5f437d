using System.Linq;
using SMCoreContracts;
using SnapMgrCoreService.Workflows;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// The SMO backup workflow as SmBackupWorkflowFactory builds it for a host whose plug-in is SMO. No SMO
    /// plug-in runs here: the context holds the Oracle discovery as DiscoverResourcesActivity(SMO) leaves it.
    /// </summary>
    public class SMOBackupWorkflowTests
    {
        [Fact]
        public void VerifyOracleDiscoveryTurnsTheDiscoveredDatabaseFilesIntoAFileDiscoveryRequest()
        {
            var request = new SmCreateBackupRequest();
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMO });
            var workflow = SmBackupWorkflowFactory.Create(request);
            workflow.Initialize(request);
            var file = new SmAppFile { Path = "/oradata/ORCL/system01.dbf" };
            var discovery = new SmDiscoverResourcesResponse();
            discovery.Resources.Add(new SmResourceResult { OperationResults = { new SmObjectOperationResult { Target = new SmOracleDb { arrayOfSmAppFile = new[] { file } } } } });
            workflow.WorkflowContext.Set("DISCOVER_RESOURCES", discovery);
            workflow.WorkflowContext.Set("SMO_DISCOVER_RESOURCES", discovery);

            SMResult result = workflow.Activities.Single(activity => activity.Name == "Verify Oracle Discovery").Execute(workflow.WorkflowContext, request);

            Assert.False(result.Failed(), result.Message);
            var fileDiscovery = workflow.WorkflowContext.Get<SmDiscoverResourcesRequest>("SMO_DISCOVER_RESOURCES");
            Assert.Same(file, fileDiscovery.ResourceInfo.Single().Resources.Single());
        }
    }
}
