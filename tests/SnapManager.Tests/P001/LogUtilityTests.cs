/*
 * Tests that LogUtility saves its settings as a JSON file named after the plugin and reads them
 * back on Initialize, falls back to defaults when that file does not parse, and copies messages
 * written under a job context into a per-job log file. LogUtility is static, so each test first
 * calls Initialize on a new directory of its own.
 */
using System;
using System.IO;
using SMCoreContracts.Logs;
using SnapMgrContracts;
using Xunit;

namespace SnapManager.Tests.P001
{
    public class LogUtilityTests
    {
        private static string NewDirectory()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each test gets a new
            // directory.
            string dir = Path.Combine(Path.GetTempPath(), "P001_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the read succeed even if the logger still holds the log
            // file open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void SettingsAreSavedToThePluginFileAndReadBackAtInitialize()
        {
            string dir = NewDirectory();
            LogUtility.Initialize("P001Plugin.log", "P001Plugin", dir, dir);

            LogUtility.ReloadLogSettings(new LogSettings { JobLogsMaxFileSize = 12345 });
            Assert.Equal(Path.Combine(dir, "P001Plugin_LogSettings.json"), LogUtility.GetLogSettingsFilename());
            // Clearing Settings before the second Initialize means the 12345 checked below can
            // only have come from the saved file.
            LogUtility.Settings = new LogSettings();
            LogUtility.Initialize("P001Plugin.log", "P001Plugin", dir, dir);

            Assert.Equal(12345, LogUtility.Settings.JobLogsMaxFileSize);
        }

        [Fact]
        public void ABrokenSettingsFileGivesTheDefaults()
        {
            string dir = NewDirectory();
            File.WriteAllText(Path.Combine(dir, "P001Broken_LogSettings.json"), "{ not json");

            LogUtility.Initialize("P001Broken.log", "P001Broken", dir, dir);

            Assert.Null(LogUtility.Settings.JobLogsMaxFileSize);
        }

        [Fact]
        public void AMessageOfAJobAlsoReachesTheJobLog()
        {
            string dir = NewDirectory();
            LogUtility.Initialize("P001Job.log", "P001Job", dir, dir);

            LogUtility.SetJobContext(42);
            try
            {
                LogUtility.WriteLog(eLogLevel.Error, "backup of db1 failed");
            }
            finally
            {
                // Resetting the context in finally keeps later writes from being tagged with job
                // 42, even if WriteLog throws.
                LogUtility.SetJobContext(0);
            }
            LogUtility.CloseJobFile(42);

            Assert.Contains("backup of db1 failed", ReadShared(Path.Combine(dir, "P001Job.log")));
            // The job log's name is the plugin name, an underscore and the job id, here
            // P001Job_42.log.
            Assert.Contains("backup of db1 failed", ReadShared(Path.Combine(dir, "P001Job_42.log")));
        }
    }
}
