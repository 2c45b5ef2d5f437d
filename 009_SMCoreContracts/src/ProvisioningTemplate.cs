/*
 * Holds a named, described set of provisioning settings in serializable form; a template can carry
 * settings for several kinds of storage entity in one list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// A template holds the storage provisioning
    /// parameters used for provisioning a storage
    /// entity.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProvisioningTemplate
    {    
        [DataMember]
        public string TemplateName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Nullable<DateTime> CreationTime { get; set; }

        [DataMember]
        public Nullable<DateTime> ModificationTime { get; set; }

        [DataMember]
        public List<ProvisioningSettings> Settings { get; set; }

        /// <summary>
        /// Starts with an empty Settings list; name, description and both times stay null.
        /// </summary>
        public ProvisioningTemplate()
        {
            Settings = new List<ProvisioningSettings>();
        }

        public ProvisioningTemplate(string name, string description, DateTime creationTime, List<ProvisioningSettings> settings)
        {
            TemplateName = name;
            Description = description;
            // The DateTime converts implicitly to a Nullable with HasValue true; ModificationTime
            // is not set by either constructor and stays null.
            CreationTime = creationTime;
            // Stores the caller's list reference as is, so Settings is null if null is passed and
            // later changes to that list show up here.
            Settings = settings;
        }
    }
}
