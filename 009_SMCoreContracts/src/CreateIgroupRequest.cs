/*
 * Holds the settings for creating an igroup on a storage system: its name, protocol, type, portset
 * and starting initiators.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class CreateIgroupRequest : SmRequestBase
    {
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String Protocol { get; set; }
        [DataMember]
        public List<string> Initiators { get; set; }
        [DataMember]
        public String Type { get; set; }
        [DataMember]
        public String Portset { get; set; }
        [DataMember]
        public String StorageSystem { get; set; }

        /// <summary>
        /// Both constructors start Initiators as an empty list, so callers can add to it at once.
        /// The other fields stay null until set.
        /// </summary>
        public CreateIgroupRequest()
        {
            this.Initiators = new List<string>();
        }
        public CreateIgroupRequest(String Name)
        {
            this.Name = Name;
            this.Initiators = new List<string>();
        }
    }
}
