/*
 * Serves the admin contracts by passing three requests (web-service info, autosupport sending and
 * a storage-system license check) to VersionManager, EmsAutosupportManager and LicenseManager, and
 * returning their responses as they come back. Each of these methods writes a begin and an end log
 * entry around the call. The end entry is in a finally block, so it is written even when the
 * manager throws. No exception is caught here, so failures reach the caller. The remaining
 * contract members throw NotSupportedException.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Common.Logging;


namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// Implements both SDAdmin and SDAdmin_v10, so every member of either contract must exist on
    /// this one class, including the ones it does not serve.
    /// </summary>
    public class SDAdminServiceProvider : SDAdmin, SDAdmin_v10
    {
        

        /// <summary>
        /// SD API to get the version of the web service(Version of the SD API)
        /// </summary>
        /// <param name="request">SDAdminGetWebServicesInfoRequestType</param>
        /// <returns>SDAdminGetWebServicesInfoResponseType</returns>
        public SDAdminGetWebServicesInfoResponse SDAdminGetWebServicesInfo(SDAdminGetWebServicesInfoRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The request is not checked for null here, so a null request reaches
                // VersionManager as is.
                SDAdminGetWebServicesInfoResponse response = VersionManager.GetWebServicesInfo(request);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                // Runs on both the return path and the exception path, so begin and end log
                // entries stay paired.
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This API sends Autosupport message to the storage system.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SDAdminSendAutosupportResponse SDAdminSendAutosupport(SDAdminSendAutosupportRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The manager's response is returned without inspecting it, so any failure it
                // reports is passed through to the caller.
                SDAdminSendAutosupportResponse response = EmsAutosupportManager.SendEmsAutosupport(request);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #region SDAdmin_v10 Members

        /// <summary>
        /// This SDAdmin_v10 member follows the same pattern as the two methods above: log, delegate
        /// to LicenseManager, and return the response.
        /// </summary>
        public SDIsServiceLicensedOnStorageSystemResponse SDIsServiceLicensedOnStorageSystem(SDIsServiceLicensedOnStorageSystemRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                
                SDIsServiceLicensedOnStorageSystemResponse response = LicenseManager.IsServiceLicensedOnStorageSystem(request);

                // Done with the request/response handling.
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        #region Not served by this provider

        /// <summary>
        /// The members in this region fail at once with NotSupportedException. They do not write
        /// the begin and end log entries used above.
        /// </summary>
        public SDAdminAPIProxyResponse SDAdminAPIProxy(SDAdminAPIProxyRequest request)
        {
            throw new NotSupportedException();
        }

        public SDAdminLicenseListInfoResponse SDAdminLicenseListInfo(SDAdminLicenseListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDAdminLicenseSetResponse SDAdminLicenseSet(SDAdminLicenseSetRequest request)
        {
            throw new NotSupportedException();
        }

        public SDAdminProductListInfoResponse SDAdminProductListInfo(SDAdminProductListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDAdminProductSetConfigResponse SDAdminProductSetConfig(SDAdminProductSetConfigRequest request)
        {
            throw new NotSupportedException();
        }

        public SDAdminSetStorageSystemCredentialsResponse SDAdminSetStorageSystemCredentials(SDAdminSetStorageSystemCredentialsRequest request)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
