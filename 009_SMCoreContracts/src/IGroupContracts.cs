/*
 * Defines the request and response contracts for reading, renaming and removing igroups, plus the
 * IGroup model they carry. IgroupRequest supplies the storage system name, and IgroupResponse
 * supplies the group and a status message. The get, rename and remove types extend these two. The
 * remove pair reuses the rename pair's members, so a removal names its group through the inherited
 * IgroupName. Request constructors reach the base request class through IgroupRequest.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class IgroupRequest : SmRequestBase
    {
        [DataMember]
        public String StorageSystem { get; set; }

        /// <summary>
        /// The constructors are protected, so only derived request types create an IgroupRequest.
        /// </summary>
        protected IgroupRequest(String storageSystem)
        {
            this.StorageSystem = storageSystem;
        }
        protected IgroupRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        { }

        protected IgroupRequest()
        { }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class IgroupResponse : SmResponseBase
    {
        [DataMember]
        public IGroup Igroup { get; set; }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Result starts as an empty SDMessage, so derived responses built without a message still
        /// have one. The SDMessage overload stores the caller's instance as is.
        /// </summary>
        public IgroupResponse()
        {
            this.Result = new SDMessage();
        }

        protected IgroupResponse(SDMessage result)
        {
            this.Result = result;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class GetIgroupRequest : IgroupRequest
    {
        [DataMember]
        public List<string> Initiators { get; set; }
        [DataMember]
        public List<string> IgroupNames { get; set; }
        [DataMember]
        public String Lun { get; set; }

        /// <summary>
        /// Every constructor except the one that takes lists starts both lists empty. That one
        /// stores the given lists by reference, and they may be null.
        /// </summary>
        public GetIgroupRequest() {
            this.Initiators = new List<string>();
            this.IgroupNames = new List<string>();
        }
        public GetIgroupRequest(String storageSystem)
            : base(storageSystem)
        {
            this.Initiators = new List<string>();
            this.IgroupNames = new List<string>();
        }
        public GetIgroupRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
            this.Initiators = new List<string>();
            this.IgroupNames = new List<string>();
        }
        public GetIgroupRequest(String storageSystem, List<string> initiators, List<string> groups)
            : base(storageSystem)
        {
            this.Initiators = initiators;
            this.IgroupNames = groups;
        }
        /// <summary>
        /// Chains to the storage-system constructor, so both lists are already empty before Lun is
        /// set.
        /// </summary>
        public GetIgroupRequest(String storageSystem, String lun)
            : this(storageSystem)
        {
            this.Lun = lun;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class GetIgroupResponse : IgroupResponse
    {
        [DataMember]
        public List<IGroup> Igroups { get; set; }

        /// <summary>
        /// Igroups stays null here, and only the inherited Result is set.
        /// </summary>
        public GetIgroupResponse() { }

        public GetIgroupResponse(SDMessage result) : base(result) { }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class RenameIgroupRequest : IgroupRequest
    {
        [DataMember]
        public String IgroupName { get; set; }
        [DataMember]
        public String NewIgroupName { get; set; }

        public RenameIgroupRequest() : base() { }

        public RenameIgroupRequest(String storageSystem)
            : base(storageSystem)
        {
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class RenameIgroupResponse : IgroupResponse
    {
        public RenameIgroupResponse() { }

        public RenameIgroupResponse(SDMessage result) : base(result) { }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class RemoveIgroupRequest : RenameIgroupRequest
    {
        /// <summary>
        /// Inherits IgroupName and NewIgroupName from the rename request, and adds no members of
        /// its own.
        /// </summary>
        public RemoveIgroupRequest() { }

        public RemoveIgroupRequest(String storageSystem)
            : base(storageSystem)
        {
        }
    }

    public class RemoveIgroupResponse : RenameIgroupResponse
    {
        public RemoveIgroupResponse() { }

        public RemoveIgroupResponse(SDMessage result) : base(result) { }
    }

    /// <summary>
    /// A plain model of an igroup. The nullable flags and throttle reserve keep an unreported value
    /// apart from false or zero. LunId defaults to 0.
    /// </summary>
    public class IGroup
    {
        public Nullable<bool> InitiatorGroupAluaEnabled { get; set; }

        public string InitiatorGroupName { get; set; }

        public string InitiatorGroupOsType { get; set; }

        public string InitiatorGroupPortsetName { get; set; }

        public Nullable<bool> InitiatorGroupThrottleBorrow { get; set; }

        public Nullable<long> InitiatorGroupThrottleReserve { get; set; }

        public string InitiatorGroupType { get; set; }

        public Nullable<bool> InitiatorGroupUsePartner { get; set; }

        public string InitiatorGroupUuid { get; set; }

        public Nullable<bool> InitiatorGroupVsaEnabled { get; set; }

        public List<string> Initiators { get; set; }

        public int LunId { get; set; }

        public string StorageSystem { get; set; }

        public IGroup() { }

    }
}
