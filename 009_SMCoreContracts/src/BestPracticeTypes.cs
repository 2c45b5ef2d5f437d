/*
 * Request and response for a best practice check. The request optionally names a rule category,
 * and the response carries an SDMessage plus a list of BestPracticeResult entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SMCoreContracts
{
    /// <summary>
    /// Best Practice Request Class
    /// </summary>
    [Serializable]
    [DataContract]
    public class SdBestPracticeRequest
    {
        /// <summary>
        /// Rule Category
        /// </summary>
        [DataMember]
        public Category? RuleCategory { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SdBestPracticeRequest() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ruleCategory"></param>
        public SdBestPracticeRequest(Category ruleCategory)
        {
            // The default constructor leaves RuleCategory null, which is how a request with no
            // category is expressed.
            RuleCategory = ruleCategory;
        }
    }

    [Serializable]
    [DataContract]
    [KnownType(typeof(BestPracticeResult))]
    public class SdBestPracticeResponse
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<BestPracticeResult> BestPracticeResultList { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SdBestPracticeResponse()
        {
            // A new response starts with SDError 0 and an empty, non-null result list, so callers
            // can add results without a null check.
            Result = new SDMessage();
            Result.SDError = 0;
            BestPracticeResultList = new List<BestPracticeResult>();
        }
    }
}
