using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using Xunit;

namespace SnapManager.Tests.P003
{
    public class VsphereSettingTests
    {
        // On a VMware guest the vCenter account is refused with a wrong password, kept with the right one,
        // and the datastores of the ESX host that runs this machine are then listed.
        [Fact]
        public void TheVcenterAccountIsCheckedAndKeptAndItsDatastoresListed()
        {
            const string services = @"System\CurrentControlSet\Services\SCWPluginService";
            bool servicesExisted = Registry.LocalMachine.OpenSubKey(services) != null;
            string config = Path.Combine(Path.GetTempPath(), "vcenter-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(config, "<VCenters><VCenter Name='vc1' UserName='administrator' Password='P003#secret'><EsxHost Name='esx1'>" +
                "<Datastore Name='ds1' Capacity='1073741824'/><Datastore Name='ds2'/><VirtualMachine Name='" + Environment.MachineName + "'/>" +
                "</EsxHost></VCenter></VCenters>");
            Environment.SetEnvironmentVariable("VCENTER_STANDIN_CONFIG", config);
            SdHostInfo.Initialized = false;
            var provider = new VMWareManagementServiceProvider();
            try
            {
                Assert.Equal(101, provider.SetVsphereConfigSetting(new SetVsphereConfigSettingRequest("vc1", "administrator", "wrong")).Result.SDError);
                Assert.Equal(0, provider.SetVsphereConfigSetting(new SetVsphereConfigSettingRequest("vc1", "administrator", "P003#secret")).Result.SDError);

                GetDatastoreResponse datastores = provider.GetDatastores(new GetDatastoreRequest());

                Assert.Equal(0, datastores.Result.SDError);
                Assert.Equal(new[] { "ds1", "ds2" }, datastores.Datastores.Select(d => d.Name).ToArray());
                Assert.Equal(1073741824L, datastores.Datastores[0].Capacity);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(servicesExisted ? services + @"\Parameters\VMwareESX" : services, false);
                Environment.SetEnvironmentVariable("VCENTER_STANDIN_CONFIG", null);
                SdHostInfo.Initialized = false;
                File.Delete(config);
            }
        }
    }
}
