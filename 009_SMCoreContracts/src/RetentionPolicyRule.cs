using System;
using System.Text;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.568")]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType]
    public class RetentionPolicyRule
    {
        private string snapLabelField;
        private string numberOfSnapsToKeepField;
        private bool? preserveSnapsField;
        private bool preserveSnapsFieldSpecified;
        private string warnThresholdField;
        private string snapMirrorPolicyField;

        public RetentionPolicyRule()
        {
        }

        [XmlElement(IsNullable = true, Order = 0)]
        public string SnapLabel
        {
            get { return snapLabelField; }
            set { snapLabelField = value; }
        }

        [XmlElement(DataType = "integer", IsNullable = true, Order = 1)]
        public string NumberOfSnapsToKeep
        {
            get { return numberOfSnapsToKeepField; }
            set { numberOfSnapsToKeepField = value; }
        }

        [XmlElement(IsNullable = true, Order = 2)]
        public bool? PreserveSnaps
        {
            get { return preserveSnapsField; }
            set { preserveSnapsField = value; }
        }

        [XmlIgnore]
        public bool PreserveSnapsSpecified
        {
            get { return preserveSnapsFieldSpecified; }
            set { preserveSnapsFieldSpecified = value; }
        }

        [XmlElement(DataType = "integer", IsNullable = true, Order = 3)]
        public string WarnThreshold
        {
            get { return warnThresholdField; }
            set { warnThresholdField = value; }
        }

        [XmlElement(IsNullable = true, Order = 4)]
        public string SnapMirrorPolicy
        {
            get { return snapMirrorPolicyField; }
            set { snapMirrorPolicyField = value; }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if(!string.IsNullOrEmpty(this.SnapLabel))
            {
                builder.AppendFormat("SnapMirror Label: {0},", this.SnapLabel);
                if (!string.IsNullOrEmpty(this.NumberOfSnapsToKeep))
                    builder.AppendFormat("\tKeep: {0},", this.NumberOfSnapsToKeep);
                 builder.AppendFormat("\tPreserve: {0},", (this.PreserveSnaps.HasValue && this.PreserveSnaps.Value) ? "true" : "false");
                if(!string.IsNullOrEmpty(this.WarnThreshold))
                    builder.AppendFormat("\tWarn: {0}", this.WarnThreshold);
            }
            else if (!string.IsNullOrEmpty(this.SnapMirrorPolicy))
            {
                builder.AppendFormat("Not rules for policy {0}", this.SnapMirrorPolicy);
            }
            else
            {
                builder.AppendFormat("Policy rule is empty.");
            }
            return builder.ToString();
        }

    }
}
