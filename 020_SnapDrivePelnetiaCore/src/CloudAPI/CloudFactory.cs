/*
 * Detects once per process, on first use of Instance, whether this host is an Azure virtual
 * machine or an EC2 instance by reading SMBIOS data through WMI. It keeps the result and the
 * machine UUID for FetchCloudInfo. Detect reads all four values before testing them and checks the
 * Azure asset tag before looking for Amazon, so a host matching both reports Microsoft. Any WMI
 * failure is logged and yields eNones.
 */
using System;
using System.Linq;
using System.Management;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.CloudAPI
{
    /// <summary>
    /// Tells which public cloud, if any, this host runs in, from what its firmware reports
    /// (SMBIOS through WMI): an Azure virtual machine carries Azure's chassis asset tag, an EC2
    /// instance names Amazon in its system or BIOS data.
    /// </summary>
    public class CloudFactory
    {
        public enum SupportedClouds
        {
            eNones,
            eMicrosoft,
            eAmazon
        }

        private const string AzureChassisAssetTag = "7783-7084-3265-9085-8269-3286-77";

        /// <summary>
        /// Lazy in its default thread-safe mode runs the private constructor, and so the WMI
        /// queries, at most once, even when threads race on Instance.
        /// </summary>
        private static readonly Lazy<CloudFactory> instance = new Lazy<CloudFactory>(() => new CloudFactory());

        /// <summary>
        /// Set by Detect as the fourth query. If an earlier query throws it stays null, but
        /// CurrentCloud is then eNones and FetchCloudInfo never reads it.
        /// </summary>
        private string systemUuid;

        private CloudFactory()
        {
            CurrentCloud = Detect();
        }

        public static CloudFactory Instance
        {
            get { return instance.Value; }
        }

        public SupportedClouds CurrentCloud { get; private set; }

        /// <summary>
        /// The cloud and this machine's id in it; empty when the host is not in a cloud.
        /// </summary>
        public string FetchCloudInfo()
        {
            switch (CurrentCloud)
            {
                case SupportedClouds.eMicrosoft:
                    return string.Format("Microsoft Azure virtual machine {0}", systemUuid);
                case SupportedClouds.eAmazon:
                    return string.Format("Amazon EC2 instance {0}", systemUuid);
                default:
                    return string.Empty;
            }
        }

        private SupportedClouds Detect()
        {
            try
            {
                string assetTag = ReadFirst("SELECT SMBIOSAssetTag FROM Win32_SystemEnclosure", "SMBIOSAssetTag");
                string vendor = ReadFirst("SELECT Vendor, UUID FROM Win32_ComputerSystemProduct", "Vendor");
                string biosVersion = ReadFirst("SELECT Version FROM Win32_BIOS", "Version");
                systemUuid = ReadFirst("SELECT UUID FROM Win32_ComputerSystemProduct", "UUID");

                // Compared as a whole string, ignoring case, after ReadFirst has trimmed it. A
                // null tag from a missing row or property never matches.
                if (string.Equals(assetTag, AzureChassisAssetTag, StringComparison.OrdinalIgnoreCase))
                {
                    return SupportedClouds.eMicrosoft;
                }
                // Amazon counts when either the product vendor or the BIOS version contains
                // "amazon" in any case. Null values are skipped.
                if (new[] { vendor, biosVersion }.Any(v => v != null && v.IndexOf("amazon", StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return SupportedClouds.eAmazon;
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(string.Format("Cloud detection failed: {0}", e.Message));
            }
            return SupportedClouds.eNones;
        }

        /// <summary>
        /// Returns the trimmed string of the property from the first WMI row. Returns null when the
        /// query has no rows or the property is null; any later rows are ignored.
        /// </summary>
        private static string ReadFirst(string query, string property)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementBaseObject result in results)
                {
                    object value = result[property];
                    return value == null ? null : value.ToString().Trim();
                }
            }
            return null;
        }
    }
}
