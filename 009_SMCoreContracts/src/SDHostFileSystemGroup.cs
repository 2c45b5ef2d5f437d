namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// With IsNullable set, XmlSerializer writes a null HostFileSystems as an element marked
    /// xsi:nil rather than omitting it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [XmlType]
    public class SDHostFileSystemGroup : SmObject
    {
        /// <summary>
        /// Gets or sets the DataMembers which are included by default in to the xml output
        /// and are optional in deserializing the xml
        /// </summary>
        [DataMember(Order = 0)]
        [XmlElement(Order = 0, IsNullable = true)]
        public List<SDStorageFootprint> HostFileSystems { get; set; }
    }
}
