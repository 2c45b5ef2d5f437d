using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Data structure containing the request and host name of a Set Storage connection operation 
    /// </summary>
    public class SetStorageConnectionServiceTaskInput
    {
        /// <summary>
        /// Request passed to a set-connection task, together with the host it targets.
        /// </summary>
        public SDSetStorageConnectionRequest request
        {
            get;
            set;
        }

        public string hostname
        {
            get;
            set;
        }
        public SetStorageConnectionServiceTaskInput() 
        {

        }

        public SetStorageConnectionServiceTaskInput(SDSetStorageConnectionRequest request, string hostName)
        {
            this.request = request;
            this.hostname = hostName;
        }
    }        
    /// <summary>
    /// Data structure containing the request and host name of a Remove Storage connection operation 
    /// </summary>
    public class RemoveStorageConnectionServiceTaskInput
    {
        /// <summary>
        /// Request passed to a remove-connection task, together with the host it targets.
        /// </summary>
        public SDRemoveStorageConnectionRequest request
        {
            get;
            set;
        }

        public string hostname
        {
            get;
            set;
        }

        public RemoveStorageConnectionServiceTaskInput() 
        {

        }

        public RemoveStorageConnectionServiceTaskInput(SDRemoveStorageConnectionRequest request, string hostName)
        {
            this.request = request;
            this.hostname = hostName;
        }
    }
}
