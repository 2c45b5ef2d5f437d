/*
 * Request naming the CIFS shares to remove as a list of storage resources.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    [Serializable]
    public class SDGetRemoveCIFSShareRequest : SmRequestBase
    {
        [DataMember]
        public List<SDStorageResource> CIFSShares { get; set; }

        /// <summary>
        /// Leaves CIFSShares null until a list is assigned.
        /// </summary>
        public SDGetRemoveCIFSShareRequest() { }
    }
}
