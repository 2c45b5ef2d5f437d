/*
 * Describes one port set: its name, type, port names, a port count and initiator group names, plus
 * an optional LUN mapping count.
 */
using System.Collections.Generic;

namespace SMCoreContracts
{
    public class PortSet
    {
        /// <summary>
        /// Starts both lists empty rather than null, so callers can add to them directly.
        /// </summary>
        public PortSet() 
        {
            InitiatorGroupInfo = new List<string>();
            PortSetPortInfo = new List<string>();
        }

        /// <summary>
        /// Keeps the list references as passed, so null arguments leave them null; PortSetPortTotal
        /// is not checked against the list's count.
        /// </summary>
        public PortSet(List<string> initiatorGroupInfo, string portName, List<string> portSetPortInfo, int portSetPortTotal, string portSetType)
        {
            this.InitiatorGroupInfo = initiatorGroupInfo;
            this.PortSetName = portName;
            this.PortSetPortInfo = portSetPortInfo;
            this.PortSetPortTotal = portSetPortTotal;
            this.PortSetType = portSetType;
        }

        public List<string> InitiatorGroupInfo { get; set; }
        public string PortSetName { get; set; }
        public List<string> PortSetPortInfo { get; set; }
        public int PortSetPortTotal { get; set; }
        public string PortSetType { get; set; }
        public int? LunMappings { get; set; }
    }
}
