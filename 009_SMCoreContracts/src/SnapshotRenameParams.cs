using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SnapshotRenameParams
    {

        private SnapshotLocator oldSnapshotField;

        private string newSnapshotNameField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public SnapshotLocator OldSnapshot
        {
            get
            {
                return this.oldSnapshotField;
            }
            set
            {
                this.oldSnapshotField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 1)]
        public string NewSnapshotName
        {
            get
            {
                return this.newSnapshotNameField;
            }
            set
            {
                this.newSnapshotNameField = value;
            }
        }
    }
}
