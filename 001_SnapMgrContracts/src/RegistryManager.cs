/*
 * Reads and writes values under HKEY_LOCAL_MACHINE and builds the server, Cluster-prefixed and
 * console key paths by checking which of two vendor server keys exists. RegistryConstants supplies
 * the key paths and value names, and some paths have a {0} slot for the vendor folder. The static
 * constructor of RegistryManager formats those paths once into static fields and takes the install
 * folder from the service's ImagePath. Every helper logs and swallows registry exceptions, so
 * callers get false, null or empty results instead of exceptions.
 */
using System;
using Microsoft.Win32;

namespace SnapMgrContracts
{
    /// <summary>
    /// Key paths and value names are public static strings, not constants, so any code can reassign
    /// them. The paths are relative to HKEY_LOCAL_MACHINE, the only hive the helpers below open.
    /// </summary>
    public class RegistryConstants
    {
        public RegistryConstants()
        {
        }
     
        /// <summary>
        /// These three templates are filled by GetSMServerRegistryPath. It puts the vendor folder
        /// name into {0} and keeps the rest of the path as written.
        /// </summary>
        public static string REG_KEY_SNAPMANAGER_HYPER_V_CONSOLE = @"SOFTWARE\{0}\SnapManager for Hyper-V\Console";
        public static string REG_KEY_SNAPMANAGER_HYPER_V = @"SOFTWARE\{0}\SnapManager for Hyper-V\Server";
        public static string REG_KEY_SNAPMANAGER_HYPER_V_EX = @"Cluster\SOFTWARE\{0}\SnapManager for Hyper-V\Server";
        public static string REG_KEY_SWSVC_SERVICE = @"System\CurrentControlSet\Services\SWSvc";
        public static string REG_KEY_LICENSES = @"System\CurrentControlSet\Services\SnapMgrServiceHost\License";
        public static string REG_KEY_PARAMETERS = @"System\CurrentControlSet\Services\SnapMgrServiceHost\Parameters";
        /// <summary>
        /// These are names of values stored inside a key, not key paths.
        /// </summary>
        public static string REG_VALUE_SMHV_LICENSE = "SMHV";   
        public static string REG_VALUE_RESTORE_FROM_EXISTING_DATA = "RestoreVMFromExistingData";
        public static string REG_VALUE_WEBSERVICE_PORT = "Port";

        /// <summary>
        /// Fully spelled-out console and server keys for the two vendor folders. Only the two
        /// server keys decide which folder name goes into the templates.
        /// </summary>
        public static string REG_KEY_SNAPMANAGER_HYPER_V_GALDALOR = @"SOFTWARE\GaldaLor\SnapManager for Hyper-V\Console";
        public static string REG_KEY_SNAPMANAGER_HYPER_V_IBM = @"SOFTWARE\IBM\SnapManager for Hyper-V\Console";
        public static string REG_KEY_SNAPMANAGER_HYPER_V_GALDALOR_SVR = @"SOFTWARE\GaldaLor\SnapManager for Hyper-V\Server";
        public static string REG_KEY_SNAPMANAGER_HYPER_V_IBM_SVR = @"SOFTWARE\IBM\SnapManager for Hyper-V\Server";

        /// <summary>
        /// GetSMHVInstalledPath reads the ImagePath value under this service key.
        /// </summary>
        public static string REG_KEY_SMHV_SERVICE = @"System\CurrentControlSet\Services\SnapMgrServiceHost";
    }

    public class RegistryManager
    {

        /// <summary>
        /// The static constructor fills these fields. The three key paths stay empty when neither
        /// vendor server key exists, and SMHVInstalledPath stays empty when ImagePath cannot be
        /// read.
        /// </summary>
        public static string SMRegistryPath = String.Empty;

        public static string SMSharedRegistryPath = String.Empty;
        public static string SMConsoleRegistryPath = String.Empty;
        public static string SMHVInstalledPath = String.Empty;
        public RegistryManager()
        {
        }

