/*
 * Data contracts for reading, changing and removing retention policy rules on a named storage
 * system. Each request derives from SmRequestBase and carries the system name plus rules or policy
 * names. Each response derives from SmResponseBase and returns a status message with a list of
 * rules. Set requests wrap each rule in an operation whose flag picks add or delete, while the
 * remove request lists its rules directly. None of these contracts names a namespace, so the data
 * contract default built from the CLR namespace applies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    [Serializable()]
    public class GetRetentionPolicyRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public List<string> PolicyNames { get; set;} //if null or no elements, will return all records

        public GetRetentionPolicyRequest(): base()
        {
        }

        public GetRetentionPolicyRequest(string storageSystem, List<string> policyNames) : base()
        {
            StorageSystem = storageSystem;
            PolicyNames = policyNames;
        }
    }

    [DataContract]
    [Serializable()]
    public class GetRetentionPolicyResponse : SmResponseBase
    {
        /// <summary>
        /// Result carries no DataMember, so the data contract serializer leaves it out and only
        /// PolicyRules travels in that form; the same holds for the other two responses.
        /// </summary>
        public SDMessage Result { get; set; }
        [DataMember]
        public List<RetentionPolicyRule> PolicyRules { get; set; }

        public GetRetentionPolicyResponse() : base()
        {
            // PolicyRules stays null after this constructor, unlike the set response, which starts
            // with an empty list.
            Result = new SDMessage();      
        }

        public GetRetentionPolicyResponse(SDMessage result, List<RetentionPolicyRule> policyRules) : base()
        {
            Result = result;
            PolicyRules = policyRules;
        }
    }

    [DataContract]
    [Serializable()]
    public class SetRetentionPolicyRuleRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public List<RetentionPolicyRuleOperation> PolicyRuleOps { get; set; }

        public SetRetentionPolicyRuleRequest() : base()
        {
        }
        public SetRetentionPolicyRuleRequest(string storageSystem, List<RetentionPolicyRuleOperation> policyRules) : base()
        {
            StorageSystem = storageSystem;
            PolicyRuleOps = policyRules;
        }
    }

    [DataContract]
    [Serializable()]
    public class RetentionPolicyRuleOperation
    {
        [DataMember]
        public RetentionPolicyRule PolicyRule { get; set; }
        [DataMember]
        public Nullable<Boolean> AddRule { get; set; } //true for add mode, false for delete mode

        /// <summary>
        /// A default-built operation is in delete mode, because AddRule starts as false rather than
        /// null.
        /// </summary>
        public RetentionPolicyRuleOperation()
        {
            AddRule = false;
        }

        /// <summary>
        /// addRule is a plain bool here, so an operation built this way never holds a null AddRule.
        /// </summary>
        public RetentionPolicyRuleOperation(Boolean addRule, RetentionPolicyRule policyRule)
        {
            AddRule = addRule;
            PolicyRule = policyRule;
        }
    }


    [DataContract]
    [Serializable()]
    public class SetRetentionPolicyRuleResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        [DataMember]
        public List<RetentionPolicyRule> PolicyRules { get; set; }

        public SetRetentionPolicyRuleResponse() : base()
        {
            Result = new SDMessage();
            // Starts with an empty rules list so callers can add returned rules without a null
            // check.
            PolicyRules = new List<RetentionPolicyRule>();
        }

        public SetRetentionPolicyRuleResponse(SDMessage result, List<RetentionPolicyRule> policyRules) : base()
        {
            Result = result;
            PolicyRules = policyRules;
        }
    }

    [DataContract]
    [Serializable()]
    public class RemoveRetentionPolicyRuleRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }
        [DataMember]
        public List<RetentionPolicyRule> PolicyRules { get; set; }

        public RemoveRetentionPolicyRuleRequest() : base()
        {
        }
        /// <summary>
        /// The caller's list reference is stored as given, so later changes to that list show in
        /// the request.
        /// </summary>
        public RemoveRetentionPolicyRuleRequest(string storageSystem, List<RetentionPolicyRule> policyRules)  : base()
        {
            StorageSystem = storageSystem;
            PolicyRules = policyRules;
        }
    }
    
    [DataContract]
    [Serializable()]
    public class RemoveRetentionPolicyRuleResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        [DataMember]
        public List<RetentionPolicyRule> PolicyRules { get; set; }

        public RemoveRetentionPolicyRuleResponse() : base()
        {
            Result = new SDMessage();     
        }

        public RemoveRetentionPolicyRuleResponse(SDMessage result, List<RetentionPolicyRule> policyRules) : base()
        {
            Result = result;
            PolicyRules = policyRules;
        }

    }
}
