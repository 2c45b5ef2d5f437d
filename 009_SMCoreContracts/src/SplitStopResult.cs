using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [XmlType]
    public class SplitStopResult 
    {
        private string resourceNameField;
        private bool stoppedField;
        private int percentCompleteField;
        private SDMessage messageField;

        public SplitStopResult()
        {
            this.Message = new SDMessage();
            this.Message.SDError = 0;
            this.Stopped = true;
        }

        [XmlElement(Order = 0)]
        public string ResourceName
        {
            get { return resourceNameField; }
            set { resourceNameField = value; }
        }

        [XmlElement(Order = 1)]
        public bool Stopped
        {
            get { return stoppedField; }
            set { stoppedField = value; }
        }

        [XmlElement(Order = 2)]
        public int PercentComplete
        {
            get { return percentCompleteField; }
            set { percentCompleteField = value; }
        }

        [XmlElement(Order = 3)]
        public SDMessage Message
        {
            get { return messageField; }
            set { messageField = value; }
        }
    }
}
