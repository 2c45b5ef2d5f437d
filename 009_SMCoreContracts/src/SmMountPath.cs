/*
 * Wraps a single mount path string in a public field, so SAN filesystems can serialize a list of
 * them.
 */
namespace SMCoreContracts
{
    using System;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    [Serializable]
    [DataContract(Namespace = "")]
    [XmlType]
    public class SmMountPath
    {
        [DataMember(Order = 0)]
        public string MountPath;

        public SmMountPath()
        {
        }
    }
}
