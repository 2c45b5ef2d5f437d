/*
 * Pairs a host name with its initiator names and turns them into a HostInitiatorPorts object that
 * has one port per initiator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SMCoreContracts
{
    public class HostInitiatorInfo
    {
        public HostInitiatorInfo()
        {
        }

        public HostInitiatorInfo(string host, List<string> initiators)
        {
            this.Host = host;
            this.Initiators = initiators;
        }

        public string Host { get; set; }
        public List<string> Initiators { get; set; }

        /// <summary>
        /// Each initiator string becomes an SDInitiatorPort whose PortName is that string, kept in
        /// list order and with duplicates kept. For example, two initiators give a two-element
        /// InitiatorPorts array. A null Initiators list yields an empty array rather than null, and
        /// HostName is copied as is.
        /// </summary>
        public HostInitiatorPorts GetHostInitiatorPorts() 
        {
            HostInitiatorPorts hostInitiatorPorts = new HostInitiatorPorts();
            hostInitiatorPorts.HostName = this.Host;
            List<SDInitiatorPort> sdInitPorts = new List<SDInitiatorPort>();
            if (Initiators != null)
            {
                foreach (String initiator in this.Initiators)
                {
                    var sdInitiatorPort = new SDInitiatorPort();
                    sdInitiatorPort.PortName = initiator;
                    sdInitPorts.Add(sdInitiatorPort);
                }
            }
            hostInitiatorPorts.InitiatorPorts = sdInitPorts.ToArray();
            return hostInitiatorPorts;
        }
    }
}
