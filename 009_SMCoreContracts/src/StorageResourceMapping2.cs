namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Mapping between an original storage resource and its new counterpart
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class StorageResourceMapping2
    {
        #region Members

        private SDStorageResource originalStorageResourceField;

        private SDStorageResource newStorageResourceField;

        private bool sharedField;

        private bool sharedFieldSpecified;

        #endregion

        #region Properties

        /// <summary>
        /// Original storage resource
        /// </summary>
        [XmlElement(IsNullable = true, Order = 0)]
        public SDStorageResource OriginalStorageResource
        {
            get
            {
                return this.originalStorageResourceField;
            }
            set
            {
                this.originalStorageResourceField = value;
            }
        }

        /// <summary>
        /// New storage resource
        /// </summary>
        [XmlElement(IsNullable = true, Order = 1)]
        public SDStorageResource NewStorageResource
        {
            get
            {
                return this.newStorageResourceField;
            }
            set
            {
                this.newStorageResourceField = value;
            }
        }

        [XmlElement(Order = 2)]
        public bool Shared
        {
            get
            {
                return this.sharedField;
            }
            set
            {
                this.sharedField = value;
            }
        }

        [XmlIgnore]
        public bool SharedSpecified
        {
            get
            {
                return this.sharedFieldSpecified;
            }
            set
            {
                this.sharedFieldSpecified = value;
            }
        }

        #endregion
    }
}
