/*
 * Turns client requests into CIFS share provisioning and removal calls on the storage service
 * provider, and turns exceptions into client responses. Provisioning first runs ValidateRequest,
 * which picks the settings source (template XML, a named template or the share info alone). It
 * then overlays the user's values onto the template and checks the required fields. ProvisionShare
 * can then resolve a CIFS server to its storage system and create the share. Removal swaps the
 * request's shares for resolved SMB share objects, groups them by storage system and removes each
 * share in its own task. The task results are then folded into one response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Holds no state of its own. ProvisionShare relies on settings that have passed
    /// ValidateRequest: it dereferences settings without a null check, and when StorageSystem is
    /// empty it uses CIFSServer, which ValidateSettings has required to be non-empty in that case.
    /// </summary>
    public static class CIFSShareProvisioningManager
    {
        /// <summary>
        /// Validates the request
        /// </summary>
        /// <param name="request">Input from the client</param>
        public static CIFSShareSettings ValidateRequest(ProvisionCIFSShareRequest request)
        {
            // The try/finally pairs LogEndFunction with LogBeginFunction even when a validation
            // exception leaves the method; every method in this class follows the same pattern.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A request needs a template name, template XML or share info; a request with none
                // of these is rejected here.
                if (request == null || (request.Template == null && string.IsNullOrEmpty(request.TemplateXML) && request.CIFSShareInfo == null))
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.CIFSSHAR_ERRORINVAL_383, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }

                CIFSShareSettings settings = null;
                CIFSShareProvisioningSettings templateSettings = null;
                
                // Template XML takes precedence over a template name, so when a request carries
                // both, Template="T1" is ignored and only the XML is deserialized.
                if (!string.IsNullOrEmpty(request.TemplateXML))
                {
                    PelnetiaLogger.LogTrace(string.Format("Template XML [{0}]", request.TemplateXML));
                    templateSettings = ProvisioningHelper.DeSerializeTemplateSettings<CIFSShareProvisioningSettings>(request.TemplateXML);
                }
                else if (!string.IsNullOrEmpty(request.Template))
                {
                    PelnetiaLogger.LogTrace(string.Format("Template [{0}]", request.Template));
                    templateSettings = ProvisioningHelper.GetTemplateSettings<CIFSShareProvisioningSettings>(request.Template);
                }
                else
                {
                    PelnetiaLogger.LogTrace("No template has been specified");
                    // If Template is an empty string rather than null and CIFSShareInfo is null,
                    // the first check passes and settings ends up null here; ValidateSettings then
                    // rejects it with its null-settings message.
                    settings = (CIFSShareSettings)(request.CIFSShareInfo);
                }

                // Runs whenever either template source was used. A template that loads as null, or
                // has no CIFSShareSettings section, fails with the provisioning-template error
                // instead of falling back to the user's share info alone.
                if (!string.IsNullOrEmpty(request.Template) || !string.IsNullOrEmpty(request.TemplateXML))
                {
                    if (templateSettings == null || templateSettings.CIFSShareSettings == null)
                    {
                        PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.VOLUMEPR_ERRORPROVI_386, SDResources.VOLUMEPR_PLEASEMAKE_387);
                        PelnetiaLogger.LogError(pelnetiaEx.ToString());
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace("Overlaying settings");
                    // User values override template values field by field; the object returned is
                    // the template's own CIFSShareSettings instance, changed in place.
                    settings = OverlaySettings(templateSettings.CIFSShareSettings, request.CIFSShareInfo);
                }

                PelnetiaLogger.LogTrace("Validating settings");
                // Validation comes after the overlay, so each required field may come from either
                // the template or the request.
                ValidateSettings(settings);

                return settings;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Overlays the template settings with user provided settings
        /// </summary>
        /// <param name="templateSettings">Template settings</param>
        /// <param name="settings">User provided settings</param>
        private static CIFSShareSettings OverlaySettings(CIFSShareSettings templateSettings, CIFSShareSettings settings)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null side means nothing to merge, so the other object is returned unchanged;
                // if both are null, null is returned and ValidateSettings rejects it.
                if (settings == null)
                {
                    PelnetiaLogger.LogTrace("No settings are overriden from the template");
                   
                        return templateSettings;
                }

                if (templateSettings == null)
                {
                    PelnetiaLogger.LogTrace("No template is specified");
                    
                        return settings;
                    
                }

                // A user value replaces the template value only when it is present: non-null for
                // these values, non-empty for strings and non-empty for collections. For example,
                // template Comment "a" with user Comment "" keeps "a", so a template value cannot
                // be blanked from the request.
                if (settings.AttributeCacheTtl != null)
                {
                    templateSettings.AttributeCacheTtl = settings.AttributeCacheTtl;
                }

                if (!string.IsNullOrEmpty(settings.CIFSServer))
                {
                    templateSettings.CIFSServer = settings.CIFSServer;
                }

                if (!string.IsNullOrEmpty(settings.Comment))
                {
                    templateSettings.Comment = settings.Comment;
                }

                if (settings.DirUmask != null)
                {
                    templateSettings.DirUmask = settings.DirUmask;
                }

                if (settings.FileUmask != null)
                {
                    templateSettings.FileUmask = settings.FileUmask;
                }

                if (!string.IsNullOrEmpty(settings.Name))
                {
                    templateSettings.Name = settings.Name;
                }

                if (!string.IsNullOrEmpty(settings.Path))
                {
                    templateSettings.Path = settings.Path;
                }

                // Collections are replaced as a whole, not merged: template ShareProperties [A, B]
                // with user [C] gives [C].
                if (settings.ShareProperties != null && settings.ShareProperties.Count > 0)
                {
                    templateSettings.ShareProperties = settings.ShareProperties;
                }

                if (!string.IsNullOrEmpty(settings.StorageSystem))
                {
                    templateSettings.StorageSystem = settings.StorageSystem;
                }

                if (settings.SymlinkProperties != null && settings.SymlinkProperties.Count > 0)
                {
                    templateSettings.SymlinkProperties = settings.SymlinkProperties;
                }

                return templateSettings;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Validates the user provided settings
        /// </summary>
        /// <param name="settings">User provided settings</param>
        private static void ValidateSettings(CIFSShareSettings settings)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Errors are collected into one string so all missing fields are reported
                // together. A null settings object skips the field checks and reports only the
                // null-settings text.
                string errMsg = string.Empty;

                if (settings == null)
                {
                    errMsg = SDResources.CIFSSHAR_THECIFSPRO_449;
                }
                else
                {                   
                    // Either StorageSystem or CIFSServer is enough; ProvisionShare resolves the
                    // storage system from the CIFS server when only the server is given.
                    if (string.IsNullOrEmpty(settings.StorageSystem) && string.IsNullOrEmpty(settings.CIFSServer))
                    {
                        errMsg = SDResources.CIFSSHAR_EITHERCIFS_450;
                    }

                    if (string.IsNullOrEmpty(settings.Name))
                    {
                        errMsg += Environment.NewLine + SDResources.CIFSSHAR_THENAMEOFT_451;
                    }

                    if (string.IsNullOrEmpty(settings.Path))
                    {
                        errMsg += Environment.NewLine + SDResources.CIFSSHAR_THEPATHFOR_452;
                    }
                }


                // For example, with Name and Path both missing, the final text is the
                // invalid-input header, a newline, and then each missing-field message, each
                // preceded by its own newline.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    errMsg = SDResources.CIFSSHAR_INVALIDINP_453 + Environment.NewLine + errMsg;
                    PelnetiaException pelnetiaEx = new PelnetiaException(errMsg);
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Provisions a share in a specified CIFS server
        /// </summary>
        /// <param name="settings"/>
        /// <returns>ProvisionShareResponse</returns>
        public static ProvisionCIFSShareResponse ProvisionShare(CIFSShareSettings settings)
        {
            ProvisionCIFSShareResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // With no storage system given, the caches are initialized and the CIFS server is
                // mapped to its storage system. That name is written back into settings, so the
                // caller's object carries the resolved StorageSystem afterwards.
                if (string.IsNullOrEmpty(settings.StorageSystem))
                {
                    PelnetiaLogger.LogTrace("Initializing the caches ..");
                    HostToStorageConverter.Initialize();

                    PelnetiaLogger.LogTrace("Resolving CIFS server name..");
                    SDStorageSystemId cifsServerID = CifsServerCache.GetStorageSystem(new SDCifsServerId(settings.CIFSServer));
                    settings.StorageSystem = cifsServerID.Name;
                }

                PelnetiaLogger.LogTrace("Invoking create share ..");
                // Exceptions from resolution or creation are not caught here; ProcessError is the
                // method in this class that turns such an exception into a
                // ProvisionCIFSShareResponse.
                response = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.ProvisionCIFSShare(new ProvisionCIFSShareRequest(settings));
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Creates a suitable response for error scenarios
        /// </summary>
        /// <param name="ex">Generic exception</param>
        /// <returns>ProvisionCIFSShareResponse</returns>
        internal static ProvisionCIFSShareResponse ProcessError(Exception ex)
        {
            // The response is created before the try, so it always exists by the time a Result is
            // attached.
            ProvisionCIFSShareResponse response = new ProvisionCIFSShareResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaException pelnetiaEx = ex as PelnetiaException;
                if (pelnetiaEx != null)
                {
                    // PelnetiaException messages are passed through with their own error code; anything
                    // else becomes error 102 with a generic creation-failure text plus the
                    // exception description.
                    response.Result = (SDMessage)pelnetiaEx;
                }
                else
                {
                    response.Result = new SDMessage();
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format("{0}{1}{2}", SDResources.CIFSSHAR_CREATIONOF_454, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                }
                // The check-logs hint is appended in both branches, and the full message is also
                // written to the error log.
                response.Result.Message += Environment.NewLine + SDResources.CHECK_LOGS;
                PelnetiaLogger.LogError(response.Result.Message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #region Manage Share

        /// <summary>
        /// request validation
        /// </summary>
        /// <param name="request"> request received</param>
        /// <returns>exception</returns>
        public static void ValidateRequest(SDGetRemoveCIFSShareRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null request, a null share list or an empty list are all rejected with the
                // same invalid-input error.
                if (request == null || request.CIFSShares == null || request.CIFSShares.Count <= 0)
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.CIFSSERVDEL_INVALIDINP, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }
                List<SDStorageResource> cifsShares = new List<SDStorageResource>();
                // Only entries of type SDSMBShare are kept, each looked up again by name through
                // CifsShareUtils.GetCifsShare. For example, [share X, volume Y] becomes [resolved
                // X].
                foreach (SDStorageResource cifsShareResourceId in request.CIFSShares)
                {
                    if (cifsShareResourceId.ResourceType == ResourceType.SDSMBShare)
                    {
                        cifsShares.Add((SDStorageResource)CifsShareUtils.GetCifsShare(cifsShareResourceId.ResourceName, false));
                    }
                }

                // The request's list is replaced, so RemoveCIFSShare works on the looked-up share
                // objects. If no entry is an SMB share, the list becomes empty without an error
                // here.
                request.CIFSShares = cifsShares;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// removes cifs share
        /// </summary>
        /// <param name="request"> request received</param>
        /// <returns>exception</returns>
        public static SDGetRemoveCIFSShareResponse RemoveCIFSShare(SDGetRemoveCIFSShareRequest request)
        {
            SDGetRemoveCIFSShareResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();


                //Trace the remove request generated for CIFS share
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 28L, 139L, string.Join(",", request.CIFSShares.Select(CIFSShares => CIFSShares.ResourceName)));

                //Construct RemoveCIFSRequest for request
                StorageSystemResourceGraphInfo storageSystemIndexedGraph = ResourceGraphHelper.GetStorageSystemIndexedGraph(request.CIFSShares);
                // The graph is indexed by storage system; only its per-system resource graphs are
                // needed, each mapping a share to its object graph.
                IEnumerable<ResourceGraphInfo> ssResourceGraphInfo = storageSystemIndexedGraph.StorageSystemResourceGraph.Select(StorageSystemResourceGraph => StorageSystemResourceGraph.Value);

                List<Task<RemoveCIFSShareResponse>> taskList = new List<Task<RemoveCIFSShareResponse>>();
                foreach (ResourceGraphInfo rgInfo in ssResourceGraphInfo)
                {

                    foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> rgEntry in rgInfo.ResourceGraph)
                    {
                        SDCIFSShare cifsShare = rgEntry.Key as SDCIFSShare;

                        // The storage system comes from the share's object graph, with the share's
                        // VServer used when the graph yields none.
                        string storageSystemName = rgEntry.Value.GetStorageSystem();
                        if (string.IsNullOrEmpty(storageSystemName) && cifsShare != null)
                        {

                            storageSystemName = cifsShare.VServer;
                        }
                        RemoveCIFSShareRequest taskRequest = new RemoveCIFSShareRequest(cifsShare.ShareName, storageSystemName);

                        //Spawn task for each entry in the graph
                        Task<RemoveCIFSShareResponse> task = new Task<RemoveCIFSShareResponse>(RemoveCIFSShareTask, taskRequest);
                        // Tasks are created without starting, so the whole list can be built first
                        // and then started together.
                        taskList.Add(task);
                    }
                }

                //Perform tasks in parallel
                Parallel.ForEach(taskList, (task) =>
                {
                    //Start the tasks
                    task.Start();
                });

                // Blocks until every removal task has finished; if any task threw, Task.WaitAll
                // raises an AggregateException that leaves this method, and no response is built.
                Task.WaitAll(taskList.ToArray());

                // Turns the finished tasks into one client response.
                response = GenerateRemoveCIFSShareResponse(taskList);

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// executes remove cifs share task
        /// </summary>
        /// <param name="removeTaskList"> tasklist received</param>
        /// <returns>exception</returns>
        private static SDGetRemoveCIFSShareResponse GenerateRemoveCIFSShareResponse(List<Task<RemoveCIFSShareResponse>> removeTaskList)
        {
            SDGetRemoveCIFSShareResponse response = new SDGetRemoveCIFSShareResponse();
            // The response starts as success, and each failing task overwrites SDError. With task
            // errors 0, 5 and 7 in list order, SDError ends as 7, while the message holds the text
            // of both failing shares.
            response.Result.SDError = (int)SDCLIResult.SUCCESS;


            try
            {
                PelnetiaLogger.LogBeginFunction();

                foreach (Task<RemoveCIFSShareResponse> task in removeTaskList)
                {
                    // A task counts as failed when it has not completed or its provider response
                    // carries a non-success SDError.
                    if (!task.IsCompleted || task.Result.Result.SDError != (uint)SDCLIResult.SUCCESS)
                    {
                        response.Result.SDError = task.Result.Result.SDError;
                        StringBuilder messageConstructer = new StringBuilder();

                        messageConstructer.Append(string.Format(SDResources.CIFSSERV_FAILEDTOREM));

                        // The share name is added only when the provider response identifies the
                        // share; otherwise the line holds just the failure text and the provider's
                        // message.
                        if (task.Result.Share != null && !string.IsNullOrEmpty(task.Result.Share.ShareName))
                        {
                            messageConstructer.Append(task.Result.Share.ShareName);
                        }
                        messageConstructer.Append(string.Format(" {0} ", task.Result.Result.Message + Environment.NewLine));
                        // The message is built per failing task and appended, so every failing
                        // share's text appears in the response.
                        response.Result.Message += messageConstructer.ToString();
                    }

                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// executes remove cifs share task
        /// </summary>
        /// <param name="taskInput"> input for tasks</param>
        /// <returns>exception</returns>
        private static RemoveCIFSShareResponse RemoveCIFSShareTask(object taskInput)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The task input is the RemoveCIFSShareRequest built for one share in
                // RemoveCIFSShare.
                RemoveCIFSShareRequest removeCIFSShareRequest = taskInput as RemoveCIFSShareRequest;

                PelnetiaLogger.LogTrace("Invoking RemoveCIFSShare..");
                // Each task makes exactly one provider call for its share, and the provider's
                // response is returned unchanged for aggregation.
                RemoveCIFSShareResponse removeCIFSShareResponse = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.RemoveCIFSShare(removeCIFSShareRequest);

                return removeCIFSShareResponse;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Creates a suitable response for error scenarios
        /// </summary>
        /// <param name="ex">Generic exception</param>
        /// <returns></returns>
        public static SDGetRemoveCIFSShareResponse ProcessRemoveError(Exception ex)
        {
            SDGetRemoveCIFSShareResponse response = new SDGetRemoveCIFSShareResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A PelnetiaException keeps its own error code and message; any other exception
                // becomes error 102 with the share-removal failure text and the exception
                // description.
                PelnetiaException pelnetiaEx = ex as PelnetiaException;
                if (pelnetiaEx != null)
                {
                    response.Result = (SDMessage)pelnetiaEx;
                }
                else
                {
                    response.Result = new SDMessage();
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format("{0}{1}{2}", SDResources.CIFSSERV_FAILEDTOREM, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                }
                // Unlike ProcessError, the finished message only gets the check-logs hint appended
                // here and is not written to the error log.
                response.Result.Message += Environment.NewLine + SDResources.CHECK_LOGS;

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
