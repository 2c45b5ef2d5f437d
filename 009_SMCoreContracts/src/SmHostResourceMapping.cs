using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    [KnownType(typeof(SmSqlDb))]
    [KnownType(typeof(SmSQLServerInstance))]
    public class SmHostResourceMapping : SmObject
    {
        public SmHostResourceMapping()
        {
            //set defaults
            AppObjects = new List<SmObject>();
        }

        [DataMember(Order = 0)]
        public string HostName { get; set; }
        /// <summary>
        /// Entries of the SQL plug-in's resource types are known to this class; other types derived
        /// from SmObject need known-type registration elsewhere.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmObject> AppObjects { get; set; }
    }
}
