/*
 * Extends SmHost with a cluster-wide up flag, an availability-group list and a list of member host
 * names, and offers a copy method.
 */
using System;
using SMCoreContracts;
using System.Runtime.Serialization;
using System.Collections.Generic;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    public class SmCluster : SmHost
    {
        public SmCluster()
        {
            Members = new List<string>();
        }

        [DataMember]
        public bool AllHostsUp { get; set; }

        [DataMember]
        public List<SmSqlAvailabilityGroup> SQLAvailabilityGroup { get; set; }

        /// <summary>
        /// Copies HostName, Port and AllHostsUp, and gives the copy its own Members list so later
        /// edits to either list do not affect the other. SQLAvailabilityGroup is not copied and
        /// stays null in the result.
        /// </summary>
        public Object Clone()
        {
            SmCluster ret = new SmCluster
            {
                HostName = this.HostName,
                Port = this.Port,
                Members = new List<String>(),
                AllHostsUp = this.AllHostsUp
            };

            foreach (String host in this.Members) { ret.Members.Add(host); }

            return ret;
        }
	}
}
