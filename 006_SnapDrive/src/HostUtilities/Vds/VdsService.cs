/*
 * Connects to the Virtual Disk Service and exposes its providers, packs, disks and volumes as
 * wrappers. GetVdsService loads the service on a thread-pool task; if loading fails for any
 * reason, RestartVdsService starts the Windows service when it is stopped, waits, and loads it
 * again. Queries work downward from software providers to packs to disks or volumes, keep only
 * disks of the file device type, and are lazy, so COM calls run as results are enumerated. Lookups
 * of volumes by path, disk index or id build on those queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.HostUtilities.File;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.HostUtilities.Vds
{
    public class VdsService
    {
        /// <summary>
        /// GetBasicProvider compares this with each provider Id to pick the basic software
        /// provider.
        /// </summary>
        internal static Guid BasicProviderId = Guid.Parse("ca7de14f-5bc8-48fd-93de-a19527b0459e");
        internal static Guid VDiskProviderId = Guid.Parse("f26614d6-0690-4785-a5d7-978af36cd7cf");

        internal ServiceProperties Properties;

        public string Version
        {
            get
            {
                return Properties.Version;
            }
        }

        public ServiceFlags Flags
        {
            get
            {
                return Properties.Flags;
            }
        }

        internal IVdsService Instance { get; set; }

        internal VdsService(IVdsService instance)
        {
            this.Instance = instance;
            this.Refresh();
        }

        internal void Refresh()
        {
            ServiceProperties tempVar;
            tempVar = new ServiceProperties();
            this.Instance.GetProperties(out tempVar);
            this.Properties = tempVar;
        }

        public static VdsService GetVdsService()
        {
            return GetVdsService(".");
        }

        public static VdsService GetVdsService(string machineName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // The load runs on a thread-pool task, and the caller blocks on Result. An
                // exception that escapes the task, such as the failure thrown by
                // RestartVdsService, reaches the caller wrapped in AggregateException.
                return Task<VdsService>.Factory.StartNew(() => GetVdsServiceTask(machineName)).Result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static VdsService GetVdsServiceTask(string machineName)
        {
            VdsService vds = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var svc = ServiceController.GetServices();
                // WaitForServiceReady blocks until the service is ready; only then is the wrapper
                // built, and the wrapper reads the service properties at once.
                IVdsServiceLoader vdsService = new VdsServiceLoaderClass();
                IVdsService iVds;
                vdsService.LoadService(machineName, out iVds);
                iVds.WaitForServiceReady();
                vds = new VdsService(iVds);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(string.Format("GetVdsService caught exception: {0}", e));
                // Any failure, not only a stopped service, leads to the restart path; its result,
                // which may be null, is returned.
                vds = RestartVdsService(machineName);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return vds;

        }

        private static VdsService RestartVdsService(string machineName)
        {
            VdsService vds = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ServiceController[] scServices;
                scServices = System.ServiceProcess.ServiceController.GetServices();

                // Looks for the service named vds, compared without regard to case; if there is
                // none, the loop ends and null is returned.
                foreach (ServiceController scTemp in scServices)
                {
                    if (scTemp.ServiceName.ToLower() == "vds")
                    {
                        // Both settings come from ConfigManager; retryInterval is used in
                        // milliseconds, as it is passed to Thread.Sleep.
                        long maxRetry = ConfigManager.GetConfigSettingVdsMaxRetryFileExist();
                        long retryInterval = ConfigManager.GetConfigSettingVdsRetryInterval();

                        ServiceController scService = new ServiceController(scTemp.ServiceName);
                        // A stopped service is started and polled. Each pass sleeps for
                        // retryInterval and refreshes the status, for at most maxRetry passes;
                        // e.g. maxRetry 3 and 1000 ms allow about 3 s before giving up.
                        if (scService.Status == ServiceControllerStatus.Stopped)
                        {
                            // Start the service if the current status is Stopped
                            scService.Start();

                            // wait for the service to leave the Stopped state
                            while (scService.Status == ServiceControllerStatus.Stopped && maxRetry-- > 0)
                            {
                                PelnetiaLogger.LogTrace(string.Format("retry: '{0}'", maxRetry));
                                System.Threading.Thread.Sleep((int)retryInterval);
                                scService.Refresh();
                            }
                            // The counter is post-decremented in the loop test, so it is zero or
                            // below here when all retries are used up, and that case is logged and
                            // thrown as PelnetiaException.
                            if (maxRetry <= 0)
                            {
                                SMCoreContracts.PelnetiaException e = new SMCoreContracts.PelnetiaException(
                                        "failed to start VDS service!");
                                PelnetiaLogger.LogError(e);
                                throw e;
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace("started VDS service.");
                            }
                        }
                        // This also runs for a service that was already running: a pause of five
                        // retry intervals (e.g. 5 s at 1000 ms), then the service is loaded and
                        // awaited until ready.
                        System.Threading.Thread.Sleep((int)(5 * retryInterval));
                        IVdsServiceLoader vdsService = new VdsServiceLoaderClass();
                        IVdsService iVds;
                        vdsService.LoadService(machineName, out iVds);
                        iVds.WaitForServiceReady();
                        vds = new VdsService(iVds);
                        // Scanning stops after the first matching service.
                        break;
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return vds;
        }

        public void StartRescan()
        {
        }

        public void StartRescanEx()
        {
            // Asks the service to reenumerate, refreshes its view, then blocks until it is ready
            // again before returning.
            this.Instance.Reenumerate();
            this.Instance.Refresh();
            this.Instance.WaitForServiceReady();
        }

        public IEnumerable<VdsDisk> GetDisks()
        {
            // Walks every software provider, pack and disk lazily and yields only disks of the
            // file device type; disks outside any pack are not visited here, and
            // GetUnallocatedDisks covers those.
            foreach (VdsSwProvider prv in this.GetSwProviders())
            {
                foreach (VdsPack pack in prv.GetPacks())
                {
                    foreach (VdsDisk disk in pack.GetDisks())
                    {
                        if (disk.DeviceType == (uint)SnapDrive.HostUtilities.Storage.DeviceType.FileAdrDevice)
                        {
                            yield return disk;
                        }
                    }
                }
            }
        }

        public IEnumerable<VdsVolume> GetVdsVolumes()
        {
            // Only return type Volume packs that contain file device type disks
            return from pack in GetBasicProvider().GetPacks()
                   where pack.HasFileDeviceDisk()
                   from v in pack.GetVolumes()
                   select v;
        }

        public IEnumerable<VdsVolume> GetVolumesForDiskIndex(uint index)
        {
            // A volume matches when any disk of its pack has this index, e.g. 2 for
            // \\?\PhysicalDrive2; disks whose Name gives no index never match. Each volume costs a
            // pack lookup and a full enumeration of that pack's disks.
            return from v in this.GetVdsVolumes()
                   where v.GetPack().GetDisks().Any<VdsDisk>(d => d.Index == index)
                   select v;
        }


        public VdsVolume GetVolumeByPath(string Path)
        {
            string volName = null;
            string volGuid = null;
            bool isVolMountPt = false;
            // A bare drive letter becomes a root path: "E" and "E:" both become "E:\", while
            // longer paths are used as given.
            if (Path.Length == 1)
                Path += @":\";

            if (Path.Length == 2 && Path.EndsWith(":"))
                Path += @"\";

            File.File file = new HostUtilities.File.File(Path);

            // File.GetVolumeMountInfo resolves the path to a volume GUID path; an empty result
            // throws ApplicationException.
            file.GetVolumeMountInfo(ref volName, ref volGuid, ref isVolMountPt);
            if (string.IsNullOrEmpty(volGuid))
            {
                throw new ApplicationException("Volume could not be found for path " + Path);
            }
            // Only the volumes from GetVdsVolumes are searched, so a volume outside the basic
            // provider's file-device packs is reported as not found.
            VdsVolume vol = this.GetVdsVolumes().
                Where(v => v.GetVolumeGuidPaths().Contains(volGuid)).
                FirstOrDefault();
            if (vol == null)
            {
                throw new ApplicationException("Volume could not be found for path " + Path);
            }
            return vol;
        }

        public IEnumerable<VdsSwProvider> GetSwProviders()
        {
            var helper = new VdsEnumHelper<IVdsSwProvider>();
            this.Instance.QueryProviders(QueryProviderFlags.SoftwareProviders, out helper.Enumerator);
            return helper.Enumerate().Select<IVdsSwProvider, VdsSwProvider>(item => new VdsSwProvider(item));
        }

        public VdsSwProvider GetBasicProvider()
        {
            foreach (var p in this.GetSwProviders())
            {
                // The first software provider whose Id equals BasicProviderId is returned; if none
                // matches, a plain Exception is thrown.
                if (p.Id == BasicProviderId)
                {
                    return p;
                }
            }

            throw new Exception("Basic provider not found");
        }

        public VdsVDiskProvider GetVDiskProvider()
        {
            // Returns whichever virtual disk provider the enumeration yields first; an empty
            // enumeration throws.
            foreach (var p in this.GetVDiskProviders())
            {
                return p;
            }

            throw new Exception("VDisk provider not found");
        }

        public IEnumerable<VdsVDiskProvider> GetVDiskProviders()
        {
            var helper = new VdsEnumHelper<IVdsVdProvider>();
            this.Instance.QueryProviders(QueryProviderFlags.VirtualDiskProviders, out helper.Enumerator);
            return helper.Enumerate().Select<IVdsVdProvider, VdsVDiskProvider>(item => new VdsVDiskProvider(item));
        }

        public IEnumerable<VdsDisk> GetUnallocatedDisks()
        {
            var helper = new VdsEnumHelper<IVdsDisk>();
            this.Instance.QueryUnallocatedDisks(out helper.Enumerator);
            // Disks that VDS reports as unallocated, wrapped lazily as they are enumerated.
            return helper.Enumerate().Select<IVdsDisk, VdsDisk>(item => new VdsDisk(item));
        }

        public DriveLetterProperties[] GetDriveLetters()
        {
            // One entry for each letter from A to Z; the service fills the array in place.
            DriveLetterProperties[] driveLetters = new DriveLetterProperties[26];
            Instance.QueryDriveLetters((char)'A', 26, driveLetters);
            return driveLetters;
        }

        public VdsVolume GetVolume(Guid VdsId)
        {
            object VolUnk = null;
            // Fetches the object by its VDS id as a volume; the cast to IVdsVolume throws
            // InvalidCastException if the returned object lacks that interface.
            this.Instance.GetObject(VdsId, ObjectType.Volume, out VolUnk);
            return new VdsVolume((IVdsVolume)VolUnk);
        }
    }
}
