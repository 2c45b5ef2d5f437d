/*
 * Holds text labels for snapshot metadata fields, plus numeric codes for copying backups to a
 * share, remote retention levels and DBCC options.
 */
namespace GaldaLor.SnapManager.SmSqlMigrator
{
	public static class SMSQLConstants
	{
		public const string Totaldb = "Total database";
		public const string Dbname = "Database";
		public const string Instance = "Instance Name";
		public const string DbInstance = "Database Instance";
		public const string Dbsqlversion = "Database SQL Version";
		public const string Dbrecoverymode = "Recovery Mode";
		public const string Hostname = "Host Name";
		public const string Totalfg = "Total FileGroup";
		public const string Fgname = "FileGroup Name";
		public const string Totalfile = "Total Files";
		public const string Filename = "File Name";
		public const string Filepath = "File Path";
		public const string Totallog = "Total Logs";
		public const string Logname = "Log Name";
		public const string Logpath = "Log Path";
		/// <summary>
		/// Snapname and SnapName both hold "SnapShot Name", so either constant yields the same
		/// label.
		/// </summary>
		public const string Snapname = "SnapShot Name";
		public const string Metafile = "Metadata Name";
		public const string Devicename = "Device Name";
		public const string Totaldisk = "Total Disks";
		public const string VldDrive = "VLD Drive";
		public const string Totalvol = "Total Volumes";
		public const string Voldisk = "Volume Disk";
		public const string Volfiler = "Volume Filer";
		public const string Volname = "Volume Name";
		public const string RetentLevel = "Retention Level";
		public const string SnapName = "SnapShot Name";
		public const string migrated = "MIGRATED";
		public const string DBCCCheck = "DBCC PHYONLY";
		public const string DBCCCheckRemote = "Remote_DBCC_PHYONLY";
		public const string DBCCCheckBV = "DBCC_BV_PHYONLY";
		public const string DBClone = "DbClone Level";
		public const string Snapshot_Uuid = "Snapshot_Uuid";
		public const string TotalSnapVaultVolumes = "Total Snapvault Volumes";
		public const string SnapvaultEnableVolumeName = "SnapvaultEnable Volume Name";

	}

	/// <summary>
	/// Sequential codes 0 to 3 naming where logs or backups are copied.
	/// </summary>
	public enum EnumBackupToShareType
	{
		NOTHING_TOSHARE = 0x00,
		COPYLOG_TOSHARE = 0x01,
		COPYLOG_TOSHARE_AGONLY = 0x02,
		LOG_TOSHARE_ONLY = 0x03,
	};

	/// <summary>
	/// Codes 0 to 9. The SMSQL_ members at 6 to 9 repeat the hourly, daily, weekly and monthly
	/// levels of codes 0 to 3.
	/// </summary>
	public enum EnumRemoteRetentionType
	{
		HOURLY_RETENT_REMOTE = 0x00,
		DAILY_RETENT_REMOTE = 0x01,
		WEEKLY_RETENT_REMOTE = 0x02,
		MONTHLY_RETENT_REMOTE = 0x03,
		UNLIMITED_RETENT_REMOTE = 0x04,
		ALL_RETENT_REMOTE = 0x05,
		SMSQL_HOURLY_RETENT_REMOTE = 0x06,
		SMSQL_DAILY_RETENT_REMOTE = 0x07,
		SMSQL_WEEKLY_RETENT_REMOTE = 0x08,
		SMSQL_MONTHLY_RETENT_REMOTE = 0x09,
	};

	/// <summary>
	/// INVALID is int.MaxValue, far outside the other codes, which run from 0 to 0x14.
	/// </summary>
	public enum EnumDbccOption
	{
		INVALID = 0x7fffffff,
		NOOPTION = 0x00,
		NOINDEX = 0x01,
		ALL_ERRORMSGS = 0x02,
		NO_INFOMSGS = 0x04,
		TABLOCK = 0x08,
		PHYSICAL_ONLY = 0x0A,
		LEAVE_DB_ATTACHED = 0x14,
	};
}
