using System.Text.RegularExpressions;
using System.Management;

namespace SnapDrive.HostUtilities.Wmi
{
    public class Msvm_ResourceAllocationSettingData : WmiWrapper<Msvm_ResourceAllocationSettingData>
    {
        public override string WmiClassName => "Msvm_ResourceAllocationSettingData";

        // For all methods of Msvm_ResourceAllocationSettingData, use this namespace
        public override string WmiClassNamespace => @"root\virtualization";

        /// <summary>
        /// Captures the hex-and-dash run after "Microsoft:" up to the next backslash,
        /// case-insensitive.
        /// </summary>
        static Regex VmGuidRegExp = new Regex(@"Microsoft:([-A-F0-9]*)\\.*", RegexOptions.IgnoreCase);

        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            Connections = (string[])WrappedObject["Connection"];
            ResourceSubType = (string)WrappedObject["ResourceSubType"];
            HostResource = (string[])WrappedObject["HostResource"];
            InstanceId = (string)WrappedObject["InstanceId"];
            // InstanceId must be non-null here; Regex.Match throws on null.
            Match regexMatch = VmGuidRegExp.Match(InstanceId);
            if (regexMatch.Success)
            {
                // Upper-cased so VM GUIDs compare equal whatever case WMI returned; VmGuid stays
                // null when the pattern does not match.
                VmGuid = regexMatch.Groups[1].Value.ToUpper();
            }
        }

        public string[] Connections { get; set; }

        public string ResourceSubType { get; set; }

        public string[] HostResource { get; set; }

        public string InstanceId { get; set; }

        public string VmGuid { get; set; }

        /// <summary>
        /// Reads the ElementName of the object referenced by the first host resource path.
        /// If this request fails for some reason, we return null.
        /// </summary>
        public string GetHostResourceElementName()
        {
            if (HostResource == null || HostResource.Length == 0)
            {
                return null;
            }

            try
            {
                // Only the first host resource path is looked up; Get fetches the object and
                // throws if the path cannot be resolved.
                var diskWmi = new ManagementObject(HostResource[0]);
                diskWmi.Get();
                return (string)diskWmi["ElementName"];
            }
            catch
            {
                return null;
            }
        }
    }
}
