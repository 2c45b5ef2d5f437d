/*
 * Answers the Hyper-V role check with an SDMessage and a nullable RoleEnabled, so an unset answer
 * stays distinct from true and false.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [Serializable]
    [DataContract]
    public class SDIsHyperVRoleEnabledResponse
    {
        #region "Service Data Contract Members"

        [DataMember]
        public SDMessage Message { get; set; }

        [DataMember]
        public Nullable<bool> RoleEnabled { get; set; }

        #endregion
        #region Constructor(s)

        /// <summary>
        /// Starts with a fresh message whose SDError is 0, while RoleEnabled stays null until it is
        /// set.
        /// </summary>
        public SDIsHyperVRoleEnabledResponse()
        {
            this.Message = new SDMessage();
            this.Message.SDError = 0;
        }

        public SDIsHyperVRoleEnabledResponse(SDMessage message)
        {
            this.Message = message;
        }

        #endregion
    }
}
