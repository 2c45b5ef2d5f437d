using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Proxy;
using Xunit;

namespace SnapManager.Tests.P007
{
    /// <summary>
    /// The SnapDrive service started as its README says (mono-service on SnapDriveService.exe, whose
    /// OnStart opens the hosts of its configuration), called through the SnapDrive proxy on the port
    /// the proxy dials (808 while WebServiceTCPPort is not set).
    /// </summary>
    public class SnapDriveServiceTests
    {
        [Fact]
        public void WebServicesInfoComesFromTheAdminHost()
        {
            RunService(null, service =>
            {
                SDAdminGetWebServicesInfoResponse response = Call(service);

                Assert.NotNull(response.SnapDriveVersion);
                var admin = response.WebServicesInfo.Single(info => info.ServiceName == "Administration Service");
                Assert.Equal(new[] { "SDAdmin_v10", "SDAdmin" }, admin.Interfaces.Select(i => i.InterfaceName));
                Assert.EndsWith("/SnapDrive/SDAdminInfo", admin.Interfaces[1].URLForInterface.Single());
            });
        }

        /// <summary>
        /// New-SdLun, Get-SdLun, New-SdSnapshot and Get-SdSnapshot on share paths run through the
        /// service (no USE_SDPS), on a storage system of the stand-in's configuration.
        /// </summary>
        [Fact]
        public void LunsAndShareSnapshotsComeBackTyped()
        {
            OnTwoShares(runspace =>
            {
                // A reply the client cannot read would leave it waiting (its timeout is unlimited).
                var run = Task.Run(() => runspace.CreatePipeline(
                    "New-SdLun -StorageSystem localhost -LunPath /vol/vol1/lun1 -Size 1g -Type windows; Get-SdLun -StorageSystem localhost; " +
                    @"New-SdSnapshot -Path \\SVM1\share1,\\SVM1\share2 -Snapshot nightly; Get-SdSnapshot -Path \\SVM1\share1,\\SVM1\share2").Invoke());
                Assert.True(run.Wait(TimeSpan.FromSeconds(120)), "no reply from the service");
                var output = run.Result.Select(o => o.BaseObject).ToList();

                var luns = output.OfType<Lun>().ToList();
                Assert.Equal(new[] { "/vol/vol1/lun1", "/vol/vol1/lun1" }, luns.Select(l => l.LunPath));
                Assert.Equal("vol1", luns[1].Volume);
                Assert.Equal(1UL << 30, luns[1].Size);
                var listed = output.OfType<SDSnapshot>().Where(s => s.SnapshotName == "nightly");
                Assert.Equal(new[] { @"\\SVM1\share1 vol1", @"\\SVM1\share2 vol2" },
                    listed.Select(s => s.AccessPoint.ResourceName + " " + s.StorageVolumeName).OrderBy(s => s));
            });
        }

        /// <summary>
        /// Restore-SdPlugInResource through the service: the SnapDrive plug-in takes the two share
        /// paths' snapshots to SnapDrive's restore, which clones both volumes from them to copy the
        /// files back and stops at the host's access to the clones' shares (no SMB client here).
        /// </summary>
        [Fact]
        public void RestoreSdPlugInResourceClonesTheSnapshotsOfBothShares()
        {
            string jobLog = Path.Combine(Path.GetDirectoryName(typeof(SnapDriveServiceTests).Assembly.Location), "job_logs", "SCW_0.log");
            OnTwoShares(runspace =>
            {
                runspace.CreatePipeline(@"New-SdSnapshot -Path \\SVM1\share1,\\SVM1\share2 -Snapshot nightly").Invoke();
                long logged = File.Exists(jobLog) ? new FileInfo(jobLog).Length : 0;

                Pipeline restore = runspace.CreatePipeline(@"Restore-SdPlugInResource -MappingInfo @() -SnapInfo " +
                    @"@{Snapshot='nightly';FileSystem='\\SVM1\share1\db.mdf';Files=@()},@{Snapshot='nightly';FileSystem='\\SVM1\share2\log.ldf';Files=@()}");
                Assert.True(Task.Run(() => restore.Invoke()).Wait(TimeSpan.FromSeconds(120)), "no reply from the service");

                var error = (ErrorRecord)((PSObject)restore.Error.ReadToEnd().Single()).BaseObject;
                Assert.Equal("Restore failed. Details: SNAPSHOTCONNECT_SECONDARY_FAILED", error.Exception.Message);
                string log = File.ReadAllText(jobLog).Substring((int)logged);
                Assert.Contains("Flexclone - successful [Volume: vol1]", log);
                Assert.Contains("Flexclone - successful [Volume: vol2]", log);
            });
        }

        /// <summary>
        /// The storage connection settings that Set-SdStorageConnectionSetting makes through the service are the
        /// service's stored ones: Get-SdStorageConnectionSetting reads them back (all, or by name) with their users,
        /// and Remove-SdStorageConnectionSetting takes one away. A storage system removed and set again is connected
        /// anew, so its LUN commands run.
        /// </summary>
        [Fact]
        public void StorageConnectionSettingsAreReadBackAndRemoved()
        {
            OnTwoShares(runspace =>
            {
                Connect(runspace, "svm2", "admin2", "P007#pw2");
                Func<string, string[]> settings = text => runspace.CreatePipeline(text).Invoke().Select(o => (SDStorageConnectionSetting)o.BaseObject)
                    .Select(s => s.Name + " " + s.Credential.UserName).OrderBy(s => s).ToArray();

                Assert.Equal(new[] { "localhost vsadmin", "svm2 admin2" }, settings("Get-SdStorageConnectionSetting"));
                Assert.Equal(new[] { "svm2 admin2" }, settings("Get-SdStorageConnectionSetting -Name svm2"));
                runspace.CreatePipeline("Remove-SdStorageConnectionSetting -Name svm2 -HostOnly").Invoke();
                Assert.Equal(new[] { "localhost vsadmin" }, settings("Get-SdStorageConnectionSetting"));

                runspace.CreatePipeline("Remove-SdStorageConnectionSetting -Name localhost -HostOnly").Invoke();
                Connect(runspace, "localhost", "vsadmin", "P007#pw");
                var lun = (Lun)runspace.CreatePipeline("New-SdLun -StorageSystem localhost -LunPath /vol/vol1/lun2 -Size 1g -Type windows").Invoke().Single().BaseObject;
                Assert.Equal("/vol/vol1/lun2", lun.LunPath);
            });
        }

