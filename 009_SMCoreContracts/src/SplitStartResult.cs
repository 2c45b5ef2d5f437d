using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
   [Serializable]
   [System.Diagnostics.DebuggerStepThrough]
   [System.ComponentModel.DesignerCategory("code")]
   [XmlType]
   [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
   public class SplitStartResult 
   {
       private string resourceNameField;
       private SDMessage messageField;
       private string jobId;

       public SplitStartResult()
        {
            this.Message = new SDMessage();
            this.Message.SDError = 0;
            this.JobId = string.Empty;
        }

       [XmlElement(Order = 0)]
       public string ResourceName
       {
           get { return resourceNameField; }
           set { resourceNameField = value; }
       }

       [XmlElement(IsNullable = true, Order = 1)]
       public SDMessage Message
       {
           get { return messageField; }
           set { messageField = value; }
       }

       [XmlElement(IsNullable = true, Order = 2)]
       public string JobId
       {
           get { return jobId; }
           set { jobId = value; }
       }
    }
}
