/*
 * Implements Get-SmDownloads, which fetches plugin package information from the server through the
 * plugin proxy using the session token. It writes the compatibility file version and each
 * supported server package. When verbose output is on, it also writes each package's supported
 * plugin packages, and then each plugin family. ProcessRecord only wraps GetDownloads with start
 * and end logging and turns server error messages or exceptions into terminating errors.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrCoreResource;
namespace SmPSSnapin
{
    [Cmdlet(VerbsCommon.Get, "SmDownloads", SupportsShouldProcess = true)]
    public class PSGetDownloads : SnapManager.PSModule.PSCmdLetBase
    {
       
        protected override void ProcessRecord()
        {
            try
            {
                String cmdletName = MyInvocation.MyCommand.Name;

                WriteDebug(string.Format("Starting process", cmdletName));

                LogUtility.WriteLog(string.Format("Starting process", cmdletName));

                GetDownloads();

                WriteDebug(String.Format("Process ended successfully", cmdletName));

                LogUtility.WriteLog(string.Format("Process ended successfully", cmdletName));

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("GetDownloads failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        private void GetDownloads()
        {
            LogUtility.WriteLog("GetDownloads Enter");

            SmGetPluginPackageRequest smGetPluginPackageRequest = new SmGetPluginPackageRequest();

            smGetPluginPackageRequest.UserOperationContext.User.Token = PSCmdLetBase.Token;

            SmGetPluginPackageResponse smGetPluginPackageResponse = ProxyFactory.PluginProxy.GetPluginPackage(smGetPluginPackageRequest);

            if (smGetPluginPackageResponse != null && !string.IsNullOrEmpty(smGetPluginPackageResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(smGetPluginPackageResponse.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            // Verbose state is worked out by hand because the plugin packages are written as
            // pipeline objects, not verbose messages, so WriteVerbose's own filtering cannot hide
            // them.
            var isVerbose = false;

            // An explicit -Verbose switch wins, including -Verbose:$false. Otherwise any
            // VerbosePreference other than SilentlyContinue counts as verbose, so Continue,
            // Inquire or Stop all turn it on.
            if (MyInvocation.BoundParameters.ContainsKey("Verbose"))
            {
                isVerbose = ((SwitchParameter)MyInvocation.BoundParameters["Verbose"]).ToBool();
            }
            else
            {
                isVerbose = !(((ActionPreference)GetVariableValue("VerbosePreference")) == ActionPreference.SilentlyContinue);
            }

            if (smGetPluginPackageResponse != null)
            {
                if (smGetPluginPackageResponse.SmSMSPackages != null && smGetPluginPackageResponse.SmSMSPackages.Count > 0)
                {
                    // The version line is a string object written once to the pipeline, ahead of
                    // the packages, and only when at least one server package came back.
                    WriteObject("\nCompatibility file version: "+ smGetPluginPackageResponse.CF_Version);

                    foreach (SmSMSPackage smSMSPackage in smGetPluginPackageResponse.SmSMSPackages)
                    {
                        WriteVerbose("Supported SnapCenter Server");

                        WriteObject(smSMSPackage);
                        
                        // Each server package's plugin packages follow it directly in the output,
                        // so callers receive server packages and plugin packages interleaved in
                        // one stream.
                        if (smSMSPackage.SupportedPluginPackages.Capacity > 0)
                        {
                            if (isVerbose)
                            {
                                WriteVerbose("Supported Plugin Downloads for SnapCenter Server");
                                foreach (SmPluginPackage smPluginPackage in smSMSPackage.SupportedPluginPackages)
                                {
                                    WriteObject(smPluginPackage);
                                }
                            }
                        }
                    }
                }              
            }

            if (smGetPluginPackageResponse != null)
            {
                // Families are written independently of the package list, so they appear even when
                // no server packages were returned.
                if (smGetPluginPackageResponse.SmSMSPluginFamilies != null && smGetPluginPackageResponse.SmSMSPluginFamilies.Count > 0)
                {

                    foreach (SmSMSPluginFamily smSMSPluginFamily in smGetPluginPackageResponse.SmSMSPluginFamilies)
                    {
                        WriteVerbose("Supported SnapCenter Family");
                        WriteObject(smSMSPluginFamily);
                    }
                }
            }

            LogUtility.WriteLog("GetDownloads Exit");
        }
    }
}
