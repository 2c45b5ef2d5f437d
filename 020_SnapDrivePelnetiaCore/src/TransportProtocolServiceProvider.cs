using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Reads the storage connections (transport protocol settings) of the legacy SnapDrive that
    /// is installed on this host, through its command line: "transport_protocol list" prints one
    /// block of "name : value" lines per connection. The command line shows no password, so each
    /// setting comes back without one.
    /// </summary>
    public class TransportProtocolServiceProvider
    {
        private const string SdcliFileName = "SDCLI.EXE";
        private const int ListTimeout = 30000;

        /// <summary>
        /// Null when the legacy SnapDrive is not installed or its command fails.
        /// </summary>
        public List<SDConfigurationStorageConnectionSetting> GetTransportProtocolInfo()
        {
            string installPath = CommonUtilityExtensions.GetSnapDriveLegacyInstallPath();
            if (string.IsNullOrEmpty(installPath))
            {
                return null;
            }

            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(installPath, SdcliFileName), "transport_protocol list");
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            string output;
            using (Process process = Process.Start(startInfo))
            {
                // All output is read before waiting. Otherwise a full output pipe could block the
                // child and the wait would run out.
                output = process.StandardOutput.ReadToEnd();
                // Waits up to 30 seconds. On a timeout, ExitCode is not read; a timeout or a
                // non-zero exit gives null.
                if (!process.WaitForExit(ListTimeout) || process.ExitCode != 0)
                {
                    PelnetiaLogger.LogError(string.Format("Listing the legacy SnapDrive storage connections failed: {0}", output));
                    return null;
                }
            }
            return Parse(output);
        }

        private static List<SDConfigurationStorageConnectionSetting> Parse(string output)
        {
            var settings = new List<SDConfigurationStorageConnectionSetting>();
            SDConfigurationStorageConnectionSetting current = null;
            foreach (string rawLine in output.Split(new[] { '\r', '\n' }))
            {
                string line = rawLine.Trim();
                int colon = line.IndexOf(':');
                // A blank line, or one without a key before a colon, ends the current block. The
                // next key line starts a new connection.
                if (line.Length == 0 || colon <= 0)
                {
                    current = null;
                    continue;
                }
                string key = line.Substring(0, colon).Trim().ToLowerInvariant();
                // Only the first colon splits the line, so a value containing colons is kept
                // whole.
                string value = line.Substring(colon + 1).Trim();
                if (current == null)
                {
                    current = new SDConfigurationStorageConnectionSetting();
                    settings.Add(current);
                }

                // Tests run in order and the first match wins. Any key containing "name" sets Name
                // before the "user" test is reached.
                if (key.Contains("storage system") || key.Contains("name"))
                {
                    current.Name = value;
                }
                else if (key.Contains("user"))
                {
                    current.UserName = value;
                }
                else if (key.Contains("port"))
                {
                    ushort port;
                    // A port that does not parse as 0–65535 leaves Port unset.
                    if (ushort.TryParse(value, out port))
                    {
                        current.Port = port;
                    }
                }
                else if (key.Contains("type") || key.Contains("protocol"))
                {
                    // Any value other than HTTP is taken as HTTPS.
                    current.Protocol = value.Equals("HTTP", StringComparison.OrdinalIgnoreCase) ? ConnectProtocol.Http : ConnectProtocol.Https;
                }
                else if (key.Contains("default"))
                {
                    // Both "true" and "yes", in any case, count as default.
                    current.DefaultSetting = value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("yes", StringComparison.OrdinalIgnoreCase);
                }
            }
            return settings;
        }
    }
}
