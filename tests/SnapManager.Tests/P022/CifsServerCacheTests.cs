/*
 * Tests CifsServerCache lookups for a system connected through the Storage helper: the CIFS server
 * name is found in lower case and with its domain suffix, and an unknown name gives null.
 */
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>How a CIFS share's server (\\server\share) is traced to the storage system that serves it.</summary>
    public class CifsServerCacheTests
    {
        [Fact]
        public void CifsServerOfAHostOnlyConnectionIsFound()
        {
            string name;
            var system = Storage.Connect("p022-cifs", out name);
            // CIFS plus the last 8 characters of the system name upper-cased, so the server name
            // differs per run.
            string server = "CIFS" + name.Substring(name.Length - 8).ToUpperInvariant();
            system.SetCifsServer(server, "example.local");

            Assert.Equal(name, CifsServerCache.GetStorageSystem(server.ToLowerInvariant()).Name);
            Assert.Equal(name, CifsServerCache.GetStorageSystem(server + ".example.local").Name);
            Assert.Null(CifsServerCache.GetStorageSystem("nocifs" + name));
        }
    }
}
