/*
 * Extension methods that turn parsed snapshot metadata into SMCoreContracts entities and copy
 * protection groups. The backup-metadata Transform builds a SQL database entity from the first
 * database record. It calls the file-group, file and log overloads to convert the nested lists.
 */
using GaldaLor.SnapManager.SmSqlMigrator;
using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
	public static class EntityExtensions
	{
		/// <summary>
		/// Configuration is shared by reference. The mapping list is new but holds the same mapping
		/// elements. Policies start empty and are not copied from the source.
		/// </summary>
		public static SmProtectionGroup Copy(this SmProtectionGroup inSmProtectionGroup)
		{
			SmProtectionGroup smProtectionGroup = new SmProtectionGroup()
			{
				Configuration = inSmProtectionGroup.Configuration,
				Name = inSmProtectionGroup.Name,
				Description = inSmProtectionGroup.Description,
				HostResourceMaping = new List<SmHostResourceMapping>(),
				Policies = new List<SmPolicy>(),
				ProtectionGroupType = inSmProtectionGroup.ProtectionGroupType
			};
			smProtectionGroup.HostResourceMaping.AddRange(inSmProtectionGroup.HostResourceMaping);
			return smProtectionGroup;
		}

		/// <summary>
		/// Only the first entry of DbMetadatalList is read, and First throws if that list is empty.
		/// Id joins instance and database name, for example "SQL01" and "Sales" give "SQL01\Sales".
		/// </summary>
		public static SmObject Transform(this SMSQLBackupMetadata dbMetadata)
		{
			SmSqlDb db = new SmSqlDb();
			db.Name = dbMetadata.DbMetadatalList.First().DatabaseName;
			db.Id = dbMetadata.DbMetadatalList.First().InstanceName + "\\" + dbMetadata.DbMetadatalList.First().DatabaseName;
			db.SqlDbFileGroups = dbMetadata.DbMetadatalList.First().FileGroups.Select(dbFile =>
			 Transform(dbFile)).ToList();
			db.SqlDbLogFiles = dbMetadata.DbMetadatalList.First().Logs.Select(metadataLogfile =>
			Transform(metadataLogfile)).ToList();
			// Status and the system-database flag are fixed values, not read from the metadata.
			db.DbStatus = SmEnumDbStatus.Normal;
			db.IsSystemDb = false;
			db.Version = dbMetadata.DbMetadatalList.First().DbSqlVersion;
			db.SQLInstance = dbMetadata.DbMetadatalList.First().InstanceName;
			return db; 
		}

		public static SmAppFile Transform(this DBLog logFile)
		{
			return new SmAppFile() { Name = logFile.LogName, Path = logFile.LogPath };
		}

		public static SmSqlFileGroup Transform(this FileGroup fileGroup)
		{

			return new SmSqlFileGroup() { Name = fileGroup.FilegroupName, AppFiles = fileGroup.Files.Select(dbFile =>
				Transform(dbFile)).ToList() };
		}

		public static SmAppFile Transform(this DBFile dbFile)
		{
			return new SmAppFile() { Path = dbFile.FilePath, Name = dbFile.FileName };
		}		
	}
}
