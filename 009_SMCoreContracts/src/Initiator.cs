/*
 * Holds one initiator's identity, addresses, port and connection types, and operational status as
 * plain properties, with no behavior.
 */
using System;
using System.Collections.Generic;


namespace SMCoreContracts
{
    /// <summary>
    /// Class that defines WMI properties of Initiator.
    /// </summary>
    public class Initiator
    {
        public String ObjectId { get; set; }
        public String PortAddress { get; set; }
        public String NodeAddress { get; set; }
        public String InstanceName { get; set; }
        public List<String> AlternatePortAddress { get; set; }
        public List<String> AlternateNodeAddress { get; set; }
        /// <summary>
        /// PortType and ConnectionType are nullable, so a missing value stays distinct from 0.
        /// OperationalStatus can hold several status codes at once.
        /// </summary>
        public UInt16? PortType { get; set; }
        public UInt16? ConnectionType { get; set; }
        public String OtherConnectionTypeDescription { get; set; }
        public List<UInt16> OperationalStatus { get; set; }
        public String OtherOperationalStatusDescription { get; set; }


        public Initiator() { }
    }
}
