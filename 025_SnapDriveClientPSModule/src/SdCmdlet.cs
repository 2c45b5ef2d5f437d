/*
 * Base class for the SnapDrive cmdlets. It decides at construction whether the command may run,
 * exposes the Session and Host parameters, and offers helpers that derived commands call while
 * building and routing requests. A registry uninstall key signals integrated mode. In that mode
 * the constructor loads SnapDriveConfiguration.xml from the assembly's folder and reads the SMS
 * server URL from the registry into static properties shared by every cmdlet instance in the
 * process. SMSession then supplies a session from the parameter or a PowerShell variable and
 * prepares the web API settings through SetSMSBaseUrl. Derived commands check IsStandaloneMode
 * first, then SMSession, and otherwise fall back to the SnapDrive web service on Host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net.Http.Headers;
using System.Reflection;

using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Resources;
using SM = SMCoreContracts;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Construction itself can end in a terminating error when the command is not allowed in the
    /// detected mode; derived commands call the base lifecycle methods and use the helpers below.
    /// </summary>
    public class SdCmdlet : PSCmdlet
    {
        private const string IntegratedModeUninstallKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{3F29BA2D-F761-4A6C-AC76-EB07B5D1B713}";
        private const string ConfigurationFileName = "SnapDriveConfiguration.xml";
        /// <summary>
        /// Name of the PowerShell variable that SMSession reads when no Session parameter was
        /// bound.
        /// </summary>
        private const string SessionVariableName = "03A0AC92470A430DA37C9AB615AE89E8";

        // The port of the SnapDrive service that the commands pass to SdProxyFactory.
        protected const int Port = 808;

        /// <summary>
        /// Set once in the constructor; it gates both the configuration checks there and the
        /// session handling in SMSession.
        /// </summary>
        private bool isIntegratedMode;
        /// <summary>
        /// Backing field for Host, so an unset Host means the local machine.
        /// </summary>
        private string snapdriveServer = "localhost";

        public SdCmdlet()
        {
            isIntegratedMode = RegistryManager.IsKeyExists(IntegratedModeUninstallKey);
            string configurationPath = Path.Combine(AssemblyDirectory, ConfigurationFileName);

            // SnapDriveConfig is static, so only the first integrated-mode cmdlet in a process
            // loads the file and URL; later instances reuse them.
            if (isIntegratedMode && SnapDriveConfig == null)
            {
                if (File.Exists(configurationPath))
                {
                    SnapDriveConfig = Serializer.DeSerialize<SnapDriveConfiguration>(configurationPath);
                    string baseUrl = RegistryManager.GetLocalRegistryValue("SOFTWARE\\GaldaLor\\SCW", "SMS Target Url");
                    // When the URL is missing, the configuration is cleared before terminating, so
                    // the next cmdlet tries loading again instead of reusing a partly set state.
                    if (string.IsNullOrEmpty(baseUrl))
                    {
                        SnapDriveConfig = null;
                        ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_CONFIG_BASE_URL_NOTSET)
                                                            , "Failed to get snap center server url"
                                                            , ErrorCategory.InvalidData
                                                            , this));
                    }
                    // SMSbaseUrl is assigned only here; SetSMSBaseUrl later appends the api path
                    // to it.
                    SMSbaseUrl = baseUrl;
                }
                else
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(string.Format(SDResources.CMDLET_SMS_CONFIG_NOT_FOUND, AssemblyDirectory))
                                                        , "Failed to load configuration"
                                                        , ErrorCategory.InvalidData
                                                        , this));
                }
            }

            // Both flags stay false outside integrated mode, where they are not consulted.
            bool standaloneCommandsEnabled = false;
            bool commandIntegrated = false;
            if (isIntegratedMode)
            {
                if (File.Exists(configurationPath))
                {
                    string enableStandalone = XMLHelper.GetElementValue(configurationPath, "EnableStandAloneCommand");
                    // A missing element (null) counts as enabled; otherwise only the exact text
                    // "1" enables it, so "0", "true" or an empty value leave standalone commands
                    // disabled.
                    standaloneCommandsEnabled = enableStandalone == null || enableStandalone == "1";
                }
                try
                {
                    // True when the cmdlet settings' CommandKey contains this class name
                    // upper-cased, e.g. ADDSDIGROUPINITIATOR for the igroup command. Any
                    // exception, such as one from a configuration lacking those items, leaves the
                    // flag false.
                    commandIntegrated = SnapDriveConfig.Items.SMSCmdLetConfiguration.CommandKey.IndexOf(GetType().Name.ToUpper()) >= 0;
                }
                catch
                {
                }
            }

            if (isIntegratedMode)
            {
                // In integrated mode a command runs only if standalone commands are enabled or the
                // command is listed as integrated.
                if (!standaloneCommandsEnabled && !commandIntegrated)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_NOT_INTEGRATED)
                                                        , "Command not supported in plugin mode"
                                                        , ErrorCategory.InvalidData
                                                        , this));
                    return;
                }
            }
            else if (GetType().Name == "SetStandaloneCommand")
            {
                // Outside integrated mode, the SetStandaloneCommand cmdlet is refused.
                ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_OPEN_SESSION_STANDALONE_MESSAGE)
                                                    , SDResources.CMDLET_SMS_OPEN_SESSION_STANDALONE_MESSAGE
                                                    , ErrorCategory.InvalidData
                                                    , this));
            }
        }

        /// <summary>
        /// CodeBase is a file URI. UriBuilder.Path yields its path part with percent escapes,
        /// UnescapeDataString restores them (e.g. %20 becomes a space), and GetDirectoryName drops
        /// the assembly file name.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Returns the session to use for the SMS web API, or null when that route does not apply.
        /// </summary>
        internal string SMSession
        {
            get
            {
                if (isIntegratedMode)
                {
                    if (string.IsNullOrEmpty(Session))
                    {
                        // Lets a session stored in the PowerShell variable be used without passing
                        // -Session to each command.
                        PSVariable sessionVariable = SessionState.PSVariable.Get(SessionVariableName);
                        if (sessionVariable != null)
                        {
                            // The value found is stored in Session, so later reads on this
                            // instance skip the lookup.
                            Session = sessionVariable.Value.ToString();
                        }
                        if (string.IsNullOrEmpty(Session))
                        {
                            ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_OPEN_SESSION_FIRST)
                                                                , SDResources.CMDLET_SMS_OPEN_SESSION_PLUGIN_MESSAGE
                                                                , ErrorCategory.InvalidData
                                                                , this));
                        }
                    }
                    // The web API configuration is static, so it is built once and reused by later
                    // cmdlets.
                    if (SMSWebAPIconfiguration == null)
                    {
                        SetSMSBaseUrl();
                    }
                }
                else if (!string.IsNullOrEmpty(Session))
                {
                    // Outside integrated mode, any supplied Session is dropped and null is
                    // returned, so the derived commands' non-empty check skips the web API route.
                    Session = null;
                }
                return Session;
            }
        }

        internal string SMSWebApiBaseURL { get; set; }

        internal static WebApiUrlConfiguration SMSWebAPIconfiguration { get; set; }

        internal static string token { get; set; }

        internal static SnapDriveConfiguration SnapDriveConfig { get; set; }

        internal static string SMSbaseUrl { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Snap manager session")]
        public string Session { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the computer or host where the SnapDrive service to preform the operation runs, this defaults to the local machine.")]
        [Alias("SnapDriveServer", "Server")]
        public string Host
        {
            get { return snapdriveServer; }
            set { snapdriveServer = value; }
        }

        protected string MyCmdletName
        {
            get { return MyInvocation.MyCommand.Name; }
        }

        protected string MyCmdletNameBracketed
        {
            get { return string.Format("[{0}] ", MyCmdletName); }
        }

        protected static DateTime TokenTimeOut { get; set; }

        /// <summary>
        /// Builds the shared web API configuration when the base URL or the configuration is
        /// missing. A configured base of X gives the address X/api with JSON as the media type.
        /// Without a loaded SnapDriveConfig it raises a terminating error instead.
        /// </summary>
        protected void SetSMSBaseUrl()
        {
            if (string.IsNullOrEmpty(SMSbaseUrl) || SMSWebAPIconfiguration == null)
            {
                if (SnapDriveConfig == null)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.CMDLET_SMS_INVALID_BASE_URL)
                                                        , "Failed to login"
                                                        , ErrorCategory.InvalidData
                                                        , this));
                    return;
                }
                SMSWebApiBaseURL = SMSbaseUrl + "/api";
                SMSWebAPIconfiguration = new WebApiUrlConfiguration();
                SMSWebAPIconfiguration.BaseAddress = new Uri(SMSWebApiBaseURL);
                SMSWebAPIconfiguration.MediaType = new MediaTypeWithQualityHeaderValue("application/json");
            }
        }

        /// <summary>
        /// Converts mixed input objects into storage resources: text paths are parsed, and
        /// ready-made objects are accepted only as SMB shares.
        /// </summary>
        protected List<SM.SDStorageResource> GetResources(object[] resources)
        {
            WriteVerbose(SDResources.GETSDSTO_VALIDATING_6);
            // A null or empty array terminates before any element is examined.
            if (resources == null || resources.Count() <= 0)
            {
                ThrowTerminatingError(new ErrorRecord(new ArgumentNullException(SDResources.SDCMDLET_PATHMUSTBE_79)
                                                    , SDResources.SDCMDLET_PATHMUSTBE_80
                                                    , ErrorCategory.InvalidData
                                                    , this));
            }

            List<SM.SDStorageResource> storageResources = new List<SM.SDStorageResource>();
            foreach (object resource in resources)
            {
                if (resource == null)
                {
                    ThrowTerminatingError(new ErrorRecord(new ArgumentNullException(SDResources.SDCMDLET_PATHMUSTBE_79)
                                                        , SDResources.SDCMDLET_PATHMUSTBE_80
                                                        , ErrorCategory.InvalidData
                                                        , resource));
                    continue;
                }

                // Strings and PSObjects are both treated as paths; a PSObject's text comes from
                // ToString.
                if (resource is string || resource is PSObject)
                {
                    string path = resource is string ? resource as string : resource.ToString();
                    // A null result means the path was not recognised, and it ends the command
                    // with a terminating error.
                    SM.SDStorageResource storageResource = PathUtils.GetStorageResourceFromPath(path, false);
                    if (storageResource != null)
                    {
                        if (storageResource.ResourceType == SM.ResourceType.SDSMBShare)
                        {
                            WriteVerbose(string.Format(SDResources.GETSDSTO_CIFSSHARE0_7, path));
                        }
                        else if (storageResource.ResourceType == SM.ResourceType.SDStorageLunPath)
                        {
                            WriteVerbose(string.Format(SDResources.GETSDSTO_LUN, path));
                        }
                        // Resources of other types are added as well; only share and LUN paths get
                        // a verbose line.
                        storageResources.Add(storageResource);
                    }
                    else
                    {
                        string errMsg = string.Format(SDResources.GETSDSTO_INPUTPATH0_8, path);
                        ThrowTerminatingError(new ErrorRecord(new ArgumentException(errMsg)
                                                            , errMsg
                                                            , ErrorCategory.InvalidArgument
                                                            , resource));
                    }
                }
                else if (resource is SM.SDStorageResource)
                {
                    SM.SDStorageResource storageResource = resource as SM.SDStorageResource;
                    // A non-share resource throws a plain ArgumentException rather than going
                    // through ThrowTerminatingError with an ErrorRecord.
                    if (storageResource.ResourceType != SM.ResourceType.SDSMBShare)
                    {
                        throw new ArgumentException(string.Format(SDResources.GETSDSTO_UNEXPECTED_9, storageResource.ResourceType.ToString()));
                    }
                    storageResources.Add(resource as SM.SDCIFSShare);
                }
                else if (resource is SM.SDCIFSShare)
                {
                    SM.SDCIFSShare share = resource as SM.SDCIFSShare;
                    if (share.ResourceType != SM.ResourceType.SDSMBShare)
                    {
                        throw new ArgumentException(string.Format(SDResources.GETSDSTO_UNEXPECTED_9, share.ResourceType.ToString()));
                    }
                    storageResources.Add(share);
                }
                else
                {
                    // Any other object type terminates the command, naming that type in the
                    // message.
                    string errMsg = string.Format(SDResources.GETSDSTO_UNEXPECTED_10, resource.GetType().ToString());
                    ThrowTerminatingError(new ErrorRecord(new ArgumentException(errMsg)
                                                        , errMsg
                                                        , ErrorCategory.InvalidArgument
                                                        , resource));
                }
            }
            return storageResources;
        }

        protected void WriteVerboseOperationStatusMessage(bool bOperationSuccess)
        {
            if (bOperationSuccess)
            {
                WriteVerbose(SDResources.SDCMDLET_OPS_SUCCESS_285);
                return;
            }
            WriteVerbose(SDResources.SDCMDLET_OPS_FAILURE_284);
        }

        /// <summary>
        /// Reads USE_SDPS on every call and compares it without regard to case: "true" or "TRUE"
        /// select standalone mode, while unset, empty, "1" or "yes" do not.
        /// </summary>
        protected static bool IsStandaloneMode()
        {
            string useSdps = Environment.GetEnvironmentVariable("USE_SDPS");
            if (!string.IsNullOrEmpty(useSdps) && useSdps.ToUpper() == "TRUE")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty Host or any casing of localhost becomes Environment.MachineName, so the default
        /// Host sends this computer's name; any other Host is sent as given. HostEx is replaced
        /// with a new SmHost on each call.
        /// </summary>
        protected void SetHostName(SM.SmRequestBase request)
        {
            string hostName;
            if (string.IsNullOrEmpty(Host) || Host.ToUpper() == "LOCALHOST")
            {
                hostName = Environment.MachineName;
            }
            else
            {
                hostName = Host;
            }
            request.HostEx = new SM.SmHost { HostName = hostName };
        }
    }
}
