namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Class containing storage snapshot capability.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class StorageSnapshotCapability
    {
        #region Members

        private string storageSystemNameField;

        private System.Nullable<System.Boolean> canUseConsistencyGroupField;

        private System.Nullable<System.Boolean> canRestorePartialFileField;

        #endregion

        #region Properties

        /// <summary>
        /// StorageSystemName
        /// </summary>
        [XmlElement(IsNullable = true, Order = 0)]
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
        /// Whether or not consistency groups are supported.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 1)]
        public System.Nullable<bool> CanUseConsistencyGroup
        {
            get
            {
                return this.canUseConsistencyGroupField;
            }
            set
            {
                this.canUseConsistencyGroupField = value;
            }
        }

        /// <summary>
        /// Whether or not volumes can restore a specific file from within a
        /// snapshot.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 2)]
        public System.Nullable<bool> CanRestorePartialFile
        {
            get
            {
                return this.canRestorePartialFileField;
            }
            set
            {
                this.canRestorePartialFileField = value;
            }
        }

        #endregion
    }
}
