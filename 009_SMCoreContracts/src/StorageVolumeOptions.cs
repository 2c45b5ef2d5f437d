namespace SMCoreContracts
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public partial class StorageVolumeOptions {
        
        private string volumeNameField;
        
        private string qTreeNameField;
        
        private bool snapMirrorDestField;
        
        private bool snapMirrorDestFieldSpecified;
        
        private bool snapMirDestBrokenField;
        
        private bool snapMirDestBrokenFieldSpecified;
        
        private bool snapMirDestSFSRField;
        
        private bool snapMirDestSFSRFieldSpecified;
        
        private bool snapMirSyncDestField;
        
        private bool snapMirSyncDestFieldSpecified;
        
        private bool snapVaultPrimaryField;
        
        private bool snapVaultPrimaryFieldSpecified;
        
        private bool snapshotScheduledField;
        
        private bool snapshotScheduledFieldSpecified;
        
        private bool flexCloneEnabledField;
        
        private bool flexCloneEnabledFieldSpecified;
        
        private bool createUnicodeField;
        
        private bool createUnicodeFieldSpecified;
        
        private bool convertUnicodeField;
        
        private bool convertUnicodeFieldSpecified;
        
        private bool nosnapdirField;
        
        private bool nosnapdirFieldSpecified;
        
        private ulong maxExpandSizeSnapField;
        
        private bool maxExpandSizeSnapFieldSpecified;
        
        private ulong maxExpandSizeNoSnapField;
        
        private bool maxExpandSizeNoSnapFieldSpecified;
        
        private ulong minExpandSizeField;
        
        private bool minExpandSizeFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string VolumeName {
            get {
                return this.volumeNameField;
            }
            set {
                this.volumeNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string QTreeName {
            get {
                return this.qTreeNameField;
            }
            set {
                this.qTreeNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool SnapMirrorDest {
            get {
                return this.snapMirrorDestField;
            }
            set {
                this.snapMirrorDestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SnapMirrorDestSpecified {
            get {
                return this.snapMirrorDestFieldSpecified;
            }
            set {
                this.snapMirrorDestFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool SnapMirDestBroken {
            get {
                return this.snapMirDestBrokenField;
            }
            set {
                this.snapMirDestBrokenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SnapMirDestBrokenSpecified {
            get {
                return this.snapMirDestBrokenFieldSpecified;
            }
            set {
                this.snapMirDestBrokenFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool SnapMirDestSFSR {
            get {
                return this.snapMirDestSFSRField;
            }
            set {
                this.snapMirDestSFSRField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SnapMirDestSFSRSpecified {
            get {
                return this.snapMirDestSFSRFieldSpecified;
            }
            set {
                this.snapMirDestSFSRFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool SnapMirSyncDest {
            get {
                return this.snapMirSyncDestField;
            }
            set {
                this.snapMirSyncDestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SnapMirSyncDestSpecified {
            get {
                return this.snapMirSyncDestFieldSpecified;
            }
            set {
                this.snapMirSyncDestFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool SnapVaultPrimary {
            get {
                return this.snapVaultPrimaryField;
            }
            set {
                this.snapVaultPrimaryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SnapVaultPrimarySpecified {
            get {
                return this.snapVaultPrimaryFieldSpecified;
            }
            set {
                this.snapVaultPrimaryFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool SnapshotScheduled {
            get {
                return this.snapshotScheduledField;
            }
            set {
                this.snapshotScheduledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SnapshotScheduledSpecified {
            get {
                return this.snapshotScheduledFieldSpecified;
            }
            set {
                this.snapshotScheduledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool FlexCloneEnabled {
            get {
                return this.flexCloneEnabledField;
            }
            set {
                this.flexCloneEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FlexCloneEnabledSpecified {
            get {
                return this.flexCloneEnabledFieldSpecified;
            }
            set {
                this.flexCloneEnabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool CreateUnicode {
            get {
                return this.createUnicodeField;
            }
            set {
                this.createUnicodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateUnicodeSpecified {
            get {
                return this.createUnicodeFieldSpecified;
            }
            set {
                this.createUnicodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool ConvertUnicode {
            get {
                return this.convertUnicodeField;
            }
            set {
                this.convertUnicodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConvertUnicodeSpecified {
            get {
                return this.convertUnicodeFieldSpecified;
            }
            set {
                this.convertUnicodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool Nosnapdir {
            get {
                return this.nosnapdirField;
            }
            set {
                this.nosnapdirField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NosnapdirSpecified {
            get {
                return this.nosnapdirFieldSpecified;
            }
            set {
                this.nosnapdirFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public ulong MaxExpandSizeSnap {
            get {
                return this.maxExpandSizeSnapField;
            }
            set {
                this.maxExpandSizeSnapField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxExpandSizeSnapSpecified {
            get {
                return this.maxExpandSizeSnapFieldSpecified;
            }
            set {
                this.maxExpandSizeSnapFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public ulong MaxExpandSizeNoSnap {
            get {
                return this.maxExpandSizeNoSnapField;
            }
            set {
                this.maxExpandSizeNoSnapField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxExpandSizeNoSnapSpecified {
            get {
                return this.maxExpandSizeNoSnapFieldSpecified;
            }
            set {
                this.maxExpandSizeNoSnapFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public ulong MinExpandSize {
            get {
                return this.minExpandSizeField;
            }
            set {
                this.minExpandSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinExpandSizeSpecified {
            get {
                return this.minExpandSizeFieldSpecified;
            }
            set {
                this.minExpandSizeFieldSpecified = value;
            }
        }
    }
}
