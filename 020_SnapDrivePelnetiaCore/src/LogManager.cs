/*
 * Serves the log download and log settings operations, both run under one static lock so
 * concurrent requests are handled one at a time. GetLogs marks the outgoing web response as zip
 * when it runs inside a web operation. It then returns either the archive of all logs or the
 * archive for one job, and on any failure it logs the error and returns null. SetLogSettings
 * passes the requested settings to PelnetiaLogger. It returns a response whose Result carries
 * either the logger's result or an error.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Logs;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    public class LogManager : IGetLogs, ISetLogSettings
    {
        /// <summary>
        /// Static, so every LogManager instance shares this one lock.
        /// </summary>
        private static readonly object thisLock = new object();

        /// <summary>
        /// Returns a stream of all log files in zip format for download by the client
        /// </summary>
        /// <param name="request">Contains smJob representing download request id</param>
        /// <returns>smGetLogsResponse containing stream for log files in zip format</returns>
        public Stream GetLogs(SmGetLogsRequest request)
        {
            lock (thisLock)
            {
                PelnetiaLogger.LogBeginFunction();

                Stream result = null;

                // WebOperationContext.Current is null outside a web request, for example when the
                // method is called directly, so the content type is set only when a context
                // exists.
                if (WebOperationContext.Current != null)
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "application/zip";
                }

                try
                {
                    string fname = string.Format("{0}_{1}.zip", Dns.GetHostName(), "SDW");
                    
                    // IsAllLogsRequest is nullable. Only an explicit true selects all logs; null
                    // or false takes the per-job path.
                    if (request.IsAllLogsRequest != null && request.IsAllLogsRequest == true)
                    {
                        result = PelnetiaLogger.GetAllLogsZip();
                    }
                    else
                    {
                        if (request.Job == null)
                        {
                            throw new NullReferenceException("The Job parameter is null");
                        }

                        // A job id of -1 is rejected. The exception is caught below, so the caller
                        // receives a null stream.
                        if (request.Job.Id == -1)
                        {
                            throw new ArgumentException("Invalid Job Id");
                        }

                        result = PelnetiaLogger.GetJobLogZip(request.Job.Id);
                    }
                }

                catch (Exception e)
                {
                    PelnetiaLogger.LogError("Failed to collect logs", e);
                }

                finally
                {
                    PelnetiaLogger.LogEndFunction();
                }

                return result;
            }
        }

        /// <summary>
        /// Sets log settings for logger as specified
        /// </summary>
        /// <param name="request">Contains the log settings to apply</param>
        /// <returns>Response containing the result of the operation</returns>
        public SmSetLogSettingsResponse SetLogSettings(SmSetLogSettingsRequest request)
        {
            lock (thisLock)
            {

                SmSetLogSettingsResponse result = null;
                SMResult sdresult;

                try
                {
                    PelnetiaLogger.LogBeginFunction();
                    sdresult = PelnetiaLogger.SetLogSettings(request.LogSettings);
                    result = new SmSetLogSettingsResponse();

                    // A null result from the logger becomes a failure SMResult, and the catch
                    // below sets one from the exception, so the response carries a Result on both
                    // paths.
                    if (sdresult != null)
                    {
                        result.Result = sdresult;
                    }
                    else
                    {
                        result.Result = new SMResult("Failed to set log settings");
                    }

                }
                catch (Exception e)
                {
                    PelnetiaLogger.LogError("Failed to set log settings: ", e);
                    result = new SmSetLogSettingsResponse();
                    result.Result = new SMResult(e);
                }
                finally
                {
                    PelnetiaLogger.LogEndFunction();
                }

                return result;
            }
        }

    }
}
