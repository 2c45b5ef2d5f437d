/*
 * Serializable request and response messages for storage queries: finding a LUN by serial number,
 * listing qtrees, reading and repairing ALUA path states, setting the ALUA monitor interval, the
 * CIFS share ACL calls and listing network interfaces. Requests derive from SmRequestBase and
 * responses from SmResponseBase. Every response constructor creates an empty SDMessage Result, so
 * a response made with new never has a null Result. Data members such as LunInfo, GetQtreesResult
 * and AluaDisks stay null until they are set. DataContract with an empty namespace writes the
 * element names unqualified.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Finds the LUN with the given serial number on the connected storage systems.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SDGetLunInfoRequest : SmRequestBase
    {
        /// <summary>
        /// Declaring the serial-number constructor removes the implicit parameterless one, so this
        /// one is written out to keep new SDGetLunInfoRequest() available.
        /// </summary>
        public SDGetLunInfoRequest()
        {
        }

        public SDGetLunInfoRequest(string serialNumber)
        {
            // Nothing is checked here; a null or empty serial number is stored as given.
            SerialNumber = serialNumber;
        }

        [DataMember]
        public string SerialNumber { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SDGetLunInfoResponse : SmResponseBase
    {
        public SDGetLunInfoResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// No default is created, so this stays null until set; read Result first.
        /// </summary>
        [DataMember]
        public SDStorageSystemLUN LunInfo { get; set; }
    }

    /// <summary>
    /// Lists the qtrees of a storage system, of the given volumes only when Volumes is set.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetQtreesRequest : SmRequestBase
    {
        /// <summary>
        /// A plain string id here, whereas SDGetNetworkInterfacesRequest takes a typed
        /// SDStorageSystemId.
        /// </summary>
        [DataMember]
        public string StorageSystemId { get; set; }

        [DataMember]
        public List<string> Volumes { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetQtreesResponse : SmResponseBase
    {
        public GetQtreesResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<SDQtree> GetQtreesResult { get; set; }
    }

    /// <summary>
    /// Security style and status are plain strings, so the contract enforces no set of allowed
    /// values.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SDQtree
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Volume { get; set; }

        [DataMember]
        public string SecurityStyle { get; set; }

        [DataMember]
        public string Status { get; set; }
    }

    /// <summary>
    /// ALUA path states of the disks behind the given mount paths.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetSdAluaPathsRequest : SmRequestBase
    {
        /// <summary>
        /// No constructor creates this list, so it is null until the caller assigns it.
        /// </summary>
        [DataMember]
        public List<string> MountPaths { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetSdAluaPathsResponse : SmResponseBase
    {
        public GetSdAluaPathsResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<SDAluaDisk> AluaDisks { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class RepairSdAluaPathsRequest : SmRequestBase
    {
        /// <summary>
        /// Has the same shape as GetSdAluaPathsRequest, and its response also returns AluaDisks, so
        /// both calls report disks in one form.
        /// </summary>
        [DataMember]
        public List<string> MountPaths { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class RepairSdAluaPathsResponse : SmResponseBase
    {
        public RepairSdAluaPathsResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<SDAluaDisk> AluaDisks { get; set; }
    }

    /// <summary>
    /// Starts, changes (interval in minutes) or, with 0, stops the ALUA state monitor.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SetSdAluaPathsRequest : SmRequestBase
    {
        /// <summary>
        /// Because it is a uint, a negative value cannot be sent; any non-zero value is a count of
        /// minutes.
        /// </summary>
        [DataMember]
        public uint TimerInterval { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetSdAluaPathsResponse : SmResponseBase
    {
        public SetSdAluaPathsResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Returns an interval to the caller next to the result message.
        /// </summary>
        [DataMember]
        public uint TimerInterval { get; set; }
    }

    /// <summary>
    /// Carries no members of its own; any input it has comes from SmRequestBase.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class GetSdCifsShareACLRequest : SmRequestBase
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class GetSdCifsShareACLResponse : SmResponseBase
    {
        public GetSdCifsShareACLResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }

    /// <summary>
    /// Like the Get request, this one adds no members beyond SmRequestBase.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SetSdCifsShareACLRequest : SmRequestBase
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SetSdCifsShareACLResponse : SmResponseBase
    {
        public SetSdCifsShareACLResponse()
        {
            Result = new SDMessage();
        }

        [DataMember]
        public SDMessage Result { get; set; }
    }
}

namespace SMCoreContracts.Network
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Network interfaces of a storage system, only the named ones when InterfaceNames is set.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SDGetNetworkInterfacesRequest : SmRequestBase
    {
        /// <summary>
        /// Null until set; no constructor supplies a default.
        /// </summary>
        [DataMember]
        public SDStorageSystemId StorageSystemId { get; set; }

        [DataMember]
        public List<string> InterfaceNames { get; set; }
    }
}
