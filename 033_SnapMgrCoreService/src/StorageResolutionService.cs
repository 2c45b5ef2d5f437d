/*
 * Resolves storage for the host by choosing, per request, between two paths. One is the in-process
 * ServiceProviderFactory.StorageFootprintServiceProvider; the other is a channel to the storage
 * resolution endpoint on localhost port 808. SDGetActiveStorages uses the in-process provider only
 * when SAN is excluded. SDGetStorage and GetLunInfo use it for colocated hosts, and otherwise use
 * the remote endpoint only when SmCacheService.IsSDWPresent() returns true. In-process paths turn
 * exceptions into the response's Result, while the purely remote paths let them propagate.
 */
using System;

namespace SnapMgrCoreService
{
    using SnapDrive.Proxy;
    using SMCoreContracts;
    using SMCoreContracts.Storage;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapManager.Log;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using System;

    public class StorageResolutionService :SmServiceProvider, SDStorageResolution
    {
        public SDGetActiveStoragesResponse SDGetActiveStorages(SDGetActiveStoragesRequest request)
        {
            // A null ExcludeSAN counts as false, so only an explicit true takes this in-process
            // branch. Example: ExcludeSAN = null goes to the proxy below.
            if (request.ExcludeSAN.HasValue && request.ExcludeSAN.Value)
            {
                SDGetActiveStoragesResponse response = new SDGetActiveStoragesResponse();
                try
                {
                    response = ServiceProviderFactory.StorageFootprintServiceProvider.SDGetActiveStorages(request);
                }
                catch (PelnetiaException pelnetia)
                {
                    response.Result.Message = pelnetia.Message;
                    response.Result.SDError = (int)pelnetia.ErrorCode;
                    return response;
                }
                catch (Exception ex)
                {
                    response.Result.Message = ex.Message;
                    return response;
                }
                return response;
            }

            // Reached when ExcludeSAN is null or false. There is no catch here, so a channel or
            // remote failure is thrown to the caller.
            using (SdChannel<SDStorageResolutionChannel> proxy = SdProxyFactory.GetStorageResolutionProxy("localhost", 808))
            {
                SnapMgrContracts.LogUtility.WriteLog("Enter GetStorageResolutionProxy");
                return proxy.Proxy.SDGetActiveStorages(request);
            }
        }

        /// <summary>
        /// Always remote and without error capture; the channel is disposed after the call.
        /// </summary>
        public SDGetActiveStorageFileSystemsResponse SDGetFileSystems(SDGetActiveStorageFileSystemsRequest request)
        {
            using (SdChannel<SDStorageResolutionChannel> proxy = SdProxyFactory.GetStorageResolutionProxy("localhost", 808))
            {
                LogUtility.WriteLog("Enter GetStorageResolutionProxy");
                return proxy.Proxy.SDGetFileSystems(request);
            }
        }

        public SDGetStorageResponse SDGetStorage(SDGetStorageRequest request)
        {
            LogUtility.WriteLog("Enter GetStorageResolutionProxy");
            // If neither branch below is taken, this empty default response is what the caller
            // receives, with no error recorded by this method.
            SDGetStorageResponse response = new SDGetStorageResponse();
            try
            {
                // Only a ColoHost of true selects the in-process provider; a null HostEx skips
                // straight to the IsSDWPresent check.
                if (request.HostEx != null && request.HostEx.ColoHost == true)
                {
                    LogUtility.WriteLog("SMcore calling SDGetStorage in colo mode");
                    response = ServiceProviderFactory.StorageFootprintServiceProvider.SDGetStorage(request);
                }
                else if (SmCacheService.IsSDWPresent())
                {
                    // Reached only for non-colocated hosts when IsSDWPresent returns true; the
                    // channel is opened per call and disposed after it.
                    using (SdChannel<SDStorageResolutionChannel> proxy = SdProxyFactory.GetStorageResolutionProxy("localhost", 808))
                    {
                        response = proxy.Proxy.SDGetStorage(request);
                    }
                }
            }
            catch (PelnetiaException pelnetia)
            {
                LogUtility.WriteLog("SDGetStorage failed" + pelnetia.Message);
                // Result holds an exception object, so the caught PelnetiaException is stored
                // whole, keeping its message and error code.
                response.Result = pelnetia;
                return response;
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("SDGetStorage failed" + e.Message);
                // Other exceptions are wrapped in a new PelnetiaException that carries only the
                // message.
                response.Result = new PelnetiaException(e.Message);
                return response;
            }
            // Logs an error that the provider reported without throwing. This needs a non-null
            // response, a Result with a Message, and a nonzero SDError; for example, SDError 0
            // with a message is not logged. Both paths return the same response.
            if(response != null && response.Result!=null && response.Result.Message != null && response.Result.SDError !=0)
            {
                LogUtility.WriteLog("SDGetStorage failed" + response.Result.Message);
                return response;
            }
            return response;
        }

        /// <summary>
        /// Mirrors SDGetStorage for LUN details. Colocated hosts use the in-process provider,
        /// others use the remote endpoint when IsSDWPresent is true, and otherwise the default
        /// response comes back.
        /// </summary>
        public SDGetLunInfoResponse GetLunInfo(SDGetLunInfoRequest request)
        {
            LogUtility.WriteLog( "Enter GetLunInfo" );
            SDGetLunInfoResponse response = new SDGetLunInfoResponse();
            try
            {
                if ( request.HostEx != null && request.HostEx.ColoHost == true )
                {
                    LogUtility.WriteLog( "SMcore calling GetLunInfo in colo mode" );
                    response =  ServiceProviderFactory.StorageFootprintServiceProvider.GetLunInfo(request);
                }
                else if ( SmCacheService.IsSDWPresent() )
                {
                    using ( SdChannel<SDStorageResolutionChannel> proxy = SdProxyFactory.GetStorageResolutionProxy( "localhost", 808 ) )
                    {
                        response =  proxy.Proxy.GetLunInfo( request );
                    }
                }
            }
            catch ( PelnetiaException pelnetia )
            {
                LogUtility.WriteLog( "GetLunInfo failed" + pelnetia.Message );
                response.Result = pelnetia;
                return response;
            }
            catch ( Exception e )
            {
                LogUtility.WriteLog( "GetLunInfo failed" + e.Message );
                response.Result = new PelnetiaException( e.Message );
                return response;
            }
            // As in SDGetStorage, only a Result with a Message and a nonzero SDError is logged;
            // the response is returned unchanged either way.
            if ( response != null && response.Result != null && response.Result.Message != null && response.Result.SDError != 0 )
            {
                LogUtility.WriteLog( "GetLunInfo failed" + response.Result.Message );
                return response;
            }
            return response;

        }
    }
}
