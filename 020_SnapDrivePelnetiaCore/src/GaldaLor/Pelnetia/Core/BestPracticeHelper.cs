using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Storage;
using SMCoreContracts;
using Resources = SnapDrive.Resources;

namespace GaldaLor.Pelnetia.Core
{
    /// <summary>
    /// Runs the best practice checks for storage connections, export policies
    /// and SMB shares and builds the best practice results.
    /// </summary>
    public static class BestPracticeHelper
    {
        /// <summary>
        /// Get all storage connection settings configured on this machine and validate it using validation API.
        /// </summary>
        /// <param name="inputData">Input data object, which sharable across enummerator and best practice checker. currently nothing is used.</param>
        /// <returns>Returns the result with message, errorstatus</returns>
        public static SMCoreContracts.BestPracticeResult CheckStorageConnections(object inputData)
        {
            // Builds a single storage-connection result. Only settings whose name still resolves
            // to a known storage system are validated; the rest are dropped without being
            // reported.
            PelnetiaLogger.LogBeginFunction();

            SMCoreContracts.BestPracticeResult result = new SMCoreContracts.BestPracticeResult();

            try
            {
                SDGetStorageConnectionRequest request = new SDGetStorageConnectionRequest();

                ///pick all the settings 
                request.GetAllSettings = true;

                SDGetStorageConnectionResponse responseStorageConnections = new SDGetStorageConnectionResponse();

                responseStorageConnections = StorageConnectionManager.GetStorageConnection(request);

                List<SDConfigurationStorageConnectionSetting> settings = new List<SDConfigurationStorageConnectionSetting>();
                List<SDConfigurationStorageConnectionSetting> connectionSettings =
                    responseStorageConnections.SettingsRetrieved.Select(n => n.StorageConnectionSetting).ToList();

                // A setting is kept only when GetStorageSystemId returns non-null for its name. If
                // every lookup misses, an empty array is sent for validation.
                foreach (SDConfigurationStorageConnectionSetting setting in connectionSettings)
                {
                    SDStorageSystemId storageSystemObj =
                        StorageSystemManager.GetStorageSystemId(setting.Name);
                    if (storageSystemObj != null)
                    {
                        settings.Add(setting);
                    }
                }
                SDValidateStorageConnectionRequest requestValidate =
                    new SDValidateStorageConnectionRequest(settings.ToArray());

                PelnetiaLogger.LogBeginFunction();

                SDValidateStorageConnectionResponse responseValidate;
                responseValidate =
                    StorageConnectionManager.ValidateStorageConnection(requestValidate);

                // Exceptions from the retrieval or validation calls are not caught here, so they
                // reach the caller. Only the logging end marker is guaranteed.
                result = GetBestPracticeResult(responseValidate);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// Get Export Policy from underlying storage and validate it using validation API.
        /// </summary>
        /// <param name="inputData">Input data object, which sharable across enummerator and best practice checker. currently nothing is used.</param>
        /// <returns>Returns the result with the message, errorstatus.</returns>
        public static SMCoreContracts.BestPracticeResult CheckExportPolicy(object inputData)
        {
            // Only systems whose Mode is exactly "Cluster" are queried. The comparison is ordinal
            // and case-sensitive.
            PelnetiaLogger.LogBeginFunction();

            SMCoreContracts.BestPracticeResult result = new SMCoreContracts.BestPracticeResult();

            try
            {
                //get all the cluster mode storage systems connected with this host.
                List<string> smConnectionIds = 
                    StorageSystemManager.StorageSystems
                    .Where(storgessytemId => storgessytemId.Mode == "Cluster")
                    .Select(storgessytemId => storgessytemId.Name)
                    .ToList(); 

                //Request to get Cluster mode Export Rule.
                GetVserverExportRuleRequest requestExportRule = new GetVserverExportRuleRequest(smConnectionIds);

                //Make the call to Gest vserver Export Rule to share.
                GetVserverExportRuleResponse responseExportRule =
                    StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverExportRule(requestExportRule);

                // A null response or a null rule list is reported by the overload as a
                // missing-server warning, not as an error.
                result = GetBestPracticeResult(responseExportRule);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// Returns the best practice result for SMB share property check.
        /// </summary>
        /// <param name="inputData">Input data object, which sharable across enummerator and best practice checker. Expected to be a BestPracticeInputData holding the storage resources to check.</param>
        /// <returns>Returns best practice result with desired message</returns>
        public static SMCoreContracts.BestPracticeResult CheckSMBShareProperty(object inputData)
        {
            // inputData must be a BestPracticeInputData with a non-null StorageResourceList. The
            // "as" cast yields null for any other type, and the loop then throws outside any
            // catch.
            PelnetiaLogger.LogBeginFunction();

            BestPracticeInputData inputBpData = inputData as BestPracticeInputData;

            SMCoreContracts.BestPracticeResult result = new SMCoreContracts.BestPracticeResult();

            try
            {
                List<SDCIFSShare> sharesWithoutContinuousAvailablity = new List<SDCIFSShare>();
                foreach (SDStorageResource storageResource in inputBpData.StorageResourceList)
                {
                    // Resources that are not SDCIFSShare are skipped, so a list with no shares
                    // reports success.
                    SDCIFSShare storageResourceAsCifs = storageResource as SDCIFSShare;
                    if (storageResourceAsCifs != null)
                    {
                       
                        // A share with no property list counts as lacking continuous availability,
                        // the same as one whose list omits it.
                        if (storageResourceAsCifs.ShareProperties == null)
                        {
                            sharesWithoutContinuousAvailablity.Add(storageResourceAsCifs);
                        }
                        else
                        {
                            // This is a substring test on the property list. Any entry containing
                            // "continuously_available" satisfies it.
                            if (!storageResourceAsCifs.ShareProperties.Contains("continuously_available"))
                            {
                                sharesWithoutContinuousAvailablity.Add(storageResourceAsCifs);
                            }
                        }
                    }
                }

                // The success values are filled in first and then overwritten only when a share
                // fails. The result therefore always carries a complete message, even with no
                // shares.
                result.Rule = Resources.SDResources.BESTPRAC_SHARE_PROP_RULE;
                result.Description = Resources.SDResources.BESTPRAC_SHARE_PROP_DESC;
                result.Category = Enum.GetName(typeof(Category), Category.SMB_SHARE);
                result.Source = Environment.MachineName;
                // The passing state is labelled CRITICAL and the failing state WARNING. Consumers
                // reading Severity alone cannot tell pass from fail, so Problem/Message must be
                // checked.
                result.Severity = Enum.GetName(typeof(Severity), Severity.CRITICAL);
                result.Problem = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Impact = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Resolution = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Message = Resources.SDResources.BESTPRAC_SHARE_PROP_SUCCESS;

                if(sharesWithoutContinuousAvailablity.Count > 0)
                {
                    result.Severity = Enum.GetName(typeof(Severity), Severity.Warning);
                    result.Problem = Resources.SDResources.BESTPRAC_SHARE_PROP_PROB;
                    result.Impact = Resources.SDResources.BESTPRAC_SHARE_PROP_IMPACT;
                    result.Resolution = Resources.SDResources.BESTPRAC_SHARE_PROP_RES;

                    // The Count check above guarantees a non-empty sequence, which Aggregate
                    // requires. The lambda prepends each next name, so the order is reversed: A,
                    // B, C becomes "C,B,A".
                    string shareNames = sharesWithoutContinuousAvailablity.Select(share => share.ResourceName).Aggregate((shareName, nextShare) => nextShare + "," + shareName);
                    result.Message = string.Format(SnapDrive.Resources.SDResources.BESTPRAC_SHARE_PROP_ERROR, shareNames);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        /// <summary>
        /// Returns the best practice result for SMB share ACL check.
        /// </summary>
        /// <param name="inputData">Input data object, which sharable across enummerator and best practice checker. Expected to be a BestPracticeInputData holding the storage resources to check.</param>
        /// <returns>Returns best practice result with desired message</returns>
        public static SMCoreContracts.BestPracticeResult CheckSMBShareACL(object inputData)
        {
            // The same input precondition applies as for the property check: a
            // BestPracticeInputData with a non-null StorageResourceList.
            PelnetiaLogger.LogBeginFunction();

            BestPracticeInputData inputBpData = inputData as BestPracticeInputData;

            SMCoreContracts.BestPracticeResult result = new SMCoreContracts.BestPracticeResult();

            try
            {
                string clusterName = string.Empty;
                List<string> ipAddresses = null;
                ClusterHelper clusterHelper = new ClusterHelper();
                // clusterName is meaningful only when this returns true. On a non-cluster host it
                // stays empty and is never used in the ACL test.
                bool IsClusterNode = clusterHelper.IsClusterSystem(out clusterName,out ipAddresses);
                
                List<SDCIFSShare> sharesWithEveryoneAcl = new List<SDCIFSShare>();
                foreach (SDStorageResource storageResource in inputBpData.StorageResourceList)
                {
                    SDCIFSShare storageResourceAsCifs = storageResource as SDCIFSShare;
                    if (storageResourceAsCifs != null)
                    {
                        // A share with no ACL is treated as open to everyone and always flagged.
                        if(storageResourceAsCifs.Acl == null)
                        {
                            sharesWithEveryoneAcl.Add(storageResourceAsCifs);
                        }
                        else
                        {
                            // Both tests are substring checks on the ACL value. A principal name
                            // merely containing "Everyone" also matches.
                            if (storageResourceAsCifs.Acl.Contains("Everyone"))
                            {
                                // On a cluster node, an Everyone entry is tolerated when the ACL
                                // also mentions the cluster name. Example: cluster "CL1" with ACL
                                // "Everyone;CL1" is not flagged, while "Everyone" alone is.
                                if (!IsClusterNode || !storageResourceAsCifs.Acl.Contains(clusterName))
                                {
                                    sharesWithEveryoneAcl.Add(storageResourceAsCifs);
                                }
                            }
                        }
                    }
                }

                result.Rule = Resources.SDResources.BESTPRAC_ACL_RULE;
                result.Description = Resources.SDResources.BESTPRAC_ACL_DESC;
                result.Category = Enum.GetName(typeof(Category), Category.SMB_SHARE);
                // On a cluster node the source lists both names, for example "HOST1,CL1".
                result.Source = (IsClusterNode) ? String.Format("{0},{1}",Environment.MachineName,clusterName) : Environment.MachineName;
                result.Severity = Enum.GetName(typeof(Severity), Severity.CRITICAL);
                result.Problem = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Impact = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Resolution = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Message = Resources.SDResources.BESTPRAC_ACL_SUCCESS;

                if (sharesWithEveryoneAcl.Count > 0)
                {
                    result.Severity = Enum.GetName(typeof(Severity), Severity.Warning);
                    result.Problem = Resources.SDResources.BESTPRAC_ACL_PROB;
                    result.Impact = Resources.SDResources.BESTPRAC_ACL_IMPACT;
                    result.Resolution = Resources.SDResources.BESTPRAC_ACL_RES;

                    // The list is non-empty here, and the names come out in reverse order, as in
                    // the property check.
                    string shareNames = sharesWithEveryoneAcl.Select(share => share.ResourceName).Aggregate((shareName, nextShare) => nextShare + "," + shareName);
                    result.Message = string.Format(SnapDrive.Resources.SDResources.BESTPRAC_ACL_ERROR, shareNames);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        /// <summary>
        /// Get the Strorge connection Best Practice Result.
        /// </summary>
        /// <param name="responseValidate">The response(SDValidateStorageConnectionResponse)from the validate storage connection API.</param>
        /// <returns>Returns the result with the message, errorstatus.</returns>
        private static SMCoreContracts.BestPracticeResult GetBestPracticeResult(SDValidateStorageConnectionResponse responseValidate)
        {
            // Any exception is logged and swallowed, so the fields assigned before the failure are
            // returned as the result.
            PelnetiaLogger.LogBeginFunction();

            SMCoreContracts.BestPracticeResult result = new SMCoreContracts.BestPracticeResult();
            try
            {
                result.Rule = Resources.SDResources.BESTPRAC_STORCONN_RULE;
                result.Description = Resources.SDResources.BESTPRAC_STORCONN_DESC;
                result.Category = Enum.GetName(typeof(Category), Category.STORAGE_CONNECTIONS);
                result.Source = Environment.MachineName;
                result.Severity = Enum.GetName(typeof(Severity), Severity.CRITICAL);
                result.Problem = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Impact = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Resolution = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Message = Resources.SDResources.BESTPRAC_STORCONN_SUCCESS;

                // A null response, a null Result or any non-success code is treated as a failure.
                // The overall Result decides the warning, not the per-setting results.
                if (null == responseValidate || null == responseValidate.Result || responseValidate.Result.SDError != (int)SDError.Success)
                {
                    result.Severity = Enum.GetName(typeof(Severity), Severity.Warning);
                    result.Problem = string.Format(Resources.SDResources.BESTPRAC_STORCONN_PROB,
                                                   (null != responseValidate && null != responseValidate.Result) ? responseValidate.Result.Message : string.Empty);
                    result.Impact = Resources.SDResources.BESTPRAC_STORCONN_IMPACT;
                    result.Resolution = Resources.SDResources.BESTPRAC_STORCONN_RES;

                    if (null != responseValidate && null != responseValidate.SettingsValidated)
                    {
                        // This lists only the settings whose individual result is not Success.
                        // Aggregate needs at least one of them, otherwise it throws into the catch
                        // below.
                        var failedStorageConnectionSettings = responseValidate.SettingsValidated
                                              .Where(setting => setting.Result.SDError != (int)SDError.Success)
                                              .Select(setting => setting.StorageConnectionSetting.Name);
                        // Names are joined in their original order, for example "S1,S2".
                        string connectionNames = failedStorageConnectionSettings.Aggregate((setting, nextSetting) => setting + "," + nextSetting);

                        result.Message = string.Format(SnapDrive.Resources.SDResources.BESTPRAC_STORCONN_ERROR, connectionNames);
                        
                        // Added to make the repository warm up in case of any failures in validate.
                        foreach (SDValidatingSettingResult validatingSettingResult in responseValidate.SettingsValidated)
                        {
                            // The returned id is discarded. The call is made only for its effect
                            // of resolving each name through the storage system manager.
                            SDStorageSystemId storageSystemObj =
                            StorageSystemManager.GetStorageSystemId(validatingSettingResult.StorageConnectionSetting.Name);
                        } 
                    }
                }
            }
            catch (System.Exception ex)
            {
                PelnetiaLogger.LogError("Catch an error in GetBestPracticeResult(SDValidateStorageConnectionResponse).", ex);
            }
           finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        /// <summary>
        /// This method generates best practice response with status 
        /// </summary>
        /// <param name="responseExportRule">The Response(GetVserverExportRuleResponse) from the Cluster mode export rule Service. </param>
        /// <returns>Returns the result with message, errorstatus.</returns>
        public static SMCoreContracts.BestPracticeResult GetBestPracticeResult(GetVserverExportRuleResponse responseExportRule)
        {
            // Unlike the storage-connection overload, this one logs and then rethrows any
            // exception.
            PelnetiaLogger.LogBeginFunction();

            SMCoreContracts.BestPracticeResult result = new SMCoreContracts.BestPracticeResult();

            try
            {
                result.Rule = Resources.SDResources.BESTPRAC_EXP_POL_RULE;
                result.Description = Resources.SDResources.BESTPRAC_EXP_POL_DESC;
                result.Category = Enum.GetName(typeof(Category), Category.EXPORT_POLICY);
                result.Source = Environment.MachineName;
                result.Severity = Enum.GetName(typeof(Severity), Severity.CRITICAL);
                result.Problem = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Impact = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Resolution = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                result.Message = Resources.SDResources.BESTPRAC_EXP_POL_SUCCESS;

                //Check if response is null or the status is not OK.
                if (null == responseExportRule || responseExportRule.ExportRuleList == null)
                {
                    result.Severity = Enum.GetName(typeof(Severity), Severity.Warning);
                    result.Problem = Resources.SDResources.BESTPRAC_NOVSERVER;
                    result.Impact = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                    result.Resolution = Resources.SDResources.BESTPRAC_NOT_APPLICABLE;
                    result.Message = Resources.SDResources.BESTPRAC_NOVSERVER;
                    PelnetiaLogger.LogCriticalError("No VServers found", null);
                    return result;
                }

                //Get The Failed Export Rule
                IEnumerable<string> errorEnumerable =
                    responseExportRule.ExportRuleList
                    .Where(exportRuleResult => !exportRuleResult.Protocol.Contains("cifs") && !exportRuleResult.Protocol.Contains("any"))
                    .Select(exportRuleResult => exportRuleResult.VserverName);

                // The query is lazy, so Count and Aggregate each enumerate the rule list again.
                if (errorEnumerable.Count() > 0)
                {
                    result.Severity = Enum.GetName(typeof(Severity), Severity.Warning);
                    result.Problem = Resources.SDResources.BESTPRAC_EXP_POL_PROB;
                    result.Impact = Resources.SDResources.BESTPRAC_EXP_POL_IMPACT;
                    result.Resolution = Resources.SDResources.BESTPRAC_EXP_POL_RES;
                    // Failing server names are joined in list order, and a server with several
                    // failing rules appears once per rule.
                    result.Message = string.Format(SnapDrive.Resources.SDResources.BESTPRAC_EXP_POL_ERROR, errorEnumerable.Aggregate((vserver, nextvserver) => vserver + "," + nextvserver));
                }
            }
            catch (System.Exception ex)
            {
                PelnetiaLogger.LogError("Catch an error in GetBestPracticeResult(GetVserverExportRuleResponse).", ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        #region Public Methods
        /// <summary>
        /// This method waits for all the tasks to complete and generate response with the result which it got from the tasks
        /// </summary>
        /// <param name="enumerationTaskList">The task list which contains all tasks that present at the moment.</param>
        /// <returns>Returns the result with message, errorstatus.</returns>
        public static SMCoreContracts.SdBestPracticeResponse GenerateResponse(List<Task<SMCoreContracts.BestPracticeResult>> enumerationTaskList)
        {
            // This method does not wait on the tasks. Callers must wait beforehand, or unfinished
            // tasks are reported as failures.
            PelnetiaLogger.LogBeginFunction();

            SMCoreContracts.SdBestPracticeResponse response = new SMCoreContracts.SdBestPracticeResponse();

            try
            {
                //loop through all the tasks.
                foreach (var task in enumerationTaskList)
                {
                    //Check if the task is completed or Faulted.
                    if (task.Status == TaskStatus.RanToCompletion)
                        response.BestPracticeResultList.Add(task.Result);
                    else
                    {
                        // One unfinished, faulted or canceled task marks the whole response with code 102, while the
                        // results of successful tasks are still returned.
                        response.Result.SDError = 102;
                        response.Result.Message = Resources.SDResources.BESTPRAC_DEBUG_FAILED;
                        PelnetiaLogger.LogEvent(EventLogEntryType.Warning, 30L, 164L);
                    }
                }
            }
            catch (System.Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                throw new SMCoreContracts.PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Generates the error respponse.
        /// </summary>
        /// <param name="request">The Request object for best practice response.</param>
        /// <param name="ex">The exception object from the backend - used for getting the error message and error code.</param>
        /// <returns>Returns the best practice response carrying the error.</returns>
        public static SMCoreContracts.SdBestPracticeResponse GenerateErrorResponse(SMCoreContracts.SdBestPracticeRequest request, System.Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SMCoreContracts.SdBestPracticeResponse response = new SMCoreContracts.SdBestPracticeResponse();

                // An PelnetiaException is used directly as the response result, so the text appended
                // below also changes that exception's own Message.
                SMCoreContracts.PelnetiaException pelnetiaExcp = ex as SMCoreContracts.PelnetiaException;

                if (pelnetiaExcp != null)
                    response.Result = pelnetiaExcp;
                else
                {
                    response.Result = new SMCoreContracts.SDMessage();
                    // Non-PelnetiaException errors get code -1 and a message built from the generic
                    // failure text plus the exception description.
                    response.Result.SDError = -1;
                    response.Result.Message = Resources.SDResources.BESTPRAC_DEBUG_FAILED + System.Environment.NewLine + SMCoreContracts.PelnetiaException.GetErrorDescription(ex);
                }

                // The log hint is appended in both branches, always after any existing text.
                response.Result.Message += System.Environment.NewLine + Resources.SDResources.CHECK_LOGS;
                PelnetiaLogger.LogError(ex);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }



        #endregion
    }
}
