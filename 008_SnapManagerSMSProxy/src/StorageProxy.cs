/*
 * Adds, reads and removes storage connections through the remote StorageService endpoint. Each of
 * these methods builds the URL from a non-null request and an operation name with
 * RestAdapter.ConfigureURL. When ServiceLocator.ServiceManager.UseWebService is set, it POSTs
 * through RestAdapter.Invoke and returns the result; otherwise it returns null. No logging is
 * done.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{ 
    internal class StorageProxy : ISMStorageService
    {        

        #region ISMStorageService Members
        /// <summary>
        /// Lower-case unlike the other proxies' service fields, but used the same way, as the
        /// ConfigureURL path segment.
        /// </summary>
        readonly string storageSVC = "StorageService.svc";
        public SmAddStorageConnectionResponse AddStorageConnection(SmAddStorageConnectionRequest request)
        {
            SmAddStorageConnectionResponse response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, storageSVC, "AddStorageConnection");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmAddStorageConnectionRequest, SmAddStorageConnectionResponse>(request, "POST", url, true, false);
            return response;
        }

        /// <summary>
        /// Reading connections uses POST with the same arguments as adding and removing them.
        /// </summary>
        public SmGetStorageConnectionResponse GetStorageConnection(SmGetStorageConnectionRequest request)
        {
            SmGetStorageConnectionResponse response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, storageSVC, "GetStorageConnection");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmGetStorageConnectionRequest, SmGetStorageConnectionResponse>(request, "POST", url, true, false);
            return response;
        }

        /// <summary>
        /// Removal is not checked against existing connections here; whatever the service returns
        /// is passed back.
        /// </summary>
        public SmRemoveStorageConnectionResponse RemoveStorageConnection(SmRemoveStorageConnectionRequest request)
        {
            SmRemoveStorageConnectionResponse response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, storageSVC, "RemoveStorageConnection");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmRemoveStorageConnectionRequest, SmRemoveStorageConnectionResponse>(request, "POST", url, true, false);
            return response;
        }
        public List<SmKeyValue> GetStorageNames(SmRequest request)
        {
            throw new NotImplementedException();
        }


        public SMCoreContracts.Storage.SDGetStorageResponse GetNASStorageInfo(SMCoreContracts.Storage.SDGetStorageRequest request)
        {
            throw new NotImplementedException();
        }

        public SDGetLunInfoResponse GetSANStorageInfo(SDGetLunInfoRequest request)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
