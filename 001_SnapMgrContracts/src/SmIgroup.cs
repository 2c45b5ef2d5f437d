/*
 * An initiator group: its id, name, type and member initiator names, plus a NewName field. The
 * constructor makes Initiators an empty list so names can be added at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    public class SmIgroup
    {
        public SmIgroup()
        {
            Initiators = new List<string>();
        }
        [DataMember]
        public string ID { get; set; }
        /// <summary>
        /// A missing Name produces only an asterisk as the error, and only where a data-annotation
        /// validator checks the object.
        /// </summary>
        [Required(ErrorMessage = "*")]
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string NewName { get; set; }
        [DataMember]
        public SmIgroupType Type { get; set; }
        [DataMember]
        public List<string> Initiators { get; set; }

    }
}
