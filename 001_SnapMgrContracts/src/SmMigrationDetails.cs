using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;
using SMCoreContracts.Migration;

namespace SnapMgrContracts
{
    /// <summary>
    /// Pairs a node's hostname with its own migration check result inside
    /// SmCanPluginMigrateResponse.
    /// </summary>
    [DataContract]
    public class NodeCanMigrate
    {
        /// <summary>
        /// The Hostname of the node we are asking to be migrated
        /// </summary>
        [DataMember(Order = 0)]
        public string Hostname { get; set; }

        /// <summary>
        /// Response whether the node can migrate or nots
        /// </summary>
        [DataMember(Order = 1)]
        public SmCanMigrateResponse Response { get; set; }
    }


    /// <summary>
    /// Adds no fields, so it carries only what SmMigrationRequest defines.
    /// </summary>
    [DataContract]
    public class SmCanPluginMigrateRequest : SmMigrationRequest 
    {
    }


    /// <summary>
    /// The response that is set back from each node's 
    /// "CanMigrateResponse" when the administrator has asked 
    /// to determine whether she is capable of migrating the cluster's 
    /// data and settings to the new destination.
    /// </summary>
    [DataContract]
    public class SmCanPluginMigrateResponse : SmResponse
    {
        /// <summary>
        /// Starts with an empty node list so callers can add results without a null check.
        /// </summary>
        public SmCanPluginMigrateResponse()
        {
            this.NodeResponses = new List<NodeCanMigrate>();
        }


        // Mark this field as data and order it first
        [DataMember(Order = 0)]
        public List<NodeCanMigrate> NodeResponses { get; set; }
    }
}
