/*
 * Provides the shared setup and checks for the SnapManager cmdlets. The static constructor
 * registers the proxy services once, before any instance exists. Each instance constructor then
 * points the REST adapter at the endpoint taken from environment variables. BeginProcessing sets
 * up the log next to the assembly and requires the static Token for every cmdlet outside a short
 * list of exempt command names. CheckSmResult reports a failed service response as a
 * non-terminating error without stopping the pipeline.
 */
using SmPSSnapin;
using System;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using System.Text;
using SMCoreContracts;
using SnapManager.SMSProxy;
using static SnapManager.SMSProxy.ServiceLocator;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapMgrHelper;
using System.Diagnostics;

namespace SnapManager.PSModule
{
    public abstract class PSCmdLetBase : System.Management.Automation.PSCmdlet
    {
        private const string OpenSmConnectionCommand = "Open-SmConnection";
        private const string NewSmBackupCommand = "New-SmBackup";
        private const string InvokeCloneLifeCycle = "New-SmClone";
        private const string InvokeBackupVerification = "Invoke-SmBackupVerification";
        private const string GetSmCompatibilityFile = "Get-SmCompatibilityFile";
        private const string SendSmDataCollectionEms = "Send-SmDataCollectionEms";
        private const string RestoreSmRepositoryBackup = "Restore-SmRepositoryBackup";
        private const string GetSmRepositoryBackups = "Get-SmRepositoryBackups";
        
        /// <summary>
        /// Static, so one token is shared by every cmdlet instance in the process;
        /// GetAuthentication treats null or empty as no open session.
        /// </summary>
        public static string Token
        {
            get;
            set;
        }
        protected PSCmdLetBase()
        {
            SetEnvironmentVariables();
        }

        /// <summary>
        /// Runs once per process before the first cmdlet instance is created, so the proxies are
        /// registered before any request is built.
        /// </summary>
        static PSCmdLetBase()
        {
            ProxyFactory.RegisterService();
        }

        protected string CmdletName
        {
            get { return this.MyInvocation.MyCommand.Name; }
        }

        protected static void GetAuthentication()
        {
            if (String.IsNullOrEmpty(PSCmdLetBase.Token))
            {
                throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_OPENSESSION));
            }
        }

        /// <summary>
        /// Forces web-service mode on every construction. Each environment variable overrides the
        /// adapter setting only when it is set and non-empty; otherwise the earlier value stays.
        /// </summary>
        protected static void SetEnvironmentVariables()
        {
            ServiceManager.UseWebService = true;
            string virtualDirectory = Environment.GetEnvironmentVariable("VirtualDirectory");
            if (!String.IsNullOrEmpty(virtualDirectory))
            {

                RestAdapter.VirtualDirectory = virtualDirectory;
            }
            string protocolValue = Environment.GetEnvironmentVariable("Protocol");
            if (!String.IsNullOrEmpty(protocolValue))
            {
                RestAdapter.Protocol = protocolValue;
            }
            string portValue = Environment.GetEnvironmentVariable("Port");
            if (!String.IsNullOrEmpty(portValue))
            {
                RestAdapter.Port = portValue;
            }
        }

        protected override void BeginProcessing()
        {
            // The log file goes into a "log" folder beside the loaded assembly, not the current
            // directory, and logging is set to Verbose for every run.
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string logFolder = Path.Combine(exePath, "log");
            LogUtility.Initialize("SmPSSnapIn.log", "SnapManagerPS", exePath, logFolder);
            LogUtility.ApplogLevel = TraceLevel.Verbose;
            WriteVerbose(string.Format("{0} {1}", SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_VERBOSE_START), this.CmdletName));
            WriteDebug(string.Format("{0} begin processing", this.CmdletName));
            LogUtility.WriteLog(string.Format("{0} begin processing", this.CmdletName));


            // Names are compared in lower case, so the exemption ignores casing. The exempt
            // commands, such as Open-SmConnection, can run before a token exists, while every
            // other derived cmdlet fails here without one.
            if ((CmdletName.ToLower() != PSCmdLetBase.OpenSmConnectionCommand.ToLower())
                && (CmdletName.ToLower() != PSCmdLetBase.InvokeBackupVerification.ToLower())
                 && (CmdletName.ToLower() != PSCmdLetBase.NewSmBackupCommand.ToLower())
                && (CmdletName.ToLower() != PSCmdLetBase.InvokeCloneLifeCycle.ToLower())
                && (!CmdletName.ToLower().Equals(PSCmdLetBase.GetSmCompatibilityFile.ToLower()))
                && (CmdletName.ToLower() != PSCmdLetBase.SendSmDataCollectionEms.ToLower()) 
                 && (CmdletName.ToLower() != PSCmdLetBase.RestoreSmRepositoryBackup.ToLower())
                 && (CmdletName.ToLower() != PSCmdLetBase.GetSmRepositoryBackups.ToLower()))
            {
                GetAuthentication();
               
            }
            base.BeginProcessing();
        }
        protected override void EndProcessing()
        {
            WriteDebug(String.Format("{0} End processing", CmdletName));
            LogUtility.WriteLog(string.Format("{0} End processing", this.CmdletName));
            WriteVerbose(String.Format("{0} {1}", CmdletName, SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_VERBOSE_END)));
            base.EndProcessing();
        }
        /// <summary>
        /// Returns false after writing a non-terminating error when the response or its Result is
        /// null, the error code is non-zero, or a message is present. For example, a zero code with
        /// a non-empty message still returns false.
        /// </summary>
        protected bool CheckSmResult(SmResponse response)
        {
            bool resultSatus = true;
            // if provider returns error, then show error
            if (response == null || response.Result == null)
            {
                this.WriteError(new ErrorRecord(new Exception("Invalid response."), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
                resultSatus = false;
            }
            else if (response.Result._errorCode != 0 || !String.IsNullOrEmpty(response.Result._message))
            {
                this.WriteError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.InvalidOperation, this));
                resultSatus = false;
            }
            return resultSatus;
        }                 
    }
}
