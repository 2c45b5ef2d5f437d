/*
 * Request contract for creating a protection group from an SmProtectionGroup and an application
 * object, with a migration flag.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region SCOM Create ProtectionGroup Messages

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateProtectionGroupRequest : SmRequest
    {
        /// <summary>
        /// Both objects start out non-null and IsMigration starts false, so a caller fills in only
        /// the fields it needs.
        /// </summary>
        public SmCreateProtectionGroupRequest()
        {
            // Set defaults
            ProtectionGroup = new SmProtectionGroup();
            AppObject = new SmObject();
			IsMigration = false;
        }

        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }
        [DataMember(Order = 1)]
        public SmObject AppObject { get; set; }
		[DataMember(Order = 2)]
		public bool IsMigration { get; set; }

    }
    #endregion
}
