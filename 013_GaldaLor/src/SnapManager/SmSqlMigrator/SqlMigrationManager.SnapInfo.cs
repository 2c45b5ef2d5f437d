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
        /// <summary>
        /// Returns null, never an empty list, when the key is missing, no matching values exist, or
        /// any exception occurs; callers must test for null.
        /// </summary>
        private List<string> GetSnapInfoPaths(string registryPath)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetSnapInfoPaths Started", new object[0]);
            List<string> list = null;
            try
            {
                if (registryPath != null)
                {
                    // Everything up to the first backslash is dropped (for example a hive prefix),
                    // so "HKEY_LOCAL_MACHINE\Soft\App" becomes "Soft\App"; a path with no
                    // backslash yields null.
                    int index = registryPath.IndexOf("\\");
                    if (index < 0)
                    {
                        return null;
                    }
                    registryPath = registryPath.Substring(index + 1);
                }
                string name = registryPath + @"\Server";
                // The 64-bit view is forced so the same keys are read whether this process runs as
                // 32-bit or 64-bit.
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key2 = key.OpenSubKey(name);
                if (key2 == null)
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Failed to access registry path " + name.ToString(CultureInfo.CurrentCulture), new object[0]);
                    return null;
                }
                List<string> list2 = Enumerable.ToList<string>(key2.GetSubKeyNames());
                list = new List<string>();
                foreach (string str2 in list2)
                {
                    RegistryKey key3 = key2.OpenSubKey(str2);
                    if (key3 == null)
                    {
                        continue;
                    }
                    string[] valueNames = key3.GetValueNames();
                    if (valueNames.Length <= 0)
                    {
                        continue;
                    }
                    foreach (string str3 in valueNames)
                    {
                        // Only "SnapInfoDir", names beginning "SnapInfoDir__", and "InfoLogDirSIF"
                        // count; matching is case-sensitive.
                        if (!str3.Equals("SnapInfoDir") && !str3.StartsWith("SnapInfoDir__") && !str3.Equals("InfoLogDirSIF"))
                        {
                            continue;
                        }
                        object obj2 = key3.GetValue(str3, null);
                        if (obj2 != null)
                        {
                            // A non-string value throws here, and the catch below then discards
                            // every path gathered so far.
                            string item = (string)obj2;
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
            if ((list != null) && (list.Count != 0))
            {
                // Duplicates are removed with ordinal comparison, so paths differing only in case
                // both survive.
                return list.Select<string, string>(delegate (string x) {
                    return x.ToString();
                }).Distinct<string>().ToList<string>();
            }
            return null;
        }

        /// <summary>
        /// Maps a backup set folder name to entries of the form "catalog file path|SnapInfo root".
        /// A null or empty input returns null rather than an empty map.
        /// </summary>
        public Dictionary<string, List<string>> GetBackupSMLMap(List<string> lstSnapInfoDircetoryList)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetBackupSMLMap Start", new object[0]);
            Dictionary<string, List<string>> dictionary = null;
            if ((lstSnapInfoDircetoryList != null) && (lstSnapInfoDircetoryList.Count != 0))
            {
                dictionary = new Dictionary<string, List<string>>();
                foreach (string str in lstSnapInfoDircetoryList)
                {
                    List<string> list = MigrationUtility.GetDirectories(str, "FG__").ToList<string>();
                    if (list.Count == 0)
                    {
                        continue;
                    }
                    foreach (string str2 in list)
                    {
                        // Every subfolder of each "FG__" folder is treated as one backup set,
                        // keyed by its last path segment.
                        List<string> directories = MigrationUtility.GetDirectories(str2, "*.*").ToList<string>();
                        foreach (string str3 in directories)
                        {
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Getting files from Directory: " + str3, new object[0]);
                            List<string> list3 = Directory.GetFiles(str3, "SnapInfo*.sml").ToList<string>();
                            // Derived before the empty check, but only used once files are found;
                            // "C:\SI\FG__x\Set1" gives "Set1".
                            string item = str3.Substring(str3.LastIndexOf("\\") + 1);
                            if (list3.Count <= 0)
                            {
                                continue;
                            }
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Files Found: " + list3.ToArray().AsDelimitedString<string>("|"), new object[0]);
                            List<string> list4 = new List<string>();
                            foreach (string str5 in list3)
                            {
                                SnapMgrHelper.LogManager.Log(eLogLevel.Info, str5 + "|" + str, new object[0]);
                                // The root directory is appended after a "|" so consumers can tell
                                // which SnapInfo root held the file; the same set name under
                                // several roots merges into one entry.
                                list4.Add(str5 + "|" + str);
                            }
                            list3 = list4;
                            if (dictionary.ContainsKey(item))
                            {
                                List<string> collection = dictionary[item];
                                // The stored list is extended in place, so the reassignment below
                                // does not change the map.
                                collection.AddRange(list3);
                                dictionary[item] = collection;
                            }
                            else
                            {
                                dictionary.Add(item, list3);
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