        /// <summary>
        /// Runs the service on the stand-in's storage system localhost (flexclone and snaprestore on; vol1 and vol2
        /// shared as share1 and share2 by the CIFS server SVM1) and svm2 (user admin2), with a runspace of the Sd* module
        /// whose storage connection to localhost is set through the service.
        /// </summary>
        private static void OnTwoShares(Action<Runspace> use)
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<StorageSystems><StorageSystem Name='localhost' UserName='vsadmin' Password='P007#pw'>" +
                "<Aggregate Name='aggr1' Size='1099511627776'/><Feature Name='flexclone' Status='on'/><Feature Name='snaprestore' Status='on'/>" +
                "<CifsServer Name='SVM1' Domain='example.local'/><Volume Name='vol1' Aggregate='aggr1' Size='10g' JunctionPath='/vol1'/>" +
                "<Volume Name='vol2' Aggregate='aggr1' Size='10g' JunctionPath='/vol2'/><CifsShare Name='share1' Path='/vol1'/><CifsShare Name='share2' Path='/vol2'/></StorageSystem>" +
                "<StorageSystem Name='svm2' UserName='admin2' Password='P007#pw2'/></StorageSystems>");
            try
            {
                RunService(config, service =>
                {
                    Call(service);
                    using (Runspace runspace = RunspaceFactory.CreateRunspace())
                    {
                        runspace.Open();
                        runspace.CreatePipeline("Import-Module SnapDriveClientPSModule").Invoke();
                        Connect(runspace, "localhost", "vsadmin", "P007#pw");
                        use(runspace);
                    }
                });
            }
            finally
            {
                File.Delete(config);
            }
        }

        /// <summary>Set-SdStorageConnectionSetting of the storage system, for the user with the password, on this host only.</summary>
        private static void Connect(Runspace runspace, string storageSystem, string user, string password)
        {
            var secure = new SecureString();
            foreach (char c in password) secure.AppendChar(c);
            var connect = new Command("Set-SdStorageConnectionSetting");
            connect.Parameters.Add("StorageSystem", storageSystem);
            connect.Parameters.Add("Credential", new PSCredential(user, secure));
            connect.Parameters.Add("Protocol", "HTTPS");
            connect.Parameters.Add("HostOnly");
            Pipeline pipeline = runspace.CreatePipeline();
            pipeline.Commands.Add(connect);
            pipeline.Invoke();
        }

        /// <summary>Starts the service (with the stand-in's configuration, when given), runs the calls, stops it.</summary>
        private static void RunService(string standInConfig, Action<Process> use)
        {
            string directory = Path.GetDirectoryName(typeof(SnapDriveServiceTests).Assembly.Location);
            RunMonoService("-d:" + directory + " SnapDriveService.exe", start =>
            {
                if (standInConfig != null)
                {
                    start.EnvironmentVariables["DATAONTAP_STANDIN_CONFIG"] = standInConfig;
                }
            }, use);
        }

        /// <summary>Starts a service of the build under mono-service as the README does, runs the calls, stops it.</summary>
        internal static void RunMonoService(string arguments, Action<ProcessStartInfo> prepare, Action<Process> use)
        {
            string directory = Path.GetDirectoryName(typeof(SnapDriveServiceTests).Assembly.Location);
            string lockFile = Path.Combine(Path.GetTempPath(), "service.tests." + Guid.NewGuid().ToString("N") + ".lock");
            var start = new ProcessStartInfo("mono-service", string.Format("--no-daemon -l:{0} {1}", lockFile, arguments))
            {
                UseShellExecute = false,
                WorkingDirectory = directory
            };
            if (prepare != null)
            {
                prepare(start);
            }
            using (Process service = Process.Start(start))
            {
                try
                {
                    use(service);
                }
                finally
                {
                    // As the README stops it: SIGTERM, on which mono-service runs OnStop.
                    using (Process kill = Process.Start("sh", "-c \"kill " + service.Id + "\""))
                    {
                        kill.WaitForExit();
                    }
                    if (!service.WaitForExit(30000))
                    {
                        service.Kill();
                    }
                    File.Delete(lockFile);
                }
            }
        }

        /// <summary>
        /// Retries until the service has opened its hosts (or has exited, or 60 s have passed).
        /// </summary>
        private static SDAdminGetWebServicesInfoResponse Call(Process service)
        {
            DateTime giveUp = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try
                {
                    using (var proxy = SdProxyFactory.GetSDAdminInfoProxy("localhost"))
                    {
                        return proxy.Proxy.SDAdminGetWebServicesInfo(new SDAdminGetWebServicesInfoRequest());
                    }
                }
                catch (PelnetiaException)
                {
                    if (service.HasExited || DateTime.Now > giveUp)
                    {
                        throw;
                    }
                    Thread.Sleep(500);
                }
            }
        }
    }
}
