using System;
using SMCoreContracts;
using SnapDrive.HostUtilities.ClusApi;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Adds a disk to the cluster through the native cluster API, in the Available Storage group,
    /// owned by the local node.
    /// </summary>
    public class ClusapiClusterResourceManager : IClusterResourceManagementStrategy
    {
        /// <summary>
        /// This field is overwritten by every AddClusterDisk call, so calls on the shared instance
        /// from GetStrategy can replace each other's handle.
        /// </summary>
        private Cluster cluster;

        public AddClusterDiskResponse AddClusterDisk(AddClusterDiskRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                string friendlyName = string.Empty;

                // we take diskSignature for MBR or DiskID for GPT
                var bGpt = false;
                // A non-empty Guid marks a GPT disk, which the cluster identifies by DiskIdGuid;
                // otherwise it is MBR and identified by DiskSignature.
                if (!string.IsNullOrEmpty(request.Disk.Guid))
                {
                    PelnetiaLogger.LogTrace("GPT");
                    bGpt = true;
                }
                else
                {
                    PelnetiaLogger.LogTrace("MBR");

                }

                cluster = Cluster.Open();

                // check whether the cluster group 'Available Storage' is running on the local node ..
                var clusterGroup = cluster.GetGroup(Pelnetia.Common.Infrastructure.ClusterManagement.ResourceTypes._cluster_available_storage_group);
                var clusterGroupStatus = clusterGroup.GetStatus();

                // if the group is owned by another node, we need to move it to the local node ..
                if (String.Compare(clusterGroupStatus.NodeName, Environment.MachineName, true) != 0)
                {
                    var currentNode = cluster.GetNode(Environment.MachineName);
                    clusterGroup.Move(currentNode);
                }

                // create the new disk object
                friendlyName = "Disk " + request.Disk.Path;
                var result = new AddClusterDiskResponse();
                result.Path = friendlyName;

                // The name is "Disk " plus the request path, so adding the same path twice tries
                // to create a resource with the same name.
                var resource = clusterGroup.CreateResource(friendlyName, ResourceTypes._disk);
                var propNameIdentifier = string.Empty;
                var propValueIdentifier = string.Empty;

                if (bGpt == true)
                {
                    propNameIdentifier = "DiskIdGuid";
                    // The property value takes the GUID inside braces, for example "{1234-...}"
                    // from "1234-...".
                    propValueIdentifier = "{" + request.Disk.Guid + "}";
                    PelnetiaLogger.LogTrace(string.Format("{0}: {1}", propNameIdentifier, propValueIdentifier));
                    resource.SetPrivateProperty(propNameIdentifier, propValueIdentifier);
                }
                else
                {
                    propNameIdentifier = "DiskSignature";
                    PelnetiaLogger.LogTrace(string.Format("{0}: {1}", propNameIdentifier, request.Disk.Signature.Value));
                    // Signature is nullable here, and .Value throws when it is null. That
                    // exception is wrapped as PelnetiaClusterDiskException below.
                    resource.SetPrivateProperty(propNameIdentifier, request.Disk.Signature.Value);
                }

                var resourceStatus = resource.GetStatus();

                // bring the disk online ..
                if (resourceStatus.State == SnapDrive.HostUtilities.ClusApi.CLUSTER_RESOURCE_STATE.ClusterResourceOffline)
                {
                    resource.Online();
                }
                return result;
            }
            catch (PelnetiaException ex)
            {
                // PelnetiaException is passed on without being wrapped or logged again; "throw ex"
                // resets its stack trace.
                throw ex;
            }
            catch (Exception ex)
            {
                var exception = new PelnetiaClusterDiskException(ex);
                PelnetiaLogger.LogError(exception);
                throw exception;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
