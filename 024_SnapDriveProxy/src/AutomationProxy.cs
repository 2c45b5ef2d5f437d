/*
 * Forwards SnapDrive admin calls over one of two cached WCF channels: the SDAdminNext endpoint for
 * SMB-context requests and the SDAdmin/v_10 endpoint for the rest. A forwarding method first asks
 * the request's IsSmbContext extension, defined below for each request type, which side the
 * request belongs to. It then takes the matching channel from GetChannel, casts its Proxy to
 * SDAdmin_v10 and returns that call's response unchanged. The two channels live in the base
 * class's SMBProxy and SANProxy properties, are created on first use and are replaced once
 * faulted, so the instance holds them until it is disposed.
 */
using SMCoreContracts;
using System;

namespace SnapDrive.Proxy
{
    public class SDAdmin_v1_0Proxy : SdProxy<SDAdmin_v10Channel>, SDAdmin_v10
    {
        public SDAdmin_v1_0Proxy()
            : base()
        {
        }

        /// <summary>
        /// Proxy for SDAdmin and SDAdminNext
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        public SDAdmin_v1_0Proxy(string host, int port)
            : base(host, port)
        {
        }

        /// <summary>
        /// Locks the instance so concurrent callers cannot both find a slot null and each create a
        /// channel. A faulted channel is disposed and rebuilt in place, and only the slot asked for
        /// is touched: after a fault on the SMB channel the next SMB call gets a fresh one while
        /// the SAN channel stays as it was.
        /// </summary>
        protected SdChannel<SDAdmin_v10Channel> GetChannel(bool smbContext)
        {
            lock (this)
            {
                if (smbContext)
                {
                    if (SMBProxy == null)
                        SMBProxy = SdProxyFactory.GetAdminProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDAdminNext");
                    else if (SMBProxy.Channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        SMBProxy.Dispose();
                        SMBProxy = SdProxyFactory.GetAdminProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDAdminNext");
                    }

                    return SMBProxy;
                }
                else
                {
                    if (SANProxy == null)
                        SANProxy = SdProxyFactory.GetAdminProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDAdmin/v_10");
                    else if (SANProxy.Channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        SANProxy.Dispose();
                        SANProxy = SdProxyFactory.GetAdminProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SDAdmin/v_10");
                    }

                    return SANProxy;
                }
            }
        }

        public SDAdminAPIProxyResponse SDAdminAPIProxy(SDAdminAPIProxyRequest request)
        {
            throw new NotImplementedException();
        }

        public SDAdminLicenseListInfoResponse SDAdminLicenseListInfo(SDAdminLicenseListInfoRequest request)
        {
            throw new NotImplementedException();
        }

        public SDAdminLicenseSetResponse SDAdminLicenseSet(SDAdminLicenseSetRequest request)
        {
            throw new NotImplementedException();
        }

        public SDAdminProductListInfoResponse SDAdminProductListInfo(SDAdminProductListInfoRequest request)
        {
            // Product listing resolves to false, so it always goes to the SAN endpoint.
            bool bSmb = request.IsSmbContext();
            SDAdminProductListInfoResponse response = ((SDAdmin_v10)GetChannel(bSmb).Proxy).SDAdminProductListInfo(request);

            return response;
        }

        public SDAdminProductSetConfigResponse SDAdminProductSetConfig(SDAdminProductSetConfigRequest request)
        {
            throw new NotImplementedException();
        }

        public SDAdminSendAutosupportResponse SDAdminSendAutosupport(SDAdminSendAutosupportRequest request)
        {
            bool bSmb = request.IsSmbContext();
            SDAdminSendAutosupportResponse response = ((SDAdmin_v10)GetChannel(bSmb).Proxy).SDAdminSendAutosupport(request);

            return response;
        }

        public SDAdminSetStorageSystemCredentialsResponse SDAdminSetStorageSystemCredentials(SDAdminSetStorageSystemCredentialsRequest request)
        {
            throw new NotImplementedException();
        }

        public SDIsServiceLicensedOnStorageSystemResponse SDIsServiceLicensedOnStorageSystem(SDIsServiceLicensedOnStorageSystemRequest request)
        {
            bool bSmb = request.IsSmbContext();
            SDIsServiceLicensedOnStorageSystemResponse response = ((SDAdmin_v10)GetChannel(bSmb).Proxy).SDIsServiceLicensedOnStorageSystem(request);

            return response;
        }
    }

    public static class SDAdmin_v1_0ProxyHelper
    {
        /// <summary>
        /// A missing request or StorageResource, or any exception in the check, routes to SMB;
        /// otherwise the shared resource check in ProxyHelper decides, and it returns false for any
        /// resource that is not an SDFile.
        /// </summary>
        public static bool IsSmbContext(this SDAdminSendAutosupportRequest request)
        {
            try
            {
                if (request == null || request.StorageResource == null)
                    return true;

                return request.StorageResource.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        public static bool IsSmbContext(this SDAdminProductListInfoRequest request)
        {
            return false;
        }

        /// <summary>
        /// Always SMB, so license checks on a storage system use the SDAdminNext endpoint.
        /// </summary>
        public static bool IsSmbContext(this SDIsServiceLicensedOnStorageSystemRequest request)
        {
            return true;
        }
    }
}
