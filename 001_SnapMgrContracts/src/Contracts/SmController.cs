/*
 * Defines the request and response message types for host cluster checks, ESX discovery,
 * load-balance nodes, lightweight dataset lists, event queries, domain group and user lookups,
 * user auth validation and clone lookup by object. Every request derives from SmRequest and every
 * response from SmResponse, so each call is a typed pair sent over DataContract serialization.
 * Responses that carry lists create them in their constructors. A response built in code therefore
 * starts with an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts.Contracts
{
    /// <summary>
    /// Namespace is set to the empty string, so this type's XML elements use no namespace instead
    /// of one derived from the CLR namespace. Changing it on either side breaks matching with peers
    /// that expect the current form.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmIsHostClusterRequest : SmRequest
    {  

    }
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmIsHostClusterResponse : SmResponse
    {
        [DataMember]
        public bool ISCluster { get; set; }
        [DataMember]
        public VirtualizationPluginStatus VirtualizationPluginStatus { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDiscoverAndUpdateEsxInfoRequest : SmRequest
    {

    }
    /// <summary>
    /// Adds no members of its own, so everything it carries comes from SmResponse.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDiscoverAndUpdateEsxInfoResponse : SmResponse
    {
    }

}

namespace SnapMgrContracts
{
    /// <summary>
    /// No Namespace is given here, so the default contract namespace built from SnapMgrContracts
    /// applies. That differs from the types above that set it to the empty string.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SmLoadBalanceNode
    {
        [DataMember]
        public string Name { get; set; }
    }

    [Serializable]
    [DataContract]
    public class SmGetLoadBalanceNodeRequest: SmRequest
    {
        
    }

    [Serializable]
    [DataContract]
    public class SmGetLoadBalanceNodeResponse: SmResponse
    {
        /// <summary>
        /// DataContractSerializer does not run constructors when it deserializes. If a payload
        /// omits Nodes, the deserialized response holds null even though a locally built one holds
        /// an empty list.
        /// </summary>
        public SmGetLoadBalanceNodeResponse()
        {            
            Nodes = new List<SmLoadBalanceNode>();
        }

        [DataMember]
        public List<SmLoadBalanceNode> Nodes { get; set; }

        [DataMember]
        public bool IsARRConfigured { get; set; }
    }



    /// <summary>
    /// Marked only with DataContract and not Serializable, so BinaryFormatter-style serialization
    /// rejects this type while DataContractSerializer accepts it.
    /// </summary>
    [DataContract]
    public class SmDataSetLite
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateModified { get; set; }

        [DataMember]
        public string LastBackupStatus { get; set; }

        [DataMember]
        public SmMaintenanceStatus MaintenanceStatus { get; set; }

        [DataMember]
        public string PluginDatasetTypes { get; set; }
    }

    [DataContract]
    public class SmGetDataSetLiteRequest : SmRequest
    {
        
    }


    [DataContract]
    public class SmGetDataSetLiteResponse: SmResponse
    {
        /// <summary>
        /// Same pattern as the load-balance response: DataSets starts empty for local use, but it
        /// can still be null after deserialization if the member is missing.
        /// </summary>
        public SmGetDataSetLiteResponse()
        {
            DataSets = new List<SmDataSetLite>();
        }

        [DataMember]
        public List<SmDataSetLite> DataSets { get; set; }
    }


    /// <summary>
    /// Results is marked DataMember, so it is sent by the DataContractSerializer.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EventQueryResponse : SmResponse
    {
        [DataMember]
        public List<SmEvent> Results { get; set; }
    }

    [Serializable]
    [DataContract]
    public class EventQueryRequest : SmRequest
    {
        /// <summary>
        /// Query is marked DataMember, so it is serialized under DataContract; the constructor
        /// ensures local callers always get a non-null query.
        /// </summary>
        public EventQueryRequest()
        {
            Query = new EventQuery();
        }
        
        [DataMember]
        public EventQuery Query { get; set; }
    }

    [Serializable]
    [DataContract]
    public class EventQuery
    {
        /// <summary>
        /// Starts every list empty and every nullable filter at null, with OnlyErrors false. A
        /// freshly created query therefore carries no filter values until a caller sets them.
        /// </summary>
        public EventQuery()
        {
            IdList = new List<long>();
            Levels = new List<SmEventLevel>();

            Type = null;
            StartTime = null;
            EndTime = null;
        
            OnlyErrors = false;

            AssociatedJobId = null;
            AssociatedOwnerId = null;
            EventMessageText = null;
        }

        [DataMember]
        public List<long> IdList { get; set; }

        [DataMember]
        public List<SmEventLevel> Levels { get; set; }

        /// <summary>
        /// Nullable, so a query can leave the event type without a value; the constructor starts it
        /// at null.
        /// </summary>
        [DataMember]
        public SmEventTypeEnum? Type { get; set; }

        [DataMember]
        public DateTime? StartTime { get; set; }

        [DataMember]
        public DateTime? EndTime { get; set; }

        [DataMember]
        public bool OnlyErrors { get; set; }

        [DataMember]
        public Int64? AssociatedJobId { get; set; }

        [DataMember]
        public Int64? AssociatedOwnerId { get; set; }

        [DataMember]
        public string EventMessageText { get; set; }
    }




    /// <summary>
    /// Domain is the only input the request adds to SmRequest.
    /// </summary>
    [DataContract]
    public class SmGetGroupsByDomainRequest : SmRequest
    {
        [DataMember]
        public string Domain { get; set; }
    }


    [DataContract]
    public class SmGetGroupsByDomainResponse: SmResponse
    {
        /// <summary>
        /// The explicit base() call behaves the same as the implicit one; the body only ensures
        /// Names starts as an empty list.
        /// </summary>
        public SmGetGroupsByDomainResponse(): base()
        {
            Names = new List<string>();
        }

        [DataMember]
        public List<string> Names { get; set; }
    }





    /// <summary>
    /// Domain is marked DataMember, like SmGetGroupsByDomainRequest, so it is carried under
    /// DataContract serialization.
    /// </summary>
    [DataContract]
    public class SmGetUsersByDomainRequest : SmRequest
    {
        [DataMember]
        public string Domain { get; set; }
    }


    [DataContract]
    public class SmGetUsersByDomainResponse: SmResponse
    {
        public SmGetUsersByDomainResponse()
            : base()
        {
            Names = new List<string>();
        }

        [DataMember]
        public List<string> Names { get; set; }
    }

    /// <summary>
    /// Auth is the only payload the request adds; the matching response declares no members beyond
    /// SmResponse.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmValidateUserAuthRequest : SmRequest
    {
        [DataMember]
        public SmAuth Auth { get; set; }
    }
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmValidateUserAuthResponse : SmResponse
    {
    }


    /// <summary>
    /// Unlike the other contracts in this file, this pair carries no DataContract, DataMember or
    /// Serializable attributes.
    /// </summary>
    public class SmGetCloneByObjectRequest : SmRequest
    {
        public string SmObjectId { get; set; }
        public string SmObjectName { get; set; }

    }
    public class SmGetCloneByObjectResponse : SmResponse
    {
        public SmGetCloneByObjectResponse()
            : base()
        {
            // Clones starts empty, so callers can add to or enumerate it without a null check on a
            // locally built response.
            Clones = new List<SmClone>();
        }

        public List<SmClone> Clones
        {
            get; set;
        }
    }
}
