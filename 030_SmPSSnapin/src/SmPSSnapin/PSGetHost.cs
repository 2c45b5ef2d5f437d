using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SnapMgrContracts;
using SnapManager.SMSProxy;
using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="synopsis">Gets the registered hosts.</para>
    /// <para type="description">
    /// The Get-SmHost cmdlet gets the hosts registered with the server. 
    /// By default, cmdlet gets all hosts, but you can use the 
    /// HostNames parameter to get specific hosts.
    /// </para>
    /// <example>
    /// <code>Get-SmHost</code>
    /// <para>
    /// This command gets all registered hosts.
    /// </para>
    /// </example>
    /// <example>
    /// <code>Get-SmHost -HostNames Server01, Server02</code>
    /// <para>
    /// This command gets the hosts specified by the HostNames parameter.
    /// </para>
    /// </example>
    /// <example>
    /// <code>Get-SmHost -IncludePluginInfo $true</code>
    /// <para>
    /// This command gets all registered hosts together with their plug-in information.
    /// </para>
    /// </example>
    /// </summary>
    /// 

    [Cmdlet(VerbsCommon.Get, "SmHost", SupportsShouldProcess = true, SupportsTransactions = false)]

    public class PSGetHost : PSCmdLetBase
    {
        /// <summary>
        /// Null unless -HostNames is given. Null or an empty list means all hosts are requested.
        /// </summary>
        private List<string> hostNames;

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the computer or host to get.")]
        public List<string> HostNames
        {
            get
            {
                return hostNames;
            }
            set
            {
                hostNames = value;
            }
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
HelpMessage = "Include host plugin info")]
        public Nullable<bool> IncludePluginInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Can also be given as -verifysvr.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
HelpMessage = "Include verification server info"),
Alias("verifysvr")]
        public Nullable<bool> IncludeVerificationServerInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Executes the cmdlet process body.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdName = MyInvocation.MyCommand.Name;

                //This is the first thing that occurs 
                WriteDebug(string.Format(SnapMgrCoreResource.MessageConstants.IDS_PROCESS_START, cmdName));

                //Execute the command.
                GetHosts();

                // This is last thing to be called..
                WriteDebug(string.Format(SnapMgrCoreResource.MessageConstants.IDS_PROCESS_END, cmdName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(@"Get Host failed reason = " + ex.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        /// <summary>
        /// Gets the hosts and writes them to the pipeline.
        /// </summary>
        private void GetHosts()
        {
            SnapMgrContracts.LogUtility.WriteLog("GetHosts Exit");
            SmGetHostRequest request = new SmGetHostRequest();

            // Each name becomes a host filter that carries only the name. With no names, the
            // request filters on no host, so all registered hosts are returned.
            if ((HostNames != null) && (hostNames.Count > 0))
            {
                foreach (string hostName in HostNames)
                {
                    SmHost host = new SmHost();
                    host.HostName = hostName;
                    request.HostInfo.Hosts.Add(host);
                }

            }
            
            // The nullable flags are copied only when given. An omitted flag leaves the request's
            // own default, which is different from an explicit $false.
            if (IncludeVerificationServerInfo != null)
            {
                request.IncludeVerificatonSeverInfo = IncludeVerificationServerInfo;
            }

            if (IncludePluginInfo != null)
            {
                request.IncludeHostPluginInfo = IncludePluginInfo;
            }

            request.UserOperationContext.User.Token = Token;

            // Cluster hosts are always included in the listing.
            request.IncludeClusterHost = true;

            SmGetHostResponse response = ProxyFactory.HostProxyManager.GetHosts(request);

            if (response != null)
            {
                // Handle Error messages
                if (!string.IsNullOrEmpty(response.Result._message))
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }

                if ((response != null) && (response.HostInfo != null)
                    && (response.HostInfo.Hosts != null))
                {
                    if (response.HostInfo.Hosts.Count > 0)
                    {
                        // Each host is written first, followed by its plug-in objects, so the
                        // pipeline mixes SmHost and SmPluginInfo objects in that order.
                        foreach (SmHost host in response.HostInfo.Hosts)
                        {
                            WriteObject(host);
                            if (host.HostPluginInfos != null)
                            {
                                WriteVerbose("Host Plugin Info");
                                foreach (SmPluginInfo hostPlugin in host.HostPluginInfos)
                                {
                                    WriteObject(hostPlugin);
                                }
                            }
                        }
                    }
                }
                SnapMgrContracts.LogUtility.WriteLog("GetHosts Exit");
            }
        }
    }
}
