/*
 * Implements the SAN backup strategy around a snapshot: no subgrouping, with both preparation and
 * post-processing requested. Before the snapshot, PrepareforBackup sets the LUN attribute
 * "@Anvil@FSConsistent" to "on" for every LUN in the task's resource graph, in parallel. For
 * non-VSS backups it then flushes the buffers of the graph's file systems. After the snapshot,
 * PostProcessforBackup sets the same attribute to "off" on every LUN. Attribute failures are
 * logged per LUN and do not stop the backup. BackupManager calls both methods around each storage
 * system's snapshot, running post-processing even when the snapshot step failed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public class SanBackupStrategy : IBackupStrategy
    {
        public Boolean IsSubGroupingNeeded
        {
            get
            {
                return false;
            }
        }

        public bool PreBackupProcessingNeeded
        {
            get
            {
                return true;
            }
        }

        public bool PostBackupProcessingNeeded
        {
            get
            {
                return true;
            }
        }

        public void PrepareforBackup(BackupTaskInputData backupInput)
        {
            if ((null == backupInput) || (null == backupInput.ResourceGraph))
            {
                return;
            }

            // Preparation is skipped entirely for a non-VSS backup whose parameters turn
            // QuieseAllLunsOnVolume off; if the request or its parameters are missing, preparation
            // proceeds. Post-processing has no such check, so it turns the attribute off on every
            // LUN even when it was never turned on.
            if ((backupInput.VssBackup == false) &&
                ((null != backupInput.Request) && (null != backupInput.Request.SnapshotCreateParams) &&
                (false == backupInput.Request.SnapshotCreateParams.QuieseAllLunsOnVolume)))
            {
                return;
            }

            IEnumerable<SDStorageSystemLUN> sdLuns = backupInput.ResourceGraph.GetSDStorageSystemLUNs();

            // Each LUN is updated independently. A non-zero SDError or an exception only logs an
            // error, so the remaining LUNs and the backup continue.
            Parallel.ForEach(sdLuns, lun =>
            {
                try
                {
                    SetLunAttributeRequest request = new SetLunAttributeRequest();
                    request.StorageSystem = backupInput.StorageSystemId;
                    request.Path = lun.LunPath;
                    request.Name = "@Anvil@FSConsistent";
                    request.Value = "on";
                    SetLunAttributeResponse setLunAttributeResponse = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLUNAttribute(request);
                    if (setLunAttributeResponse != null &&
                        setLunAttributeResponse.Result != null &&
                        setLunAttributeResponse.Result.SDError != 0)
                    {
                        PelnetiaLogger.LogError(SDResources.LUN_MGMT_FAILED_SET_SIGNATURE);
                    }
                }
                catch
                {
                    PelnetiaLogger.LogError(SDResources.LUN_MGMT_FAILED_SET_SIGNATURE);
                }
            });

            // VSS backups stop after the LUN attributes; the buffer flush applies only to non-VSS
            // backups.
            if (backupInput.VssBackup)
            {
                return;
            }

            IEnumerable<SDFilesystem> fileSystems = backupInput.ResourceGraph.GetSDFileSystems();

            FileSystemManager.FlushAllFileSystemBuffers(fileSystems);
        }

        public void PostProcessforBackup(BackupTaskInputData backupInput)
        {
            if ((null == backupInput) || (null == backupInput.ResourceGraph))
            {
                return;
            }

            IEnumerable<SDStorageSystemLUN> sdLuns = backupInput.ResourceGraph.GetSDStorageSystemLUNs();

            // Uses the same per-LUN handling as preparation, restoring the attribute to off with
            // its own error message.
            Parallel.ForEach(sdLuns, lun =>
            {
                try
                {
                    SetLunAttributeRequest request = new SetLunAttributeRequest();
                    request.StorageSystem = backupInput.StorageSystemId;
                    request.Path = lun.LunPath;
                    request.Name = "@Anvil@FSConsistent";
                    request.Value = "off";
                    SetLunAttributeResponse setLunAttributeResponse = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLUNAttribute(request);
                    if (setLunAttributeResponse != null &&
                        setLunAttributeResponse.Result != null &&
                        setLunAttributeResponse.Result.SDError != 0)
                    {
                        PelnetiaLogger.LogError(SDResources.FAILED_SET_ORIG_LUN_SIGNATURE_BCKP);
                    }
                }
                catch
                {
                    PelnetiaLogger.LogError(SDResources.FAILED_SET_ORIG_LUN_SIGNATURE_BCKP);
                }
            });

            return;
        }
    }
}
