/*
 * A user record for the contract types. It carries a token as a string and as bytes, a token
 * timestamp, identity and description fields, admin flags, a user-or-group type, and one role name
 * and identifier. Only TokenTime gets a value in the constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;
using SMCoreContracts;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public partial class SmUser : SmObject
    {
        public SmUser()
            : base()
        {
            // This uses local time, so the value has DateTimeKind.Local. Deserialization skips the
            // constructor, so a payload without TokenTime leaves it at DateTime.MinValue.
            this.TokenTime = DateTime.Now;
        }
        [DataMember(Order = 0)]
        public string Token { get; set; }
        [DataMember(Order = 1)]
        public byte[] TokenHashed { get; set; }
        [DataMember(Order = 2)]
        public DateTime TokenTime { get; set; }
        [DataMember(Order = 3)]
        public string FullName { get; set; }
        [DataMember(Order = 4)]
        public string Author { get; set; }
        [DataMember(Order = 5)]
        public string Domain { get; set; }
        [DataMember(Order = 6)]
        public string Description { get; set; }
        [DataMember(Order = 7)]
        public bool TokenNeverExpires { get; set; }
        [DataMember(Order = 8)]
        public bool IsAdmin { get; set; }
        /// <summary>
        /// TenantAdmin and IsNewUser are nullable, so null stays distinct from false. A caller can
        /// send them unset, while IsAdmin always carries true or false.
        /// </summary>
        [DataMember(Order = 9)]
        public bool? TenantAdmin { get; set; }
        [DataMember(Order = 10)]
        public bool? IsNewUser { get; set; }
        [DataMember(Order = 11)]
        public SmUserGroupObjectType UserGroupObjectType { get; set; }
        [DataMember(Order = 12)]
        public string RoleName { get; set; }
        [DataMember(Order = 13)]
        public long RoleId { get; set; }
    }
}
