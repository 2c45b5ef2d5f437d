/*
 * Installs one plugin package on one or more hosts through a single plugin-service request.
 * ProcessRecord logs start and end around InstallPluginPackage. That helper turns each host name
 * into an SmHost, builds one SmPluginPackage from the optional parameters and requires a RunAs
 * account for the SMSQL code. It then asks ShouldProcess, and only after that attaches the session
 * token and calls the proxy. Failures are wrapped twice: the helper's catch raises an "Install
 * failed" error, and ProcessRecord's catch logs it and raises it again with the generic failure
 * text.
 */
using SMCoreContracts;
using SnapManager.SMSProxy;
using SnapMgrCoreResource;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;

namespace SmPSSnapin
{
    [Cmdlet(VerbsLifecycle.Install, "SmPlugin", SupportsShouldProcess = true)]
    public class PSInstallPlugin : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Host names
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Name of the computer or host to install plug-in")]
        public List<string> HostNames
        {
            get
            {
                return hostNames;
            }
            set
            {
                this.hostNames = value;
            }
        }
        /// <summary>
        /// Backing field for HostNames. Each entry becomes one SmHost in the request, and the list
        /// is also joined to form the ShouldProcess target.
        /// </summary>
        private List<string> hostNames;

        /// <summary>
        /// Plug-in code
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in Code.")]
        [ValidateSet("MSFT_SQL", "SCW")]
        public SnapManager.PSModule.PluginCode PluginCode
        {
            get;
            set;
        }

        /// <summary>
        /// Plugin GUID
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in Package GUID.")]
        public string Plugin_GUID
        {
            get;
            set;
        }

        /// <summary>
        /// License type
        /// </summary>
        [Parameter(Position = 3, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in License Type.")]
        public SMCoreContracts.SmEnumLicenseType LicenseType
        {
            get;
            set;
        }

        /// <summary>
        /// License key
        /// </summary>
        [Parameter(Position = 4, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in License Key.")]
        public string LicenseKey
        {
            get;
            set;
        }

        /// <summary>
        /// Plug-in Port HTTP
        /// </summary>
        [Parameter(Position = 5, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in Port (http).")]
        public ushort PluginPortHttp
        {
            get;
            set;
        }

        /// <summary>
        /// Plug-in Port TCP
        /// </summary>
        [Parameter(Position = 6, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in Port (tcp).")]
        public ushort PluginPortTCP
        {
            get;
            set;
        }

        /// <summary>
        /// Install Path
        /// </summary>
        [Parameter(Position = 7, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Plug-in Installation Path.")]
        public string InstallPath
        {
            get;
            set;
        }

        /// <summary>
        /// RunAs account
        /// </summary>
        [Parameter(Position = 8, Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "Name of a RunAs account.")]
        public string RunAsName
        {
            get;
            set;
        }

        /// <summary>
        /// Set to false in InstallPluginPackage's catch block when the install fails.
        /// </summary>
        private bool bOperationSuccess = true;

        protected override void ProcessRecord()
        {
            try
            {
                string strCommandName = this.MyInvocation.MyCommand.Name;
                this.WriteDebug(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_STARTED, strCommandName));

                InstallPluginPackage();

                this.WriteDebug(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format(MessageConstants.PROCESS_ENDED, strCommandName));
            }
            catch (Exception exc)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Install Plugin Packages failed reason = " + exc.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(exc.Message),
                    SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                    ErrorCategory.OpenError, this));
            }
        }


        private void InstallPluginPackage()
        {
            try
            {
                // base.ProcessRecord runs here, inside the helper's try, so anything it throws is
                // reported as "Install failed".
                base.ProcessRecord();
                SnapMgrContracts.LogUtility.WriteLog("InstallPluginPackage Enter");

                SMCoreContracts.SmInstallPluginOnHostsRequest request = new SMCoreContracts.SmInstallPluginOnHostsRequest();

                SMCoreContracts.SmHost host;
                // One SmHost is added per supplied name, in order. Duplicate names are added as
                // separate hosts.
                foreach (string host_name in HostNames)
                {
                    host = new SMCoreContracts.SmHost();
                    host.HostName = host_name;
                    request.InstallHosts.Add(host);
                }

                SMCoreContracts.SmPluginPackage plugin = new SMCoreContracts.SmPluginPackage();
                plugin.LicenseType = LicenseType;

                // The key is copied only for a user-specified license with a non-empty key. For
                // any other license type, a supplied key is dropped.
                if (plugin.LicenseType == SmEnumLicenseType.LICENSE_USER_SPECIFIED && !string.IsNullOrEmpty(LicenseKey))
                {
                    plugin.LicenseKey = LicenseKey;
                }

                // Optional strings are set only when non-empty; otherwise those package fields are
                // left untouched.
                if (!string.IsNullOrEmpty(Plugin_GUID))
                {
                    plugin.Plugin_GUID = Plugin_GUID;
                }

                if (!string.IsNullOrEmpty(InstallPath))
                {
                    plugin.InstallPath = InstallPath;
                }

                // Ports are copied unconditionally, so an omitted port parameter is sent as 0, the
                // ushort default.
                plugin.Port = PluginPortHttp;
                plugin.TCPPort = PluginPortTCP;

                // The SmCode from PluginCode drives both the RunAs check and the Family_Short_Name
                // sent to the service.
                SMCoreContracts.SmPluginCode smPluginCode = PluginCode.SmCode;

                if (smPluginCode == SMCoreContracts.SmPluginCode.SMSQL)
                {
                    // When the code is SMSQL, a missing RunAsName stops the cmdlet before the
                    // service is contacted. The RunAs-account error raised here is caught below
                    // and raised again as "Install failed".
                    if (string.IsNullOrEmpty(this.RunAsName))
                    {
                        this.ThrowTerminatingError(new ErrorRecord(new Exception(
                            SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_RUNAS_ACNT_SERVICE_ACNT)),
                            SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                            ErrorCategory.OpenError, this));
                    }
                    else
                    {
                        plugin.Auth = new SMCoreContracts.SmAuth() { RunAsName = RunAsName };
                    }
                }
                // The enum member name itself, e.g. "SMSQL", is sent as the family short name.
                plugin.Family_Short_Name = smPluginCode.ToString();
                request.PluginPackages.Add(plugin);

                // The request is fully built before this check, but the token and the proxy call
                // come after it, so -WhatIf or a declined -Confirm sends nothing. The target text
                // is the joined host list, e.g. "hostA, hostB".
                if (!this.ShouldProcess(string.Join(", ", HostNames.ToArray())))
                {
                    return;
                }

                request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;
                SMCoreContracts.SmInstallPluginOnHostsResponse response = SnapManager.SMSProxy.ProxyFactory.PluginProxy.InstallPluginOnHosts(request);

                // Failure is judged by a non-empty result message. A null response ends quietly
                // with no output.
                if (response != null && !string.IsNullOrEmpty(response.Result._message))
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message),
                        SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED),
                        ErrorCategory.OpenError, this));
                }
            }
            catch (Exception exc)
            {
                // Every exception in the helper, including the RunAs and service-message errors
                // raised above, is raised again with the "Install failed" id and the InvalidResult
                // category. ProcessRecord's catch then wraps it once more.
                this.bOperationSuccess = false;
                this.ThrowTerminatingError(new ErrorRecord(new Exception(exc.Message), "Install failed",
                    ErrorCategory.InvalidResult, this));
            }
        }
    }
}
