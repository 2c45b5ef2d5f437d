/*
 * Groups a list of virtual machines. VirtualMachines has no default, so it stays null until set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmHyperVAppInstance : SmObject
    {
        [DataMember(Order = 0)]
        public List<SMHVVirtualMachine> VirtualMachines { get; set; }
    }
}
