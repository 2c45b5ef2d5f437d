namespace SMCoreContracts
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// information about snapmirror status.
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class StorageSystemVolumeSnapMirrorStatus
    {
        #region Members

        private StorageVolume storageVolumeField;

        private bool bSnapMirrorOnField;

        private SnapMirrorRelationshipStatus[] snapMirrorRelationshipStatusField;

        private SDMessage messageField;

        #endregion

        #region Properties

        [XmlElement(Order = 0)]
        public StorageVolume StorageVolume
        {
            get
            {
                return this.storageVolumeField;
            }
            set
            {
                this.storageVolumeField = value;
            }
        }

        [XmlElement(Order = 1)]
        public bool bSnapMirrorOn
        {
            get
            {
                return this.bSnapMirrorOnField;
            }
            set
            {
                this.bSnapMirrorOnField = value;
            }
        }

        [XmlArray(IsNullable = true, Order = 2)]
        public SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus
        {
            get
            {
                return this.snapMirrorRelationshipStatusField;
            }
            set
            {
                this.snapMirrorRelationshipStatusField = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 3)]
        public SDMessage Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
            }
        }

        #endregion
    }
}
