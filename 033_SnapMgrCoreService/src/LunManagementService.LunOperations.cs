/*
 * Each LUN operation is a thin pass-through: it asks StorageServiceProviderFactory for the LUN
 * manager of the request's storage system, hands the request on unchanged and returns that
 * manager's response. No check, logging or retry happens here. The only added work is turning an
 * exception into text on a freshly built response, so a caller learns of failure through Result
 * rather than through a throw. These methods read no fields, so they can be called in any order.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The rest of the LUN operations: each is passed to the LUN manager of the request's storage
    /// system, with the same error mapping as CreateLUNMapping.
    /// </summary>
    public partial class LunManagementService
    {
        public CreateLunResponse CreateLUN(CreateLunRequest request)
        {
            // The blank response exists only for the failure path: the catches below write into
            // its Result, while a successful call replaces it with the manager's own object.
            CreateLunResponse response = new CreateLunResponse();

            try
            {
                // The factory is asked on every call, so the manager follows this request's
                // StorageSystem. An exception from the lookup itself lands in the same catches as
                // one from CreateLUN.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateLUN(request);
            }
            catch (PelnetiaException ex)
            {
                // A PelnetiaException gives both its message and its ErrorCode, stored as SDError;
                // every other field of the blank response keeps its default.
                response.Result.Message = ex.Message;
                response.Result.SDError = ex.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // Any other exception keeps only its message. SDError stays as the blank response
                // had it, and the exception's type, stack trace and inner exceptions are dropped.
                response.Result.Message = ex.Message;
                return response;
            }

            return response;
        }

        /// <summary>
        /// Same shape as CreateLUN. The PelnetiaException catch has to come before the Exception
        /// catch; in the other order the compiler rejects the specific clause as unreachable.
        /// </summary>
        public DeleteLunResponse DeleteLUN(DeleteLunRequest request)
        {
            DeleteLunResponse response = new DeleteLunResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).DeleteLUN(request);
            }
            catch (PelnetiaException ex)
            {
                // A failed delete is reported, not retried; whether to call DeleteLUN again is
                // left to the caller.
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
        /// A null request fails at request.StorageSystem with a NullReferenceException, which the
        /// general catch turns into a message-only response.
        /// </summary>
        public GetLunSignatureResponse GetLUNSignature(GetLunSignatureRequest request)
        {
            GetLunSignatureResponse response = new GetLunSignatureResponse();

            try
            {
                // Whatever the manager returns is passed back unchanged, null included; this
                // method adds nothing to a successful response.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNSignature(request);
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
        /// The request reaches the manager exactly as received; none of its fields is checked here,
        /// so validation is up to the manager.
        /// </summary>
        public SetLunSignatureResponse SetLUNSignature(SetLunSignatureRequest request)
        {
            SetLunSignatureResponse response = new SetLunSignatureResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLUNSignature(request);
            }
            catch (PelnetiaException ex)
            {
                // The exception is not rethrown: after these two assignments, the caller's only
                // trace of it is Message and SDError on the returned response.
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
        /// On failure the blank response comes back, so any data fields on it hold only their
        /// defaults; a caller should read Result before trusting them.
        /// </summary>
        public GetLunAttributeResponse GetLUNAttribute(GetLunAttributeRequest request)
        {
            GetLunAttributeResponse response = new GetLunAttributeResponse();

            try
            {
                // The manager is looked up again even right after a SetLUNAttribute call, since
                // nothing is cached between calls.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNAttribute(request);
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

        public SetLunAttributeResponse SetLUNAttribute(SetLunAttributeRequest request)
        {
            SetLunAttributeResponse response = new SetLunAttributeResponse();

            try
            {
                // Nothing is logged on either path here; a failure shows only through the returned
                // Result.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLUNAttribute(request);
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
        /// Error mapping is the one used by CreateLUN and by the IGroupService port-set calls.
        /// </summary>
        public GetLunGeometryResponse GetLunGeometry(GetLunGeometryRequest request)
        {
            GetLunGeometryResponse response = new GetLunGeometryResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunGeometry(request);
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
        /// The return inside each catch ends the method with the blank response; the final return
        /// is reached only when the manager call finished without throwing.
        /// </summary>
        public GetDiskGuidResponse GetDiskGuid(GetDiskGuidRequest request)
        {
            GetDiskGuidResponse response = new GetDiskGuidResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetDiskGuid(request);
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
        /// Any size value comes only from the manager's response; this method computes and converts
        /// nothing.
        /// </summary>
        public GetLunSizeResponse GetLUNSize(GetLunSizeRequest request)
        {
            GetLunSizeResponse response = new GetLunSizeResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNSize(request);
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

        public ResizeLunResponse ResizeLUN(ResizeLunRequest request)
        {
            ResizeLunResponse response = new ResizeLunResponse();

            try
            {
                // If the manager throws after it has already changed the LUN, this method does not
                // undo that change; the response only carries the message.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).ResizeLUN(request);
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

        public GetLunInfoResponse GetLunInfo(GetLunInfoRequest request)
        {
            GetLunInfoResponse response = new GetLunInfoResponse();

            try
            {
                // GetLunInfo and GetLUNInquiryInfo each ask the factory separately, so two calls
                // for the same LUN go through two manager lookups.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunInfo(request);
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

        public GetLUNInquiryInfoResponse GetLUNInquiryInfo(GetLUNInquiryInfoRequest request)
        {
            GetLUNInquiryInfoResponse response = new GetLUNInquiryInfoResponse();

            try
            {
                // Inquiry data is produced by the manager; this method neither parses nor checks
                // it.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNInquiryInfo(request);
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
        /// Offline and online are separate requests, and no order between them is enforced here;
        /// these methods keep no record of a LUN's state between calls.
        /// </summary>
        public OfflineLunResponse OfflineLun(OfflineLunRequest request)
        {
            OfflineLunResponse response = new OfflineLunResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).OfflineLun(request);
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
        /// Like OfflineLun, a failure here leaves no mark on this object; a retry is a new call
        /// with a fresh blank response.
        /// </summary>
        public OnlineLunResponse OnlineLun(OnlineLunRequest request)
        {
            OnlineLunResponse response = new OnlineLunResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).OnlineLun(request);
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

        public GetLunSerialNumberResponse GetLunSerialNumber(GetLunSerialNumberRequest request)
        {
            GetLunSerialNumberResponse response = new GetLunSerialNumberResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunSerialNumber(request);
            }
            catch (PelnetiaException ex)
            {
                // SDError is set only in this clause, so a caller can tell a PelnetiaException
                // from any other failure, which leaves SDError as the blank response had it.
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
        /// Set calls follow the same mapping as the get calls: success returns the manager's
        /// object, failure the blank one with the message.
        /// </summary>
        public SetLunSerialNumberResponse SetLunSerialNumber(SetLunSerialNumberRequest request)
        {
            SetLunSerialNumberResponse response = new SetLunSerialNumberResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).SetLunSerialNumber(request);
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

        public GetTargetLunSerialNumberResponse GetTargetLunSerialNumber(GetTargetLunSerialNumberRequest request)
        {
            GetTargetLunSerialNumberResponse response = new GetTargetLunSerialNumberResponse();

            try
            {
                // This request carries its own StorageSystem, so this serial number and the one
                // from GetLunSerialNumber may come from different managers.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetTargetLunSerialNumber(request);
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
        /// Target-LUN operations are routed like the others, by request.StorageSystem alone.
        /// </summary>
        public GetTargetLunPathResponse GetTargetLunPath(GetTargetLunPathRequest request)
        {
            GetTargetLunPathResponse response = new GetTargetLunPathResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetTargetLunPath(request);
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
        /// Nothing created before a failure is cleaned up by this method; it only reports the
        /// exception.
        /// </summary>
        public CreateTargetLunResponse CreateTargetLun(CreateTargetLunRequest request)
        {
            CreateTargetLunResponse response = new CreateTargetLunResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).CreateTargetLun(request);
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
        /// Both catches return the blank response built at the top, so no partial reply from a
        /// throwing manager call ever reaches the caller.
        /// </summary>
        public RenameLunResponse RenameLUN(RenameLunRequest request)
        {
            RenameLunResponse response = new RenameLunResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).RenameLUN(request);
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

        public GetLUNMaxSizeResponse GetLUNMaxSize(GetLUNMaxSizeRequest request)
        {
            GetLUNMaxSizeResponse response = new GetLUNMaxSizeResponse();

            try
            {
                // The maximum size is whatever the manager reports; no bound is applied or cached
                // here.
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNMaxSize(request);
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
        /// Adding and removing reporting nodes are independent calls; nothing here pairs them or
        /// checks that a removed node had been added.
        /// </summary>
        public AddLunMapReportingNodesResponse AddLunMapReportingNodes(AddLunMapReportingNodesRequest request)
        {
            AddLunMapReportingNodesResponse response = new AddLunMapReportingNodesResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).AddLunMapReportingNodes(request);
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

        public RemoveLunMapReportingNodesResponse RemoveLunMapReportingNodes(RemoveLunMapReportingNodesRequest request)
        {
            RemoveLunMapReportingNodesResponse response = new RemoveLunMapReportingNodesResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).RemoveLunMapReportingNodes(request);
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
        /// Whether an initiator is logged in is decided wholly by the manager; this wrapper only
        /// routes the request and maps exceptions.
        /// </summary>
        public GetLUNInitiatorLoggedInResponse GetLUNInitiatorLoggedIn(GetLUNInitiatorLoggedInRequest request)
        {
            GetLUNInitiatorLoggedInResponse response = new GetLUNInitiatorLoggedInResponse();

            try
            {
                response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLUNInitiatorLoggedIn(request);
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
