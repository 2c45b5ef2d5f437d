/*
 * Defines two data contracts. SmBackupList groups one SmObject with its list of SmBackup and an
 * SMResult. SmGetBackedupResourcesResponse returns a list of SmObject. Both expose their
 * serialized members through plain properties.
 */
using SMCoreContracts;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [KnownType(typeof(SmProtectionGroup))]
    [DataContract]
    public class SmBackupList
    {
        [DataMember]
        protected SmObject smObject;
        [DataMember]
        protected List<SmBackup> smBackups;
        /// <summary>
        /// Starts as a new SMResult, so Result is not null for objects built with new.
        /// Deserialization skips this initializer.
        /// </summary>
        [DataMember]
        protected SMResult smResult = new SMResult();

        public SMResult Result
        {
            get { return smResult; }
            set { smResult = value; }
        }

        public SmObject AppObject
        {
            get { return smObject; }
            set { smObject = value; }
        }

        public List<SmBackup> Backups
        {
            get { return smBackups; }
            set { smBackups = value; }
        }
    }

    [DataContract]
    public class SmGetBackedupResourcesResponse : SmResponse
    {
        /// <summary>
        /// The empty list applies when the response is built with new. DataContractSerializer does
        /// not run this constructor, so after deserialization the list comes only from the payload.
        /// </summary>
        public SmGetBackedupResourcesResponse()
        {
            Resources = new List<SmObject>();
        }

        [DataMember]
        public List<SmObject> Resources { get; set; }
    }
}
