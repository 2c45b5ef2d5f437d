/*
 * Reads, sets and removes SnapMirror retention policy rules for a set of SnapMirror relationships,
 * working against each relationship's destination storage system. Each public method validates its
 * request through SnapMirrorPolicyHelper, groups the requested relationships by distinct
 * destination server name, and makes one storage-provider call per server inside Parallel.ForEach.
 * Worker iterations add their output to a shared list, or change the shared response message, only
 * while holding a lock on that object. The set and remove methods also write an event-log entry
 * before they start and another one at the end for success or failure, while the get method
 * reports any failure through GenerateResponse with a null rule list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Stateless holder of static entry points. Each call builds and returns its own response
    /// object, so separate calls share no state here.
    /// </summary>
    public class SnapMirrorPolicyManager
    {
        /// <summary>
        /// Checks that every requested relationship exists in the current SnapMirror status. It
        /// then asks each destination server for the policies those relationships use, and flattens
        /// the rules into one list per relationship. Exceptions are not rethrown: the catch hands a
        /// null list to GenerateResponse instead.
        /// </summary>
        public static SDRetentionPolicyRuleGetResponse SDRetentionPolicyRuleGet(SDRetentionPolicyRuleGetRequest request)
        {
            // SDError starts at 0 and is treated as success. Later code changes it only on
            // failure.
            SDRetentionPolicyRuleGetResponse response = new SDRetentionPolicyRuleGetResponse();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            try
            {
                IEnumerable<SnapMirrorRelationshipStatus> requestedSnapmirrorStatusList;
                PelnetiaLogger.LogBeginFunction();

                SnapMirrorPolicyHelper.ValidateRequest(request);
                SDSnapmirrorGetStatusRequest sdSnapmirrorGetStatusRequest = new SDSnapmirrorGetStatusRequest();
                // The status request is sent with no fields set, and the result is flattened into
                // one relationship list across all storage systems returned.
                SDSnapmirrorGetStatusResponse sdSnapmirrorGetStatusResponse = ReplicationManager.SDSnapmirrorGetStatus(sdSnapmirrorGetStatusRequest);
                List<StorageSystemVolumeSnapMirrorStatus> statusList = sdSnapmirrorGetStatusResponse.StorageVolumeSnapMirrorStatus.ToList();
                IEnumerable<SnapMirrorRelationshipStatus> snapmirrorStatusList = statusList.SelectMany(snapMirrorStatus => snapMirrorStatus.SnapMirrorRelationshipStatus);
                //different filer could contains relationship with the same name, need to filter out
                requestedSnapmirrorStatusList = snapmirrorStatusList.Select(snapmirrorStatus => snapmirrorStatus)
                                                      .Where(snapmirrorStatus => request.SnapMirrorRelationships.Contains(snapmirrorStatus.SnapMirrorRelationship));

                // This query is lazy, so Count() runs the whole filter again here and again inside
                // every parallel iteration below. Example: if the request names 3 relationships
                // and only 2 of them appear in the status list, 3 != 2 and the call fails before
                // any policy lookup.
                if (request.SnapMirrorRelationships.Count() != requestedSnapmirrorStatusList.Count())
                {
                    PelnetiaLogger.LogError("Some/all of the specified relationships do not exist.");
                    throw new PelnetiaException(SDResources.SPECIFIED_RELATIONSHIP_NOT_EXIST);
                }
                // Each distinct destination server name becomes one parallel work item. Distinct
                // uses the default case-sensitive string comparison.
                IEnumerable<String> requestDestVservers = (request.SnapMirrorRelationships.Select(
                    relation => relation.DestinationStorageLocation.StorageSystemName)).Distinct();
                List<RelationshipRetentionPolicyRuleInfo> policyRuleInfoList = new List<RelationshipRetentionPolicyRuleInfo>();
                // Iterations run concurrently. policyRuleInfoList is the only thing they write to,
                // and only under its lock. The order of rules in the final list therefore depends
                // on which server answers first.
                Parallel.ForEach(requestDestVservers, destVserver =>
                {
                    // This is called inside each iteration because the body may run on a pool
                    // thread other than the caller's, and thread-local request context is not
                    // carried over to that thread.
                    ThreadLocalStorage.SetSmRequestBase(request);
                    // The server-name match here ignores case, because string.Compare is called
                    // with ignoreCase set to true.
                    IEnumerable<SnapMirrorRelationshipStatus> requestedVserverSnapmirrorStatusList
                        = requestedSnapmirrorStatusList.Select(snapmirrorStatus => snapmirrorStatus)
                           .Where(snapmirrorStatus => 0 == string.Compare(destVserver, snapmirrorStatus.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName, true));

                    if ((null == requestedSnapmirrorStatusList) || (0 == requestedVserverSnapmirrorStatusList.Count()))
                    {
                        PelnetiaLogger.LogTrace(string.Format("There is no relationship with destination vserver {0}", destVserver));
                    }
                    else
                    {
                        IEnumerable<SnapMirrorRelationship> snapMirrorRelationshipList = requestedVserverSnapmirrorStatusList.Select(snapmirrorStatus => snapmirrorStatus.SnapMirrorRelationship);
                        IEnumerable<string> snapmirrorPolicyNameList = requestedVserverSnapmirrorStatusList.Select(snapmirrorStatus => snapmirrorStatus.SnapMirrorPolicyName).Distinct();
                        if (snapMirrorRelationshipList != null && snapMirrorRelationshipList.Count() > 0)
                        {
                            // Policy names are de-duplicated, so each policy is fetched only once
                            // per server even when several relationships share it.
                            GetRetentionPolicyRequest rpRequest = new GetRetentionPolicyRequest(destVserver, snapmirrorPolicyNameList == null ? null : snapmirrorPolicyNameList.ToList());
                            GetRetentionPolicyResponse rpResponse = Storage.StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.GetSnapMirrorPolicy(rpRequest);

                            
                            // The helper pairs each status entry of this server with the rules in
                            // rpResponse that belong to the entry's policy.
                            List<RelationshipRetentionPolicyRuleInfo> policyRuleInfo = SnapMirrorPolicyHelper.GenerateRelationshipRetentionPolicyRuleInfo(requestedVserverSnapmirrorStatusList
                                , rpResponse);
                            //shift each policy rule with relationship name
                            if (policyRuleInfo != null && policyRuleInfo.Count() > 0)
                            {
                                // List<T> is not thread-safe, so concurrent AddRange calls from
                                // different servers must be serialized.
                                lock (policyRuleInfoList)
                                {
                                    policyRuleInfoList.AddRange(policyRuleInfo);
                                }
                            }
                            else
                            {
                                // Aggregate would throw on an empty sequence. Here the list is
                                // non-empty because this branch is reached only when at least one
                                // status entry matched. For example, policies "p1" and "p2" are
                                // logged as "p1,p2".
                                PelnetiaLogger.LogTrace(string.Format("There is no policy rules on {0} for {1}", destVserver, snapmirrorPolicyNameList.Aggregate((name, nameappend) => name + "," + nameappend)));
                            }
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace("There is no relationship found in the requestedVserverSnapmirrorStatusList.");
                        }
                    }
                    return;
                });
                // Runs only after every parallel iteration has finished, because Parallel.ForEach
                // blocks until all of them are done. If an iteration throws, the exceptions arrive
                // here as an AggregateException and go to the catch instead.
                SnapMirrorPolicyHelper.GenerateResponse(response, policyRuleInfoList);
                
            }
            catch (Exception)
            {
                // The error is not logged or rethrown here, so the caller learns of a failure only
                // through whatever GenerateResponse writes for a null list.
                SnapMirrorPolicyHelper.GenerateResponse(response , null);
                
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Works out which add/modify operations the requested rules need. The same operation list
        /// is then sent to every distinct destination server, and one result per requested
        /// relationship is recorded, tagged with its server's outcome.
        /// </summary>
        public static SDRetentionPolicyRuleSetResponse SDRetentionPolicyRuleSet(SDRetentionPolicyRuleSetRequest request)
        {
            SDRetentionPolicyRuleSetResponse response = new SDRetentionPolicyRuleSetResponse();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SnapMirrorPolicyHelper.ValidateRequest(request);
                // If RetentionPolicyRules is empty, Aggregate throws InvalidOperationException.
                // The catch below then turns it into the response message.
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, EventCategory.Replication, EventSnapMirrorPolicy.SDEventSnapMirrorPolicyRuleSet
                    , request.RetentionPolicyRules.Select(rule => rule.ToString()).Aggregate((name, nameappend) => name + "," + nameappend));

                List<RetentionPolicyRuleOperation> ruleOps = SnapMirrorPolicyHelper.GetRetentionPolicyRuleOperationType(request);
                // Returning here still runs the finally block, so a failure event is logged for
                // this early exit too.
                if (null == ruleOps)
                {
                    PelnetiaLogger.LogError("The count for rule operations is 0.");
                    response.Message.SDError = SDError.APIFAILED;
                    response.Message.Message = SDResources.FAILED_SET_SNAPMIRRORPOLICYRULE;
                    return response;                    
                }
                List<SetRetentionPolicyRuleResult> results = new List<SetRetentionPolicyRuleResult>();
                IEnumerable<string> requestDestVservers = (request.SnapMirrorRelationships.Select(
                    relation => relation.DestinationStorageLocation.StorageSystemName)).Distinct();
                // Every server gets the same ruleOps list object. Each iteration only reads it and
                // never changes it.
                Parallel.ForEach(requestDestVservers, destVserver =>
                {
                    ThreadLocalStorage.SetSmRequestBase(request);
                    SetRetentionPolicyRuleRequest setRPRequest = new SetRetentionPolicyRuleRequest();
                    setRPRequest.StorageSystem = destVserver;
                    setRPRequest.PolicyRuleOps = ruleOps;
                    SetRetentionPolicyRuleResponse setRPRes = Storage.StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.SetSnapMirrorPolicyRule(setRPRequest);
                    SDMessage serverMessage = new SDMessage();
                    serverMessage.SDError = 0;
                    // The overall response message is shared by all iterations, so it is updated
                    // under lock(response). When several servers fail, the message from the last
                    // one to take the lock is kept.
                    if (setRPRes == null || setRPRes.Result == null)
                    {
                        lock (response)
                        {
                            response.Message.SDError = SDError.APIFAILED;
                            PelnetiaLogger.LogError("Failed to add/set SnapMirror Policy Rule.");
                            response.Message.Message = SDResources.FAILED_SET_SNAPMIRRORPOLICYRULE;
                            serverMessage.SDError = SDError.APIFAILED;
                            serverMessage.Message = SDResources.FAILED_SET_SNAPMIRRORPOLICYRULE;
                        }
                    }
                    else if (setRPRes.Result.SDError != SDError.SUCCESS)
                    {
                        // A response that arrives but is not SUCCESS copies the provider's own
                        // error code and text into both the overall response and this server's
                        // message.
                        lock (response)
                        {
                            response.Message.SDError = setRPRes.Result.SDError;
                            response.Message.Message = setRPRes.Result.Message;
                            serverMessage.SDError = setRPRes.Result.SDError;
                            serverMessage.Message = setRPRes.Result.Message;
                        }
                    }

                    // Picks the requested relationships whose destination matches this server,
                    // ignoring case, so each one gets exactly one result entry from this
                    // iteration.
                    var requestedRelationshipsForVserver = request.SnapMirrorRelationships.Select(relation => relation)
                                .Where(relation => (0 == string.Compare(destVserver, relation.DestinationStorageLocation.StorageSystemName, true)));
                    // One serverMessage object is created per iteration and assigned to every
                    // relationship of that server. A change made through one result's Result is
                    // therefore seen in the others from the same server.
                    foreach (var relationship in requestedRelationshipsForVserver)
                    {
                        SetRetentionPolicyRuleResult setRPResult = new SetRetentionPolicyRuleResult();
                        // Every result gets a message holding only this destination server's
                        // outcome.
                        setRPResult.Result = serverMessage;
                        setRPResult.SnapMirrorRelationship = relationship;
                        lock (results)
                        {
                            results.Add(setRPResult);

                        }
                    }
                    return;
                });
                // Results are in completion order, not in the request's relationship order.
                response.SetRetentionPolicyRuleResults = results.ToArray();
            }
            catch (Exception e)
            {
                // An exception from validation, from Aggregate, or from any parallel iteration
                // replaces the whole message. Any results already gathered are then left off the
                // response.
                response.Message = SnapMirrorPolicyHelper.GenerateErrorMessage(e);
            }
            finally
            {
                // Runs after every path, including the early return and the catch. A non-zero
                // SDError at this point decides which event is logged.
                if (0 == response.Message.SDError)
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, EventCategory.Replication, EventSnapMirrorPolicy.SDEventSnapMirrorPolicyRuleSetSuccess);
                }
                else
                {
                    // The rules are joined again here, because the earlier join may have thrown.
                    // The null and count guard keeps Aggregate from throwing inside finally.
                    string policyrules = string.Empty;
                    if(request.RetentionPolicyRules != null && request.RetentionPolicyRules.Count() > 0){
                        policyrules = request.RetentionPolicyRules.Select(rule => rule.ToString())
                        .Aggregate((name, nameappend) => name + "," + nameappend);
                    }
                    if (string.IsNullOrEmpty(policyrules))
                    {
                        policyrules = SDResources.NO_SNAPMIRROR_RETENTIONRULE;
                    }
                    // "" + SDError turns the numeric error code into the string argument the event
                    // expects.
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, EventCategory.Replication, EventSnapMirrorPolicy.SDEventSnapMirrorPolicyRuleSetFailure
                        , policyrules, "" + response.Message.SDError, response.Message.Message);
                }
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Finds the existing rules on the requested relationships whose SnapLabel matches a
        /// requested rule. It removes those rules on every distinct destination server and reports
        /// one result per relationship.
        /// </summary>
        public static SDRetentionPolicyRuleRemoveResponse SDRetentionPolicyRuleRemove(SDRetentionPolicyRuleRemoveRequest request)
        {
            SDRetentionPolicyRuleRemoveResponse response = new SDRetentionPolicyRuleRemoveResponse();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SnapMirrorPolicyHelper.ValidateRequest(request);
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, EventCategory.Replication, EventSnapMirrorPolicy.SDEventSnapMirrorPolicyRuleRemove
                    , request.RetentionPolicyRules.Select(rule => rule.ToString()).Aggregate((name, nameappend) => name + "," + nameappend));
                // The helper returns the rules currently attached to the request's relationships.
                // Those rules, not the ones in the request, are what gets sent for removal.
                IEnumerable<RetentionPolicyRule> policyRules = SnapMirrorPolicyHelper.GetRetentionPolicyFromRelationship(request);
                
                List<RetentionPolicyRule> policyRulesToRemove = new List<RetentionPolicyRule>();
                foreach (var ruleInRequest in request.RetentionPolicyRules)
                {
                    // The label match is case-sensitive. Example: if two existing rules carry the
                    // label "daily" and the request asks for "daily", both are added, while a
                    // request for "Daily" matches neither.
                    IEnumerable<RetentionPolicyRule> policyRulesWithMatchingName = policyRules.Select(rule => rule)
                        .Where(rule => (0 == string.Compare(rule.SnapLabel, ruleInRequest.SnapLabel)));
                    if ((null != policyRulesWithMatchingName) && (0 < policyRulesWithMatchingName.Count()))
                    {
                        policyRulesToRemove.AddRange(policyRulesWithMatchingName);
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("Policy Rule {0} doesn't exist. Skip", ruleInRequest.SnapLabel));
                    }
                }
                // When no requested label matches, the method fails without contacting any server.
                // The finally block still logs a removal-failure event.
                if (policyRulesToRemove.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("There is no policy rule to remove.");
                    response.Message.SDError = SDError.APIFAILED; ;
                    response.Message.Message = SDResources.FAILED_REMOVE_SNAPMIRRORPOLICYRULE;
                    return response;
                }
                List<RemoveRetentionPolicyRuleResult> results = new List<RemoveRetentionPolicyRuleResult>();
                IEnumerable<String> requestDestVservers = (request.SnapMirrorRelationships.Select(
                    relation => relation.DestinationStorageLocation.StorageSystemName)).Distinct();
                // The same parallel pattern as the set operation is used here. Only the response
                // message and the results list are shared, and each is touched only under its own
                // lock.
                Parallel.ForEach(requestDestVservers, destVserver =>
                {
                    ThreadLocalStorage.SetSmRequestBase(request);
                    // Every destination server is asked to remove the full combined list,
                    // including rules that came from relationships on other servers.
                    RemoveRetentionPolicyRuleRequest removeRPRequest = new RemoveRetentionPolicyRuleRequest(destVserver, policyRulesToRemove);
                    RemoveRetentionPolicyRuleResponse removeRPRes = Storage.StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.RemoveSnapMirrorPolicyRule(removeRPRequest);
                    SDMessage serverMessage = new SDMessage();
                    serverMessage.SDError = 0;
                    // A missing response or a missing Result counts as an API failure for this
                    // server. That failure is also copied into the overall message.
                    if (removeRPRes == null || removeRPRes.Result == null)
                    {
                        lock (response)
                        {
                            response.Message.SDError = SDError.APIFAILED;
                            PelnetiaLogger.LogError("Failed to remove SnapMirror Policy Rule.");
                            response.Message.Message = SDResources.FAILED_REMOVE_SNAPMIRRORPOLICYRULE;
                            serverMessage.SDError = SDError.APIFAILED;
                            serverMessage.Message = SDResources.FAILED_REMOVE_SNAPMIRRORPOLICYRULE;
                        }
                    }
                    else if (removeRPRes.Result.SDError != SDError.SUCCESS)
                    {
                        lock (response)
                        {
                            response.Message.SDError = removeRPRes.Result.SDError;
                            response.Message.Message = removeRPRes.Result.Message;
                            serverMessage.SDError = removeRPRes.Result.SDError;
                            serverMessage.Message = removeRPRes.Result.Message;
                        }
                    }

                    // Relationships match this server by case-insensitive destination name. That
                    // is the same grouping the parallel loop used to produce its work items.
                    var requestedRelationshipsForVserver = request.SnapMirrorRelationships.Select(relation => relation)
                                .Where(relation => (0 == string.Compare(destVserver, relation.DestinationStorageLocation.StorageSystemName, true)));
                    foreach (var relationship in requestedRelationshipsForVserver)
                    {
                        RemoveRetentionPolicyRuleResult rpRuleResult = new RemoveRetentionPolicyRuleResult();
                        // Each result gets its own message with this destination server's
                        // outcome.
                        rpRuleResult.Result = serverMessage;
                        rpRuleResult.SnapMirrorRelationship = relationship;
                        lock (results)
                        {
                            results.Add(rpRuleResult);

                         }
                    }

                    return;
                });
                // Completion order decides the order of this array, just as it does for the set
                // results.
                response.RemoveRetentionPolicyRuleResults = results.ToArray();
                
            }
            catch (Exception e)
            {
                response.Message = SnapMirrorPolicyHelper.GenerateErrorMessage(e);
            }
            finally
            {
                // As in the set operation, SDError 0 logs the success event. Anything else logs
                // the requested rules, the code and the message, falling back to a resource text
                // when there are no rules.
                if (0 == response.Message.SDError)
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, EventCategory.Replication, EventSnapMirrorPolicy.SDEventSnapMirrorPolicyRuleRemoveSuccess);
                }
                else
                {
                    string policyrules = String.Empty;
                    if (request.RetentionPolicyRules != null && request.RetentionPolicyRules.Count() > 0)
                    {
                        policyrules = request.RetentionPolicyRules.Select(rule => rule.ToString())
                                                                                         .Aggregate((name, nameappend) => name + "," + nameappend);
                    }
                    if (string.IsNullOrEmpty(policyrules))
                    {
                        policyrules = SDResources.NO_SNAPMIRROR_RETENTIONRULE;
                    }
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, EventCategory.Replication, EventSnapMirrorPolicy.SDEventSnapMirrorPolicyRuleRemoveFailure
                        , policyrules , "" + response.Message.SDError, response.Message.Message);
                }
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}
