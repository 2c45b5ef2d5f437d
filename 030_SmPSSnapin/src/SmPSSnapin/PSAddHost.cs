/*
 * Registers a host with the server through the Add-SmHost cmdlet. ProcessRecord logs start and end
 * around RegisterHost and turns any exception into a terminating error. RegisterHost requires a
 * RunAs name for non-Windows hosts, builds the SmHost through CreateHost, and adds plug-in
 * settings when a plug-in code is given. It then sends one SmRegisterHostsRequest through
 * ProxyFactory.HostProxyManager and writes each host in the response to the pipeline. ValidateUser
 * sends a separate Windows-mode credential check to the RBAC proxy.
 */
using System;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrContracts;

using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// Bound parameters become the SmHost and the plug-in entry; the port field holds the default
    /// used when -Port is omitted.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "SmHost", SupportsShouldProcess = true)]
    public class PSAddHost : PSCmdLetBase
    {
        //$$Default port value
        private UInt16? port = 8145;
        private SmRegisterHostsResponse smRegisterHostsResponse = new SmRegisterHostsResponse();

        /// <summary>
        /// Gets or sets the name of the computer or host to add.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the computer or host to add.")]
        public string HostName
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to 8145 from the backing field; it is sent as a string and also stamped on
        /// every host the response returns.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Port value.")]
        public UInt16? Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// Any value other than Windows makes RunAsName required.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
         HelpMessage = "Host Type.")]
        public SmOperatingSystemType OSType
        {
            get;
            set;
        }

        /// <summary>
        /// Copied directly to the SmHost's ColoHost.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
             HelpMessage = "Co-Located Host .")]
        public SwitchParameter ColoHost
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
HelpMessage = "Discover Plug-ins.")]
        public SwitchParameter DiscoverPlugins
        {
            get;
            set;
        }
        
        /// <summary>
        /// When absent, CreateHost sets ClusterHost to true; when present, ClusterHost is left at
        /// the SmHost default.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
     HelpMessage = "Do not add cluster nodes")]
        public SwitchParameter DoNotAddClusterNodes
        {
            get;
            set;

        }
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
     HelpMessage = "Name of a RunAs account.")]
        public string RunAsName
        {
            get;
            set;
        }

        /// <summary>
        /// Restricted to the three listed codes; a code other than NONE makes PluginPort required.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
     HelpMessage = "Plugin Code.")]
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        public PluginCode PluginCode
        {
            get;
            set;
        }

        /// <summary>
        /// Zero, the default, is rejected whenever a plug-in code other than NONE is given.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
    HelpMessage = "Plugin Port.")]
        public UInt16 PluginPort
        {
            get;
            set;
        }

        /// <summary>
        /// Used only for the VSC plug-in entry.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
HelpMessage = "Plug-in GUID")]
        public string Plugin_GUID
        {
            get;
            set;
        }

        /// <summary>
        /// Besides filling the VSC entry, its presence turns plug-in discovery off whenever a
        /// plug-in code is given.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
