/*
 * Maps the error names that different callers use onto SDAPIErrors codes, so a result tested
 * against any of these constants is tested against one underlying code. Several names share a
 * value: SUCCESS, Success, SDNoError, OK, ERROR_SUCCESS, SDSUCCESS and SDCLIResult.SUCCESS are
 * equal, and so are SDGenericError, InternalError, APIFAILED, ERROR_GENERIC and
 * SDU_ERROR_PELNETIA_ERROR.
 */
namespace SMCoreContracts
{
    /// <summary>
    /// SDMessage.SDError values under the names the callers use; each is the SDAPIErrors code of
    /// the same meaning.
    /// </summary>
    public static class SDError
    {
        /// <summary>
        /// These four names are one constant, so a switch on an SDError value may use only one of
        /// them as a case label; a second one is a duplicate-label compile error.
        /// </summary>
        public const int SUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int Success = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int SDNoError = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int OK = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int SDInvalidInput = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
        public const int InvalidInput = (int)SDAPIErrors.SDAPI_INVALID_INPUT;
        public const int SDGenericError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
        public const int InternalError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
        public const int APIFAILED = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
        public const int NotFound = (int)SDAPIErrors.SDAPI_OBJECT_DOES_NOT_EXIST;
    }

    public static class SDWellKnownErrorCode
    {
        public const int ERROR_SUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int ERROR_GENERIC = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
    }

    public static class SnapDriveError
    {
        public const int SDSUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS;
    }

    public enum SdErrors
    {
        /// <summary>
        /// Holds the internal-error code, so casting an SDAPIErrors internal error to SdErrors
        /// yields this member.
        /// </summary>
        SDU_ERROR_PELNETIA_ERROR = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR
    }

    public enum SDMessageEnum
    {
        INVALID_ARGUMENTS = (int)SDAPIErrors.SDAPI_INVALID_INPUT,
        INTERNAL_ERROR = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR
    }

    public enum SDMessageCode
    {
        AuthConfigCriticalError = (int)SDAPIErrors.SDAPI_ACCESS_DENIED
    }

    public enum SDCLIResult
    {
        SUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS
    }
}

namespace SMCoreContracts.FCPManagement
{
    /// <summary>
    /// Event ids that the FCP initiator operations write to the event log.
    /// </summary>
    public enum GetFCPInitiatorManagementEvents
    {
        /// <summary>
        /// It is the first member and has no initializer, so its value is 0.
        /// </summary>
        SDGetFCPInitiator
    }
}
