namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Aggregate information class implementation.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class AggregateInfo
    {
        #region Members

        private string nameField;

        private string uuidField;

        private ulong availablesizeField;

        private ulong totalsizeField;

        private AggregateState stateField;

        private AggregateType typeField;

        #endregion

        #region Properties

        /// <summary>
        /// Name of the Aggregate.
        /// </summary>
        [XmlElement(Order = 0)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <summary>
        /// UUID of the Aggregate.
        /// </summary>
        [XmlElement(Order = 1)]
        public string uuid
        {
            get
            {
                return this.uuidField;
            }
            set
            {
                this.uuidField = value;
            }
        }

        /// <summary>
        /// Available size of the Aggregate.
        /// </summary>
        [XmlElement(ElementName = "availablesize", Order = 2)]
        public ulong Availablesize
        {
            get
            {
                return this.availablesizeField;
            }
            set
            {
                this.availablesizeField = value;
            }
        }

        /// <summary>
        /// Total size of the Aggregate.
        /// </summary>
        [XmlElement(Order = 3)]
        public ulong totalsize
        {
            get
            {
                return this.totalsizeField;
            }
            set
            {
                this.totalsizeField = value;
            }
        }

        /// <summary>
        /// State of the Aggregate.
        /// </summary>
        [XmlElement(Order = 4)]
        public AggregateState state
        {
            get
            {
                return this.stateField;
            }
            set
            {
                this.stateField = value;
            }
        }

        /// <summary>
        /// Type of the Aggregate.
        /// </summary>
        [XmlElement(Order = 5)]
        public AggregateType type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        #endregion
    }
}
