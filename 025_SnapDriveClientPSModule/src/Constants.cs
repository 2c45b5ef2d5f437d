/*
 * Holds the fixed text that the PowerShell module's cmdlets use: verbs, nouns, parameter aliases,
 * parameter set names and log message formats, plus one integer result code. Every member is a
 * const field in a static class, so the classes carry no state and need no order of use. The text
 * is spelled in one place only so that cmdlets naming the same item agree.
 */
namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Verbs, nouns, parameter aliases and debug messages of the commands that name them here.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// A verb joined to a noun by a hyphen gives a PowerShell cmdlet name. For example, Get
        /// with SdStorage gives Get-SdStorage.
        /// </summary>
        internal static class Cmdlet
        {
            public const string Get = "Get";
            public const string Disconnect = "Disconnect";
        }

        internal static class CmdletNoun
        {
            public const string SdIscsiTarget = "SdIscsiTarget";
            public const string SdStorage = "SdStorage";
            public const string SdFCPInitiator = "SdFCPInitiator";
            public const string SdIgroup = "SdIgroup";
            public const string SdIscsiInitiator = "SdIscsiInitiator";
        }

        /// <summary>
        /// Each value is alias text that users can type on the command line in place of a
        /// parameter's name. Changing a value changes what users must type.
        /// </summary>
        internal static class ParameterAlias
        {
            public const string SessionID = "SessionID";
            public const string NodeAddress = "NodeAddress";
            public const string MountPoint = "MountPoint";
            public const string ForceDisconnect = "ForceDisconnect";
            public const string IgnoreVMP = "IgnoreVMP";
            public const string LunName = "LunName";
            public const string Lun = "Lun";
        }

        /// <summary>
        /// Each format has one placeholder, {0}, for the cmdlet's name. For example, the name
        /// Get-SdIgroup gives "Get-SdIgroup begin processing".
        /// </summary>
        internal static class Message
        {
            public const string CmdletBeginProcessing = "{0} begin processing";
            public const string CmdletEndProcessing = "{0} end processing";
        }
    }

    /// <summary>
    /// SdIgroup is held both here and in CmdletNoun with the same text. Changing only one of them
    /// would give two different nouns for the same item.
    /// </summary>
    internal static class SdCmdletNouns
    {
        public const string Clone = "SdClone";
        public const string NfsExport = "SdNfsExport";
        public const string Igroup = "SdIgroup";
        public const string PortSet = "SdPortSet";
        public const string PortSetPort = "SdPortSetPort";
        public const string VsphereSetting = "SdVsphereSetting";
    }

    internal static class Nouns
    {
        public const string SdSnapshot = "SdSnapshot";
    }

    /// <summary>
    /// Parameter set names of Set-SdSnapshot.
    /// </summary>
    internal static class ParameterSet
    {
        public const string SnapShot = "SnapShot";
        public const string Path = "Path";
    }

    /// <summary>
    /// PowerShell treats the parameters tagged with the same parameter set name as one alternative
    /// way of calling a cmdlet.
    /// </summary>
    internal static class PowerShellCmdletHelper
    {
        public const string StorageSystemParameterSet = "StorageSystem";
    }

    /// <summary>
    /// The SDError value of a message that reports success.
    /// </summary>
    internal static class DiagnosticInfo
    {
        public const int Success = 0;
    }
}

namespace SnapDrive.Client.Constants
{
    /// <summary>
    /// Help messages of the parameters that name them; each is the key's own name.
    /// </summary>
    internal static class ParameterHelpMessage
    {
        public const string SessionIdentifier = "SessionIdentifier";
        public const string TagetNodeAddress = "TagetNodeAddress";
        public const string Path = "Path";
        public const string IgnoreVolumeMountPoint = "IgnoreVolumeMountPoint";
        public const string IgroupCSVsNames = "IgroupCSVsNames";
        public const string IgroupCSVInitAddrs = "IgroupCSVInitAddrs";
        public const string LunPath = "LunPath";
        public const string IgroupStorageSystemName = "IgroupStorageSystemName";
    }
}
