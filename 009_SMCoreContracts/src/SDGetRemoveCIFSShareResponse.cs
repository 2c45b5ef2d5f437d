/*
 * Reply to a CIFS share removal holding only a result message; the constructor creates it, so
 * Result starts non-null.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    [Serializable]
    public class SDGetRemoveCIFSShareResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }

        public SDGetRemoveCIFSShareResponse()
        {
            Result = new SDMessage();
        }
    }
}
