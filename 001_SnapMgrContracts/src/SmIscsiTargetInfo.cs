/*
 * Connection details for one iSCSI target: its name, portal addresses and port, session
 * identifier, connection count text and optional CHAP credentials.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [DataContract()]
    public class SmIscsiTargetInfo
    {
        [DataMember]
        public string iscsiId { get; set; }
        /// <summary>
        /// TargetName and TargetPortalIP are the only members marked required for data-annotation
        /// validation; the portal port is nullable and may be left unset.
        /// </summary>
        [Required(ErrorMessage = "* required")]
        [DataMember]
        public string TargetName { get; set; }
        [DataMember]
        public string SessionIdentifier { get; set; }
        [DataMember]
        public string Connections { get; set; }
        [DataMember]
        public string InitiatorPortalIP { get; set; }
        [Required(ErrorMessage = "* required")]
        [DataMember]
        public string TargetPortalIP { get; set; }
        [DataMember]
        public ushort? TargetPortalPort { get; set; }
        [DataMember]
        public bool UseChap { get; set; }
        [DataMember]
        public string ChapUsername { get; set; }
        /// <summary>
        /// DataType.Password is only a display hint for masking. The value is still a plain string
        /// member of the serialized message.
        /// </summary>
        [DataMember]
        [DataType(DataType.Password)]
        public string ChapPassword { get; set; }

    }

}
