using System;
using System.IO;
using System.Net;
using System.Reflection;
using Microsoft.Win32;
using SnapDrive.Client.PSModule;

namespace SnapManager.Tests.P025
{
    /// <summary>
    /// The module's integrated mode as the installer leaves it: its uninstall key, the server URL (a listener here) and
    /// the module's configuration file. The module reads them anew at the start and after the end.
    /// </summary>
    internal sealed class IntegratedMode : IDisposable
    {
        private const string Integrated = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{3F29BA2D-F761-4A6C-AC76-EB07B5D1B713}";
        private const string Server = @"SOFTWARE\GaldaLor\SCW";
        private readonly string configuration = Path.Combine(SdCmdlet.AssemblyDirectory, "SnapDriveConfiguration.xml");

        public readonly HttpListener Listener = new HttpListener();

        public IntegratedMode()
        {
            int port = new Random().Next(20000, 60000);
            Listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            Listener.Start();
            ResetWebApiSettings();
            Registry.LocalMachine.CreateSubKey(Integrated).Close();
            Registry.LocalMachine.CreateSubKey(Server).SetValue("SMS Target Url", "http://localhost:" + port);
            File.WriteAllText(configuration, "<SnapDriveConfiguration><EnableStandAloneCommand>1</EnableStandAloneCommand><SMSIntegrationConfiguration>" +
                "<SMSCmdLetConfiguration><SMWebCallTimeOutMinute>1</SMWebCallTimeOutMinute><CommandKey /></SMSCmdLetConfiguration></SMSIntegrationConfiguration></SnapDriveConfiguration>");
        }

        public void Dispose()
        {
            Listener.Close();
            File.Delete(configuration);
            Registry.LocalMachine.DeleteSubKeyTree(Integrated, false);
            Registry.LocalMachine.DeleteSubKeyTree(Server, false);
            ResetWebApiSettings();
        }

        /// <summary>
        /// The module keeps the configuration and the server URL of integrated mode for the process: read them anew.
        /// </summary>
        private static void ResetWebApiSettings()
        {
            foreach (string name in new[] { "SnapDriveConfig", "SMSbaseUrl", "SMSWebAPIconfiguration" })
            {
                typeof(SdCmdlet).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}
