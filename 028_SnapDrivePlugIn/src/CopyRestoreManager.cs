/*
 * Restores files by copying them off cloned disks back to their original paths. The constructor
 * turns each restore scope into a DiskCloneInfo in CloneList, and every step then reads and
 * updates those shared entries. CopyRestore runs the steps in a fixed order: mount each clone,
 * build source and destination file pairs, copy them in parallel, then remove the mount points and
 * release the clone devices. The order matters because file pairing needs the mount path set by
 * mounting, and copying needs the pairs built by DetermineFilesToCopy. The restore work is wrapped
 * in a job subtask that is always concluded, even on failure.
 */
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SMCoreContracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SnapDrivePlugIn
{
    public class CopyRestoreManager
    {
        /// <summary>
        /// One entry per restore scope. MountedClonedDisks sets each entry's CloneFileSystem, and
        /// DetermineFilesToCopy sets its CopyInfo; the later steps read both.
        /// </summary>
        public List<DiskCloneInfo> CloneList { get; set; }

        public CopyRestoreManager()
        {
            CloneList = new List<DiskCloneInfo>();
        }

        /// <summary>
        /// Builds CloneList from the scopes at once. A null or empty sequence leaves it empty, so
        /// CopyRestore then has nothing to mount or copy.
        /// </summary>
        public CopyRestoreManager(IEnumerable<SmRestoreScope> restoreScopeList)
        {
            CloneList = new List<DiskCloneInfo>();
            Initialize(restoreScopeList);
        }

        private void Initialize(IEnumerable<SmRestoreScope> restoreScopeList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Count() walks the whole sequence; the null check must come first because Count()
                // on null would throw.
                if(restoreScopeList == null || restoreScopeList.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Failed to intialize information needed for virtual disk restore");
                    return;
                }
                foreach(var restoreScope in restoreScopeList)
                {
                    // Each clone entry is built from the scope's source and destination snapshot
                    // info.
                    var diskCloneInfo = new DiskCloneInfo(restoreScope.SourceSnapshotInfo, restoreScope.DestinationSnapshotInfo);
                    CloneList.Add(diskCloneInfo);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gives each clone a free drive letter or volume mount point on the local machine, handing
        /// RDM clones to RDMCloneManger first. A failure on one disk sets the error code to -1 and
        /// appends its message, but the loop goes on with the remaining disks. Only successful
        /// disks get a CloneFileSystem holding the mount path.
        /// </summary>
        private SMResult MountedClonedDisks()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var smResult = new SMResult();
                smResult._errorCode = 0;

                foreach (var diskCloneInfo in CloneList)
                {
                    //Create VMPs
                    var availableDriveLetter = SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.GetAvailableDriveLetterOrVolumeMountpoint(true);

                    //RDM from ESX handled in RDMCloneManager
                    RDMCloneManger.ProcessIfRDMClone(diskCloneInfo, availableDriveLetter);

                    var request = new AddPartitionAccessPathRequest(diskCloneInfo.CloneDiskId, availableDriveLetter);
                    var partitionManagementStrategy = PartitionManagementStrategyManager.GetStrategy(System.Environment.MachineName);
                    var response = partitionManagementStrategy.AddPartitionAccessPath(request);
                    // A missing response, a missing result or any non-zero SDError counts as
                    // failure.
                    if (response == null || response.Result == null || response.Result.SDError != 0)
                    {
                        smResult._errorCode = -1;
                        if (response != null && response.Result != null && !string.IsNullOrEmpty(response.Result.Message))
                        {
                            // Messages from several failed disks are concatenated with no
                            // separator.
                            smResult._message += response.Result.Message;
                        }
                    }
                    else
                    {
                        // This method does not set CloneFileSystem on a failed disk, so the later
                        // steps skip that entry if the property is still empty.
                        diskCloneInfo.CloneFileSystem = new SDFilesystem();
                        diskCloneInfo.CloneFileSystem.ResourceType = ResourceType.SDFileSystem;
                        diskCloneInfo.CloneFileSystem.ResourceName = availableDriveLetter;
                    }
                }
                return smResult;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// For each mounted clone, pairs every file of the snapshot with a copy source on the
        /// clone. The source is the original path with the source file-system root swapped for the
        /// clone's mount path. The destination is the original path, or in an alternate-host
        /// restore the clone-side file at the same index.
        /// </summary>
        private void DetermineFilesToCopy()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                foreach (var cloneInfo in CloneList)
                {
                    var files = RestoreHelper.GetFiles(cloneInfo.SnapInfo);
                    // Entries without a mount path or without a file list are only logged and
                    // skipped, so they get no new CopyInfo.
                    if (cloneInfo.CloneFileSystem == null || string.IsNullOrEmpty(cloneInfo.CloneFileSystem.ResourceName) || files == null)
                    {
                        //Log a message
                        PelnetiaLogger.LogError("Invalid request..continuing");
                        continue;
                    }

                    bool alternatePath = false;
                    IEnumerable<string> cloneFiles = null;
                    // The alternate destinations are used only when both lists have the same
                    // count, and files are paired by position, so both lists must come back in
                    // matching order.
                    if (cloneInfo.AlternateHostPathRestoreContext)
                    {
                        cloneFiles = RestoreHelper.GetFiles(cloneInfo.CloneSnapInfo);
                        if (cloneFiles != null && files.Count() == cloneFiles.Count())
                        {
                            alternatePath = true;
                        }
                    }

                    // Both roots are lowercased because Replace is case-sensitive. Example: root
                    // "e:\data\" and clone path "f:\mnt\" turn "E:\Data\A.txt" into
                    // "e:\data\a.txt", then into "f:\mnt\a.txt".
                    var sourceFileSystemPath = cloneInfo.SourceFileSystem.ResourceName.AddSlashForMountPointPath().ToLower();
                    var cloneFileSystemPath = string.Empty;
                    if (cloneInfo.CloneFileSystem != null && !string.IsNullOrEmpty(cloneInfo.CloneFileSystem.ResourceName))
                    {
                        cloneFileSystemPath = cloneInfo.CloneFileSystem.ResourceName.ToLower();
                    }

                    PelnetiaLogger.LogTrace(string.Format("Source: {0}, Clone: {1}", sourceFileSystemPath, cloneFileSystemPath));

                    // The list is rebuilt each call, dropping any earlier pairs.
                    cloneInfo.CopyInfo = new List<FileCopyInfo>();
                    for (int fileNum = 0; fileNum < files.Count(); fileNum++)
                    {
                        var file = files.ElementAt(fileNum);
                        var copyInfo = new FileCopyInfo();
                        copyInfo.DestinationFile = file;
                        // The source path comes out fully lowercased, while the destination keeps
                        // the original casing.
                        copyInfo.SourceFile = file.ToLower().Replace(sourceFileSystemPath, cloneFileSystemPath);
                        cloneInfo.CopyInfo.Add(copyInfo);

                        // In an alternate-host restore the destination becomes the clone-side file
                        // at the same index instead of the original path.
                        if (alternatePath)
                        {
                            copyInfo.DestinationFile = cloneFiles.ElementAt(fileNum);
                        }

                        PelnetiaLogger.LogTrace(string.Format("Files: Source: {0}, Clone: {1}", copyInfo.SourceFile, copyInfo.DestinationFile));
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Copies run in parallel across clone entries and one at a time within an entry. A failed
        /// item, whether it returns a non-zero SDError or throws, is queued and sets the shared
        /// error code to -1, and the remaining items still run.
        /// </summary>
        private SMResult CopyFiles()
        {
            SMResult restoreResult = new SMResult();
            restoreResult._errorCode = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A concurrent queue is used because several parallel bodies may enqueue errors at
                // the same time.
                var errors = new ConcurrentQueue<string>();
                Parallel.ForEach(CloneList, cloneInfo =>
                {
                    foreach (var copyInfo in cloneInfo.CopyInfo)
                    {
                        try
                        {
                            var smResult = new SDMessage();
                            // Directory sources go through DirectoryCopy; anything else goes
                            // through FileCopy.
                            if (copyInfo.SourceFile.IsDirectory())
                            {
                                //Copy directory
                                CommonUtilityExtensions.DirectoryCopy(copyInfo.SourceFile, copyInfo.DestinationFile, smResult);
                            }
                            else
                            {
                                //Copy an individual file
                                CommonUtilityExtensions.FileCopy(copyInfo.SourceFile, copyInfo.DestinationFile, smResult);
                            }

                            if(smResult.SDError != 0)
                            {
                                PelnetiaLogger.LogError(string.Format("Failed to copy files/directories: {0}", smResult.Message));
                                errors.Enqueue(smResult.Message);
                                restoreResult._errorCode = -1;
                            }
                        }
                        catch(Exception e)
                        {
                            var errorMessage = string.Format("Failed to copy from {0} to {1}. Details: {2}", copyInfo.SourceFile, copyInfo.DestinationFile, e.Message);
                            errors.Enqueue(errorMessage);
                            restoreResult._errorCode = -1;
                        }
                    }
                });

                if(errors != null && errors.Count() > 0)
                {
                    // The messages are joined with commas, so "a" and "b" become "a,b". Aggregate
                    // has no seed and would throw on an empty queue, which the count check
                    // prevents.
                    restoreResult._message = errors.Aggregate((err, errappend) => err + "," + errappend);
                }

                return restoreResult;
            }
            catch (Exception e)
            {
                restoreResult._errorCode = -1;
                restoreResult._message = string.Format("Restore failed due to error while copying files. Details: {0}", e.Message);
                return restoreResult;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// For every entry that was mounted, deletes its mount directory, then either unmaps the
        /// RDM or uninstalls the disk device by its serial number. An exception on one entry is
        /// logged and added to the result, and the loop moves on to the next entry.
        /// </summary>
        private SMResult DeleteClonedDisksVMP()
        {
            SMResult smResult = new SMResult();
            smResult._errorCode = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                foreach (var cloneInfo in CloneList)
                {
                    if (cloneInfo.CloneFileSystem != null && !string.IsNullOrEmpty(cloneInfo.CloneFileSystem.ResourceName))
                    {
                        try
                        {
                            //Delete VMP
                            if (!SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.DeleteIfDirectory(cloneInfo.CloneFileSystem.ResourceName))
                            {
                                PelnetiaLogger.LogError(string.Format("Failed to delete directory {0}", cloneInfo.CloneFileSystem.ResourceName));
                            }

                            if (CloneHelper.IsRDMContext(cloneInfo))
                            {
                                //RDM restore from ESX VM created in the RDMCloneManager
                                PelnetiaLogger.LogTrace("Processing RDM unmapping...");
                                smResult = RDMCloneManger.ProcessUnmapIfRDMClone(cloneInfo);
                                if(smResult._errorCode != 0)
                                {
                                    PelnetiaLogger.LogError("Failed to unmap RDM.");
                                }
                            }
                            else
                            {
                                // Non-RDM clones are released by uninstalling the device that
                                // matches CloneDiskId.
                                PelnetiaLogger.LogTrace(string.Format("Uninstall the device for Disk - SerialNumber = {0}", cloneInfo.CloneDiskId));
                                //Uninstall the device only for VMs and VHDs
                                DeviceHelper.UninstallByDiskSerialNumber(cloneInfo.CloneDiskId);
                            }
                        }
                        catch (Exception e)
                        {
                            PelnetiaLogger.LogError(e.Message);
                            smResult._errorCode = -1;
                            // Error messages from several entries are separated by newlines.
                            smResult._message = smResult._message + e.Message + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e.Message);
                smResult._errorCode = -1;
                smResult._message = smResult._message + e.Message + Environment.NewLine;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return smResult;
        }

        /// <summary>
        /// Runs the whole restore in order: mount, pair files, copy, clean up. A mount failure
        /// triggers cleanup and returns at once. A copy failure is recorded, and cleanup still runs
        /// before returning. Cleanup errors are only logged and never change the returned result.
        /// </summary>
        public SMResult CopyRestore()
        {
            var smResult = new SMResult();
            smResult._message = string.Empty;
            smResult._errorCode = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The current request registers a RestoreMountCopy subtask under Restore, which
                // the finally block concludes.
                var request = ThreadLocalStorage.GetSmRequestBase();
                JobWrapper.CreateSDWSubTask(request, SmTaskCode.Restore, SmTaskCode.RestoreMountCopy, "Restoring files");
                //Mount the cloned LUNs
                SMResult mountResult = MountedClonedDisks();
                if (mountResult == null || mountResult._errorCode != 0)
                {
                    smResult._errorCode = mountResult._errorCode;
                    smResult._message = string.Format("Restore failed.{0}", string.IsNullOrEmpty(mountResult._message)? "Unknown Error": mountResult._message);
                    // Cleanup also runs after a partial mount; it skips entries that have no mount
                    // path. Its result is ignored here.
                    DeleteClonedDisksVMP();
                    return smResult;
                }

                //Determine the files to be restored
                DetermineFilesToCopy();

                //Copy the files (Restore)
                SMResult copyResult = CopyFiles();
                // A copy failure does not return early, so the mount points below are still
                // removed.
                if (copyResult == null || copyResult._errorCode != 0)
                {
                    smResult._errorCode = copyResult._errorCode;
                    smResult._message = string.Format("Restore failed.{0}", string.IsNullOrEmpty(copyResult._message) ? "Unknown Error" : copyResult._message);
                }

                // The cleanup result only reaches the log; smResult keeps the copy outcome.
                SMResult vmpResult = DeleteClonedDisksVMP();
                if (vmpResult == null || vmpResult._errorCode != 0)
                {
                    PelnetiaLogger.LogError(string.Format("Failed to remove VMP. {0}", string.IsNullOrEmpty(vmpResult._message) ? "Unknown Error" : vmpResult._message));
                }

                return smResult;
            }
            catch(Exception e)
            {
                // Any exception that escapes the steps marks the whole restore as failed with its
                // message.
                smResult._errorCode = -1;
                smResult._message = string.Format("Restore failed.{0}", e.Message);
                return smResult;
            }
            finally
            {
                //Created so that job completes in specified time is still called.
                JobWrapper.Conclude(smResult, SmTaskCode.RestoreMountCopy);
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