        /// <summary>
        /// Runs once, before RegistryManager is first used, so the registry is probed and logged at
        /// that moment. Each of the three paths repeats the two-key vendor check, because
        /// GetSMServerRegistryPath does not cache its answer.
        /// </summary>
        static RegistryManager()
        {
            SMRegistryPath = GetSMServerRegistryPath(RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V);
            SMSharedRegistryPath = GetSMServerRegistryPath(RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V_EX);
            SMConsoleRegistryPath = GetSMServerRegistryPath(RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V_CONSOLE);
            SMHVInstalledPath = GetSMHVInstalledPath();
        }


        

        /// <summary>
        /// Writes paramName under HKLM\key and creates the key first if it cannot be opened for
        /// writing. Errors are logged and swallowed. The returned object is null on every path, so
        /// it does not tell the caller whether the write happened.
        /// </summary>
        public static object SetParametersValue(string key, string paramName, object Value)
        {
            LogUtility.WriteLog("SetParametersValue called with paramName =" + paramName);
            object objReadParametersValue = null;
            try
            {
                RegistryKey rk =
                                    Registry.LocalMachine;

                // Opening for writing returns null when the key is missing. CreateSubKey then
                // makes the key and any missing parent keys, and the key is opened again for
                // writing.
                if (rk.OpenSubKey(key, true) == null)
                {
                    rk.CreateSubKey(key);
                    LogUtility.WriteLog("New key created " + key);
                }
                rk = rk.OpenSubKey(key, true);
                if (rk == null)
                {
                    throw new Exception("Could not open the registry key " +
                    RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V);
                }
                // SetValue picks the registry value kind from the runtime type of Value: an int
                // becomes a DWORD and a string becomes a string value.
                rk.SetValue(paramName, Value);
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("SetParametersValue failed reason = " + e.Message);
            }
            finally
            {
                LogUtility.WriteLog("SetParametersValue finished");
            }
            return objReadParametersValue;
        }

        /// <summary>
        /// Opens the key read-only and reports whether it opened. A missing key raises an exception
        /// that is caught here, so false also covers access errors and a null key.
        /// </summary>
        public static bool KeyExists(string key)
        {
            LogUtility.WriteLog(string.Format("KeyExists called with key ={0}", key));
            try
            {
                RegistryKey rk = Registry.LocalMachine;
                rk = rk.OpenSubKey(key);
                if (rk == null)
                {
                    throw new Exception(string.Format("Could not open the registry key {0}",key));
                }
                return true;

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("KeyExists failed reason = " + ex.Message);
                return false;
            }
            finally
            {
                LogUtility.WriteLog("KeyExists finished");
            }
        }

        /// <summary>
        /// Returns the stored value, or the default when the key exists but the value is absent.
        /// Returns null when the key cannot be opened or the read fails, so the default is not used
        /// for a missing key.
        /// </summary>
        public static object ReadParametersValue(string key, string paramName, object defaultValue)
        {
            LogUtility.WriteLog(string.Format("ReadParametersValue called with paramName ={0}", paramName));
            object objReadParametersValue = null;
            try
            {
                RegistryKey rk =
                                    Registry.LocalMachine;
               
                rk = rk.OpenSubKey(key);
                if (rk == null)
                {
                    throw new Exception(string.Format("Could not open the registry key {0}",key));
                }

                // A null defaultValue selects the GetValue overload without a default, which
                // yields null for an absent value.
                if (defaultValue != null)
                {
                    objReadParametersValue = rk.GetValue(paramName, defaultValue);
                }
                else
                {
                    objReadParametersValue = rk.GetValue(paramName);
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "objReadParametersValue failed reason = " + e.Message);
            }
            finally
            {
                LogUtility.WriteLog("objReadParametersValue finished");
            }
            return objReadParametersValue;
        }

        /// <summary>
        /// Reads paramName from the server key and returns its text form; a DWORD of 8080 becomes
        /// "8080". An absent value or any failure gives an empty string.
        /// </summary>
        public static string ReadParametersValue(string paramName)
        {
            LogUtility.WriteLog("ReadParametersValue called with paramName =" + paramName);           
            string res = "";
            try
            {
                
                // The server path is worked out again on every call instead of being taken from
                // SMRegistryPath, so each read repeats the KeyExists probes.
                object objReadParametersValue =
                ReadParametersValue(GetSMServerRegistryPath(RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V), paramName, null);
                if (objReadParametersValue == null)
                {
                    res = "";
                }
                else
                {
                    res = objReadParametersValue.ToString();
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "ReadParametersValue failed reason = " + e.Message);
            }
            finally
            {
                LogUtility.WriteLog("ReadParametersValue finished");
            }
            return res;
        }

