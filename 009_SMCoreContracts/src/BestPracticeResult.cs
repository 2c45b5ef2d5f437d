using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SMCoreContracts
{
    /// <summary>
    /// Represents the results of Best Practice analysis
    /// </summary>
    [DataContract]
    public class BestPracticeResult
    {
        /// <summary>
        /// Name of rule
        /// </summary>
        [DataMember]
        public String Rule { get; set; }

        /// <summary>
        /// Description of the Rule
        /// </summary>
        [DataMember]
        public String Description { get; set; }

        /// <summary>
        /// Category of rule
        /// </summary>
        [DataMember]
        public String Category { get; set; }

        /// <summary>
        /// Source of Rule
        /// </summary>
        [DataMember]
        public String Source { get; set; }

        /// <summary>
        /// Severity of rule
        /// </summary>
        [DataMember]
        public String Severity { get; set; }

        /// <summary>
        ///Problem apperared in scenario if rule fails. 
        /// </summary>
        [DataMember]
        public String Problem { get; set; }

        /// <summary>
        ///Impact seen in scenario if rule fails 
        /// </summary>
        [DataMember]
        public String Impact { get; set; }

        /// <summary>
        /// Resolution to be applied
        /// </summary>
        [DataMember]
        public String Resolution { get; set; }

        /// <summary>
        /// Message of Result
        /// </summary>
        [DataMember]
        public String Message { get; set; }
    }
}
