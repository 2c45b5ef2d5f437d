namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// ConnectedResource tells the adaptation of original and
    /// clone storage resources
    /// </summary>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [System.ComponentModel.DesignerCategory("code")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class ConnectedResource
    {
        #region Members

        private StorageResourceMapping2 storageResourceMappingField;

        private SourceLunConnectInfo[] sourceLunConnectInfoField;

        private StorageSystemShare storageSystemShareField;

        #endregion

        #region Properties

        [XmlElement(Order = 0)]
        public StorageResourceMapping2 StorageResourceMapping
        {
            get
            {
                return this.storageResourceMappingField;
            }
            set
            {
                this.storageResourceMappingField = value;
            }
        }

        [XmlArray(IsNullable = true, Order = 1)]
        [XmlArrayItem("SourceLunConnectInfo", IsNullable = false)]
        public SourceLunConnectInfo[] SourceLunConnectInfo
        {
            get
            {
                return this.sourceLunConnectInfoField;
            }
            set
            {
                this.sourceLunConnectInfoField = value;
            }
        }

        [XmlElement(Order = 2)]
        public StorageSystemShare StorageSystemShare
        {
            get
            {
                return this.storageSystemShareField;
            }
            set
            {
                this.storageSystemShareField = value;
            }
        }

        #endregion
    }
}
