/*
 * Packages log files from the "log" folder beside the running assembly into in-memory zip archives
 * and wraps such a stream in an HTTP download response. GetAllLogsZip and GetJobLogZip return a
 * stream rewound to position 0, ready to hand to CreateZipResponse, whose StreamContent reads it
 * from the start. SetLogSettings copies four values from the incoming settings into a fresh object
 * before LogUtility reloads them.
 */
using SMCoreContracts.Logs;
using SnapMgrContracts;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;

namespace GaldaLor.SnapManager.Logs
{
    public static class LogsCollector
    {
        public static Stream GetAllLogsZip()
        {
            LogUtility.WriteLog(eLogLevel.Info, "GetAllLogsZip start");
            // The log folder is found from the executing assembly's own location, not the working
            // directory, so it is the same however the host was started.
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var logDir = Path.Combine(path, "log");
            var outStreamLogsZip = new MemoryStream();
            // leaveOpen is true so that disposing the archive writes the zip's central directory
            // into the MemoryStream without closing it, since the stream must outlive this block
            // to be returned.
            using (var zipArchive = new ZipArchive(outStreamLogsZip, ZipArchiveMode.Create, true))
            {
                // When the folder is missing the archive is still completed with no entries, so
                // callers get a valid empty zip rather than null.
                if (Directory.Exists(logDir))
                {
                    // GetFiles is not recursive, so only top-level files become entries, each
                    // named by its bare file name.
                    foreach (var file in Directory.GetFiles(logDir))
                    {
                        //Avoids sharing violation locking
                        using (var logfileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                        {
                            var zipEntry = zipArchive.CreateEntry(Path.GetFileName(file), CompressionLevel.Optimal);
                            using (Stream destinationStream = zipEntry.Open())
                            {
                                logfileStream.CopyTo(destinationStream);
                            }
                        }
                    }
                }
            }

            outStreamLogsZip.Flush();
            // Rewinding is needed because writing left the position at the end, where a reader
            // would see zero bytes.
            outStreamLogsZip.Seek(0, SeekOrigin.Begin);
            return outStreamLogsZip;
        }

        public static Stream GetJobLogZip(long jobId)
        {
            LogUtility.WriteLog(eLogLevel.Info, "GetJobLogZip start");
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var logDir = Path.Combine(path, "log");
            // The job log name is the plugin name, an underscore and the job id; job 42 maps to
            // <PluginName>_42.log.
            var fileName = String.Format("{0}_{1}.log", SmSqlHelper.PluginName, jobId.ToString());

            var outStreamLogsZip = new MemoryStream();
            using (var zipArchive = new ZipArchive(outStreamLogsZip, ZipArchiveMode.Create, true))
            {
                String filePath = Path.Combine(logDir, fileName);
                // A missing job log gives an empty but valid zip, not an error.
                if (File.Exists(filePath))
                {
                    using (var logfileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var zipEntry = zipArchive.CreateEntry(Path.GetFileName(filePath), CompressionLevel.Optimal);
                        using (Stream destinationStream = zipEntry.Open())
                        {
                            logfileStream.CopyTo(destinationStream);
                        }
                    }
                }
            }

            outStreamLogsZip.Flush();
            outStreamLogsZip.Seek(0, SeekOrigin.Begin);
            return outStreamLogsZip;
        }

        public static HttpResponseMessage CreateZipResponse(Stream zipStream, string filename)
        {
            LogUtility.WriteLog(eLogLevel.Info, "CreateZipResponse start");
            // Null is the only case answered with 204, and an empty zip stream still gets 200.
            if (zipStream == null)
                return new HttpResponseMessage(HttpStatusCode.NoContent);

            HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK);
            response.Content = new StreamContent(zipStream);

            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
            // An attachment disposition with the given filename makes clients save the body as a
            // file.
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = filename };
            return response;
        }

        public static void SetLogSettings(LogSettings logSettings)
        {
            // Only these four properties are carried over, and anything else on the incoming
            // object keeps the LogSettings defaults.
            LogSettings logSettingsToApply = new LogSettings
            {
                LogLevel = logSettings.LogLevel,
                MaxFileSize = logSettings.MaxFileSize,
                MaxSizeRollBackups = logSettings.MaxSizeRollBackups,
                JobLogsMaxFileSize = logSettings.JobLogsMaxFileSize
            };
            LogUtility.ReloadLogSettings(logSettingsToApply);
        }
    }
}
