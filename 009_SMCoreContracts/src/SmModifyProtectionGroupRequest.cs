/*
 * Request and response contracts for modifying a protection group, with flags for adding members
 * only, skipping policy changes and migration.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region SCOM ModifyProtectionGroup Messages

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmModifyProtectionGroupRequest : SmRequest
    {
        /// <summary>
        /// The group starts as an empty SmProtectionGroup and all three flags start false.
        /// </summary>
        public SmModifyProtectionGroupRequest()
        {
            ProtectionGroup = new SmProtectionGroup();
            SkipPolicyModification = false;
			IsOnlyAddMember = false;
			IsMigration = false;
        }

        [DataMember(Order = 0)]
        public SmProtectionGroup ProtectionGroup { get; set; }
		/// <summary>
		/// Serialized order follows the Order values, not the order of declaration or of assignment
		/// in the constructor.
		/// </summary>
		[DataMember(Order = 1)]
		public bool IsOnlyAddMember { get; set; }
        [DataMember(Order = 2)]
        public bool SkipPolicyModification { get; set; }
	
		[DataMember(Order = 3)]
		public bool IsMigration { get; set; }

    }

 

    #endregion

    #region SCOM ModifyProtectionGroup Message
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmModifyProtectionGroupResponse : SmResponse
    {
        public SmModifyProtectionGroupResponse()
        {

        }
    }
    #endregion
}
