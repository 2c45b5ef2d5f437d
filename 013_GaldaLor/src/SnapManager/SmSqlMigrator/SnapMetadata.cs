/*
 * Plain data classes holding parsed snapshot backup metadata, with no logic of their own. A backup
 * record holds lists of database records, VLD drives and volumes, along with policy flags, host
 * and snapshot names and the backup time. Each database record carries its file groups, files,
 * logs and backup info, which the extension methods convert into core entities.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
	/// <summary>
	/// Ties a snapshot name to a version UUID and the volume it was vaulted to.
	/// </summary>
	public class SMSQLSnapshotLocator
	{
		public string SnapshotName { get; set; }
		public string VersionUuid { get; set; }
		public Volume SnapVaultedVolume { get; set; }
	}

	public class  SMSQLBackupMetadata
	{
		/// <summary>
		/// Transform reads only the first entry of this list.
		/// </summary>
		public List<SMSQLDatabaseMetadata> DbMetadatalList;
		public List<VldDrive> VldDrivesList;
		public List<Volume> VolumeList;		
		public string RetentionLevel;
		public MetadataPolicy pluginPolicy;
		public bool isArchieved;
		public string Volume_UUID_Mapping;
		public string HostName;
		public string SnapShotName;
		public DateTime backupTime;
	}

	public class MetadataPolicy
	{
		/// <summary>
		/// Three independent booleans; nothing here forces exactly one of them to be set.
		/// </summary>
		public bool IsLogBackupOnly;
		public bool IsFullBackupOnly;
		public bool IsFullWithLogBackup;
	}
	public class VldDrive
	{
		public string VldDrivePath;		
	}

	public class FileGroup
	{
		public string FilegroupName;
		public List<DBFile> Files;
	}
	public class DBFile
	{
		public string FileName;
		public string FilePath;
	}

	public class DBLog
	{
		public string LogName;
		public string LogPath;
	}

	public class SMSQLDatabaseMetadata
	{
		/// <summary>
		/// Transform joins InstanceName and DatabaseName with a backslash to form the database Id.
		/// </summary>
		public string InstanceName;
		public string DbSqlVersion;
		public string RecoveryMode;
		public string DatabaseName;
		public string MetafileName;
		public string Devicename;
		public List<FileGroup> FileGroups;
		public List<DBLog> Logs;
		public string DmpFilePath;
		public string TrbDirectoryPath;
		public string TrbFilePath;
		public string SnapDirectoryPathfromRegistory;
		public string smlFilePath;
		public string snapshotName;
		public string DbCloneLevel;
		public SmSqlBackupInfo FullBackupInfo;
		public SmSqlBackupInfo LogBackupInfo;
		public bool Migrated;
		public bool IsVerified;
    }

	public class Volume
	{
		public string Voldisk;
		public string Volfiler;
		public string Volname;
	}	
}
