/*
 * Manages a legacy installation's storage connections. It reads them through
 * TransportProtocolServiceProvider, and it creates or deletes them by running the legacy
 * command-line executable found under the install path. The public set and remove methods first
 * check that an install path is present. They then loop over the settings, calling a private
 * per-setting overload that builds a transport_protocol command line, runs it through ExecCommand
 * and maps the exit code to success or an error. Only failures add result entries. The
 * parameterless remove reads the current connections with GetStorageConnectionLegacy and passes
 * them to the list overload. No state is shared beyond the constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.Management.Automation;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using SMCoreContracts;
using SDAdaptor;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Stateless helper: every value it keeps between calls is a constant, so the methods can be
    /// called in any order.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class StorageConnectionLegacyHelper
    {
        /// <summary>
        /// Connection name that GetStorageConnectionLegacy drops from its result, so the
        /// parameterless remove never issues a delete for that entry.
        /// </summary>
        private const string DEFAULT_LEGACY_STORAGE_CONNECTION_NAME = "#!Default#!SSProtocol";
        /// <summary>
        /// Appended to the install path by GetSnapDriveLegacySDCLIExePath to form the executable
        /// run by ExecCommand.
        /// </summary>
        private const string SDCLI_FILENAME = "SDCLI.EXE";
        /// <summary>
        /// Milliseconds ExecCommand waits for exit after the process output ends; 30000 ms is 30
        /// seconds, after which the exit code stays -1.
        /// </summary>
        private const int EXEC_COMMAND_TIMEOUT = 30000;
        /// <summary>
        /// Exit code the per-setting set treats like 0, so setting a connection that already exists
        /// does not produce a failure result.
        /// </summary>
        private const int SDCLI_ALREADY_EXISTS = 5010;
        /// <summary>
        /// Exit code the per-setting remove treats like 0, so deleting a connection that is not
        /// there still counts as success.
        /// </summary>
        private const int SDCLI_OBJECT_NOT_FOUND = -1073478608;
        /// <summary>
        /// Exit code the per-setting set maps to MSG_ID_SDW_WRONG_STORAGE_CONNECTION_CREDENTIALS;
        /// every other non-zero code maps to the generic configure-failure id.
        /// </summary>
        private const int SDCLI_HOST_WRONG_CREDENTIALS = -1073475453;

        #region SetStorageConnectionLegacy

        /// <summary>
        /// Set SnapDrive for Windows legacy storage connections.
        /// </summary>
        /// <param name="settingsList">List of storage connection settings.</param>
        /// <returns>List of settings results. One per setting, success = true or fail = false</returns>
        public static List<SDConfigurationSettingResult> SetStorageConnectionLegacy(List<SettingStorageConnection> settingsList)
        {
            // Created before the try so the catch block can still return the failures collected
            // before an exception.
            List<SDConfigurationSettingResult> settingsResults = new List<SDConfigurationSettingResult>();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A missing install returns the same empty list as full success, so callers cannot
                // tell the two apart from the result alone.
                if (IsSnapDriveLegacyInstalled() == false)
                {
                    PelnetiaLogger.LogTrace("Skip set storage connection. SnapDrive legacy not installed");
                    return settingsResults;
                }

                if (settingsList == null || settingsList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("Set storage connection SnapDrive legacy, settings not provided.");
                    return settingsResults;
                }

                foreach (SettingStorageConnection setting in settingsList)
                {
                    int errorCode;
                    string errorMessage;
                    // The private overload validates the setting, runs the command and fills
                    // errorCode and errorMessage only when it returns false.
                    bool result = SetStorageConnectionLegacy(setting, out errorCode, out errorMessage);
                    if (result == false)
                    {
                        SDMessage message = new SDMessage();
                        message.SDError = errorCode;
                        message.Message = errorMessage;
                        // Marshals the setting's credential into setting.Data as a server-side
                        // value with the EncryptPassword option before the data is wrapped in the
                        // result, so the returned data carries the credential in that form.
                        setting.Data.MarshalClientServerCredential(setting.Credential, MarshalSourceType.Server, ConfigEncryption.EncryptPassword);
                        SDConfigurationSettingResult settingResult = new SDConfigurationSettingResult(message, setting.Data);
                        settingsResults.Add(settingResult);
                    }
                }

                return settingsResults;
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so later settings are not attempted and the list
                // holds only the failures recorded so far.
                PelnetiaLogger.LogError(ex);
                return settingsResults;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        #region RemoveStorageConnectionLegacy

        /// <summary>
        /// Remove all SnapDrive for Windows legacy storage connections.
        /// </summary>
        /// <returns>List of settings results. One per setting, success = true or fail = false</returns>
        public static List<SDConfigurationSettingResult> RemoveStorageConnectionLegacy()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                int errorCode;
                // errorCode is not examined. A null list, whether from a missing install or a
                // failed read, makes this method return null.
                List<SDConfigurationStorageConnectionSetting> connectionSettings = StorageConnectionLegacyHelper.GetStorageConnectionLegacy(out errorCode);
                if (connectionSettings == null)
                {
                    // null here differs from an empty list: an install with no loadable
                    // connections yields an empty list, which flows through to an empty result.
                    return null;
                }

                List<SettingStorageConnection> storageConnectionSettings = new List<SettingStorageConnection>();
                foreach (SDConfigurationStorageConnectionSetting connectionSetting in connectionSettings)
                {
                    // Wraps each loaded connection in a SettingStorageConnection, the type the
                    // list overload and the private delete expect.
                    SettingStorageConnection setting = new SettingStorageConnection(connectionSetting);
                    storageConnectionSettings.Add(setting);
                }

                // The list overload repeats the install check and deletes each connection by name,
                // or as the default when DefaultSetting is set.
                List<SDConfigurationSettingResult> settingsResults = StorageConnectionLegacyHelper.RemoveStorageConnectionLegacy(storageConnectionSettings);

                return settingsResults;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Remove SnapDrive for Windows legacy storage connections.
        /// </summary>
        /// <param name="settingsList">List of storage connection settings.</param>
        /// <returns>List of settings results. One per setting, success = true or fail = false</returns>
        public static List<SDConfigurationSettingResult> RemoveStorageConnectionLegacy(List<SettingStorageConnection> settingsList)
        {
            // Created outside the try so partial failures survive an exception in the loop.
            List<SDConfigurationSettingResult> settingsResults = new List<SDConfigurationSettingResult>();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (IsSnapDriveLegacyInstalled() == false)
                {
                    PelnetiaLogger.LogTrace("Skip remove storage connection legacy.  SnapDrive Legacy not installed");
                    return settingsResults;
                }

                if (settingsList == null || settingsList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("Remove storage connection legacy, settings not provided.");
                    return settingsResults;
                }

                foreach (SettingStorageConnection setting in settingsList)
                {
                    string errorMessage;
                    bool result = RemoveStorageConnectionLegacy(setting, out errorMessage);
                    if (result == false)
                    {
                        SDMessage message = new SDMessage();
                        // Unlike set, every remove failure gets this single id, because the
                        // private remove reports only a message and no code.
                        message.SDError = (int)MsgID.MSG_ID_SDW_REMOVE_STORAGE_CONNECTION_FAILED;
                        message.Message = errorMessage;
                        setting.Data.MarshalClientServerCredential(setting.Credential, MarshalSourceType.Server, ConfigEncryption.EncryptPassword);
                        SDConfigurationSettingResult settingResult = new SDConfigurationSettingResult(message, setting.Data);
                        settingsResults.Add(settingResult);
                    }
                }

                return settingsResults;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                return settingsResults;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Checks whether SnapDrive for Windows Legacy is installed or not
        /// </summary>
        /// <returns>Return true if SnapDrive for Windows Legacy is installed, failed otherwise</returns>
        public static bool IsSnapDriveLegacyInstalled()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Presence is judged only by a non-empty install path; whether the directory or
                // the executable exists is not checked here.
                string installPath = CommonUtilityExtensions.GetSnapDriveLegacyInstallPath();
                if (String.IsNullOrEmpty(installPath))
                {
                    return false;
                }
                return true;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get SnapDrive for Widnows legacy connection settings.
        /// </summary>
        /// <param name="errorCode">Error code if execption, zero if success.</param>
        /// <returns>List of storage connection settings.</returns>
        public static List<SDConfigurationStorageConnectionSetting> GetStorageConnectionLegacy(out int errorCode)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Assigned before any other step, so every path except the catch block reports 0.
                errorCode = 0;

                if (StorageConnectionLegacyHelper.IsSnapDriveLegacyInstalled() == false)
                {
                    PelnetiaLogger.LogTrace("LoadStorageConnectionLegacy() - SDW not installed.");
                    // Returns null when not installed, while an install with no connections
                    // returns the empty list below.
                    return null;
                }

                TransportProtocolServiceProvider adaptor = new TransportProtocolServiceProvider();
                List<SDConfigurationStorageConnectionSetting> storageConnectionSettings;
                storageConnectionSettings = adaptor.GetTransportProtocolInfo();

                if (storageConnectionSettings == null || storageConnectionSettings.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("LoadStorageConnectionLegacy() - No SDW transport/storage connections found.");
                    return storageConnectionSettings;
                }

                // Drops the entry whose Name equals DEFAULT_LEGACY_STORAGE_CONNECTION_NAME;
                // Select(item => item) passes items through unchanged and ToList builds the new
                // list.
                storageConnectionSettings = storageConnectionSettings.Select(item => item)
                                                                     .Where(item => item.Name != DEFAULT_LEGACY_STORAGE_CONNECTION_NAME)
                                                                     .ToList();
                if (storageConnectionSettings == null || storageConnectionSettings.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("LoadStorageConnectionLegacy() - No SDW transport/storage connections to load.");
                    return storageConnectionSettings;
                }

                foreach (SDConfigurationStorageConnectionSetting setting in storageConnectionSettings)
                {
                    // Missing user names and passwords are replaced with a single space, so every
                    // setting reaches the credential marshalling below with non-empty values.
                    if (String.IsNullOrEmpty(setting.UserName))
                    {
                        PelnetiaLogger.LogTrace("GetStorageConnectionLegacy() - User name null/empty.");
                        setting.UserName = " ";
                    }

                    if (String.IsNullOrEmpty(setting.Password))
                    {
                        PelnetiaLogger.LogTrace("GetStorageConnectionLegacy() - Password null/empty.");
                        setting.Password = " ";
                    }

                    // ToSecure converts the plain password to a SecureString, so the credential is
                    // built from the values after the space substitution above.
                    PSCredential credentials = new PSCredential(setting.UserName, (SecureString)setting.Password.ToSecure());
                    // Stores the credential in the setting as a server-side value with the
                    // EncryptPassword option; this changes the objects in the returned list.
                    setting.MarshalClientServerCredential(credentials, MarshalSourceType.Server, ConfigEncryption.EncryptPassword);
                    PelnetiaLogger.LogTrace("GetStorageConnectionLegacy() - Got SDW transport/storage connection: " + setting.Name);
                }

                return storageConnectionSettings;
            }
            catch (Exception ex)
            {
                // The only path that sets a non-zero errorCode; the caller then gets null.
                errorCode = (int)MsgID.MSG_ID_SDW_GET_STORAGE_CONNECTION_FAILED;
                PelnetiaLogger.LogError(ex);
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Set/create SnapDrive for Windows legacy storage connection.
        /// </summary>
        /// <param name="setting">Storge connection setting to set.</param>
        /// <param name="errorCode">Error code if failed.</param>
        /// <param name="errorMessage">Error message if failed.</param>
        /// <returns>True if set successfully, false otherwise.</returns>
        private static bool SetStorageConnectionLegacy(SettingStorageConnection setting, out int errorCode, out string errorMessage)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Both out values are assigned before any return, as C# requires; the catch block
                // assigns them again on its own path.
                errorMessage = String.Empty;
                errorCode = 0;

                string command = GetSnapDriveLegacySDCLIExePath();
                if (String.IsNullOrEmpty(command))
                {
                    PelnetiaLogger.LogTrace("Skip set storage connection SnapDrive legacy.  SnapDrive legacy not installed");
                    // With no executable path the setting counts as done: true is returned and the
                    // caller records no failure.
                    return true;
                }

                // A storage system name is required even for a default setting, although the
                // default command line does not use it.
                if (setting == null || String.IsNullOrEmpty(setting.StorageSystemName))
                {
                    errorCode = (int)MsgID.MSG_ID_SDW_INVALID_STORAGE_CONNECTION_SETTINGS;
                    errorMessage = SDResources.SDW_INVALID_STORAGE_CONNECTION_SETTINGS;
                    string error = "Invalid storage connection settings. Cannot configure storage connection for SnapDrive legacy.";
                    PelnetiaLogger.LogError(error);
                    return false;
                }

                string storageSystemName = setting.StorageSystemName;

                // An empty SecureString passes this check; only a null password or an empty user
                // name is rejected.
                if (setting.Credential == null ||
                    String.IsNullOrEmpty(setting.Credential.UserName) || setting.Credential.Password == null)
                {
                    errorCode = (int)MsgID.MSG_ID_SDW_INVALID_STORAGE_CONNECTION_SETTINGS;
                    errorMessage = SDResources.SDW_INVALID_STORAGE_CONNECTION_SETTINGS;
                    string error = "Invalid storage connection credentials. Cannot configure storage connection for SnapDrive legacy.";
                    PelnetiaLogger.LogError(error);
                    return false;
                }

                string userName = setting.Credential.UserName;
                // Removes one leading backslash, so "\admin" becomes "admin"; a name such as
                // "dom\admin" is left unchanged.
                if (userName.StartsWith(@"\"))
                {
                    userName = setting.Credential.UserName.Substring(1);
                }

                // The password is turned into a plain string because it has to be placed in the
                // command-line arguments.
                string password = SecureStringToString(setting.Credential.Password);
                // Maps Http to "HTTP"; Https and any other value map to "HTTPS".
                string storageType = StorageConnectionLegacyHelper.ConnectProtocolToLegacy(setting.Protocol);
                int port = setting.Port;

                string fullArguments;
                // A default setting targets -default with no storage system; otherwise -f names
                // the system, and the remaining options are the same.
                if (setting.DefaultSetting)
                {
                    fullArguments = String.Format("transport_protocol set -default -SIW false -type {0} -port {1} -user {2} -pwd {3}", storageType, port, QuoteArgument(userName), QuoteArgument(password));
                    // The log line is built separately from fullArguments and leaves out -pwd, so
                    // the password is not written to the log.
                    string logCommand = String.Format("\"{0}\" transport_protocol set -default -SIW false -type {1} -port {2} -user {3}", command, storageType, port, QuoteArgument(userName));
                    PelnetiaLogger.LogTrace(String.Format("Execute command {0} password-hidden", logCommand));
                }
                else
                {
                    // Example: name filer1, Https, port 443, user admin, password p"w gives:
                    // transport_protocol set -SIW false -f "filer1" -type HTTPS -port 443 -user
                    // "admin" -pwd "p\"w".
                    fullArguments = String.Format("transport_protocol set -SIW false -f {0} -type {1} -port {2} -user {3} -pwd {4}", QuoteArgument(storageSystemName), storageType, port, QuoteArgument(userName), QuoteArgument(password));
                    string logCommand = String.Format("\"{0}\" transport_protocol set -SIW false -f {1} -type {2} -port {3} -user {4}", command, QuoteArgument(storageSystemName), storageType, port, QuoteArgument(userName));
                    PelnetiaLogger.LogTrace(String.Format("Execute command {0} password-hidden", logCommand));
                }

                string result = String.Empty;
                // ExecCommand returns -1 when the process cannot be started, throws or does not
                // exit in time, and result then holds a description instead of output.
                int exitCode = StorageConnectionLegacyHelper.ExecCommand(command, fullArguments, out result);
                // 0 and SDCLI_ALREADY_EXISTS both count as success; any other code, including -1,
                // becomes a failure.
                if (exitCode == 0 || exitCode == SDCLI_ALREADY_EXISTS)
                {
                    PelnetiaLogger.LogTrace(String.Format("Set {0} storage connection for SnapDrive legacy.", storageSystemName));
                    return true;
                }
                else
                {
                    errorCode = (exitCode == SDCLI_HOST_WRONG_CREDENTIALS ? (int)MsgID.MSG_ID_SDW_WRONG_STORAGE_CONNECTION_CREDENTIALS : (int)MsgID.MSG_ID_SDW_FAILED_CONFIGURE_STORAGE_CONNECTION);
                    // The command's captured output, or ExecCommand's error text, is placed in the
                    // user-facing message together with the storage system name.
                    errorMessage = String.Format(SDResources.SDW_FAILED_CONFIGURE_STORAGE_CONNECTION, storageSystemName, result);
                    string error = String.Format("Configure {0} storage connection for SnapDrive legacy failed. {1}", storageSystemName, result);
                    PelnetiaLogger.LogError(error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try always map to the generic configure-failure id,
                // regardless of cause.
                errorCode = (int)MsgID.MSG_ID_SDW_FAILED_CONFIGURE_STORAGE_CONNECTION;
                errorMessage = String.Format(SDResources.SDW_FAILED_CONFIGURE_STORAGE_CONNECTION, setting.StorageSystemName, ex.Message);
                string error = String.Format("Configure {0} storage connection for SnapDrive legacy failed. {1}", setting.StorageSystemName, ex.Message);
                PelnetiaLogger.LogError(error, ex);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes SnapDrive for Windows legacy storage connection.
        /// </summary>
        /// <param name="setting">Storage connection setting to remove.</param>
        /// <param name="errorMessage">Error message if failed.</param>
        /// <returns>True if successfully removed storage connection, false otherwise.</returns>
        private static bool RemoveStorageConnectionLegacy(SettingStorageConnection setting, out string errorMessage)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Assigned first so each success return leaves an empty message.
                errorMessage = String.Empty;

                string command = GetSnapDriveLegacySDCLIExePath();
                if (String.IsNullOrEmpty(command))
                {
                    PelnetiaLogger.LogTrace("SnapDrive legacy is not installed. Skip remove storage connection legacy.");
                    // Returns true when there is no executable path, matching the per-setting set,
                    // so the caller records no failure.
                    return true;
                }

                string fullArguments;
                // Deletion needs no credentials; a default setting is removed with -default, and
                // any other setting by its storage system name.
                if (setting.DefaultSetting)
                {
                    fullArguments = "transport_protocol delete -SIW false -default";
                    PelnetiaLogger.LogTrace(String.Format("Execute command \"{0}\" {1}", command, fullArguments));
                }
                else
                {
                    // A non-default setting with no name has nothing to target, so it counts as
                    // removed instead of failed.
                    if (String.IsNullOrEmpty(setting.StorageSystemName))
                    {
                        PelnetiaLogger.LogTrace("Remove storage connection legacy, storage system name null/empty.");
                        return true;
                    }

                    // The full command line is logged here because it carries no password.
                    fullArguments = String.Format("transport_protocol delete -SIW false -f {0}", QuoteArgument(setting.StorageSystemName));
                    PelnetiaLogger.LogTrace(String.Format("Execute command \"{0}\" {1}", command, fullArguments));
                }

                string result = String.Empty;
                int exitCode = StorageConnectionLegacyHelper.ExecCommand(command, fullArguments, out result);
                // SDCLI_OBJECT_NOT_FOUND counts as success, so removing the same connection twice
                // does not produce a failure result.
                if (exitCode == 0 || exitCode == SDCLI_OBJECT_NOT_FOUND)
                {
                    if (setting.DefaultSetting)
                    {
                        PelnetiaLogger.LogTrace("Removed default storage connection for SnapDrive legacy.");
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(String.Format("Removed {0} storage connection for SnapDrive legacy.", setting.StorageSystemName));
                    }
                    return true;
                }
                else
                {
                    if (setting.DefaultSetting)
                    {
                        // The literal "default" stands in for the storage system name in the
                        // message when the default connection was targeted.
                        errorMessage = String.Format(SDResources.SDW_FAILED_REMOVE_STORAGE_CONNECTION, "default", result);
                        string error = String.Format("ERROR: Remove default storage connection for SnapDrive legacy failed. {0}", result);
                        PelnetiaLogger.LogError(error);
                    }
                    else
                    {
                        errorMessage = String.Format(SDResources.SDW_FAILED_REMOVE_STORAGE_CONNECTION, setting.StorageSystemName, result);
                        string error = String.Format("ERROR: Remove {0} storage connection for SnapDrive legacy failed. {1}", setting.StorageSystemName, result);
                        PelnetiaLogger.LogError(error);
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Uses setting.StorageSystemName even for a default setting, so the message may
                // show an empty name.
                errorMessage = String.Format(SDResources.SDW_FAILED_REMOVE_STORAGE_CONNECTION, setting.StorageSystemName, ex.Message);
                string error = String.Format("Remove {0} storage connection for SnapDrive legacy failed. {1}", setting.StorageSystemName, ex.Message);
                PelnetiaLogger.LogError(error, ex);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Execute a program on local machine.
        /// </summary>
        /// <param name="fileName">Program to execute</param>
        /// <param name="arguments">Arguments passed to the program</param>
        /// <param name="result">Command exeution results.</param>
        /// <returns>Exit code of process otherwise -1 on failure.</returns>
        private static int ExecCommand(string fileName, string arguments, out string result)
        {
            // Starts at -1 and keeps that value when the process does not exit in time or an
            // exception occurs.
            int exitCode = -1;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                result = String.Empty;

                // UseShellExecute must be false for standard output to be redirected.
                ProcessStartInfo processInfo = new ProcessStartInfo(fileName, arguments);
                processInfo.RedirectStandardOutput = true;
                processInfo.UseShellExecute = false;
                processInfo.CreateNoWindow = false;

                Process process = new Process();
                process.StartInfo = processInfo;
                process.Start();
                // ReadToEnd returns only when the process closes its standard output, so the timed
                // wait below starts after that, not at launch.
                result = process.StandardOutput.ReadToEnd();
                if (result == null)
                {
                    result = String.Empty;
                }
                if (process.HasExited == false)
                {
                    process.WaitForExit(EXEC_COMMAND_TIMEOUT);
                }

                // ExitCode can only be read once the process has exited, so a process still
                // running after the wait leaves the code at -1.
                if (process.HasExited == true)
                {
                    exitCode = process.ExitCode;
                    PelnetiaLogger.LogTrace(String.Format("Execute command, Exit Code: {0} Output: {1}", exitCode, result));
                }
                else
                {
                    // On timeout the captured output is replaced by this message, so callers see
                    // the timeout text instead of the command output.
                    result = String.Format("Error: Execute command, could not get exit code. Process took longer than {0} ms", EXEC_COMMAND_TIMEOUT);
                    PelnetiaLogger.LogTrace(result);
                }
                return exitCode;
            }
            catch (Exception ex)
            {
                // A failure to start, for example when the executable file is missing, ends here
                // and returns -1 with the exception message in result.
                result = String.Format("Error: Execute command failed with exception: {0}", ex.Message);
                PelnetiaLogger.LogError(String.Format("Error: Execute command failed with exception"), ex);
                return exitCode;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Quotes a value so that it is passed to a program as a single argument.
        /// </summary>
        /// <param name="value">Argument value</param>
        /// <returns>Quoted argument</returns>
        private static string QuoteArgument(string value)
        {
            // An empty value still yields "" so the argument keeps its position on the command
            // line.
            if (String.IsNullOrEmpty(value))
            {
                return "\"\"";
            }

            StringBuilder builder = new StringBuilder("\"");
            // Counts backslashes seen but not yet written; under Windows command-line parsing
            // their meaning depends on whether a quote follows.
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                }
                else if (c == '"')
                {
                    // A run of n backslashes before a quote becomes 2n+1 backslashes plus the
                    // quote. For example, a\"b becomes a\\\"b inside the surrounding quotes.
                    builder.Append('\\', backslashes * 2 + 1).Append('"');
                    backslashes = 0;
                }
                else
                {
                    // Backslashes not followed by a quote are literal, so the run is written
                    // unchanged.
                    builder.Append('\\', backslashes).Append(c);
                    backslashes = 0;
                }
            }
            // Trailing backslashes are doubled so the closing quote is not escaped: C:\dir\
            // becomes "C:\dir\\".
            builder.Append('\\', backslashes * 2).Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Converts secure string to string
        /// </summary>
        /// <param name="value">Secure string</param>
        /// <returns>String</returns>
        private static String SecureStringToString(SecureString value)
        {
            // ptr starts at IntPtr.Zero and changes only once the unmanaged copy has been made.
            IntPtr ptr = IntPtr.Zero;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Copies the secret into an unmanaged Unicode buffer; the finally block zeroes and
                // frees that buffer, while the returned managed string stays in memory.
                ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Converts Connect Protocol to Legacy Storage Type as string.
        /// </summary>
        /// <param name="protocol"></param>
        /// <returns>Legacy Storage type as string, for example "HTTP" or "HTTPS"</returns>
        private static string ConnectProtocolToLegacy(ConnectProtocol protocol)
        {
            // Protocols other than Http and Https fall back to "HTTPS".
            switch (protocol)
            {
                case ConnectProtocol.Https:
                    {
                        return "HTTPS";
                    }

                case ConnectProtocol.Http:
                    {
                        return "HTTP";
                    }

                default:
                    {
                        return "HTTPS";
                    }
            }
        }

        /// <summary>
        /// Build SnapDrive for Windows Legacy SDCLI.exe file name
        /// </summary>
        /// <returns>SDCLI.exe file name, if installed otherwise empty string</returns>
        private static string GetSnapDriveLegacySDCLIExePath()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Uses the same install-path lookup as IsSnapDriveLegacyInstalled, so an empty
                // path here means the same as false there.
                string installPath = CommonUtilityExtensions.GetSnapDriveLegacyInstallPath();
                if (String.IsNullOrEmpty(installPath))
                {
                    return String.Empty;
                }

                string fileName = installPath;
                // Adds a separator only if one is missing: "C:\Tools" and "C:\Tools\" both give
                // "C:\Tools\SDCLI.EXE".
                if (!fileName.EndsWith(@"\"))
                {
                    fileName += @"\";
                }
                fileName = fileName + SDCLI_FILENAME;
                // The file's existence is not checked; a missing file makes Process.Start throw,
                // and ExecCommand turns that into -1.
                return fileName;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
