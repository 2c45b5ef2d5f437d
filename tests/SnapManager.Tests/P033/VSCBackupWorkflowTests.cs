/*
 * This test builds the VSC backup workflow for an SDW host and runs only its SnapshotActivity. It
 * seeds the context with discovery and metadata as the earlier steps leave them, with a dataset
 * mapping two VMs. It then checks that the snapshot step keeps the discovered names in place.
 */
using System.Linq;
using SMCoreContracts;
using SnapMgrCoreService.Workflows;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// The VSC backup workflow as SmBackupWorkflowFactory builds it for a host whose plug-in is SDW. No plug-in runs
    /// here: the context holds the discovery and the metadata as the steps before the snapshot leave them.
    /// </summary>
    public class VSCBackupWorkflowTests
    {
        [Fact]
        public void TheSnapshotStepRenamesNoDiscoveredVirtualMachineToAnotherResourceOfTheDataset()
        {
            var mapping = new SmHostResourceMapping { HostName = "vm" };
            mapping.AppObjects.Add(new SmObject("vm1", "VM"));
            mapping.AppObjects.Add(new SmObject("vm2", "VM"));
            var request = new SmCreateBackupRequest { BackupName = "b1", Policy = new SmPolicy { Name = "p1" }, ProtectionGroup = new SmProtectionGroup { Name = "ds1" } };
            request.ProtectionGroup.HostResourceMaping.Add(mapping);
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SDW });
            var workflow = SmBackupWorkflowFactory.Create(request);
            workflow.Initialize(request);
            // The job is set after Initialize, as in the other workflow tests.
            request.Job = new SmJob { Id = 1 };
            var discovery = new SmDiscoverResourcesResponse();
            discovery.Resources.Add(new SmResourceResult());
            // Discovery lists vm2 before vm1, the reverse of the mapping's order, so matching them
            // by position would swap their names.
            foreach (string name in new[] { "vm2", "vm1" })
            {
                var vm = new SmVMwareVirtualMachine { Name = name };
                // Each VM gets a volume named after it, such as vm2_vol, so the two storage
                // footprints differ.
                vm.StorageFootprint.StorageSystemResource = new SDStorageVolume { Name = name + "_vol" };
                discovery.Resources[0].OperationResults.Add(new SmObjectOperationResult { Target = vm });
            }
            workflow.WorkflowContext.Set("DISCOVER_RESOURCES", discovery);
            // The metadata holds an empty SmBackup, standing for a plug-in that did reply.
            workflow.WorkflowContext.Set("GET_METADATA", new SmGetMetadataResponse { Backup = new SmBackup() });

            workflow.Activities.OfType<SnapMgrCoreService.Workflows.Activities.VSC.Backup.SnapshotActivity>().Single().Execute(workflow.WorkflowContext, request);

            // The names must come back in discovery order, vm2 then vm1, unchanged.
            Assert.Equal(new[] { "vm2", "vm1" }, discovery.Resources[0].OperationResults.Select(operation => operation.Target.Name));
        }
    }
}
