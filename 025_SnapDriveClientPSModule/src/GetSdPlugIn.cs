using System;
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
    /// This cmdlet retrieves information about the Plug-ins installed on the host computer.
    /// <para type="description">The Get-SdPlugIn cmdlet retrieves information about the Plug-ins installed on the 
    /// host computer.</para>
    /// <para type="synopsis"/>
    /// </summary>
    /// <category>General</category>
    /// <para type="description"/>
    /// 
    /// Cmdlet: Get-SdPlugIn.
    /// 
    /// <example>   
    /// <code>PS C:\>Get-SdPlugIn</code> 
    /// <para>This cmdlet enumerates the current list of installed Plug-ins on the host.</para> 
    /// </example> 
    /// 
    [OutputType(typeof(SmDiscoverPluginResponse))]
    [Cmdlet(VerbsCommon.Get, "SdPlugIn")]
    public class GetSdPlugIn : SdCmdlet
    {
        private bool bOperationSuccess = true;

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
            SmDiscoverPluginResponse response = null;
            try
            {
                SmDiscoverPluginRequest request = new SmDiscoverPluginRequest();

                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");

                    // In standalone mode the discovery manager is called directly with the fixed
                    // arguments "standalone" and 0.
                    response = HostFileSystemDiscoveryManager.DiscoverPlugin(request, "standalone", 0);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");

                    using (var channel = SdProxyFactory.GetSDPlugInProxy(this.Host, Port))
                    {
                        response = channel.Proxy.DiscoverPlugin(request);
                    }
                }

                // An error code of 0 means success; any other code is reported as a
                // non-terminating error.
                if (response.Result._errorCode == 0)
                {
                    // Nothing is written when the list is empty or its first entry is null, but
                    // once the first entry is present every entry is written, nulls included.
                    if (response.Plugins != null && response.Plugins.Count() > 0 && response.Plugins.First() != null)
                    {
                        foreach (var plugin in response.Plugins)
                            WriteObject(plugin);
                    }
                }
                else
                {
                    bOperationSuccess = false;
                    // The error id is the service message, so records cannot be grouped by a fixed
                    // id.
                    WriteError(new ErrorRecord(new Exception(response.Result._message),
                    response.Result._message.ToString(), ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();

            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Transport or provider exceptions become a terminating error with the plug-in
                // discovery failure id.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), Resources.SDResources.PLUGIN_DISCOVERY_FAILED, ErrorCategory.InvalidResult, this));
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
}
