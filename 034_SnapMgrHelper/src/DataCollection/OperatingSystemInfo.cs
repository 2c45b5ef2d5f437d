/*
 * Captures a one-time snapshot of host facts: OS name, version and service pack, bitness, memory,
 * processor count, installed UI culture and the cloud/hypervisor flags. The constructor fills
 * every value from Environment, CultureInfo and the WMI helpers, and the private setters keep the
 * values fixed afterwards.
 */
using System;
using System.Globalization;

namespace SnapMgrHelper.DataCollection
{
    public class OperatingSystemInfo
    {
        public string OsName { get;private set; }

        public string ServicePack { get; private set; }

        public Version OsVersion { get;private set; }

        public bool Is64BitOs { get;private set; }

        public UInt64 Memory { get;private set; }

        public Int32 Processors { get;private set; }

        public string CultureName { get; private set; }

        public bool IsAmazon { get; private set; }

        public bool IsAzure { get; private set; }

        public bool IsVmware { get; private set; }


        public OperatingSystemInfo()
        {
            OsName=OperatingSystemUtil.GetOperatingSystemName();
            ServicePack=Environment.OSVersion.ServicePack;
            OsVersion=OperatingSystemUtil.GetOperatingSystemVersion();
            Is64BitOs=Environment.Is64BitOperatingSystem;
            Memory=OperatingSystemUtil.GetPhysicalMemory();
            Processors=Environment.ProcessorCount;
            CultureName=CultureInfo.InstalledUICulture.Name;
            // Each of these three calls runs a separate WMI query, and any exception they raise
            // propagates out of the constructor.
            IsAmazon=HypervisorUtil.IsAmazon();
            IsAzure=HypervisorUtil.IsAzure();
            IsVmware=HypervisorUtil.IsVmware();
        }
    }
}
