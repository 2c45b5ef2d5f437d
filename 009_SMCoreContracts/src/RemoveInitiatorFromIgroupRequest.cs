/*
 * Carries the input for removing initiators from a named igroup on a storage system, using the
 * add-initiator request as its base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;
using System.Web;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class RemoveInitiatorFromIgroupRequest : AddInitiatorToIgroupRequest
    {
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public List<string> Initiators { get; set; }
        [DataMember]
        public String StorageSystem { get; set; }

        public RemoveInitiatorFromIgroupRequest()
        {
        }

        /// <summary>
        /// Runs the base parameterless constructor. ValidateInitiators is not set here and keeps
        /// its default of false.
        /// </summary>
        public RemoveInitiatorFromIgroupRequest(string name, List<string> initiators, string storageSystem)
        {
            this.Name = name;
            this.Initiators = initiators;
            this.StorageSystem = storageSystem;
        }
    }
}
