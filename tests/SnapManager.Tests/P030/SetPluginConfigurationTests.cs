/*
 * Check Set-SmPluginConfiguration on this machine, registered as a host that GetHostInfo reports
 * as VMware-hosted and whose discovery finds both the SQL and the VSC plug-ins. A -WhatIf run
 * throws. A confirmed run leaves a configuration that Get-SmPluginConfiguration then reads back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using SMCoreContracts;
using SnapManager.Tests.PSmServer;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class SetPluginConfigurationTests : ServerTests
    {
        public SetPluginConfigurationTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void WithTheVirtualizationPluginAConfirmedChangeIsAppliedAndWhatIfStopsIt()
        {
            // The command resolves the name it is given (localhost to this machine's name) and asks about the host so named.
            string name = Dns.GetHostEntry(Dns.GetHostName()).HostName;
            using (var service = new HostService())
            {
                var esx = new SmGetHostResponse();
                // The reported host name equals the resolved name the command asks about, and
                // HypervisorType marks the host as running under VMware.
                esx.HostInfo.Hosts.Add(new SmHost { HostName = name, HypervisorType = "VMware" });
                service.Replies["/SMCoreHostManagementService/GetHostInfo"] = SmSerializer.Serialize(esx, true);
                var plugins = new SmDiscoverPluginResponse();
                plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL, Port = 809 });
                // The VSC entry, listed next to SMSQL, is the virtualization plug-in the test name
                // refers to.
                plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.VSC, Port = 8144 });
                service.Replies["/SMCoreHostManagementService/DiscoverPlugin"] = SmSerializer.Serialize(plugins, true);
                server.Run(string.Format("Add-SmHost -HostName {0} -Port {1} -OSType Windows -DoNotAddClusterNodes -DiscoverPlugins", name, service.Port));
                string set = "Set-SmPluginConfiguration -PluginCode MSFT_SQL -HostName " + name + " -HostLogFolders @{LogFolder='L:\\log'}";

                // With -WhatIf, the run ends in a CmdletInvocationException.
                Assert.Throws<CmdletInvocationException>(() => server.Run(set + " -WhatIf"));
                server.Run(set + " -Confirm:$false");

                // The outer Single takes the one output object and the inner Single takes the one
                // SQL plug-in in it, whose configuration must now be set.
                Assert.NotNull(server.Objects<List<SmPluginInfo>>("Get-SmPluginConfiguration -PluginCode MSFT_SQL -HostName " + name).Single().Single().PluginConfiguration);
                server.Run("Remove-SmHost -HostNames " + name);
            }
        }
    }
}
