/*
 * Collects the host data that clone mounting needs and stores it in the workflow context. A
 * request without a BIOS ID is first answered by the local SnapDrive plug-in.
 * GetESXHostInfoRequest then decides whether a hypervisor query with a BIOS ID is needed, either
 * for a host-info request carrying one or for clones of virtual or RDM resources. From the first
 * returned host, it builds SAN mount info (initiators and igroup OS type) and NFS mount info (an
 * export rule for the host IP), saved under "CloneMountInfo" and "CLONE_NFS_MOUNT_INFO". Failures
 * become FAULT results rather than exceptions.
 */
namespace SnapMgrCoreService.Workflows.Activities
{
    using System;
    using System.Collections.Generic;
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrContracts.Workflow;
    using SnapMgrHelper;
    using SnapDrive.Pelnetia.Core.Storage;
    using System.Linq;

    public class GetCloneHostInfoActivity : SmActivity
    {
        public GetCloneHostInfoActivity()
        {
            Name = "Query Host Information";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("GetCloneHostInfoActivity :: entry");
                // The igroup OS type stays windows unless the hypervisor answers below, which
                // switches it to vmware.
                IgroupOSTypeEnum ostype = IgroupOSTypeEnum.windows;
                //If input request does not carry a BIOS ID then call the host plugin to get LUN map and OS type information
                SmGetHostInfoRequest vmRequest = GetHostInfoRequest(request);
                // When the request already carries a BIOS ID, the local query is skipped and this
                // empty response is what GetESXHostInfoRequest receives.
                SmGetHostInfoResponse response = new SmGetHostInfoResponse();
                
                //if running on a physical machine there is no BIOS ID
                if (string.IsNullOrEmpty(vmRequest.HostBIOSID))
                {
                    //get the BIOS ID
                    response = RestAdapter.InvokeUrl<SmGetHostInfoRequest, SmGetHostInfoResponse>(
                    vmRequest, SmPluginCode.SDW, "SnapDrivePlugIn", "GetHostInfo", "http", "localhost", false, true);

                    // A failed local query is thrown here, and the catch below turns it into a
                    // FAULT result, so no context is set.
                    if (response == null)
                    {
                        LogUtility.WriteLog("Null response from GetHostInfo");
                        throw new Exception("Null response from GetHostInfo");
                    }
                    else if (response != null && response.Result._errorCode != (int)eCommonStatus.SUCCESS)
                    {
                        LogUtility.WriteLog("Failed to get Host Information " + response.Result._message);
                        throw new Exception(response.Result._message);
                    }
                }

                //Check if virtual environment. If virtual environment, query again sending host biosid
                SmGetHostInfoRequest esxRequest = GetESXHostInfoRequest(request, response, workflowContext);

                //if running on a virtual machine then need to query the hypervisor to return the correct LUN mapping information
                if (esxRequest != null)
                {
                    // The hypervisor answer replaces the local one. esxRequest is non-null only
                    // when GetESXHostInfoRequest found a BIOS ID to send.
                    response = SmsRestHelper.Post<SmGetHostInfoRequest, SmGetHostInfoResponse>(esxRequest, "HypervisorService.svc", "GetHostInfo", true);
                    ostype = IgroupOSTypeEnum.vmware;
                }

                LogUtility.WriteLog("After Invoke");
                //check if response is null and return error
                if (response == null)
                {
                    // A null local response has already thrown, so a null here can only come from
                    // the hypervisor call.
                    string err = string.Format("GetCloneHostInfoActivity failed, Response: {0}", response);
                    result.Set((int)eCommonStatus.FAULT, err);
                    LogUtility.WriteLog(err);
                    return result;
                }
                else if (response != null && response.Result != null && response.Result._errorCode != (int)eCommonStatus.SUCCESS)
                {
                    // The error code is recorded, but processing continues, so host data in the
                    // same response still reaches the context. If there are no hosts, the branch
                    // below overwrites this message.
                    result.Set((int)eCommonStatus.FAULT, "GetCloneHostInfoActivity failed " + response.Result._message);
                    LogUtility.WriteLog("GetCloneHostInfoActivity failed " + response.Result._message);
                }

                if (response.HostInfo != null && response.HostInfo.Hosts != null && response.HostInfo.Hosts.Count > 0)
                {
                    LogUtility.WriteLog("Updating initiator information");

                    //Need to update initiator group with correct initiator information from host
                    SANMountInfo sanMountInfo = new SANMountInfo();
                    sanMountInfo.CheckInitiatorSession = true;
                    sanMountInfo.IgroupOSType = ostype;                    
                    sanMountInfo.Initiators = new List<SmInitiator>();
                    // Only the first host is used. With no initiators, the exception below ends in
                    // a FAULT result before any context is written.
                    if (response.HostInfo.Hosts[0].HostInitiators.Count > 0)
                    {
                        foreach (var initiatorInfo in response.HostInfo.Hosts[0].HostInitiators)
                        {
                            sanMountInfo.Initiators.Add(new SmInitiator(initiatorInfo.Initiator));
                        }
                    }
                    else
                    {
                        //Don't even try to create the clone since we we know it will fail
                        throw new Exception("Could not get initiator information from host");
                    }
                    
                    LogUtility.WriteLog("Setting NFS mount information");
                    //Set the NFS Export rule
                    NFSMountInfo nfsMountInfo = new NFSMountInfo();
                    // Uses the HOSTINFO mount type with GetLifDetails set, and the export rule
                    // matches clients by the host's IP.
                    nfsMountInfo.MountType = MountType.HOSTINFO;
                    ExportRule exportRule = new ExportRule();
                    LogUtility.WriteLog("Client IP is " + response.HostInfo.Hosts[0].IP);
                    exportRule.ClientMatch = response.HostInfo.Hosts[0].IP;
                    nfsMountInfo.ExportRule = exportRule;
                    nfsMountInfo.GetLifDetails = true;

                    // One list holding a single "ANY" flavor is shared by the read-only,
                    // read-write and superuser settings.
                    List<SmSecurityFlavor> flavors = new List<SmSecurityFlavor>();
                    SmSecurityFlavor flavor = new SmSecurityFlavor();
                    flavor.SecurityFlavor = "ANY";
                    flavors.Add(flavor);
                    exportRule.ReadOnlySecurityFlavor = flavors;
                    exportRule.ReadWriteSecurityFlavor = flavors;
                    exportRule.SuperUserSecurity = flavors;

                    LogUtility.WriteLog("Setting NFS munt in workflow context");
                    // These keys must match the ones CloneHelper.Mount reads; a missing NFS entry
                    // there results in a null NFS mount info.
                    workflowContext.Set("CLONE_NFS_MOUNT_INFO", nfsMountInfo);
                    LogUtility.WriteLog("Setting workflow context");
                    workflowContext.Set("CloneMountInfo", sanMountInfo);
                }
                else
                {
                    // A response with no hosts gives a FAULT result and leaves the context
                    // untouched.
                    result.Set((int)eCommonStatus.FAULT, "Failed to query Host information, " + response.Result._message);
                    LogUtility.WriteLog("GetCloneHostInfoActivity failed " + response.Result._message + " Failed to query initiator information for Host");
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetCloneHostInfoActivity failed " + ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + ex.StackTrace);
                result.Set((int)eCommonStatus.FAULT, ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("GetCloneHostInfoActivity :: exit");
            }

            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        private SmGetHostInfoRequest GetHostInfoRequest(SmRequest request)
        {
            // A host-info request is used as it is. Any other request type is replaced by a
            // request for the local machine name with no BIOS ID, which leads to the local plug-in
            // query.
            SmGetHostInfoRequest getHostInfoRequest = request as SmGetHostInfoRequest;
            if (getHostInfoRequest == null)
            {
                getHostInfoRequest = new SmGetHostInfoRequest();
                getHostInfoRequest.Host = System.Environment.MachineName;
            }

            return getHostInfoRequest;
        }

        private SmGetHostInfoRequest GetESXHostInfoRequest(SmRequest request, SmGetHostInfoResponse response, SmWorkflowContext workflowContext)
        {
            // Returns the request to send to the hypervisor, or null for a physical host. A
            // host-info request is sent only when it already has a BIOS ID; for other requests,
            // IsVirtualEnvironment inspects the clone's backup snapshots.
            SmGetHostInfoRequest esxRequest;
            if (request is SmGetHostInfoRequest)
            {
                LogUtility.WriteLog("Input is gethost info request");
                esxRequest = request as SmGetHostInfoRequest;
                if (string.IsNullOrEmpty(esxRequest.HostBIOSID))
                {
                    LogUtility.WriteLog("Host bios id is null, physical environment");
                    return null;
                }
                else
                {
                    return esxRequest;
                }
            }
            else
            {
                bool isVirtual, isRDM;
                CloneHelper.IsVirtualEnvironment(request as SmCreateCloneRequest, out isVirtual, out isRDM);

                if (!isVirtual && !isRDM)
                {
                    LogUtility.WriteLog("Executing in physical environment");
                    return null;
                }
                else
                {
                    if (isRDM)
                    {
                        LogUtility.WriteLog("RDM environment, updating workflow context");
                        // IS_RDM is written only when true, so a non-RDM run leaves the key unset.
                        workflowContext.Set("IS_RDM", true);
                    }

                    //check if response is valid, otherwise return nothing
                    if (response != null && response.HostInfo != null && response.HostInfo.Hosts.Count > 0)
                    {
                        //Proceed with virtual host configuration
                        esxRequest = new SmGetHostInfoRequest();
                        // The hypervisor request reuses the BIOS ID of the first host from the
                        // local answer, which is also saved as "CLONE_HOST_BIOSID". It targets the
                        // VSC plug-in and copies only HostEx and the job id from the original
                        // request.
                        esxRequest.Host = System.Environment.MachineName;
                        LogUtility.WriteLog("Host BIOS ID " + response.HostInfo.Hosts[0].HostBIOSID);
                        workflowContext.Set("CLONE_HOST_BIOSID", response.HostInfo.Hosts[0].HostBIOSID);
                        esxRequest.HostBIOSID = response.HostInfo.Hosts[0].HostBIOSID;
                        esxRequest.PluginCode = SmPluginCode.VSC; //call hypervisior plugin
                        esxRequest.HostEx = request.HostEx;
                        esxRequest.Job = new SmJob { Id = request.Job.Id };
                    }
                    else
                    {
                        // Without host data from the local query, no hypervisor request is made
                        // and the activity continues with the local answer.
                        LogUtility.WriteLog("Failed to get VM information ");
                        return null;
                    }
                }
            }

            return esxRequest;
        }
    }
}
