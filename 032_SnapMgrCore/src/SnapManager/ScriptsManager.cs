/*
 * Runs an external script as a child process for a run-scripts request, and copies script settings
 * from backup, recovery, verify and clone requests into a workflow context. ExecuteScripts expands
 * the script path and, for the Generic plugin code and a PRE or POST script type, adds the
 * request's context data as environment variables. It then starts the process and, if asked, waits
 * for it with an optional time limit. It reports start time, end time and the exit code, or an
 * error code of -1 with a message. InitializeWorkflowContext picks a handler by the request's
 * runtime type; each handler writes the job id, script timeout, pre and post script paths and
 * arguments, and a host of localhost under shared option tags. One instance is shared through
 * GetScriptsManager.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32.TaskScheduler;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using SnapMgrContracts.Workflow;

namespace SnapManager
{
    /// <summary>
    /// Exposes methods exposed by the ScriptsManager 
    /// </summary>
    public class ScriptsManager
    {
        /// <summary>
        /// Shared instance kept in a static field; it is created lazily by GetScriptsManager and
        /// reused for every later call.
        /// </summary>
        private static ScriptsManager scriptsManager;

        /// <summary>
        /// Returns the shared instance, creating it on the first call and returning that same
        /// object afterwards.
        /// </summary>
        public static ScriptsManager GetScriptsManager()
        {
            if (scriptsManager == null)
            {
                scriptsManager = new ScriptsManager();
            }
            return scriptsManager;
        }

        /// <summary>
        /// Private, so instances come only from GetScriptsManager.
        /// </summary>
        private ScriptsManager() 
        { 
        }

        /// <summary>
        /// Executes the Powershell script specified.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmRunScriptsResponse ExecuteScripts(SmRunScriptsRequest request)
        {
            // Every outcome is reported through the response rather than by throwing. A null
            // request or null Script gives -1 with a message. Any exception in setup, start or
            // wait is caught and becomes -1 with the exception text. A timeout kills the process
            // and gives -1. After a completed wait, Result._errorCode holds the script's own exit
            // code.
            SmRunScriptsResponse response = new SmRunScriptsResponse();

            try
            {
                LogManager.Log("ScriptsManager::ExecuteScripts-Enter");

                // The request is checked before Script because reading Script needs a non-null
                // request.
                if (request == null)
                {
                    response.Result._errorCode = -1;
                    response.Result._message = "Invalid Input: The Run scripts request is not valid";

                    return response;
                }
                else if (request.Script == null)
                {
                    response.Result._errorCode = -1;
                    response.Result._message = "Script file name and path is not specified";

                    return response;
                }
                else
                {
                    // Environment references in the path are expanded against this process's
                    // environment before launch, so %SystemRoot%\scripts\pre.cmd becomes a full
                    // path under the Windows directory; names that are not defined are left as
                    // written.
                    string script = System.Environment.ExpandEnvironmentVariables(request.Script);
                    Process psScript = new Process();
                    psScript.StartInfo.FileName = script;
                    LogManager.Log(string.Format("Script: {0}", script));
                    // ProcessStartInfo reads a null Arguments value back as an empty string, so a
                    // request without arguments starts the script with none.
                    psScript.StartInfo.Arguments = request.Arguments;
                    LogManager.Log(string.Format("Script Arguments: {0}", request.Arguments));
                      
                    // Shell execution must stay off: Start throws when environment variables have
                    // been changed while UseShellExecute is true, and the Generic path below
                    // changes them.
                    psScript.StartInfo.UseShellExecute = false;
                    psScript.StartInfo.CreateNoWindow = true;
                    // Neither stream is redirected, so the script writes to the inherited handles
                    // and none of its output reaches the response.
                    psScript.StartInfo.RedirectStandardOutput = false;
                    psScript.StartInfo.RedirectStandardError = false;
                    psScript.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    psScript.OutputDataReceived += new DataReceivedEventHandler(psScript_OutputDataReceived);
                    psScript.ErrorDataReceived += new DataReceivedEventHandler(psScript_ErrorDataReceived);

                    // Taken from the local clock before environment setup and Start, so it is
                    // slightly earlier than the real launch; EndTime comes from the process's own
                    // ExitTime instead.
                    response.StartTime = DateTime.Now;
                    LogManager.Log("Starting execution of the script..");
                    LogManager.Log(string.Format("Start time: {0}", response.StartTime));

                    // Context data is added only for the Generic plugin code; any other code
                    // starts the script with the inherited environment alone. This has to happen
                    // before Start, because the child takes its environment block at launch.
                    if (request.PluginCode.Equals(SmPluginCode.Generic))
                    {
                        ProcessEnvironmentVariables(request, psScript);   
                    }

                    // Start throws if the expanded path cannot be launched, for example a missing
                    // file, and the catch below reports that as -1 with the exception text.
                    psScript.Start();

                    // Without waiting, the method returns right after Start with only StartTime
                    // filled. EndTime and the exit code keep whatever values the new response had,
                    // and the script keeps running on its own.
                    if (request.WaitForScriptCompletion)
                    {
                        LogManager.Log("Waiting for execution of the script to complete..");
                        if (request.TimeOut != null)
                        {
                            LogManager.Log(string.Format("Script Timeout: {0}", request.TimeOut.Value));
                            // WaitForExit returns false when the limit passes first; the script is
                            // then killed and EndTime is never set, so a timed-out response
                            // carries StartTime, -1 and the timeout message.
                            if (!psScript.WaitForExit(request.TimeOut.Value))
                            {
                                LogManager.Log("Script execution timed out.");
                                psScript.Kill();
                                response.Result._errorCode = -1;
                                response.Result._message = "Script execution timed out";
                                return response;
                            }
                        }
                        else
                        {
                            // With no TimeOut this blocks until the script ends, however long that
                            // takes.
                            psScript.WaitForExit();
                        }
                        LogManager.Log("Execution of the script completed.");

                        // ExitTime and ExitCode can be read only after the process has exited,
                        // which both wait branches above ensure before this line is reached.
                        response.EndTime = psScript.ExitTime;
                        LogManager.Log(string.Format("End time: {0}", response.EndTime));
                        
                        // The exit code passes through unchanged, so a script ending with exit
                        // code 3 yields _errorCode 3; no message is set on this path.
                        response.Result._errorCode = psScript.ExitCode;
                    }
                }
                
                return response;
            }
            catch (Exception e)
            {
                // Catches failures from environment setup, Start, waiting and Kill alike, and
                // turns each into -1 with the exception's message.
                response.Result._errorCode = -1;
                response.Result._message = e.Message;

                return response;
            }
            finally
            {
                // Runs on every exit path, including the early returns for invalid input and
                // timeout, so each Enter log line is paired with an Exit line.
                LogManager.Log("ScriptsManager::ExecuteScripts-Exit");
            }
        }

        /// <summary>
        /// Chooses variable setup by script stage; ScriptType values other than PRE and POST add
        /// nothing. Both stages end in the same SetEnvironmentVariables call when the plugin code
        /// is Generic.
        /// </summary>
        private void ProcessEnvironmentVariables(SmRunScriptsRequest request, Process scriptProcess)
        {
            switch (request.ScriptType)
            {
                case SmScriptType.PRE:
                    {
                        ProcessPreEnvironmentVariables(request, scriptProcess);
                        break;
                    }
                case SmScriptType.POST:
                    {
                        ProcessPostEnvironmentVariables(request, scriptProcess);
                        break;
                    }
            }
        }
        
        /// <summary>
        /// For a PRE script, only the Generic plugin code adds variables; any other code leaves the
        /// inherited environment as it is.
        /// </summary>
        private void ProcessPreEnvironmentVariables(SmRunScriptsRequest request, Process scriptProcess)
        {
            SmPluginCode pluginCode = request.PluginCode;

            switch(pluginCode)
            {
                case SmPluginCode.Generic:
                    {
                        SetEnvironmentVariables(request, scriptProcess);
                        break;
                    }
            }
        }

        /// <summary>
        /// For a POST script, only the Generic plugin code adds variables; any other code leaves
        /// the inherited environment as it is.
        /// </summary>
        private void ProcessPostEnvironmentVariables(SmRunScriptsRequest request, Process scriptProcess)
        {
            SmPluginCode pluginCode = request.PluginCode;

            switch (pluginCode)
            {
                case SmPluginCode.Generic:
                    {
                        SetEnvironmentVariables(request, scriptProcess);
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies each key/value pair from request.Context.Context.Data into the child's
        /// environment block, which starts as a copy of this process's environment. Add throws
        /// ArgumentException for a key that is already present, whether inherited or repeated in
        /// Data, and keys compare without regard to case, so Path and PATH collide. ExecuteScripts
        /// catches that exception and reports -1 before the script starts. If any context layer is
        /// null, nothing is added.
        /// </summary>
        private void SetEnvironmentVariables(SmRunScriptsRequest request, Process scriptProcess)
        {
            if (request != null && request.Context != null && request.Context.Context != null)
            {   
                if (request.Context.Context.Data.Count > 0)
                {
                    foreach(SmKeyValue key in request.Context.Context.Data)
                    {
                        scriptProcess.StartInfo.EnvironmentVariables.Add(key.Key, key.Value);
                    }                    
                }
            }
        }

        /// <summary>
        /// Fills WorkflowContext with script settings from the request. A handler is picked by
        /// runtime type, tested in the order backup, recovery, verify, clone, and the first match
        /// wins. A null request, or any other type, leaves the context untouched. All four handlers
        /// write under the same SmBackupOptionsTags keys, so each value lands under the same name
        /// whatever the request type.
        /// </summary>
        public void InitializeWorkflowContext(SmWorkflowContext WorkflowContext, SmRequest request)
        {
            if (request == null)
            {
                return;
            }
            if (request != null && request is SmCreateBackupRequest)
            {
                ProcessBackupRequest(WorkflowContext, request);
            }
            else if (request != null && request is SmRecoveryRequest)
            {
                ProcessRecoveryRequest(WorkflowContext, request);
            }
            else if (request != null && request is SmVerifyBackupRequest)
            {
                ProcessVerifyBackupRequest(WorkflowContext, request);
            }
            else if (request != null && request is SmCreateCloneRequest)
            {
                ProcessCreateCloneRequest(WorkflowContext, request);
            }
        }

        /// <summary>
        /// Writes the job id first. Only when the backup request has a Policy does it write the
        /// timeout if set, the pre and post paths and arguments each when non-null, and both hosts
        /// as localhost. A request with no Policy yields only the job id. A Policy with only
        /// PreScriptPath set yields the job id, the pre path and both host entries.
        /// </summary>
        private void ProcessBackupRequest(SmWorkflowContext WorkflowContext, SmRequest request)
        {
            SmCreateBackupRequest backupRequest = request as SmCreateBackupRequest;

            if (request != null)
            {
                SmKeyValue jobid = new SmKeyValue();
                jobid.Key = SmBackupOptionsTags._job_id;
                // The context holds strings, so Job.Id goes through Convert.ToString; a numeric Id
                // of 42 is stored as "42".
                jobid.Value = Convert.ToString(request.Job.Id);

                WorkflowContext.Set(jobid.Key, jobid.Value);
            }            

            // ScriptTimeOut is nullable; its Value is stored as text, so 300 becomes "300", and
            // with no timeout the key is not written at all.
            if (backupRequest.Policy != null && backupRequest.Policy.ScriptTimeOut != null)
            {
                SmKeyValue script_timeout = new SmKeyValue();
                script_timeout.Key = SmBackupOptionsTags._script_timeout;
                script_timeout.Value = Convert.ToString(backupRequest.Policy.ScriptTimeOut.Value);

                WorkflowContext.Set(script_timeout.Key, script_timeout.Value);
            }

            if (backupRequest.Policy != null)
            {
                if (backupRequest.Policy.PreScriptPath != null)
                {
                    SmKeyValue pre_script_path = new SmKeyValue();
                    pre_script_path.Key = SmBackupOptionsTags._pre_script_path;
                    pre_script_path.Value = backupRequest.Policy.PreScriptPath;

                    WorkflowContext.Set(pre_script_path.Key, pre_script_path.Value);
                }

                if (backupRequest.Policy.PreScriptArguments != null)
                {
                    SmKeyValue pre_script_arguments = new SmKeyValue();
                    pre_script_arguments.Key = SmBackupOptionsTags._pre_script_arguments;
                    pre_script_arguments.Value = backupRequest.Policy.PreScriptArguments;

                    WorkflowContext.Set(pre_script_arguments.Key, pre_script_arguments.Value);
                }

                SmKeyValue pre_script_host = new SmKeyValue();
                pre_script_host.Key = SmBackupOptionsTags._pre_script_host;
                // The pre-script host is fixed to localhost rather than read from the policy, and
                // it is written whenever a Policy exists, even without a pre script path.
                pre_script_host.Value = "localhost";

                WorkflowContext.Set(pre_script_host.Key, pre_script_host.Value);
            }

            if (backupRequest.Policy != null)
            {
                if (backupRequest.Policy.PostScriptPath != null)
                {
                    SmKeyValue post_script_path = new SmKeyValue();
                    post_script_path.Key = SmBackupOptionsTags._post_script_path;
                    post_script_path.Value = backupRequest.Policy.PostScriptPath;

                    WorkflowContext.Set(post_script_path.Key, post_script_path.Value);
                }

                if (backupRequest.Policy.PostScriptArguments != null)
                {
                    SmKeyValue post_script_arguments = new SmKeyValue();
                    post_script_arguments.Key = SmBackupOptionsTags._post_script_arguments;
                    post_script_arguments.Value = backupRequest.Policy.PostScriptArguments;

                    WorkflowContext.Set(post_script_arguments.Key, post_script_arguments.Value);
                }

                SmKeyValue post_script_host = new SmKeyValue();
                post_script_host.Key = SmBackupOptionsTags._post_script_host;
                // The post-script host is likewise fixed to localhost and written whenever a
                // Policy exists.
                post_script_host.Value = "localhost";

                WorkflowContext.Set(post_script_host.Key, post_script_host.Value);
            }
        }

        /// <summary>
        /// Recovery reads its script settings from Configuration rather than Policy. If
        /// Configuration is null, it returns before writing anything, even the job id. With
        /// Configuration present, the job id and both host entries are always written, and the
        /// other entries only when their values are non-null.
        /// </summary>
        private void ProcessRecoveryRequest(SmWorkflowContext WorkflowContext, SmRequest request)
        {
            SmRecoveryRequest recoveryRequest = request as SmRecoveryRequest;

            if (recoveryRequest.Configuration == null)
            {
                return;
            }

            if (request != null)
            {
                SmKeyValue jobid = new SmKeyValue();
                jobid.Key = SmBackupOptionsTags._job_id;
                jobid.Value = Convert.ToString(request.Job.Id);

                WorkflowContext.Set(jobid.Key, jobid.Value);
            }            

            // A Configuration timeout of 600 is stored as "600"; without one, the timeout key is
            // left unset.
            if (recoveryRequest.Configuration.ScriptTimeOut != null)
            {
                SmKeyValue script_timeout = new SmKeyValue();
                script_timeout.Key = SmBackupOptionsTags._script_timeout;
                script_timeout.Value = Convert.ToString(recoveryRequest.Configuration.ScriptTimeOut.Value);

                WorkflowContext.Set(script_timeout.Key, script_timeout.Value);
            }

            if (recoveryRequest.Configuration.PreScriptPath != null)
            {
                SmKeyValue pre_script_path = new SmKeyValue();
                pre_script_path.Key = SmBackupOptionsTags._pre_script_path;
                pre_script_path.Value = recoveryRequest.Configuration.PreScriptPath;

                WorkflowContext.Set(pre_script_path.Key, pre_script_path.Value);
            }

            if (recoveryRequest.Configuration.PreScriptArguments != null)
            {
                SmKeyValue pre_script_arguments = new SmKeyValue();
                pre_script_arguments.Key = SmBackupOptionsTags._pre_script_arguments;
                pre_script_arguments.Value = recoveryRequest.Configuration.PreScriptArguments;

                WorkflowContext.Set(pre_script_arguments.Key, pre_script_arguments.Value);
            }

            // Written whether or not a pre script path was given, so the host entry can exist with
            // no path beside it.
            SmKeyValue pre_script_host = new SmKeyValue();
            pre_script_host.Key = SmBackupOptionsTags._pre_script_host;
            pre_script_host.Value = "localhost";

            WorkflowContext.Set(pre_script_host.Key, pre_script_host.Value);

            if (recoveryRequest.Configuration.PostScriptPath != null)
            {
                SmKeyValue post_script_path = new SmKeyValue();
                post_script_path.Key = SmBackupOptionsTags._post_script_path;
                post_script_path.Value = recoveryRequest.Configuration.PostScriptPath;

                WorkflowContext.Set(post_script_path.Key, post_script_path.Value);
            }

            if (recoveryRequest.Configuration.PostScriptArguments != null)
            {
                SmKeyValue post_script_arguments = new SmKeyValue();
                post_script_arguments.Key = SmBackupOptionsTags._post_script_arguments;
                post_script_arguments.Value = recoveryRequest.Configuration.PostScriptArguments;

                WorkflowContext.Set(post_script_arguments.Key, post_script_arguments.Value);
            }

            // Like the pre host, always written once Configuration is known to be present.
            SmKeyValue post_script_host = new SmKeyValue();
            post_script_host.Key = SmBackupOptionsTags._post_script_host;
            post_script_host.Value = "localhost";

            WorkflowContext.Set(post_script_host.Key, post_script_host.Value);
        }

        /// <summary>
        /// Makes the same writes as ProcessBackupRequest, taken from the clone request's Policy.
        /// The job id is always written; every other entry needs a Policy to be present.
        /// </summary>
        private void ProcessCreateCloneRequest(SmWorkflowContext WorkflowContext, SmRequest request)
        {
            SmCreateCloneRequest createCloneRequest = request as SmCreateCloneRequest;

            if (request != null)
            {
                SmKeyValue jobid = new SmKeyValue();
                jobid.Key = SmBackupOptionsTags._job_id;
                jobid.Value = Convert.ToString(request.Job.Id);

                WorkflowContext.Set(jobid.Key, jobid.Value);
            }            

            // Policy is checked before ScriptTimeOut, so a clone request with no policy writes
            // only the job id.
            if (createCloneRequest.Policy != null && createCloneRequest.Policy.ScriptTimeOut != null)
            {
                SmKeyValue script_timeout = new SmKeyValue();
                script_timeout.Key = SmBackupOptionsTags._script_timeout;
                script_timeout.Value = Convert.ToString(createCloneRequest.Policy.ScriptTimeOut.Value);

                WorkflowContext.Set(script_timeout.Key, script_timeout.Value);
            }

            if (createCloneRequest.Policy != null)
            {
                if (createCloneRequest.Policy.PreScriptPath != null)
                {
                    SmKeyValue pre_script_path = new SmKeyValue();
                    pre_script_path.Key = SmBackupOptionsTags._pre_script_path;
                    pre_script_path.Value = createCloneRequest.Policy.PreScriptPath;

                    WorkflowContext.Set(pre_script_path.Key, pre_script_path.Value);
                }

                if (createCloneRequest.Policy.PreScriptArguments != null)
                {
                    SmKeyValue pre_script_arguments = new SmKeyValue();
                    pre_script_arguments.Key = SmBackupOptionsTags._pre_script_arguments;
                    pre_script_arguments.Value = createCloneRequest.Policy.PreScriptArguments;

                    WorkflowContext.Set(pre_script_arguments.Key, pre_script_arguments.Value);
                }

                SmKeyValue pre_script_host = new SmKeyValue();
                pre_script_host.Key = SmBackupOptionsTags._pre_script_host;
                // The host is fixed to localhost for clone requests as well, not taken from the
                // policy.
                pre_script_host.Value = "localhost";

                WorkflowContext.Set(pre_script_host.Key, pre_script_host.Value);
            }

            if (createCloneRequest.Policy != null)
            {
                if (createCloneRequest.Policy.PostScriptPath != null)
                {
                    SmKeyValue post_script_path = new SmKeyValue();
                    post_script_path.Key = SmBackupOptionsTags._post_script_path;
                    post_script_path.Value = createCloneRequest.Policy.PostScriptPath;

                    WorkflowContext.Set(post_script_path.Key, post_script_path.Value);
                }

                if (createCloneRequest.Policy.PostScriptArguments != null)
                {
                    SmKeyValue post_script_arguments = new SmKeyValue();
                    post_script_arguments.Key = SmBackupOptionsTags._post_script_arguments;
                    post_script_arguments.Value = createCloneRequest.Policy.PostScriptArguments;

                    WorkflowContext.Set(post_script_arguments.Key, post_script_arguments.Value);
                }

                SmKeyValue post_script_host = new SmKeyValue();
                post_script_host.Key = SmBackupOptionsTags._post_script_host;
                post_script_host.Value = "localhost";

                WorkflowContext.Set(post_script_host.Key, post_script_host.Value);
            }
        }

        /// <summary>
        /// Makes the same writes as ProcessBackupRequest, taken from the verify request's Policy.
        /// The job id is always written. The timeout, paths and arguments are written only when
        /// present, and both hosts whenever the Policy exists.
        /// </summary>
        private void ProcessVerifyBackupRequest(SmWorkflowContext WorkflowContext, SmRequest request)
        {
            SmVerifyBackupRequest verifyRequest = request as SmVerifyBackupRequest;

            if (request != null)
            {
                SmKeyValue jobid = new SmKeyValue();
                jobid.Key = SmBackupOptionsTags._job_id;
                jobid.Value = Convert.ToString(request.Job.Id);

                WorkflowContext.Set(jobid.Key, jobid.Value);
            }            

            // Policy is checked before ScriptTimeOut, so a verify request with no policy writes
            // only the job id; a timeout of 120 is stored as "120".
            if (verifyRequest.Policy != null && verifyRequest.Policy.ScriptTimeOut != null)
            {
                SmKeyValue script_timeout = new SmKeyValue();
                script_timeout.Key = SmBackupOptionsTags._script_timeout;
                script_timeout.Value = Convert.ToString(verifyRequest.Policy.ScriptTimeOut.Value);

                WorkflowContext.Set(script_timeout.Key, script_timeout.Value);
            }

            if (verifyRequest.Policy != null)
            {
                if (verifyRequest.Policy.PreScriptPath != null)
                {
                    SmKeyValue pre_script_path = new SmKeyValue();
                    pre_script_path.Key = SmBackupOptionsTags._pre_script_path;
                    pre_script_path.Value = verifyRequest.Policy.PreScriptPath;

                    WorkflowContext.Set(pre_script_path.Key, pre_script_path.Value);
                }

                if (verifyRequest.Policy.PreScriptArguments != null)
                {
                    SmKeyValue pre_script_arguments = new SmKeyValue();
                    pre_script_arguments.Key = SmBackupOptionsTags._pre_script_arguments;
                    pre_script_arguments.Value = verifyRequest.Policy.PreScriptArguments;

                    WorkflowContext.Set(pre_script_arguments.Key, pre_script_arguments.Value);
                }

                SmKeyValue pre_script_host = new SmKeyValue();
                pre_script_host.Key = SmBackupOptionsTags._pre_script_host;
                // The pre-script host is fixed to localhost for verify requests, matching the
                // other handlers.
                pre_script_host.Value = "localhost";

                WorkflowContext.Set(pre_script_host.Key, pre_script_host.Value);
            }

            if (verifyRequest.Policy != null)
            {
                if (verifyRequest.Policy.PostScriptPath != null)
                {
                    SmKeyValue post_script_path = new SmKeyValue();
                    post_script_path.Key = SmBackupOptionsTags._post_script_path;
                    post_script_path.Value = verifyRequest.Policy.PostScriptPath;

                    WorkflowContext.Set(post_script_path.Key, post_script_path.Value);
                }

                if (verifyRequest.Policy.PostScriptArguments != null)
                {
                    SmKeyValue post_script_arguments = new SmKeyValue();
                    post_script_arguments.Key = SmBackupOptionsTags._post_script_arguments;
                    post_script_arguments.Value = verifyRequest.Policy.PostScriptArguments;

                    WorkflowContext.Set(post_script_arguments.Key, post_script_arguments.Value);
                }

                SmKeyValue post_script_host = new SmKeyValue();
                post_script_host.Key = SmBackupOptionsTags._post_script_host;
                // The post-script host is fixed to localhost here as well, so every request type
                // that has a policy or configuration records both hosts the same way.
                post_script_host.Value = "localhost";

                WorkflowContext.Set(post_script_host.Key, post_script_host.Value);
            }
        }

        void psScript_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        void psScript_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }
    }
}
