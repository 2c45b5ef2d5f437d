/*
 * Carries out LUN requests for ONTAP storage systems by building ONTAP PowerShell commands and
 * running them on a pooled storage connection. Each method that talks to storage hands a lambda to
 * Run, which checks the request, resolves the storage system, borrows a connection, runs the
 * lambda and turns whatever it throws into a failed Result. Before a command runs, WithController
 * adds the connection's storage system to it, and ToLun turns each returned LUN record into the
 * Lun type the responses carry. Signature calls work on this host as well: the LUN's serial number
 * finds its VDS disk, and DiskLayout reads and rewrites that disk's partition table through Win32
 * device calls. A group of calls whose requests name no LUN return a failure without contacting
 * storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Runtime.InteropServices;
using DataONTAP.C.Types.Iscsi;
using DataONTAP.C.Types.Lun;
using DataONTAP.C.Types.Volume;
using SMCoreContracts;
using SnapDrive.HostUtilities;
using SnapDrive.HostUtilities.Vds;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// LUN operations on ONTAP storage systems, through the *-NcLun* commands of the ONTAP
    /// PowerShell toolkit run on a pooled storage connection. Like the FlashRay provider, each
    /// call returns a response whose Result carries 0 or, on any failure, 102 and the reason.
    /// </summary>
    public class LUNManagementServiceProvider : LunManagement
    {
        /// <summary>
        /// The error code that Fail writes for every failure; success is the 0 that Run sets before
        /// any work.
        /// </summary>
        private const int Failure = 102;

        public GetLunResponse GetLUNs(GetLunRequest request)
        {
            var response = new GetLunResponse();
            // The null check on request is needed because this argument is evaluated before Run
            // runs; Run then fails on the null request, so the lambda, which reads request, never
            // runs.
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_TO_GET_LUN, connection =>
            {
                var command = new Command("Get-NcLun");
                // With no name the command has no Path filter and returns every LUN that the
                // command returns for the controller.
                if (!string.IsNullOrEmpty(request.LunName))
                {
                    command.Parameters.Add("Path", request.LunName);
                }
                // The cast is needed because the response's list holds the base type, while ToLun
                // builds a Lun.
                response.Luns = RunLun(connection, command).Select(lun => (LunBaseType)ToLun(lun, request.StorageSystem)).ToList();
            });
            return response;
        }

        public CreateLunResponse CreateLUN(CreateLunRequest request)
        {
            var response = new CreateLunResponse();
            // Path and Size are required; the check runs before Run, so a bad request never
            // borrows a connection and gets its Result from Invalid.
            if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.Size))
            {
                return Invalid(response, response.Result, SDResources.INVALID_INPUT_FOR_LUN_CREATION);
            }
            Run(request, request.StorageSystem, response.Result, SDResources.FAILED_TO_CREATE_LUN, connection =>
            {
                var command = new Command("New-NcLun");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("Size", request.Size);
                if (!string.IsNullOrEmpty(request.OsType))
                {
                    command.Parameters.Add("OsType", request.OsType);
                }
                // The switch is added only when Unreserved is true; null and false both leave the
                // command's default.
                if (request.Unreserved == true)
                {
                    command.Parameters.Add("Unreserved", true);
                }
                if (!string.IsNullOrEmpty(request.Comment))
                {
                    command.Parameters.Add("Comment", request.Comment);
                }
                // First throws if the command returns no LUN; Run catches that and reports it as
                // FAILED_TO_CREATE_LUN through ProcessPstException.
                response.LunInfo = ToLun(RunLun(connection, command).First(), request.StorageSystem);
            });
            return response;
        }

        public DeleteLunResponse DeleteLUN(DeleteLunRequest request)
        {
            var response = new DeleteLunResponse();
            if (request == null || string.IsNullOrEmpty(request.Path))
            {
                return Invalid(response, response.Result, SDResources.INVALID_INPUT_FOR_LUN_DELETION);
            }
            Run(request, request.StorageSystem, response.Result, SDResources.FAILED_TO_DELETE_LUN, connection =>
            {
                var command = new Command("Remove-NcLun");
                command.Parameters.Add("Path", request.Path);
                // Remove-NcLun returns nothing the response needs, so only a thrown error changes
                // Result.
                connection.PSInvoker.RunCommand(WithController(command, connection));
            });
            return response;
        }

        public CreateLunMappingResponse CreateLUNMapping(CreateLunMappingRequest request)
        {
            var response = new CreateLunMappingResponse();
            if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.Igroup))
            {
                return Invalid(response, response.Result, "Invalid input specified for mapping LUN");
            }
            Run(request, request.StorageSystem, response.Result, SDResources.FAILED_TO_CREATE_LUN_MAPPING, connection =>
            {
                var command = new Command("Add-NcLunMap");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("InitiatorGroup", request.Igroup);
                connection.PSInvoker.RunCommand(WithController(command, connection));
                // The LUN is read again after the map is added so the response shows its state
                // then; if this read throws, Result is 102 even though the map was already added.
                response.LunInfo = GetLun(connection, request.Path, request.StorageSystem);
            });
            return response;
        }

        public DeleteLunMappingResponse DeleteLUNMapping(DeleteLunMappingRequest request)
        {
            var response = new DeleteLunMappingResponse();
            if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.Igroup))
            {
                return Invalid(response, response.Result, "Invalid input specified for unmapping LUN");
            }
            Run(request, request.StorageSystem, response.Result, SDResources.FAILED_TO_UNMAP_LUN, connection =>
            {
                var command = new Command("Remove-NcLunMap");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("InitiatorGroup", request.Igroup);
                connection.PSInvoker.RunCommand(WithController(command, connection));
                response.LunInfo = GetLun(connection, request.Path, request.StorageSystem);
            });
            return response;
        }

        /// <summary>
        /// The maps of the given LUNs (of all LUNs when none is given), narrowed to one initiator
        /// group when the request names one.
        /// </summary>
        public GetLunMappingInfoResponse GetLunMappingInfo(GetLunMappingInfoRequest request)
        {
            var response = new GetLunMappingInfoResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_GET_LUNMAPPING_INFO, connection =>
            {
                var maps = new List<LunMapInfo>();
                // An empty or null list becomes one null entry, so the loop still runs once, with
                // no Path filter, and collects every map; for example, Path = [] gives a single
                // Get-NcLunMap with no Path filter.
                IEnumerable<string> paths = (request.Path != null && request.Path.Count > 0) ? request.Path : new List<string> { null };
                foreach (string path in paths)
                {
                    var command = new Command("Get-NcLunMap");
                    if (!string.IsNullOrEmpty(path))
                    {
                        command.Parameters.Add("Path", path);
                    }
                    maps.AddRange(connection.PSInvoker.RunCommand<LunMapInfo>(WithController(command, connection)));
                }
                // Maps are narrowed to the named initiator group, compared without case; with no
                // group name every collected map is kept, and a missing LunId becomes 0.
                response.LunMappingInfo = maps
                    .Where(map => string.IsNullOrEmpty(request.iGroupName) || string.Equals(map.InitiatorGroup, request.iGroupName, StringComparison.OrdinalIgnoreCase))
                    .Select(map => new LunMapping
                    {
                        Vserver = map.Vserver,
                        Path = map.Path,
                        InitiatorGroup = map.InitiatorGroup,
                        InitiatorGroupUuid = map.InitiatorGroupUuid,
                        LunId = map.LunId ?? 0,
                        LunUuid = map.LunUuid
                    }).ToList();
            });
            return response;
        }

        /// <summary>
        /// The disk signature is in the LUN's partition table, which this host reads from the
        /// disk of the LUN (found by the LUN's serial number): an MBR signature or a GPT disk id.
        /// </summary>
        public GetLunSignatureResponse GetLUNSignature(GetLunSignatureRequest request)
        {
            var response = new GetLunSignatureResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.LUN_MGMT_FAILED_GET_SIGNATURE, connection =>
            {
                // GetHostDisk throws when the LUN is not found or not on this host, so the
                // response fields are set only for a disk that was found.
                VdsDisk disk = GetHostDisk(connection, request.Path);
                response.SignatureMbr = disk.MbrSignature;
                response.SignatureGpt = disk.GptGuid;
            });
            return response;
        }

        /// <summary>
        /// Writes the signature into the partition table of the LUN's disk on this host.
        /// </summary>
        public SetLunSignatureResponse SetLUNSignature(SetLunSignatureRequest request)
        {
            var response = new SetLunSignatureResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.LUN_MGMT_FAILED_SET_SIGNATURE, connection =>
            {
                VdsDisk disk = GetHostDisk(connection, request.Path);
                // GetHostDisk already ensured Index has a value, so .Value cannot throw here.
                DiskLayout.SetSignature(disk.Index.Value, request.MbrSignature, request.GptSignature);
            });
            return response;
        }

        public GetLunAttributeResponse GetLUNAttribute(GetLunAttributeRequest request)
        {
            var response = new GetLunAttributeResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.LUN_MGMT_FAILED_GET_ATTRIBUTE, connection =>
            {
                var command = new Command("Get-NcLunAttribute");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("Name", request.Name);
                // When the attribute does not exist, Name and Value are left unset and Result
                // keeps its 0.
                LunAttributeInfo attribute = connection.PSInvoker.RunCommand<LunAttributeInfo>(WithController(command, connection)).FirstOrDefault();
                if (attribute != null)
                {
                    response.Name = attribute.Name;
                    response.Value = attribute.Value;
                }
            });
            return response;
        }

        public SetLunAttributeResponse SetLUNAttribute(SetLunAttributeRequest request)
        {
            var response = new SetLunAttributeResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.LUN_MGMT_FAILED_SET_ATTRIBUTE, connection =>
            {
                var command = new Command("Set-NcLunAttribute");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("Name", request.Name);
                command.Parameters.Add("Value", request.Value);
                connection.PSInvoker.RunCommand(WithController(command, connection));
            });
            return response;
        }

        public ResizeLunResponse ResizeLUN(ResizeLunRequest request)
        {
            var response = new ResizeLunResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_TO_RESIZE_LUN, connection =>
            {
                var command = new Command("Resize-NcLun");
                command.Parameters.Add("Path", request.Path);
                // The command gets NewSize as a long.
                command.Parameters.Add("NewSize", (long)request.NewSize);
                connection.PSInvoker.RunCommand(WithController(command, connection));
            });
            return response;
        }

        /// <summary>
        /// The LUN of the path, or the LUN of the serial number, on the storage system.
        /// </summary>
        public GetLunInfoResponse GetLunInfo(GetLunInfoRequest request)
        {
            var response = new GetLunInfoResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_TO_GET_LUN, connection =>
            {
                var command = new Command("Get-NcLun");
                if (!string.IsNullOrEmpty(request.Path))
                {
                    command.Parameters.Add("Path", request.Path);
                }
                // With no path every LUN is fetched and then narrowed by serial number, compared
                // case-sensitively; with neither path nor serial number every LUN is kept.
                List<Lun> luns = RunLun(connection, command)
                    .Where(lun => string.IsNullOrEmpty(request.SerialNumber) || string.Equals(lun.SerialNumber, request.SerialNumber, StringComparison.Ordinal))
                    .Select(lun => ToLun(lun, request.StorageSystem)).ToList();
                // An empty match is turned into an exception so Run reports it as a failure
                // instead of returning an empty success.
                if (luns.Count == 0)
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_GET_LUN);
                }
                // LunInfo is the first match, and LunInfoList holds every match, including that
                // first one.
                response.LunInfo = luns[0];
                response.LunInfoList = luns;
            });
            return response;
        }

        /// <summary>
        /// The largest size the LUN can grow to: its size plus the free space of its volume, and
        /// the same with the volume's snapshot reserve kept free.
        /// </summary>
        public GetLUNMaxSizeResponse GetLUNMaxSize(GetLUNMaxSizeRequest request)
        {
            var response = new GetLUNMaxSizeResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_TO_GET_LUN, connection =>
            {
                // Reading the LUN first makes a wrong path fail with "not found" before the volume
                // is queried.
                Lun lun = GetLun(connection, request.Path, request.StorageSystem);
                var command = new Command("Get-NcVol");
                // First throws when no volume of that name comes back, which Run reports as
                // FAILED_TO_GET_LUN.
                command.Parameters.Add("Name", PathUtils.GetVolumeNameFromLunPath(request.Path));
                VolumeAttributes volume = connection.PSInvoker.RunCommand<VolumeAttributes>(WithController(command, connection)).First();
                VolumeSpaceAttributes space = volume.VolumeSpaceAttributes;
                // Missing totals count as 0. Example: SizeTotal 1000, SizeUsed 600, reserve 5% and
                // a LUN of 200 give free 400, reserve 50, so 600 without the reserve and 550 with
                // it.
                long total = space.SizeTotal ?? 0;
                long free = total - (space.SizeUsed ?? 0);
                // Integer division rounds the reserve down: with total 999 and 5%, 4995 / 100
                // gives 49.
                long reserve = total * (space.PercentageSnapshotReserve ?? 0) / 100;
                // Math.Max keeps a negative free space from shrinking the result below the LUN's
                // own size.
                response.SizeWithoutSnapshotReserve = (long)lun.Size + Math.Max(free, 0);
                response.SizeWithSnapshotReserve = (long)lun.Size + Math.Max(free - reserve, 0);
            });
            return response;
        }

        public AddLunMapReportingNodesResponse AddLunMapReportingNodes(AddLunMapReportingNodesRequest request)
        {
            var response = new AddLunMapReportingNodesResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_TO_CREATE_LUN_MAPPING, connection =>
            {
                var command = new Command("Add-NcLunMapReportingNodes");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("InitiatorGroup", request.Igroup);
                connection.PSInvoker.RunCommand(WithController(command, connection));
            });
            return response;
        }

        public RemoveLunMapReportingNodesResponse RemoveLunMapReportingNodes(RemoveLunMapReportingNodesRequest request)
        {
            var response = new RemoveLunMapReportingNodesResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, SDResources.FAILED_TO_UNMAP_LUN, connection =>
            {
                var command = new Command("Remove-NcLunMapReportingNodes");
                command.Parameters.Add("Path", request.Path);
                command.Parameters.Add("InitiatorGroup", request.Igroup);
                connection.PSInvoker.RunCommand(WithController(command, connection));
            });
            return response;
        }

        /// <summary>
        /// Whether the initiator has a session (iSCSI) with the storage system.
        /// </summary>
        public GetLUNInitiatorLoggedInResponse GetLUNInitiatorLoggedIn(GetLUNInitiatorLoggedInRequest request)
        {
            var response = new GetLUNInitiatorLoggedInResponse();
            Run(request, request == null ? null : request.StorageSystem, response.Result, "Failed to get the sessions of the initiator", connection =>
            {
                var command = new Command("Get-NcIscsiSession");
                // No session, or no session with a matching node name (compared without case),
                // gives false with Result 0.
                response.IsLoggedIn = connection.PSInvoker.RunCommand<IscsiSessionListEntryInfo>(WithController(command, connection))
                    .Any(session => string.Equals(session.InitiatorNodename, request.Initiator, StringComparison.OrdinalIgnoreCase));
            });
            return response;
        }

        // The requests of the calls below name only the storage system, not a LUN, so there is
        // nothing these calls could act on; each reports that as a failed result.

        public GetLunGeometryResponse GetLunGeometry(GetLunGeometryRequest request)
        {
            var response = new GetLunGeometryResponse();
            // No storage call is made; the failure message is the resource text followed by ": the
            // request names no LUN."
            return NoLun(response, response.Result, SDResources.LUN_MGMT_FAILED_GET_GEOMETRY);
        }

        public GetDiskGuidResponse GetDiskGuid(GetDiskGuidRequest request)
        {
            var response = new GetDiskGuidResponse();
            return NoLun(response, response.Result, SDResources.LUN_MGMT_FAILED_GET_DISKID);
        }

        public GetLunSizeResponse GetLUNSize(GetLunSizeRequest request)
        {
            var response = new GetLunSizeResponse();
            return NoLun(response, response.Result, SDResources.LUN_MGMT_FAILED_GET_SIZE);
        }

        public GetLUNInquiryInfoResponse GetLUNInquiryInfo(GetLUNInquiryInfoRequest request)
        {
            var response = new GetLUNInquiryInfoResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public OfflineLunResponse OfflineLun(OfflineLunRequest request)
        {
            var response = new OfflineLunResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public OnlineLunResponse OnlineLun(OnlineLunRequest request)
        {
            var response = new OnlineLunResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public GetLunSerialNumberResponse GetLunSerialNumber(GetLunSerialNumberRequest request)
        {
            var response = new GetLunSerialNumberResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public SetLunSerialNumberResponse SetLunSerialNumber(SetLunSerialNumberRequest request)
        {
            var response = new SetLunSerialNumberResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public GetTargetLunSerialNumberResponse GetTargetLunSerialNumber(GetTargetLunSerialNumberRequest request)
        {
            var response = new GetTargetLunSerialNumberResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public GetTargetLunPathResponse GetTargetLunPath(GetTargetLunPathRequest request)
        {
            var response = new GetTargetLunPathResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        public CreateTargetLunResponse CreateTargetLun(CreateTargetLunRequest request)
        {
            var response = new CreateTargetLunResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_CREATE_LUN);
        }

        public RenameLunResponse RenameLUN(RenameLunRequest request)
        {
            var response = new RenameLunResponse();
            return NoLun(response, response.Result, SDResources.FAILED_TO_GET_LUN);
        }

        #region Helpers

        /// <summary>
        /// Runs the work on a pooled connection to the storage system; any failure becomes the
        /// result (error 102 and the reason).
        /// </summary>
        private static void Run(SmRequestBase request, string storageSystem, SDMessage result, string failure, Action<StorageConnection> work)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Result is set to success before any check, so it reads 0 unless a failure below
                // overwrites it.
                result.SDError = 0;
                // A null request or empty storage system name is rejected before anything else,
                // which is why callers can pass null for the name when the request is null.
                if (request == null || string.IsNullOrEmpty(storageSystem))
                {
                    throw new PelnetiaException(SDResources.INVALID_INPUT_FOR_LUN_EMUNERATION, SDResources.CIFSSERV_PLEASEVERI_232);
                }
                // An unknown or invalid storage system fails here, before a connection is asked
                // for.
                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystem);
                if (storageSystemId == null || !storageSystemId.IsValid)
                {
                    throw new PelnetiaException(string.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, storageSystem));
                }
                // The using block returns the connection to its pool when the work ends, whether
                // it succeeds or throws.
                using (PelnetiaObjectHandle<StorageConnection> handle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (handle == null)
                    {
                        throw new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, storageSystem));
                    }
                    // The work runs on the borrowed connection while the handle is still held.
                    work(handle.Instance);
                }
            }
            catch (PelnetiaException ex)
            {
                PelnetiaLogger.LogError(ex);
                Fail(result, ex.Message);
            }
            catch (Exception ex)
            {
                // Exceptions other than PelnetiaException go through ProcessPstException with the
                // call's own failure text, so the caller sees that text and not only the raw
                // exception.
                PelnetiaException pelnetiaException = PelnetiaException.ProcessPstException(ex, failure);
                PelnetiaLogger.LogError(pelnetiaException);
                Fail(result, pelnetiaException.Message);
            }
            finally
            {
                // LogEndFunction runs on every path, pairing with LogBeginFunction at the top.
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static T Invalid<T>(T response, SDMessage result, string message)
        {
            // Logs and fails without a storage call; the response's other fields are left as
            // constructed.
            PelnetiaLogger.LogError(message);
            Fail(result, message);
            return response;
        }

        private static T NoLun<T>(T response, SDMessage result, string failure)
        {
            // The message is set before logging so the log shows the combined text.
            Fail(result, string.Format("{0}: the request names no LUN.", failure));
            PelnetiaLogger.LogError(result.Message);
            return response;
        }

        private static void Fail(SDMessage result, string message)
        {
            result.SDError = Failure;
            result.Message = message;
        }

        private static Command WithController(Command command, StorageConnection connection)
        {
            // Every command run through this class passes through here once, just before it runs,
            // so it is sent to the connection's storage system.
            command.Parameters.Add("Controller", connection.StorageSystem);
            return command;
        }

        private static IEnumerable<LunInfo> RunLun(StorageConnection connection, Command command)
        {
            // The command has the controller added here, so callers pass it without one.
            return connection.PSInvoker.RunCommand<LunInfo>(WithController(command, connection));
        }

        private static Lun GetLun(StorageConnection connection, string path, string storageSystem)
        {
            var command = new Command("Get-NcLun");
            command.Parameters.Add("Path", path);
            // Only the first returned LUN is used; none at all throws the "not found" error, which
            // Run turns into Result 102.
            LunInfo lun = RunLun(connection, command).FirstOrDefault();
            if (lun == null)
            {
                throw new PelnetiaException(string.Format("LUN {0} is not found on {1}", path, storageSystem));
            }
            return ToLun(lun, storageSystem);
        }

        private static Lun ToLun(LunInfo info, string storageSystem)
        {
            var lun = new Lun();
            lun.FilerName = storageSystem;
            lun.LunPath = info.Path;
            lun.Volume = info.Volume;
            lun.QTree = info.Qtree;
            lun.SerialNumber = info.SerialNumber;
            // A missing size becomes 0.
            lun.Size = (ulong)(info.Size ?? 0);
            lun.LunOsType = info.Protocol;
            lun.uuid = info.Uuid;
            // Only Online == true counts as online; false or null both give Offline.
            lun.Status = info.Online == true ? LunStatus.Online : LunStatus.Offline;
            return lun;
        }

        /// <summary>
        /// The disk of this host that the LUN is (found by the LUN's serial number).
        /// </summary>
        private static VdsDisk GetHostDisk(StorageConnection connection, string lunPath)
        {
            var command = new Command("Get-NcLun");
            command.Parameters.Add("Path", lunPath);
            LunInfo lun = RunLun(connection, command).FirstOrDefault();
            if (lun == null)
            {
                throw new PelnetiaException(string.Format("LUN {0} is not found", lunPath));
            }
            // The LUN's serial number is what ties the storage LUN to a disk seen by this host's
            // VDS service.
            VdsDisk disk = VdsHelper.GetVdsDisk(VdsService.GetVdsService(), lun.SerialNumber);
            // A disk without an index cannot be opened by number, so it counts the same as no
            // disk.
            if (disk == null || !disk.Index.HasValue)
            {
                throw new PelnetiaException(string.Format("LUN {0} is not connected to this host", lunPath));
            }
            return disk;
        }

        /// <summary>
        /// Rewrites the signature (MBR) or disk id (GPT) in the partition table of a disk of this
        /// host.
        /// </summary>
        private static class DiskLayout
        {
            private const uint GENERIC_READ_WRITE = 0xC0000000;
            private const uint FILE_SHARE_READ_WRITE = 0x3;
            private const uint OPEN_EXISTING = 3;
            private const uint IOCTL_DISK_GET_DRIVE_LAYOUT_EX = 0x00070050;
            private const uint IOCTL_DISK_SET_DRIVE_LAYOUT_EX = 0x0007C054;
            private const int PARTITION_STYLE_MBR = 0;
            // DRIVE_LAYOUT_INFORMATION_EX: style, count, then the MBR signature or the GPT disk id.
            private const int SignatureOffset = 8;

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
                uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, byte[] lpInBuffer, int nInBufferSize,
                byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

            public static void SetSignature(uint diskNumber, uint? mbrSignature, Guid? gptSignature)
            {
                // The disk is opened by its index for read and write, sharing read and write with
                // other handles, and only if it already exists.
                IntPtr disk = CreateFile(string.Format(@"\\.\PhysicalDrive{0}", diskNumber), GENERIC_READ_WRITE, FILE_SHARE_READ_WRITE,
                    IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                // CreateFile returns -1, not null, when it fails, so the handle is compared with
                // that value.
                if (disk == new IntPtr(-1))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to open disk {0}", diskNumber));
                }
                try
                {
                    // One fixed-size buffer receives the layout that the read returns.
                    byte[] layout = new byte[48 + 128 * 144];
                    int returned;
                    // The current layout is read first so the rewrite keeps every other field and
                    // only the signature bytes change.
                    if (!DeviceIoControl(disk, IOCTL_DISK_GET_DRIVE_LAYOUT_EX, null, 0, layout, layout.Length, out returned, IntPtr.Zero))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to read the partition table");
                    }
                    // The first four bytes hold the partition style; any style other than MBR
                    // takes the GPT branch.
                    if (BitConverter.ToInt32(layout, 0) == PARTITION_STYLE_MBR)
                    {
                        if (!mbrSignature.HasValue)
                        {
                            throw new PelnetiaException("The disk is an MBR disk and no MBR signature was given");
                        }
                        // The MBR signature is a four-byte value written at the offset of the
                        // signature field.
                        BitConverter.GetBytes(mbrSignature.Value).CopyTo(layout, SignatureOffset);
                    }
                    else
                    {
                        if (!gptSignature.HasValue)
                        {
                            throw new PelnetiaException("The disk is a GPT disk and no GPT disk id was given");
                        }
                        // The GPT disk id is written as the sixteen bytes of the Guid at the same
                        // offset.
                        gptSignature.Value.ToByteArray().CopyTo(layout, SignatureOffset);
                    }
                    // The layout is written back with the byte count that the read returned, not
                    // the whole buffer.
                    if (!DeviceIoControl(disk, IOCTL_DISK_SET_DRIVE_LAYOUT_EX, layout, returned, null, 0, out returned, IntPtr.Zero))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to write the partition table");
                    }
                }
                finally
                {
                    // The disk handle is closed on every path, including when a read, a write or a
                    // missing signature throws.
                    DllImports.CloseHandle(disk);
                }
            }
        }

        #endregion
    }
}
