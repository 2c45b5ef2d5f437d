using SMCoreContracts;
using System.ServiceModel;

namespace SnapDrive.Proxy
{
    /// <summary>
    /// Holds one SMB channel and one SAN channel, created lazily by a subclass's GetChannel.
    /// Disposing the proxy disposes both.
    /// </summary>
    public abstract class SdProxy<T>: DisposableBase where T : class, IClientChannel
    {
        #region Properties
        /// <summary>
        /// hostname of the server
        /// </summary>
        protected string Host { get; set; }

        /// <summary>
        /// Port of the server
        /// </summary>
        protected int Port { get; set; }

        /// <summary>
        /// Handle the SMB context channel
        /// </summary>
        public SdChannel<T> SMBProxy { get; set; }

        /// <summary>
        /// Handle the SAN context channel
        /// </summary>
        public SdChannel<T> SANProxy { get; set; }
        #endregion

        protected override void DisposeManaged()
        {
            // The properties are nulled so the disposed channels cannot be handed out again.
            if (SMBProxy != null)
            {
                SMBProxy.Dispose();
                SMBProxy = null;
            }

            if (SANProxy != null)
            {
                SANProxy.Dispose();
                SANProxy = null;
            }
 
            base.DisposeManaged();
        }

        /// <summary>
        /// Defaults to the local host on port 808.
        /// </summary>
        public SdProxy()
        {
            Host = "localhost";
            Port = 808;
        }

        public SdProxy(string host, int port)
        {
            Host = host;
            Port = port;
        }
    }
}
