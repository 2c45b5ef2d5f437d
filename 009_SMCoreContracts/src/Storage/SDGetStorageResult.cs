/*
 * Pairs one host storage resource with either its storage object graph or an error, and inherits
 * Message and SDError from SDMessage. The two main constructors set one outcome or the other.
 * ToString then reports the error, the list of footprints, or an unknown-error line.
 */
namespace SMCoreContracts.Storage
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    [DataContract(Namespace = "")]
    [Serializable]
    public class SDGetStorageResult : SDMessage
    {
        #region "Data Contract Members"

        [DataMember]
        public SDStorageResource HostResource { get; set; }

        [DataMember]
        public SDStorageObjectGraph StorageObjectGraph { get; set; }

        #endregion

        #region "Constructor(s)"

        public SDGetStorageResult(SDStorageResource hostResource, SDStorageObjectGraph storageObjectGraph)
        {
            HostResource = hostResource;
            StorageObjectGraph = storageObjectGraph;
        }

        public SDGetStorageResult(SDStorageResource hostResurce, String errorMessage, Int32 errorCode)
        {
            HostResource = hostResurce;
            this.Message = errorMessage;
            this.SDError = errorCode;
        }

        public SDGetStorageResult()
        {
        }

        #endregion

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SDGetStorageResult : ");
            sb.AppendFormat("HostResource : {0}", HostResource.ToString());
            // The error text is used only when a message exists and the code is also nonzero. A
            // message with code 0 falls through to the graph check, and if there is no graph it
            // prints the Unknown line.
            if (!string.IsNullOrEmpty(this.Message) && this.SDError != 0)
            {
                sb.AppendFormat("\r\nNo storage footprint available. Error : {0}, Code : {1}", this.Message, this.SDError);
            }
            else if (StorageObjectGraph != null && StorageObjectGraph.Graph != null)
            {
                // Each footprint goes on its own tab-indented line.
                foreach (SDStorageFootprint footPrint in StorageObjectGraph.Graph)
                {
                    sb.AppendFormat("\r\n\tStorage footprint : {0}", footPrint.ToString());
                }
            }
            else
            {
                sb.Append( "\r\nNo storage footprint available. Error : Unknown");
            }

            return sb.ToString();
        }
    }
}
