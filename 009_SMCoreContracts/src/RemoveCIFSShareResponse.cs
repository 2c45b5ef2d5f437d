/*
 * Reply to a CIFS share removal carrying a result message and optionally the share; every
 * constructor except the one taking a result creates a fresh SDMessage, so Result starts non-null.
 */
using System.Runtime.Serialization;


namespace SMCoreContracts
{
    public class RemoveCIFSShareResponse : SmResponseBase 
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public SDCIFSShare Share { get; set; }

        public RemoveCIFSShareResponse()
        {
            Result = new SDMessage();
        }

        public RemoveCIFSShareResponse(SDMessage result)
        {
            // Stores the given message as is, so Result is null if null is passed.
            Result = result;
        }

        public RemoveCIFSShareResponse(SDCIFSShare share)
        {
            Result = new SDMessage();
            Share = share;
        }

        public RemoveCIFSShareResponse(SDMessage result, SDCIFSShare share)
        {
            Result = result;
            Share = share;
        }
    }
}
