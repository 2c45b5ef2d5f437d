using System;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    public class SplitEstimateResult
    {
        private string resourceNameField;
        private SDMessage messageField;
        private string ownedSpaceField;
        private string sharedSpaceField;
        private string requiredSpaceField;
        private string availableSpaceField;
        private string containerField;

        public SplitEstimateResult()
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

        [XmlElement(IsNullable = true, Order = 1)]
        public SDMessage Message
        {
            get { return messageField; }
            set { messageField = value; }
        }

        [XmlElement(DataType = "positiveInteger", Order = 2)]
        public string OwnedSpace
        {
            get { return ownedSpaceField; }
            set { ownedSpaceField = value; }
        }

        [XmlElement(DataType = "positiveInteger", Order = 3)]
        public string SharedSpace
        {
            get { return sharedSpaceField; }
            set { sharedSpaceField = value; }
        }

        [XmlElement(DataType = "positiveInteger", Order = 4)]
        public string RequiredSpace
        {
            get { return requiredSpaceField; }
            set { requiredSpaceField = value; }
        }

        [XmlElement(DataType = "positiveInteger", Order = 5)]
        public string AvailableSpace
        {
            get { return availableSpaceField; }
            set { availableSpaceField = value; }
        }

        /// <summary>
        /// Property to return owned space in GB string
        /// </summary>
        public string OwnedSpaceInGB 
        { 
            get
            {
                double doubleValue = 0;
                if (double.TryParse(ownedSpaceField, out doubleValue))
                {
                    doubleValue = doubleValue / (1024 * 1024 *1024);
                    return string.Format("{0} GB", doubleValue);
                }
                return "";
            }
        }

        /// <summary>
        /// Property to return shared space in GB string
        /// </summary>
        public string SharedSpaceInGB
        {
            get
            {
                double doubleValue = 0;
                if (double.TryParse(sharedSpaceField, out doubleValue))
                {
                    doubleValue = doubleValue / (1024 * 1024 * 1024);
                    return string.Format("{0} GB", doubleValue);
                }
                return "";
            }
        }

        /// <summary>
        /// Property to return required space in GB string
        /// </summary>
        public string RequiredSpaceInGB
        {
            get
            {
                double doubleValue = 0;
                if (double.TryParse(requiredSpaceField, out doubleValue))
                {
                    doubleValue = doubleValue / (1024 * 1024 * 1024);
                    return string.Format("{0} GB", doubleValue);
                }
                return "";
            }
        }

        /// <summary>
        /// Property to return available space in GB string
        /// </summary>
        public string AvailableSpaceInGB
        {
            get
            {
                double doubleValue = 0;
                if (double.TryParse(availableSpaceField, out doubleValue))
                {
                    doubleValue = doubleValue / (1024 * 1024 * 1024);
                    return string.Format("{0} GB", doubleValue);
                }
                return "";
            }
        }

        [XmlElement(Order = 6)]
        public string Container
        {
            get { return containerField; }
            set { containerField = value; }
        }

    }
}
