/*
 * Returns the installed plugin's details together with an outcome message; both auto-properties
 * start null.
 */
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract]
    public class SDGetInstallConfigurationResponse
    {
        [DataMember]
        public SnapDrivePlugin SDPlugin
        {
            get;
            set;
        }

        [DataMember]
        public SDMessage Result
        {
            get;
            set;
        }
    }
}
