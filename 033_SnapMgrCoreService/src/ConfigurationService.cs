/*
 * Serves storage-connection and install-configuration requests in two ways. Get and remove run
 * in-process through a new SDConfigurationServiceProvider and turn exceptions into a message on a
 * default response. Install configuration, set and both validate calls go to the proxy channel on
 * localhost port 808. Those proxy calls catch nothing here, so channel failures reach the caller
 * as exceptions.
 */
using SMCoreContracts;
using System.ServiceModel;
using System;
using SnapMgrContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;


namespace SnapMgrCoreService
{
    public class ConfigurationService : SnapMgrHelper.SmServiceProvider, SDConfiguraiton
    {
        public SDGetInstallConfigurationResponse SDGetInstallConfiguration(SDGetInstallConfigurationRequest request)
        {
            using (SdChannel<SDConfiguraitonChannel> sdConfigurationChannel = SdProxyFactory.GetConfigurationProxy("localhost", 808))
            {
                return sdConfigurationChannel.Proxy.SDGetInstallConfiguration(request);
            }
        }

        public SDGetStorageConnectionResponse SDGetStorageConnection(SDGetStorageConnectionRequest request)
        {
            // The catch blocks write into this default instance, because the provider's response
            // is never assigned when the call throws, so its Result must exist.
            SDGetStorageConnectionResponse response = new SDGetStorageConnectionResponse();

            try
            {
                // On success the provider's response replaces the default one entirely, and
                // whatever Result the provider set is returned as it is.
                response = new SDConfigurationServiceProvider().SDGetStorageConnection(request);
            }
            catch (PelnetiaException ex)
            {
                // PelnetiaException also carries an error code; any other exception passes on only its
                // message.
                response.Result.Message = ex.Message;
                response.Result.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }

            return response;
        }

        public SDRemoveStorageConnectionResponse SDRemoveStorageConnection(SDRemoveStorageConnectionRequest request)
        {
            SDRemoveStorageConnectionResponse response = new SDRemoveStorageConnectionResponse();
            try
            {
                // Same pattern as SDGetStorageConnection: an in-process provider call, with
                // failures folded into the default response's Result.
                response = new SDConfigurationServiceProvider().SDRemoveStorageConnection(request);
            }
            catch (PelnetiaException ex)
            {
                response.Result.Message = ex.Message;
                response.Result.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // For non-Pelnetia failures SDError keeps whatever value the default response was
                // constructed with.
                response.Result.Message = ex.Message;
                return response;
            }

            return response;
        }

        public SDSetStorageConnectionResponse SDSetStorageConnection(SDSetStorageConnectionRequest request)
        {
            using (SdChannel<SDConfiguraitonChannel> sdConfigurationChannel = SdProxyFactory.GetConfigurationProxy("localhost", 808))
            {
                return sdConfigurationChannel.Proxy.SDSetStorageConnection(request);
            }
        }

        public SDValidateStorageConnectionResponse SDValidateStorageConnection(SDValidateStorageConnectionRequest request)
        {
            using (SdChannel<SDConfiguraitonChannel> sdConfigurationChannel = SdProxyFactory.GetConfigurationProxy("localhost", 808))
            {
                return sdConfigurationChannel.Proxy.SDValidateStorageConnection(request);
            }
        }

        /// <summary>
        /// Takes and returns the same types as SDValidateStorageConnection and differs only in
        /// which proxy operation it forwards to.
        /// </summary>
        public SDValidateStorageConnectionResponse SDValidateStorageConnectionEx(SDValidateStorageConnectionRequest request)
        {
            using (SdChannel<SDConfiguraitonChannel> sdConfigurationChannel = SdProxyFactory.GetConfigurationProxy("localhost", 808))
            {
                return sdConfigurationChannel.Proxy.SDValidateStorageConnectionEx(request);
            }
        }
    }
}
