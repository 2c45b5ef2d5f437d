/*
 * Provides static helpers for converting exceptions and error codes into messages, probing paths
 * with retries, copying and cleaning up files and directory trees together with their ACLs,
 * finding volumes mounted on a root volume, and reading legacy install and license data from the
 * registry. The copy methods first call FileExists and DirectoryExists, which return 0 for
 * accessible, 100 for inaccessible and 104 for missing; failures during copy, ACL or create steps
 * use 102. Every copy, create and cleanup helper reports into an optional SDMessage by overwriting
 * SDError and appending a line to Message, so the last failure's code wins while all messages
 * accumulate. When the retry arguments are -1, the limits are read from ConfigManager.
 */
using Microsoft.Win32;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using System.Threading.Tasks;
using System.Threading;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// All members are static and stateless except the read-only message map, so they can be called
    /// from the parallel file copies in DirectoryCopy without setup.
    /// </summary>
    public static class CommonUtilityExtensions
    {
        // get attributes of a file or directory
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        private static extern uint GetFileAttributes(string lpFileName);

        // get mount points that are present on a volume
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        private static extern IntPtr FindFirstVolumeMountPoint(String lpszRootPathName,
            [Out] StringBuilder lpszVolumeMountPoint, uint cchBufferLength);

        // continue the mount point search started by FindFirstVolumeMountPoint
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        private static extern bool FindNextVolumeMountPoint(IntPtr hFindVolumeMountPoint, [Out] StringBuilder lpszVolumeMountPoint, uint cchBufferLength);
        // get the volume name mounted on a volume mount point
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        private static extern bool GetVolumeNameForVolumeMountPoint(String lpszVolumeMountPoint, [Out] StringBuilder lpszVolumeName, uint cchBufferLength);
        // To check if the host license valid
        [DllImport("LicenseManage.dll", SetLastError=false, CharSet=CharSet.Auto)]
        private static extern bool IsLicenseKeyValid(string lpLicenseKey, byte current_pid);

        /// <summary>
        /// Built once when the class is first used and only read by GetSDErrorCodeMessage; any
        /// SDAPIErrors value not listed here falls back to the generic formatted message there.
        /// </summary>
        private static Dictionary<SDAPIErrors, string> sdapiMmessageMap = new Dictionary<SDAPIErrors, string>()
        {
            { SDAPIErrors.SDAPI_SUCCESS, SDResources.COMMONUT_SUCCEEDED_313 },
            { SDAPIErrors.NOT_IMPLEMENTED, SDResources.COMMONUT_NOTIMPLEME_314 },
            { SDAPIErrors.SDAPI_ACCESS_DENIED, SDResources.COMMONUT_ACCESSDENI_315 },
            { SDAPIErrors.SDAPI_INVALID_INPUT, SDResources.COMMONUT_INVALIDINP_316 },
            { SDAPIErrors.SDAPI_NO_HOST_ENTITY, SDResources.COMMONUT_SPECIFIEDH_317 },
            { SDAPIErrors.SDAPI_OBJECT_DOES_NOT_EXIST, SDResources.COMMONUT_SPECIFIEDO_318 },
            { SDAPIErrors.OPERATION_PENDING, SDResources.COMMONUT_OPERATIONP_319 },
            { SDAPIErrors.SDAPI_DFM_NOT_CONFIGURED, SDResources.COMMONUT_DFMISNOTCO_320 },
            { SDAPIErrors.SDAPI_DFM_NOT_PRESENT, SDResources.COMMONUT_DFMISNOTPR_321 },
            { SDAPIErrors.SDAPI_MOUNTPOINT_DOES_NOT_EXISTS, SDResources.COMMONUT_MOUNTPOINT_322 },
            { SDAPIErrors.UNSUPPORTED_OPERATION, SDResources.COMMONUT_UNSUPPORTE_323 },
            { SDAPIErrors.SDAPI_INVALID_STORAGE_RESOURCE, SDResources.COMMONUT_INVALIDSTO_324 },
            { SDAPIErrors.SDAPI_NO_HOST_INITIATORS, SDResources.COMMONUT_NOHOSTINIT_325 },
            { SDAPIErrors.NOT_SUPPORTED, SDResources.COMMONUT_NOTSUPPORT_326 },
            { SDAPIErrors.SDAPI_DATASET_NOT_PRESENT, SDResources.COMMONUT_DATASETNOT_327 },
            { SDAPIErrors.SDAPI_DATASET_MEMBER_ALREADY_EXISTS, SDResources.COMMONUT_DATASETMEM_328 },
            { SDAPIErrors.SDAPI_DATASET_ILLEGAL_OPERATION, SDResources.COMMONUT_ILLEGALDAT_329 },
            { SDAPIErrors.SDAPI_PROVISION_LUN_ALREADY_EXIST, SDResources.COMMONUT_LUNALREADY_330 },
            { SDAPIErrors.SDAPI_PROVISION_INVALID_LUN_SIZE, SDResources.COMMONUT_INVALIDLUN_331 },
            { SDAPIErrors.SDAPI_SNAP_NAME_ALREADY_EXISTS, SDResources.COMMONUT_SNAPSHOTNA_332 },
            { SDAPIErrors.SDAPI_INTERNAL_ERROR, SDResources.COMMONUT_SNAPDRIVEI_333 }
        };

        /// <summary>
        /// Convert a string to a SecureString
        /// </summary>
        /// <param name="current">The plain string</param>
        /// <returns>The secure string</returns>
        public static SecureString ToSecure(this string current)
        {
            // The string is appended one character at a time and MakeReadOnly is never called, so
            // the caller can still append to or modify the result; a null input throws on
            // ToCharArray.
            SecureString secure = new SecureString();

            foreach (char c in current.ToCharArray())
            {
                secure.AppendChar(c);
            }

            return secure;
        }

        /// <summary>
        /// Convert an exception to SDMessage
        /// </summary>
        /// <param name="error">The exception</param>
        /// <returns>The SDMessage</returns>
        public static SDMessage ToSDMessage(this Exception error)
        {
            // Both branches set SDError to -1, so the error code alone cannot tell a null
            // exception from a real one; only the Message text differs.
            SDMessage sdMessage = new SDMessage();

            if (error == null)
            {
                // With no exception there is no Source to copy, so Source is left at its default
                // and a resource message for an unknown error is used.
                sdMessage.SDError = -1;
                sdMessage.Message = SDResources.COMMONUT_UNKNOWNERR_198;
                return sdMessage;
            }

            // Only Message and Source are carried over; the exception type, stack trace and inner
            // exceptions are dropped.
            sdMessage.Message = error.Message;
            sdMessage.Source = error.Source;
            sdMessage.SDError = -1;

            return sdMessage;
        }

        /// <summary>
        /// Convert SMCoreContracts.SDAPIErrors to error message
        /// </summary>
        /// <param name="sdError">SMCoreContracts.SDAPIErrors</param>
        /// <returns>The error message</returns>
        public static string GetSDErrorCodeMessage(this SMCoreContracts.SDAPIErrors sdError)
        {
            string errorMessage = string.Empty;
            // TryGetValue leaves errorMessage null on a miss, but that value is never returned
            // because the miss path formats a fresh string.
            if (sdapiMmessageMap.TryGetValue(sdError, out errorMessage))
            {
                return errorMessage;
            }
            // Unmapped codes go into the resource template, and the enum is formatted as its
            // member name when the value is defined or as its number otherwise.
            return string.Format(SDResources.COMMONUT_ERROROCCUR_199, sdError);
        }

        /// <summary>
        /// Check whether the path is accessible or not
        /// </summary>
        /// <param name="filePath">The path</param>
        /// <param name="retryInterval">The interval(ms)</param>
        /// <param name="maxRetry">The limit time</param>
        /// <returns>Returns 0 means that path is accessible; 104 means the path doesn't exist; 100 means the path is inaccessible</returns>
        public static int FileExists(string filePath, int retryInterval, long MaxRetry, out string errMessage)
        {
            // returnCode is rewritten on each failed attempt, so the value returned describes only
            // the last attempt, or 0 after a success.
            int returnCode = 0;
            errMessage = string.Empty;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // An empty or null path is treated as inaccessible (100) with an invalid-input
                // message, and no native call is made.
                if (string.IsNullOrEmpty(filePath))
                {
                    PelnetiaLogger.LogTrace("Path is the empty.");

                    returnCode = 100;

                    errMessage = string.Format(SDResources.COMMONUT_INVALIDINP_316);
                    return returnCode;
                }

                PelnetiaLogger.LogTrace("Check to see if it's due to the accessibility");
                PelnetiaLogger.LogTrace(filePath);
                PelnetiaLogger.LogTrace(string.Format("maxRetry: {0}, retryInterval: {1}", MaxRetry, retryInterval));

                // Attempts are counted from 1 and the do-while always makes at least one probe,
                // even when MaxRetry is 0 or negative; for example, MaxRetry 3 allows probes at
                // iRetry 1, 2 and 3.
                long iRetry = 1;

                do
                {
                    // GetFileAttributes succeeds for directories as well as files, so a directory
                    // path also counts as existing here.
                    uint ret = GetFileAttributes(filePath);
                    PelnetiaLogger.LogTrace(string.Format("GetFileAttributes() returns {0}(0x{1:X})", ret, ret));

                    // 0xFFFFFFFF is INVALID_FILE_ATTRIBUTES; any other value means the path was
                    // reached, and the loop stops at once.
                    if (ret != 0xFFFFFFFF)
                    {
                        returnCode = 0;

                        errMessage = string.Empty;

                        PelnetiaLogger.LogTrace(string.Format("{0} exists.", filePath));
                        break;
                    }

                    // The error is read right after the native call, before any other work can
                    // change the thread's last-error value; SetLastError=true on the import is
                    // what makes it available.
                    int error = Marshal.GetLastWin32Error();
                    PelnetiaLogger.LogTrace(string.Format("GetFileAttributes - GetLastError: {0}(0x{1:X})", error, error));

                    // Only access denied, password-must-change and 1008 are classed as
                    // inaccessible (100); every other error counts as missing (104). Probing
                    // continues after a 100 as well, so a later attempt can turn it into 104 or 0.
                    if (error == (int)Win32ErrorCode.ERROR_ACCESS_DENIED)
                    {
                        PelnetiaLogger.LogError(string.Format("{0} is inaccessible. Details: {1}", filePath, "Access Denied."));

                        returnCode = 100;

                        errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, filePath, "Access Denied");
                        errMessage += SDResources.CHECK_ACCESSIBILITY;
                    }
                    else if (error == (int)Win32ErrorCode.ERROR_PASSWORD_MUST_CHANGE)
                    {
                        PelnetiaLogger.LogError(string.Format("Cannot access {0}. Details: {1}", filePath, "The user's password must be changed before logging on the first time."));

                        returnCode = 100;

                        errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, filePath, "The user's password must be changed before logging on the first time.");
                        errMessage += SDResources.CHECK_ACCESSIBILITY;
                    }
                    else if (error == 1008)
                    {
                        PelnetiaLogger.LogError(string.Format("Cannot access {0}. Details: {1}", filePath, "An attempt was made to reference a token that does not exist."));

                        returnCode = 100;

                        errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, filePath, "An attempt was made to reference a token that does not exist.");
                        errMessage += SDResources.CHECK_ACCESSIBILITY;
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} doesn't exist.", filePath));
                        // This branch sets no errMessage, so a caller seeing 104 gets an empty
                        // string on a first-attempt miss, or the text left by an earlier
                        // inaccessible attempt.
                        returnCode = 104;
                    }

                    // The sleep follows every failed attempt, including the last, so a missing
                    // path with MaxRetry 3 and retryInterval 500 takes about 1500 ms before 104 is
                    // returned.
                    if (retryInterval > 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format(" {0} sec - {1}", iRetry, filePath));
                        System.Threading.Thread.Sleep(retryInterval);
                    }

                    iRetry++;
                } while (iRetry <= MaxRetry);

                // A successful break leaves iRetry at or below MaxRetry, so "Timed out" is logged
                // only when every attempt failed; with MaxRetry 0 the single attempt never logs
                // it.
                if (((MaxRetry > 0) && (iRetry > MaxRetry)))
                {
                    PelnetiaLogger.LogTrace("Timed out.");
                }
            }
            catch (Exception error)
            {
                // Any unexpected exception, such as an interop failure, is mapped to 100, but
                // unlike the loop's cases the accessibility hint is not appended.
                PelnetiaLogger.LogError(string.Format("{0} is inaccessible due to the error {1}", filePath, error.Message));

                returnCode = 100;

                errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, filePath, error.Message);
            }
            finally
            {
                // The finally also runs for the early return on an empty path, so every begin log
                // gets its matching end log.
                PelnetiaLogger.LogEndFunction();
            }

            return returnCode;
        }

        /// <summary>
        /// Check whether the path is accessible or not
        /// </summary>
        /// <param name="dirPath">The path</param>
        /// <param name="retryInterval">The interval(ms)</param>
        /// <param name="maxRetry">The limit time</param>
        /// <returns>Returns 0 means that path is accessible; 104 means the path doesn't exist; 100 means the path is inaccessible</returns>
        public static int DirectoryExists(string dirPath, int retryInterval, long MaxRetry, out string errMessage)
        {
            // Uses the same 0/100/104 contract as FileExists, but DirectoryInfo.Exists is false
            // for a path that names a file, so a file path never reports 0 here.
            int returnCode = 0;
            errMessage = string.Empty;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(dirPath))
                {
                    PelnetiaLogger.LogTrace("Path is the empty.");

                    returnCode = 100;

                    errMessage = string.Format(SDResources.COMMONUT_INVALIDINP_316);
                    return returnCode;
                }

                PelnetiaLogger.LogTrace("Check to see if it's due to the accessibility");
                PelnetiaLogger.LogTrace(string.Format("maxRetry: {0}, retryInterval: {1}", MaxRetry, retryInterval));

                long iRetry = 1;

                do
                {
                    // A new DirectoryInfo is created on each pass because FileSystemInfo caches
                    // its state after the first read, and a reused instance would keep reporting
                    // the first result.
                    DirectoryInfo dirInfo = new System.IO.DirectoryInfo(dirPath);

                    if (!dirInfo.Exists)
                    {
                        try
                        {
                            // Reading Attributes on a path that does not exist as a directory
                            // separates missing from inaccessible: a -1 value gives 104 with a
                            // DOES_NOT_EXIST message, an access exception gives 100 with the
                            // accessibility hint, and any other exception gives 100 without it.
                            if (dirInfo.Attributes == (FileAttributes)(-1))
                            {
                                PelnetiaLogger.LogTrace(string.Format("{0} doesn't exist.", dirPath));
                                returnCode = 104;

                                errMessage = string.Format(SDResources.DOES_NOT_EXIST, dirPath);
                            }
                        }
                        catch (UnauthorizedAccessException error)
                        {
                            PelnetiaLogger.LogError(string.Format("{0} is inaccessible. Details: {1}", dirPath, error.Message));

                            returnCode = 100;

                            errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, dirPath, error.Message);
                            errMessage += SDResources.CHECK_ACCESSIBILITY;
                        }
                        catch (Exception error)
                        {
                            PelnetiaLogger.LogError(string.Format("Cannot access {0}. Details: {1}", dirPath, error.Message));

                            returnCode = 100;

                            errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, dirPath, error.Message);
                        }

                        // The retry log and the sleep run after every miss, including the last
                        // attempt, which matches the timing in FileExists.
                        PelnetiaLogger.LogTrace(string.Format(" {0} sec - {1}", iRetry, dirPath));

                        if (retryInterval > 0)
                        {
                            System.Threading.Thread.Sleep(retryInterval);
                        }
                    }
                    else
                    {
                        // Success clears any message left by an earlier failed attempt, so 0
                        // always comes with an empty errMessage.
                        returnCode = 0;

                        errMessage = string.Empty;

                        PelnetiaLogger.LogTrace(string.Format("{0} exists.", dirPath));
                        break;
                    }

                    iRetry++;
                } while (iRetry <= MaxRetry);

                // As in FileExists, "Timed out" is logged only when the loop ran out, never after
                // a break.
                if (((MaxRetry > 0) && (iRetry > MaxRetry)))
                {
                    PelnetiaLogger.LogTrace("Timed out.");
                }
            }
            catch (Exception error)
            {
                PelnetiaLogger.LogError(string.Format("{0} is inaccessible due to the error {1}", dirPath, error.Message));

                returnCode = 100;

                errMessage = string.Format(SDResources.INACCESSIBLE_DETAILS, dirPath, error.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return returnCode;
        }

        /// <summary>
        /// Copies one file: checks the source, makes sure the destination folder exists (creating
        /// it with the source's ACL), temporarily clears a Hidden flag on an existing target,
        /// overwrites it, then copies the source's access rules. Errors are logged and added to
        /// sdMessage; none are thrown.
        /// </summary>
        public static void FileCopy(string fromPath, string toPath, SDMessage sdMessage = null, long maxRetry = -1, int retryInterval = -1)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // -1 is the only sentinel for reading the configured value; 0 or other negative
                // values are passed through, which makes FileExists and DirectoryExists probe
                // once.
                if (maxRetry == -1)
                {
                    maxRetry = ConfigManager.GetConfigSettingMaxRetryFileExist();
                }

                if (retryInterval == -1)
                {
                    retryInterval = ConfigManager.GetConfigSettingRetryInterval();
                }

                string errMessage = string.Empty;
                // The source probe uses the full retry budget, so a missing source delays the
                // return by about maxRetry × retryInterval ms.
                int ret = FileExists(fromPath, retryInterval, maxRetry, out errMessage);

                if (ret == 100)
                {
                    PelnetiaLogger.LogError(string.Format("{0} access denied.", fromPath));

                    if (sdMessage != null)
                    {
                        sdMessage.SDError = ret;
                        sdMessage.Message += errMessage + Environment.NewLine;
                    }

                    return;
                }

                // FileExists sets no message for 104, so the line appended here can be empty or
                // carry text from an earlier inaccessible attempt.
                if (ret == 104)
                {
                    PelnetiaLogger.LogError(string.Format("{0} doesn't exist.", fromPath));

                    if (sdMessage != null)
                    {
                        sdMessage.SDError = ret;
                        sdMessage.Message += errMessage + Environment.NewLine;
                    }

                    return;
                }

                // Only the parent folder of the destination is checked and created; the
                // destination file itself is handled further down.
                string dirPath = Path.GetDirectoryName(toPath);

                ret = DirectoryExists(dirPath, retryInterval, maxRetry, out errMessage);

                if (ret == 100)
                {
                    if (sdMessage != null)
                    {
                        sdMessage.SDError = ret;
                        sdMessage.Message += errMessage + Environment.NewLine;
                    }

                    return;
                }

                // The source file path is passed as the ACL source for the new folder; if creation
                // fails the helper has already written to sdMessage, so only a log line is added
                // here.
                if (ret == 104)
                {
                    if (!DirectoryCreateWithSourceACL(fromPath, dirPath, sdMessage))
                    {
                        PelnetiaLogger.LogError(string.Format("Failed to create directory {0}", dirPath));
                        return;
                    }
                }

                bool isHidden = false;

                errMessage = string.Empty;
                // A destination that does not exist yet still uses the whole retry budget before
                // 104 comes back, so each new file costs about maxRetry × retryInterval ms here.
                // Any result other than 0 just goes on to the copy.
                ret = FileExists(toPath, retryInterval, maxRetry, out errMessage);

                if (ret == 0)
                {
                    try
                    {
                        FileAttributes attrs = File.GetAttributes(toPath);

                        if ((attrs & FileAttributes.Hidden) == FileAttributes.Hidden)
                        {
                            // Hidden
                            isHidden = true;

                            PelnetiaLogger.LogTrace(string.Format("Removing the hidden attribute on {0}.", toPath));

                            // Only Hidden is cleared; every other attribute, such as ReadOnly, is
                            // written back unchanged.
                            attrs = attrs & ~(FileAttributes.Hidden);
                            File.SetAttributes(toPath, attrs);

                        }
                        else
                        {
                            // Not hidden
                            PelnetiaLogger.LogTrace(string.Format("{0} is not hidden.", toPath));
                        }
                    }
                    catch (Exception error)
                    {
                        PelnetiaLogger.LogError(string.Format("Failed to remove the hidden attribute on {0}. Details: {1}", toPath, error.Message));

                        // If the flag cannot be cleared, the copy is skipped and the failure is
                        // added to sdMessage.
                        if (sdMessage != null)
                        {
                            sdMessage.SDError = 102;
                            sdMessage.Message += string.Format(SDResources.FAILED_TO_COPY, toPath, fromPath, error.Message) + Environment.NewLine;
                        }
                        return;
                    }
                }

                try
                {
                    PelnetiaLogger.LogTrace(string.Format("Copy file from {0} to {1}", fromPath, toPath));
                    // Overwrite is true, so an existing destination is replaced, which is why its
                    // Hidden flag was dealt with first.
                    File.Copy(fromPath, toPath, true);

                    try
                    {
                        // Only the Access section of the source descriptor is read, so owner and
                        // group are not part of what is copied.
                        FileSecurity fileSec = File.GetAccessControl(fromPath, AccessControlSections.Access);

                        if (fileSec != null)
                        {
                            FileSecurity destFileSec = new FileSecurity();

                            // The new descriptor first takes the source's whole binary form, then
                            // the Access section is applied again from its SDDL string; both come
                            // from the same source descriptor read above.
                            byte[] binaryForm = fileSec.GetSecurityDescriptorBinaryForm();

                            if (binaryForm != null)
                            {
                                destFileSec.SetSecurityDescriptorBinaryForm(binaryForm);
                            }

                            string sddlForm = fileSec.GetSecurityDescriptorSddlForm(AccessControlSections.Access);

                            if (!string.IsNullOrEmpty(sddlForm))
                            {
                                destFileSec.SetSecurityDescriptorSddlForm(sddlForm);
                            }

                            // This replaces the copied file's security with the rebuilt
                            // descriptor.
                            File.SetAccessControl(toPath, destFileSec);
                        }
                    }
                    catch (Exception error)
                    {
                        // An ACL failure happens after a successful copy, so the file stays in
                        // place; 102 is recorded, and only the message text shows that the copy
                        // itself worked.
                        PelnetiaLogger.LogError(string.Format("Failed to set ACL on {0}. Details: {1}", toPath, error.Message));

                        if (sdMessage != null)
                        {
                            sdMessage.SDError = 102;
                            sdMessage.Message += string.Format(SDResources.FAILED_TO_SET_ACL, toPath, error.Message) + Environment.NewLine;
                        }
                    }
                }
                catch (Exception error)
                {
                    PelnetiaLogger.LogError(string.Format("Failed to copy {0} from {1}. Details: {2}", toPath, fromPath, error.Message));

                    if (sdMessage != null)
                    {
                        sdMessage.SDError = 102;
                        sdMessage.Message += string.Format(SDResources.FAILED_TO_COPY, toPath, fromPath, error.Message) + Environment.NewLine;
                    }

                    // The copy failed after Hidden was cleared, so the flag is put back on the
                    // existing target to leave it as it was found.
                    if (isHidden)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Removing the hidden attribute on {0}.", toPath));

                        FileAttributes attrs = System.IO.File.GetAttributes(toPath);

                        attrs = attrs | FileAttributes.Hidden;
                        System.IO.File.SetAttributes(toPath, attrs);
                    }
                }
            }
            catch (Exception error)
            {
                // This catches anything thrown outside the inner handlers, such as config reads or
                // the attribute restore in the handler above, and records it as 102.
                PelnetiaLogger.LogError("Catch an error in FileCopy()");

                if (sdMessage != null)
                {
                    sdMessage.SDError = 102;
                    sdMessage.Message += string.Format(SDResources.FAILED_TO_COPY, toPath, fromPath, error.Message) + Environment.NewLine;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Recursively copies a directory tree: checks the source, makes sure the destination
        /// exists with the source's ACL, copies the files in parallel through FileCopy, then
        /// recurses into subdirectories one at a time. Errors are reported through sdMessage and
        /// not thrown.
        /// </summary>
        public static void DirectoryCopy(string fromPath, string toPath, SDMessage sdMessage = null, long maxRetry = -1, int retryInterval = -1)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (maxRetry == -1)
                {
                    maxRetry = ConfigManager.GetConfigSettingMaxRetryFileExist();
                }

                if (retryInterval == -1)
                {
                    retryInterval = ConfigManager.GetConfigSettingRetryInterval();
                }

                string errMessage = string.Empty;
                int ret = DirectoryExists(fromPath, retryInterval, maxRetry, out errMessage);

                if (ret == 100)
                {
                    if (sdMessage != null)
                    {
                        sdMessage.SDError = ret;
                        sdMessage.Message += errMessage + Environment.NewLine;
                    }

                    return;
                }

                // ERROR_SUCCESS is 0, the same as FileExists/DirectoryExists' "accessible" code. A
                // 104 source is logged and set in sdMessage, as FileCopy does.
                if (ret == (int)Win32ErrorCode.ERROR_SUCCESS)
                {
                    // From here on the source is known to be accessible; the destination is probed
                    // with the same retry settings, so a destination that does not exist yet waits
                    // the full retry budget before it is created.
                    errMessage = string.Empty;
                    ret = DirectoryExists(toPath, retryInterval, maxRetry, out errMessage);

                    if (ret == 100)
                    {
                        if (sdMessage != null)
                        {
                            sdMessage.SDError = ret;
                            sdMessage.Message += errMessage + Environment.NewLine;
                        }

                        return;
                    }

                    if (ret == 104)
                    {
                        // Here the ACL source is the source directory itself, so the new
                        // destination gets the source folder's security.
                        if (!DirectoryCreateWithSourceACL(fromPath, toPath, sdMessage))
                        {
                            PelnetiaLogger.LogError(string.Format("Failed to create directory {0}", toPath));
                            return;
                        }
                    }

                    var files = Directory.GetFiles(fromPath);
                    // Each file is copied on a thread-pool worker through FileCopy with default
                    // arguments, so every file reads the configured retry values instead of this
                    // call's maxRetry and retryInterval. All workers append to the same sdMessage.
                    Parallel.ForEach(files, file =>
                    {
                        // Copy Files
                        string strFile = Path.GetFileName(file);
                        string strDestFile = Path.Combine(toPath, strFile);

                        FileCopy(file, strDestFile, sdMessage);
                    });

                    // Parallel.ForEach returns only after every file copy has finished, so
                    // subdirectories are handled after all files at this level.
                    var dirs = Directory.GetDirectories(fromPath);
                    foreach (var dir in dirs)
                    {
                        string strDir = Path.GetFileName(dir);

                        // Subdirectory names listed in PathUtils.excludeFiles are skipped,
                        // together with everything under them.
                        if (!PathUtils.excludeFiles.Contains(strDir))
                        {
                            string strDestDir = Path.Combine(toPath, strDir);

                            // The recursive call leaves out maxRetry and retryInterval, so each
                            // level reads them from config again and the caller's values apply
                            // only to the top level.
                            DirectoryCopy(dir, strDestDir, sdMessage);
                        }
                    }
                }
                else
                {
                    // Any result other than 0 or 100 reaches here; from DirectoryExists that is
                    // 104, which is logged and passed on with its DOES_NOT_EXIST message.
                    PelnetiaLogger.LogError(string.Format("{0} doesn't exist.", fromPath));

                    if (sdMessage != null)
                    {
                        sdMessage.SDError = ret;
                        sdMessage.Message += errMessage + Environment.NewLine;
                    }
                }
            }
            catch (Exception error)
            {
                PelnetiaLogger.LogError("Catch an error in DirectoryCopy()");

                if (sdMessage != null)
                {
                    sdMessage.SDError = 102;
                    sdMessage.Message += string.Format(SDResources.FAILED_TO_COPY, toPath, fromPath, error.Message) + Environment.NewLine;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns false only when the directory cannot be created. Failing to copy the ACL is
        /// recorded as 102 in sdMessage, but the method still returns true, so callers go on
        /// copying into the new folder.
        /// </summary>
        public static bool DirectoryCreateWithSourceACL(string fromPath, string toPath, SDMessage sdMessage)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace(string.Format("Creating directory: {0}", toPath));
                // CreateDirectory also creates missing parent folders and does nothing if the
                // folder already exists, so the ACL step below runs in both cases.
                System.IO.Directory.CreateDirectory(toPath);

                try
                {
                    // fromPath can be a file, as FileCopy passes it, or a directory, as
                    // DirectoryCopy passes it; the security read from it is applied unchanged to
                    // the new directory.
                    DirectorySecurity dirSec = System.IO.Directory.GetAccessControl(fromPath);

                    if (dirSec != null)
                    {
                        PelnetiaLogger.LogTrace("Applying ACL.");
                        System.IO.Directory.SetAccessControl(toPath, dirSec);
                    }
                }
                catch (Exception error)
                {
                    PelnetiaLogger.LogError(string.Format("Failed to set ACL on {0}. Details: {1}", toPath, error.Message));

                    if (sdMessage != null)
                    {
                        sdMessage.SDError = 102;
                        sdMessage.Message += string.Format(SDResources.FAILED_TO_SET_ACL, toPath, error.Message) + Environment.NewLine;
                    }
                }
            }
            catch (Exception error)
            {
                // Creation failed, so false tells FileCopy or DirectoryCopy to stop at once.
                PelnetiaLogger.LogError(string.Format("Failed to create {0}. Details: {1}", toPath, error.Message));

                if (sdMessage != null)
                {
                    sdMessage.SDError = 102;
                    sdMessage.Message += string.Format(SDResources.FAILED_TO_CREATE, toPath, error.Message) + Environment.NewLine;
                }

                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return true;
        }

        /// <summary>
        /// Empties a directory but keeps the directory itself: after a successful existence probe
        /// it deletes every file, then every subdirectory tree.
        /// </summary>
        public static void DirectoryCleanup(string dirPath, SDMessage sdMessage)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                long maxRetry = ConfigManager.GetConfigSettingMaxRetryFileExist();
                int retryInterval = ConfigManager.GetConfigSettingRetryInterval();

                string errMessage = string.Empty;
                int ret = DirectoryExists(dirPath, retryInterval, maxRetry, out errMessage);

                // Any result other than 0 (inaccessible or missing) is reported and nothing is
                // deleted.
                if (ret != (int)Win32ErrorCode.ERROR_SUCCESS)
                {
                    if (sdMessage != null)
                    {
                        sdMessage.SDError = ret;
                        sdMessage.Message += errMessage + Environment.NewLine;
                    }

                    return;
                }

                // DeleteFile and DeleteDirectory swallow their own exceptions, so one item that
                // cannot be deleted neither stops the rest nor shows up in sdMessage.
                Directory.GetFiles(dirPath).ToList().ForEach(DeleteFile);

                Directory.GetDirectories(dirPath).ToList().ForEach(d =>
                {
                    DeleteDirectory(d);
                });
            }
            catch (Exception error)
            {
                PelnetiaLogger.LogError("Catch an error in DirectoryCleanup()");

                if (sdMessage != null)
                {
                    sdMessage.SDError = 102;
                    sdMessage.Message += string.Format(SDResources.FAILED_TO_CLEANUP, dirPath, error.Message) + Environment.NewLine;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static void DeleteFile(string file)
        {
            try
            {
                // Every exception is swallowed and the method returns nothing, so callers cannot
                // tell whether the file was removed; File.Delete also raises no error for a file
                // that is already gone.
                File.Delete(file);
            }
            catch (Exception) { }
        }

        public static void DeleteDirectory(string dir)
        {
            try
            {
                // Deletes the whole tree recursively; any failure, including a partial delete, is
                // silently ignored.
                Directory.Delete(dir, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Get mount points that are present on a root volume
        /// </summary>
        /// <param name="volPathName"></param>
        /// <returns></returns>
        public static List<string> GetVolumeMountPointsForRootVolume(string volPathName)
        {
            // Returns the volume names of all volumes mounted on folders of the given root volume.
            // The list is empty on empty input, on a failed search or when there are no mount
            // points, and can be partial if an exception is thrown midway.
            List<string> lstVolumeMountPointsName = new List<string>();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (String.IsNullOrEmpty(volPathName))
                {
                    PelnetiaLogger.LogTrace("volPathName is the empty.");
                    return lstVolumeMountPointsName;
                }

                PelnetiaLogger.LogTrace(string.Format("volPathName: {0}", volPathName));

                // 260 characters (MAX_PATH) is both the buffer size and the length passed to the
                // native call, so the two values must stay the same.
                StringBuilder volumeMountPoint = new StringBuilder(260);
                IntPtr findHandle = FindFirstVolumeMountPoint(volPathName, volumeMountPoint, 260);
                // The handle is checked for INVALID_HANDLE_VALUE; the error code tells why it
                // failed. A volume with no mount points reports ERROR_NO_MORE_FILES and falls to
                // the else branch with an empty list.
                int lastError = Marshal.GetLastWin32Error();

                if (findHandle != new IntPtr(-1))
                {
                    PelnetiaLogger.LogTrace("FindFirstVolumeMountPoint() success");
                    bool findNextFile = false;

                    do
                    {
                        PelnetiaLogger.LogTrace(string.Format("volumeMountPoint: {0}", volumeMountPoint.ToString()));

                        // The search returns each mount point relative to the root, so it is
                        // combined with volPathName to get a full folder path for the lookup
                        // below.
                        string volMountPointPath = Path.Combine(volPathName, volumeMountPoint.ToString());

                        PelnetiaLogger.LogTrace(string.Format("volMountPointPath: {0}", volMountPointPath));

                        StringBuilder volumeName = new StringBuilder(260);

                        // A mount point whose volume cannot be resolved is logged and skipped; the
                        // search still goes on to the next one.
                        if (GetVolumeNameForVolumeMountPoint(volMountPointPath, volumeName, 260))
                        {
                            lstVolumeMountPointsName.Add(volumeName.ToString());

                            PelnetiaLogger.LogTrace(string.Format("Folder {0} hans volume {1} mounted on it", volMountPointPath, volumeName.ToString()));
                        }
                        else
                        {
                            lastError = Marshal.GetLastWin32Error();

                            PelnetiaLogger.LogTrace(string.Format("GetVolumeNameForVolumeMountPoint return error: {0}", lastError));
                        }

                        // The same StringBuilder is reused, so the next mount point overwrites the
                        // previous one; the loop ends when FindNextVolumeMountPoint returns false,
                        // which is also how the normal end of the list is reported.
                        findNextFile = FindNextVolumeMountPoint(findHandle, volumeMountPoint, 260);

                        if (!findNextFile)
                        {
                            lastError = Marshal.GetLastWin32Error();
                            PelnetiaLogger.LogTrace(string.Format("FindNextVolumeMountPoint return error: {0}", lastError));
                        }
                    } while (findNextFile);
                }
                else
                {
                    // Every failure only produces a trace message and an empty list, so callers
                    // cannot tell "no mount points" from "path not found" or "access denied".
                    switch ((Win32ErrorCode)lastError)
                    {
                        case Win32ErrorCode.ERROR_PATH_NOT_FOUND:
                            PelnetiaLogger.LogTrace("Path not found.");
                            break;
                        case Win32ErrorCode.ERROR_ACCESS_DENIED:
                            PelnetiaLogger.LogTrace("Access is denied.");
                            break;
                        case Win32ErrorCode.ERROR_NO_MORE_FILES:
                            PelnetiaLogger.LogTrace("There is no more files.");
                            break;
                        default:
                            PelnetiaLogger.LogTrace(string.Format("Error: {0}", lastError));
                            break;
                    }
                }
            }
            catch (Exception error)
            {
                // Anything thrown during the search is logged, and the names gathered so far are
                // still returned.
                PelnetiaLogger.LogError(string.Format("Failed to find mount point on {0}, error {1}", volPathName, error.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return lstVolumeMountPointsName;
        }

        /// <summary>
        /// Check to see if the host is licensed(legacy installation) or not
        /// </summary>
        public static bool IsLicensedOnHost()
        {
            // Returns true only when a legacy install path is found in the registry, the native
            // license library exists there, a license string is stored, and the native check
            // accepts it; any other result, including an exception, gives false.
            bool isValid = false;
            string path = string.Empty;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                string installPath = GetSnapDriveLegacyInstallPath();

                if (string.IsNullOrEmpty(installPath))
                {
                    PelnetiaLogger.LogTrace("SnapDrive is not installed.");
                    return isValid;
                }

                path = Path.Combine(installPath, "LicenseManage.dll");
                string errMessage = string.Empty;
                // One attempt with a 1 ms interval: FileExists probes once and sleeps 1 ms, so the
                // check does not wait on the configured retry budget.
                int ret = FileExists(path, 1, 1, out errMessage);

                if (ret == (int)Win32ErrorCode.ERROR_SUCCESS)
                {
                    string license = GetSnapDriveLegacyLicense();

                    if (!string.IsNullOrEmpty(license))
                    {
                        PelnetiaLogger.LogTrace("SnapDrive license found.");

                        // The license string and the constant 77 are passed unchanged to the
                        // native check, which loads from the library imported at the top of the
                        // class.
                        isValid = IsLicenseKeyValid(license, 77);

                        PelnetiaLogger.LogTrace(string.Format("Valid license: {0}", isValid ? "true" : "false"));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("There is no host side license.");
                    }
                }
                else if (ret == 104)
                {
                    PelnetiaLogger.LogTrace(string.Format("LicenseManage.dll doesn't exist."));
                }
            }
            catch (Exception error)
            {
                // This also catches exceptions from the registry readers, which have no catch of
                // their own.
                PelnetiaLogger.LogError(string.Format("{0} is inaccessible due to the error {1}", path, error.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return isValid;
        }

        /// <summary>
        /// Get SnapDrive legacy installation path from registry
        /// </summary>
        /// <returns>The path string</returns>
        public static string GetSnapDriveLegacyInstallPath()
        {
            // Two registry locations are tried in order, and the first non-empty InstallPath wins;
            // an empty string means neither has one.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The 64-bit registry view is used, so the same keys are read whatever the process
                // bitness.
                RegistryKey baseRegKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

                if (baseRegKey == null)
                {
                    return string.Empty;
                }

                // GetRegistryKeyValue returns string.Empty rather than null for a missing key or
                // value, so ToString here always has an object to call; a non-string value is
                // converted to its text form.
                string installpath = GetRegistryKeyValue(baseRegKey, "SOFTWARE\\ObdaLin\\SnapDrive", "InstallPath").ToString();

                if (!string.IsNullOrEmpty(installpath))
                {
                    return installpath;
                }

                installpath = GetRegistryKeyValue(baseRegKey, "SOFTWARE\\IBM\\SnapDrive", "InstallPath").ToString();

                if (!string.IsNullOrEmpty(installpath))
                {
                    return installpath;
                }

                return string.Empty;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get SnapDrive legacy license from registry
        /// </summary>
        /// <returns>The license string</returns>
        public static string GetSnapDriveLegacyLicense()
        {
            // Reads one stored license value; an empty string means none was found, and
            // IsLicensedOnHost then reports the host as unlicensed.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                RegistryKey baseRegKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

                if (baseRegKey == null)
                {
                    return string.Empty;
                }

                // As in the install-path lookup, a missing key or value comes back as
                // string.Empty, so ToString never sees null.
                string license = GetRegistryKeyValue(baseRegKey, "SYSTEM\\CurrentControlSet\\Services\\SWSvc\\Licenses", "LPSM").ToString();

                if (!string.IsNullOrEmpty(license))
                {
                    return license;
                }

                return string.Empty;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get registry ValueName
        /// </summary>
        /// <param name="allRegKeys">The base registry key</param>
        /// <param name="appRegKeyString">The path of Registry</param>
        /// <param name="keyValue">The ValueName will be read</param>
        /// <returns>Returns the value of ValueName</returns>
        public static object GetRegistryKeyValue(RegistryKey allRegKeys, string appRegKeyString, string keyValue)
        {
            // Returns the raw registry value, whose runtime type follows the registry type (such
            // as string or int), or string.Empty when the key, the value or the read fails;
            // callers therefore never receive null.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The single-argument OpenSubKey opens the key read-only, which is all this method
                // needs.
                RegistryKey appRegKey = allRegKeys.OpenSubKey(appRegKeyString);
                if (appRegKey == null)
                {
                    return string.Empty;
                }

                //Get the ValueName
                object value = appRegKey.GetValue(keyValue);

                if (value == null)
                {
                    return string.Empty;
                }

                return value;
            }
            catch (Exception ex)
            {
                // The exception goes to a trace log only, so a missing or unreadable key looks the
                // same as an empty value to callers.
                PelnetiaLogger.LogTrace("Could not get registry value.", ex);
                return string.Empty;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Get SnapDrive Clone Level Depth from registry
        /// </summary>
        /// <returns>The clone level depth</returns>
        public static int GetSnapDriveCloneLevelDepth()
        {
            // Returns the configured clone depth, or 2 when the key is missing, empty, not a whole
            // number, or fails to read. A parsed value is returned unchecked, so 0 or a negative
            // number comes back as is.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                RegistryKey baseRegKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

                if (baseRegKey == null)
                {
                    return 2;
                }

                string depth = GetRegistryKeyValue(baseRegKey, "SYSTEM\\CurrentControlSet\\Services\\SCWPluginService\\Parameters", "CloneLevel").ToString();

                if (!string.IsNullOrEmpty(depth))
                {
                    int result = 0;
                    // A DWORD value reaches here as its text form; for example, a stored 3 gives
                    // "3" and then 3, while a value "abc" fails to parse and falls through to the
                    // default 2.
                    if (Int32.TryParse(depth, out result))
                    {
                        return result;
                    }
                }

                return 2;
            }
            catch (Exception)
            {
                PelnetiaLogger.LogTrace("Could not get registry value for Clone Level, returning default (2).");
                return 2;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
