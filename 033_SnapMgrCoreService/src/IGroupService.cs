/*
 * Forwards each igroup request to the igroup manager that StorageServiceProviderFactory picks for
 * the request's storage system, and returns that manager's response. All five methods use the same
 * pattern. Any exception, including one thrown while resolving the manager, is turned into a
 * returned response instead of being passed to the caller. The class keeps no state of its own
 * between calls.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    [Serializable]
    public partial class IGroupService : SmServiceProvider, IgroupManagement
    {
        /// <summary>
        /// On success the manager's response object is returned as it is, and the local default is
        /// discarded.
        /// </summary>
        public AddInitiatorToIgroupResponse AddInitiatorToIgroup(AddInitiatorToIgroupRequest request)
        {
            // Created before the try so that both catch blocks have an object to fill. If the call
            // below throws, the assignment never happens and the error goes into this fresh
            // response.
            AddInitiatorToIgroupResponse response = new AddInitiatorToIgroupResponse();
            try
            {
                // The factory lookup and the operation run in the same try. A failure to resolve a
                // manager for the storage system is therefore reported the same way as a failed
                // operation.
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).AddInitiatorToIgroup(request);
            }
            catch (PelnetiaException ex)
            {
                // Only PelnetiaException carries an error code to copy into SDError; other exceptions
                // set just the message.
                response.Result.Message = ex.Message;
                response.Result.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // SDError keeps whatever value a new response starts with, so callers see the
                // message but no error code from this path.
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Same wrap-and-report pattern as AddInitiatorToIgroup, applied to igroup creation.
        /// </summary>
        public CreateIgroupResponse CreateIgroup(CreateIgroupRequest request)
        {
            CreateIgroupResponse response = new CreateIgroupResponse();
            try
            {
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).CreateIgroup(request);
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

        /// <summary>
        /// Same pattern for reading an igroup. On failure the caller gets a default response that
        /// carries only error details.
        /// </summary>
        public GetIgroupResponse GetIgroup(GetIgroupRequest request)
        {
            GetIgroupResponse response = new GetIgroupResponse();
            try
            {
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).GetIgroup(request);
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

        // removes the igroup from the storage system
        public RemoveIgroupResponse RemoveIgroup(RemoveIgroupRequest request)
        {
            RemoveIgroupResponse response = new RemoveIgroupResponse();
            try
            {
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).RemoveIgroup(request);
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

        /// <summary>
        /// Same pattern for renaming. A failed rename comes back as a response, not as an
        /// exception.
        /// </summary>
        public RenameIgroupResponse RenameIgroup(RenameIgroupRequest request)
        {
            RenameIgroupResponse response = new RenameIgroupResponse();
            try
            {
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).RenameIgroup(request);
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
