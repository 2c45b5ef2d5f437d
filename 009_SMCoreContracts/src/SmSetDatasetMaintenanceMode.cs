/*
 * Request and response contracts for setting a protection group's maintenance status, with the
 * group identified by name and by id.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    #region SmMaintenanceStatus Message

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetDatasetMaintenanceModeRequest : SmRequest
    {
        /// <summary>
        /// No constructor sets defaults, so each member keeps its type's default value until the
        /// caller assigns one.
        /// </summary>
        [DataMember(Order = 0)]
        public string ProtectionGroupName { get; set; }

        [DataMember(Order = 1)]
        public long ProtectionGroupId { get; set; }

        [DataMember(Order = 2)]
        public SmMaintenanceStatus MaintenanceStatus { get; set; }
    }
    #endregion

    #region SmMaintenanceStatus Message
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetDatasetMaintenanceModeResponse : SmResponse
    {
        public SmSetDatasetMaintenanceModeResponse()
        {

        }
    }
    #endregion
}
