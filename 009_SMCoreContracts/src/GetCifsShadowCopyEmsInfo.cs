/*
 * Carries a query for CIFS shadow copy EMS messages and its answer. The request names a share path
 * and a search pattern, optionally a storage system, and IsValid requires the first two. The
 * response gathers ShadowCopyEmsInfo records in a private serialized list. Callers read that list
 * through ShadowCopyEmsInfoList and extend it through the two AddShadowCopyEmsMessageInfo
 * overloads. ToString flattens the events and the result into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class GetCifsShadowCopyEmsMessageResponse : SmResponseBase
    {
        /// <summary>
        /// The list itself is the serialized member. DataContractSerializer does not run this
        /// initializer when it builds an instance, so after deserialization the field holds only
        /// what the message carried.
        /// </summary>
        [DataMember]
        private List<ShadowCopyEmsInfo> results = new List<ShadowCopyEmsInfo>();

        [DataMember]
        public SDMessage Result { get; set; }

        public IEnumerable<ShadowCopyEmsInfo> ShadowCopyEmsInfoList
        {
            get
            {
                return results;
            }

            // Because a List is kept by reference, later Add calls also change the caller's list.
            // Assigning null stores null.
            set
            {
                // A List is kept as is; any other sequence is copied into a new List.
                results = value == null ? null : (value as List<ShadowCopyEmsInfo> ?? value.ToList());
            }
        }

        public GetCifsShadowCopyEmsMessageResponse()
        {
            this.Result = new SDMessage();
        }

        public GetCifsShadowCopyEmsMessageResponse(SDMessage result)
        {
            this.Result = result;
        }

        public void AddShadowCopyEmsMessageInfo(ShadowCopyEmsInfo info)
        {
            if (info != null)
            {
                results.Add(info);
            }
        }

        /// <summary>
        /// The single-item overload skips null items, but this one does not; any null entries in
        /// infoList are appended as they are.
        /// </summary>
        public void AddShadowCopyEmsMessageInfo(IEnumerable<ShadowCopyEmsInfo> infoList)
        {
            if (infoList != null)
            {
                results.AddRange(infoList);
            }
        }

        /// <summary>
        /// Writes one line per event, using only each record's Event text, then one line with the
        /// result's ID, LogLevel, SDError and Message. The event lines are left out when the list
        /// is null or empty, and the result line when Result is null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (ShadowCopyEmsInfoList != null && ShadowCopyEmsInfoList.Count() > 0)
            {
                foreach (ShadowCopyEmsInfo info in ShadowCopyEmsInfoList)
                {
                    sb.Append(String.Format("ShadowCopyEmsInfoList Info: {0}\r\n", info.Event));
                }
            }

            if (Result != null)
            {
                sb.Append(String.Format("Details: ID={0}, LogLevel={1}, SDError={2}, Message={3}\r\n",
                    Result.ID.ToString(), Result.LogLevel.ToString(), Result.SDError.ToString(), Result.Message));
            }

            return sb.ToString();
        }

    }

    [DataContract]
    public class GetCifsShadowCopyEmsMessageRequest : SmRequestBase
    {
        [DataMember]
        public String CifsSharePath { get; set; }

        [DataMember]
        public String SearchPattern { get; set; }

        [DataMember]
        public String StorageSystem { get; set; }

        public GetCifsShadowCopyEmsMessageRequest()
        {
        }

        public GetCifsShadowCopyEmsMessageRequest(String cifsSharePath, String searchPattern)
        {
            this.CifsSharePath = cifsSharePath;
            this.SearchPattern = searchPattern;
        }

        public GetCifsShadowCopyEmsMessageRequest(String cifsSharePath, String searchPattern, String storageSystem)
        {
            this.CifsSharePath = cifsSharePath;
            this.SearchPattern = searchPattern;
            this.StorageSystem = storageSystem;
        }

        /// <summary>
        /// Check if parameters for this are valid
        /// </summary>
        /// <returns></returns>
        public Boolean IsValid()
        {
            if (String.IsNullOrEmpty(CifsSharePath) ||
                String.IsNullOrEmpty(SearchPattern))
            {
                return false;
            }

            return true;
        }
    }

}
