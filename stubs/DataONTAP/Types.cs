// Stand-in for the ONTAP PowerShell toolkit (module DataONTAP): the result and query types
// that its *-Nc* commands pass and that SnapDrive reads, with only the members read.
// The commands that fill them act on the in-memory storage systems of StorageSystems.cs.
using System;
using GaldaLor.Ontapi;

namespace GaldaLor.Ontapi
{
    /// <summary>A connection to one storage system (cluster or vserver), as Connect-NcController returns it.</summary>
    public class NcController
    {
        public NcController(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        /// <summary>The vserver the connection is bound to (the storage system's name when it is a vserver).</summary>
        public string Vserver { get; set; }
        public int OntapiMajorVersion { get; set; }
        public int OntapiMinorVersion { get; set; }
        public string Version { get; set; }
        public string Mode { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The outcome of one ONTAP API call.</summary>
    public class ApiResult
    {
        public int Errno { get; set; }
        public string FailureReason { get; set; }
        public string APIStatus { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Volume810
{
    using DataONTAP.C.Types.Volume;

    public class VolumeCloneSplitStatusResult : ApiResult
    {
        public CloneSplitDetailInfo[] CloneSplitDetails { get; set; }
    }

    public class VolumeCloneSplitStopResult : ApiResult
    {
    }
}

namespace GaldaLor.Ontapi.Filer.C.Snapmirror820
{
    public class SnapmirrorGetVolumeStatusResult : ApiResult
    {
        public bool? IsSource { get; set; }
        public bool? IsDestination { get; set; }
        public bool? IsTransferInProgress { get; set; }
        public bool? IsTransferBroken { get; set; }
    }
}

namespace DataONTAP.C.Types
{
    /// <summary>What every toolkit object carries: the controller it came from or is meant for.</summary>
    public abstract class NcObject
    {
        public NcController NcController { get; set; }
    }
}

namespace DataONTAP.C.PowerShell.SDK.Cmdlets
{
    /// <summary>What a command that starts a storage-side job returns.</summary>
    public class JobStartResult : DataONTAP.C.Types.NcObject
    {
        public long? ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public decimal? JobId { get; set; }
        public string ResultOperationId { get; set; }
        public string Status { get; set; }
    }
}

namespace DataONTAP.C.Types.Volume
{
    public class VolumeAttributes : NcObject
    {
        public string Name { get; set; }
        public VolumeIdAttributes VolumeIdAttributes { get; set; }
        public VolumeCloneAttributes VolumeCloneAttributes { get; set; }
        public VolumeStateAttributes VolumeStateAttributes { get; set; }
        public VolumeSpaceAttributes VolumeSpaceAttributes { get; set; }
        public VolumeMirrorAttributes VolumeMirrorAttributes { get; set; }
        public VolumeSecurityAttributes VolumeSecurityAttributes { get; set; }
        public VolumeExportAttributes VolumeExportAttributes { get; set; }
        public VolumeSnapshotAttributes VolumeSnapshotAttributes { get; set; }
        public VolumeInfinitevolAttributes VolumeInfinitevolAttributes { get; set; }
        public VolumeAutosizeAttributes VolumeAutosizeAttributes { get; set; }
        public VolumeSnapshotAutodeleteAttributes VolumeSnapshotAutodeleteAttributes { get; set; }
    }

    public class VolumeIdAttributes : NcObject
    {
        public string Name { get; set; }
        public string JunctionPath { get; set; }
        public string JunctionParentName { get; set; }
        public string OwningVserverName { get; set; }
        public string Uuid { get; set; }
        public string ContainingAggregateName { get; set; }
        public string ContainingAggregateUuid { get; set; }
    }

    public class VolumeCloneAttributes : NcObject
    {
        public VolumeCloneParentAttributes VolumeCloneParentAttributes { get; set; }
        public int? CloneChildCount { get; set; }
    }

    public class VolumeCloneParentAttributes : NcObject
    {
        public string Name { get; set; }
        public string SnapshotName { get; set; }
    }

    public class VolumeStateAttributes : NcObject
    {
        public string State { get; set; }
    }

    public class VolumeSpaceAttributes : NcObject
    {
        public long? SizeTotal { get; set; }
        public long? SizeUsed { get; set; }
        public int? PercentageSnapshotReserve { get; set; }
        public int? PercentageFractionalReserve { get; set; }
        public string SpaceMgmtOptionTryFirst { get; set; }
        public int? SpaceNearlyFullThresholdPercent { get; set; }
        public bool SpaceNearlyFullThresholdPercentSpecified { get; set; }
        public int? SpaceFullThresholdPercent { get; set; }
        public bool SpaceFullThresholdPercentSpecified { get; set; }
        public bool? IsFilesysSizeFixed { get; set; }
    }

    public class VolumeMirrorAttributes : NcObject
    {
        public bool? IsDataProtectionMirror { get; set; }
    }

    public class VolumeSecurityAttributes : NcObject
    {
        /// <summary>The security style (unix, ntfs, mixed, unified); callers set it from their own enum.</summary>
        public object Style { get; set; }
    }

    public class VolumeExportAttributes : NcObject
    {
        public string Policy { get; set; }
    }

    public class VolumeSnapshotAttributes : NcObject
    {
        public bool? SnapshotCloneDependencyEnabled { get; set; }
    }

    public class VolumeInfinitevolAttributes : NcObject
    {
        public bool? EnableSnapdiff { get; set; }
        public bool EnableSnapdiffSpecified { get; set; }
    }

    /// <summary>
    /// This class has no members here, while the toolkit's class carries the volume's autosize
    /// settings (mode, maximum size and the like), so code reading them has nothing to read from
    /// this stub.
    /// </summary>
    public class VolumeAutosizeAttributes : NcObject
    {
    }

    public class VolumeSnapshotAutodeleteAttributes : NcObject
    {
        public bool? IsAutodeleteEnabled { get; set; }
        public string Commitment { get; set; }
        public string DeferDelete { get; set; }
        public string DeleteOrder { get; set; }
        public string Prefix { get; set; }
        public int? TargetFreeSpace { get; set; }
        public string Trigger { get; set; }
        public string DestroyList { get; set; }
    }

    public class VolumeOptionInfo : NcObject
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class VolumeCloneInfo : NcObject
    {
        public string Volume { get; set; }
        public string ParentVolume { get; set; }
        public string ParentSnapshot { get; set; }
    }

    public class CloneSplitEstimateInfo : NcObject
    {
        public long? EstimateBlocks { get; set; }
        public long? EstimateBytes { get; set; }
    }

    public class CloneSplitDetailInfo : NcObject
    {
        public long? BlocksScanned { get; set; }
        public long? BlocksUpdated { get; set; }
        public long? BytesScanned { get; set; }
        public long? BytesUpdated { get; set; }
        public int? InodePercentageComplete { get; set; }
        public long? InodesProcessed { get; set; }
        public long? InodesTotal { get; set; }
    }
}

namespace DataONTAP.C.Types.Qtree
{
    public class QtreeInfo : NcObject
    {
        public string Qtree { get; set; }
        public int? Id { get; set; }
        public string SecurityStyle { get; set; }
        public string Status { get; set; }
        public string Volume { get; set; }
    }
}

namespace DataONTAP.C.Types.Job
{
    public class JobInfo : NcObject
    {
        public string JobStatusCode { get; set; }
        public string JobCompletion { get; set; }
    }

    public class JobHistoryInfo : NcObject
    {
        public string JobEventType { get; set; }
    }
}

namespace DataONTAP.C.Types.Snapshot
{
    public class SnapshotInfo : NcObject
    {
        public string Name { get; set; }
        public string Volume { get; set; }
        public string Vserver { get; set; }
        public long? AccessTime { get; set; }
        public DateTime? AccessTimeDT { get; set; }
        public bool? Busy { get; set; }
        public bool? ContainsLunClones { get; set; }
        public long? CumulativePercentageOfTotalBlocks { get; set; }
        public long? CumulativePercentageOfUsedBlocks { get; set; }
        public long? CumulativeTotalBlocks { get; set; }
        public long? CumulativeTotal { get; set; }
        public string Dependency { get; set; }
        public bool? Is7ModeSnapshot { get; set; }
        public long? PercentageOfTotalBlocks { get; set; }
        public long? PercentageOfUsedBlocks { get; set; }
        public string SnapshotInstanceUuid { get; set; }
        public string SnapshotVersionUuid { get; set; }
        public string SnapmirrorLabel { get; set; }
        public SnapshotOwner[] SnapshotOwnersList { get; set; }
        public long? Total { get; set; }
        public long? TotalBlocks { get; set; }
    }

    public class SnapshotOwner : NcObject
    {
        public string Owner { get; set; }
    }

    public class SnapshotMultiResult : NcObject
    {
        public bool? Status { get; set; }
        public VolumeIsSnapcreated[] VolumeIsSnapcreatedList { get; set; }
        public VolumeError[] VolumeErrors { get; set; }
    }

    public class VolumeIsSnapcreated : NcObject
    {
        public string Name { get; set; }
        public bool? IsSnapcreated { get; set; }
    }

    public class VolumeError : NcObject
    {
        public string Name { get; set; }
        public string Reason { get; set; }
        public int Errno { get; set; }
        public bool ErrnoSpecified { get; set; }
    }
}

namespace DataONTAP.C.Types.Lun
{
    public partial class LunInfo : NcObject
    {
        public string Path { get; set; }
    }
}

namespace DataONTAP.C.Types.File
{
    public class FileInfo : NcObject
    {
        public string Name { get; set; }
        public string FileType { get; set; }
        public decimal? FileSize { get; set; }
        public decimal? BytesUsed { get; set; }
        public uint? AccessedTimestamp { get; set; }
        public DateTime? AccessedTimestampDT { get; set; }
        public uint? ChangedTimestamp { get; set; }
        public DateTime? ChangedTimestampDT { get; set; }
        public uint? CreationTimestamp { get; set; }
        public DateTime? CreationTimestampDT { get; set; }
        public uint? ModifiedTimestamp { get; set; }
        public DateTime? ModifiedTimestampDT { get; set; }
        public string AclType { get; set; }
        public long? GroupId { get; set; }
        public long? OwnerId { get; set; }
        public long? HardLinksCount { get; set; }
        public long? InodeGenNumber { get; set; }
        public long? InodeNumber { get; set; }
        public bool? IsEmpty { get; set; }
        public bool? IsJunction { get; set; }
        public bool? IsVmAligned { get; set; }
        public int? Perm { get; set; }
    }
}

namespace DataONTAP.C.Types.Igroup
{
    public class InitiatorGroupInfo : NcObject
    {
        public string InitiatorGroupName { get; set; }
        public string InitiatorGroupOsType { get; set; }
        public string InitiatorGroupType { get; set; }
        public string InitiatorGroupPortsetName { get; set; }
        public string InitiatorGroupUuid { get; set; }
        public bool? InitiatorGroupAluaEnabled { get; set; }
        public bool? InitiatorGroupThrottleBorrow { get; set; }
        public long? InitiatorGroupThrottleReserve { get; set; }
        public bool? InitiatorGroupUsePartner { get; set; }
        public bool? InitiatorGroupVsaEnabled { get; set; }
        public InitiatorInfo[] Initiators { get; set; }
    }

    public class InitiatorInfo : NcObject
    {
        public string InitiatorName { get; set; }
    }
}

namespace DataONTAP.C.Types.Portset
{
    public class PortsetInfo : NcObject
    {
        public string PortsetName { get; set; }
        public string PortsetType { get; set; }
        public string[] PortsetPortInfo { get; set; }
        public int? PortsetPortTotal { get; set; }
        /// <summary>The names of the igroups bound to the port set.</summary>
        public string[] InitiatorGroupInfo { get; set; }
    }
}

namespace DataONTAP.C.Types.Snapmirror
{
    public class SnapmirrorInfo : NcObject
    {
        public string DestinationLocation { get; set; }
        public string DestinationCluster { get; set; }
        public string DestinationVolume { get; set; }
        public string DestinationVserver { get; set; }
        public string SourceLocation { get; set; }
        public string SourceCluster { get; set; }
        public string SourceVolume { get; set; }
        public string SourceVserver { get; set; }
        public string ExportedSnapshot { get; set; }
        public int? ExportedSnapshotTimestamp { get; set; }
        public DateTime? ExportedSnapshotTimestampDT { get; set; }
        public bool? IsHealthy { get; set; }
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
        /// <summary>Seconds since the newest snapshot was taken.</summary>
        public long? LagTime { get; set; }
        public long? Lag { get { return LagTime; } }
    }

    public class SnapmirrorHistoryInfo : NcObject
    {
        public string Result { get; set; }
        public string AdditionalInfo { get; set; }
        public string OperationId { get; set; }
        public string OperationType { get; set; }
        public string RelationshipGroupType { get; set; }
        public string RelationshipId { get; set; }
        public string DestinationLocation { get; set; }
        public string DestinationVolume { get; set; }
        public string DestinationVserver { get; set; }
        public string SourceLocation { get; set; }
        public string SourceVolume { get; set; }
        public string SourceVserver { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }
}

namespace DataONTAP.C.Types.SnapmirrorPolicy
{
    public class SnapmirrorPolicyInfo : NcObject
    {
        public string PolicyName { get; set; }
        public SnapmirrorPolicyRuleInfo[] SnapmirrorPolicyRules { get; set; }
    }

    public class SnapmirrorPolicyRuleInfo : NcObject
    {
        public string SnapmirrorLabel { get; set; }
        public string Keep { get; set; }
        public long? Warn { get; set; }
        public bool? Preserve { get; set; }
    }
}

namespace DataONTAP.C.Types.Feature
{
    public class ManagedFeatureStatusInfo : NcObject
    {
        public string FeatureName { get; set; }
        public string Status { get; set; }
        public string Notes { get; set; }
    }
}

namespace DataONTAP.C.Types.Vserver
{
    public class VserverInfo : NcObject
    {
        public string VserverName { get; set; }
        public string VserverType { get; set; }
        public string Comment { get; set; }
        public string State { get; set; }
        public string Uuid { get; set; }
        public string[] AggrList { get; set; }
        public VserverAggrInfo[] VserverAggrInfoList { get; set; }
    }

    public class VserverAggrInfo : NcObject
    {
        public string AggrName { get; set; }
        public long? AggrAvailsize { get; set; }
    }
}

namespace DataONTAP.C.Types.Exports
{
    public class ExportPolicyInfo : NcObject
    {
        /// <summary>
        /// All three are typed object here, while in the toolkit the policy id is a number and the
        /// policy name and vserver are strings.
        /// </summary>
        public object PolicyId { get; set; }
        public object PolicyName { get; set; }
        public object Vserver { get; set; }
    }

    public class ExportRuleInfo : NcObject
    {
        public string PolicyName { get; set; }
        public string VserverName { get; set; }
        public int? RuleIndex { get; set; }
        public string ClientMatch { get; set; }
        public string[] Protocol { get; set; }
        public string[] RoRule { get; set; }
        public string[] RwRule { get; set; }
        public string[] SuperUserSecurity { get; set; }
        public string AnonymousUserId { get; set; }
        public string ExportChownMode { get; set; }
        public string ExportNtfsUnixSecurityOps { get; set; }
        public bool? IsAllowDevIsEnabled { get; set; }
        public bool? IsAllowSetUidEnabled { get; set; }
    }
}

namespace DataONTAP.C.Types.Cifs
{
    public class CifsShare : NcObject
    {
        public string ShareName { get; set; }
        public string Path { get; set; }
        public string Volume { get; set; }
        public string Vserver { get; set; }
        public string CifsServer { get; set; }
        public string Comment { get; set; }
        public string[] Acl { get; set; }
        public long? AttributeCacheTtl { get; set; }
        public int? DirUmask { get; set; }
        public int? FileUmask { get; set; }
        public string[] ShareProperties { get; set; }
        public string[] SymlinkProperties { get; set; }
    }

    public class CifsServerInfo : NcObject
    {
        public string CifsServer { get; set; }
        public string Domain { get; set; }
        public string DomainWorkGroup { get; set; }
        public string AuthStyle { get; set; }
        public string DefaultSite { get; set; }
        public string OrganizationalUnit { get; set; }
        public string Vserver { get; set; }
    }

    public class CifsShadowCopyAddFilesResult : NcObject
    {
        public string FilerShadowCopySetId { get; set; }
        public string FilerShadowCopyId { get; set; }
    }
}

namespace DataONTAP.C.Types.Ems
{
    public class EmsMessageInfo : NcObject
    {
        public string EmsSeverity { get; set; }
        public string Event { get; set; }
        public long? EventXmlLen { get; set; }
        public decimal? KernelGen { get; set; }
        public decimal? KernelSeqNum { get; set; }
        public string MessageName { get; set; }
        public string Node { get; set; }
        public long? NumSuppressedSinceLast { get; set; }
        public long? SeqNum { get; set; }
        public string Severity { get; set; }
        public string Source { get; set; }
        public DateTime? TimeDT { get; set; }
    }
}
