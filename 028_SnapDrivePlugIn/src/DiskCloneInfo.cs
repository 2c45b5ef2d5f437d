/*
 * Holds a source snapshot record and a clone snapshot record. For each record it exposes the
 * virtual disk, host filesystem and storage-system LUN found in that record's locator footprint,
 * and a getter returns null when any link in that chain is missing. Only the clone's host
 * filesystem can be assigned, and that setter builds any missing links first. FileCopyInfo pairs a
 * source path with a destination path, and these pairs are gathered in CopyInfo.
 */
using System.Collections.Generic;
using System.Linq;

namespace SnapDrivePlugIn
{
    using SMCoreContracts;
    using SMCoreContracts.Virtualization;

    public class DiskCloneInfo
    {
        #region Public Properties
        public SmSnapshotInfo SnapInfo { get; set;}

        /// <summary>
        /// The `as` cast also yields null when the footprint's virtual resource is not an
        /// SdVirtualDisk, so a null here can mean either a broken chain or a different resource
        /// type.
        /// </summary>
        public SdVirtualDisk SourceVirtualDisk 
        { 
            get
            {
                if(SnapInfo != null && SnapInfo.SnapshotLocator != null && SnapInfo.SnapshotLocator.StorageFootprint != null)
                {
                    return SnapInfo.SnapshotLocator.StorageFootprint.VirtualResource as SdVirtualDisk;
                }

                return null;
            }
        } 

        /// <summary>
        /// Unlike the disk and LUN getters, this returns HostResource without a cast, so any
        /// resource type passes through.
        /// </summary>
        public SDStorageResource SourceFileSystem 
        { 
            get
            {
                if(SnapInfo != null && SnapInfo.SnapshotLocator != null && SnapInfo.SnapshotLocator.StorageFootprint != null)
                {
                    return SnapInfo.SnapshotLocator.StorageFootprint.HostResource;
                }

                return null;
            }
        } 

        public SDStorageSystemLUN SourceLUN 
        { 
            get
            {
                if(SnapInfo != null && SnapInfo.SnapshotLocator != null && SnapInfo.SnapshotLocator.StorageFootprint != null)
                {
                    return SnapInfo.SnapshotLocator.StorageFootprint.StorageSystemResource as SDStorageSystemLUN;
                }

                return null;
            }
        } 

        public SmSnapshotInfo CloneSnapInfo { get; set;}
    
        public SdVirtualDisk CloneVirtualDisk 
        { 
            get
            {
                if(CloneSnapInfo != null && CloneSnapInfo.SnapshotLocator != null && CloneSnapInfo.SnapshotLocator.StorageFootprint != null)
                {
                    return CloneSnapInfo.SnapshotLocator.StorageFootprint.VirtualResource as SdVirtualDisk;
                }

                return null;
            }
        } 

        public SDStorageResource CloneFileSystem 
        { 
            get
            {
                if(CloneSnapInfo != null && CloneSnapInfo.SnapshotLocator != null && CloneSnapInfo.SnapshotLocator.StorageFootprint != null)
                {
                    return CloneSnapInfo.SnapshotLocator.StorageFootprint.HostResource;
                }

                return null;
            }
            // Creates the snapshot info, locator and footprint on demand, so an assignment on a
            // fresh instance does not throw and later CloneFileSystem reads return the assigned
            // value.
            set
            {
                if(CloneSnapInfo == null)
                {
                    CloneSnapInfo = new SmSnapshotInfo();
                }

                if(CloneSnapInfo.SnapshotLocator == null)
                {
                    CloneSnapInfo.SnapshotLocator = new SmSnapshotLocator();
                }

                if(CloneSnapInfo.SnapshotLocator.StorageFootprint == null)
                {
                    CloneSnapInfo.SnapshotLocator.StorageFootprint = new SDStorageFootprint();
                }

                // Only HostResource is written; the footprint's other members are left as they
                // are.
                CloneSnapInfo.SnapshotLocator.StorageFootprint.HostResource = value;
            }
        } 

        public SDStorageSystemLUN CloneLUN 
        { 
            get
            {
                if(CloneSnapInfo != null && CloneSnapInfo.SnapshotLocator != null && CloneSnapInfo.SnapshotLocator.StorageFootprint != null)
                {
                    return CloneSnapInfo.SnapshotLocator.StorageFootprint.StorageSystemResource as SDStorageSystemLUN;
                }

                return null;
            }
        } 

        /// <summary>
        /// Prefers the clone virtual disk's DiskId and falls back to the clone LUN's serial number.
        /// For example, a clone disk whose DiskId is empty falls through to the LUN serial. When
        /// neither yields a value the result is an empty string, never null.
        /// </summary>
        public string CloneDiskId
        {
            get
            {   
                if(CloneVirtualDisk != null && !string.IsNullOrEmpty(CloneVirtualDisk.DiskId))
                {
                    return CloneVirtualDisk.DiskId;
                }

                if(CloneLUN != null && !string.IsNullOrEmpty(CloneLUN.SerialNumber))
                {
                    return CloneLUN.SerialNumber;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// True only when the clone snapshot lists at least one app file; a missing clone snapshot
        /// or a null AppFiles gives false.
        /// </summary>
        public bool AlternateHostPathRestoreContext
        {
            get
            {
                if(CloneSnapInfo != null && CloneSnapInfo.AppFiles != null && CloneSnapInfo.AppFiles.Count() > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public List<FileCopyInfo> CopyInfo { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Both constructors start CopyInfo as an empty list so callers can add entries without a
        /// null check; the public setter can still replace it.
        /// </summary>
        public DiskCloneInfo()
        {
            CopyInfo = new List<FileCopyInfo>();
        }

        /// <summary>
        /// Either snapshot may be null; every getter above tolerates that and returns null, false
        /// or an empty id.
        /// </summary>
        public DiskCloneInfo(SmSnapshotInfo snapInfo, SmSnapshotInfo cloneSnapInfo) 
        {
            CopyInfo = new List<FileCopyInfo>();

            SnapInfo = snapInfo;
            CloneSnapInfo = cloneSnapInfo;
        }

        #endregion
    }

    public class FileCopyInfo 
    {
        #region Public Properties

        public string SourceFile { get; set;}

        public string DestinationFile { get; set;}

        #endregion

        #region Public Methods

        public FileCopyInfo()
        {

        }

        #endregion
    }
}
