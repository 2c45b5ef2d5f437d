/*
 * Offers one asynchronous method per EMS data collection operation. Each posts to a fixed resource
 * name under ServicePath through PostRequestAsync and returns that task unawaited. Creating an
 * instance runs the base constructor, which builds the HTTP client and can throw on an invalid
 * ServerBaseUrl. After that, HTTP failures and exceptions arrive as messages on the response
 * rather than as faulted tasks. Operations without input pass a null request.
 */
using SMCoreContracts.Ems;
using System.Threading.Tasks;

namespace SnapManager.SMSProxy
{
    public class EmsProxy : ApiControllerProxy
    {
        /// <summary>
        /// Each constant is the resource name posted by one wrapper method below, sent exactly as
        /// written.
        /// </summary>
        private const string SendDataCollectionEMS = "SendDataCollectionEMS";
        private const string GetDataCollectionEmsTarget = "GetDataCollectionEmsTarget";
        private const string SetDataCollectionEmsTarget = "SetDataCollectionEmsTarget";
        private const string GetDataCollectionEmsStatus = "GetDataCollectionEmsStatus";
        private const string EnableDataCollectionEms = "EnableDataCollectionEms";
        private const string DisableDataCollectionEms = "DisableDataCollectionEms";
        private const string GetDataCollectionEmsSchedule = "GetDataCollectionEmsSchedule";
        private const string SetDataCollectionEmsSchedule = "SetDataCollectionEmsSchedule";

        protected override string ServicePath
        {
            // The trailing slash keeps "ems" as a path segment when a name is resolved against it.
            // For example, GetDataCollectionEmsStatus gives
            // services/ems/GetDataCollectionEmsStatus, whereas without the slash the result would
            // be services/GetDataCollectionEmsStatus.
            get { return "services/ems/"; }
        }

        public Task<SMCoreContracts.SmResponse> SendDataCollectionEMSAsync()
        {
            // The task is returned unawaited, so the caller must check the response's messages to
            // detect failure.
            Task<SMCoreContracts.SmResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SMCoreContracts.SmResponse>(
                    SendDataCollectionEMS,
                    null);

            return result;
        }

        public Task<SmGetDataCollectionEmsTargetResponse> GetDataCollectionEmsTargetAsync()
        {
            Task<SmGetDataCollectionEmsTargetResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SmGetDataCollectionEmsTargetResponse>(
                    GetDataCollectionEmsTarget,
                    null);

            return result;
        }

        public Task<SMCoreContracts.SmResponse> SetDataCollectionEmsTargetAsync(
            SmSetDataCollectionEmsTargetRequest request)
        {
            // The request is passed with SmRequest as its declared type argument.
            Task<SMCoreContracts.SmResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SMCoreContracts.SmResponse>(
                    SetDataCollectionEmsTarget,
                    request);

            return result;
        }

        public Task<SmGetDataCollectionEmsStatusResponse> GetDataCollectionEmsStatusAsync()
        {
            // The response type argument is the class PostRequestAsync instantiates and
            // deserializes into. On failure the caller still gets this type, holding messages and
            // whatever its parameterless constructor set.
            Task<SmGetDataCollectionEmsStatusResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SmGetDataCollectionEmsStatusResponse>(
                    GetDataCollectionEmsStatus,
                    null);

            return result;
        }

        public Task<SMCoreContracts.SmResponse> EnableDataCollectionEmsAsync()
        {
            Task<SMCoreContracts.SmResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SMCoreContracts.SmResponse>(
                    EnableDataCollectionEms,
                    null);

            return result;
        }

        public Task<SMCoreContracts.SmResponse> DisableDataCollectionEmsAsync()
        {
            Task<SMCoreContracts.SmResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SMCoreContracts.SmResponse>(
                    DisableDataCollectionEms,
                    null);

            return result;
        }

        public Task<SmGetDataCollectionEmsScheduleResponse> GetDataCollectionEmsScheduleAsync()
        {
            Task<SmGetDataCollectionEmsScheduleResponse> result =
                PostRequestAsync<SMCoreContracts.SmRequest, SmGetDataCollectionEmsScheduleResponse>(
                    GetDataCollectionEmsSchedule,
                    null);

            return result;
        }

        public Task<SMCoreContracts.SmResponse> SetDataCollectionEmsScheduleAsync(
            SmSetDataCollectionEmsScheduleRequest request)
        {
            // This is the only wrapper whose TRequest is the concrete request type.
            Task<SMCoreContracts.SmResponse> result =
                PostRequestAsync<SmSetDataCollectionEmsScheduleRequest, SMCoreContracts.SmResponse>(
                    SetDataCollectionEmsSchedule,
                    request);

            return result;
        }
    }
}
