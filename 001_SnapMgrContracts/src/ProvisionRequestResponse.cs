/*
 * Request and response contracts for share, volume, template-name and storage server calls, each
 * deriving from SmRequest or SmResponse. Most constructors pre-create the nested SmShareInfo,
 * SmVolumeInfo or list, so a caller can fill fields without null checks. The data contract
 * serializer does not run constructors when it deserializes, so a member missing from an incoming
 * message stays null on the receiving side even where a constructor allocates it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    #region Share
    /// <summary>
    /// Carries both a share and a volume. Neither is allocated here, so a caller must assign both
    /// before reading their fields.
    /// </summary>
    [DataContract]
    public class SmAddShareRequest : SmRequest
    {
        [DataMember]
        public SmShareInfo Share { get; set; }

        [DataMember]
        public SmVolumeInfo Volume { get; set; }
    }

    [DataContract]
    public class SmAddShareResponse : SmResponse
    {
        public SmAddShareResponse()
        {
            Share = new SmShareInfo();
        }

        [DataMember]
        public SmShareInfo Share { get; set; }
    }

    /// <summary>
    /// Takes a single SmShareInfo, while the matching SmGetShareResponse carries a list that starts
    /// empty.
    /// </summary>
    [DataContract]
    public class SmGetShareRequest : SmRequest
    {
        public SmGetShareRequest()
        {
            Share = new SmShareInfo();
        }

        [DataMember]
        public SmShareInfo Share { get; set; }

    }

    [DataContract]
    public class SmGetShareResponse : SmResponse
    {
        public SmGetShareResponse()
        {
            Shares = new List<SmShareInfo>();
        }

        [DataMember]
        public List<SmShareInfo> Shares { get; set; }
    }

    /// <summary>
    /// Takes a list of shares, whereas SmDeleteShareResponse holds a single Share, which stays null
    /// unless it is assigned.
    /// </summary>
    [DataContract]
    public class SmDeleteShareRequest : SmRequest
    {
        public SmDeleteShareRequest()
        {
            Shares = new List<SmShareInfo>();
        }

        [DataMember]
        public List<SmShareInfo> Shares { get; set; }

    }

    [DataContract]
    public class SmDeleteShareResponse : SmResponse
    {
        [DataMember]
        public SmShareInfo Share { get; set; }
    }
    #endregion

    #region Volume

    [DataContract]
    public class SmAddVolumeRequest : SmRequest
    {
        
        public SmAddVolumeRequest()
        {
            Volume = new SmVolumeInfo();
        }

        [DataMember]
        public SmVolumeInfo Volume { get; set; }
    }

    [DataContract]
    public class SmAddVolumeResponse : SmResponse
    {
        public SmAddVolumeResponse()
        {
            Volume = new SmVolumeInfo();
        }

        [DataMember]
        public SmVolumeInfo Volume { get; set; }
    }

    [DataContract]
    public class SmGetVolumeRequest : SmRequest
    {
        public SmGetVolumeRequest()
        {
            Volume = new SmVolumeInfo();
        }

        [DataMember]
        public SmVolumeInfo Volume { get; set; }
    }

    [DataContract]
    public class SmGetVolumeResponse : SmResponse
    {

        public SmGetVolumeResponse()
        {
            Volumes = new List<SmVolumeInfo>();
        }

        [DataMember]
        public List<SmVolumeInfo> Volumes { get; set; }
    }

    [DataContract]
    public class DeleteVolumeRequest : SmRequest
    {
        public DeleteVolumeRequest()
        {
            Volume = new SmVolumeInfo();
        }

        [DataMember]
        public SmVolumeInfo Volume { get; set; }
    }

    /// <summary>
    /// There is no constructor, so Volume is null until it is assigned.
    /// </summary>
    [DataContract]
    public class DeleteVolumeResponse : SmResponse
    {
        [DataMember]
        public SmVolumeInfo Volume { get; set; }
    }

    [DataContract]
    public class GetTemplateNamesRequest : SmRequest
    {

        [DataMember]
        public int RoleId { get; set; }
        [DataMember]
        public int RoleName { get; set; }
    }
    #endregion

    #region vserver

    /// <summary>
    /// Names the storage system. The matching response lists aggregate names as plain strings,
    /// starting from an empty list.
    /// </summary>
    [DataContract]
    public class SmGetVServerInfoRequest : SmRequest
    {
        [DataMember]
        public string StorageName { get; set; }
    }

    [DataContract]
    public class SmGetVServerInfoResponse : SmResponse
    {
        public SmGetVServerInfoResponse()
        {
            Aggregates = new List<string>();
        }

        [DataMember]
        public List<string> Aggregates { get; set; }
    }
    #endregion
}
