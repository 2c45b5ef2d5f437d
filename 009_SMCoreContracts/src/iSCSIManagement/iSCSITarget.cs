/*
 * Describes an iSCSI target and the portals it can be reached through, and makes both sortable:
 * targets by TargetNodeAddress and portals by IpAddress.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts.iSCSIManagement
{
    [DataContract]
    [Serializable]
    public class iSCSITarget : IComparable<iSCSITarget>
    {
        [DataMember]
        public string TargetNodeAddress { get; set; }

        [DataMember]
        public string ControllerName { get; set; }

        [DataMember]
        public List<iSCSITargetPortal> iSCSITargetPortals { get; set; }


        /// <summary>
        /// A null TargetNodeAddress on this object, or a null argument, throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(iSCSITarget iSCSITarget)
        {
            return this.TargetNodeAddress.CompareTo(iSCSITarget.TargetNodeAddress);
        }
    }

    [DataContract]
    [Serializable]
    public class iSCSITargetPortal : IComparable<iSCSITargetPortal>
    {
        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public int? IpPort { get; set; }

        [DataMember]
        public int? TpgroupTag { get; set; }

        [DataMember]
        public string TpgroupName { get; set; }

        [DataMember]
        public string ControllerName { get; set; }

        #region overrides

        public int CompareTo(iSCSITargetPortal iSCSITargetPortal)
        {
            return this.IpAddress.CompareTo(iSCSITargetPortal.IpAddress);
        }
        #endregion
    }
}
