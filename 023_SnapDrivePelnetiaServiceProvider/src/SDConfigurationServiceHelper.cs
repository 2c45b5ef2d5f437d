/*
 * Sets and removes storage connection settings, either locally through StorageConnectionManager
 * or, for cluster nodes, by calling each node's configuration service through a proxy. The set and
 * remove methods take an untyped object input, so they can run as task bodies. The
 * GenerateResponse overloads then merge the per-node results into one message or response with an
 * overall SDError. The task-list overloads read Task.Result, so they wait on every task they
 * examine. A separate method reads the plugin description XML from the application base directory,
 * and every method brackets its work with PelnetiaLogger begin and end calls in a finally block.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// The class declares no fields. Callers share nothing through it except what
    /// StorageConnectionManager, the proxies and ThreadLocalStorage keep.
    /// </summary>
    public static class SDConfigurationServiceHelper
    {
        /// <summary>
        /// Set connection setting for localhost and legacy
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static SMCoreContracts.SDSetStorageConnectionResponse SetConnectionSettingForLocalHostAndLegacy(object input)
        {
            // Stays null when the cast fails or a call below throws, so the caller gets null
            // instead of an exception.
            SMCoreContracts.SDSetStorageConnectionResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The as-cast yields null for any other input type, and the next line then throws
                // NullReferenceException, which the catch below logs.
                SDSetStorageConnectionRequest request = input as SDSetStorageConnectionRequest;
                // A request without a user operation context takes the plain path. One that
                // carries a context goes through the RBAC variant of the manager.
                if (request.UserOperationContext == null)
                {
                    response = StorageConnectionManager.SetStorageConnection(request);
                }
                else
                {
                    response = StorageConnectionManager.SetRBACStorageConnection(request);
                } 

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the method returns whatever response
                // was assigned before the failure.
                PelnetiaLogger.LogError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }


      
      
        /// <summary>
        /// Set Connection Setting On Cluster Node
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static SMCoreContracts.SDSetStorageConnectionResponse SetConnectionSettingForClusterNodes(object input)
        {
            // Stays null on a failed cast, a failed proxy call or a call that throws, since each
            // of those ends in the catch below.
            SMCoreContracts.SDSetStorageConnectionResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SetStorageConnectionServiceTaskInput taskinput = input as SetStorageConnectionServiceTaskInput;  
                // Stores the request through ThreadLocalStorage on the thread running this method,
                // before the proxy for the remote node is created.
                ThreadLocalStorage.SetSmRequestBase(taskinput.request);

                // Opens a configuration channel to the named host on port 808. The using block
                // disposes the channel even when the call or the checks below throw.
                using (SdChannel<SDConfiguraitonChannel> proxy = SdProxyFactory.GetConfigurationProxy(taskinput.hostname, 808))
                {
                    response = proxy.Proxy.SDSetStorageConnection(taskinput.request);
                    // USER_SETTINGS_NOT_SUPPORTED is accepted here just like success. Any other
                    // code gets node-specific resource text appended and logged. For example, a
                    // host "N1" that replies with an internal error keeps its own message,
                    // followed by SDCONFIG_CLUSTERNODE_521 formatted with "N1".
                    if (response.Result.SDError != (int)SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS && response.Result.SDError != (int)SMCoreContracts.SDAPIErrors.USER_SETTINGS_NOT_SUPPORTED)
                    {
                        string messageFormat = SDResources.SDCONFIG_CLUSTERNODE_521;
                        string msg = string.Format(messageFormat, taskinput.hostname);
                        // Appends instead of replacing, so the node's own error text stays ahead
                        // of the added text.
                        response.Result.Message += msg;
                        msg = string.Format("Failed to set Storage system credential for . {0} ", taskinput.hostname);
                        PelnetiaLogger.LogError(msg);
                    }

                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Set a single connection setting on the local host
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static SMCoreContracts.SDSetStorageConnectionResponse SetSingleConnectionSetting(object input)
        {
            SMCoreContracts.SDSetStorageConnectionResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SetStorageConnectionServiceTaskInput taskinput = input as SetStorageConnectionServiceTaskInput;
                // Unlike SetConnectionSettingForLocalHostAndLegacy, this always takes the non-RBAC
                // path, reads the request wrapped in the task input, and does no
                // ThreadLocalStorage step.
                response = StorageConnectionManager.SetStorageConnection(taskinput.request);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Remove Connection Setting On Cluster Node
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static SMCoreContracts.SDRemoveStorageConnectionResponse RemoveConnectionSettingForClusterNodes(object input)
        {
            // Stays null on a failed cast, a failed proxy call or a call that throws; the catch
            // below logs the exception.
            SMCoreContracts.SDRemoveStorageConnectionResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                RemoveStorageConnectionServiceTaskInput taskinput = input as RemoveStorageConnectionServiceTaskInput;
                // Same ordering as the set path: the request is stored for this thread before the
                // channel is opened.
                ThreadLocalStorage.SetSmRequestBase(taskinput.request);

                using (SdChannel<SDConfiguraitonChannel> proxy = SdProxyFactory.GetConfigurationProxy(taskinput.hostname, 808))
                {
                    // The remote call runs inside the using block, so the channel is disposed
                    // before the result is returned.
                    response = proxy.Proxy.SDRemoveStorageConnection(taskinput.request);
                    // Same acceptance rule as the set path: success and
                    // USER_SETTINGS_NOT_SUPPORTED pass, and any other code gets
                    // SDCONFIG_CLUSTERNODE_522 appended with the host name.
                    if (response.Result.SDError != (int)SMCoreContracts.SDAPIErrors.SDAPI_SUCCESS && response.Result.SDError != (int)SMCoreContracts.SDAPIErrors.USER_SETTINGS_NOT_SUPPORTED)
                    {
                        string messageFormat = SDResources.SDCONFIG_CLUSTERNODE_522;
                        string msg = string.Format(messageFormat, taskinput.hostname);
                        response.Result.Message += msg;
                        msg = string.Format("Failed to set Storage system credential for . {0} ", taskinput.hostname);
                        PelnetiaLogger.LogError(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
       
       
        /// <summary>
        /// Generate response message for set Storage Connection
        /// </summary>
        /// <param name="task"></param>
        /// <param name="message"></param>
        public static void GenerateResponse(List<Task<SMCoreContracts.SDSetStorageConnectionResponse>> task, SMCoreContracts.SDMessage message)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StringBuilder strBuilder = new StringBuilder();

                // Reading p.Result blocks until each task finishes. A faulted task throws
                // AggregateException here, and since this method has no catch, it reaches the
                // caller after LogEndFunction runs. Responses that are null, or whose Result is
                // null, are not counted as errors.
                int errorCount = task.Where(p => p.Result != null && p.Result.Result != null && p.Result.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS).Count();
                // When nothing failed, the caller's message is left exactly as it was passed in.
                if (errorCount <= 0)
                {
                    // no error occurred no need to generate any message
                    // send default response
                    return;
                }

                // A caller message already marked as failed stays as the first line of the
                // combined text. A successful caller message is dropped when Message is
                // overwritten below. From here on, SDError is SDAPI_INTERNAL_ERROR whatever it was
                // before.
                if (!string.IsNullOrEmpty(message.Message) && message.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                    strBuilder.AppendLine(message.Message);

                // Show failure initially
                message.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;

                // collect error messages... 
                foreach (Task<SMCoreContracts.SDSetStorageConnectionResponse> item in task)
                {
                    // Only failing responses with non-empty text are appended, in list order. With
                    // tasks A succeeding, B failing with "x" and C failing with empty text,
                    // errorCount is 2 and the message becomes "x" plus a line break. If every
                    // failure has empty text, the message ends up empty while SDError stays
                    // failed.
                    if (item != null && item.Result != null && item.Result.result != null && item.Result.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                    {
                        if (!string.IsNullOrEmpty(item.Result.Result.Message))
                        {
                            strBuilder.AppendLine(item.Result.Result.Message);
                        }
                    }
                }
                // setting the concatenated message
                message.Message = strBuilder.ToString();
            }
            finally 
            { 
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generate response message for remove Storage Connection
        /// </summary>
        /// <param name="task"></param>
        /// <param name="message"></param>
        public static void GenerateResponse(List<Task<SMCoreContracts.SDRemoveStorageConnectionResponse>> task, SMCoreContracts.SDMessage message)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StringBuilder strBuilder = new StringBuilder();

                // Same flow as the set overload: Task.Result blocks on each task, and null
                // responses are not counted as errors.
                int errorCount = task.Where(p => p.Result != null && p.Result.Result != null && p.Result.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS).Count();
                if (errorCount <= 0)
                {
                    // no error occurred no need to generate any message
                    // send default response
                    return;
                }

                // A failed caller message is kept as the first line. After this line, SDError
                // becomes SDAPI_LEGACY_REMOVE_STORAGE_CONNECTION_FAILED instead of the internal
                // error used for set.
                if (!string.IsNullOrEmpty(message.Message) && message.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                    strBuilder.AppendLine(message.Message);

                // Show failure initially
                message.SDError = (int)SDAPIErrors.SDAPI_LEGACY_REMOVE_STORAGE_CONNECTION_FAILED;

                // collect error messages... 
                foreach (Task<SMCoreContracts.SDRemoveStorageConnectionResponse> item in task)
                {
                    // Failure text is collected in task order, skipping failures whose message is
                    // empty.
                    if (item != null && item.Result != null && item.Result.result != null && item.Result.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                    {
                        if (!string.IsNullOrEmpty(item.Result.Result.Message))
                        {
                            strBuilder.AppendLine(item.Result.Result.Message);
                        }
                    }
                }
                // setting the concatenated message
                message.Message = strBuilder.ToString();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generate response for set storage connetion
        /// </summary>
        /// <param name="responses"></param>
        /// <returns></returns>
        public static SMCoreContracts.SDSetStorageConnectionResponse GenerateResponse(List<SMCoreContracts.SDSetStorageConnectionResponse> responses)
        {
            SMCoreContracts.SDSetStorageConnectionResponse response;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Starts as a success with an empty message. A null or empty list returns it
                // unchanged, with an empty SettingsSaved array rather than null.
                response = new SMCoreContracts.SDSetStorageConnectionResponse();
                response.Result = new SMCoreContracts.SDMessage();
                response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
                response.Result.Message = string.Empty;


                // Gathers SettingsSaved from every non-null response, failed ones included, in
                // list order.
                List<SMCoreContracts.SDConfigurationSettingResult> saved = new List<SMCoreContracts.SDConfigurationSettingResult>();

                StringBuilder strBuilder = new StringBuilder();

                // if list is null or empty...
                if (responses == null || responses.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("Generate response - set storage connection. responses list null or empty ");
                    response.SettingsSaved = saved.ToArray();
                    return response;
                }

                // Decode result and settings from list of responses
                foreach(SMCoreContracts.SDSetStorageConnectionResponse resp in responses)
                {
                    // Failure text is collected from responses with any SDError other than
                    // success, including USER_SETTINGS_NOT_SUPPORTED.
                    if (resp != null && resp.Result != null)
                    {
                        if (resp.Result.SDError != (int)SDAPIErrors.SDAPI_SUCCESS)
                        {
                            if (!string.IsNullOrEmpty(resp.Result.Message))
                            {
                                strBuilder.AppendLine(resp.Result.Message);
                            }
                        }
                    }
                    // A response without SettingsSaved is only traced. It does not by itself
                    // change the outcome.
                    if (resp != null && resp.SettingsSaved != null)
                    {
                        saved.AddRange(resp.SettingsSaved);
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("Response does not contain saved setting when generating combined set storage connection responses");
                    }
                }


                // concatenating errors to embed in response
                response.Result.Message = strBuilder.ToString();

                // The success resource text is used whenever no failure text was collected,
                // independent of the SDError chosen below.
                if (string.IsNullOrEmpty(response.Result.Message))
                    response.Result.Message = SDResources.SDCONFIG_SUCCESSFUL_484;


                // setting result for  
                // SUCCESS - succeeded completely
                // USER_SETTINGS_NOT_SUPPORTED (105) -- partial failure
                // FAILURE - fully fail... status
                int successTaskCount = responses.Where(item => (item != null && item.Result != null && item.Result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)).Count();
                int partialSuccessCount = responses.Where(item => (item != null && item.Result != null && item.Result.SDError == (int)SDAPIErrors.USER_SETTINGS_NOT_SUPPORTED)).Count();
                // Null entries count toward responses.Count() but never as successes. With three
                // responses: three successes give SDAPI_SUCCESS; two successes and one internal
                // error give USER_SETTINGS_NOT_SUPPORTED, since 0 < 2 < 3; one
                // USER_SETTINGS_NOT_SUPPORTED and two failures also give
                // USER_SETTINGS_NOT_SUPPORTED; three failures or three nulls give
                // SDAPI_INTERNAL_ERROR.
                if (successTaskCount == responses.Count())
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
                }
                else if(partialSuccessCount > 0 || (successTaskCount > 0 && successTaskCount < responses.Count()))
                {
                    // Reached when at least one response is USER_SETTINGS_NOT_SUPPORTED, or when
                    // successes are mixed with failures or nulls.
                    response.Result.SDError = (int)SDAPIErrors.USER_SETTINGS_NOT_SUPPORTED;
                }
                else
                {
                    // Reached when no response succeeded and none reported
                    // USER_SETTINGS_NOT_SUPPORTED.
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;;
                }

                // conevert list to array for serialization
                response.SettingsSaved = saved.ToArray();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Get SnapDrive installed values
        /// </summary>
        /// <returns></returns>
        public static SMCoreContracts.SDGetInstallConfigurationResponse GetSnapDriveInstalledValues()
        {
            // Result starts null and is assigned in both branches below. An exception from
            // deserialization leaves the method before either assignment, because there is no
            // catch.
            SMCoreContracts.SDGetInstallConfigurationResponse response = new SMCoreContracts.SDGetInstallConfigurationResponse();
            // The file name is kept in a variable so the not-found message can report it.
            string xmlPluginfileName = "SnapDrivePlugin.xml";
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Locate the SnapDrive plugin xml in the application base directory
                string sourceFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xmlPluginfileName);
                // The path is built from the application domain's base directory, not the current
                // working directory.
                if (File.Exists(sourceFilePath))
                {
                    // if file found, deserialize the file and populate information in response
                    SMCoreContracts.SnapDrivePlugin obj = Serializer.DeSerialize<SMCoreContracts.SnapDrivePlugin>(sourceFilePath);
                    // If deserialization returns null, SDPlugin stays unset while the result still
                    // reports success.
                    if (obj != null)
                        response.SDPlugin = obj;

                    response.Result = new SMCoreContracts.SDMessage();
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;
                }
                else
                {
                    response.Result = new SMCoreContracts.SDMessage();
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;

                    // The not-found case is reported through SDError and Message and logged,
                    // without throwing.
                    response.Result.Message = string.Format(SDResources.SDCONFIG_FILE_NOTFOUND, xmlPluginfileName);
                    PelnetiaLogger.LogError(response.Result.Message);
                }
            }
           
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Always returns a non-null response. Its Result is set whenever the method returns
            // normally.
            return response;
        }
    }
}