HelpMessage = "EndPointURI (http://servername:port/directorynames/)")]
        public string EndPointURI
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
                // Used in the start and end debug and log messages.
                string cmdName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format(SnapMgrCoreResource.MessageConstants.IDS_PROCESS_START, cmdName));

                SnapMgrContracts.LogUtility.WriteLog(string.Format(SnapMgrCoreResource.MessageConstants.IDS_PROCESS_START, cmdName));

                //Execute the command.
                WriteObject(RegisterHost());

                WriteDebug(string.Format(SnapMgrCoreResource.MessageConstants.IDS_PROCESS_END, cmdName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format(SnapMgrCoreResource.MessageConstants.IDS_PROCESS_END, cmdName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, string.Format(@"Add Host failed reason = {0}", ex.Message));
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        /// <summary>
        ///Add Host
        /// </summary>
        private SnapManager.PSModule.HostInfo RegisterHost()
        {
            #region Parameter(s) Validation
            LogUtility.WriteLog("RegisterHost Enter");
            ProgressRecord progressrecord = new ProgressRecord(1, "Add Host", "Resolving and Adding host ..Please wait!");
            this.WriteProgress(progressrecord);

            SnapManager.PSModule.HostInfo hostInfo = null;

            // This precondition is checked before any request is built or sent.
            if ((this.OSType != SmOperatingSystemType.Windows) && (string.IsNullOrEmpty(this.RunAsName)))
            {
                throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_CREDENTIALS));
            }

            SmRegisterHostsRequest request = new SmRegisterHostsRequest();

            //Get the SmHost Object

            request.HostEx = CreateHost();
            request.UserOperationContext.User.Token = Token;
            // Initial value only; the plug-in block below overrides it whenever a plug-in code is
            // given.
            request.HostEx.DiscoverPlugin = DiscoverPlugins;

            if (PluginCode != null && PluginCode.SmCode != SmPluginCode.NONE)
            {
                if (this.PluginPort == 0)
                {
                    throw new Exception(string.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("IDS_CMDLET_PLUGIN_PORT")));
                }

                // Both values are the revision parts of System.Environment.Version, the version of
                // the runtime running the cmdlet.
                request.HostEx.OsInfo.MajorVersion = (uint)System.Environment.Version.MajorRevision;
                request.HostEx.OsInfo.MinorVersion = (uint)System.Environment.Version.MinorRevision;

                // Only VSC gets an explicit plug-in entry with port, GUID and endpoint; other
                // codes send just the discovery flag.
                if (PluginCode.SmCode == SmPluginCode.VSC)
                {
                    request.HostEx.HostPluginInfos.Add(new SmPluginInfo()
                    {
                        Port = PluginPort,
                        PluginCode = PluginCode.SmCode,
                        GUID = Plugin_GUID,
                        EndpointURI = EndPointURI
                    });
                }

                // For any plug-in code, a missing URI turns discovery on even without
                // -DiscoverPlugins, and a URI turns it off even with -DiscoverPlugins.
                if (string.IsNullOrEmpty(EndPointURI))
                {
                    request.HostEx.DiscoverPlugin = true;
                }
                else
                {
                    request.HostEx.DiscoverPlugin = false;
                }
            }


            // Every request sets this flag; no parameter changes it.
            request.RegiterWithvCenter = true;

            SmRegisterHostsResponse response = ProxyFactory.HostProxyManager.RegisterHost(request);

            // A non-empty Result message counts as failure and stops the cmdlet.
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
                        foreach (SmHost host in response.HostInfo.Hosts)
                        {
                            // Each host is written with Host cleared and Port replaced by this
                            // cmdlet's Port, so omitting -Port shows "8145".
                            host.Host = string.Empty;
                            host.Port = this.Port.ToString();
                            WriteObject(host);
                        }
                    }
                }
            }
            LogUtility.WriteLog("RgisterHost Exit");

            return hostInfo;
            #endregion Parameter(s) Validation
        }

        /// <summary>
        /// Validate the user
        /// </summary>
        private void ValidateUser()
        {
            // Asks the RBAC proxy to check the RunAs account for HostName in Windows mode,
            // including administrator rights.
            SmValidateUserAuthRequest request = new SmValidateUserAuthRequest();

            request.Auth = new SmAuth()
            {
                HostName = HostName,
                RunAsName = RunAsName,
                AuthMode = SmAuthMode.Windows,
                CheckforAdministratorPrivilage = true
            };
            request.UserOperationContext.User.Token = Token;
            SmValidateUserAuthResponse response = ProxyFactory.RbacProxy.ValidateUserRequest(request);

            // An error code of 0 means success; any other code is reported as an authentication
            // error.
            if (response.Result._errorCode == 0)
            {
                //Validation success
                return;
            }

            // Falls back to a fixed text when the service returns no message.
            string errorMsg = string.IsNullOrEmpty(response.Result._message) ? "Unable to validate RunAs account." : response.Result._message;
            LogUtility.WriteLog(eLogLevel.Error, errorMsg);
            this.ThrowTerminatingError(new ErrorRecord(new Exception(errorMsg), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("CREDENTIAL_INVALID"), ErrorCategory.AuthenticationError, this));
        }


        /// <summary>
        /// Create an SmHost object
        /// </summary>
        private SmHost CreateHost()
        {
            // Type is always "Host", and the port is the string form of Port.
            SmHost host = new SmHost();
            host.HostName = this.HostName;
            host.Port = this.Port.ToString();
            host.Type = "Host";

            // The RunAs name is set only when one was given, so Windows hosts may register without
            // one.
            if (!string.IsNullOrEmpty(RunAsName))
            {
                host.Auth.RunAsName = this.RunAsName;
            }

            host.ColoHost = this.ColoHost;

            // Cluster nodes are included unless the caller opts out.
            if (!DoNotAddClusterNodes)
            {
                host.ClusterHost = true;
            }

            host.OsInfo.OperatingSystemType = this.OSType;

            return host;
        }
    }
}
