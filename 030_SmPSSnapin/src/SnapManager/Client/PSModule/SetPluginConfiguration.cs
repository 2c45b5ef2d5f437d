using System;
using System.Collections;
using System.Management.Automation;
using System.Text;

using SMCoreContracts;

using SnapManager.PSModule;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapMgrHelper;
using SnapMgrContracts.Contracts;
using SnapManager.SMSProxy;

namespace SnapManager.Client.PSModule
{
    /// <summary>
    /// <para type="synopsis">Sets plugin configuration.</para>
    /// <para type="description">This cmdlet updates the configuration of installed plugin.</para>
    /// <list type="bullet">
    /// <item><description>
    /// <para>
    /// 1. Use this cmdlet to set MSFT_SQL plugin configuration.
    /// </para>
    /// </description></item>
    /// </list>
    /// <para type="link">Get-PluginConfigurationTask</para>
    /// <para type="link">Set-PluginConfiguration</para>
    /// <para type="link">Get-PluginConfiguration</para>
    /// <para type="link">Discover-Resource</para>
    /// <example>
    /// <para>
    /// C:\PS>Set-SmPluginConfiguration -HostName sqlcluster01 -PluginCode MSFT_SQL
    /// </para>
    /// <para>
    /// HostName     : sqlcluster01
    /// </para>
    /// <para>
    /// HasClusteredConfiguration : True
    /// </para>
    /// <para>
    /// |PluginID|PluginName|PluginDescription|PluginVersion|IsPluginRegistered|IsDiscoveryAfterSnapshotRequired|IsBackupSupportedForAllTypesOfResources|IsCreateClonePrerequisiteSatisfied|IsArchivalBackupSupported|IsRestrictBackupOnlyToTypeSupported|PluginType|CreateCloneAfter|CreateCloneGeneratesConflictAfter|UnhealthyVolumeHealthStatus|ContactInformation|
    /// |86824b6f-0eda-43ea-b028-fdaa05e406dd|Microsoft SQL Server Plugin|This Plugin will discover and perform backup and restore operations for Microsoft SQL Server resources.|10.1.0.11039|True|False|False|False|False|True||05:00:00|01:00:00|Minor|SQL Plugin|
    /// </para>
    /// <para>
    /// Sets plugin configuration for give host name.
    /// </para>
    /// </example>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmPluginConfiguration", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
    public class SetPluginConfiguration : PSCmdLetBase
    {
        #region parameters

        /// <summary>
        /// <para type="description">Type of plugin.</para>
        /// </summary>
        [ValidateSet("MSFT_SQL", "VSC", "SCW")]
        [Parameter(
            Mandatory = true,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Type of plugin.")]
        public PluginCode PluginCode { get; set; }

        /// <summary>
        /// <para type="description">Name of the computer or host to configure.</para>
        /// </summary>
        [Parameter(
            Mandatory = true,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the computer or host to configure.")]
        public string HostName { get; set; }

        /// <summary>
        /// <para type="description">Host Log Folder Collection.</para>
        /// </summary> 
        [Parameter(
            Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Host Log Folder Collection.")]
        public Hashtable[] HostLogFolders { get; set; }

        /// <summary>
        /// <para type="description">FCI Instance Log Folder Collection.</para>
        /// </summary> 
        [Parameter(
            Mandatory = false,
            ValueFromPipeline = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "FCI Instance Log Folder Collection.")]
        public Hashtable[] FCIInstanceLogFolders { get; set; }

        #endregion

        #region public member functions

        #endregion

        #region protected member functions

        /// <summary>
        /// This is the central process record function.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Any failure inside, including a terminating error raised below, is caught here and
            // rethrown as a new terminating error carrying only the message text, so the original
            // exception type and stack are not passed on.
            try
            {
                // Only the SQL plug-in (MSFT_SQL) is configured; for the other accepted plugin codes
                // the cmdlet does nothing and writes no output.
                if (PluginCode.SmCode == SmPluginCode.SMSQL)
                {
                    SmConfigureServiceRequest request = new SmConfigureServiceRequest();
                    request.HostEx = new SmHost { HostName = HostName };
                    request.UserOperationContext.User.Token = Token;
                    SMResult ret = null;
                    // The trimmed name is resolved before use; the cluster check and the SQL
                    // configuration both use the resolved name, while request.HostEx keeps the
                    // name as typed.
                    string hName = RemoteHostMgmtHelper.GetHostName(HostName.Trim(), ref ret, true, ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE);
                    // When name resolution reports a nonzero error code the whole update is
                    // skipped silently, with no error record and no output.
                    if(ret._errorCode == 0)
                    {
                        bool isCluster = false;
                        SmIsHostClusterRequest clusterConfigRequest = new SmIsHostClusterRequest();
                        clusterConfigRequest.HostEx.HostName = hName;

                        // If no response comes back, isCluster stays false and the confirmation
                        // prompt is never shown, so the update proceeds as for a standalone host.
                        SmIsHostClusterResponse clusterResponse = ProxyFactory.HostProxyManager.IsHostCluster(clusterConfigRequest);
                        if (clusterResponse != null)
                        {
                            isCluster = clusterResponse.ISCluster;
                            String confirmation = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.IDS_SET_PLUGIN_CONFIGURATION_CONFIRM);
                            ShouldProcessReason shouldProcessReason;
                            // The prompt is shown only when the virtualization plugin is
                            // registered, because of short-circuit evaluation. Declining, or
                            // WhatIf, then raises a terminating error, and confirming falls through
                            // and applies the configuration.
                            if (clusterResponse.VirtualizationPluginStatus == VirtualizationPluginStatus.Configured 
                                    && !ShouldProcess(confirmation, confirmation, CmdletName, out shouldProcessReason))
                            {
                                string errString = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.IDS_REGISTER_SC_SERVER_ERR);
                                ThrowTerminatingError(new ErrorRecord(new Exception(errString), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
                            }
                        }

                        // The clustered flag decides how the host and FCI log folder tables are
                        // turned into the SQL configuration, so it must be known before this call.
                        SmSqlConfiguration configuration = UtilityHelper.GetSqlConfiguration(hName, isCluster, HostLogFolders, FCIInstanceLogFolders);
                        // A null result leaves the request's existing Configuration in place
                        // rather than clearing it.
                        if (configuration != null)
                        {
                            request.Configuration = configuration;
                        }
                        SmConfigureServiceResponse response = ProxyFactory.PluginProxy.UpdatePluginInfo(request);

                        // A non-empty result message is treated as failure whatever the error
                        // code; a null response passes silently.
                        if (response != null && !string.IsNullOrEmpty(response.Result._message))
                        {
                            LogUtility.WriteLog("SetPluginConfiguration failed reason = " + response.Result._message);
                            ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("SetPluginConfiguration failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
            }
        }

        #endregion
    }
}
