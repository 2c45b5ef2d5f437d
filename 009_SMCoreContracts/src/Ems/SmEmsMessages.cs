/*
 * Carries the EMS data-collection messages: the header and messages a plug-in hands in, the EMS
 * target, whether collection is enabled, and the send schedule with its Run As account, plus a
 * lookup of SVM UUIDs by SVM name. Each type is a data contract in the empty XML namespace, and
 * its members are written in their explicit Order after those of its SmRequest or SmResponse base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts.Ems
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDataCollectionRequest : SmRequest
    {
    }

    /// <summary>
    /// The data collection messages a plug-in hands in for the EMS report.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDataCollectionResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public string MessageHeader { get; set; }

        /// <summary>
        /// No constructor presets this list, so a response built in code has it null until one is
        /// assigned.
        /// </summary>
        [DataMember(Order = 1)]
        public List<string> DataCollectionMessages { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDataCollectionEmsTargetResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public string Target { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetDataCollectionEmsTargetRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public string Target { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDataCollectionEmsStatusResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public bool Enabled { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDataCollectionEmsScheduleResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public SmSchedule Schedule { get; set; }
    }

    /// <summary>
    /// Sets when the data collection is sent and the Run As account it is sent with.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmSetDataCollectionEmsScheduleRequest : SmRequest
    {
        /// <summary>
        /// Presets Schedule only for objects built in code; the data contract serializer does not
        /// run constructors, so a received request without a Schedule member leaves it null.
        /// </summary>
        public SmSetDataCollectionEmsScheduleRequest()
        {
            Schedule = new SmSchedule();
        }

        [DataMember(Order = 0)]
        public SmSchedule Schedule { get; set; }

        [DataMember(Order = 1)]
        public string RunAs { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetSvmUuidsRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public List<string> SvmNames { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetSvmUuidsResponse : SmResponse
    {
        /// <summary>
        /// Starts SvmUuids empty so a handler can add to it at once.
        /// </summary>
        public SmGetSvmUuidsResponse()
        {
            SvmUuids = new List<string>();
        }

        [DataMember(Order = 0)]
        public List<string> SvmUuids { get; set; }
    }
}
