using System;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;


namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Every operation picks the provider from the request's StorageSystem on each call and
    /// forwards the request to it unchanged, so validation and behavior belong to that provider.
    /// Only the three mapping calls catch exceptions and end job logging; every other call lets
    /// provider exceptions reach the caller.
    /// </summary>
    public class LUNManagementManager : LunManagement
    {
        #region overriden methods
        /// <summary>
        /// Creates LUN in the specified background filer
        /// </summary>
        /// <param name="request">CreateLUNRequest object representing the creation parameters</param>
        /// <returns>CreateLUNResponse object representing the creation status</returns>
        /// <remarks>
        /// This command does not format the LUN, create a partition on the LUN or mount the LUN.
        /// It just causes the filer to create a LUN. This LUN will be created in the specified volume that 
        /// is part of the underlying aggregate. 
        /// This command creates one LUN at a time.A volume can have LUNs from multiple hosts.
        /// </remarks>
        /// <exception cref="CreateLunRequestNullException">If request is null</exception>
        /// <exception cref="StorageSystemNullException">If request represents null storage system </exception>
        /// <exception cref="LunPathNullOrEmptyException">If request represents either null or empty LunPath</exception>
        /// <exception cref="LunPathExistsException">If Lun with equal name already exists on storage system</exception>
        /// <exception cref="LunPathInvalidException">If request Lun path is not valid</exception>
        public CreateLunResponse CreateLUN(CreateLunRequest request)
        {
            // Reads request.StorageSystem before anything checks the request, so a null request
            // fails here with a NullReferenceException rather than with the exception types listed
            // above, which can only come from the provider.
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateLUN(request);
        }

        /// <summary>
        /// Deletes LUN in the specified background filer
        /// </summary>
        /// <param name="request">request object representing the deletion parameters</param>
        /// <returns>response object representing the deletion status</returns>
        /// <remarks>
        /// This is wrapper API. It does base validation and invoke the calls required for deletions.
        /// After LUN is deleted from LUN table, then LUN path is returned to caller.
        /// </remarks>
        /// <exception cref="DeleteLunRequestNullException">If request" is null</exception>
        /// <exception cref="LunPathNullOrEmptyException">If request represents either null or empty LunPath</exception>
        /// <exception cref="StorageSystemNullException">If request represents null storage system</exception>
        public DeleteLunResponse DeleteLUN(DeleteLunRequest request)
        {
            // A null request fails here with a NullReferenceException before the provider is
            // reached; all other checks happen inside the provider.
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).DeleteLUN(request);
        }

        /// <summary>
        /// Renames LUN on the specified background filer
        /// </summary>
        /// <param name="request">request object representing the rename parameters</param>
        /// <returns>response object representing the rename status</returns>
        /// <remarks>
        /// Only the leaf name of the LUN will be changed, the rest of the LUN path will not be changed.
        /// </remarks>
        /// <exception cref="RenameLunRequestNullException">If request is null</exception>
        /// <exception cref="RenameLunSourceLunPathNullOrEmptyException">Request"s Source LunPath represents either null or empty</exception>
        /// <exception cref="RenameLunDestinationLunPathNullOrEmptyException">Request"s Destination LunPath represents either null or empty</exception>
        /// <exception cref="StorageSystemNullException">If request represents null storage system</exception>
        public RenameLunResponse RenameLUN(RenameLunRequest request)
        {
            // The provider is chosen from request.StorageSystem alone, so the source and
            // destination paths must refer to that same storage system.
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).RenameLUN(request);
        }

        /// <summary>
        /// Gets all LUNs from the specified background filer
        /// </summary>
        /// <param name="request">request object representing the single volume parameters</param>
        /// <returns>response object representing all luns in given storage system.</returns>
        /// <remarks>
        /// It will discovers all LUNs available on the background filer.
        /// </remarks>
        /// <exception cref="GetLunRequestNullException">If request is null</exception>
        /// <exception cref="StorageSystemNullException">If request represents null storage system</exception>
        public GetLunResponse GetLUNs(GetLunRequest request)
        {
            // A null request throws here before the provider is called, not as
            // GetLunRequestNullException.
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNs(request);
        }

        /// <summary>
        /// To create lunsnapshot mapping within an igroup
        /// </summary>
        /// <param name="request">request object representing the mapping parameter</param>
        /// <returns>response object wherever there is mapping or which mapping is created; null if the mapping failed</returns>
        /// <remarks>
        /// By default lun-id is zero for creation of mapping on virtual disk
        /// </remarks>
        public CreateLunMappingResponse CreateLUNMapping(CreateLunMappingRequest request)
        {
            // Stays null unless the provider call returns normally; a null result therefore means
            // either that the provider itself returned null or that it threw.
            CreateLunMappingResponse objCreateLunMappingResponse = null;
            try
            {
                // Any exception from the factory or the provider, including a null request or a
                // null storage system, is caught below and discarded, so the caller sees only a
                // null response and the cause is lost.
                objCreateLunMappingResponse = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateLUNMapping(request);
            }
            catch (Exception)
            {
            }
            finally
            {
                // EndJobLogging runs on success and on failure alike, so job logging is always
                // closed once this call returns; callers should not close it again after calling
                // this method.
                PelnetiaLogger.EndJobLogging();
            }
            return objCreateLunMappingResponse;
        }

        /// <summary>
        /// To get mapping information for a lun configured with igroups on a storage system
        /// </summary>
        /// <param name="request">request object representing the single lun mapped information parameter</param>
        /// <returns>response object wherever there is mapping or which mapping is retrieved; null if the lookup failed</returns>
        /// <remarks>
        /// Find igroups in which a particular lun has mappings on a storage system
        /// </remarks>
        public GetLunMappingInfoResponse GetLunMappingInfo(GetLunMappingInfoRequest request)
        {
            GetLunMappingInfoResponse getLunMappingInfoResponse = null;
            try
            {
                // Failures here are discarded in the same way as in CreateLUNMapping, so a null
                // response cannot tell "no mappings found" apart from "the lookup threw".
                getLunMappingInfoResponse = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunMappingInfo(request);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Ends job logging on every path, matching the other mapping calls; the
                // non-mapping operations in this class never call it.
                PelnetiaLogger.EndJobLogging();
            }
            return getLunMappingInfoResponse;
        }

        /// <summary>
        /// To delete a lun mapping from an igroup
        /// </summary>
        /// <param name="request">request object representing the unmapping parameter</param>
        /// <returns>response object representing the unmapping status; null if the unmapping failed</returns>
        public DeleteLunMappingResponse DeleteLUNMapping(DeleteLunMappingRequest request)
        {
            DeleteLunMappingResponse deleteLunMappingResponse = null;
            try
            {
                // Exceptions are swallowed, so the caller only learns about a failed unmapping
                // through a null response, never through an exception.
                deleteLunMappingResponse = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).DeleteLUNMapping(request);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when the unmapping throws, so job logging is closed before the null
                // response goes back to the caller.
                PelnetiaLogger.EndJobLogging();
            }
            return deleteLunMappingResponse;
        }

        /// <summary>
        /// Gets the signature of the specified LUN
        /// </summary>
        public GetLunSignatureResponse GetLUNSignature(GetLunSignatureRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNSignature(request);
        }

        /// <summary>
        /// Sets the signature of the specified LUN
        /// </summary>
        public SetLunSignatureResponse SetLUNSignature(SetLunSignatureRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLUNSignature(request);
        }

        /// <summary>
        /// Gets an attribute of the specified LUN
        /// </summary>
        public GetLunAttributeResponse GetLUNAttribute(GetLunAttributeRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNAttribute(request);
        }

        /// <summary>
        /// Sets an attribute of the specified LUN
        /// </summary>
        public SetLunAttributeResponse SetLUNAttribute(SetLunAttributeRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLUNAttribute(request);
        }

        /// <summary>
        /// Gets the geometry of the specified LUN
        /// </summary>
        public GetLunGeometryResponse GetLunGeometry(GetLunGeometryRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunGeometry(request);
        }

        /// <summary>
        /// Gets the disk guid of the specified LUN
        /// </summary>
        public GetDiskGuidResponse GetDiskGuid(GetDiskGuidRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetDiskGuid(request);
        }

        /// <summary>
        /// Gets the size of the specified LUN
        /// </summary>
        public GetLunSizeResponse GetLUNSize(GetLunSizeRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNSize(request);
        }

        /// <summary>
        /// Resizes the specified LUN
        /// </summary>
        public ResizeLunResponse ResizeLUN(ResizeLunRequest request)
        {
            // Provider exceptions reach the caller unchanged here, and job logging is not ended,
            // unlike the mapping calls.
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).ResizeLUN(request);
        }

        /// <summary>
        /// Gets information about the specified LUN
        /// </summary>
        public GetLunInfoResponse GetLunInfo(GetLunInfoRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunInfo(request);
        }

        /// <summary>
        /// Gets inquiry information of the specified LUN
        /// </summary>
        public GetLUNInquiryInfoResponse GetLUNInquiryInfo(GetLUNInquiryInfoRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNInquiryInfo(request);
        }

        /// <summary>
        /// Takes the specified LUN offline
        /// </summary>
        public OfflineLunResponse OfflineLun(OfflineLunRequest request)
        {
            // Provider exceptions reach the caller unchanged and job logging is left open; only
            // the mapping calls close it.
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).OfflineLun(request);
        }

        /// <summary>
        /// Brings the specified LUN online
        /// </summary>
        public OnlineLunResponse OnlineLun(OnlineLunRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).OnlineLun(request);
        }

        /// <summary>
        /// Gets the serial number of the specified LUN
        /// </summary>
        public GetLunSerialNumberResponse GetLunSerialNumber(GetLunSerialNumberRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunSerialNumber(request);
        }

        /// <summary>
        /// Sets the serial number of the specified LUN
        /// </summary>
        public SetLunSerialNumberResponse SetLunSerialNumber(SetLunSerialNumberRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLunSerialNumber(request);
        }

        /// <summary>
        /// Gets the serial number of the target LUN
        /// </summary>
        public GetTargetLunSerialNumberResponse GetTargetLunSerialNumber(GetTargetLunSerialNumberRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetTargetLunSerialNumber(request);
        }

        /// <summary>
        /// Gets the path of the target LUN
        /// </summary>
        public GetTargetLunPathResponse GetTargetLunPath(GetTargetLunPathRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetTargetLunPath(request);
        }

        /// <summary>
        /// Creates the target LUN
        /// </summary>
        public CreateTargetLunResponse CreateTargetLun(CreateTargetLunRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateTargetLun(request);
        }

        /// <summary>
        /// Gets the maximum size a LUN can have
        /// </summary>
        public GetLUNMaxSizeResponse GetLUNMaxSize(GetLUNMaxSizeRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNMaxSize(request);
        }

        /// <summary>
        /// Adds reporting nodes to a LUN map
        /// </summary>
        public AddLunMapReportingNodesResponse AddLunMapReportingNodes(AddLunMapReportingNodesRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).AddLunMapReportingNodes(request);
        }

        /// <summary>
        /// Removes reporting nodes from a LUN map
        /// </summary>
        public RemoveLunMapReportingNodesResponse RemoveLunMapReportingNodes(RemoveLunMapReportingNodesRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).RemoveLunMapReportingNodes(request);
        }

        /// <summary>
        /// Gets whether the LUN initiator is logged in
        /// </summary>
        public GetLUNInitiatorLoggedInResponse GetLUNInitiatorLoggedIn(GetLUNInitiatorLoggedInRequest request)
        {
            return StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNInitiatorLoggedIn(request);
        }
        #endregion
    }
}
