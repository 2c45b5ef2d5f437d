using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace SMCoreContracts.Virtualization
{
    /// <summary>
    /// Controller Attributes from an MSCS resource type
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable()]
    [XmlType]
    public class ControllerAttributes
    {
        /// <summary>
        /// The name of the PublicNetwork on the cluster
        /// </summary>
        [DataMember]
        [XmlElement(IsNullable=true,Order=0)]
        public string Name { get; set; }

        /// <summary>
        /// THe Location of the ControllerAttribute (this can be used to map back to a controller object)
        /// </summary>
        [DataMember]
        [XmlElement(IsNullable=true, Order=1)]
        public string Location { get; set; }     
    }

    /// <summary>
    /// Unlike ControllerAttributes, this contract keeps the default data contract namespace because
    /// no Namespace is given.
    /// </summary>
    [DataContract]
    [Serializable()]
    public class CSVAttributes
    {
        /// <summary>
        /// The path to where the CSV is mount at (if mounted)
        /// </summary>
        [DataMember]
        public string ReparsePoint { get; set; }


        /// <summary>
        /// The globally unique volume name 
        /// </summary>
        [DataMember]
        public string VolumeName { get; set; }


        /// <summary>
        /// The cluster computer name for this CSV node
        /// </summary>
        [DataMember]
        public string CoordinatingNode { get; set; }        
    }



}
