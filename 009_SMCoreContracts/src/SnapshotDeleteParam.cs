namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// SnapshotDeleteParams
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.ComponentModel.DesignerCategory("code")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SnapshotDeleteParam
    {
        #region Members

        private SnapshotLocator snapshotLocatorField;

        private System.Nullable<System.Boolean> forceDeleteField;

        private bool forceDeleteFieldSpecified;

        private bool deleteAssociatedSnapshotsField;

        private bool deleteAssociatedSnapshotsFieldSpecified;

        private bool bSnapShotNoErrorField;

        private bool bSnapShotNoErrorFieldSpecified;

        #endregion

        #region Properties

        [XmlElement(IsNullable = true, Order = 0)]
        public SnapshotLocator SnapshotLocator
        {
            get
            {
                return this.snapshotLocatorField;
            }
            set
            {
                this.snapshotLocatorField = value;
            }
        }

        [XmlElement(IsNullable = true, Order = 1)]
        public System.Nullable<bool> ForceDelete
        {
            get
            {
                return this.forceDeleteField;
            }
            set
            {
                this.forceDeleteField = value;
            }
        }

        [XmlIgnore]
        public bool ForceDeleteSpecified
        {
            get
            {
                return this.forceDeleteFieldSpecified;
            }
            set
            {
                this.forceDeleteFieldSpecified = value;
            }
        }

        [XmlElement(Order = 2)]
        public bool DeleteAssociatedSnapshots
        {
            get
            {
                return this.deleteAssociatedSnapshotsField;
            }
            set
            {
                this.deleteAssociatedSnapshotsField = value;
            }
        }

        [XmlIgnore]
        public bool DeleteAssociatedSnapshotsSpecified
        {
            get
            {
                return this.deleteAssociatedSnapshotsFieldSpecified;
            }
            set
            {
                this.deleteAssociatedSnapshotsFieldSpecified = value;
            }
        }

        [XmlElement(Order = 3)]
        public bool bSnapShotNoError
        {
            get
            {
                return this.bSnapShotNoErrorField;
            }
            set
            {
                this.bSnapShotNoErrorField = value;
            }
        }

        [XmlIgnore]
        public bool bSnapShotNoErrorSpecified
        {
            get
            {
                return this.bSnapShotNoErrorFieldSpecified;
            }
            set
            {
                this.bSnapShotNoErrorFieldSpecified = value;
            }
        }

        #endregion
    }
}
