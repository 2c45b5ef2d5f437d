using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType]
    public class SplitStatusResult 
    {
        private string resourceNameField;
        private int percentCompleteField;
        private int totalBlocksField;
        private int blocksDoneField;
        private SDMessage messageField;
        private string jobIdField;

        public SplitStatusResult()
        {
            this.Message = new SDMessage();
            this.Message.SDError = 0;
        }

        [XmlElement(Order = 0)]
        public string ResourceName
        {
            get { return resourceNameField; }
            set { resourceNameField = value; }
        }

        [XmlElement(Order = 1)]
        public int PercentComplete
        {
            get { return percentCompleteField; }
            set { percentCompleteField = value; }
        }

        [XmlElement(Order = 2)]
        public int TotalBlocks
        {
            get { return totalBlocksField; }
            set { totalBlocksField = value; }
        }

        [XmlElement(Order = 3)]
        public int BlocksDone
        {
            get { return blocksDoneField; }
            set { blocksDoneField = value; }
        }

        [XmlElement(Order = 4)]
        public SDMessage Message
        {
            get { return messageField; }
            set { messageField = value; }
        }

        [XmlElement(IsNullable = true, Order = 5)]
        public string JobId
        {
            get { return jobIdField; }
            set { jobIdField = value; }
        }
    }
}
