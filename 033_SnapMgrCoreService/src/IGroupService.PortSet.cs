/*
 * Both port-set calls share one shape. A blank response is built first so a failure has something
 * to fill in, and a successful call replaces it with the manager's reply. An exception is turned
 * into a message on that blank response instead of escaping to the caller.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Binding an igroup to a port set and unbinding it, passed to the igroup manager of the
    /// request's storage system like the other igroup operations.
    /// </summary>
    public partial class IGroupService
    {
        public BindIgroupToPortSetResponse BindIgroupToPortset(BindIgroupToPortSetRequest request)
        {
            BindIgroupToPortSetResponse response = new BindIgroupToPortSetResponse();
            try
            {
                // On success the manager's own response object is returned unchanged, null
                // included; nothing is added to it here.
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).BindIgroupToPortset(request);
            }
            catch (PelnetiaException ex)
            {
                // A PelnetiaException also carries its ErrorCode into SDError; the general catch
                // below sets only the message.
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

        public UnBindIgroupFromPortSetResponse UnBindIgroupFromPortset(UnBindIgroupFromPortSetRequest request)
        {
            UnBindIgroupFromPortSetResponse response = new UnBindIgroupFromPortSetResponse();
            try
            {
                // A failure inside the factory lookup itself, or a null request, is caught by the
                // same two clauses.
                response = StorageServiceProviderFactory.GetIgroupManager(request.StorageSystem).UnBindIgroupFromPortset(request);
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
