/*
 * Returns the outcome of removing initiators from an igroup, built on the add-initiator response.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using Microsoft.PowerShell.Commands;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class RemoveInitiatorFromIgroupResponse : AddInitiatorToIgroupResponse
    {
        [DataMember]
        public IGroup Igroup { get; set; }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Result starts as an empty SDMessage, and Igroup stays null until it is filled in.
        /// </summary>
        public RemoveInitiatorFromIgroupResponse()
        {
            this.Result = new SDMessage();
        }

        public RemoveInitiatorFromIgroupResponse(SDMessage result)
        {
            this.Result = result;
        }

    }
}
