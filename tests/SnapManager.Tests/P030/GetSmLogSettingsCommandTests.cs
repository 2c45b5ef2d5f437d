/*
 * Writes the server's log settings with Set-SmLogSettings and reads them back with
 * Get-SmLogSettings, which with no switch returns the server's. Its output is one list holding one
 * LogSettings, hence the double Single.
 */
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts.Logs;
using SnapManager.Tests.PSmServer;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class GetSmLogSettingsCommandTests : ServerTests
    {
        public GetSmLogSettingsCommandTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void WithoutASwitchTheServerSettingsAreRead()
        {
            server.Run("Set-SmLogSettings -Server -MaxFileSize 1048576 -MaxSizeRollBackups 3 -JobLogsMaxFileSize 10485760 -LogLevel Info");

            Assert.Equal(LogLevel.Info, server.Objects<List<LogSettings>>("Get-SmLogSettings").Single().Single().LogLevel);
        }
    }
}
