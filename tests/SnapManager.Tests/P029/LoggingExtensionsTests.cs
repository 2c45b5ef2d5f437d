/*
 * Checks that loggers from LoggingExtensions write formatted entries to their own file and honour
 * the level set in the shared settings. WriteAndRead points the static LogDirectory and Settings
 * at a new temp folder and the given settings. It then writes through a named logger and closes
 * that logger, so the file can be read. It restores both statics before reading the file back.
 */
using System;
using System.IO;
using GaldaLor.SnapManager.Log;
using SMCoreContracts.Logs;
using Xunit;

namespace SnapManager.Tests.P029
{
    public class LoggingExtensionsTests
    {
        private static string WriteAndRead(string name, LogSettings settings, Action<ILogger> write)
        {
            string directory = Path.Combine(Path.GetTempPath(), "P029_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            // Both statics are process-wide, so they are saved here and restored in the finally
            // block; otherwise later tests would keep logging into this temp folder with these
            // settings.
            string oldDirectory = LoggingExtensions.LogDirectory;
            LogSettings oldSettings = LoggingExtensions.Settings;
            LoggingExtensions.LogDirectory = directory;
            LoggingExtensions.Settings = settings;
            try
            {
                write(LoggingExtensions.Log(name, name + ".log"));
                // CloseLog releases the logger's file, so File.ReadAllText below can open it and
                // sees everything written.
                LoggingExtensions.CloseLog(name);
            }
            finally
            {
                LoggingExtensions.LogDirectory = oldDirectory;
                LoggingExtensions.Settings = oldSettings;
            }
            return File.ReadAllText(Path.Combine(directory, name + ".log"));
        }

        [Fact]
        public void FormattedEntryReachesTheLoggersFile()
        {
            string text = WriteAndRead("P029Entry", new LogSettings(), log => log.Info("backup {0} done", 7));

            Assert.Contains("INFO  P029Entry", text);
            Assert.Contains("backup 7 done", text);
        }

        [Fact]
        public void SettingsLevelDropsLowerEntries()
        {
            string text = WriteAndRead("P029Level", new LogSettings { LogLevel = LogLevel.Warn }, log =>
            {
                log.Info("info entry");
                log.Warn("warn entry");
            });

            Assert.DoesNotContain("info entry", text);
            Assert.Contains("warn entry", text);
        }
    }
}
