using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// The Oracle DB object that will be contained in the Application,which will then be consumed by the plugin.
    /// 
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable()]
    public class SmOracleDb : SmObject
    {
        /// <summary>
        /// SID of the DB instance. 
        /// </summary>
        [DataMember(Order = 0)]
        public string dbSid { get; set; }

        /// <summary>
        /// DB Version info if applicable.
        /// </summary>
        [DataMember(Order = 1)]
        public string dbVersion { get; set; }

        /// <summary>
        /// The Type of the DB, Oracle Container DB / Oracle Non CDB 
        /// </summary>
        [DataMember(Order = 2)]
        public SmOracleDbType dbType { get; set; }

        /// <summary>
        /// AppFile object that contains information regarding each of the database files.
        /// </summary>
        [DataMember(Order = 3)]
        public SmAppFile[] arrayOfSmAppFile;

        /// <summary>
        /// List of Storage group, which contains list of SmFiles grouped based on the storage -> filer/filer volumes its belonging to.
        /// This helps in grouping the AppFile based on the Filer / Volume, they belong to. Thus Snapshot could be taken accordingly.
        /// </summary>
        [DataMember(Order = 4)]
        public List<SmAppFileStorageGroup> AppFileStorageGroups
        {
            // Grouping files by their storage volume lets one snapshot be taken per group.
            get;
            set;
        }
    }
}
