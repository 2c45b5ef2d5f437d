/*
 * These tests build the backup workflow through SmBackupWorkflowFactory for a request whose host
 * lists the SMO plug-in, then run one of its activities directly against the workflow's context.
 * Each test creates and initializes the workflow, then seeds the context or stubs the plug-in
 * before the step runs. The first test seeds Oracle discovery output. The other two point the
 * plug-in's EndpointURI at a local HostService with a canned /SMO/GetMetadata reply, and check
 * that the metadata step fails.
 */
using System.Linq;
using SMCoreContracts;
using SnapManager.Tests.PSmServer;
using SnapMgrCoreService.Workflows;
using SnapMgrCoreService.Workflows.Common.Backup;
using SnapMgrHelper;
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
            // The discovery holds one resource result with one operation result, whose target is
            // an Oracle database listing a single data file.
            discovery.Resources.Add(new SmResourceResult { OperationResults = { new SmObjectOperationResult { Target = new SmOracleDb { arrayOfSmAppFile = new[] { file } } } } });
            workflow.WorkflowContext.Set("DISCOVER_RESOURCES", discovery);
            // The same response goes under both keys, but the step leaves a
            // SmDiscoverResourcesRequest under SMO_DISCOVER_RESOURCES, which the test reads back.
            workflow.WorkflowContext.Set("SMO_DISCOVER_RESOURCES", discovery);

            SMResult result = workflow.Activities.Single(activity => activity.Name == "Verify Oracle Discovery").Execute(workflow.WorkflowContext, request);

            Assert.False(result.Failed(), result.Message);
            var fileDiscovery = workflow.WorkflowContext.Get<SmDiscoverResourcesRequest>("SMO_DISCOVER_RESOURCES");
            // Assert.Same requires the exact SmAppFile instance from the Oracle database, so an
            // equal copy would fail.
            Assert.Same(file, fileDiscovery.ResourceInfo.Single().Resources.Single());
        }

        [Fact]
        public void PreparingTheBackupsFailsWhenTheOraclePluginSendsNoMetadata()
        {
            var request = new SmCreateBackupRequest();
            using (var smo = new HostService())
            {
                // The canned metadata response has no Backup set, which is the "no metadata" case
                // this test names.
                smo.Replies["/SMO/GetMetadata"] = SmSerializer.Serialize(new SmGetMetadataResponse(), true);
                // The endpoint carries the HostService's port, so the step's call to the plug-in
                // reaches the canned reply.
                request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMO, EndpointURI = string.Format("http://localhost:{0}/SMO", smo.Port) });
                var workflow = SmBackupWorkflowFactory.Create(request);
                workflow.Initialize(request);

                // Single() also fails the test if the workflow holds no
                // MetadataObjectBuilderActivity or more than one.
                SMResult result = workflow.Activities.OfType<MetadataObjectBuilderActivity>().Single().Execute(workflow.WorkflowContext, request);

                Assert.True(result.Failed(), result.Message);
            }
        }

        [Fact]
        public void PreparingTheBackupsFailsWhenTheVirtualizationCoBackupHasNoMetadata()
        {
            var request = new SmCreateBackupRequest { Policy = new SmPolicy { Name = "p1" }, ProtectionGroup = new SmProtectionGroup { Name = "ds1" } };
            using (var smo = new HostService())
            {
                // Unlike the previous test, this reply carries an empty SmBackup, so the plug-in
                // does send metadata.
                smo.Replies["/SMO/GetMetadata"] = SmSerializer.Serialize(new SmGetMetadataResponse { Backup = new SmBackup() }, true);
                request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMO, EndpointURI = string.Format("http://localhost:{0}/SMO", smo.Port) });
                var workflow = SmBackupWorkflowFactory.Create(request);
                workflow.Initialize(request);
                // The job is set after Initialize, so the context is built from a request that has
                // no job yet.
                request.Job = new SmJob { Id = 1 };

                SMResult result = workflow.Activities.OfType<MetadataObjectBuilderActivity>().Single().Execute(workflow.WorkflowContext, request);

                Assert.True(result.Failed(), result.Message);
                // A failed step must not leave a SmBackupInfo under GET_METADATA.
                Assert.IsNotType<SmBackupInfo>(workflow.WorkflowContext.Get("GET_METADATA"));
            }
        }
    }
}
