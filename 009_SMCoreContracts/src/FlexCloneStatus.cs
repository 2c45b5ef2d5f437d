namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Flex Clone Status in ONTAP
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.ComponentModel.DesignerCategory("code")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class FlexCloneStatus
    {
        #region Members

        private string mountPointField;

        private string storageSystemNameField;

        private string storageVolumeNameField;

        private int cloneStatusField;

        private SDMessage messageField;

        #endregion

        #region Properties

        /// <summary>
        /// Mount Point where the volume is in frozen state.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 0)]
        public string MountPoint
        {
            get
            {
                return this.mountPointField;
            }
            set
            {
                this.mountPointField = value;
            }
        }

        /// <summary>
        /// Storage System name.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 1)]
        public string StorageSystemName
        {
            get
            {
                return this.storageSystemNameField;
            }
            set
            {
                this.storageSystemNameField = value;
            }
        }

        /// <summary>
        /// Storage Volume Name.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 2)]
        public string StorageVolumeName
        {
            get
            {
                return this.storageVolumeNameField;
            }
            set
            {
                this.storageVolumeNameField = value;
            }
        }

        /// <summary>
        /// FlexClone Status. 0 - Message contained more information on the clone process. Most likely a failure
        /// 1 - if clones are done.
        /// </summary>
        [XmlElement(Order = 3)]
        public int CloneStatus
        {
            get
            {
                return this.cloneStatusField;
            }
            set
            {
                this.cloneStatusField = value;
            }
        }

        /// <summary>
        /// Contains result on ONTAP's flexClone task status.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 4)]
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
