/*
 * Returns the outcome of adding initiators to an igroup, pairing a status message in Result with
 * the group in Igroup.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using Microsoft.PowerShell.Commands;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class AddInitiatorToIgroupResponse : SmResponseBase
    {
        [DataMember]
        public IGroup Igroup { get; set; }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Result starts as an empty SDMessage, so readers need no null check, while Igroup stays
        /// null.
        /// </summary>
        public AddInitiatorToIgroupResponse() 
        {
            this.Result = new SDMessage();
        }

        public AddInitiatorToIgroupResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
