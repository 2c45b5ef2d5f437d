/*
 * Runs Get-SdInfo -Details in a PowerShell runspace against an SDAdminServiceProvider hosted on
 * net.tcp at the install port, then checks the text it prints. The host exposes the SDAdmin
 * contract at the SDAdminInfo address and is closed in finally whether or not the pipeline
 * succeeds.
 */
using System;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class GetSdInfoTests
    {
        [Fact]
        public void GetSdInfoReturnsTheWebServicesInfoOverNetTcp()
        {
            var host = new ServiceHost(typeof(SDAdminServiceProvider), new Uri(string.Format("net.tcp://localhost:{0}/SnapDrive/", SdProxyFactory.GetInstallPort("localhost"))));
            var binding = new NetTcpBinding();
            binding.Security.Mode = SecurityMode.Transport;
            host.AddServiceEndpoint(typeof(SDAdmin), binding, "SDAdminInfo");
            host.Open();
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    // Each output object is turned into its string form. The first must start with
                    // the version line, and one line must be exactly Administration Service.
                    var output = runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Get-SdInfo -Details").Invoke()
                        .Select(o => o.ToString()).ToList();
                    Assert.StartsWith("Version: ", output[0]);
                    Assert.Contains("Administration Service", output);
                }
            }
            finally
            {
                host.Close();
            }
        }
    }
}
