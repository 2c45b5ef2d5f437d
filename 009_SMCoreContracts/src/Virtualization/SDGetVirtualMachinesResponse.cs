/*
 * Returns the outcome of a virtual machine query as an SDMessage plus the list of machines found.
 * The parameterless constructor leaves both null. The two-argument constructor stores the given
 * list reference itself, so later changes to that list show in the response.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [Serializable]
    [DataContract]
    public class SDGetVirtualMachinesResponse
    {
        #region "Service Operations Data Contract"

        [DataMember]
        public SDMessage Message { get; set; }

        [DataMember]
        public List<VirtualMachine> VirtualMachines { get; set; }
        
        #endregion
        #region Constructor(s)

        public SDGetVirtualMachinesResponse()
        {
        }

        public SDGetVirtualMachinesResponse(SDMessage message, List<VirtualMachine> virtualMachines)
        {
            this.Message = message;
            this.VirtualMachines = virtualMachines;
        }

        #endregion Constructor(s)
    }
}
