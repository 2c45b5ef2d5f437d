/*
 * Maps a ZAPI error code to a localized snapshot error message. Codes 134 and 13025 share one
 * message, and any other unlisted code gets a generic message formatted with the code itself.
 */
using SnapDrive.Resources;

namespace SMCoreContracts
{
    public class ZapiErrorCodeMessage
    {
        public static string MapZapiError(int zapiErrorCode)
        {
            switch (zapiErrorCode)
            {
                case 28: return SDResources.SNAPSHOT_OUT_OF_SPACE;
                case 159: return SDResources.SNAPSHOT_AGGREGATE_FULL;
                case 135: return SDResources.SNAPSHOT_OVER_LIMIT;
                case 13020: return SDResources.SNAPSHOT_EXISTS;
                case 134:
                case 13025: return SDResources.SNAPSHOT_NO_SPACE;
                default: return string.Format(SDResources.CREATESN_SNAPSHOTOP_250, zapiErrorCode);
            }
        }

    }

}
