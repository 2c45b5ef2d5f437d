/*
 * A plain property bag describing one SnapMirror relationship. Source and destination are given
 * both as single strings and as cluster, vserver and volume parts, alongside state, policy,
 * schedule, progress and transfer figures. Every value-type property is nullable, so a field that
 * is never filled stays null instead of zero.
 */
using System;

namespace SMCoreContracts
{
    public class SnapMirrorInfo
    {
        public string Source { get; set; }

        public string SourceCluster { get; set; }

        public string SourceVserver { get; set; }

        public string SourceVolume { get; set; }

        public string Destination { get; set; }

        public string DestinationCluster { get; set; }

        public string DestinationVserver { get; set; }

        public string DestinationVolume { get; set; }      

        public string ExportedSnapshot { get; set; }

        /// <summary>
        /// No code here links this integer timestamp to its DateTime counterpart below; each is set
        /// on its own, so they may disagree or be null separately.
        /// </summary>
        public int? ExportedSnapshotTimestamp { get; set; }

        public DateTime? ExportedSnapshotTimestampDT { get; set; }

        public Boolean? IsHealthy { get; set; }

        public long? MaxTransferRate { get; set; }

        public string MirrorState { get; set; }

        public string NewestSnapshot { get; set; }

        public int? NewestSnapshotTimestamp { get; set; }

        public DateTime? NewestSnapshotTimestampDT { get; set; }

        public string Policy { get; set; }

        public decimal? RelationshipProgress { get; set; }

        public string RelationshipStatus { get; set; }

        public string RelationshipType { get; set; }

        public string Schedule { get; set; }

        public decimal? SnapshotCheckpoint { get; set; }

        public decimal? SnapshotProgress { get; set; }

        public string TransferSnapshot { get; set; }

        public long? Tries { get; set; }

        public string Vserver { get; set; }
        public long? Lag { get; set; }
    }
}
