namespace SMCoreContracts
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Object returned from SetRetentionPolicyRule
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.568")]
    [System.Diagnostics.DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class RelationshipRetentionPolicyRuleInfo
    {
        #region Members

        private SnapMirrorRelationship snapMirrorRelationshipField;

        private SDMessage resultField;

        private RetentionPolicyRule[] retentionPolicyRulesField;

        private string retentionPolicyNameField;
        #endregion

        #region Properties

        /// <summary>
        /// Destination relationship of target<sourceLocationRegex, destinationLocationRegex>
        /// </summary>
        [XmlElement(IsNullable = true, Order = 0)]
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

        /// <summary>
        /// Result of the operation.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 1)]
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
        /// New RetentionPolicyRules for the retantion policy in context.
        /// </summary>
        [XmlArray(IsNullable = true, Order = 2)]
        public RetentionPolicyRule[] RetentionPolicyRules
        {
            get
            {
                return this.retentionPolicyRulesField;
            }
            set
            {
                this.retentionPolicyRulesField = value;
            }
        }

        /// <summary>
        /// Name of the policy from which the rule was set or removed.
        /// </summary>
        [XmlElement(IsNullable = true, Order = 3)]
        public string RetentionPolicyName
        {
            get
            {
                return this.retentionPolicyNameField;
            }
            set
            {
                this.retentionPolicyNameField = value;
            }
        }

        #endregion
    }
}
