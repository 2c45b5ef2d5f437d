/*
 * Wrapper contract: open and close a WCF client channel and expose it.
 */
using System.ServiceModel;

namespace SnapDrive.Proxy
{
    public interface ISdCustomChannel
    {
        void OpenServiceChannel();
        void CloseServiceChannel();
        IClientChannel Channel
        {
            get;
        }
    }
}
