/*
 * Extends a snapshot locator with optional snapshot details: access time, busy and consistency
 * flags, block and size counts, dependency, owners and a snapmirror label. All of them are exposed
 * for data-contract serialization in a fixed member order. The nullable properties let a snapshot
 * record which details are unknown, since anything not supplied stays null. Two constructors copy
 * from an existing object: one takes only the locator fields, and the other also carries over the
 * extra details of another SDSnapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Security;

namespace SMCoreContracts
{
    /// <summary>
    /// Encapsulates Snapshot base entity to enrich snapshot properties
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDSnapshot : SnapshotLocator
    {
        /// <summary>
        /// Order values fix the element sequence written by the data-contract serializer; members
        /// added later, like SnapmirrorLabel, take the next number.
        /// </summary>
        [DataMember(Order = 0)]
        public long? AccessTime { get; set; }
        [DataMember(Order = 1)]
        public DateTime? AccessTimeDT { get; set; }
        [DataMember(Order = 2)]
        public bool? Busy { get; set; }
        [DataMember(Order = 3)]
        public bool? ContainsLunClones { get; set; }
        [DataMember(Order = 4)]
        public long? CumulativePercentageOfTotalBlocks { get; set; }
        [DataMember(Order = 5)]
        public long? CumulativePercentageOfUsedBlocks { get; set; }
        [DataMember(Order = 6)]
        public long? CumulativeTotalBlocks { get; set; }
        [DataMember(Order = 7)]
        public long? CumulativeTotalkb { get; set; }
        [DataMember(Order = 8)]
        public string Dependency { get; set; }
        [DataMember(Order = 9)]
        public bool? Is7ModeSnapshot { get; set; }
        [DataMember(Order = 10)]
        public long? PercentageOfTotalBlocks { get; set; }
        [DataMember(Order = 11)]
        public long? PercentageOfUsedBlocks { get; set; }
        [DataMember(Order = 12)]
        public string SnapshotInstanceUuid { get; set; }
        /// <summary>
        /// A plain list reference; the copy constructor shares it rather than duplicating it.
        /// </summary>
        [DataMember(Order = 13)]
        public List<string> SnapshotOwnersList { get; set; }
        [DataMember(Order = 14)]
        public long? TotalBlocks { get; set; }
        [DataMember(Order = 15)]
        public long? TotalKb { get; set; }
        [DataMember(Order = 16)]
        public bool? Consistent { get; set; }
        [DataMember(Order = 17)]
        public string SnapmirrorLabel { get; set; }

        /// <summary>
        /// Leaves every added property null and SnapshotOwnersList unset, so callers must treat all
        /// details as optional.
        /// </summary>
        public SDSnapshot()
        {
        }

        /// <summary>
        /// Parameterize constructor
        /// </summary>
        /// <param name="snapshot">Snapshot locator to copy from</param>
        public SDSnapshot(SnapshotLocator snapshot)
        {
            // A null source gives an object with no fields filled instead of an exception.
            if (snapshot == null)
                return;

            // Only the five locator members are taken. The extra detail properties stay null
            // because a plain SnapshotLocator has none of them.
            this.AccessPoint = snapshot.AccessPoint;
            this.SnapshotName = snapshot.SnapshotName;
            this.StorageSystemName = snapshot.StorageSystemName;
            this.StorageVolumeName = snapshot.StorageVolumeName;
            this.VersionUuid = snapshot.VersionUuid;
        }

       
        /// <summary>
        /// Copies another SDSnapshot, taking both the locator members and the extra details.
        /// </summary>
        public SDSnapshot(SDSnapshot sdSnapshot)
        {
            // As in the locator constructor, a null source leaves every member at its default.
            if (sdSnapshot == null)
                return;

            this.AccessPoint = sdSnapshot.AccessPoint;
            this.SnapshotName = sdSnapshot.SnapshotName;
            this.StorageSystemName = sdSnapshot.StorageSystemName;
            this.StorageVolumeName = sdSnapshot.StorageVolumeName;
            this.VersionUuid = sdSnapshot.VersionUuid;

            // Nullable values are copied only when present. A new object already holds null in
            // these properties, so a missing source value ends as null here too; for example,
            // TotalKb null in the source stays null in the copy.
            if (sdSnapshot.AccessTime != null && sdSnapshot.AccessTime.HasValue)
            {
                this.AccessTime = sdSnapshot.AccessTime;
            }

            if (sdSnapshot.AccessTimeDT != null && sdSnapshot.AccessTimeDT.HasValue)
            {
                this.AccessTimeDT = sdSnapshot.AccessTimeDT;
            }
            if (sdSnapshot.Busy != null && sdSnapshot.Busy.HasValue)
            {
                this.Busy = sdSnapshot.Busy;
            }
            if (sdSnapshot.ContainsLunClones != null && sdSnapshot.ContainsLunClones.HasValue)
            {
                this.ContainsLunClones = sdSnapshot.ContainsLunClones;
            }
            if (sdSnapshot.CumulativePercentageOfTotalBlocks != null && sdSnapshot.CumulativePercentageOfTotalBlocks.HasValue)
            {
                this.CumulativePercentageOfTotalBlocks = sdSnapshot.CumulativePercentageOfTotalBlocks;
            }
            if (sdSnapshot.CumulativePercentageOfUsedBlocks != null && sdSnapshot.CumulativePercentageOfUsedBlocks.HasValue)
            {
                this.CumulativePercentageOfUsedBlocks = sdSnapshot.CumulativePercentageOfUsedBlocks;
            }
            if (sdSnapshot.CumulativeTotalBlocks != null && sdSnapshot.CumulativeTotalBlocks.HasValue)
            {
                this.CumulativeTotalBlocks = sdSnapshot.CumulativeTotalBlocks;
            }
            if (sdSnapshot.CumulativeTotalkb != null && sdSnapshot.CumulativeTotalkb.HasValue)
            {
                this.CumulativeTotalkb = sdSnapshot.CumulativeTotalkb;
            }
            if (sdSnapshot.CumulativeTotalkb != null && sdSnapshot.CumulativeTotalkb.HasValue)
            {
                this.CumulativeTotalkb = sdSnapshot.CumulativeTotalkb;
            }
            // Strings are assigned directly, so a null source string yields a null string here.
            this.Dependency = sdSnapshot.Dependency;
            if (sdSnapshot.Is7ModeSnapshot != null && sdSnapshot.Is7ModeSnapshot.HasValue)
            {
                this.Is7ModeSnapshot = sdSnapshot.Is7ModeSnapshot;
            }
            if (sdSnapshot.PercentageOfTotalBlocks != null && sdSnapshot.PercentageOfTotalBlocks.HasValue)
            {
                this.PercentageOfTotalBlocks = sdSnapshot.PercentageOfTotalBlocks;
            }
            if (sdSnapshot.PercentageOfUsedBlocks != null && sdSnapshot.PercentageOfUsedBlocks.HasValue)
            {
                this.PercentageOfUsedBlocks = sdSnapshot.PercentageOfUsedBlocks;
            }
            this.SnapshotInstanceUuid = sdSnapshot.SnapshotInstanceUuid;
            // The owners list is shared by reference: adding an owner through either snapshot
            // changes the list seen by both.
            this.SnapshotOwnersList = sdSnapshot.SnapshotOwnersList;
            if (sdSnapshot.TotalBlocks != null && sdSnapshot.TotalBlocks.HasValue)
            {
                this.TotalBlocks = sdSnapshot.TotalBlocks;
            }
            if (sdSnapshot.TotalKb != null && sdSnapshot.TotalKb.HasValue)
            {
                this.TotalKb = sdSnapshot.TotalKb;
            }
            // SnapmirrorLabel is assigned directly like the other strings.
            this.SnapmirrorLabel = sdSnapshot.SnapmirrorLabel;
            // Consistent is copied last, after the snapmirror label, with the same presence check
            // as the other flags.
            if (sdSnapshot.Consistent != null && sdSnapshot.Consistent.HasValue)
            {
                this.Consistent = sdSnapshot.Consistent;
            }
        }
    }
}
