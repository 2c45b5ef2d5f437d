/*
 * Wraps one mount point string as a serializable data contract member.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class MountInfo
    {
        [DataMember]
        public string szMountPoint;
    }
}
