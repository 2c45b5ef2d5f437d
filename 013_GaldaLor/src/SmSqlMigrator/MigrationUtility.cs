/*
 * Static helpers for the migrator. Two stack-based walks lazily yield matching files or
 * directories under a root and skip any folder that cannot be listed. One helper reads a log
 * folder path from the first SQL plugin configuration on a request. Another builds an
 * instance\database folder beneath a given root, creating whichever levels are missing.
 */
using GaldaLor.SnapManager.SmSqlMigrator;
using SMCoreContracts;
using SnapMgrContracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;

namespace SmSqlMigrator
{
	public static class  MigrationUtility
	{
		/// <summary>
		/// Walks depth-first with an explicit stack rather than recursion. Errors from listing a
		/// folder are swallowed, so an unreadable folder adds nothing and the walk goes on with the
		/// rest. Subfolders come off the stack in reverse of the order they were listed.
		/// </summary>
		public static IEnumerable<string> GetFiles(string root, string searchPattern)
		{
			var pending = new Stack<string>();
			pending.Push(root);
			while (pending.Count != 0)
			{
				var path = pending.Pop();
				string[] next = null;
				try
				{
					next = Directory.GetFiles(path, searchPattern);
				}
				catch { }
				// next is still null when GetFiles threw, so this guard also covers the failed
				// case.
				if (next != null && next.Length != 0)
					foreach (var file in next) yield return file;
				try
				{
					next = Directory.GetDirectories(path);
					foreach (var subdir in next) pending.Push(subdir);
				}
				catch { }
			}
		}


		/// <summary>
		/// The pattern filters directory names here. A folder that does not match is still
		/// descended into, but if listing a folder throws, none of its children are pushed.
		/// </summary>
		public static IEnumerable<string> GetDirectories(string root, string searchPattern)
		{
			var pending = new Stack<string>();
			pending.Push(root);
			while (pending.Count != 0)
			{
				var path = pending.Pop();
				string[] next = null;
				try
				{
					// Matches are taken from this level only; every child is pushed so deeper
					// levels are searched once each.
					next = Directory.GetDirectories(path,searchPattern, SearchOption.TopDirectoryOnly);
					foreach (var subdir in Directory.GetDirectories(path)) pending.Push(subdir);
				}
				catch { }
				if (next != null && next.Length != 0)
					foreach (var file in next) yield return file;
			}
		}

		/// <summary>
		/// Keeps only the text after the last backslash of the instance name, so "HOST\SQL01"
		/// becomes "SQL01" and a plain "HOST" stays as it is. With root "D:\Logs" and database
		/// "Sales" the result is "D:\Logs\SQL01\Sales".
		/// </summary>
		public static string CreateDestinationDirectory(string logDirectoryPath, string SqlInstanceName, string SqlDBName)
		{
			string[] names = SqlInstanceName.Split('\\');
			SqlInstanceName = names[names.Length - 1];
			string instanceDirectory = logDirectoryPath + @"\" + SqlInstanceName;
			if (!Directory.Exists(instanceDirectory))
			{
				Directory.CreateDirectory(instanceDirectory);
				LogUtility.WriteLog(eLogLevel.Verbose, "Created Directory: " + instanceDirectory);
				string DBDirectory = logDirectoryPath + @"\" + SqlInstanceName + @"\" + SqlDBName;
				Directory.CreateDirectory(DBDirectory);
				LogUtility.WriteLog(eLogLevel.Verbose, "Created Directory: " + DBDirectory);
				return DBDirectory;
			}
			else
			{
				string DBDirectory = instanceDirectory + @"\" + SqlDBName;
				if (!Directory.Exists(DBDirectory))
				{
					Directory.CreateDirectory(DBDirectory);
					LogUtility.WriteLog(eLogLevel.Verbose, "Created Directory: " + DBDirectory);
				}
				return DBDirectory;
			}
		}

		/// <summary>
		/// Returns the resource name of the first log folder from the first SQL plugin
		/// configuration that has one. Returns null when host or plugin info is absent or no
		/// configuration qualifies.
		/// </summary>
		public static string GetLogDirectoryPath(SmRequest request)
		{
			string logDirectoryPath = null;
			if (request.HostEx == null ||  request.HostEx.HostPluginInfos == null)
			{
				return logDirectoryPath;
			}

			foreach (SmPluginInfo smPluginInfo in request.HostEx.HostPluginInfos)
			{
				if (smPluginInfo.PluginConfiguration != null)
				{
					var smSqlConfiguration = smPluginInfo.PluginConfiguration as SmSqlConfiguration;
					if (smSqlConfiguration != null)
					{
						if (smSqlConfiguration.HostLogFolderCollection != null && smSqlConfiguration.HostLogFolderCollection.Count > 0 && smSqlConfiguration.HostLogFolderCollection[0].HostResource != null)
						{
							logDirectoryPath = smSqlConfiguration.HostLogFolderCollection[0].HostResource.ResourceName;
							break;
						}
					}
				}
			}

			return logDirectoryPath;
		}
	}
}
