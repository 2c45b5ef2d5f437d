using System;
using System.Management.Automation;
using SnapManager.Client.PSModule;
using SnapManager.SMSProxy;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapMgrContracts;
using SnapMgrCoreResource;

namespace SmPSSnapin
{
    /// <summary>
    /// 
    /// Add-SmVerificationServer
    /// 
    /// 
    /// SYNOPSIS:
    /// Registers the verification server with the Snap Manager for SQL Server. PowerShell cmdlet that takes verification server information as parameter and creates/adds a verification server
    /// and returns the verification server object.
    /// </summary>
    /// 

    /// <example>
    /// 
    /// To Register verification server with default options, such as assigning drive letter  with max job count as 1.
    /// 
    ///   Add-SmVerificationServer  -Name $testVSinstanceName (-UseDriveLetter -MountPoint c:\VerificationServerMountPoint)
    ///   
    /// 
    ///   Or to register verification server by assigning specific drive letter
    /// 
    ///   $verificationServer = Add-SmVerificationServer  -Name $testVSinstanceName -MountPoint c:\VerificationServerMountPoint
    ///   
    ///   To register the verification server with a run as account:
    ///   $verificationServer = Add-SmVerificationServer  -Name $testVSinstanceName -MountPoint c:\VerificationServerMountPoint -RunAsName "sampleRunAsName"
    /// </example>

    [Cmdlet("Add", "SmVerificationServer", SupportsShouldProcess = true)]
    public class PSAddVerificationServer : PSCmdLetBase
    {
        #region Cmdlet Parameters

        /// <summary>
        /// Name of the verification server/instance name to add.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the verification server/instance name to add.")]
        public string Name { get; set; }


        /// <summary>
        /// Host name which hosts server. 
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Host which hosts the verification server.")]
        public string HostName { get; set; }

        /// <summary>
        /// Boolean value to decide mount to drive letter or mount point. 
        /// </summary>
        [Parameter(Mandatory = false,
           ValueFromPipeline = false,
           ValueFromPipelineByPropertyName = true,
           HelpMessage = "Auto assign mount point.")]
        public SwitchParameter UseDriveLetter { get; set; }



        /// <summary>
        /// Mount point directory used to mount the verification server via SnapManager for SQL server
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Mount point directory path.")]
        public string MountPointPath { get; set; }

        /// <summary>
        /// Property to set MaxJobCount. 
        /// </summary>
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Maximum number of jobs to run on the server.")]
        [ValidateRange(1, 5)]
        public int MaxJobCount
        {
            get { return _MaxJobCount; }
            set { _MaxJobCount = value; }
        }


