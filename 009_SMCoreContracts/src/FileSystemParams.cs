namespace SMCoreContracts {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class FileSystemParams {
        
        private FileSystemType fileSystemTypeField;
        
        private bool fileSystemTypeFieldSpecified;
        
        private string[] mountPathsField;
        
        private ulong sizeField;
        
        private bool sizeFieldSpecified;
        
        private bool expandableField;
        
        private bool expandableFieldSpecified;
        
        private string mountOptionStringField;
        
        private ConfigurationParam[] optionsField;
        
        private bool persistField;

        private bool persistFieldSpecified;

        private string labelField;

        private System.Nullable<uint> allocationUnitSizeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FileSystemType FileSystemType {
            get {
                return this.fileSystemTypeField;
            }
            set {
                this.fileSystemTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FileSystemTypeSpecified {
            get {
                return this.fileSystemTypeFieldSpecified;
            }
            set {
                this.fileSystemTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
        public string[] MountPaths {
            get {
                return this.mountPathsField;
            }
            set {
                this.mountPathsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ulong Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SizeSpecified {
            get {
                return this.sizeFieldSpecified;
            }
            set {
                this.sizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool Expandable {
            get {
                return this.expandableField;
            }
            set {
                this.expandableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpandableSpecified {
            get {
                return this.expandableFieldSpecified;
            }
            set {
                this.expandableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string MountOptionString {
            get {
                return this.mountOptionStringField;
            }
            set {
                this.mountOptionStringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        public ConfigurationParam[] Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool Persist {
            get {
                return this.persistField;
            }
            set {
                this.persistField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PersistSpecified {
            get {
                return this.persistFieldSpecified;
            }
            set {
                this.persistFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public System.Nullable<uint> AllocationUnitSize {
            get {
                return this.allocationUnitSizeField;
            }
            set {
                this.allocationUnitSizeField = value;
            }
        }
    }
}
