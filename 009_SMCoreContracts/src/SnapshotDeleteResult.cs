using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SnapshotDeleteResult
    {

        private SnapshotLocator snapshotField;

        private SDMessage messageField;

        private bool queuedForDeletionField;

        private bool queuedForDeletionFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public bool QueuedForDeletion
        {
            get
            {
                return this.queuedForDeletionField;
            }
            set
            {
                this.queuedForDeletionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QueuedForDeletionSpecified
        {
            get
            {
                return this.queuedForDeletionFieldSpecified;
            }
            set
            {
                this.queuedForDeletionFieldSpecified = value;
            }
        }
    }
}
