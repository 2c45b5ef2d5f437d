namespace SMCoreContracts
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class SDStorageSnapshot
    {

        private SnapshotLocator snapshotField;

        private string snapshotUniqueIdField;

        private ulong creationTimeField;

        private int percentUsedField;

        private SDStorageResource[] quiescedStorageResourcesField;

        private SnapshotLocator[] snapshotsInConsistencyGroupField;

        private SDMessage messageField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public SnapshotLocator Snapshot
        {
            get
            {
                return this.snapshotField;
            }
            set
            {
                this.snapshotField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 1)]
        public string SnapshotUniqueId
        {
            get
            {
                return this.snapshotUniqueIdField;
            }
            set
            {
                this.snapshotUniqueIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public ulong CreationTime
        {
            get
            {
                return this.creationTimeField;
            }
            set
            {
                this.creationTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public int PercentUsed
        {
            get
            {
                return this.percentUsedField;
            }
            set
            {
                this.percentUsedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 4)]
        public SDStorageResource[] QuiescedStorageResources
        {
            get
            {
                return this.quiescedStorageResourcesField;
            }
            set
            {
                this.quiescedStorageResourcesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 5)]
        public SnapshotLocator[] SnapshotsInConsistencyGroup
        {
            get
            {
                return this.snapshotsInConsistencyGroupField;
            }
            set
            {
                this.snapshotsInConsistencyGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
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
    }
}
