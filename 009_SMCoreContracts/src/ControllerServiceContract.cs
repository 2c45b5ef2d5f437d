/*
 * Defines the request and response message types for the controller service. They cover connection
 * settings for a server named by VsphereOrEsxName, datastore listing, virtual disk map and unmap,
 * and hypervisor rescan. They also cover volume dismount, state, clone and split, vserver
 * information, and export policies and rules. Most parameterless response constructors create an
 * SDMessage Result up front, so a handler can fill the payload and return without building a
 * message first. Many storage requests derive from SmRequestBase and offer a constructor that
 * copies an existing SmRequestBase before the operation's own fields are set. The volume split
 * types share protected request and response bases with estimate, start, status and stop variants.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.IO;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class SetVsphereConfigSettingRequest
    {
        /// <summary>
        /// Leaves all three strings null so that a deserializer or an object initializer can fill
        /// them.
        /// </summary>
        public SetVsphereConfigSettingRequest()
        {
        }

        public SetVsphereConfigSettingRequest(string vcName, string userName, string password)
        {
            VsphereOrEsxName = vcName;
            UserName = userName;
            Password = password;
        }

        [DataMember]
        public string VsphereOrEsxName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

    [DataContract]
    public class SetVsphereConfigSettingResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Creates Result with SDError set to 0, so a handler can return the response without
        /// building a message. The other constructor stores the caller's message as given, null
        /// included.
        /// </summary>
        public SetVsphereConfigSettingResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        public SetVsphereConfigSettingResponse(SDMessage result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// Has no data members, so it serializes as an empty element and carries no input for the
    /// operation.
    /// </summary>
    [DataContract]
    public class RemoveVsphereConfigSettingRequest
    {
        public RemoveVsphereConfigSettingRequest()
        {
        }
    }

    [DataContract]
    public class RemoveVsphereConfigSettingResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }

        public RemoveVsphereConfigSettingResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        public RemoveVsphereConfigSettingResponse(SDMessage result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// Also has no members, so no field selects which settings are read.
    /// </summary>
    [DataContract]
    public class GetVsphereConfigSettingRequest
    {
        public GetVsphereConfigSettingRequest()
        {
        }
    }

    [DataContract]
    public class GetVsphereConfigSettingResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Stays null until a handler sets it, because neither constructor touches it; only Result
        /// is created up front.
        /// </summary>
        [DataMember]
        public VsphereOrEsxInfo VsphereOrEsxInfo { get; set; }

        public GetVsphereConfigSettingResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        public GetVsphereConfigSettingResponse(SDMessage result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// Holds the name and user of the stored settings but has no Password member, so a Get response
    /// built from it carries no password back.
    /// </summary>
    [DataContract]
    public class VsphereOrEsxInfo
    {
        public VsphereOrEsxInfo()
        {
        }

        public VsphereOrEsxInfo(string vCenter, string userName)
        {
            VsphereOrEsxName = vCenter;
            UserName = userName;
        }

        [DataMember]
        public string VsphereOrEsxName { get; set; }

        [DataMember]
        public string UserName { get; set; }
    }

    [DataContract]
    public class GetDatastoreRequest
    {
        /// <summary>
        /// False by default in both the parameterless constructor and the bool default, so only an
        /// explicit true sets the shared-only flag.
        /// </summary>
        [DataMember]
        public bool SharedDatastoreOnly { get; set; }

        public GetDatastoreRequest()
        {
        }

        public GetDatastoreRequest(bool shared)
        {
            this.SharedDatastoreOnly = shared;
        }
    }

    [DataContract]
    public class GetDatastoreResponse
    {
        public GetDatastoreResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        /// <summary>
        /// Sets only Datastores and leaves Result null, unlike the parameterless constructor. A
        /// caller reading Result after using this overload must allow for null.
        /// </summary>
        public GetDatastoreResponse(List<Datastore> datastoreList)
        {
            this.Datastores = datastoreList;
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<Datastore> Datastores { get; set; }
    }

    /// <summary>
    /// KnownType lets the data contract serializer accept a Lun instance in the lun member, which
    /// is declared as LunBaseType. Without it, a Lun value would be rejected as an unexpected type
    /// when serializing or deserializing.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(Lun))]
    [DataContract]
    public class MapVirtualDiskRequest
    {
        /// <summary>
        /// The data contract uses property names as element names, so the lower-case names param
        /// and lun appear exactly as written in the serialized message.
        /// </summary>
        [DataMember]
        public StorageCreateParams param { get; set; }

        [DataMember]
        public LunBaseType lun { get; set; }
        public MapVirtualDiskRequest()
        {
        }
    }

    [Serializable()]
    [DataContract]
    public class MapVirtualDiskResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }
        public MapVirtualDiskResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }
    }

    [Serializable()]
    [DataContract]
    public class UnmapVirtualDiskRequest
    {
        /// <summary>
        /// No member is validated in this class, so a request with a null file system, LUN path or
        /// storage system is accepted as built.
        /// </summary>
        [DataMember]
        public SDFilesystem fileSystem { get; set; }

        [DataMember]
        public string lunPath { get; set; }

        [DataMember]
        public string storageSystem { get; set; }
        public UnmapVirtualDiskRequest()
        {
        }
    }

    [Serializable()]
    [DataContract]
    public class UnmapVirtualDiskResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }
        public UnmapVirtualDiskResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }
    }

    /// <summary>
    /// Empty like the settings Get and Remove requests; it has no fields to fill.
    /// </summary>
    [Serializable()]
    [DataContract]
    public class RescanHypervisorRequest
    {
        public RescanHypervisorRequest()
        {
        }
    }

    [Serializable()]
    [DataContract]
    public class RescanHypervisorResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }
        public RescanHypervisorResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }
    }
    public class UpdateExportPolicyRequest : SmRequestBase
    {
        [DataMember]
        public string Volume { get; set; }

        [DataMember]
        public string StorageSystem { get; set; }

        public string ExportPolicy { get; set; }

        public UpdateExportPolicyRequest() { }

        /// <summary>
        /// Copies the shared request fields through the SmRequestBase constructor; Volume,
        /// StorageSystem and ExportPolicy still have to be set afterwards.
        /// </summary>
        public UpdateExportPolicyRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }
    }

    [Serializable()]
    [DataContract]
    public class UpdateExportPolicyResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Only creates the SDMessage and leaves SDError at whatever the SDMessage constructor
        /// gives, unlike the settings responses, which set it to 0.
        /// </summary>
        public UpdateExportPolicyResponse()
            : base()
        {
            this.Result = new SDMessage();
        }
    }

    public class DismountVolumeResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }
        [DataMember]
        public SDStorageVolume Volume { get; set; }

        /// <summary>
        /// The four constructors cover each combination of having a result and a volume. The ones
        /// without a result argument create an empty SDMessage so Result is not null; those taking
        /// one store it as given.
        /// </summary>
        public DismountVolumeResponse()
        {
            Result = new SDMessage();
        }

        public DismountVolumeResponse(SDMessage result)
        {
            Result = result;
        }

        public DismountVolumeResponse(SDStorageVolume volume)
        {
            Result = new SDMessage();
            Volume = volume;
        }

        public DismountVolumeResponse(SDMessage result, SDStorageVolume volume)
        {
            Result = result;
            Volume = volume;
        }
    }

    public class DismountVolumeRequest : SmRequestBase
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StorageSystem { get; set; }

        public string VServerContext { get; set; }

        public bool Force { get; set; }

        public DismountVolumeRequest()
        { }

        public DismountVolumeRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }

        /// <summary>
        /// These overloads call the parameterless base constructor rather than the SmRequestBase
        /// copy. Force stays false and VServerContext null unless the chosen overload sets them,
        /// and no overload sets both, so that case needs an object initializer.
        /// </summary>
        public DismountVolumeRequest(String volume, String storageSystem)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
        }

        public DismountVolumeRequest(String volume, String storageSystem, bool force)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
            this.Force = force;
        }

        public DismountVolumeRequest(String volume, String storageSystem, String vServer)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
            this.VServerContext = vServer;
        }
    }

    /// <summary>
    /// The nullable numbers let an absent estimate stay null instead of reading as 0.
    /// AggregateAvailableSpace is unsigned, while the block and byte estimates are signed.
    /// </summary>
    public class VolSplitEstimateInfo
    {
        public String Volume { get; set; }
        public Nullable<long> EstimateBlocks { get; set; }
        public Nullable<long> EstimateBytes { get; set; }
        public Nullable<ulong> AggregateAvailableSpace { get; set; }

        public VolSplitEstimateInfo()
        {

        }
    }

    public class CreateVolumeCloneRequest : SmRequestBase
    {

        public string CloneVolumeName { get; set; }
        public string ParentVolumeName { get; set; }
        public string ParentSnapshotName { get; set; }

        public string SpaceReserve { get; set; }

        public string JunctionPath { get; set; }

        public Nullable<bool> JunctionActive { get; set; }

        public String StorageSystem { get; set; }

        /// <summary>
        /// Null after the parameterless and copy constructors; only the six-argument overload sets
        /// it to true or false.
        /// </summary>
        public bool? UseSnaprestoreLicense { get; set; }

        /// <summary>
        /// Each of the three constructors sets JunctionActive to true, so it holds true unless the
        /// caller sets false or null afterwards.
        /// </summary>
        public CreateVolumeCloneRequest()
            : base()
        {
            JunctionActive = true;
        }

        public CreateVolumeCloneRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
            JunctionActive = true;
        }

        /// <summary>
        /// Does not take an SmRequestBase, so base fields keep the parameterless defaults, and
        /// SpaceReserve is left null.
        /// </summary>
        public CreateVolumeCloneRequest(String cloneVol, String parentVol, String snapshot, String storageSystem, String junctionPath, bool useSnaprestoreLicense)
        {
            this.CloneVolumeName = cloneVol;
            this.ParentVolumeName = parentVol;
            this.ParentSnapshotName = snapshot;
            this.StorageSystem = storageSystem;
            this.JunctionPath = junctionPath;
            this.UseSnaprestoreLicense = useSnaprestoreLicense;
            JunctionActive = true;
        }
        /// <summary>
        /// Builds a one-line summary in which null and empty names both become empty text, and the
        /// parent is listed before the clone. For example, parent "vol1", clone "vol1_c" and
        /// everything else null gives "Parent Volume: vol1, Clone Volume: vol1_c, Snapshot: ,
        /// Storage System: , Junction Path: ". SpaceReserve, JunctionActive and
        /// UseSnaprestoreLicense are not included.
        /// </summary>
        public override string ToString()
        {
            String cloneName = (String.IsNullOrEmpty(CloneVolumeName)) ? String.Empty : CloneVolumeName;
            String parentName = (String.IsNullOrEmpty(ParentVolumeName)) ? String.Empty : ParentVolumeName;
            String snap = (String.IsNullOrEmpty(ParentSnapshotName)) ? String.Empty : ParentSnapshotName;
            String storage = (String.IsNullOrEmpty(StorageSystem)) ? String.Empty : StorageSystem;
            String junctionPath = (String.IsNullOrEmpty(JunctionPath)) ? String.Empty : JunctionPath;


            String outString = String.Format("Parent Volume: {0}, Clone Volume: {1}, Snapshot: {2}, Storage System: {3}, Junction Path: {4}",
                parentName, cloneName, snap, storage, junctionPath);

            return outString;
        }
    }

    public class CreateVolumeCloneResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public SDStorageVolume Volume { get; set; }

        /// <summary>
        /// Leaves Result and Volume null, unlike most responses in this file, which create Result
        /// up front.
        /// </summary>
        public CreateVolumeCloneResponse()
            : base()
        { }

        public CreateVolumeCloneResponse(SDMessage result)
        {
            this.Result = result;
        }

        public CreateVolumeCloneResponse(SDMessage result, SDStorageVolume volume)
        {
            this.Result = result;
            this.Volume = volume;
        }
    }

    /// <summary>
    /// Base of the estimate, start, status and stop requests. Its protected constructor means only
    /// those subclasses can be created, and since they add no members, the concrete type is the
    /// only thing that tells them apart.
    /// </summary>
    public class VolumeSplitRequest : SmRequestBase
    {
        public String StorageSystem { get; set; }

        public String Volume { get; set; }

        /// <summary>
        /// IsValid does not check this member; only StorageSystem and Volume are required there.
        /// </summary>
        public String JobId { get; set; }

        protected VolumeSplitRequest()
            : base()
        { }

        /// <summary>
        /// Returns true only when both StorageSystem and Volume are non-null and non-empty. For
        /// example, "s1" with "vol1" passes and "s1" with "" fails. " " passes too, because
        /// IsNullOrEmpty does not trim whitespace.
        /// </summary>
        public bool IsValid()
        {
            return (!(String.IsNullOrEmpty(this.StorageSystem) || String.IsNullOrEmpty(this.Volume)));
        }
    }

    public class VolumeSplitEstimateRequest : VolumeSplitRequest
    {
        public VolumeSplitEstimateRequest()
            : base()
        { }
    }

    public class VolumeSplitResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public String StorageSystem { get; set; }
        public String VolumeName { get; set; }

        /// <summary>
        /// Creates Result and sets its ID to 0, where the other responses set SDError.
        /// StorageSystem and VolumeName stay null for the handler to fill.
        /// </summary>
        protected VolumeSplitResponse()
            : base()
        {
            this.Result = new SDMessage();
            this.Result.ID = 0;
        }
    }

    public class VolumeSplitEstimateResponse : VolumeSplitResponse
    {
        /// <summary>
        /// Backing field for VolSplitEstimate; it stays null until set. The property stores and
        /// returns the array reference itself, so later changes to that array show in the response.
        /// </summary>
        private VolSplitEstimateInfo[] volSplitEstimateField;

        public VolumeSplitEstimateResponse()
            : base()
        { }

        public VolSplitEstimateInfo[] VolSplitEstimate
        {
            get
            {
                return this.volSplitEstimateField;
            }
            set
            {
                this.volSplitEstimateField = value;
            }
        }
    }

    public class VolumeSplitStartRequest : VolumeSplitRequest
    {
        public VolumeSplitStartRequest()
            : base()
        { }
    }

    public class VolumeSplitStartResponse : VolumeSplitResponse
    {
        /// <summary>
        /// Null until a handler sets it; the shared VolumeSplitResponse base holds no job
        /// identifier of its own.
        /// </summary>
        public String JobId { get; set; }

        public VolumeSplitStartResponse()
            : base()
        { }
    }


    public class VolumeSplitStatusRequest : VolumeSplitRequest
    {
        public VolumeSplitStatusRequest()
            : base()
        { }
    }

    public class VolumeSplitStatusResponse : VolumeSplitResponse
    {
        /// <summary>
        /// All counters are nullable and no constructor sets them, so any counter not filled stays
        /// null rather than 0.
        /// </summary>
        public Nullable<long> BlocksScanned { get; set; }
        public Nullable<long> BlocksUpdated { get; set; }
        public Nullable<long> BytesScanned { get; set; }
        public Nullable<long> BytesUpdated { get; set; }
        public Nullable<long> InodePercentageComplete { get; set; }
        public Nullable<long> InodesProcessed { get; set; }
        public Nullable<long> InodesTotal { get; set; }

        public VolumeSplitStatusResponse()
            : base()
        { }
    }

    public class VolumeSplitStopRequest : VolumeSplitRequest
    {
        public VolumeSplitStopRequest()
            : base()
        { }
    }

    public class VolumeSplitStopResponse : VolumeSplitResponse
    {
        public VolumeSplitStopResponse()
            : base()
        { }
    }

    /// <summary>
    /// Follows the same constructor pattern as DismountVolumeResponse, with an extra State member
    /// that no constructor sets.
    /// </summary>
    public class SetVolumeStateResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }
        [DataMember]
        public SDStorageVolume Volume { get; set; }

        [DataMember]
        public VolumeState State { get; set; }

        public SetVolumeStateResponse()
        {
            Result = new SDMessage();
        }

        public SetVolumeStateResponse(SDMessage result)
        {
            Result = result;
        }

        public SetVolumeStateResponse(SDStorageVolume volume)
        {
            Result = new SDMessage();
            Volume = volume;
        }

        public SetVolumeStateResponse(SDMessage result, SDStorageVolume volume)
        {
            Result = result;
            Volume = volume;
        }
    }

    public class SetVolumeStateRequest : SmRequestBase
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StorageSystem { get; set; }

        public String VServerContext { get; set; }

        public VolumeState VolumeState { get; set; }

        public SetVolumeStateRequest()
        { }

        public SetVolumeStateRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }

        /// <summary>
        /// Takes the state directly; VServerContext is set only by the four-argument overload.
        /// Neither overload copies SmRequestBase fields.
        /// </summary>
        public SetVolumeStateRequest(String volume, String storageSystem, VolumeState state)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
            this.VolumeState = state;
        }

        public SetVolumeStateRequest(String volume, String storageSystem, VolumeState state, String vServer)
        {
            this.Name = volume;
            this.StorageSystem = storageSystem;
            this.VolumeState = state;
            this.VServerContext = vServer;
        }
    }

    [DataContract]
    public class GetVserverInfoRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }

        public GetVserverInfoRequest()
        {
        }

        /// <summary>
        /// Sets only StorageSystem; base request fields keep their parameterless defaults.
        /// </summary>
        public GetVserverInfoRequest(string storageSystem)
        {
            this.StorageSystem = storageSystem;
        }
    }

    [DataContract]
    public class GetVserverInfoResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<Vserver> VserverInfo { get; set; }

        /// <summary>
        /// VserverInfo stays null until a handler fills it; only Result is created here.
        /// </summary>
        public GetVserverInfoResponse()
        {
            Result = new SDMessage();
        }
    }

    /// <summary>
    /// Carries both data contract and XmlSerializer attributes with matching Order values, so both
    /// serializers write StorageSystem, ExportRule, Name and Id in that order. XmlSerializer
    /// requires every element of a type to have an Order once any element does, so a new member
    /// needs one as well.
    /// </summary>
    [Serializable()]
    [DataContract]
    [XmlType()]
    public class GetExportPolicyRequest : SmRequestBase
    {
        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public string StorageSystem { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public ExportRule ExportRule { get; set; }

        [XmlElementAttribute(Order = 2)]
        [DataMember(Order = 2)]
        public string[] Name { get; set; }

        [XmlElementAttribute(Order = 3)]
        [DataMember(Order = 3)]
        public string[] Id { get; set; }
        public GetExportPolicyRequest()
        {
        }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class GetExportPolicyResponse : SmResponseBase
    {
        /// <summary>
        /// Placed before the members only in the source. It creates Result and leaves ExportPolicy
        /// null.
        /// </summary>
        public GetExportPolicyResponse()
        {
            Result = new SDMessage();
        }

        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public SDMessage Result { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public ExportPolicy ExportPolicy { get; set; }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class NewExportPolicyRequest : SmRequestBase
    {
        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public string StorageSystem { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public string Name { get; set; }

        /// <summary>
        /// Copies the shared request fields; StorageSystem and Name are set afterwards by the
        /// caller.
        /// </summary>
        public NewExportPolicyRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }

        public NewExportPolicyRequest()
        {
        }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class NewExportPolicyResponse : SmResponseBase
    {
        /// <summary>
        /// Same as the Get response: Result is created and ExportPolicy is left null for the
        /// handler.
        /// </summary>
        public NewExportPolicyResponse()
        {
            Result = new SDMessage();
        }

        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public SDMessage Result { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public ExportPolicy ExportPolicy { get; set; }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class RemoveExportPolicyRequest : SmRequestBase
    {
        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public string StorageSystem { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public string Name { get; set; }

        public RemoveExportPolicyRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }

        public RemoveExportPolicyRequest()
        {
        }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class RemoveExportPolicyResponse : SmResponseBase
    {
        /// <summary>
        /// Creates Result only; ExportPolicy stays null unless the handler returns the removed
        /// policy in it.
        /// </summary>
        public RemoveExportPolicyResponse()
        {
            Result = new SDMessage();
        }

        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public SDMessage Result { get; set; }


        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public ExportPolicy ExportPolicy { get; set; }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class GetVserverExportRuleRequest : SmRequestBase
    {
        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public List<string> StorageSystems { get; set; }

        /// <summary>
        /// Starts with an empty list so callers can Add storage systems at once. The list overload
        /// stores the caller's list itself, so later changes to that list are seen here, and a null
        /// argument stays null.
        /// </summary>
        public GetVserverExportRuleRequest()
        {
            this.StorageSystems = new List<string>();
        }

        public GetVserverExportRuleRequest(List<string> storageSystem)
        {
            this.StorageSystems = storageSystem;
        }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class GetVserverExportRuleResponse : SmResponseBase
    {
        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public SDMessage Result { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public List<ExportRule> ExportRuleList { get; set; }

        /// <summary>
        /// Creates both Result and ExportRuleList, so a response with no rules carries an empty
        /// list rather than null.
        /// </summary>
        public GetVserverExportRuleResponse()
        {
            this.Result = new SDMessage();
            this.ExportRuleList = new List<ExportRule>();
        }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class NewExportRuleRequest : SmRequestBase
    {
        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public string StorageSystem { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public ExportRule ExportRule { get; set; }

        public NewExportRuleRequest()
        {
        }

        public NewExportRuleRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }
    }

    [Serializable()]
    [DataContract]
    [XmlType()]
    public class NewExportRuleResponse : SmResponseBase
    {
        /// <summary>
        /// Creates Result only; the ExportRule member stays null until a handler sets it.
        /// </summary>
        public NewExportRuleResponse()
        {
            Result = new SDMessage();
        }

        [XmlElementAttribute(Order = 0)]
        [DataMember(Order = 0)]
        public SDMessage Result { get; set; }

        [XmlElementAttribute(Order = 1)]
        [DataMember(Order = 1)]
        public ExportRule ExportRule { get; set; }
    }

    /// <summary>
    /// Namespace "" puts the contract in the empty XML namespace instead of the one derived from
    /// the CLR namespace. Orders 0 through 12 fix the element sequence.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
    public class ExportRule
    {
        [DataMember(Order = 0)]
        public string PolicyName { get; set; }

        [DataMember(Order = 1)]
        public string[] Protocol { get; set; }

        [DataMember(Order = 2)]
        public string VserverName { get; set; }

        [DataMember(Order = 3)]
        public string ClientMatch { get; set; }

        [DataMember(Order = 4)]
        public List<SmSecurityFlavor> ReadOnlySecurityFlavor { get; set; }

        [DataMember(Order = 5)]
        public List<SmSecurityFlavor> ReadWriteSecurityFlavor { get; set; }

        /// <summary>
        /// Unsigned, so it cannot be negative; it is 0 unless set, because the constructor leaves
        /// it at that default.
        /// </summary>
        [DataMember(Order = 6)]
        public uint Index { get; set; }

        [DataMember(Order = 7)]
        public List<SmSecurityFlavor> SuperUserSecurity { get; set; }

        [DataMember(Order = 8)]
        public string AnonymousUserId { get; set; }

        [DataMember(Order = 9)]
        public string ExportChownMode { get; set; }

        [DataMember(Order = 10)]
        public string ExportNtfsUnixSecurityOps { get; set; }

        /// <summary>
        /// Nullable, so an unset flag stays null and is kept apart from an explicit false; the same
        /// holds for IsAllowSetUidEnabled.
        /// </summary>
        [DataMember(Order = 11)]
        public bool? IsAllowDevIsEnabled { get; set; }

        [DataMember(Order = 12)]
        public bool? IsAllowSetUidEnabled { get; set; }

        public ExportRule()
        {
            this.ClientMatch = "0.0.0.0/0";
            this.ReadOnlySecurityFlavor = new List<SmSecurityFlavor> { new SmSecurityFlavor("any") };
            this.ReadWriteSecurityFlavor = new List<SmSecurityFlavor> { new SmSecurityFlavor("any") };
            this.SuperUserSecurity = new List<SmSecurityFlavor> { new SmSecurityFlavor("any") };
        }
    }

    /// <summary>
    /// Wraps one flavor string so that each entry in the ExportRule flavor lists serializes as an
    /// element holding a SecurityFlavor member.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
    public class SmSecurityFlavor
    {
        [DataMember(Order = 0)]
        public string SecurityFlavor { get; set; }

        public SmSecurityFlavor()
        {
        }

        public SmSecurityFlavor(string securityFlavor)
        {
            this.SecurityFlavor = securityFlavor;
        }
    }

    /// <summary>
    /// The members are typed as Object, so the data contract serializer writes runtime type
    /// information for them, and a value that is not a primitive type must be a known type to
    /// round-trip.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
    public class ExportPolicy
    {
        [DataMember(Order = 0)]
        public Object PolicyId { get; set; }

        [DataMember(Order = 1)]
        public Object PolicyName { get; set; }

        [DataMember(Order = 2)]
        public Object Vserver { get; set; }

        public ExportPolicy()
        {
        }
    }

    /// <summary>
    /// Describes one vserver in GetVserverInfoResponse.VserverInfo. The constructor initializes
    /// nothing, so list members stay null until set, and MaxVolumes can stay null when no value is
    /// given.
    /// </summary>
    public class Vserver
    {
        [DataMember]
        public List<string> AggrList { get; set; }
        [DataMember]
        public List<string> AllowedProtocols { get; set; }
        [DataMember]
        public string AntivirusOnAccessPolicy { get; set; }
        [DataMember]
        public string Comment { get; set; }
        [DataMember]
        public List<string> DisallowedProtocols { get; set; }
        [DataMember]
        public string Language { get; set; }
        [DataMember]
        public string LdapDomain { get; set; }
        [DataMember]
        public Nullable<long> MaxVolumes { get; set; }
        [DataMember]
        public List<string> NameMappingSwitch { get; set; }
        [DataMember]
        public List<string> NameServerSwitch { get; set; }
        public string NisDomain { get; set; }
        [DataMember]
        public string QuotaPolicy { get; set; }
        [DataMember]
        public string RootVolume { get; set; }
        [DataMember]
        public string RootVolumeAggregate { get; set; }
        [DataMember]
        public string RootVolumeSecurityStyle { get; set; }
        [DataMember]
        public string SnapshotPolicy { get; set; }
        [DataMember]
        public string State { get; set; }
        [DataMember]
        public string Uuid { get; set; }
        [DataMember]
        public string VserverName { get; set; }
        [DataMember]
        public string VserverType { get; set; }

        /// <summary>
        /// Holds VserverAggregateInfo objects separately from the AggrList of plain strings;
        /// nothing in this class keeps the two in step.
        /// </summary>
        [DataMember]
        public List<VserverAggregateInfo> AggrInfoList { get; set; }

        public Vserver()
        { }
    }
}
