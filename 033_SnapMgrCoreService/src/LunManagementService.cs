/*
 * Handles LUN mapping create and delete, LUN listing and mapping-info lookups. For each request it
 * asks StorageServiceProviderFactory for a LUN management manager for the request's storage system
 * and passes the request to it. All four methods share one shape: a default response is made first
 * and replaced by the manager's response on success. On failure the default response gets the
 * exception message, so errors come back in Result rather than as exceptions. A throwing factory
 * call is reported the same way.
 */
using SMCoreContracts;
using System.ServiceModel;
using System;
using SnapMgrContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Core;
using SmJobsHelper;

namespace SnapMgrCoreService
{
    public partial class LunManagementService : SnapMgrHelper.SmServiceProvider, SMCoreContracts.LunManagement
    {
        public CreateLunMappingResponse CreateLUNMapping(CreateLunMappingRequest request)
        {
            CreateLunMappingResponse response = new CreateLunMappingResponse();

            try
            {
                // The manager is chosen per call from request.StorageSystem, so a null request
                // fails here and is reported through the generic catch below.
                response = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateLUNMapping(request);
            }
            catch (PelnetiaException ex)
            {
                // PelnetiaException adds its error code; other exceptions give only the message.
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

        public DeleteLunMappingResponse DeleteLUNMapping(DeleteLunMappingRequest request)
        {
            DeleteLunMappingResponse response = new DeleteLunMappingResponse();

            try
            {
                // Same flow as CreateLUNMapping, calling the delete operation on the selected
                // manager.
                response = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).DeleteLUNMapping(request);
            }
            catch (PelnetiaException ex)
            {
                response.Result.Message = ex.Message;
                response.Result.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // Only the message is kept here; SDError stays at the default response's value.
                response.Result.Message = ex.Message;
                return response;
            }

            return response;
        }

        public GetLunResponse GetLUNs(GetLunRequest request)
        {
            GetLunResponse response = new GetLunResponse();

            try
            {
                // On failure the default GetLunResponse comes back with only the error filled in,
                // so callers should check Result before reading the rest of the response.
                response = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNs(request);
            }
            catch (PelnetiaException ex)
            {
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

        public GetLunMappingInfoResponse GetLunMappingInfo(GetLunMappingInfoRequest request)
        {
            SMCoreContracts.GetLunMappingInfoResponse response = new GetLunMappingInfoResponse();

            try
            {
                response = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunMappingInfo(request);
            }
            catch (PelnetiaException ex)
            {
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
    }
}