        /// <summary>
        /// RunAs name to create verification server. 
        /// </summary>
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "RunAs name for verification server")]
        public string RunAsName { get; set; }



        /// <summary>
        /// Property to define plugincode. 
        /// </summary>
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        [Alias("co")]
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Type of Plugin.")]
        public PluginCode PluginCode
        {
            get { return _PluginCode; }
            set { _PluginCode = value; }
        }

        /// <summary>
        /// Verification server description. 
        /// </summary>
        [Parameter(Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Verification server/instance description.")]
        public string Description { get; set; }

        #endregion Cmdlet Parameters

        #region Cmdlet Overrides
        /// <summary>
        /// Processes the input records
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                LogUtility.WriteLog(string.Format("Starting process", commandName));

                RegisterVerificationServer();

                WriteDebug(string.Format("Process ended successfully", commandName));
                LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Verification server failed, reason = " + e.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }
        #endregion Cmdlet Overrides

        #region Cmdlet Methods

        #region RegisterVerificationServer
        /// <summary>
        /// Registers Verification Server
        /// </summary>
        private PSVerificationServerInfo RegisterVerificationServer()
        {
            PSVerificationServerInfo verificationServerObject = new PSVerificationServerInfo();
            LogUtility.WriteLog("RegisterVerificationServer Enter");
            SmRegisterVerificationServerRequest registerVerificationServerRequest = new SmRegisterVerificationServerRequest();
            registerVerificationServerRequest.HostEx = CreateHost();
            registerVerificationServerRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;
            // OsInfo versions come from the running CLR's Environment.Version revision fields.
            registerVerificationServerRequest.HostEx.OsInfo.MajorVersion = (uint)Environment.Version.MajorRevision;
            registerVerificationServerRequest.HostEx.OsInfo.MinorVersion = (uint)Environment.Version.MinorRevision;
            // Exactly one plugin entry is sent, taken from PluginCode. It defaults to MSFT_SQL
            // when the parameter is omitted.
            registerVerificationServerRequest.HostEx.HostPluginInfos.Add(new SmPluginInfo() { PluginCode = this._PluginCode.SmCode });



            // With no RunAsName, Auth stays null in the request rather than carrying an empty
            // SmAuth.
            SmAuth runAsEntry = null;
            if (!string.IsNullOrEmpty(this.RunAsName))
            {
                runAsEntry = new SmAuth() { RunAsName = this.RunAsName };

            }

            registerVerificationServerRequest.verifySvr = new SmVerificationServer()
            {
                VerificationServerName = this.Name,
                MountPointDir = this.MountPointPath,
                MountUseDrvAvail = (bool)this.UseDriveLetter,
                MaxJobCount = this._MaxJobCount,
                Description = this.Description,
                Auth = runAsEntry
            };

            SmRegisterVerificationServerResponse registerVerificationServerResponse = ProxyFactory.VerificationProxy.RegisterVerificationServer(registerVerificationServerRequest);
            if (registerVerificationServerResponse != null && !string.IsNullOrEmpty(registerVerificationServerResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(registerVerificationServerResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

            }
            // The server object is written to the pipeline only when the service returns one.
            // Otherwise the method returns the empty PSVerificationServerInfo created at the
            // start.
            if (registerVerificationServerResponse != null && registerVerificationServerResponse.verifySvr != null)
            {
                verificationServerObject = PSVerificationServerInfo.render(registerVerificationServerResponse.verifySvr);
                WriteObject(verificationServerObject);
            }
            LogUtility.WriteLog("RegisterVerificationServer Exit");

            return verificationServerObject;
        }
        #endregion RegisterVerificationServer

        #region CreateHost
        /// <summary>
        /// creates host with the specified settings.
        /// </summary>
        /// <returns>SmHost instance</returns>
        private SmHost CreateHost()
        {


            // HostName is chosen in priority order: explicit HostName, then the host part of a SQL
            // instance name, then "localhost" for other plugins.
            SmHost host = new SmHost();
            if (!string.IsNullOrEmpty(this.HostName))
            {
                host.HostName = this.HostName;
            }
            else
            {
                // localhost case or SQL related case where server is the SqlServerName
                if (this._PluginCode.SmCode == SmPluginCode.SMSQL)
                {
                    host.HostName = GetHostFromSQLInstanceName(this.Name);
                }
                else
                {
                    host.HostName = "localhost";
                }
            }
            // Type and ColoHost are fixed for every verification server registered through this
            // cmdlet.
            host.Type = "Host";
            host.ColoHost = false;
            return host;

        }
        /// <summary>
        /// Returns the text before the first backslash. "SRV1\INST2" gives "SRV1", and "SRV1" with
        /// no instance part gives "SRV1" unchanged.
        /// </summary>
        private string GetHostFromSQLInstanceName(string FullSqlInstance)
        {
            // This handles both the no instance and singleton instance all the same
            int index = FullSqlInstance.IndexOf("\\");
            if (index >= 0)
            {
                return FullSqlInstance.Substring(0, index);

            }
            return FullSqlInstance;


        }
        #endregion CreateHost

        #endregion


        /// <summary>
        /// Response return variable.
        /// </summary>
        private SmRegisterVerificationServerResponse smRegisterVerificationServerResponse = new SmRegisterVerificationServerResponse();


        /// <summary>
        /// MaxJobCount variable to save value.
        /// </summary>
        private int _MaxJobCount = 1;

        /// <summary>
        /// Default plugin code when -PluginCode is not supplied. CreateHost compares against it to
        /// decide how the host name is derived.
        /// </summary>
        PluginCode _PluginCode = new PluginCode("MSFT_SQL");
    }
}
