/*
 * Collects the inputs for one snapshot discovery against a single storage system: volume names,
 * snapshot names, snapshot version UUIDs, and two maps from storage resource to volume name, plus
 * the originating request. The two-argument constructor allocates every collection empty, and the
 * other two constructors chain to it before adding snapshot data, so the Add methods always find
 * the lists already created. The Add methods ignore null or empty input instead of throwing.
 * Single-item snapshot and version adds skip values already present, while the list-based adds
 * append their input as given.
 */
using SMCoreContracts;
using System;
using System.Linq;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core.Storage;
using System.Runtime.CompilerServices;
using System.Management;
using System.Management.Automation;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Resources;
using VirtualizationAPI;

namespace SnapDrive.Pelnetia.Core
{
    public class DiscoverSnapshotsTaskInput
    {
        public string StorageSystem { get; private set; }
        public List<string> VolumeNames { get; private set; }
        public List<string> SnapshotNames { get; private set; }
        public List<string> SnapshotVersionUuids { get; private set; } 
        public  Dictionary<SDStorageResource, string> AccessPointMap { get; private set; }
        public Dictionary<SDStorageResource, string> SecondaryAccessPointMap { get; private set; }
        public SMCoreContracts.SmRequestBase RequestBase { get; private set; }

        /// <summary>
        /// Base constructor. It allocates every collection here, so any other constructor must
        /// chain to it before calling an Add method.
        /// </summary>
        public DiscoverSnapshotsTaskInput( string storageSystem, SMCoreContracts.SmRequestBase smRequestBase )
        {
            this.StorageSystem = storageSystem;
            this.VolumeNames = new List<string>();
            this.SnapshotNames = new List<string>();
            this.SnapshotVersionUuids = new List<string>();
            this.AccessPointMap = new Dictionary<SDStorageResource, string>();
            this.SecondaryAccessPointMap = new Dictionary<SDStorageResource, string>();
            this.RequestBase = smRequestBase;
        }

        public DiscoverSnapshotsTaskInput( string storageSystem, string snapshot, string snapshotVersionUuid, SMCoreContracts.SmRequestBase smRequestBase )
            : this( storageSystem, smRequestBase )
        {
            // A null or empty snapshot name or UUID leaves the matching list empty rather than
            // failing construction.
            this.AddSnapShotName( snapshot );
            this.AddSnapshotVersion( snapshotVersionUuid );
        }

        public DiscoverSnapshotsTaskInput( string storageSystem, List<string> snapshots, List<string> snapshotVersionUuids, SMCoreContracts.SmRequestBase smRequestBase )
            : this( storageSystem, smRequestBase )
        {
            // The lists are appended as given, so duplicates within the caller's lists are kept
            // here.
            this.AddSnapShotNames( snapshots );
            this.AddSnapshotVersions( snapshotVersionUuids );
        }

        public void AddVolume( string volumeName )
        {
            if ( String.IsNullOrEmpty( volumeName ) )
            {
                return;
            }

            this.VolumeNames.Add( volumeName );
        }

        public void AddVolumes( List<string> volumeNames )
        {
            if ( volumeNames == null || volumeNames.Count() <= 0 )
            {
                return;
            }

            // Only a null or empty list is ignored; its elements are appended unchecked, so null,
            // empty or repeated names inside it are kept.
            this.VolumeNames.AddRange( volumeNames );
        }

        public void AddAccessPoint( SDStorageResource accesspoint, string volumeName )
        {
            if ( accesspoint == null || String.IsNullOrEmpty( volumeName ) )
            {
                return;
            }

            // The indexer is used rather than Add, so a second call for the same resource replaces
            // its volume name instead of throwing.
            this.AccessPointMap[accesspoint] = volumeName;
        }

        public void AddSecondaryAccessPoint( SDStorageResource accesspoint, string volumeName )
        {
            if ( accesspoint == null || String.IsNullOrEmpty( volumeName ) )
            {
                return;
            }

            this.SecondaryAccessPointMap[accesspoint] = volumeName;
        }

        public void SetSecondaryAccessPoint( Dictionary<SDStorageResource, string> map )
        {
            if ( map == null )
            {
                return;
            }

            // The caller's dictionary object itself becomes the map, so later changes made through
            // either reference are seen by both; a null map keeps the current one.
            this.SecondaryAccessPointMap = map;
        }

        public void AddSnapShotName( string snapshot )
        {
            if ( String.IsNullOrEmpty( snapshot ) )
            {
                return;
            }

            // Contains uses ordinal, case-sensitive string equality, so adding "snap1" and then
            // "SNAP1" keeps both.
            if( !this.SnapshotNames.Contains( snapshot ) )
            {
                this.SnapshotNames.Add( snapshot );
            }
        }

        public void AddSnapShotNames( List<string> snapshots )
        {
            if ( snapshots == null || snapshots.Count <= 0 )
            {
                return;
            }

            // Unlike AddSnapShotName, this appends without the empty-string or duplicate checks.
            this.SnapshotNames.AddRange( snapshots );
        }

        public void AddSnapshotVersion( string snapshotVersionUuid )
        {
            if ( String.IsNullOrEmpty( snapshotVersionUuid ) )
            {
                return;
            }
            if( !this.SnapshotVersionUuids.Contains( snapshotVersionUuid ) )
            {
                this.SnapshotVersionUuids.Add( snapshotVersionUuid );
            }
        }

        public void AddSnapshotVersions( List<string> snapshotVersionUuids )
        {
            if ( snapshotVersionUuids == null || snapshotVersionUuids.Count <= 0 )
            {
                return;
            }

            // Appended without the per-item empty or duplicate checks of AddSnapshotVersion.
            this.SnapshotVersionUuids.AddRange( snapshotVersionUuids );
        }
    }
}
