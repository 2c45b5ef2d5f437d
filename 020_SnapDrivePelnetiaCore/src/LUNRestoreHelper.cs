/*
 * Splits filer disk paths into volume, qtree and sub-path parts, and classifies a LUN's snapshot
 * as consistent or inconsistent. GetSnapShotType first looks up the named snapshot through
 * SnapshotDiscoveryManager to read its dependency and busy flag. It then builds a path from the
 * LUN path and snapshot name and reads the FS-consistent LUN attribute through
 * LUNManagementServiceProvider. Both methods log entry and exit and report results as SDAPIErrors
 * codes. GetSnapShotType also throws PelnetiaException for bad input or a missing snapshot.
 */
namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    using SnapDrive.Pelnetia.Common.Logging;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SnapDrive.Pelnetia.Core.Storage;

    public class LUNRestoreHelper
    {
        /// <summary>
        /// Of these values, GetSnapShotType here assigns only eDiskInSnapShotDoesNotExist as its
        /// starting default, then eInconsistentSnapShot or eConsistentSnapShot.
        /// </summary>
        public enum M_ESnapShotType
        {
            eInconsistentSnapShot,
            eConsistentSnapShot,
            eVLDConvertedInconsistentSnapShot,
            eVLDConvertedConsistentSnapShot,
            eDiskInSnapShotDoesNotExist,
            eInappropriateDiskInSnapShot,
            eDiskInSnapShotCreatingFailed

        };

        public const string VD_ATTRI_NAME_SFSRONLINE = "@Anvil@SFSROnline";

        public const string VD_ATTRI_VALUE_YES = "yes";

        public const string VD_ATTRI_VALUE_NO = "no";

        public const string VD_ATTRI_VALUE_CLEAR = "clear";

        //The lun attribute "Anvil@FSConsistent" set to "on" 
        //marks the snapshot of the lun as a consistent one
        public const string VD_ATTRI_NAME_FSCONSISTENT = "@Anvil@FSConsistent";

        /// <summary>
        /// GetSnapShotType matches this value with a case-sensitive CompareTo, so "ON" does not
        /// count as consistent.
        /// </summary>
        public const string VD_ATTRI_VALUE_FSCONSISTENT_ON = "on";

        public const string VD_ATTRI_VALUE_FSCONSISTENT_OFF = "off";

        public const string VD_ATTRI_NAME_LUNCONDITION = "LUNCondition";

        public const string VD_ATTRI_VALUE_LUNCONDITION_DIRTY = "dirty";

        public const string VD_ATTRI_NAME_VSS_AUTORECOVERY = "@SDW@VSSAutoRecovery";

        public const string VD_ATTRI_NAME_VSS_TXFRECOVERY = "@SDW@VSSTxFRecovery";

        #region Public Functions

        /// <summary>
        /// Parse a filer path to separate volume name, qtree name and sub-path
        /// </summary>
        /// <param name="filerDiskPath">A filer path, Examples:
        /// /vol/vol1/restorefiles.txt
        ///  /vol/vol1/qtree1/testfile.txt
        ///  /vol/vol1/.snapshot/snap200747_095822/lun
        ///  /vol/vol1/.snapshot/snap200747_095822/qtree1/lun
        /// </param>
        /// <param name="volumeName">The volume name</param>
        /// <param name="qtreePath">The qtree path</param>
        /// <param name="subPath">The sub-path</param>
        /// <returns>SD general error code</returns>
        public static SMCoreContracts.SDAPIErrors ParseFilerPath(string filerDiskPath, out string volumeName, out string qtreePath, out string subPath)
        {

            // Initialize
            volumeName = string.Empty;
            // The outputs start empty so that a rejected or unmatched path returns them empty, and
            // so that the finally block always has values to log.
            qtreePath = string.Empty;
            subPath = string.Empty;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Validate the input parameter
                if (string.IsNullOrEmpty(filerDiskPath))
                {
                    // Null and empty paths are rejected before any pattern is tried.
                    PelnetiaLogger.LogTrace("Invalid input parameter");
                    return SDAPIErrors.SDAPI_INVALID_INPUT;
                }

                // Matches exactly two segments after /vol/, e.g. "/vol/vol1/restorefiles.txt"
                // gives volume "vol1" and subPath "restorefiles.txt". Because [^/]* allows empty
                // segments, "/vol/vol1/" also matches, with an empty subPath.
                Regex re = new Regex(@"^/vol/([^/]*)/([^/]*)$", RegexOptions.IgnoreCase);
                Match ma = re.Match(filerDiskPath);

                // First, Check if it's a volume-level path. 
                // For example: /vol/vol1/restorefiles.txt
                if (ma.Success)
                {
                    volumeName = ma.Groups[1].Value;
                    subPath = ma.Groups[2].Value;
                    return SDAPIErrors.SDAPI_SUCCESS;
                }

                // Second, Check if it's a SnapShot path. 
                // For example: /vol/vol1/.snapshot/snap200747_095822/lun
                re = new Regex(@"^/vol/([^/]*)/\.snapshot/(.*)", RegexOptions.IgnoreCase);
                ma = re.Match(filerDiskPath);

                if (ma.Success)
                {
                    volumeName = ma.Groups[1].Value;
                    subPath = ma.Groups[2].Value;
                    return SDAPIErrors.SDAPI_SUCCESS;
                }

                // Third, Check if it's a qtree-level path. 
                // For example: /vol/vol1/qtree1/testfile.txt
                re = new Regex(@"^/vol/([^/]*)/([^/]*)/(.*)", RegexOptions.IgnoreCase);
                ma = re.Match(filerDiskPath);
                if (ma.Success)
                {
                    volumeName = ma.Groups[1].Value;
                    qtreePath = ma.Groups[2].Value;
                    subPath = ma.Groups[3].Value;
                    return SDAPIErrors.SDAPI_SUCCESS;
                }
                // Paths such as "/vol/vol1" with no second segment, or paths without the /vol/
                // prefix, fall through to here. The prefix itself is matched regardless of case.
                PelnetiaLogger.LogTrace(string.Format("ParseFilerPath: '{0}' doens't match any pattern", filerDiskPath));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so control falls through to the
                // SDAPI_INVALID_INPUT return.
                PelnetiaLogger.LogError(string.Format("Catch an exception in ParseFilerPath: {0}", ex.Message));
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the logged values are
                // whatever the outputs held at that point.
                PelnetiaLogger.LogTrace(string.Format("ParseFilerPath: volumeName='{0}', qtreePath='{1}', subPath='{2}'", volumeName, qtreePath, subPath));
                PelnetiaLogger.LogEndFunction();
            }
            // Reached only when no pattern matched or an exception was caught.
            return SDAPIErrors.SDAPI_INVALID_INPUT;
        }

        /// <summary>
        /// Get theSnapShotType.
        /// </summary>
        /// <param name="storageSystem">the storage system</param>
        /// <param name="volumeName">the volume name</param>
        /// <param name="lunPath">the lun path</param>
        /// <param name="snapName">the snapshot name</param>
        /// <param name="snapShotType">the SnapShotType</param>
        /// <param name="dependency">the dependency of the given snapshot</param>
        /// <param name="isBusy">whether the given snapshot is busy</param>
        /// <returns>Error Code</returns>
        public static SDAPIErrors GetSnapShotType(string storageSystem, string volumeName, string lunPath, string snapName, out M_ESnapShotType snapShotType, out string dependency, out bool isBusy)
        {
            // If an unexpected exception later turns into SDAPI_INTERNAL_ERROR, the caller sees
            // these defaults, or eInconsistentSnapShot if the failure came after the attribute
            // step began.
            snapShotType = M_ESnapShotType.eDiskInSnapShotDoesNotExist;
            dependency = string.Empty;
            isBusy = false;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Validate the input parameter
                if (string.IsNullOrEmpty(storageSystem) || string.IsNullOrEmpty(volumeName) ||
                    string.IsNullOrEmpty(snapName) || string.IsNullOrEmpty(lunPath))
                {
                    // Bad input throws instead of returning an error code, because the
                    // PelnetiaException handler below rethrows.
                    var ex = new PelnetiaException("Invalid input");
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                PelnetiaLogger.LogTrace(string.Format("storageSystem: {0}, volumeName: {1}, snapName: {2}, lunPath: {3}",
                                                 storageSystem,
                                                 volumeName,
                                                 snapName,
                                                 lunPath));


                // The request identifies the snapshot by name, storage system and volume only.
                // lunPath is not used until the attribute lookup.
                SMCoreContracts.SDDiscoverySnapshotListInfoRequest oSrmSnapListRequest = new SMCoreContracts.SDDiscoverySnapshotListInfoRequest();

                // guaranteed to have a value by validation above.

                oSrmSnapListRequest.Snapshot = new SMCoreContracts.SnapshotLocator();
                oSrmSnapListRequest.Snapshot.SnapshotName = snapName;
                oSrmSnapListRequest.Snapshot.StorageSystemName = storageSystem;
                oSrmSnapListRequest.Snapshot.StorageVolumeName = volumeName;


                var oSrmSnapShotListInfoResponse = SnapshotDiscoveryManager.DiscoverSnapshots(oSrmSnapListRequest);

                // A null response, a missing message, a non-success code and an empty list are all
                // treated the same way, as a missing snapshot.
                if ((null == oSrmSnapShotListInfoResponse) ||
                    (oSrmSnapShotListInfoResponse.Message == null) ||
                    (oSrmSnapShotListInfoResponse.Message.SDError != (int)SDAPIErrors.SDAPI_SUCCESS) ||
                    (oSrmSnapShotListInfoResponse.Snapshots == null) ||
                    (oSrmSnapShotListInfoResponse.Snapshots.Count() < 1))
                {
                    PelnetiaLogger.LogTrace(string.Format("Snapshot '{0}' does not exist.", snapName));
                    // A snapshot that is absent or whose lookup fails becomes an PelnetiaException for
                    // the caller, not a return code.
                    throw new SMCoreContracts.PelnetiaException(string.Format("Snapshot '{0}' does not exist.", snapName));
                }

                // Takes the first entry whose name equals snapName under a case-sensitive
                // comparison. If no entry matches, dependency and isBusy keep their defaults and
                // the attribute lookup still runs.
                foreach (var sdSnapshot in oSrmSnapShotListInfoResponse.Snapshots)
                {
                    // Entries not already typed as SDSnapshot are wrapped in one, and the entry's
                    // unique id is copied into it.
                    var snapshot = sdSnapshot.Snapshot as SDSnapshot;
                    if (snapshot == null && sdSnapshot.Snapshot != null)
                    {
                        snapshot = new SDSnapshot(sdSnapshot.Snapshot);
                        snapshot.SnapshotInstanceUuid = sdSnapshot.SnapshotUniqueId;
                    }

                    if (snapshot.SnapshotName.CompareTo(snapName) == 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} is discovered.", snapName));

                        if (!string.IsNullOrEmpty(snapshot.Dependency))
                        {
                            // The dependency text is copied into a new string instead of sharing
                            // the snapshot's instance.
                            dependency = new string(snapshot.Dependency.ToArray());
                        }

                        // A null Busy leaves isBusy at its default of false.
                        if (!snapshot.Busy.HasValue)
                        {
                            // busy value is not meaningful
                            break;
                        }

                        isBusy = snapshot.Busy.Value;
                        break;
                    }
                }

                // find snapshot type
                snapShotType = M_ESnapShotType.eInconsistentSnapShot;

                // The attribute is requested for dotPath, which PathUtils.MakeDOTPathInSnapshot
                // fills by reference from lunPath and snapName, rather than for lunPath itself.
                GetLunAttributeRequest lunAttriRequest = new GetLunAttributeRequest();
                lunAttriRequest.StorageSystem = storageSystem;
                string dotPath = string.Empty;
                PathUtils.MakeDOTPathInSnapshot(lunPath, false, snapName, ref dotPath);
                lunAttriRequest.Path = dotPath;
                lunAttriRequest.Name = VD_ATTRI_NAME_FSCONSISTENT;

                var luMServiceProvider = new LUNManagementServiceProvider();

                GetLunAttributeResponse lunAttriResponse = luMServiceProvider.GetLUNAttribute(lunAttriRequest);

                if ((null == lunAttriResponse) ||
                    (null == lunAttriResponse.Result) ||
                    (lunAttriResponse.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS))
                {
                    PelnetiaLogger.LogTrace(string.Format("Fail to get attribute {0}", VD_ATTRI_NAME_FSCONSISTENT));
                    // do nothing here. 
                    // The snapshot type has been initialized with M_ESnapShotType.eInconsistentSnapShot;
                    // continue to get other attributes information.
                }
                else if (!string.IsNullOrEmpty(lunAttriResponse.Name) &&
                        lunAttriResponse.Name.CompareTo(VD_ATTRI_NAME_FSCONSISTENT) == 0 &&
                        !string.IsNullOrEmpty(lunAttriResponse.Value) &&
                        lunAttriResponse.Value.CompareTo(VD_ATTRI_VALUE_FSCONSISTENT_ON) == 0)
                {
                    // found the consistent type
                    snapShotType = M_ESnapShotType.eConsistentSnapShot;
                }
                // Success is returned even when the attribute could not be read. In that case the
                // type is simply eInconsistentSnapShot.
                return SDAPIErrors.SDAPI_SUCCESS;
            }
            catch (PelnetiaException ex)
            {
                PelnetiaLogger.LogError(string.Format("Catch an PelnetiaException in GetSnapShotType: {0}", ex.Message));
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Catch an exception in GetSnapShotType: {0}", ex.Message));
                // Unexpected exceptions become EINTERNAL, while PelnetiaException is rethrown above;
                // callers must handle both.
                return SDAPIErrors.SDAPI_INTERNAL_ERROR;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
