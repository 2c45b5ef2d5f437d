/*
 * Tests FlexClone split operations through the core's volume split service provider. Clone makes a
 * system named by address, turns on flexclone, sets the split rate, writes a 100 MB file into vol1
 * and clones vol1 as vol1_clone. The tests rely on the rate to decide the outcome: at zero a
 * started split stays running, so it is followed by volume and by job id and then stopped. At a
 * very large rate the split has already finished when it is first queried.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>Get-SdVolumeSplitEstimate, Start-SdVolumeSplit, Get-SdVolumeSplit and Stop-SdVolumeSplit on a FlexClone volume.</summary>
    public class VolumeSplitTests
    {
        private static DataONTAP.StandIn.StorageSystem Clone(out string name, long splitBytesPerSecond)
        {
            var system = Storage.ConnectByAddress(out name);
            system.SetFeature("flexclone", "on");
            // The split rate in bytes per second. The tests expect 0 to keep a split in progress,
            // and 1L << 40 (1 TiB per second) to complete it at once.
            system.CloneSplitBytesPerSecond = splitBytesPerSecond;
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            system.WriteFile("vol1", "/db/data.mdf", 100L * 1024 * 1024);
            var clone = StorageServiceProviderFactory.VolumeManagementServiceProvider.CreateVolumeClone(
                new CreateVolumeCloneRequest { StorageSystem = name, ParentVolumeName = "vol1", CloneVolumeName = "vol1_clone", JunctionPath = "/vol1_clone" });
            Assert.Equal(0, clone.Result.SDError);
            return system;
        }

        [Fact]
        public void SplitIsEstimatedStartedFollowedAndStopped()
        {
            string name;
            Clone(out name, 0);
            var splits = StorageServiceProviderFactory.VolumeSplitServiceProvider;

            var estimate = splits.EstimateVolumeSplit(new VolumeSplitEstimateRequest { StorageSystem = name, Volume = "vol1_clone" });
            Assert.Equal(0, estimate.Result.SDError);
            // The estimate equals the file written into vol1 before cloning: 100 × 1024 × 1024 =
            // 104857600 bytes.
            Assert.Equal(100L * 1024 * 1024, estimate.VolSplitEstimate[0].EstimateBytes);
            Assert.True(estimate.VolSplitEstimate[0].AggregateAvailableSpace > 0);

            var started = splits.StartVolumeSplit(new VolumeSplitStartRequest { StorageSystem = name, Volume = "vol1_clone" });
            Assert.Equal(0, started.Result.SDError);
            Assert.False(string.IsNullOrEmpty(started.JobId));

            var byVolume = splits.VolumeSplitStatus(new VolumeSplitStatusRequest { StorageSystem = name, Volume = "vol1_clone" });
            Assert.Equal(0, byVolume.Result.SDError);
            // At a rate of zero no blocks have been updated yet.
            Assert.Equal(0, byVolume.BlocksUpdated);
            Assert.True(byVolume.InodesTotal > 0);
            var byJob = splits.VolumeSplitStatus(new VolumeSplitStatusRequest { StorageSystem = name, JobId = started.JobId });
            // Queried by job id, a running split reports ESPLITINPROGRESS as its error code, while
            // the query by volume above returns 0.
            Assert.Equal((int)ErrorCodes.ESPLITINPROGRESS, byJob.Result.SDError);

            Assert.Equal(0, splits.StopVolumeSplit(new VolumeSplitStopRequest { StorageSystem = name, JobId = started.JobId }).Result.SDError);
            // After the stop, the job reports EVOLUMESPLITFAILED and the query by volume no longer
            // succeeds.
            Assert.Equal((int)ErrorCodes.EVOLUMESPLITFAILED, splits.VolumeSplitStatus(new VolumeSplitStatusRequest { StorageSystem = name, JobId = started.JobId }).Result.SDError);
            Assert.NotEqual(0, splits.VolumeSplitStatus(new VolumeSplitStatusRequest { StorageSystem = name, Volume = "vol1_clone" }).Result.SDError);
        }

        [Fact]
        public void FinishedSplitLeavesAVolumeOfItsOwn()
        {
            string name;
            Clone(out name, 1L << 40);
            var splits = StorageServiceProviderFactory.VolumeSplitServiceProvider;

            var started = splits.StartVolumeSplit(new VolumeSplitStartRequest { StorageSystem = name, Volume = "vol1_clone" });

            // At the large rate the job is already complete, so its status is 0. Estimating
            // afterwards fails because vol1_clone now stands as a volume of its own.
            Assert.Equal(0, splits.VolumeSplitStatus(new VolumeSplitStatusRequest { StorageSystem = name, JobId = started.JobId }).Result.SDError);
            Assert.NotEqual(0, splits.EstimateVolumeSplit(new VolumeSplitEstimateRequest { StorageSystem = name, Volume = "vol1_clone" }).Result.SDError);
        }
    }
}
