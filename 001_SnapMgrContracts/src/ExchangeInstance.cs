/*
 * Holds one Exchange instance's group flags, role and database list, and renders those databases
 * as a multi-line text listing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    public class ExchangeInstance : SmObject
    {
        [DataMember]
        public Boolean IsDAGInstance { get; set; }

        [DataMember]
        public Boolean IsDAGOwner { get; set; }

        public EnumExchRole Role { get; set; }

        [DataMember]
        public List<SmeDb> Databases { get; set; }

        /// <summary>
        /// Databases must be non-null. With two databases the result is the header
        /// "AppInstance.Databases (2):", then one GetDescription line per database, each ending in
        /// a newline. An empty list returns an empty string.
        /// </summary>
        public override string ToString()
        {
            string dbList = "";
            if (Databases.Count > 0)
            {
                dbList = String.Format("AppInstance.Databases ({0}):", Databases.Count<SmeDb>()) + Environment.NewLine;
            }
            foreach (SmeDb db in Databases)
            {
                dbList = dbList + db.GetDescription() + Environment.NewLine;
            }

            return dbList;
        }
    }
}
