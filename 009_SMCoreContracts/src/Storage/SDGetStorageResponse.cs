/*
 * Collects the per-resource results of a storage lookup into a data contract response derived from
 * SmResponseBase, with an SDMessage Result for the overall outcome. Every constructor starts
 * GetStorageResults as an empty list, which AddResult and AddResults then extend. ToString walks
 * that list to build a log summary.
 */
namespace SMCoreContracts.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Text;

    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetStorageResponse : SmResponseBase
    {
        #region "Message Contract Members"

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<SDGetStorageResult> GetStorageResults { get; set; }

        #endregion

        #region "Constructor"

        public SDGetStorageResponse(IEnumerable<SDGetStorageResult> getStorageResults, SmResponseBase smResponseBase = null) : base(smResponseBase)
        {
            GetStorageResults = new List<SDGetStorageResult>();
            if (getStorageResults != null) { GetStorageResults.AddRange( getStorageResults ); }
        }

        public SDGetStorageResponse( SmResponseBase smResponseBase = null )
            : base( smResponseBase )
        {
            GetStorageResults = new List<SDGetStorageResult>();
        }
        /// <summary>
        /// A call with no arguments binds to this overload rather than to the one with an optional
        /// parameter, so no base response is passed up.
        /// </summary>
        public SDGetStorageResponse()
        {
            GetStorageResults = new List<SDGetStorageResult>();
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Appends every element of the sequence in order, null elements included, whereas
        /// AddResult skips null.
        /// </summary>
        public void AddResults(IEnumerable<SDGetStorageResult> results)
        {
            GetStorageResults.AddRange(results);
        }

        public void AddResult(SDGetStorageResult result)
        {
            if (result != null)
            {
                GetStorageResults.Add(result);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SDGetStorageResponse : ");
            foreach (SDGetStorageResult result in GetStorageResults)
            {
                sb.AppendFormat("\r\n Result : {0}", result.ToString());
                // Error details are added when either a message is present or the code is nonzero.
                // For example, an empty message with code 5 still prints "Error Message : , Error
                // Code : 5".
                if (!string.IsNullOrEmpty(result.Message) || result.SDError != 0)
                {
                    sb.AppendFormat("\r\n Error Message : {0}, Error Code : {1}", result.Message, result.SDError);
                }
            }
            return sb.ToString();
        }

        #endregion

    }
}
