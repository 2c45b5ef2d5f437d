namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Storage Volume Information Class. Updated to be used by FSAg component.
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class StorageVolumeInfo1
    {
        #region Members

        private string nameField;

        private VolumeState stateField;

        private string uuidField;

        private ulong availableSizeField;

        private bool bIsItCloneField;

        private CloneParentInfo parentInfoField;

        #endregion

        #region Properties

        /// <summary>
        /// Name of the volume
        /// </summary>
        [XmlElement(Order = 0)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <summary>
        /// State of the Volume
        /// </summary>
        [XmlElement(Order = 1)]
        public VolumeState state
        {
            get
            {
                return this.stateField;
            }
            set
            {
                this.stateField = value;
            }
        }

        /// <summary>
        /// UUID of the volume
        /// </summary>
        [XmlElement(Order = 2)]
        public string uuid
        {
            get
            {
                return this.uuidField;
            }
            set
            {
                this.uuidField = value;
            }
        }

        /// <summary>
        /// Available Size in GBytes.
        /// </summary>
        [XmlElement(Order = 3)]
        public ulong availableSize
        {
            get
            {
                return this.availableSizeField;
            }
            set
            {
                this.availableSizeField = value;
            }
        }

        /// <summary>
        /// Flag to indicate if this is a clone volume or not.
        /// </summary>
        [XmlElement(Order = 4)]
        public bool bIsItClone
        {
            get
            {
                return this.bIsItCloneField;
            }
            set
            {
                this.bIsItCloneField = value;
            }
        }

        /// <summary>
        /// Structure containing details for cloned volume's parent
        /// volume/snapshot combination.
        /// </summary>
        [XmlElement(Order = 5)]
        public CloneParentInfo parentInfo
        {
            get
            {
                return this.parentInfoField;
            }
            set
            {
                this.parentInfoField = value;
            }
        }

        #endregion
    }
}
