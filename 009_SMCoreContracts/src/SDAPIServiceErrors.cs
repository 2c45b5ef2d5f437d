namespace SMCoreContracts
{
    /// <summary>
    /// SDError values of the storage connection calls (get, set, remove).
    /// </summary>
    public enum SDAPIServicesError : int
    {
        SUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS,
        LEGACY_MIXEDLIF = (int)SDAPIErrors.SDAPI_LEGACY_SET_STORAGE_CONNECTION_MIXED_LIF_FAILED
    }

    /// <summary>
    /// SDError values of a storage connection validation or save as a whole.
    /// </summary>
    public enum SDAPIServerSettingStatus : int
    {
        SUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS,
        STORAGE_CONTROLLERS_in_sync_and_multiple_settings = 904
    }
}

namespace SMCoreContracts.Vvol
{
    /// <summary>
    /// SDError values of the virtual machine and snapshot calls.
    /// </summary>
    public static class Errors
    {
        public const int E_SDAPI_NO_ERROR = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int E_SDAPI_NO_TARGETS_TO_PROCESS = (int)SDAPIErrors.SDAPI_NO_OPERATION;
    }
}
