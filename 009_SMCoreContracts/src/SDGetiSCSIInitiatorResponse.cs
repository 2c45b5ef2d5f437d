namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SMCoreContracts.iSCSIManagement;

    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetiSCSIInitiatorResponse
    {
        /// <summary>
        /// For the Get cmdlet used to return message in returned object.
        /// </summary>
        [DataMember]
        public SDMessage Message { get; set; }

        /// <summary>
        /// Collection of iSCSI initiator session objects
        /// </summary>
        [DataMember]
        public List<iSCSIInitiatorSession> iSCSIInitiatorSessions { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SDGetiSCSIInitiatorResponse()
        {
        }
        /// <summary>
        /// Constructor with all member initialization above
        /// </summary>
        public SDGetiSCSIInitiatorResponse(SDMessage message, List<iSCSIInitiatorSession> iSCSIInitiatorSessions)
        {
            this.Message = message;
            this.iSCSIInitiatorSessions = iSCSIInitiatorSessions;
        }
    }
}
