using System;
using Microsoft.Win32;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Reads and writes values under HKEY_LOCAL_MACHINE of this host.
    /// </summary>
    public static class RegistryManager
    {
        /// <summary>
        /// The key under which the vSphere/ESX credentials are stored once they are configured.
        /// </summary>
        private const string EsxSettingsKey = @"System\CurrentControlSet\Services\SCWPluginService\Parameters\VMwareESX";

        /// <summary>
        /// The value as text, or null when the key or the value is absent.
        /// </summary>
        public static string GetLocalRegistryValue(string keyPath, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                object value = key == null ? null : key.GetValue(valueName);
                return value == null ? null : value.ToString();
            }
        }

        public static bool IsKeyExists(string keyPath)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key != null;
            }
        }

        /// <summary>
        /// True when vSphere/ESX credentials have been stored on this host.
        /// </summary>
        public static bool IsESXSettingsEnabled()
        {
            return IsKeyExists(EsxSettingsKey);
        }

        /// <summary>
        /// Writes the value as a string, creating the key when needed; false when it cannot be written.
        /// </summary>
        public static bool UpdateLocalRegistryValue(string keyPath, string valueName, string value)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
                {
                    key.SetValue(valueName, value ?? string.Empty);
                }
                return true;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Unable to set registry value {0}\\{1}", keyPath, valueName), ex);
                return false;
            }
        }
    }
}
