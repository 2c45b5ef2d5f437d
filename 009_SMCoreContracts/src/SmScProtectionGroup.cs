using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Encapsulates the SnapCreator Specific Protection Group Information.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable()]
    public class SmScProtectionGroup : SmProtectionGroup
    {
        /// <summary>
        /// Default Consstructor
        /// </summary>
        public SmScProtectionGroup()
        {
        }

        /// <summary>
        /// Application Parameters, this should contain only SC Application specifc parameters. (like consitency group )
        /// </summary>
        [DataMember(Order = 0)]
        public SmKeyValueCollection PluginParams { get; set; }

        /// <summary>
        /// Set Consistency Group
        /// </summary>
        [DataMember(Order = 1)]
        public Nullable<bool> ConsistencyGroupSnapshot { get; set; }

        /// <summary>
        /// Indicates whether a WAFL sync is applied after creating a Consistency Group snapshot.
        /// </summary>
        [DataMember(Order = 2)]
        public Nullable<bool> ConsistencyGroupWaflSync { get; set; }

        /// <summary>
        /// TimeOut for the Snapshot Operation.
        /// </summary>
        [DataMember(Order = 3)]
        public String ConsistencyGroupTimeOut { get; set; }

        /// <summary>
        /// If the Snapshot needs to taken for SC protection group by executing command instead of relying on SME / NmscApis.
        /// </summary>
        [DataMember(Order = 4)]
        public String[] SnapShotCreateCommand { get; set; }

        /// <summary>
        /// Command to execute before quiescing the application, only for Oracle.
        /// </summary>
        [DataMember(Order = 5)]
        public String[] PreAppQuiesceCmd { get; set; }

        /// <summary>
        /// Command to execute post quiescing the application, only for Oracle.
        /// </summary>
        [DataMember(Order = 6)]
        public String[] PostAppQuiesceCmd { get; set; }

        /// <summary>
        /// For applications that require pre-post functionality, this is the command that will be executed for quiescing the app.
        /// -> For applications which are covered through NmscApis (Exchange VSS / Oracle TR023, SQL Server), these commands will be ignored.
        /// -> For Custom SC Plugins,  applications can implement their own sets of quisce / unquiece operations.
        ///</summary>
        [DataMember(Order=7)]
        public String[] AppQuiesceCmd { get; set; }
       
        /// <summary>
        /// For applications that require pre-post functionality, this is the command that will be executed for UnQuiescing the app.
        /// -> For applications which are covered through NmscApis (Exchange VSS / Oracle TR023, SQL Server), these commands will be ignored.
        /// -> For Custom SC Plugins , applications can implement their own sets of quisce / UnQuiesce operations.
        ///</summary>
        [DataMember(Order=8)]
        public String[] AppUnQuiesceCmd { get; set; }

        /// <summary>
        /// Command that needs be executed before unquiescing the application, only for Oracle.
        /// </summary>
        [DataMember(Order = 9)]
        public String[] PreAppUnQuiesceCmd { get; set; }
        /// <summary>
        /// Command that needs be executed after unquiescing the application, only for Oracle.
        /// </summary>
        [DataMember(Order = 10)]
        public String[] PostAppUnQuiesceCmd { get; set; }

        /// <summary>
        /// Command that needs to be executed at the end of backup, only for Oracle.
        /// </summary>
        [DataMember(Order=11)]
        public String[] PreExitCmd { get; set; }
        /// <summary>
        /// Command that needs to be executed before restore, only for Oracle.
        /// </summary>
        [DataMember(Order=12)]
        public String[] PreRestoreCmd { get; set; }

        /// <summary>
        /// Command that needs to be executed after restore, only for Oracle.
        /// </summary>
        [DataMember(Order = 13)]
        public String[] PostRestoreCmd { get; set; }

        /// <summary>
        /// Command that needs to be executed before the storage cli is run, only for Oracle.
        /// </summary>
        [DataMember(Order = 14)]
        public String[] PreNtapCmd { get; set; }
        /// <summary>
        /// Command that needs to be executed after the storage cli is run, only for Oracle.
        /// </summary>
        [DataMember(Order = 15)]
        public String[] PostNtapCmd { get; set; }

        /// <summary>
        /// Flag to indicate if the application should ignore/fail if there are failures in executing any of the pre / post / quiesce / unquiesce cmds.
        /// If this flag is true, then the errors will be logged and continued without failing the snapshot operation.
        /// </summary>
        [DataMember(Order=16)]
        public Nullable<bool> AppIgnoreError { get; set; }


        /// <summary>
        /// The id of the protection group that was created in Snap Creator's config
        /// </summary>
        [DataMember(Order = 17)]
        public long ProtectionGroupId { get; set; }
    }
}
