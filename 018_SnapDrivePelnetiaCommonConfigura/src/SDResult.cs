using SMCoreContracts;

namespace SnapDrive.Pelnetia
{
    /// <summary>
    /// SDMessage.SDError values of a successful or failed SnapDrive operation, as the SDAPIErrors
    /// codes of the same meaning.
    /// </summary>
    public static class SDResult
    {
        public const int S_OK = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int SA_SUCCESS = (int)SDAPIErrors.SDAPI_SUCCESS;
        public const int SA_FAILED = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
    }
}
