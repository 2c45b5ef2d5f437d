using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using SnapDrive.Proxy;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// This cmdlet enumerates the properties of the files located on a LUN.
    /// <para type="description">The Get-SdPlugInResource cmdlet enumerates the properties of the files located 
    /// on a LUN.</para>
    /// <para type="synopsis"/>
    /// </summary>
    /// <category>File and Volume</category>
    /// <para type="description"/>
    ///
    /// Cmdlet: Get-SdPluginResource.
    /// Snapinfo definition
    /// <parameter name="SnapInfo">
    /// Used for Restore, MoutFiles and UnmoutFiles functionalities.
    /// 
    /// SnapInfo Properties:
    /// <para type="Mandatory in Singlefilerestore"> Snapshot </para>
    /// <para type="Mandatory in SingleFileRestore MountFile and UnMountFile "> FileSystem </para>
    /// <para type="Mandatory in SingleFileRestore MountFile and UnMountFile "> Files </para>
    /// <para type="Optional in SingleFileRestore MountFile and UnMountFile "> VirtualDisk </para>
    /// 
    /// </parameter>
    /// 
    /// <parameter name="MappingInfo">
    /// Used for Clone functionalities
    ///
    /// MappingInfo Properties:
    /// <para type="Mandatory in Clone"> Source </para>
    /// <para type="Mandatory in Clone"> Clone </para>
    /// <para type="Mandatory in Clone"> Snapshot </para>
    /// </parameter>
    [OutputType(typeof(SmAppFileStorageGroup))]
    [Cmdlet(VerbsCommon.Get, "SdPlugInResource")]
    public class GetSdPlugInResources : SdCmdlet
    {
        /// <summary>
        /// This starts true and is cleared on every failure path so the finally block reports the
        /// real outcome.
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// <para>Files</para>
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "List of files")]
        public string[] Files
        {
            get;
            set;
        }

        /// <summary>
        /// <para>ComputerName</para>
        /// </summary>
        [Alias("HostName")]
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Host name for LUN enumeration.")]
        public string ComputerName
        {
            get;
            set;
        }

        /// <summary>
        /// BeginProcessing method for command.
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// ProcessRecord
        /// </summary>
        protected override void ProcessRecord()
        {
            SmDiscoverResourcesResponse response = null;
            try
            {
                SmDiscoverResourcesRequest request = new SmDiscoverResourcesRequest();

                SmDiscoverResourceInfo resourceInfo = new SmDiscoverResourceInfo();
                List<SmObject> resources = new List<SmObject>();

                // Each path becomes one resource with only Path set, in the order given;
                // duplicates are sent as given.
                foreach (string file in Files)
                {
                    SmAppFile resource = new SmAppFile();
                    resource.Path = file;
                    resources.Add(resource);
                }

                resourceInfo.Resources = resources;
                // All files travel in a single resource info entry, so the response is expected to
                // mirror that as one entry.
                request.ResourceInfo = new List<SmDiscoverResourceInfo>() { resourceInfo };


                // ComputerName is never placed in the request; the target of the call is decided
                // by the mode and by Host.
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");

                    response = HostFileSystemDiscoveryManager.DiscoverResources(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");

                    using (var channel = SdProxyFactory.GetSDPlugInProxy(this.Host, Port))
                    {
                        response = channel.Proxy.DiscoverResources(request);
                    }
                }

                if (response.Result._errorCode == 0)
                {
                    // Only the first returned resource is read, matching the single entry sent; an
                    // empty or null result gives no output and no error.
                    if (response.Resources != null && response.Resources.Count() > 0 && response.Resources[0] != null && response.Resources[0].OperationResults != null)
                    {
                        foreach (var opResult in response.Resources[0].OperationResults)
                            WriteObject(opResult);
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    // Failures come back as a code and a message, and the message is also used as
                    // the error id.
                    WriteError(new ErrorRecord(new Exception(response.Result._message),
                    response.Result._message.ToString(), ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), Resources.SDResources.PLUGIN_DISCOVER_ERROR, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }


        /// <summary>
        /// EndProcessing method for command.
        /// </summary>
        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", MyCmdletName));
            base.EndProcessing();
        }
    }

    /// <summary>
    /// This is a plain data holder that this file never uses; the class comment on the cmdlet lists
    /// which of its properties each operation requires.
    /// </summary>
    public class SnapInfo
    {
        /// <summary>
        /// <para>Snapshot name</para> 
        /// </summary>
        public string Snapshot
        {
            get;
            set;
        }

        /// <summary>
        /// <para>List of files</para> 
        /// </summary>
        public List<string> Files
        {
            get;
            set;
        }

        /// <summary>
        /// <para>File system</para> 
        /// </summary>
        public string FileSystem
        {
            get;
            set;
        }

        /// <summary>
        /// <para>VirtualDisk</para> 
        /// </summary>
        public string VirtualDisk
        {
            get;
            set;
        }
        /// <summary>
        /// SnapInfo
        /// </summary>
        public SnapInfo()
        {

        }

        /// <summary>
        /// SnapInfo
        /// </summary>
        /// <param name="snapName">string</param>
        /// <param name="resources"> List<string> </param>
        /// <param name="fileSystem">string</param>
        public SnapInfo(string snapName, List<string> resources, string fileSystem)
        {
            this.Snapshot = snapName;
            // The caller's list is stored by reference, so later changes to it show through Files.
            this.Files = resources;
            this.FileSystem = fileSystem;
        }


        /// <summary>
        /// SnapInfo
        /// </summary>
        /// <param name="snapName">string</param>
        /// <param name="resources"> List<string> </param>
        /// <param name="fileSystem">string</param>
        /// <param name="virtualDiskId">string</param>
        public SnapInfo(string snapName, List<string> resources, string fileSystem, string virtualDiskId)
        {
            this.Snapshot = snapName;
            this.Files = resources;
            this.FileSystem = fileSystem;
            this.VirtualDisk = virtualDiskId;
        }
    }

    /// <summary>
    /// MappingInfo Class
    /// </summary>
    public class MappingInfo
    {
        /// <summary>
        /// MappingInfo
        /// </summary>
        public MappingInfo()
        {
        }

        /// <summary>
        /// <para>Source Lun Path</para> 
        /// </summary>
        public string Source
        {
            get;
            set;
        }

        /// <summary>
        /// <para>Clone Lun Path</para> 
        /// </summary>
        public string Clone
        {
            get;
            set;
        }

        /// <summary>
        /// <para>Lun Snapshot name</para> 
        /// </summary>
        public string Snapshot
        {                 
            get;
            set;
        }
    } 
}
