namespace SMCoreContracts
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Object returned from SetRetentionPolicyRuleResult
    /// </summary>
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.568")]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SetRetentionPolicyRuleResult
    {
        #region Members

        private SDMessage resultField;

        private SnapMirrorRelationship snapMirrorRelationshipField;
        #endregion

        #region Properties

        /// <summary>
        /// If null - operation was successful, otherwise contains error
        /// </summary>
        [XmlElement(IsNullable = true, Order = 0)]
        public SDMessage Result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        /// <summary>
        /// Destination relationship of target(sourceLocationRegex, destinationLocationRegex)
        /// </summary>
        [XmlElement(IsNullable = true, Order = 1)]
        public SnapMirrorRelationship SnapMirrorRelationship
        {
            get
            {
                return this.snapMirrorRelationshipField;
            }
            set
            {
                this.snapMirrorRelationshipField = value;
            }
        }

        #endregion
    }
}
