namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Base members serialize first, so these Order values count within this class only. DataPaths
    /// starts null.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [System.Xml.Serialization.XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDNASDir : SDStorageResource
    {
        /// <summary>
        /// Gets or Sets ExportPath for NAS Filesystem containing the dir
        /// </summary>
        [DataMember(Order = 0)]
        public string ExportPath { get; set; }

        /// <summary>
        /// Gets or Sets the DataPath for which need to create DirectorySybmbolic links for this dir
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmDataPath> DataPaths { get; set; }

    }
}
