/*
 * Collects enums for authentication and login results, role-based operation rights, object kinds,
 * policies, protection groups and Oracle database details. Of the Oracle enums, only
 * SmOracleDbType marks its members with EnumMember. Outside the Oracle enums every member is
 * marked, and those member names become the wire strings. All of them are data contracts in the
 * empty namespace, numbered from 0 in declaration order, except SmObjectType, which sets each
 * value from 1 to 11.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmAuthMode : int
    {
        /// <summary>
        /// None is 0, so an unset mode reads as None; SQL is 2.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Windows,
        [EnumMemberAttribute()]
        SQL,
        [EnumMemberAttribute()]
        Server
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmDomainComputerObjectType : int
    {
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Domain,
        [EnumMemberAttribute()]
        Computer
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmLoginCode : int
    {
        /// <summary>
        /// Success is 0, so default(SmLoginCode) reads as Success until a result is assigned.
        /// </summary>
        [EnumMemberAttribute()]
        Success,
        [EnumMemberAttribute()]
        Credentails_Invalid,
        [EnumMemberAttribute()]
        LogonUser_Failed,
        [EnumMemberAttribute()]
        Unknown
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmLoginStatus : int
    {
        /// <summary>
        /// None is 0 and Unknown is 3, kept apart so an unset status differs from an unknown one.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        LoggedIn,
        [EnumMemberAttribute()]
        LoggedOut,
        [EnumMemberAttribute()]
        Unknown
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOperationMode : int
    {
        /// <summary>
        /// None is 0; the last member, force, is lowercase and serializes that way, as value 4.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        New,
        [EnumMemberAttribute()]
        Edit,
        [EnumMemberAttribute()]
        Sync,
        [EnumMemberAttribute()]
        force
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOperationObjectType : int
    {
        /// <summary>
        /// Numbered 0 to 15 in declaration order, with Host as 1 and Migration as 15.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Host,
        [EnumMemberAttribute()]
        HostGroup,
        [EnumMemberAttribute()]
        DataSet,
        [EnumMemberAttribute()]
        Policy,
        [EnumMemberAttribute()]
        StorageConnection,
        [EnumMemberAttribute()]
        Backup,
        [EnumMemberAttribute()]
        Restore,
        [EnumMemberAttribute()]
        Discovery,
        [EnumMemberAttribute()]
        Plugin_Installation,
        [EnumMemberAttribute()]
        RemoteUnInstall,
        [EnumMemberAttribute()]
        Clone,
        [EnumMemberAttribute()]
        Provision,
        [EnumMemberAttribute()]
        DashBoard,
        [EnumMemberAttribute()]
        Reports,
        [EnumMemberAttribute()]
        Migration
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmObjectType
    {
        /// <summary>
        /// Values are set explicitly, so members can be reordered without renumbering; there is no
        /// 0 member, so default(SmObjectType) names no kind.
        /// </summary>
        [EnumMemberAttribute()]
        Virtual_Machine = 1,
        [EnumMemberAttribute()]
        SQL_Database = 2,
        [EnumMemberAttribute()]
        Exchange_Database = 3,
        [EnumMemberAttribute()]
        DataStore = 4,
        /// <summary>
        /// VM is 5, a separate value from Virtual_Machine at 1.
        /// </summary>
        [EnumMemberAttribute()]
        VM = 5,
        [EnumMemberAttribute()]
        SQL_Instance = 6,
        [EnumMemberAttribute()]
        SQL_Availability_Group_Replica = 7,
        [EnumMemberAttribute()]
        SQL_Availability_Group = 8,
        [EnumMemberAttribute()]
        Oracle_Database = 9,
        [EnumMemberAttribute()]
        Unix_NFS_File_System = 10,
        [EnumMemberAttribute()]
        SnapCenter_Database = 11
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOperationAssignmentType : int
    {
        /// <summary>
        /// Runs from None (0) to Plugin (5). The names overlap SmOperationObjectType but the
        /// numbers differ, with DataSet as 2 here and 3 there.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Host,
        [EnumMemberAttribute()]
        DataSet,
        [EnumMemberAttribute()]
        Policy,
        [EnumMemberAttribute()]
        StorageConnection,
        [EnumMemberAttribute()]
        Plugin
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOperationObjectPermission : int
    {
        /// <summary>
        /// Lowercase member names serialize as written. With no Flags attribute, each value from
        /// create (1) through stop (11) is a single permission, not a bit to combine.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        create,
        [EnumMemberAttribute()]
        read,
        [EnumMemberAttribute()]
        update,
        [EnumMemberAttribute()]
        delete,
        [EnumMemberAttribute()]
        allow,
        [EnumMemberAttribute()]
        install,
        [EnumMemberAttribute()]
        uninstall,
        [EnumMemberAttribute()]
        connect,
        [EnumMemberAttribute()]
        disconnect,
        [EnumMemberAttribute()]
        start,
        [EnumMemberAttribute()]
        stop
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOperationType : int
    {
        /// <summary>
        /// Backup is 0, so an unset operation reads as Backup.
        /// </summary>
        [EnumMemberAttribute()]
        Backup,
        [EnumMemberAttribute()]
        Restore,
        [EnumMemberAttribute()]
        Verification,
        [EnumMemberAttribute()]
        Clone
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleBackupScope
    {
        /// <summary>
        /// FULL is 0, DATA is 1 and LOG is 2 by declaration order.
        /// </summary>
        FULL,
        DATA,
        LOG
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleBackupType
    {
        /// <summary>
        /// OFFLINEMOUNT is 0, OFFLINESHUTDOWN 1 and ONLINE 2.
        /// </summary>
        OFFLINEMOUNT,
        OFFLINESHUTDOWN,
        ONLINE,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleDataBaseRole
    {
        /// <summary>
        /// PRIMARY is 0 and so the default role.
        /// </summary>
        PRIMARY,
        SNAPSHOT_STANDBY,
        PHYSICAL_STANDBY,
        LOGICAL_STANDBY,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleDatabaseType
    {
        /// <summary>
        /// LEGACY is 0, PDB 1 and CDB 2 here, while SmOracleDbType gives the same names 3, 4 and 5,
        /// so convert between the two by name, not by casting the number.
        /// </summary>
        LEGACY,
        PDB,
        CDB
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleDatafileEnabled
    {
        /// <summary>
        /// UNKNOWN is 0, so an unset value reads as unknown rather than disabled.
        /// </summary>
        UNKNOWN,
        DISABLED,
        READ_ONLY,
        READ_WRITE,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleDatafileStatus
    {
        /// <summary>
        /// ONLINE is 0 and SYSTEM is 4.
        /// </summary>
        ONLINE,
        OFFLINE,
        SYSOFF,
        RECOVER,
        SYSTEM,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleDbType
    {
        [EnumMemberAttribute()]
        STANDALONE,
        [EnumMemberAttribute()]
        RAC,
        [EnumMemberAttribute()]
        DATAGUARD,
        [EnumMemberAttribute()]
        LEGACY,
        [EnumMemberAttribute()]
        PDB,
        [EnumMemberAttribute()]
        CDB
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleTableSpaceContentType
    {
        /// <summary>
        /// UNKNOWN comes last at 3, so the default value is PERMANENT.
        /// </summary>
        PERMANENT,
        TEMPORARY,
        UNDO,
        UNKNOWN
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOracleTableSpaceStatus
    {
        /// <summary>
        /// UNKNOWN is 0 here, unlike SmOracleTableSpaceContentType, where it is 3.
        /// </summary>
        UNKNOWN,
        OFFLINE,
        ONLINE,
        READ_ONLY
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmOraclePdbType
    {
        /// <summary>
        /// NEW is 0 and UNUSABLE is 5.
        /// </summary>
        NEW,
        NORMAL,
        UNPLUGGED,
        NEEDS_UPGRADE,
        CONVERTING,
        UNUSABLE,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmPluginServiceAction
    {
        /// <summary>
        /// None is 0, so no action is the default; Pause is 3.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Start,
        [EnumMemberAttribute()]
        Stop,
        [EnumMemberAttribute()]
        Pause
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmPolicyType
    {
        /// <summary>
        /// Backup is 1 here but 0 in SmOperationType, because None takes 0, so map between the two
        /// by name.
        /// </summary>
        [EnumMemberAttribute()]
        None,
        [EnumMemberAttribute()]
        Backup,
        [EnumMemberAttribute()]
        Restore,
        [EnumMemberAttribute()]
        Clone,
        [EnumMemberAttribute()]
        Verification,
        [EnumMemberAttribute()]
        SingleDataset,
        [EnumMemberAttribute()]
        Sql
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmProtectionGroupType
    {
        /// <summary>
        /// Backup is 0 and All is the plain value 2; VERIFICATION and exchange keep their case on
        /// the wire.
        /// </summary>
        [EnumMemberAttribute()]
        Backup,
        [EnumMemberAttribute()]
        Clone,
        [EnumMemberAttribute()]
        All,
        [EnumMemberAttribute()]
        VERIFICATION,
        [EnumMemberAttribute()]
        exchange
    }
}
