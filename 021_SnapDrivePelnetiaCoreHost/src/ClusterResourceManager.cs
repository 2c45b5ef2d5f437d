/*
 * Adds a disk to a Windows failover cluster through WMI. It calls AddToCluster on the disk object
 * selected by GPT GUID or MBR signature, takes the cluster resource name from the returned object
 * path, and polls that resource until it reports online. If a resource group other than the
 * available-storage group is requested, it then moves the resource into that group. The resource
 * name is returned in response.Path. Failures reach the caller as PelnetiaException, and
 * unexpected errors are wrapped in PelnetiaClusterDiskException.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using System.Management;
using SnapDrive.Pelnetia.Common.Logging;
using System.Threading;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Core.Host
{
    public class ClusterResourceManager : IClusterResourceManagementStrategy
    {
        public AddClusterDiskResponse AddClusterDisk(AddClusterDiskRequest request)
        {
            AddClusterDiskResponse response = new AddClusterDiskResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string disk = string.Empty;
                // A non-empty Guid selects the GPT identifier; otherwise the MBR signature is
                // converted to text and used to select the disk.
                if (!string.IsNullOrEmpty(request.Disk.Guid))
                {
                    PelnetiaLogger.LogTrace("GPT");
                    disk = request.Disk.Guid;
                }
                else
                {
                    PelnetiaLogger.LogTrace("MBR");
                    disk = Convert.ToString(request.Disk.Signature);
                }
                // The identifier is formatted into the WMI object path, and request.Host selects
                // the cluster WMI scope that the object is bound in.
                string queryText = string.Format(WmiQueries.cluster_available_disk_get, disk);
                PelnetiaLogger.LogTrace(queryText);
                // TimeSpan.MaxValue gives both the object fetch and the method call below no
                // practical timeout, so a slow cluster blocks this call rather than failing it.
                ObjectGetOptions objgetOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                ManagementObject diskInputParams = new ManagementObject(WmiQueries._scope_cluster(request.Host), queryText, objgetOptions);
                PelnetiaLogger.LogTrace(string.Format("request.Host: {0}", request.Host));
                ManagementBaseObject addInParams = diskInputParams.GetMethodParameters("AddToCluster");
                InvokeMethodOptions invokeMethodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
                PelnetiaLogger.LogTrace("Invoking AddToCluster");
                ManagementBaseObject diskAddOutputParams = diskInputParams.InvokeMethod("AddToCluster", addInParams, invokeMethodOptions);
               
                // A missing result or a non-string Path is treated as failure; a PelnetiaException
                // raised here passes through the first catch unwrapped.
                if (diskAddOutputParams == null || !(diskAddOutputParams["Path"] is string))
                {
                    PelnetiaException e = new PelnetiaException("Failed to add cluster disk.");
                    PelnetiaLogger.LogError(e);
                    throw e;
                }
                string path = diskAddOutputParams["Path"] as string;
                // Strips the fixed WMI path prefix and any trailing quotes, leaving the resource
                // name; for example MSCluster_Resource.Name="Cluster Disk 3" becomes Cluster Disk
                // 3. A shorter path makes Substring throw, and that is wrapped below.
                response.Path = path.Substring("MSCluster_Resource.Name=\"".Length).TrimEnd('\"');

                ClusterResourceWrapper res = new ClusterResourceWrapper();
                ClusterResource clusterResource = null;
                // Polls once per second. With retryCount 3, there are up to three checks and a
                // sleep after each failed one, then the counter reaches 4 and the loop ends. The
                // do-while makes at least one check even when retryCount is zero or negative.
                int retryCount = ConfigManager.GetCheckDiskOnlineRetryCount();
                int retryCounter = 1;

                PelnetiaLogger.LogTrace(string.Format("Start check if disk came online after adding to Cluster. Max retry is {0}", retryCount));
                bool bOnline = false;
                do
                {
                    clusterResource = null;
                    res.GetResourceData(response.Path, null, out clusterResource);
                    // A resource that cannot be read, or has no name, fails at once and is not
                    // retried.
                    if (clusterResource == null || string.IsNullOrEmpty(clusterResource.strName))
                    {
                        PelnetiaException clusterResourceException = new PelnetiaException("Failed to get cluster disk.");
                        PelnetiaLogger.LogError(clusterResourceException);
                        throw clusterResourceException;
                    }

                    if (clusterResource.state == SdClusterResourceState.ClusterResourceOnline)
                    {
                        bOnline = true;
                        PelnetiaLogger.LogTrace("Disk is online");
                        break;
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("Disk is not online. Thread will sleep for one second before next retry. Disk check online retry counter : {0}", retryCounter));
                        Thread.Sleep(1000);
                        retryCounter++;
                    }
                }
                while (retryCounter <= retryCount);

                // Reaching here without seeing the online state means every check failed, and that
                // is reported as a timeout.
                if (!bOnline)
                {
                    PelnetiaException clusterResourceException = new PelnetiaException("Timeout getting cluster disk to be online.");
                    PelnetiaLogger.LogError(clusterResourceException);
                    throw clusterResourceException;
                }
                PelnetiaLogger.LogTrace(string.Format("Disk resource : {0}", response.Path));
                // The resource is moved only when a group name is given and it differs, ignoring
                // case, from the available-storage group. Otherwise it stays where AddToCluster
                // placed it.
                if (!string.IsNullOrEmpty(request.ResourceGroup)
                    && request.ResourceGroup.ToLower() != ResourceTypes._cluster_available_storage_group.ToLower())
                {
                    ClusterWrapper clusterWrapper = new ClusterWrapper();
                    PelnetiaLogger.LogTrace("Creating resource group .. ");
                    // The group is created on the local machine's node, and its result is not
                    // checked; only the move's result decides success.
                    clusterWrapper.CreateResourceGroup(Environment.MachineName, request.ResourceGroup);
                    PelnetiaLogger.LogTrace("Moving disk resource..");
                    bool bSuccess = clusterWrapper.MoveClusterResource(response.Path, request.ResourceGroup);
                    if (!bSuccess)
                    {
                        PelnetiaException e = new PelnetiaException("Failed to move resource to the specified resource group");
                        PelnetiaLogger.LogError(e);
                        throw e;
                    }
                }
                return response;
            }
            catch (PelnetiaException ex)
            {
                // These exceptions were raised and logged above, so they skip the wrapping and
                // second logging done in the general catch.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a WMI error or a bad path, is wrapped in
                // PelnetiaClusterDiskException and logged once here.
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