        /// <summary>
        /// Tries the GaldaLor server key first, then the IBM one. If both exist, GaldaLor wins. If
        /// neither exists, the result is empty, not a formatted path.
        /// </summary>
        public static string GetSMServerRegistryPath(string basePath)
        {
            // Once a vendor key is found, a basePath without {0} comes back unchanged. A stray
            // brace in basePath makes string.Format throw, and this method does not catch that
            // exception.
            string registryPath = "";
            string strOEM = string.Empty;
            if (KeyExists(RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V_GALDALOR_SVR))
            {
                strOEM = SnapManagerServer.GALDALOR_STR;
                registryPath = string.Format(basePath, strOEM);
                LogUtility.WriteLog(string.Format("SMHV client registry path is identified as {0}", registryPath));
                return registryPath;
            }
            else if (KeyExists(RegistryConstants.REG_KEY_SNAPMANAGER_HYPER_V_IBM_SVR))
            {
                strOEM = SnapManagerServer.IBM_STR;
                registryPath = string.Format(basePath, strOEM);
                LogUtility.WriteLog(string.Format("SMHV client registry path is identified as {0}", registryPath));
                return registryPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates key under parentKey if it does not exist yet. A null parent or an empty key is
        /// logged and ignored. Any exception is swallowed, so the caller cannot tell whether the
        /// key now exists.
        /// </summary>
        public static void CreateRegistryKey(RegistryKey parentKey, string key)
        {
            try
            {
                LogUtility.WriteLog("RegistryManager::CreateRegistryKey-Enter");
                if (parentKey == null || string.IsNullOrEmpty(key))
                {
                    LogUtility.WriteLog("Error: Invalid Input. The parent key is null or the key specified is null/empty.");
                    return;
                }
                LogUtility.WriteLog(string.Format("Parent Key : {0},Child Key: {1}", parentKey.ToString(), key));
                //try opening the key
                RegistryKey subKey = parentKey.OpenSubKey(key);
                if (subKey == null)
                {
                    LogUtility.WriteLog("The specified key does not exist. It will be created.");                   
                    parentKey.CreateSubKey(key);
                }

            }
            catch (Exception)
            {
               // Ignore the exception as we are only trying to create a key

            }
            finally { LogUtility.WriteLog("RegistryManager::CreateRegistryKey-Exit"); }

        }

        /// <summary>
        /// Gets the install folder from the service's ImagePath, always ending in a backslash. For
        /// example, a quoted "C:\Program Files\App\svc.exe" gives C:\Program Files\App\. A missing
        /// or non-string value, or any failure, gives an empty string.
        /// </summary>
        public static string GetSMHVInstalledPath()
        {
            string strRes = string.Empty;
            try
            {
                LogUtility.WriteLog("GetSMHVInstalledPath called");
                // By default, GetValue expands environment variables in an expandable-string
                // value, so an ImagePath written with %SystemRoot% arrives as a full path.
                object objInstallPath = ReadParametersValue(RegistryConstants.REG_KEY_SMHV_SERVICE, "ImagePath", null);
                string strImagePath = string.Empty;
                if (objInstallPath != null)
                {
                    // The as cast turns a non-string value into null, which the empty check then
                    // skips.
                    strImagePath = objInstallPath as string;
                    if (!string.IsNullOrEmpty(strImagePath))
                    {
                        // A quoted ImagePath would otherwise leave quote characters in the
                        // directory that GetDirectoryName returns.
                        strImagePath = strImagePath.Replace("\"", "");
                        strImagePath = strImagePath.Replace("\"", "");
                        strRes = System.IO.Path.GetDirectoryName(strImagePath);
                        // The trailing backslash lets callers append a file name directly.
                        if (!strRes.EndsWith("\\"))
                        {
                            strRes = strRes + "\\";
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error,"GetSMHVInstalledPath thrown an exception reason = " + ex.Message);
            }
            LogUtility.WriteLog("GetSMHVInstalledPath returned " + strRes);
            return strRes;
        }
    }
}
