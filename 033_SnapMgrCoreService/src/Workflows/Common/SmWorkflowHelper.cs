/*
 * Resolves the URL of a plugin endpoint and builds resource-discovery requests for workflows.
 * GetEndPointURL prefers a URL already stored in the workflow context and falls back to
 * InitializeURL, which searches the host's plugin list. GenerateDiscoverResourcesRequest passes a
 * discovery request through unchanged or derives one from a create-backup request.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Common
{
    public class SmWorkflowHelper
    {
        public static string GetEndPointURL(SmWorkflowContext workflowContext, SmRequest request, SmPluginCode SmActivityPluginCode)
        {
            string Endpoint = workflowContext.Get<string>("EndPointURL");
           
            LogUtility.WriteLog($"url from context {Endpoint}");

            // An empty string counts as missing, the same as null.
            if (Endpoint != null && Endpoint.Length > 0)
            {
                return Endpoint;
            }

            // The resolved URL is not written back to the context, so every call without a stored
            // value resolves it again.
            Endpoint = (string)InitializeURL(request, SmActivityPluginCode);           
            return Endpoint;          
        }

        public static string InitializeURL(SmRequest request , SmPluginCode pluginCode = SmPluginCode.Server)
        {
            string url = string.Empty;
            string host = "localhost";
            string protocol = "http";
            // With no plugin infos the URL stays empty, unless the SQL discovery fallback below
            // sets it.
            if (request.HostEx.HostPluginInfos.Any())
            {
                if(pluginCode != SmPluginCode.Server)
                {
                    foreach(var plugin in request.HostEx.HostPluginInfos)
                    {
                        // The first plugin whose code matches wins, and trailing slashes are
                        // trimmed from its URI.
                        if(plugin.PluginCode.Equals(pluginCode))
                        {
                            url = plugin.EndpointURI.TrimEnd('/');
                            LogUtility.WriteLog($"URL:{url}");
                            return url;
                        }
                    }
                    // Unlike the Server path, a missing plugin here throws rather than returning
                    // an empty URL.
                    throw new Exception("Plugin not present on host");
                }
                else
                {
                    // For the Server code, the first plugin is used whatever its own code is. Its
                    // URI is trimmed in place, which changes the request itself.
                    if (string.IsNullOrEmpty(request.HostEx.HostPluginInfos.First().EndpointURI))
                    {
                        LogUtility.WriteLog("Plugin does not have an EndpointURI is empty");
                    }
                    else
                    {
                        if (request.HostEx.HostPluginInfos.First().EndpointURI.EndsWith("/"))
                        {
                            request.HostEx.HostPluginInfos.First().EndpointURI =
                              request.HostEx.HostPluginInfos.First().EndpointURI.TrimEnd('/');
                        }
                        url = request.HostEx.HostPluginInfos.First().EndpointURI;

                    }
                }
                
            }
            // Only a Server lookup or an empty plugin list reaches this point. For a discovery
            // request whose first resource is SMSQL, it replaces any URL found above with a local
            // one.
            var smDiscoverResourcesRequest = request as SmDiscoverResourcesRequest;
            if(smDiscoverResourcesRequest != null)
            {
                if(smDiscoverResourcesRequest.ResourceInfo.Any())
                {
                    if(smDiscoverResourcesRequest.ResourceInfo.First().PluginCode == SmPluginCode.SMSQL)
                    {
                        // This builds an http URL on localhost, port 809, with an empty path
                        // argument.
                        url = RestAdapter.GetUrl(SmPluginCode.SMSQL, "", protocol, host, 809);
                    }
                }
            }
          

            LogUtility.WriteLog($"URL:{url}");
            return url;            
        }

        public static  SmDiscoverResourcesRequest GenerateDiscoverResourcesRequest(SmRequest request)
        {
            if (request is SmDiscoverResourcesRequest)
            {
                // The same instance is returned, so changes the caller makes affect the original
                // request.
                return (SmDiscoverResourcesRequest)request;

            }

            SmDiscoverResourcesRequest discoverResourceRequest = null;
            var smCreateBackupRequest = request as SmCreateBackupRequest;

            // Returns null for any other request type, a missing protection group, or a group with
            // no host mappings.
            if (smCreateBackupRequest != null && smCreateBackupRequest.ProtectionGroup != null && smCreateBackupRequest.ProtectionGroup.HostResourceMaping.Count>0)
            {

                // Only the first host mapping's application objects are used, and those of other
                // hosts are ignored.
                List<SmObject> resources = smCreateBackupRequest.ProtectionGroup.HostResourceMaping[0].AppObjects;
               
                SmDiscoverResourceInfo resourceInfo = new SmDiscoverResourceInfo();
                resourceInfo.Resources.AddRange(resources);

                discoverResourceRequest = new SmDiscoverResourcesRequest();
                discoverResourceRequest.Job = request.Job;
                discoverResourceRequest.HostEx = request.HostEx;
                // Job must be non-null here, since its Id becomes the request ID.
                discoverResourceRequest.RequestID = request.Job.Id;
                discoverResourceRequest.ProtectionGroup = smCreateBackupRequest.ProtectionGroup;
                discoverResourceRequest.Policy = smCreateBackupRequest.Policy;
                
                // The request carries exactly one resource info holding all the copied objects.
                discoverResourceRequest.ResourceInfo.Add(resourceInfo);

            }

            return discoverResourceRequest;
        }
    }
}
