/*
 * Defines the request and response messages for LUN work on a storage system: listing, creating,
 * deleting, reading details, mapping and unmapping to initiator groups, and reading or writing
 * disk signatures. Requests name the storage system plus a LUN path or paths. Responses carry an
 * SDMessage Result and, where data comes back, Lun, LunBaseType or LunMapping objects. Every
 * response's default constructor creates a new SDMessage so Result is not null, while constructors
 * that take a result store it as passed. Only GetLunRequest and GetLunResponse carry data contract
 * attributes; the remaining types are plain classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;

namespace SMCoreContracts
{
    #region DataContracts

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunRequest : SmRequestBase
    {
        #region properties
        [DataMember]
        public string StorageSystem { get; set; }

        [DataMember]
        public string LunName { get; set; }

        #endregion properties
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetLunResponse : SmResponseBase
    {
        public GetLunResponse()
        {
            Result = new SDMessage();
        }

        public GetLunResponse(SDMessage result)
        {
            Result = result;
        }

        #region properties
        [DataMember]
        public SDMessage Result { get; set; }
        
        /// <summary>
        /// Neither constructor sets this, so it stays null until the caller fills it.
        /// </summary>
        [DataMember]
        public List<LunBaseType> Luns { get; set; }
        #endregion properties
    }
    #endregion DataContracts

    /// <summary>
    /// Holds one LUN mapping entry within a Vserver. It identifies the LUN by both Path and
    /// LunUuid, and the initiator group by both name and Uuid.
    /// </summary>
    public class LunMapping
    {
        public LunMapping()
        {
        }

        public string Vserver { get; set; }
        public string Path { get; set; }
        public string InitiatorGroup { get; set; }
        public string InitiatorGroupUuid { get; set; }
        public int LunId { get; set; }
        public string LunUuid { get; set; }
    }

    public class GetLunMappingInfoRequest : SmRequestBase
    {
        /// <summary>
        /// Takes a list of paths, unlike the single Path on the other requests here.
        /// </summary>
        public List<string> Path { get; set; }
        public string iGroupName { get; set; }
        public string StorageSystem { get; set; }

        public GetLunMappingInfoRequest()
        {
        }

        /// <summary>
        /// Passes the existing request to the base constructor; the fields declared in this class
        /// start null.
        /// </summary>
        public GetLunMappingInfoRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
        }

        /// <summary>
        /// Sets only the storage system and leaves Path and iGroupName null.
        /// </summary>
        public GetLunMappingInfoRequest(string storageSystem)
        {
            StorageSystem = storageSystem;
        }
    }

    public class GetLunMappingInfoResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public List<LunMapping> LunMappingInfo { get; set; }

        public GetLunMappingInfoResponse()
        {
            Result = new SDMessage();
            // Sets SDError to 0 explicitly, whereas the other default constructors here keep
            // whatever a new SDMessage holds.
            Result.SDError = 0;
        }

        /// <summary>
        /// Leaves LunMappingInfo null. The two-argument form below returns mappings and keeps the
        /// passed list reference.
        /// </summary>
        public GetLunMappingInfoResponse(SDMessage result)
        {
            Result = result;
        }

        public GetLunMappingInfoResponse(SDMessage result, List<LunMapping> lunMapping)
        {
            Result = result;
            this.LunMappingInfo = lunMapping;
        }
    }

    public class DeleteLunRequest : SmRequestBase
    {
        public string Path { get; set; }
        public string StorageSystem { get; set; }

        public DeleteLunRequest()
        {
        }

        public DeleteLunRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
        }
    }

    public class DeleteLunResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }

        public DeleteLunResponse()
        {
            Result = new SDMessage();
        }

        public DeleteLunResponse(SDMessage result)
        {
            Result = result;
        }
    }

    public class DeleteLunMappingRequest : SmRequestBase
    {
        public string Path { get; set; }
        public string Igroup { get; set; }
        public string StorageSystem { get; set; }

        public DeleteLunMappingRequest()
        {
        }

        public DeleteLunMappingRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
        }
    }

    public class DeleteLunMappingResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        /// <summary>
        /// Both the delete-mapping and create-mapping responses can return LUN details in LunInfo,
        /// which neither constructor sets.
        /// </summary>
        public Lun LunInfo { get; set; }

        public DeleteLunMappingResponse()
        {
            Result = new SDMessage();
        }

        public DeleteLunMappingResponse(SDMessage result)
        {
            Result = result;
        }
    }

    public class CreateLunMappingRequest : SmRequestBase
    {
        public string Path { get; set; }
        public string Igroup { get; set; }
        public string StorageSystem { get; set; }

        public CreateLunMappingRequest()
        {
        }
    }

    public class CreateLunMappingResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public Lun LunInfo { get; set; }

        public CreateLunMappingResponse()
        {
            Result = new SDMessage();
        }

        public CreateLunMappingResponse(SDMessage result)
        {
            Result = result;
        }
    }

    public class GetLunInfoRequest : SmRequestBase
    {
        public string Path { get; set; }
        public string StorageSystem { get; set; }
        public string SerialNumber { get; set; }

        public GetLunInfoRequest()
        {
        }

        public GetLunInfoRequest(string storageSystem, string path)
        {
            StorageSystem = storageSystem;
            Path = path;
        }
    }

    /// <summary>
    /// Exposes results both as a single LunInfo and as a LunInfoList. The constructors keep the two
    /// in step, but setting either property later does not update the other.
    /// </summary>
    public class GetLunInfoResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public Lun LunInfo { get; set; }
        public List<Lun> LunInfoList { get; set; }

        public GetLunInfoResponse()
        {
            Result = new SDMessage();
            LunInfoList = new List<Lun>();
        }

        /// <summary>
        /// Gives an empty list rather than null, so callers can enumerate it without a null check.
        /// </summary>
        public GetLunInfoResponse(SDMessage result)
        {
            Result = result;
            LunInfoList = new List<Lun>();
        }

        /// <summary>
        /// Wraps the single LUN in a one-item list, so callers reading LunInfoList see it too. A
        /// null lunInfo still yields a list holding one null entry.
        /// </summary>
        public GetLunInfoResponse(SDMessage result, Lun lunInfo)
        {
            Result = result;
            LunInfo = lunInfo;
            LunInfoList = new List<Lun>();
            LunInfoList.Add(lunInfo);
        }

        /// <summary>
        /// Keeps the list as passed and sets LunInfo to its first entry, or to null when the list
        /// is empty. For a list [a, b], LunInfo is a; for a null list, both properties stay null.
        /// </summary>
        public GetLunInfoResponse(SDMessage result, List<Lun> lunInfoList)
        {
            Result = result;
            LunInfoList = lunInfoList;
            if (LunInfoList != null)
            {
                LunInfo = LunInfoList.FirstOrDefault();
            }
        }
    }

    public class CreateLunRequest : SmRequestBase
    {
        public string Comment { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Size is text rather than a number, PrefixSize is a nullable long, and Unreserved is
        /// nullable, so each of these can also be left unset.
        /// </summary>
        public string Size { get; set; }
        public string SourceFile { get; set; }
        public string OsType { get; set; }
        public bool? Unreserved { get; set; }
        public long? PrefixSize { get; set; }
        public string StorageSystem { get; set; }

        public CreateLunRequest()
        {
        }
    }

    public class CreateLunResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public LunBaseType LunInfo { get; set; }

        public CreateLunResponse()
        {
            Result = new SDMessage();
        }

        public CreateLunResponse(SDMessage result)
        {
            Result = result;
        }
    }

    public class GetLunSignatureRequest : SmRequestBase
    {
        public string StorageSystem { get; set; }
        public string Path { get; set; }

        public GetLunSignatureRequest()
        {
        }

        public GetLunSignatureRequest(string storageSystem, string path)
        {
            StorageSystem = storageSystem;
            Path = path;
        }
    }

    /// <summary>
    /// The GPT signature is a Guid and the MBR signature a 32-bit unsigned value. Both are
    /// nullable, and neither constructor sets them.
    /// </summary>
    public class GetLunSignatureResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public Guid? SignatureGpt { get; set; }
        public uint? SignatureMbr { get; set; }

        public GetLunSignatureResponse()
        {
            Result = new SDMessage();
        }

        public GetLunSignatureResponse(SDMessage result)
        {
            Result = result;
        }
    }

    public class SetLunSignatureRequest : SmRequestBase
    {
        public string StorageSystem { get; set; }
        public string Path { get; set; }
        public Guid? GptSignature { get; set; }
        public uint? MbrSignature { get; set; }

        public SetLunSignatureRequest()
        {
        }

        /// <summary>
        /// Sets only the storage system and path, leaving both signature fields null.
        /// </summary>
        public SetLunSignatureRequest(string storageSystem, string path)
        {
            StorageSystem = storageSystem;
            Path = path;
        }
    }
}
