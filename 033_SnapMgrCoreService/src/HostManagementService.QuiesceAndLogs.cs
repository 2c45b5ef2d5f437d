using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Logs;
using SnapMgrContracts;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The rest of the host contract. Quiescing, unquiescing, script variables and roles belong
    /// to the application plug-ins, which are reached on their own ports; the host service does
    /// not serve them. The logs are those of this service.
    /// </summary>
    public partial class HostManagementService
    {
        public SmQuiesceResponse Quiesce(SmQuiesceRequest request)
        {
            throw new NotSupportedException();
        }

        public SmUnQuiesceResponse UnQuiesce(SmUnQuiesceRequest request)
        {
            throw new NotSupportedException();
        }

        public SmGetScriptEnvironmentVariablesResponse GetScriptEnvironmentVariables(SmGetScriptEnvironmentVariablesRequest request)
        {
            throw new NotSupportedException();
        }

        public SmConfigureRoleRespone ConfigureRole(SmConfigureRoleRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A zip of every file in the log folder, or of one job's log when IsAllLogsRequest is not
        /// true. A failure is logged and gives a null stream.
        /// </summary>
        public Stream GetLogs(SmGetLogsRequest request)
        {
            Stream zip = null;
            try
            {
                LogUtility.WriteLog(eLogLevel.Info, "GetLogs start");
                string[] files;
                if (request.IsAllLogsRequest != null && request.IsAllLogsRequest.Value)
                {
                    files = Directory.Exists(LogUtility.LogDirectory) ? Directory.GetFiles(LogUtility.LogDirectory) : new string[0];
                }
                else
                {
                    if (request.Job == null || request.Job.Id == -1)
                    {
                        throw new ArgumentException("Invalid Job Id");
                    }
                    string jobLog = Path.Combine(LogUtility.LogDirectory, LogUtility.GetJobLogFilename(request.Job.Id));
                    files = File.Exists(jobLog) ? new[] { jobLog } : new string[0];
                }

                var stream = new MemoryStream();
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (string file in files)
                    {
                        using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                        using (Stream target = archive.CreateEntry(Path.GetFileName(file), CompressionLevel.Optimal).Open())
                        {
                            source.CopyTo(target);
                        }
                    }
                }
                stream.Seek(0, SeekOrigin.Begin);
                zip = stream;
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GetLogs failed: " + ex.Message);
            }

            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/zip";
            }
            return zip;
        }
    }
}
