/*
 * Base data contract for virtual resources, holding a type and a name. The KnownType attributes
 * let DataContractSerializer carry VirtualMachine and VirtualDisk instances where
 * SDVirtualResource is the declared type. Any further subclass needs its own KnownType entry here
 * to serialize that way.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;


    [Serializable]
    [DataContract]
    [KnownType(typeof(VirtualMachine))]
    [KnownType(typeof(VirtualDisk))]
    public class SDVirtualResource
    {
         #region "Data Contract Members"

         [DataMember]
         public SDVirtualResourceType Type { get; set; }

         [DataMember]
         public string Name { get; set; }

         #endregion

        #region Constructor(s)

        public SDVirtualResource()
        {
        }

        public SDVirtualResource(SDVirtualResourceType type, string name)
        {
            Type = type;
            Name = name;
        }

        #endregion Constructor(s)
    }
}
