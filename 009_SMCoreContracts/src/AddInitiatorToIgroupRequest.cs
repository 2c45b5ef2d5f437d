/*
 * Carries the input for adding initiators to a named igroup on a storage system. The data contract
 * serializer reads and writes it through its DataMember properties.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class AddInitiatorToIgroupRequest : SmRequestBase
    {
        [DataMember]
        public Boolean ValidateInitiators { get; set; }
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public List<string> Initiators { get; set; }
        [DataMember]
        public String StorageSystem { get; set; }

        public AddInitiatorToIgroupRequest()
        {
        }

        public AddInitiatorToIgroupRequest(SmRequestBase smRequestBase) : base(smRequestBase)
        { }

        /// <summary>
        /// The initiators list is stored by reference, not copied. ValidateInitiators defaults to
        /// false when the caller leaves it out. The base request is built with its parameterless
        /// constructor.
        /// </summary>
        public AddInitiatorToIgroupRequest(string name, List<string> initiators, string storageSystem, Boolean validate = false)
        {
            this.Name = name;
            this.Initiators = initiators;
            this.StorageSystem = storageSystem;
            this.ValidateInitiators = validate;
        }
    }
}
