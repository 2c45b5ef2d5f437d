/*
 * Answers two discovery requests with response objects instead of thrown errors. DiscoverResources
 * validates the request and resolves the local host's storage layout. It maps the requested files
 * onto file systems through that layout and returns one resource result holding one file group per
 * file system. Any exception gives error code 102 with the message. DiscoverPlugin builds a single
 * plug-in description from the entry assembly's attributes and file times, with fixed values used
 * when attributes are absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Discovery;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Manager class servicing discovery of filesystems related requests
    /// </summary>
    public class HostFileSystemDiscoveryManager
    {
        /// <summary>
        /// Discovers all the resources specified by the request
        /// </summary>
        /// <param name="request">resources to be discovered</param>
        /// <returns>discovered resources</returns>
        public static SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request)
        {
            var response = new SmDiscoverResourcesResponse();
            response.Result = new SMResult();
            response.Result._errorCode = 0;
            PelnetiaLogger.LogBeginFunction();

            try
            {
                List<SmResourceResult> resources = new List<SmResourceResult>();


                // Validate throws for a missing request, resource info or resource list; the catch
                // below turns that into error code 102.
                request.Validate();

                // Only the first ResourceInfo entry is used, and resources that are not SmAppFile
                // are dropped.
                var resourcesToDiscover = from resource in request.ResourceInfo[0].Resources
                                          let file = resource as SmAppFile
                                          where file != null
                                          select file;

                ResourceGraphInfo resourceGraphInfo = new ResourceGraphInfo();
                PelnetiaLogger.LogTrace("Getting storage layout", null, null);
                resourceGraphInfo.ResourceGraph =
                    HostFileSystemToStorageResolver.GetResources(Environment.MachineName, null, true, false);

                // Files whose path resolves to no file system in the layout are left out of the
                // map and so get no group.
                FilesToFileSystemMap fileToFileSysMap =
                    new FilesToFileSystemMap(resourcesToDiscover, resourceGraphInfo.ResourceGraph);

                SmResourceResult res = new SmResourceResult();
                resources.Add(res);

                // A file system not found in the graph still gets a group, with a footprint that
                // holds only its host resource.
                res.OperationResults = fileToFileSysMap.GetFileGroups(resourceGraphInfo);

                response.Resources = new List<SmResourceResult> { res };
                return response;
            }

            catch (Exception ex)
            {
                response.Result._message = String.Format("Failed to discover filesystem storage layout. Details: {0}", ex.Message);
                response.Result._errorCode = 102;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Static, so it is generated once per process; it serves as the plug-in id only when the
        /// entry assembly has no GuidAttribute.
        /// </summary>
        private static Guid plugInInstanceID = Guid.NewGuid();
        
        public static SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request, string endpointURL, int port = 809)
        {
            var response = new SmDiscoverPluginResponse();

            PelnetiaLogger.LogBeginFunction();

            try
            {
                response.Plugins = new List<SmPluginInfo>();
                SmPluginInfo plugInInfo = new SmPluginInfo();
                response.Plugins.Add(plugInInfo);

                //-- Retrieve the assembly attribute and fill in the discovery response.
                Assembly asm = Assembly.GetEntryAssembly();
                // A direct cast, unlike the as-casts below; asmTitle is not used afterwards.
                AssemblyTitleAttribute asmTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyTitleAttribute));
                AssemblyFileVersionAttribute asmVersion = Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                AssemblyDescriptionAttribute asmDescription = Attribute.GetCustomAttribute(asm, typeof(AssemblyDescriptionAttribute)) as AssemblyDescriptionAttribute;
                AssemblyCompanyAttribute asmCompany = Attribute.GetCustomAttribute(asm, typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
                System.Runtime.InteropServices.GuidAttribute asmguid = Attribute.GetCustomAttribute(asm, typeof(System.Runtime.InteropServices.GuidAttribute)) as System.Runtime.InteropServices.GuidAttribute;

                plugInInfo.EndpointURI = endpointURL;
                plugInInfo.Port = (ushort)port;
                // The assembly GUID is preferred, so the id stays the same across restarts when
                // that attribute is present.
                plugInInfo.PluginInfoId = asmguid != null ? asmguid.Value : plugInInstanceID.ToString();
                plugInInfo.HostName = Environment.MachineName;
                plugInInfo.PluginName = "SnapCenter Plug-in for Microsoft Windows";
                plugInInfo.PluginVersion = asmVersion != null ? asmVersion.Version : "unknown";
                string plugInInstallPath = asm.CodeBase;
                if ( plugInInstallPath.StartsWith(@"file://", StringComparison.OrdinalIgnoreCase))
                {
                    plugInInstallPath = plugInInstallPath.Substring("file://".Length + 1);
                }
                plugInInfo.InstallPath = plugInInstallPath;
                plugInInfo.Description = asmDescription != null ? asmDescription.Description : String.Empty;
                plugInInfo.VendorName = asmCompany != null ? asmCompany.Company : "GaldaLor Inc.";
                plugInInfo.PluginCode = SmPluginCode.SDW;
                // Creation and last-write times come from the assembly file on disk, located
                // through Location rather than CodeBase.
                System.IO.FileInfo fi = new System.IO.FileInfo(asm.Location);
                plugInInfo.DateCreated = fi.CreationTime;
                plugInInfo.DateModified = fi.LastWriteTime;
                plugInInfo.ServiceName = "SCWPluginService";
                plugInInfo.ServiceStatus = SmServiceControllerStatus.ContinuePending;
                plugInInfo.DisplayName = "SnapCenter Plug-in for Microsoft Windows";
                plugInInfo.PluginServiceAction = SmPluginServiceAction.None;
                return response;
            }
            catch (Exception ex)
            {
                // response.Result is only created here, when discovery fails.
                response.Result = new SMResult();
                // Result stays null on success, so callers must check it for null before reading
                // an error code.
                response.Result._message = String.Format("Failed to discover Plugin. Details: {0}", ex.Message);
                response.Result._errorCode = 102;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }
    }
}
