/*
 * Carries a list of host storage resources to look up, plus a FlexClone-level flag, as a data
 * contract request derived from SmRequestBase. Both constructors start HostResources as an empty
 * list, so AddHostResource can append without a null check. ToString writes one line per resource
 * for logging.
 */
namespace SMCoreContracts.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Text;

    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetStorageRequest : SmRequestBase
    {


        #region "Message Contract Members"

        [DataMember]
        public List<SDStorageResource> HostResources { get; set; }

        [DataMember]
        public Boolean GetFlexCloneLevel { get; set; }
        #endregion

        #region "Constructor"

        /// <summary>
        /// Copies the given sequence into a new list instead of keeping the caller's collection,
        /// and a null sequence leaves the list empty. The optional base request is passed up to
        /// SmRequestBase.
        /// </summary>
        public SDGetStorageRequest(IEnumerable<SDStorageResource> hostResources, SmRequestBase smRequestBase = null) : base(smRequestBase)
        {
            HostResources = new List<SDStorageResource>();
            if (hostResources != null) { HostResources.AddRange( hostResources );}
        }

        public SDGetStorageRequest()
        {
            HostResources = new List<SDStorageResource>();
        }

        #endregion

        #region "Public Methods"

        public void AddHostResource(SDStorageResource hostResource)
        {
            if (hostResource != null)
            {
                HostResources.Add(hostResource);
            }
        }

        public override string ToString()
        {
            StringBuilder toStringBuilder = new StringBuilder();
            toStringBuilder.Append("SDGetStorageRequest : ");
            // HostResources can still be null, either through the setter or after deserialization,
            // because DataContractSerializer does not run constructors. In that case this branch
            // appends "No host resources".
            if (HostResources != null)
            {
                foreach (SDStorageResource sdStorageResource in HostResources)
                {
                    toStringBuilder.AppendFormat("\r\nResource => Name : {0}, Type : {1}", sdStorageResource.ResourceName, sdStorageResource.ResourceType.ToString());
                }
                return toStringBuilder.ToString();
            }
            else
            {
                return toStringBuilder.Append( "No host resources" ).ToString();
            }
        }

        #endregion


    }
}
