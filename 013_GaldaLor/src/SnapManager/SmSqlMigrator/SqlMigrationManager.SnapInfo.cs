/*
 * Collects SnapInfo directory paths from the registry and maps the SnapInfo*.sml files found
 * beneath them to backup-set names. GetSnapInfoPaths reads named values under each subkey of
 * "<path>\Server" in the 64-bit HKLM view and returns a distinct path list. That list can be
 * passed to GetBackupSMLMap, which walks FG__ folders and their backup-set subfolders to group the
 * files. Both methods log their start and end through LogManager.
 */
namespace GaldaLor.SnapManager.SmSqlMigrator
{
    using Microsoft.Win32;
    using global::SmSqlMigrator;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;

    public partial class SqlMigrationManager
    {
        private List<string> GetSnapInfoPaths(string registryPath)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetSnapInfoPaths Started", new object[0]);
            List<string> list = null;
            try
            {
                if (registryPath != null)
                {
                    // The hive prefix is dropped because the base key is opened separately, so
                    // "HKEY_LOCAL_MACHINE\SOFTWARE\X" becomes "SOFTWARE\X". A path with no
                    // backslash returns null at once.
                    int index = registryPath.IndexOf("\\");
                    if (index < 0)
                    {
                        return null;
                    }
                    registryPath = registryPath.Substring(index + 1);
                }
                string name = registryPath + @"\Server";
                // The 64-bit registry view is requested explicitly, so 64-bit keys are read even
                // when the process runs as 32-bit.
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey serverKey = key.OpenSubKey(name);
                if (serverKey == null)
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Failed to access registry path " + name.ToString(CultureInfo.CurrentCulture), new object[0]);
                    return null;
                }
                // Subkeys that cannot be opened, or that have no values, are skipped without
                // logging.
                List<string> subKeyNames = Enumerable.ToList<string>(serverKey.GetSubKeyNames());
                list = new List<string>();
                foreach (string subKeyName in subKeyNames)
                {
                    RegistryKey subKey = serverKey.OpenSubKey(subKeyName);
                    if (subKey == null)
                    {
                        continue;
                    }
                    string[] valueNames = subKey.GetValueNames();
                    if (valueNames.Length <= 0)
                    {
                        continue;
                    }
                    foreach (string valueName in valueNames)
                    {
                        // Only three kinds of value are kept: exactly "SnapInfoDir", any name that
                        // starts with "SnapInfoDir__", and exactly "InfoLogDirSIF". Name matching
                        // is case-sensitive.
                        if (!valueName.Equals("SnapInfoDir") && !valueName.StartsWith("SnapInfoDir__") && !valueName.Equals("InfoLogDirSIF"))
                        {
                            continue;
                        }
                        object value = subKey.GetValue(valueName, null);
                        if (value != null)
                        {
                            // A value that is not a string makes this cast throw. The empty catch
                            // below stops the scan there, and paths already added are still
                            // returned.
                            string item = (string)value;
                            list.Add(item);
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, item, new object[0]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetSnapInfoPaths End", new object[0]);
            // The method returns null rather than an empty list. Distinct uses case-sensitive
            // comparison, so paths that differ only in case are both kept.
            if ((list != null) && (list.Count != 0))
            {
                return list.Select<string, string>(delegate (string x) {
                    return x.ToString();
                }).Distinct<string>().ToList<string>();
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null or empty input list, and an empty dictionary if no .sml files
        /// are found. Exceptions from the directory and file queries are not caught here and reach
        /// the caller.
        /// </summary>
        public Dictionary<string, List<string>> GetBackupSMLMap(List<string> lstSnapInfoDircetoryList)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetBackupSMLMap Start", new object[0]);
            Dictionary<string, List<string>> dictionary = null;
            if ((lstSnapInfoDircetoryList != null) && (lstSnapInfoDircetoryList.Count != 0))
            {
                dictionary = new Dictionary<string, List<string>>();
                foreach (string snapInfoDirectory in lstSnapInfoDircetoryList)
                {
                    List<string> fgDirectories = MigrationUtility.GetDirectories(snapInfoDirectory, "FG__").ToList<string>();
                    if (fgDirectories.Count == 0)
                    {
                        continue;
                    }
                    foreach (string fgDirectory in fgDirectories)
                    {
                        // Each subdirectory of an FG__ folder is treated as one backup set.
                        List<string> directories = MigrationUtility.GetDirectories(fgDirectory, "*.*").ToList<string>();
                        foreach (string backupSetDirectory in directories)
                        {
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Getting files from Directory: " + backupSetDirectory, new object[0]);
                            List<string> smlFiles = Directory.GetFiles(backupSetDirectory, "SnapInfo*.sml").ToList<string>();
                            // The key is the text after the last backslash, so "D:\SI\FG__A\Set1"
                            // gives "Set1".
                            string backupSetName = backupSetDirectory.Substring(backupSetDirectory.LastIndexOf("\\") + 1);
                            if (smlFiles.Count <= 0)
                            {
                                continue;
                            }
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Files Found: " + smlFiles.ToArray().AsDelimitedString<string>("|"), new object[0]);
                            List<string> smlEntries = new List<string>();
                            foreach (string smlFile in smlFiles)
                            {
                                SnapMgrHelper.LogManager.Log(eLogLevel.Info, smlFile + "|" + snapInfoDirectory, new object[0]);
                                // Each entry records the source SnapInfo directory, for example
                                // "D:\SI\FG__A\Set1\SnapInfo1.sml|D:\SI". A caller can split on
                                // "|" to recover it.
                                smlEntries.Add(smlFile + "|" + snapInfoDirectory);
                            }
                            smlFiles = smlEntries;
                            // Backup sets with the same name under different FG__ folders or
                            // SnapInfo directories are merged into one list, in the order they
                            // were found.
                            if (dictionary.ContainsKey(backupSetName))
                            {
                                List<string> collection = dictionary[backupSetName];
                                collection.AddRange(smlFiles);
                                dictionary[backupSetName] = collection;
                            }
                            else
                            {
                                dictionary.Add(backupSetName, smlFiles);
                            }
                        }
                    }
                }
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetBackupSMLMap End", new object[0]);
                return dictionary;
            }
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "SnapInfo Directory List is empty", new object[0]);
            return dictionary;
        }
    }
}
