/*
 * Prepares and runs backup pre-scripts and post-scripts through a remote script-running service. A
 * caller first builds operation data from the workflow context with one of the two
 * Initialize*OperationData methods, turns it into a ScriptInfo with InitializeScriptInfo, and then
 * passes that to Execute. Execute splits the configured script list and runs each entry in turn.
 * For each entry, the plugin's environment variables are fetched and turned into either plain
 * arguments or a key/value context. The request is then posted to the RunScripts endpoint on the
 * chosen host. The logger context held in the context property is shared by every report line
 * written along the way.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32.TaskScheduler;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapManager
{
    /// <summary>
    /// Policy handler for the script-settings step of a backup workflow; it keeps no per-run state
    /// apart from the logger context and the ScriptInfo passed between its methods.
    /// </summary>
    public class ScriptExecutionHandler : ISmPolicyHandler
    {
        public string strPolicy = "Script settings";

        /// <summary>
        /// A fresh SmContext is created here so that LogReport calls always have a context, even
        /// before a caller assigns one.
        /// </summary>
        public ScriptExecutionHandler()
        {
            context = new SmContext();
        }

        public string PolicyName { get; set; }

        /// <summary>
        /// Passed to every LogReport call in this class, so report lines written during a run end
        /// up in whatever context the caller places here.
        /// </summary>
        public SmContext context { get; set; }

        /// <summary>
        /// Copies the job id, plugin code, endpoint URL, pre-script path, host, arguments and
        /// timeout from the workflow context into a new key/value list. Keys missing from the
        /// context are left out, and a null context gives an empty list rather than an error.
        /// </summary>
        public SmOperationData InitializePreScriptOperationData(SmWorkflowContext workflowContext)
        {
            SmOperationData operationData = new SmOperationData();
            try
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::InitializeScriptOperationData(SmWorkflowContext request)-Enter");
                if (workflowContext != null)
                {
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._job_id);
                    AddFromContext(operationData, workflowContext, "PluginCode");
                    AddFromContext(operationData, workflowContext, "EndPointURL");
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._pre_script_path);
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._pre_script_host);
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._pre_script_arguments);
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._script_timeout);
                }
            }
            finally
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::InitializeScriptOperationData(SmWorkflowContext request)-Exit");
            }
            return operationData;
        }

        /// <summary>
        /// Does the same as the pre-script version but copies the post-script path, host and
        /// arguments. The job id, plugin code, endpoint URL and timeout keys are shared by both
        /// versions.
        /// </summary>
        public SmOperationData InitializePostScriptOperationData(SmWorkflowContext workflowContext)
        {
            SmOperationData operationData = new SmOperationData();
            try
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::InitializeScriptOperationData(SmWorkflowContext request)-Enter");
                if (workflowContext != null)
                {
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._job_id);
                    AddFromContext(operationData, workflowContext, "PluginCode");
                    AddFromContext(operationData, workflowContext, "EndPointURL");
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._post_script_path);
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._post_script_host);
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._post_script_arguments);
                    AddFromContext(operationData, workflowContext, SmBackupOptionsTags._script_timeout);
                }
            }
            finally
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::InitializeScriptOperationData(SmWorkflowContext request)-Exit");
            }
            return operationData;
        }

        /// <summary>
        /// Adds the key only when the workflow context contains it, and stores its value as the
        /// ToString() text. For example, a numeric job id of 42 becomes the string "42" under the
        /// job id key.
        /// </summary>
        private static void AddFromContext(SmOperationData operationData, SmWorkflowContext workflowContext, string key)
        {
            if (workflowContext.Contains(key))
            {
                SmKeyValue keyValue = new SmKeyValue();
                keyValue.Key = key;
                keyValue.Value = workflowContext.Get(keyValue.Key).ToString();
                operationData.Dictionary.Add(keyValue);
            }
        }

        /// <summary>
        /// Delegates to ScriptInfo.GetScriptInfo on a fresh instance and returns the instance it
        /// yields. The new ScriptInfo only acts as the receiver of that call.
        /// </summary>
        public ScriptInfo InitializeScriptInfo(SmOperationData operationData, SmHost host)
        {
            ScriptInfo scriptInfo = new ScriptInfo();
            try
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::Initialize(SmOperationData operationData)-Enter");
                SnapMgrHelper.LogManager.Log("Invoking ScriptInfo.GetScriptInfo");
                scriptInfo = scriptInfo.GetScriptInfo(operationData, host);
                SnapMgrHelper.LogManager.Log("Invocation of ScriptInfo.GetScriptInfo-Done");
            }
            finally
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::Initialize(SmOperationData operationData)-Exit");
            }
            return scriptInfo;
        }

        /// <summary>
        /// Pre-scripts take precedence: when bPreScript is set, post-scripts are not looked at in
        /// this call. When neither flag is set, the method returns success with an empty message
        /// and makes no remote call.
        /// </summary>
        public SmRunScriptsResponse Execute(ScriptInfo scriptInfo, SmWorkflowContext workflowContext)
        {
            SmRunScriptsResponse response = new SmRunScriptsResponse();
            try
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::Execute-Enter");
                if (scriptInfo.bPreScript)
                {
                    if (!string.IsNullOrEmpty(scriptInfo.strPreScript))
                    {
                        // Several scripts can be given in one string separated by semicolons. For
                        // example, "a.ps1; b.ps1" runs "a.ps1" and then "b.ps1" after trimming.
                        // The loop stops at the first response whose error code is not zero and
                        // returns that response.
                        string[] scripts = scriptInfo.strPreScript.Split(new char[] { ';' });
                        foreach (string script in scripts)
                        {
                            // ProcessPreScript reads the script from scriptInfo, so the field is
                            // overwritten with the current entry. After the loop, strPreScript
                            // holds the last entry that was processed.
                            scriptInfo.strPreScript = script.Trim();
                            response = ProcessPreScript(scriptInfo, workflowContext);
                            if (response.Result._errorCode != 0)
                            {
                                return response;
                            }
                        }
                    }
                }
                else if (scriptInfo.bPostScript)
                {
                    if (!string.IsNullOrEmpty(scriptInfo.strPostScript))
                    {
                        string[] scripts = scriptInfo.strPostScript.Split(new char[] { ';' });
                        foreach (string script in scripts)
                        {
                            // As in the pre-script loop, the current entry is written back into
                            // scriptInfo because ProcessPostScript and RunScripts read it from
                            // there.
                            scriptInfo.strPostScript = script.Trim();
                            response = ProcessPostScript(scriptInfo, workflowContext);
                            if (response.Result._errorCode != 0)
                            {
                                return response;
                            }
                        }
                    }
                }
                else
                {
                    response.Result._errorCode = 0;
                    response.Result._message = string.Empty;
                    return response;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while building or sending a request becomes a response with
                // error code -1 and the exception message, so callers get a result object instead
                // of an exception.
                response.Result._errorCode = -1;
                response.Result._message = ex.Message;
                return response;
            }
            finally
            {
                SnapMgrHelper.LogManager.Log("ScriptExecutionHandler::Execute-Exit");
            }
            return response;
        }

        /// <summary>
        /// Builds a PRE run-scripts request for the single script now in strPreScript, adds the
        /// plugin's environment variables to it, and sends it through RunScripts.
        /// </summary>
        private SmRunScriptsResponse ProcessPreScript(ScriptInfo scriptInfo, SmWorkflowContext workflowContext)
        {
            SmRunScriptsRequest scriptRequest = new SmRunScriptsRequest();
            string host = Environment.MachineName;
            SnapMgrHelper.LogManager.Log("Pre-Script");
            SnapMgrHelper.LogManager.LogReport("Executing scripts before backup", context);
            scriptRequest.PluginCode = scriptInfo.scriptPluginCode;
            scriptRequest.PluginEndPointURI = scriptInfo.scriptPluginEndPointURI;
            scriptRequest.ScriptType = SmScriptType.PRE;
            scriptRequest.Script = scriptInfo.strPreScript;
            SnapMgrHelper.LogManager.LogReport(string.Format("Pre Script: {0}", scriptRequest.Script), context);
            string arguments = string.Empty;
            // The original pre-script argument string is sent to the plugin. What comes back
            // decides the final arguments or context, depending on the plugin code.
            SmGetScriptEnvironmentVariablesResponse environmentResponse = GetPluginEnvironmentVariables(scriptInfo.hostId, scriptInfo.jobId, scriptInfo.strPreArgs, scriptRequest.ScriptType, scriptRequest.PluginCode, scriptRequest.PluginEndPointURI);
            if (environmentResponse != null)
            {
                // For VSC, the returned key/value context is passed on as it is, and only when it
                // holds at least one entry. The argument string stays empty in this case.
                if (scriptRequest.PluginCode == SmPluginCode.VSC)
                {
                    if (environmentResponse.Context != null && environmentResponse.Context.Context.Data.Count > 0)
                    {
                        scriptRequest.Context = environmentResponse.Context;
                    }
                }
                else
                {
                    // For other plugins, the non-empty values are joined with single spaces and
                    // the trailing space is trimmed. For example, the values "x", "" and "y" give
                    // "x y".
                    StringBuilder argumentsBuilder = new StringBuilder();
                    if (environmentResponse.Context != null && environmentResponse.Context.Context.Data.Count > 0)
                    {
                        foreach (SmKeyValue keyValue in environmentResponse.Context.Context.Data)
                        {
                            if (!string.IsNullOrEmpty(keyValue.Value))
                            {
                                argumentsBuilder.Append(keyValue.Value.ToString());
                                argumentsBuilder.Append(" ");
                            }
                        }
                        arguments = argumentsBuilder.ToString().TrimEnd();
                    }
                }
            }
            SnapMgrHelper.LogManager.LogReport(string.Format("Original Pre Script Arguments: {0}", scriptInfo.strPreArgs), context);
            scriptRequest.Arguments = arguments;
            SnapMgrHelper.LogManager.LogReport(string.Format("Pre Script Arguments: {0}", scriptRequest.Arguments), context);
            // The host is only written to the report here. RunScripts picks the target host again
            // on its own from the same ScriptInfo fields.
            host = scriptInfo.strPreScriptHost;
            SnapMgrHelper.LogManager.LogReport(string.Format("Host: {0}", host), context);
            // When no timeout is configured, the request's TimeOut is left at whatever the request
            // type sets by default.
            if (scriptInfo.scriptTimeout.HasValue)
            {
                scriptRequest.TimeOut = scriptInfo.scriptTimeout;
                SnapMgrHelper.LogManager.LogReport(string.Format("Timeout: {0}", scriptRequest.TimeOut), context);
            }
            // The call blocks until the script finishes, so the error code in the returned
            // response reflects the script's own result.
            scriptRequest.WaitForScriptCompletion = true;
            // VSC scripts receive a BACKUP_PHASE entry of PRE_BACKUP in their context so that they
            // can tell which stage invoked them.
            if (scriptRequest.PluginCode == SmPluginCode.VSC && scriptInfo != null && workflowContext != null)
            {
                SmKeyValue phase = new SmKeyValue();
                phase.Key = "BACKUP_PHASE";
                phase.Value = "PRE_BACKUP";
                scriptRequest.Context.Context.Data.Add(phase);
            }
            return RunScripts(scriptInfo, scriptRequest);
        }

        /// <summary>
        /// Builds a POST run-scripts request the same way as ProcessPreScript, using the
        /// post-script fields. For VSC it also adds a phase entry, and on success the backup
        /// details, before calling RunScripts.
        /// </summary>
        private SmRunScriptsResponse ProcessPostScript(ScriptInfo scriptInfo, SmWorkflowContext workflowContext)
        {
            SmRunScriptsRequest scriptRequest = new SmRunScriptsRequest();
            string host = Environment.MachineName;
            SnapMgrHelper.LogManager.Log("Post-Script");
            SnapMgrHelper.LogManager.LogReport("Executing scripts after backup", context);
            scriptRequest.PluginCode = scriptInfo.scriptPluginCode;
            scriptRequest.PluginEndPointURI = scriptInfo.scriptPluginEndPointURI;
            scriptRequest.ScriptType = SmScriptType.POST;
            scriptRequest.Script = scriptInfo.strPostScript;
            SnapMgrHelper.LogManager.LogReport(string.Format("Post Script: {0}", scriptRequest.Script), context);
            string arguments = string.Empty;
            SmGetScriptEnvironmentVariablesResponse environmentResponse = GetPluginEnvironmentVariables(scriptInfo.hostId, scriptInfo.jobId, scriptInfo.strPostArgs, scriptRequest.ScriptType, scriptRequest.PluginCode, scriptRequest.PluginEndPointURI);
            if (environmentResponse != null)
            {
                if (scriptRequest.PluginCode == SmPluginCode.VSC)
                {
                    if (environmentResponse.Context != null && environmentResponse.Context.Context.Data.Count > 0)
                    {
                        scriptRequest.Context = environmentResponse.Context;
                    }
                }
                else
                {
                    StringBuilder argumentsBuilder = new StringBuilder();
                    if (environmentResponse.Context != null && environmentResponse.Context.Context.Data.Count > 0)
                    {
                        foreach (SmKeyValue keyValue in environmentResponse.Context.Context.Data)
                        {
                            if (!string.IsNullOrEmpty(keyValue.Value))
                            {
                                argumentsBuilder.Append(keyValue.Value.ToString());
                                argumentsBuilder.Append(" ");
                            }
                        }
                        arguments = argumentsBuilder.ToString().TrimEnd();
                    }
                }
            }
            SnapMgrHelper.LogManager.LogReport(string.Format("Original Post Script arguments: {0}", scriptInfo.strPostArgs), context);
            scriptRequest.Arguments = arguments;
            SnapMgrHelper.LogManager.LogReport(string.Format("Post Script Arguments: {0}", scriptRequest.Arguments), context);
            host = scriptInfo.strPostScriptHost;
            SnapMgrHelper.LogManager.LogReport(string.Format("Host: {0}", host), context);
            if (scriptInfo.scriptTimeout.HasValue)
            {
                scriptRequest.TimeOut = scriptInfo.scriptTimeout;
                SnapMgrHelper.LogManager.LogReport(string.Format("Timeout: {0}", scriptRequest.TimeOut), context);
            }
            scriptRequest.WaitForScriptCompletion = true;
            // The phase depends on the VSC_REGISTER_RESPONSE stored in the workflow context. A
            // failed result adds FAILED_BACKUP. An error code of 0 adds POST_BACKUP plus the
            // backup details. A missing response, or any other result, adds no phase entry.
            if (scriptRequest.PluginCode == SmPluginCode.VSC && scriptInfo != null && workflowContext != null)
            {
                SmRegisterBackupResponse registerResponse = workflowContext.Get<SmRegisterBackupResponse>("VSC_REGISTER_RESPONSE");
                if (registerResponse != null)
                {
                    if (registerResponse.Result != null && registerResponse.Result.Failed())
                    {
                        SmKeyValue phase = new SmKeyValue();
                        phase.Key = "BACKUP_PHASE";
                        phase.Value = "FAILED_BACKUP";
                        scriptRequest.Context.Context.Data.Add(phase);
                    }
                    else if (registerResponse.Result != null && registerResponse.Result._errorCode == 0)
                    {
                        SmKeyValue phase = new SmKeyValue();
                        phase.Key = "BACKUP_PHASE";
                        phase.Value = "POST_BACKUP";
                        scriptRequest.Context.Context.Data.Add(phase);
                        if (scriptRequest.PluginCode == SmPluginCode.VSC)
                        {
                            ProcessBackupInfo(scriptRequest, workflowContext);
                        }
                    }
                }
            }
            return RunScripts(scriptInfo, scriptRequest);
        }

        /// <summary>
        /// Reads the GET_METADATA backup info from the workflow context and adds BACKUP_NAME to the
        /// request context. When an end time exists, it also adds BACKUP_DATE and BACKUP_TIME,
        /// followed by the snapshot count and the numbered snapshot entries.
        /// </summary>
        private void ProcessBackupInfo(SmRunScriptsRequest scriptRequest, SmWorkflowContext workflowContext)
        {
            SmBackupInfo backupInfo = workflowContext.Get<SmBackupInfo>("GET_METADATA");
            if (backupInfo != null && backupInfo.PrimaryBackup != null)
            {
                SmKeyValue backupName = new SmKeyValue();
                backupName.Key = "BACKUP_NAME";
                backupName.Value = backupInfo.PrimaryBackup.BackupName;
                scriptRequest.Context.Context.Data.Add(backupName);
                if (backupInfo.PrimaryBackup.Endtime.HasValue)
                {
                    DateTime endTime = backupInfo.PrimaryBackup.Endtime.Value;
                    // The date and time strings use the current culture's short-date and long-time
                    // formats, so their exact text depends on the machine's regional settings.
                    string date = endTime.ToShortDateString();
                    string time = endTime.ToLongTimeString();
                    SmKeyValue backupDate = new SmKeyValue();
                    backupDate.Key = "BACKUP_DATE";
                    backupDate.Value = date;
                    scriptRequest.Context.Context.Data.Add(backupDate);
                    SmKeyValue backupTime = new SmKeyValue();
                    backupTime.Key = "BACKUP_TIME";
                    backupTime.Value = time;
                    scriptRequest.Context.Context.Data.Add(backupTime);
                }
                List<SmSnapshotVolume> snapshotVolumes = ProcessSnapshotInfo(backupInfo);
                // Entries are numbered from 1. For example, two snapshots give STORAGE_SNAPSHOTS =
                // "2", STORAGE_SNAPSHOTS.1 = "vol1.snapA" and STORAGE_SNAPSHOTS.2 = "vol2.snapA".
                // When there are no snapshots, none of these keys are added.
                if (snapshotVolumes.Count > 0)
                {
                    SmKeyValue snapshotCount = new SmKeyValue();
                    snapshotCount.Key = "STORAGE_SNAPSHOTS";
                    snapshotCount.Value = snapshotVolumes.Count.ToString();
                    scriptRequest.Context.Context.Data.Add(snapshotCount);
                    int index = 1;
                    foreach (SmSnapshotVolume snapshotVolume in snapshotVolumes)
                    {
                        SmKeyValue snapshotEntry = new SmKeyValue();
                        snapshotEntry.Key = "STORAGE_SNAPSHOTS." + index;
                        snapshotEntry.Value = snapshotVolume.VolumeName + "." + snapshotVolume.SnapshotName;
                        scriptRequest.Context.Context.Data.Add(snapshotEntry);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the primary backup's components, snapshots and storage resources into
        /// volume/snapshot name pairs. One pair is added for each volume, LUN or directory
        /// resource, and other resource types are skipped. Duplicate pairs are kept.
        /// </summary>
        private List<SmSnapshotVolume> ProcessSnapshotInfo(SmBackupInfo backupInfo)
        {
            List<SmSnapshotVolume> snapshotVolumes = new List<SmSnapshotVolume>();
            if (backupInfo != null && backupInfo.PrimaryBackup != null)
            {
                foreach (SmBackupComponentInfo component in backupInfo.PrimaryBackup.BackupComponents)
                {
                    foreach (SmSnapshotInfo snapshot in component.SmSnapshots)
                    {
                        List<SDStorageResource> resources = snapshot.SnapshotLocator.StorageFootprint.StorageSystemResources;
                        foreach (SDStorageResource resource in resources)
                        {
                            if (resource is SDStorageVolume)
                            {
                                SmSnapshotVolume snapshotVolume = new SmSnapshotVolume();
                                // For a storage volume the name comes from SmObject.Name, while
                                // LUNs and directories use ResourceName.
                                snapshotVolume.VolumeName = ((SmObject)resource).Name;
                                snapshotVolume.SnapshotName = snapshot.SnapshotLocator.SnapshotName;
                                snapshotVolumes.Add(snapshotVolume);
                            }
                            else if (resource is SDStorageSystemLUN)
                            {
                                SmSnapshotVolume snapshotVolume = new SmSnapshotVolume();
                                snapshotVolume.VolumeName = resource.ResourceName;
                                snapshotVolume.SnapshotName = snapshot.SnapshotLocator.SnapshotName;
                                snapshotVolumes.Add(snapshotVolume);
                            }
                            else if (resource is SDStorageSystemDirectory)
                            {
                                SDStorageSystemDirectory directory = resource as SDStorageSystemDirectory;
                                SmSnapshotVolume snapshotVolume = new SmSnapshotVolume();
                                snapshotVolume.VolumeName = directory.ResourceName;
                                snapshotVolume.SnapshotName = snapshot.SnapshotLocator.SnapshotName;
                                snapshotVolumes.Add(snapshotVolume);
                            }
                        }
                    }
                }
            }
            return snapshotVolumes;
        }

        /// <summary>
        /// Sends the request to the RunScripts endpoint on the default SMCore HTTP port. The host
        /// is the pre-script host when bPreScript is set, otherwise the post-script host when
        /// bPostScript is set, and otherwise the local machine name.
        /// </summary>
        private SmRunScriptsResponse RunScripts(ScriptInfo scriptInfo, SmRunScriptsRequest scriptRequest)
        {
            SnapMgrHelper.LogManager.LogReport("Invoking Smcore RunScripts...", context);
            SnapMgrHelper.LogManager.Log("Invoking Smcore RunScripts");
            string host = Environment.MachineName;
            if (scriptInfo.bPreScript)
            {
                host = scriptInfo.strPreScriptHost;
            }
            else if (scriptInfo.bPostScript)
            {
                host = scriptInfo.strPostScriptHost;
            }
            string url = string.Format("http://{0}:{1}//SMCoreConfigurationService//RunScripts", host, ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE);
            SmRunScriptsResponse response = RestAdapter.Invoke<SmRunScriptsRequest, SmRunScriptsResponse>(scriptRequest, "POST", url, false, false);
            SnapMgrHelper.LogManager.LogReport("Completed Smcore RunScripts...", context);
            SnapMgrHelper.LogManager.Log("Completed Smcore RunScripts");
            return response;
        }

        /// <summary>
        /// Asks the plugin for the script's environment variables. It returns null when there is no
        /// job id, or when the plugin code is neither SCC nor VSC, and callers treat null as having
        /// no extra arguments or context.
        /// </summary>
        protected SmGetScriptEnvironmentVariablesResponse GetPluginEnvironmentVariables(long hostId, long? jobId, string strScriptArgs, SmScriptType scriptType, SmPluginCode pluginCode, string pluginEndPointURI)
        {
            SmGetScriptEnvironmentVariablesResponse response = null;
            SmGetScriptEnvironmentVariablesRequest request = new SmGetScriptEnvironmentVariablesRequest();
            if (jobId.HasValue)
            {
                SmJob job = new SmJob();
                job.Id = jobId.Value;
                request.HostEx.HostId = hostId;
                request.Job = job;
                request.ScriptType = scriptType;
                if (!string.IsNullOrEmpty(strScriptArgs))
                {
                    // Each space-separated word of the original argument string becomes its own
                    // string-typed key with no value. For example, "-a 1" is sent as two keys,
                    // "-a" and "1".
                    string[] args = strScriptArgs.Split(new char[] { ' ' });
                    foreach (string arg in args)
                    {
                        SmKeyValue keyValue = new SmKeyValue();
                        keyValue.Key = arg;
                        keyValue.Type = Types._str;
                        request.Context.Context.Data.Add(keyValue);
                    }
                }
                string url = string.Empty;
                switch (pluginCode)
                {
                    // SCC and VSC differ in the casing of the endpoint path and in the last flag
                    // passed to InvokeXML. Both send the same request body with a POST.
                    case SmPluginCode.SCC:
                        url = string.Format("{0}/GetScriptEnvironmentVariables", pluginEndPointURI);
                        response = RestAdapter.InvokeXML<SmGetScriptEnvironmentVariablesRequest, SmGetScriptEnvironmentVariablesResponse>(request, "POST", url, false, false, true);
                        break;
                    case SmPluginCode.VSC:
                        url = string.Format("{0}/getScriptEnvironmentVariables", pluginEndPointURI);
                        response = RestAdapter.InvokeXML<SmGetScriptEnvironmentVariablesRequest, SmGetScriptEnvironmentVariablesResponse>(request, "POST", url, false, false, false);
                        break;
                }
            }
            return response;
        }

        public void Cancel()
        {
        }

        public SmPolicyExecutionStatus GetStatus()
        {
            return null;
        }

        /// <summary>
        /// A name pair gathered by ProcessSnapshotInfo and written to the run request as
        /// "VolumeName.SnapshotName".
        /// </summary>
        private class SmSnapshotVolume
        {
            public string SnapshotName { get; set; }

            public string VolumeName { get; set; }
        }
    }
}
