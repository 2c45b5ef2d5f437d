/*
 * Checks SnapMirror retention-policy rule requests for get, set and remove, and shapes the data
 * around those operations. The three ValidateRequest overloads throw PelnetiaException on the
 * first missing relationship location or rule field, so they guard the rest of the work. For a
 * get, GenerateRelationshipRetentionPolicyRuleInfo pairs each relationship status with the rules
 * of its policy, and GenerateResponse copies that list, or a failure message when it is null, into
 * the response. Set and remove first fetch the current rules through
 * SnapMirrorPolicyManager.SDRetentionPolicyRuleGet. Set compares labels to choose add or update,
 * and remove gets one flattened rule sequence. GenerateErrorMessage turns any exception into an
 * SDMessage ending with the check-logs text.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// holds all the SnapMirror policy related helper functions
    /// </summary>
    public class SnapMirrorPolicyHelper
    {
        /// <summary>
        /// Check the request to make sure all the required parameters are specified.
        /// </summary>
        /// <param name="request"></param>
        public static void ValidateRequest(SDRetentionPolicyRuleGetRequest request)
        {
            // Logging begins inside the try, so the end-of-function log in the finally pairs with
            // it whether validation passes or throws.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // no any SnapMirror relationship specified
                if (request == null ||
                    request.SnapMirrorRelationships == null ||
                    request.SnapMirrorRelationships.Count() <= 0)
                {
                    // Reached for a null request, a null relationship collection or an empty one.
                    // Count() walks the whole sequence to get its size.
                    PelnetiaLogger.LogError("No SnapMirror relationship is specified.");
                    // This error is logged at error level, while the location checks below log
                    // only at trace level before throwing.
                    throw new PelnetiaException(SDResources.NO_SNAPMIRROR_RELATIONSHIP);
                }

                // Relationships are checked in order, and the first one with a gap ends
                // validation. The source is tested before the destination, so a relationship
                // missing both reports only the source error.
                foreach (SnapMirrorRelationship relationship in request.SnapMirrorRelationships)
                {
                    // source storage not specified
                    if ((relationship.SourceStorageLocation == null) ||
                        string.IsNullOrEmpty(relationship.SourceStorageLocation.StorageSystemName) ||
                        string.IsNullOrEmpty(relationship.SourceStorageLocation.StorageVolumeName))
                    {
                        // A location counts as missing when the object is null or either its
                        // system name or its volume name is null or empty. A name of only spaces
                        // passes, because IsNullOrEmpty does not trim.
                        PelnetiaLogger.LogTrace("The source storage system or volume name in the relationship is not specified.");
                        throw new PelnetiaException(SDResources.SOURCESTORAGELOCATION_NOT_SPECIFIED);
                    }

                    //  destination storage not specified
                    if ((relationship.DestinationStorageLocation == null) ||
                        string.IsNullOrEmpty(relationship.DestinationStorageLocation.StorageSystemName) ||
                        string.IsNullOrEmpty(relationship.DestinationStorageLocation.StorageVolumeName))
                    {
                        PelnetiaLogger.LogTrace("The destination storage system or volume name in the relationship is not specified.");
                        throw new PelnetiaException(SDResources.DESTINATIONSTORAGELOCATION_NOT_SPECIFIED);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check the request to make sure all the required parameters are specified.
        /// </summary>
        /// <param name="request"></param>
        public static void ValidateRequest(SDRetentionPolicyRuleSetRequest request)
        {
            // Runs the same relationship checks as the get overload, then adds checks on the rules
            // that are to be written.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // no any SnapMirror relationship specified
                if (request == null ||
                    request.SnapMirrorRelationships == null ||
                    request.SnapMirrorRelationships.Count() <= 0)
                {
                    PelnetiaLogger.LogError("No SnapMirror relationship is specified.");
                    throw new PelnetiaException(SDResources.NO_SNAPMIRROR_RELATIONSHIP);
                }

                foreach (SnapMirrorRelationship relationship in request.SnapMirrorRelationships)
                {
                    // source storage not specified
                    if ((relationship.SourceStorageLocation == null) ||
                        string.IsNullOrEmpty(relationship.SourceStorageLocation.StorageSystemName) ||
                        string.IsNullOrEmpty(relationship.SourceStorageLocation.StorageVolumeName))
                    {
                        PelnetiaLogger.LogTrace("The source storage system or volume name in the relationship is not specified.");
                        throw new PelnetiaException(SDResources.SOURCESTORAGELOCATION_NOT_SPECIFIED);
                    }

                    //  destination storage not specified
                    if ((relationship.DestinationStorageLocation == null) ||
                        string.IsNullOrEmpty(relationship.DestinationStorageLocation.StorageSystemName) ||
                        string.IsNullOrEmpty(relationship.DestinationStorageLocation.StorageVolumeName))
                    {
                        PelnetiaLogger.LogTrace("The destination storage system or volume name in the relationship is not specified.");
                        throw new PelnetiaException(SDResources.DESTINATIONSTORAGELOCATION_NOT_SPECIFIED);
                    }
                }

                // no retention policy rule specified
                if (request.RetentionPolicyRules == null ||
                    request.RetentionPolicyRules.Count() == 0 ||
                    request.RetentionPolicyRules.Select(rule => rule).Where(rule => string.IsNullOrEmpty(rule.SnapLabel) || string.IsNullOrEmpty(rule.NumberOfSnapsToKeep)).Count() > 0)
                {
                    // Also reached when rules exist but any one of them lacks SnapLabel or
                    // NumberOfSnapsToKeep. With three rules where only the second has an empty
                    // count, the Where yields one match, so the whole request fails with the
                    // no-rule error.
                    PelnetiaLogger.LogError("No SnapMirror retention policy rule is specified.");
                    throw new PelnetiaException(SDResources.NO_SNAPMIRROR_RETENTIONRULE);
                }

                // Only an explicit PreserveSnaps of false forbids WarnThreshold. A null
                // PreserveSnaps lets any WarnThreshold through, and true accepts it too.
                foreach (RetentionPolicyRule policyRule in request.RetentionPolicyRules)
                {
                    // the parameter WarnTreshold is only supported when Preserve is specified to true
                    if (policyRule.PreserveSnaps.HasValue)
                    {
                        if (!policyRule.PreserveSnaps.Value && !string.IsNullOrEmpty(policyRule.WarnThreshold))
                        {
                            PelnetiaLogger.LogError(string.Format("The parameter \"WarnThreshold\" is not supported for policy {0} when the \"Preserve\" is not specified.",
                                policyRule.SnapLabel));
                            // Rules are checked in request order, so the label in the log belongs
                            // to the first rule that breaks this rule.
                            throw new PelnetiaException(SDResources.WARNTHRESHOLD_PRESERVE_ERROR);
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check the request to make sure all the required parameters are specified.
        /// </summary>
        /// <param name="request"></param>
        public static void ValidateRequest(SDRetentionPolicyRuleRemoveRequest request)
        {
            // Removal names rules only by label, so unlike the set overload it needs no snap count
            // and ignores PreserveSnaps and WarnThreshold.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // no any SnapMirror relationship specified
                if (request == null ||
                    request.SnapMirrorRelationships == null ||
                    request.SnapMirrorRelationships.Count() <= 0)
                {
                    PelnetiaLogger.LogError("No SnapMirror relationship is specified.");
                    throw new PelnetiaException(SDResources.NO_SNAPMIRROR_RELATIONSHIP);
                }

                foreach (SnapMirrorRelationship relationship in request.SnapMirrorRelationships)
                {
                    // source storage not specified
                    if ((relationship.SourceStorageLocation == null) ||
                        string.IsNullOrEmpty(relationship.SourceStorageLocation.StorageSystemName) ||
                        string.IsNullOrEmpty(relationship.SourceStorageLocation.StorageVolumeName))
                    {
                        PelnetiaLogger.LogTrace("The source storage system or volume name in the relationship is not specified.");
                        throw new PelnetiaException(SDResources.SOURCESTORAGELOCATION_NOT_SPECIFIED);
                    }

                    //  destination storage not specified
                    if ((relationship.DestinationStorageLocation == null) ||
                        string.IsNullOrEmpty(relationship.DestinationStorageLocation.StorageSystemName) ||
                        string.IsNullOrEmpty(relationship.DestinationStorageLocation.StorageVolumeName))
                    {
                        PelnetiaLogger.LogTrace("The destination storage system or volume name in the relationship is not specified.");
                        throw new PelnetiaException(SDResources.DESTINATIONSTORAGELOCATION_NOT_SPECIFIED);
                    }
                }

                // no retention policy rule specified
                if (request.RetentionPolicyRules == null ||
                    request.RetentionPolicyRules.Count() == 0 ||
                    request.RetentionPolicyRules.Select(rule => rule).Where(rule => string.IsNullOrEmpty(rule.SnapLabel)).Count() > 0)
                {
                    // A missing SnapLabel on any one rule fails the whole request, just as an
                    // empty rule list does.
                    PelnetiaLogger.LogError("No SnapMirror retention policy rule is specified.");
                    throw new PelnetiaException(SDResources.NO_SNAPMIRROR_RETENTIONRULE);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generate the list of RelationshipRetentionPolicyRuleInfo.
        /// </summary>
        /// <param name="relationshipStatuList">Relationship list</param>
        /// <param name="responseRetentionPolicy">GetRetentionPolicyResponse from Snapdrive</param>
        /// <returns></returns>
        public static List<RelationshipRetentionPolicyRuleInfo> GenerateRelationshipRetentionPolicyRuleInfo(IEnumerable<SnapMirrorRelationshipStatus> relationshipStatuList,
            GetRetentionPolicyResponse responseRetentionPolicy)
        {
            // Stays null unless the response reports success, so a null return signals a failed
            // lookup, which GenerateResponse turns into an error message.
            List<RelationshipRetentionPolicyRuleInfo> relationship_retention_policy_rule_info_list = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Returns null when there is no response, no Result, or a Result whose SDError is
                // anything other than success.
                if (responseRetentionPolicy == null || responseRetentionPolicy.Result == null || responseRetentionPolicy.Result.SDError != (int)SDErrorCode.PELNETIA_SUCCESS)
                {
                    PelnetiaLogger.LogError("Nothing or error is returned from GetSnapMirrorPolicy.");
                    return null;
                }

                // From here on the list exists. An empty relationshipStatuList yields an empty
                // list, not null.
                relationship_retention_policy_rule_info_list = new List<RelationshipRetentionPolicyRuleInfo>();

                if (responseRetentionPolicy.PolicyRules != null)
                {
                    // return the policy for each relationship
                    foreach (SnapMirrorRelationshipStatus relationshipStatus in relationshipStatuList)
                    {
                        // Every entry shares the one Result of the response, so all relationships
                        // report the same status. Rules are matched by policy name, ignoring case:
                        // for a relationship on policy "Vault", rules tagged "vault" and "mirror"
                        // leave only the "vault" rule here. A policy with no matching rules gets
                        // an empty array.
                        RelationshipRetentionPolicyRuleInfo policyInfo = new RelationshipRetentionPolicyRuleInfo()
                        {
                            Result = responseRetentionPolicy.Result,
                            SnapMirrorRelationship = relationshipStatus.SnapMirrorRelationship,
                            RetentionPolicyName = relationshipStatus.SnapMirrorPolicyName,
                            RetentionPolicyRules = responseRetentionPolicy.PolicyRules.
                                Select(policy => policy).
                                Where(policy => String.Compare(policy.SnapMirrorPolicy,
                                    relationshipStatus.SnapMirrorPolicyName, true) == 0).ToArray()
                        };

                        relationship_retention_policy_rule_info_list.Add(policyInfo);
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("No policy rules exist for the relationships.");

                    foreach (SnapMirrorRelationshipStatus relationshipStatus in relationshipStatuList)
                    {
                        // Without any PolicyRules, the entries still list each relationship and
                        // its policy name, but with a null rules array rather than an empty one.
                        // The null checks in GetRetentionPolicyRuleOperationType and
                        // GetRetentionPolicyFromRelationship account for that.
                        RelationshipRetentionPolicyRuleInfo policyInfo = new RelationshipRetentionPolicyRuleInfo()
                        {
                            Result = responseRetentionPolicy.Result,
                            SnapMirrorRelationship = relationshipStatus.SnapMirrorRelationship,
                            RetentionPolicyName = relationshipStatus.SnapMirrorPolicyName,
                            RetentionPolicyRules = null
                        };

                        relationship_retention_policy_rule_info_list.Add(policyInfo);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // An empty list here means the lookup succeeded but no relationship statuses were
            // passed in.
            return relationship_retention_policy_rule_info_list;
        }

        /// <summary>
        /// Generate SDRetentionPolicyRuleGetResponse.
        /// </summary>
        /// <param name="response">SDRetentionPolicyRuleGetResponse object</param>
        /// <param name="policyRuleInfoList">List of RetentionPolicyRuleInfo objects</param>
        public static void GenerateResponse(SDRetentionPolicyRuleGetResponse response,
            List<RelationshipRetentionPolicyRuleInfo> policyRuleInfoList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null list is the failure signal from
                // GenerateRelationshipRetentionPolicyRuleInfo. An existing Message object is
                // reused, and only its code and text are overwritten.
                if (policyRuleInfoList == null)
                {
                    if (response.Message == null)
                    {
                        response.Message = new SDMessage();
                    }
                    // 102 is the internal error code, the same one GenerateErrorMessage uses for
                    // exceptions that are not PelnetiaException.
                    response.Message.SDError = 102; //Internal Error Code.
                    // The text is the generic failure line, a newline, then the check-logs line,
                    // the same ending that GenerateErrorMessage appends.
                    response.Message.Message = string.Format("{0}{1}{2}", SDResources.GETTING_SNAPMIRROR_POLICY_FAILED,
                        Environment.NewLine, SDResources.CHECK_LOGS);
                    response.RelationshipRetentionPolicyRuleInfo = null;
                    return;
                }

                // Only the first entry whose Result is present and unsuccessful becomes the
                // response Message, and later failures are ignored. Lists from
                // GenerateRelationshipRetentionPolicyRuleInfo carry a successful Result on every
                // entry, so with those this loop leaves Message as it was.
                foreach (RelationshipRetentionPolicyRuleInfo policyRuleInfo in policyRuleInfoList)
                {
                    if (policyRuleInfo.Result != null && policyRuleInfo.Result.SDError != (int)SDErrorCode.PELNETIA_SUCCESS)
                    {
                        response.Message = policyRuleInfo.Result;
                        break;
                    }
                }

                // The entries are copied into an array even when one of them failed, so the
                // response holds per-relationship results beside the overall message.
                response.RelationshipRetentionPolicyRuleInfo = policyRuleInfoList.ToArray();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generate error message from exception
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns>Error message</returns>
        public static SDMessage GenerateErrorMessage(Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The fresh message is kept only for exceptions that are not PelnetiaException.
                SDMessage message = new SDMessage();
                // An PelnetiaException replaces the new message entirely, so it keeps its own code and
                // text. Anything else becomes error 102, with the exception's description placed
                // after the generic failure text.
                PelnetiaException pelnetiaEx = ex as PelnetiaException;
                if (pelnetiaEx != null)
                {
                    message = pelnetiaEx;
                }
                else
                {
                    message.SDError = 102; // Internal Error Code
                    message.Message = string.Format("{0}{1}{2}", SDResources.GETTING_SNAPMIRROR_POLICY_FAILED,
                        Environment.NewLine, PelnetiaException.GetErrorDescription(ex));
                }
                // Runs after both branches, so every message returned here ends with a newline and
                // the check-logs line.
                message.Message += Environment.NewLine + SDResources.CHECK_LOGS;
                return message;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check whether the rules specified in set command request exist on the filer to decide the rule operation type.
        /// If the rules specified in set command exist on the filer, the operation type is update. Otherwise, it's add.
        /// </summary>
        /// <param name="request">request from command</param>
        /// <returns>RetentionPolicyRuleOperation list</returns>
        public static List<RetentionPolicyRuleOperation> GetRetentionPolicyRuleOperationType(
            SDRetentionPolicyRuleSetRequest request)
        {
            // A failed lookup returns null instead of this list. A successful lookup that yields
            // no usable policy returns the list still empty.
            List<RetentionPolicyRuleOperation> ruleOperationList = new List<RetentionPolicyRuleOperation>();

            try
            {
                PelnetiaLogger.LogBeginFunction();
                //get the existing retention rules from the relationship
                SDRetentionPolicyRuleGetRequest getRuleRequest = new SDRetentionPolicyRuleGetRequest(request.SnapMirrorRelationships);
                // The current rules are fetched for the same relationships named in the set
                // request. The request's own rules are not part of this lookup.
                SDRetentionPolicyRuleGetResponse getRuleResponse =
                    SnapMirrorPolicyManager.SDRetentionPolicyRuleGet(getRuleRequest);

                // Any failure in the lookup ends the method with null rather than guessing between
                // add and update.
                if (getRuleResponse == null ||
                    getRuleResponse.Message == null ||
                    getRuleResponse.Message.SDError != (int)SDErrorCode.PELNETIA_SUCCESS)
                {
                    PelnetiaLogger.LogTrace("Failed to get retention policy rules.");
                    return null;
                }

                //construct policy name -> rule list information
                Dictionary<string, List<RetentionPolicyRule>> policyDic = new Dictionary<string, List<RetentionPolicyRule>>();
                // Each policy name is stored once, even when several relationships share it, and
                // only from entries with a successful Result. The first such entry's rules win,
                // and a policy without rules maps to null.
                foreach (RelationshipRetentionPolicyRuleInfo relationshipInfo in getRuleResponse.RelationshipRetentionPolicyRuleInfo)
                {
                    if (relationshipInfo.Result != null
                        && relationshipInfo.Result.SDError == (int)SDErrorCode.PELNETIA_SUCCESS
                        && !policyDic.ContainsKey(relationshipInfo.RetentionPolicyName))
                    {
                        policyDic.Add(relationshipInfo.RetentionPolicyName,
                            relationshipInfo.RetentionPolicyRules == null ? null : relationshipInfo.RetentionPolicyRules.ToList());
                    }
                }

                //check whether the to be set rule exist
                foreach (KeyValuePair<string, List<RetentionPolicyRule>> pair in policyDic)
                {
                    // Every requested rule yields one operation per policy, so two distinct
                    // policies and three requested rules give six operations. Each is a fresh copy
                    // of the requested rule, tagged with that policy's name.
                    foreach (RetentionPolicyRule ruleInRequest in request.RetentionPolicyRules)
                    {
                        // AddRule starts true and becomes false only when the policy already has a
                        // rule with this label.
                        RetentionPolicyRuleOperation ruleOperation = new RetentionPolicyRuleOperation()
                        {
                            AddRule = true,
                            PolicyRule = new RetentionPolicyRule()
                            {
                                SnapLabel = ruleInRequest.SnapLabel,
                                NumberOfSnapsToKeep = ruleInRequest.NumberOfSnapsToKeep,
                                WarnThreshold = ruleInRequest.WarnThreshold
                            }
                        };

                        // PreserveSnaps is carried over only when the request supplies a value.
                        if (ruleInRequest.PreserveSnaps.HasValue)
                        {
                            ruleOperation.PolicyRule.PreserveSnaps = ruleInRequest.PreserveSnaps;
                        }
                        ruleOperation.PolicyRule.SnapMirrorPolicy = pair.Key;

                        if (pair.Value != null && pair.Value.Count() > 0)
                        {
                            // Labels are compared ignoring case, so a requested "Daily" updates an
                            // existing "daily" instead of adding a second rule.
                            IEnumerable<RetentionPolicyRule> policyRules = pair.Value.Select(policyRule => policyRule)
                                .Where(policyRule => string.Compare(policyRule.SnapLabel, ruleInRequest.SnapLabel, true) == 0);

                            if (policyRules != null && policyRules.Count() > 0)
                            {
                                // The rule exists, the operation type is update.
                                PelnetiaLogger.LogTrace(string.Format("Policy {0} rule {1} exists.", pair.Key, ruleInRequest.SnapLabel));
                                ruleOperation.AddRule = false;
                            }
                        }

                        // Add and update operations go into the same list, and only the AddRule
                        // flag tells them apart.
                        ruleOperationList.Add(ruleOperation);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return ruleOperationList;
        }

        /// <summary>
        /// Get the retention policy rules from the relationship specified
        /// </summary>
        /// <param name="request">request from command</param>
        /// <returns>policy rule list current in the relationship</returns>
        public static IEnumerable<RetentionPolicyRule> GetRetentionPolicyFromRelationship(SDRetentionPolicyRuleRemoveRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Builds a get request from the remove request's relationships to read which rules
                // exist now. A failed or unsuccessful lookup returns null instead of a sequence.
                SDRetentionPolicyRuleGetRequest getRuleRequest = new SDRetentionPolicyRuleGetRequest(request.SnapMirrorRelationships);
                SDRetentionPolicyRuleGetResponse getRuleResponse =
                    SnapMirrorPolicyManager.SDRetentionPolicyRuleGet(getRuleRequest);

                if (getRuleResponse == null ||
                    getRuleResponse.Message == null ||
                    getRuleResponse.Message.SDError != (int)SDErrorCode.PELNETIA_SUCCESS)
                {
                    PelnetiaLogger.LogTrace("Failed to get retention policy rules.");
                    return null;
                }

                // Flattens the rules of every relationship into one sequence. The query is
                // deferred, so it runs only when the caller enumerates it, after the finally block
                // has already logged the end of this function. A relationship whose
                // RetentionPolicyRules is null is skipped.
                var retention_policy_rule_list = (from ruleInfo in getRuleResponse.RelationshipRetentionPolicyRuleInfo
                                                  where ruleInfo.RetentionPolicyRules != null
                                                  from policyRule in ruleInfo.RetentionPolicyRules
                                                  select policyRule).Select(policyRule => policyRule);
                return retention_policy_rule_list;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
