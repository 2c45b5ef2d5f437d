using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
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
        /// Entries of types derived from SmObject need known-type registration elsewhere; this
        /// class declares none.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmObject> AppObjects { get; set; }
    }
}
