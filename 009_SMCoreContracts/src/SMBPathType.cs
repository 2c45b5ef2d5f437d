/*
 * Names three kinds of SMB path, a share, a file and a directory, numbered 0 to 2 for both XML and
 * data-contract serialization.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [XmlTypeAttribute()]
    [DataContractAttribute()]
    public enum SMBPathType : int
    {
        [EnumMember]
        SMBShare,
        [EnumMember]
        SMBFile,
        [EnumMember]
        SMBDir,
    }
}
