/*
 * Returns the result of creating an igroup, pairing a status message in Result with the created
 * group in Igroup.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using Microsoft.PowerShell.Commands;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class CreateIgroupResponse : SmResponseBase
    {
        [DataMember]
        public IGroup Igroup { get; set; }

        [DataMember]
        public SDMessage Result { get; set; }

        /// <summary>
        /// Result starts as an empty SDMessage, and Igroup stays null until it is filled in.
        /// </summary>
        public CreateIgroupResponse()
        {
            this.Result = new SDMessage();
        }

        public CreateIgroupResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
