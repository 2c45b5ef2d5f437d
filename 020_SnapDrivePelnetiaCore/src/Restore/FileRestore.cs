/*
 * Restores individual files and directories from storage snapshots on a Windows host.
 * SingleFileRestore connects the snapshots named by the requested resources as clones and maps
 * each requested path onto its connected clone. It then recreates directories with the source
 * ACLs, hands each file to SubLunFileClone and finally force-disconnects the clones.
 * SubLunFileClone either copies a file or asks the snapshot management provider to clone block
 * ranges built by CalculateLBAs and CalculateBlockRanges from the NTFS cluster maps of the source
 * and a pre-sized destination, falling back to copying when cloning fails.
 * RestoreSingleFileFromSnapVaultSecondary mounts snapshots from a SnapVault secondary, copies the
 * files in parallel and then dismounts. Both public entry points read the request context from
 * ThreadLocalStorage, register a sub-task with JobWrapper and conclude it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Principal;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using SMCoreContracts;
using SnapDrive.HostUtilities;
using SnapDrive.HostUtilities.File;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Restore;
using SnapDrive.Pelnetia.Core.Storage;
using File_Cli = SnapDrive.HostUtilities.File.File;

namespace SnapDrive.Pelnetia.Core.Restore
{
    /// <summary>
    /// Performs single file restore from snapshots.
    /// </summary>
    public class FileRestore
    {
        #region Constants

        /// <summary>
        /// Caps the block_count of any single BlockRange produced by CalculateBlockRanges; a run of
        /// 500000 units that matches on both sides is split into 204800, 204800 and 90400.
        /// </summary>
        private const UInt64 MAX_BLOCK_COUNT = 200 * 1024; // 100 MB in sectors.
        /// <summary>
        /// Passed as the starting position to GetFileClusterMap for both the source and the
        /// destination handle.
        /// </summary>
        private const Int64   DEFAULT_STARTING_LCN = 0; // Default Start locate on disk, which is 0.
        /// <summary>
        /// Maximum number of BlockRange entries sent in one CreateClone call; SubLunFileClone sends
        /// a list of 70 ranges as batches of 32, 32 and 6.
        /// </summary>
        private const Int32 MAX_BLOCK_RANGES = 32;

        #endregion

        #region Public methods

        /// <summary> SubLunFileClone performs file restore from sub lun snapshot to the destination file.
        /// </summary>
        /// <param name="request">
        /// SubandFileCloneRequest which containes source file path, destination file path and other parameters.
        /// </param>
        /// <param name="sisCloneMinFileSize">Minimum file size for sis-clone. Files with size less then sisCloneMinFileSize will be copied.</param>
        /// <param name="useCopyRestore">If true use file copy.</param>
        /// <returns>SMCoreConstracts.CreateCloneResponse</returns>
        public static CreateCloneResponse SubLunFileClone(SubLunFileCloneRequest request, Int32 sisCloneMinFileSize = 4*1024*1024, Boolean useCopyRestore = false)
        {
            PelnetiaLogger.LogBeginFunction();

            // The response starts with SDError 0. On the clone path each CreateClone result
            // replaces it, and if anything escapes to the outer catch its Result becomes the
            // converted exception.
            CreateCloneResponse response = new CreateCloneResponse();

            response.Result.SDError = 0;

            // Both handles start at zero so the finally block can pass them to CloseHandle even
            // when an open never happened.
            IntPtr srcfp = new IntPtr(0);
            IntPtr destfp = new IntPtr(0);
            try
            {
                FileInfo srcFileInfo = null;
                FileVolumeInfo srcFileVolInfo = null;
                FileVolumeInfo destFileVolInfo = null;

                // Volume information for both files is read before any open, because CalculateLBAs
                // needs each volume's cluster size, sector size and first disk extent offset to
                // turn cluster numbers into disk sectors.
                String srcVolumePath = PathUtils.GetVolumePathName(request.SourceFilePath);
                PelnetiaLogger.LogTrace("srcVolumePath: " + srcVolumePath);
                File_Cli fcli = new File_Cli(srcVolumePath);
                srcFileVolInfo = fcli.GetFilePhysicalDiskInfo();
                PelnetiaLogger.LogTrace("srcFileVolInfo.VolumeGuid: " + srcFileVolInfo.VolumeGuid);

                String srcDestPath = PathUtils.GetVolumePathName(request.DestinationFilePath);
                PelnetiaLogger.LogTrace("srcDestPath: " + srcDestPath);
                File_Cli destcli = new File_Cli(srcDestPath);
                destFileVolInfo = destcli.GetFilePhysicalDiskInfo();
                PelnetiaLogger.LogTrace("destFileVolInfo.VolumeGuid: " + destFileVolInfo.VolumeGuid);

                // The open is tried at most twice. After a first failure, FileExists is polled
                // with the configured interval and retry count; a nonzero result, or a second
                // failure, switches the method to copy mode instead of failing.
                const int MAX_RETRY_COUNT = 1;
                int retryCount = 0;
                do
                {
                    try
                    {
                        PelnetiaLogger.LogTrace("Open src file " + request.SourceFilePath);
                        // The source handle stays open until the finally block, because
                        // GetFileClusterMap later reads the source cluster map through it.
                        srcfp = File_Cli.OpenFile(request.SourceFilePath);

                        srcFileInfo = new FileInfo(request.SourceFilePath);
                        if (null == srcFileInfo)
                        {
                            String errStr = String.Format(SDResources.FLR_FILEINFO_FAIL, request.SourceFilePath);
                            PelnetiaLogger.LogError(errStr);
                            throw new Exception(errStr);
                        }

                        // Leaving the loop here skips the increment in the while condition, so a
                        // successful first open ends the loop with retryCount still 0.
                        break;
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogTrace("Failed to open file. Error: " + ex.Message + ".");
                        // With MAX_RETRY_COUNT 1, the first failure sees retryCount 0 and polls
                        // for the file. If the file is found, the while condition moves retryCount
                        // to 1 and the open is tried once more; a second failure lands in the else
                        // branch.
                        if (retryCount < MAX_RETRY_COUNT)
                        {
                            String errorStr = String.Empty;
                            var maxRetryFileExist = ConfigManager.GetConfigSettingMaxRetryFileExist();
                            var retryInterval = ConfigManager.GetConfigSettingRetryInterval();

                            // Retry the operation again.
                            Int32 retState = CommonUtilityExtensions.FileExists(request.SourceFilePath, retryInterval, maxRetryFileExist, out errorStr);
                            if (0 != retState)
                            {
                                PelnetiaLogger.LogTrace("Retry failed also. Using file copy.");
                                useCopyRestore = true;
                                break;
                            }
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace("Retry file open failed again. Using file copy.");
                            useCopyRestore = true;
                            break;
                        }
                    }
                } while (retryCount++ < MAX_RETRY_COUNT);

                // Copy mode is tested first, so srcFileInfo.Length is only read when the open
                // succeeded. Otherwise a file below the threshold is copied; for example, a 1 MiB
                // file is copied under the default 4 MiB minimum.
                if (useCopyRestore || srcFileInfo.Length < sisCloneMinFileSize)
                {
                    if (useCopyRestore)
                    {
                        PelnetiaLogger.LogTrace("Use file copy.");
                    }
                    PelnetiaLogger.LogTrace(string.Format("File size is {0} while sis-clone minimum size is {1}.", null != srcFileInfo ? srcFileInfo.Length : 0, sisCloneMinFileSize));
                    // The copy records its outcome in response.Result, which is the field the
                    // caller checks for errors.
                    CommonUtilityExtensions.FileCopy(request.SourceFilePath, request.DestinationFilePath, response.Result, 0, 0);
                }
                else
                {
                    // Clone path: the source cluster map is converted into disk sector runs on the
                    // source volume's disk.
                    NtfsRetrievalPointers srcNtfsRetrievalPointers = File_Cli.GetFileClusterMap(srcfp, DEFAULT_STARTING_LCN);

                    List<logicalBlockAddress> listSourceLBA = CalculateLBAs(srcNtfsRetrievalPointers, srcFileVolInfo);

                    String destFilePath = String.Empty;

                    // FileExists returns 0 when the file is found, polled here with interval 1 and
                    // one attempt. An existing destination is deleted so QuickCreate creates it
                    // anew at the source length.
                    if (0 == CommonUtilityExtensions.FileExists(request.DestinationFilePath, 1, 1, out destFilePath))
                    {
                        PelnetiaLogger.LogTrace(String.Format("Deleting the file: {0}.", request.DestinationFilePath));
                        System.IO.File.Delete(request.DestinationFilePath);
                    }

                    PelnetiaLogger.LogTrace("Create a new destination file with the same size as the source file");
                    File_Cli destFile = new File_Cli(request.DestinationFilePath);
                    // The destination must be as long as the source before its cluster map is
                    // read, because destination runs are paired with source runs sector for
                    // sector.
                    destFile.QuickCreate(srcFileInfo.Length, true);

                    // The destination handle is opened with flag 1u and stays open until the
                    // finally block; its cluster map is read through it next.
                    destfp = File_Cli.OpenFile(request.DestinationFilePath, 1u);

                    NtfsRetrievalPointers destNtfsRetrievalPointers = File_Cli.GetFileClusterMap(destfp, DEFAULT_STARTING_LCN);

                    List<logicalBlockAddress> listDestLBA = CalculateLBAs(destNtfsRetrievalPointers, destFileVolInfo);

                    // Pairs source and destination runs into BlockRange entries of equal length.
                    // An empty map on either side yields an empty list; then no clone call is made
                    // and the initial response is kept.
                    List<BlockRange> listBlockRange = CalculateBlockRanges(listSourceLBA, listDestLBA);
                    PelnetiaLogger.LogTrace(string.Format("listBlockRange.Count: {0}, MAX_BLOCK_RANGES: {1}", listBlockRange.Count, MAX_BLOCK_RANGES));

                    try
                    {
                        // listSize stays at 32 while at least 32 ranges remain, and drops to the
                        // remainder only for the last batch.
                        Int32 listSize = MAX_BLOCK_RANGES;

                        while (listBlockRange.Any())
                        {
                            if (listBlockRange.Count < MAX_BLOCK_RANGES)
                            {
                                listSize = listBlockRange.Count;
                            }

                            List<BlockRange> listMaxBlockRange = listBlockRange.Take(listSize).ToList();

                            // Remove listSize BlockRange items
                            listBlockRange.RemoveRange(0, listSize);

                            PelnetiaLogger.LogTrace(string.Format("listSize: {0}, listMaxBlockRange.Count: {1}", listSize, listMaxBlockRange.Count));

                            // Create param object and do sisClone
                            CreateCloneRequest param = new CreateCloneRequest();
                            // Each request carries LUN paths rather than file paths; the block
                            // numbers in its ranges are the sector numbers computed by
                            // CalculateLBAs.
                            param.SourcePath = request.SourceLunPath;
                            param.DestinationPath = request.DestinationLunPath;
                            param.StorageVolume = request.StorageVolume;
                            param.StorageSystem = request.StorageSystem;
                            param.BlockRanges = listMaxBlockRange;

                            // Each batch replaces response, so on success the method returns the
                            // result of the last batch.
                            response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(param);

                            // Any failed batch throws. This ends the batch loop and sends control
                            // to the copy fallback below, even if earlier batches succeeded.
                            if (null == response || null == response.Result || response.Result.SDError != 0)
                            {
                                PelnetiaLogger.LogTrace(String.Format("Error in CreateClone(), Error: {0}", response.Result.Message));
                                throw new Exception(response.Result.Message);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Both branches fall back to copying the whole file. The compressed-volume
                        // message is matched case-insensitively only to log a more specific
                        // reason.
                        if (ex.Message.IndexOf("Clone operation failed to start: Partial 'File restore or LUN clone' operations are not supported on compressed volumes", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            PelnetiaLogger.LogTrace("Sis-clone faild on compressed volume. Using file copy.");
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(String.Format("Sis-clone failed with error {0}. Using file copy.", ex.Message));
                        }

                        // The clone error is cleared before copying, so the method's result
                        // reflects only the outcome of the copy.
                        response.Result.SDError = 0;
                        response.Result.Message = String.Empty;
                        CommonUtilityExtensions.FileCopy(request.SourceFilePath, request.DestinationFilePath, response.Result, 0, 0);
                    }
                }

                // Set ACL of destination file
                try
                {
                    PelnetiaLogger.LogTrace(String.Format("Getting ACL of file: {0}.", request.SourceFilePath));
                    // Runs after both the copy path and the clone path. Only the Access section of
                    // the source security descriptor is read.
                    FileSecurity fileSecurity = System.IO.File.GetAccessControl(request.SourceFilePath, System.Security.AccessControl.AccessControlSections.Access);
                    if (null == fileSecurity)
                    {
                        String errStr = String.Format("Failed to get ACL from {0}.", request.SourceFilePath);
                        PelnetiaLogger.LogError(errStr);
                        throw new Exception(errStr);
                    }

                    PelnetiaLogger.LogTrace(String.Format("Setting ACL on file: {0}.", request.DestinationFilePath));
                    // A fresh FileSecurity is filled first from the binary descriptor and then
                    // from the SDDL of the access section, and that object is applied to the
                    // destination.
                    FileSecurity sourceFileSecurity = new FileSecurity();
                    var securityDescriptor = fileSecurity.GetSecurityDescriptorBinaryForm();
                    if (securityDescriptor != null)
                    {
                        sourceFileSecurity.SetSecurityDescriptorBinaryForm(securityDescriptor);
                    }

                    var sddlForm = fileSecurity.GetSecurityDescriptorSddlForm(System.Security.AccessControl.AccessControlSections.Access);
                    if (!string.IsNullOrEmpty(sddlForm))
                    {
                        sourceFileSecurity.SetSecurityDescriptorSddlForm(sddlForm);
                    }

                    System.IO.File.SetAccessControl(request.DestinationFilePath, sourceFileSecurity);
                }
                catch (Exception ex)
                {
                    // ACL failures are only logged and do not change the response, so the restore
                    // still counts as successful.
                    PelnetiaLogger.LogError(String.Format("Failed to set ACL on {0}. Details: {1}", request.DestinationFilePath, ex.Message));
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled above ends up here and becomes the response result
                // through ToSDMessage. Examples are a failed volume lookup, or a failed
                // cluster-map read or QuickCreate on the clone path before the batch loop.
                PelnetiaLogger.LogTrace(String.Format("Catch exception in SubLunFileClone(), Error: {0}", ex.Message));

                response.Result.SDError = (int)SDErrors.SnapRestoreError;
                // Convert ex to SDmessage object
                response.Result = ex.ToSDMessage();
            }
            finally
            {
                // Handles are closed whether or not the restore succeeded. A close failure is
                // logged and does not affect the returned response.
                try
                {
                    DllImports.CloseHandle(srcfp);
                    DllImports.CloseHandle(destfp);
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogError(String.Format("DllImports.CloseHandle throw exception. Error: {0}", ex.Message));
                }

                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Converts each NTFS extent into a run of disk sectors. Sectors per cluster is
        /// BytesPerCluster divided by BytesPerSector, extent.Length is treated as a cluster count,
        /// and the volume's starting offset on its first disk extent is added. For example, with
        /// 4096-byte clusters and 512-byte sectors (8 per cluster), an extent at LCN 100 of 3
        /// clusters on a volume starting at byte 1048576 gives 24 sectors starting at 800 + 2048 =
        /// 2848. Extent order is kept, which CalculateBlockRanges relies on.
        /// </summary>
        private static List<logicalBlockAddress> CalculateLBAs(NtfsRetrievalPointers ntfsRetrievalPointers, FileVolumeInfo fileVolumeInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                List<logicalBlockAddress> listSourceLBA = new List<logicalBlockAddress>();

                foreach (NtfsVolumeExtent extent in ntfsRetrievalPointers.Extents)
                {
                    logicalBlockAddress logicalBlockAddress = new logicalBlockAddress();

                    // Integer division; the value is recomputed for every extent although it does
                    // not depend on the extent.
                    Int32 nNumSectorsPerCluster = fileVolumeInfo.VolumeInfo.BytesPerCluster / fileVolumeInfo.VolumeInfo.BytesPerSector;

                    logicalBlockAddress.llSectorCount = extent.Length * nNumSectorsPerCluster;
                    // Only DiskExtents[0] is used, so the volume is treated as one contiguous
                    // region beginning at that offset.
                    logicalBlockAddress.llStartingSectorNumber = (extent.Lcn * nNumSectorsPerCluster) + (fileVolumeInfo.DiskExtents[0].StartingOffset / fileVolumeInfo.VolumeInfo.BytesPerSector);

                    listSourceLBA.Add(logicalBlockAddress);
                }

                PelnetiaLogger.LogTrace(String.Format("LBCount {0}", listSourceLBA.Count));

                return listSourceLBA;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Walks source and destination sector runs with two cursors and emits BlockRange entries
        /// that map equal sector counts between matching file offsets. Each step takes the smaller
        /// of the two remaining run lengths, capped at MAX_BLOCK_COUNT, and advances both cursors
        /// by that amount. The loop stops after the step that exhausts either list. Example: source
        /// run (1000, 8 sectors) and destination runs (5000, 4) and (6000, 4) give (1000→5000, 4)
        /// and (1004→6000, 4).
        /// </summary>
        private static List<BlockRange> CalculateBlockRanges(List<logicalBlockAddress> sourceLBA, List<logicalBlockAddress> destLBA)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                List<BlockRange> listBlockRange = new List<BlockRange>();

                Int32 nSourceCounter = 0;
                Int32 nDestCounter = 0;

                // With either list empty nothing can be paired; the empty result makes
                // SubLunFileClone skip its clone calls.
                if (sourceLBA.Count <= 0 || destLBA.Count <= 0)
                {
                    PelnetiaLogger.LogError("Invalid configuration");
                    return listBlockRange;
                }

                // These hold the remaining sector counts of the current source and destination
                // runs, not byte counts.
                UInt64 slba_bytecount = (UInt64)sourceLBA[0].llSectorCount;
                UInt64 dlba_bytecount = (UInt64)destLBA[0].llSectorCount;

                UInt64 slba_start = (UInt64)sourceLBA[0].llStartingSectorNumber;
                UInt64 dlba_start = (UInt64)destLBA[0].llStartingSectorNumber;

                Boolean continueFlag = true;

                while (continueFlag)
                {
                    BlockRange br = new BlockRange();

                    br.source_block_number = slba_start;
                    br.destination_block_number = dlba_start;

                    UInt64 block_count;

                    // When the destination remainder is larger the source remainder is taken,
                    // otherwise the destination remainder; either is then capped, so neither run
                    // is overrun.
                    if (dlba_bytecount > slba_bytecount)
                        block_count = slba_bytecount > MAX_BLOCK_COUNT ? MAX_BLOCK_COUNT : slba_bytecount;
                    else
                        block_count = dlba_bytecount > MAX_BLOCK_COUNT ? MAX_BLOCK_COUNT : dlba_bytecount;

                    br.block_count = block_count;

                    slba_bytecount -= block_count;

                    // A run that is used up moves its cursor to the next entry. Otherwise the
                    // start advances within the same run by the amount just emitted.
                    if (slba_bytecount == 0)
                    {
                        nSourceCounter++;
                        if (nSourceCounter < sourceLBA.Count)
                        {
                            slba_bytecount = (UInt64)sourceLBA[nSourceCounter].llSectorCount;
                            slba_start = (UInt64)sourceLBA[nSourceCounter].llStartingSectorNumber;
                        }
                    }
                    else
                    {
                        slba_start = slba_start + block_count;
                    }

                    dlba_bytecount -= block_count;

                    if (dlba_bytecount == 0)
                    {
                        nDestCounter++;
                        if (nDestCounter < destLBA.Count)
                        {
                            dlba_bytecount = (UInt64)destLBA[nDestCounter].llSectorCount;
                            dlba_start = (UInt64)destLBA[nDestCounter].llStartingSectorNumber;
                        }
                    }
                    else
                    {
                        dlba_start = dlba_start + block_count;
                    }

                    // Checked after both cursors move, so the range built in this step is still
                    // added before the loop ends.
                    if (nDestCounter == destLBA.Count || nSourceCounter == sourceLBA.Count)
                    {
                        continueFlag = false;
                    }

                    listBlockRange.Add(br);
                }

                PelnetiaLogger.LogTrace(String.Format("Block Range Count {0}", listBlockRange.Count));

                return listBlockRange;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>SingleFileRestore API for client side to call to perform single file restore.
        ///          1. Call SnapConnect on SnapShot to create a FlexClone
        ///          2. Loop through the list resources and open source file from the SnapShot
        ///          3. Evaluate the file size and call the right API's (ex: SubandFileClone vs FileCopy)
        ///          4. Create the file that needs to be restored in the destination path
        ///          5. Disconnect the FlexClone back
        /// </summary>
        /// <param name="listResources">list of resources to restore</param>
        public static SDSnapshotRestoreResponse1 SingleFileRestore(List<SANRestoreResource> listResources)
        {
            PelnetiaLogger.LogBeginFunction();

            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = 0;

            // This parent request is passed to the connect and disconnect requests. It is also
            // written back into thread-local storage before each resource, so every iteration
            // starts with the same context.
            SmRequestBase parentReqBase = ThreadLocalStorage.GetSmRequestBase();
            JobWrapper.CreateSDWSubTask(parentReqBase, SmTaskCode.Restore, SmTaskCode.RestoreSingleFileRestore, "Performing single file restore");

            try
            {
                // Both settings are read once and passed unchanged to every SubLunFileClone call.
                int sisCloneMinFileSize = ConfigManager.GetConfigSettingSisCloneMinimumSize();
                bool useCopyRestore = ConfigManager.GetFileCopyRestoreFlag();

                // prepare parameters for SnapConnect
                SDSnapshotConnectRequest1 paramSnapConnect = new SDSnapshotConnectRequest1(parentReqBase);
                paramSnapConnect.SnapshotConnectParams = new SnapshotConnectParams1();
                // The connect ignores the clone license check and generates names automatically;
                // each value is paired with its Specified flag.
                paramSnapConnect.SnapshotConnectParams.IgnoreCloneLicense = true;
                paramSnapConnect.SnapshotConnectParams.IgnoreCloneLicenseSpecified = true;
                paramSnapConnect.SnapshotConnectParams.AutoName = true;
                paramSnapConnect.SnapshotConnectParams.AutoNameSpecified = true;

                PelnetiaLogger.LogTrace(String.Format("listResources.Count = {0}", listResources.Count));
                // Each locator's access point is replaced, on the caller's own objects, by the
                // storage resource of the volume containing it. That access point name later
                // serves as the prefix swapped out of each resource path.
                foreach (SANRestoreResource sanResources in listResources)
                {
                    PelnetiaLogger.LogTrace(string.Format("before sanResources.SnapLocator.AccessPoint: {0}", sanResources.SnapLocator.AccessPoint));
                    sanResources.SnapLocator.AccessPoint = PathUtils.GetStorageResourceFromPath(PathUtils.GetVolumePathName(sanResources.SnapLocator.AccessPoint.ResourceName),false);
                    PelnetiaLogger.LogTrace(string.Format("after sanResources.SnapLocator.AccessPoint: {0}", sanResources.SnapLocator.AccessPoint));
                }
                // One connect request covers all distinct locators, so a snapshot shared by
                // several resources is connected once.
                paramSnapConnect.SnapshotConnectParams.SnapshotToConnect = GetUniqueSnapshotLocators(listResources).ToArray();

                // do snapconnect
                SDSnapshotConnectResponse1 responseSnapConnect = SnapConnectManager.SDSnapshotConnect(paramSnapConnect);
                // Only a missing response or message ends the call here. An SDError is checked
                // after the connected resources are collected, so clones that did connect are
                // still disconnected below.
                if (null == responseSnapConnect ||
                    null == responseSnapConnect.Message )
                {
                    PelnetiaLogger.LogError(SDResources.SNAPCONNECT_FAIL);
                    response.Message.SDError = (int)SDErrors.SnapRestoreError;
                    response.Message.Message = SDResources.SNAPCONNECT_FAIL;

                    return response;
                }

                // flexcloneResources becomes a lazy Select over ConnectedResources, so each Count
                // and ToArray below enumerates it again.
                IEnumerable<SDStorageResource> flexcloneResources = null;
                if (responseSnapConnect.ConnectedResources != null && responseSnapConnect.ConnectedResources.Count() > 0)
                {
                    PelnetiaLogger.LogTrace("OriginalStorageResource.ResourceName => NewStorageResource.ResourceName");
                    foreach (var connRes in responseSnapConnect.ConnectedResources)
                    {
                        if (null != connRes.StorageResourceMapping.NewStorageResource && !String.IsNullOrEmpty(connRes.StorageResourceMapping.NewStorageResource.ResourceName))
                        {
                            PelnetiaLogger.LogTrace(String.Format("{0} => {1}", connRes.StorageResourceMapping.OriginalStorageResource.ResourceName,
                                connRes.StorageResourceMapping.NewStorageResource.ResourceName));
                        }
                        else
                        {
                            PelnetiaLogger.LogError(string.Format("{0} => 'empty NewStorageResource'", connRes.StorageResourceMapping.OriginalStorageResource.ResourceName));
                        }
                    }
                    flexcloneResources = responseSnapConnect.ConnectedResources.Select(resource => resource.StorageResourceMapping.NewStorageResource);
                }

                // With nothing connected there is nothing to disconnect, so returning here skips
                // the disconnect step.
                if (null == flexcloneResources || flexcloneResources.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: No resources mounted from snapshot for restore.");

                    // Error could be because of wrong resource path
                    response.Message.SDError = (int)SDErrors.SnapRestoreError;
                    response.Message.Message = "Error: No resources mounted from snapshot for restore.";

                    return response;
                }

                // Check for error on snapconnect and then bail out.
                if (responseSnapConnect.Message.SDError != 0)
                {
                    PelnetiaLogger.LogError("Error returned from mounting snapshot.");

                    response.Message.SDError = responseSnapConnect.Message.SDError;
                    response.Message.Message = responseSnapConnect.Message.Message;
                }
                else
                {
                    // The resource graph of all connected clones is built once and queried per
                    // resource to find the LUN behind each mounted clone.
                    ResourceGraphInfo responseRGI = ResourceGraphHelper.GetResourceGraphInfo(flexcloneResources, false);

                    var listMessage = new List<SDMessage>();

                    foreach (SANRestoreResource sanResources in listResources)
                    {
                        ThreadLocalStorage.SetSmRequestBase(parentReqBase);

                        // Each resource gets its message in listMessage before any work, so a
                        // skipped or failed resource still contributes an entry to the combined
                        // response.
                        SDMessage smMessage = new SDMessage();
                        smMessage.SDError = 0;
                        smMessage.Message = String.Empty;
                        listMessage.Add(smMessage);

                        try
                        {
                            PelnetiaLogger.LogTrace(String.Format("sanResources.MountPath: {0}", sanResources.MountPath));
                            // Compares the original resource name with the resource's mount path,
                            // ignoring case, after both get a trailing slash from
                            // AddSlashForMountPointPath; only the first match is used below.
                            var connectedResources = responseSnapConnect.ConnectedResources.Where(connRes => String.Equals(PathUtils.AddSlashForMountPointPath(connRes.StorageResourceMapping.OriginalStorageResource.ResourceName),
                                PathUtils.AddSlashForMountPointPath(sanResources.MountPath), StringComparison.OrdinalIgnoreCase)).Select(connRes => connRes.StorageResourceMapping.NewStorageResource);

                            if (connectedResources.Count() <= 0)
                            {
                                smMessage.SDError = (int)SDErrors.SnapRestoreError;
                                smMessage.Message = String.Format("Error: No corresponding connected resource for {0}.", sanResources.MountPath);
                                PelnetiaLogger.LogError(smMessage.Message);
                                continue;
                            }

                            String resourceName = connectedResources.First().ResourceName;
                            if (String.IsNullOrEmpty(resourceName))
                            {
                                PelnetiaLogger.LogError("Error: Cannot find the mounted resource.");
                                smMessage.SDError = (int)SDErrors.SnapRestoreError;
                                smMessage.Message = "Error: Cannot find the mounted resource.";
                                continue;
                            }

                            PelnetiaLogger.LogTrace(String.Format("connectedResources resourceName: {0}", resourceName));
                            var sdStorageObjectGraph = responseRGI.GetStorageObjectGraph(connectedResources.First(), false);

                            // Retrieve the destination LUN path from which the connection was made
                            var sdStorageSystemResource = sdStorageObjectGraph.GetStorageSystemResource() as SDStorageSystemLUN;
                            if (null == sdStorageSystemResource)
                            {
                                PelnetiaLogger.LogError(String.Format("Failed to get storage footprint for {0}.", resourceName));
                                smMessage.SDError = (int)SDErrors.SnapRestoreError;
                                smMessage.Message = String.Format(SDResources.LUN_NO_STIREAGE_FOOTPRINT, resourceName);
                                continue;
                            }

                            // The source LUN path is built inside the snapshot named by the
                            // locator and trimmed by GetFilePathInLunPath. The destination LUN
                            // path keeps what follows the first '/' found at or after index 10,
                            // the length of ".snapshot/". If none is found, IndexOf returns -1 and
                            // the whole string is kept.
                            SnapshotLocator snapLocator = sanResources.SnapLocator;
                            String srcLunPath = String.Empty;
                            // Create the DOT Path for sub lun restore
                            PathUtils.MakeDOTPathInSnapshot(sdStorageSystemResource.LunPath, false, snapLocator.SnapshotName, ref srcLunPath);
                            // Trim the lun path to exclude \\.snapshot\\*** in the beginning
                            srcLunPath = PathUtils.GetFilePathInLunPath(srcLunPath);
                            // Remove Mount point., E:\SomeMountPoint\File
                            String destLunPath = srcLunPath.Substring(srcLunPath.IndexOf("/", ".snapshot/".Length) + 1);

                            PelnetiaLogger.LogTrace(String.Format("srcLunPath: {0}, destLunPath: {1}", srcLunPath, destLunPath));

                            // The source is the requested path with the access point prefix
                            // replaced by the mounted clone's resource name. Both paths lose
                            // trailing backslashes, so the directory test and the later Substring
                            // see the same form.
                            String sourceFilePath = PathUtils.ReplaceFilePath(sanResources.ResourceName, snapLocator.AccessPoint.ResourceName, resourceName).TrimEnd("\\".ToCharArray());
                            String destFilePath = sanResources.ResourceName.TrimEnd("\\".ToCharArray());

                            // For a directory, an existing destination is emptied first. Then
                            // every entry returned by GetDirectoryContent is recreated under the
                            // destination at the same relative path.
                            if (PathUtils.IsDirectory(sourceFilePath))
                            {
                                if (Directory.Exists(destFilePath))
                                {
                                    CommonUtilityExtensions.DirectoryCleanup(destFilePath, response.Message);
                                    PelnetiaLogger.LogTrace(String.Format("{0} is cleaned up.", destFilePath));
                                }

                                var objects = PathUtils.GetDirectoryContent(sourceFilePath);
                                foreach (var obj in objects)
                                {
                                    string relativePath = obj.Substring(sourceFilePath.Length);

                                    if (relativePath.StartsWith("\\"))
                                        relativePath = relativePath.TrimStart(new Char[] { '\\' });

                                    var destPath = Path.Combine(destFilePath, relativePath);

                                    if (PathUtils.IsDirectory(obj))
                                    {
                                        CommonUtilityExtensions.DirectoryCreateWithSourceACL(obj, destPath, response.Message);
                                        PelnetiaLogger.LogTrace(String.Format("Directory {0} is restored from {1}.", destPath, obj));
                                    }
                                    else
                                    {
                                        String sSrcDir = PathUtils.GetDirectoryName(obj);
                                        String sDestDir = PathUtils.GetDirectoryName(destPath);

                                        // Covers file entries whose parent directory has not been
                                        // created yet by an earlier directory entry; the directory
                                        // gets the ACL of its source counterpart.
                                        if (!Directory.Exists(sDestDir))
                                        {
                                            CommonUtilityExtensions.DirectoryCreateWithSourceACL(sSrcDir, sDestDir, response.Message);
                                            PelnetiaLogger.LogTrace(String.Format("Directory {0} is restored from {1}.", sDestDir, sSrcDir));
                                        }

                                        // Every file in the tree shares the same LUN paths,
                                        // storage volume and storage system, taken from the
                                        // resource's storage system LUN.
                                        SubLunFileCloneRequest subLunRequest = new SubLunFileCloneRequest(obj, destPath, srcLunPath, destLunPath, ((SmObject)sanResources.storageSystemLUN.Volume).Name, ((SDNetworkResourceId)sanResources.storageSystemLUN.StorageSystemId).Name);
                                        CreateCloneResponse responseSubLunClone = SubLunFileClone(subLunRequest, sisCloneMinFileSize, useCopyRestore);

                                        // A failed file overwrites smMessage and the loop
                                        // continues with the next entry, so after several failures
                                        // only the last one is reported for this resource.
                                        if (responseSubLunClone.Result.SDError != 0)
                                        {
                                            PelnetiaLogger.LogError(SDResources.FAIL_RESTORE_SUB_LUN);
                                            smMessage.SDError = responseSubLunClone.Result.SDError;
                                            smMessage.Message = responseSubLunClone.Result.Message;
                                        }
                                    }
                                }
                            }
                            //Create the indvidual files and directories at the destination, otherwise CopyFile will fail with ERROR_DIRECTORY
                            else
                            {
                                // For single File
                                String sSrcDir = PathUtils.GetDirectoryName(sourceFilePath);
                                String sDestDir = PathUtils.GetDirectoryName(destFilePath);
                                // For a single file, the destination's parent directory is created
                                // from the source parent, with its ACL, before the restore.
                                CommonUtilityExtensions.DirectoryCreateWithSourceACL(sSrcDir, sDestDir, response.Message);

                                SubLunFileCloneRequest subLunRequest = new SubLunFileCloneRequest(sourceFilePath, destFilePath, srcLunPath, destLunPath, ((SmObject)sanResources.storageSystemLUN.Volume).Name, ((SDNetworkResourceId)sanResources.storageSystemLUN.StorageSystemId).Name);
                                CreateCloneResponse responseSubLunClone = SubLunFileClone(subLunRequest, sisCloneMinFileSize, useCopyRestore);

                                if (responseSubLunClone.Result.SDError != 0)
                                {
                                    PelnetiaLogger.LogError(SDResources.FAIL_RESTORE_SUB_LUN);
                                    smMessage.SDError = responseSubLunClone.Result.SDError;
                                    smMessage.Message = responseSubLunClone.Result.Message;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception for one resource is recorded in that resource's
                            // message, appended to any text already there, and the loop moves on
                            // to the next resource.
                            PelnetiaLogger.LogError(String.Format("Failed to restore the file. Error: {0}", ex.Message));

                            smMessage.SDError = (int)SDErrors.SnapRestoreError;
                            smMessage.Message += ex.Message;
                        }
                    }

                    // The per-resource messages are combined into the final response, which
                    // replaces the response built so far.
                    response = RestoreBackupHelper.GenerateErrorResponse(listMessage);
                }

                // The disconnect is forced and runs whether the connect reported an error or
                // restores failed; its errors are added to the response message.
                if (null != flexcloneResources && flexcloneResources.Count() > 0)
                {
                    // Disconnect the mount.
                    SDSnapshotDisconnectRequest1 paramDisconnect = new SDSnapshotDisconnectRequest1(parentReqBase);
                    paramDisconnect.StorageResources = flexcloneResources.ToArray();
                    paramDisconnect.ForceDisconnect = true;

                    SDSnapshotDisconnectResponse1 responseSnapDisconnect = SnapConnectManager.SDSnapshotDisconnect(paramDisconnect);

                    if (null == responseSnapDisconnect || null == responseSnapDisconnect.Message)
                    {
                        PelnetiaLogger.LogError(SDResources.SNAPDISCONNECT_FAILED);
                        response.Message.SDError = (int)SDErrors.SnapRestoreError;
                        response.Message.Message += SDResources.SNAPSHOTDISCONNECT_SECONDARY_FAILED + Environment.NewLine;
                    }

                    if (responseSnapDisconnect.Message.SDError != 0)
                    {
                        PelnetiaLogger.LogError("Error returned from dismounting snapshot.");
                        response.Message.SDError = responseSnapDisconnect.Message.SDError;
                        response.Message.Message += responseSnapDisconnect.Message.Message + Environment.NewLine;
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("flexcloneResources is empty");
                }
            }
            finally
            {
                // Concludes the sub-task with the response message even when an exception escapes;
                // the exception still propagates to the caller.
                JobWrapper.Conclude(response.Message, SmTaskCode.RestoreSingleFileRestore);
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary> Collects the distinct snapshot locators of the given resources.
        /// </summary>
        /// <param name="listResources">A List of SANRestoreResource objects</param>
        /// <returns>List of distinct SnapshotLocator objects</returns>
        private static List<SnapshotLocator> GetUniqueSnapshotLocators(List<SANRestoreResource> listResources)
        {
            // Keeps first-seen order. Contains uses SnapshotLocator's equality, so duplicates are
            // whatever that type's Equals treats as equal. An exception during the scan is logged,
            // and the locators collected so far are returned.
            List<SnapshotLocator> listSnapshotLocator = new List<SnapshotLocator>();
            try
            {
                foreach (SANRestoreResource res in listResources)
                {
                    PelnetiaLogger.LogTrace(String.Format("res.SnapLocator: {0}", res.SnapLocator));
                    if (!listSnapshotLocator.Contains(res.SnapLocator))
                    {
                        listSnapshotLocator.Add(res.SnapLocator);
                    }
                }
            }
			catch (Exception ex)
            {
                PelnetiaLogger.LogTrace(String.Format("Catch an exception in GetUniqueSnapshotLocators: {0}", ex.Message));
            }

            PelnetiaLogger.LogTrace(String.Format("listSnapshotLocator.Count: {0}", listSnapshotLocator.Count));

            return listSnapshotLocator;
        }

        /// <summary>
        /// RestoreSingleFileFromSnapVaultSecondary: 1. snapmount Snapshots from SnapVault Secondary
        ///                                          2. Copy File from mounted Snapshot to cleaned up Active File System
        ///                                          3. Snapdismount Snapshots
        /// </summary>
        public static SDSnapshotRestoreResponse1 RestoreSingleFileFromSnapVaultSecondary(List<SANRestoreResource> listResources)
        {
            var response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                var requestBase = ThreadLocalStorage.GetSmRequestBase();
                JobWrapper.CreateSDWSubTask(requestBase, SmTaskCode.Restore, SmTaskCode.RestoreFromSecondarySMB, "Restore file from SnapVault Secondary");

                // A thread-safe queue, because the parallel body runs on several threads. The
                // collected exceptions are thrown together only after the dismount.
                var exceptions = new ConcurrentQueue<Exception>();

                PelnetiaLogger.LogTrace(String.Format("listResources.Count = {0}", listResources.Count));
                // Unlike SingleFileRestore, only the access point's ResourceName is rewritten
                // here, to its volume path, on the caller's objects.
                foreach (SANRestoreResource sanResources in listResources)
                {
                    PelnetiaLogger.LogTrace(string.Format("before sanResources.SnapLocator.AccessPoint: {0}", sanResources.SnapLocator.AccessPoint));
                    sanResources.SnapLocator.AccessPoint.ResourceName = PathUtils.GetVolumePathName(sanResources.SnapLocator.AccessPoint.ResourceName);
                    PelnetiaLogger.LogTrace(string.Format("after sanResources.SnapLocator.AccessPoint: {0}", sanResources.SnapLocator.AccessPoint));
                }

                List<SnapshotLocator> listSnapshotLocator = GetUniqueSnapshotLocators(listResources);

                var responseMount = new SDSnapshotRestoreResponse1();
                // A mount error returns at once, and nothing is dismounted on that path.
                SDSnapshotConnectResponse1 responseSnapConnect = RestoreBackupHelper.MountSnapshotFromSecondary(responseMount, listSnapshotLocator, false);
                if (responseSnapConnect.Message.SDError != 0)
                {
                    PelnetiaLogger.LogError(responseSnapConnect.Message.Message);

                    response.Message.SDError = responseSnapConnect.Message.SDError;
                    response.Message.Message += responseSnapConnect.Message.Message + Environment.NewLine;

                    return response;
                }

                // Select never returns null; this lazy projection is enumerated when the dismount
                // helper uses it.
                var flexcloneResources = responseSnapConnect.ConnectedResources.Select(res => res.StorageResourceMapping.NewStorageResource);

                PelnetiaLogger.LogTrace("OriginalStorageResource.ResourceName:");
                foreach (SMCoreContracts.ConnectedResource1 sdConnResou in responseSnapConnect.ConnectedResources)
                {
                    PelnetiaLogger.LogTrace(String.Format("OriginalStorageResource.ResourceName: {0}", sdConnResou.StorageResourceMapping.OriginalStorageResource.ResourceName));
                }

                // Resources are restored concurrently. Shared state is limited to response,
                // guarded by lock, and the exceptions queue.
                Parallel.ForEach(listResources, (sanResource, state) =>
                {
                    // Each worker thread first sets the request context that was read on the
                    // calling thread.
                    ThreadLocalStorage.SetSmRequestBase(requestBase);

                    String destFilePath = sanResource.ResourceName.TrimEnd("\\".ToCharArray());
                    PelnetiaLogger.LogTrace(String.Format("sanResources.MountPath: {0}", sanResource.MountPath));
                    // Compares the original name with the mount path directly, ignoring case,
                    // without the trailing-slash handling used in SingleFileRestore.
                    var connectedResources = responseSnapConnect.ConnectedResources.Where(connRes => connRes.StorageResourceMapping.OriginalStorageResource.ResourceName.Equals(sanResource.MountPath, StringComparison.OrdinalIgnoreCase));

                    // A resource without a connected match marks the whole response as failed, and
                    // the return ends only this iteration.
                    if (connectedResources.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("Error: No corresponding connected resource.");

                        lock (response)
                        {
                            response.Message.SDError = (int)SDErrors.SnapRestoreError;
                            response.Message.Message += "Error: No corresponding connected resource." + Environment.NewLine;
                        }

                        return;
                    }

                    var connectedResource = connectedResources.First();
                    var sourceFilePath = string.Empty;

                    try
                    {
                        SMCoreContracts.SDStorageResource newResource = connectedResource.StorageResourceMapping.NewStorageResource;
                        SMCoreContracts.SDStorageResource originalResource = connectedResource.StorageResourceMapping.OriginalStorageResource;
                        // The source is the destination path with the original mount prefix
                        // swapped for the mounted snapshot's resource name.
                        sourceFilePath = PathUtils.ReplaceFilePath(destFilePath, originalResource.ResourceName, newResource.ResourceName);

                        var smMessage = new SDMessage();
                        smMessage.SDError = 0;
                        smMessage.Message = String.Empty;

                        // The directory test is made on the destination path, so the destination's
                        // current state decides between directory copy and file copy.
                        if (PathUtils.IsDirectory(destFilePath))
                        {
                            CommonUtilityExtensions.DirectoryCopy(sourceFilePath, destFilePath, smMessage, -1, -1);
                        }
                        else
                        {
                            CommonUtilityExtensions.FileCopy(sourceFilePath, destFilePath, smMessage, -1, -1);
                        }

                        if (0 != smMessage.SDError)
                        {
                            // Copy errors are merged under the lock. Concurrent failures append to
                            // one message, and the SDError of whichever merges last remains.
                            lock (response)
                            {
                                response.Message.SDError = smMessage.SDError;
                                response.Message.Message += smMessage.Message + Environment.NewLine;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError(String.Format("Failed to copy files/directories from {0} to {1}. Error: {2}", sourceFilePath, destFilePath, ex.Message));

                        // Exceptions are queued instead of rethrown, so the other resources
                        // continue and the dismount still happens.
                        exceptions.Enqueue(ex);
                    }
                });

                if (null != flexcloneResources)
                {
                    // Disconnect the mount.
                    var responseDismount = new SDSnapshotRestoreResponse1();
                    // Dismount errors are appended to the response after the copy results.
                    RestoreBackupHelper.DismountSnapshotFromSecondary(responseDismount, flexcloneResources);

                    if (null != responseDismount &&
                        null != responseDismount.Message &&
                        responseDismount.Message.SDError != 0)
                    {
                        response.Message.SDError = responseDismount.Message.SDError;
                        response.Message.Message += responseDismount.Message.Message + Environment.NewLine;
                    }
                }

                // Queued exceptions are rethrown together after the dismount; the finally block
                // still concludes the sub-task with the response message.
                if (exceptions.Count() > 0)
                {
                    throw new AggregateException(exceptions);
                }
            }
            finally
            {
                JobWrapper.Conclude(response.Message, SmTaskCode.RestoreFromSecondarySMB);
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        #endregion
    }
}
