namespace SnapDrive.Pelnetia.Core.Storage
{
    using SMCoreContracts;
    using PelnetiaLogger = SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger;

    public partial class CIFSServerManagementServiceProvider
    {
        /// <summary>
        /// The share ACL requests name no share and no access entry, so there is nothing to read or
        /// write: both report that, as a failed result.
        /// </summary>
        public GetSdCifsShareACLResponse GetCifsShareAcl(GetSdCifsShareACLRequest request)
        {
            GetSdCifsShareACLResponse response = new GetSdCifsShareACLResponse();
            response.Result.SDError = 102;
            response.Result.Message = "The request names no CIFS share whose access control list could be read.";
            PelnetiaLogger.LogError(response.Result.Message);
            return response;
        }

        public SetSdCifsShareACLResponse SetCifsShareAcl(SetSdCifsShareACLRequest request)
        {
            SetSdCifsShareACLResponse response = new SetSdCifsShareACLResponse();
            response.Result.SDError = 102;
            response.Result.Message = "The request names no CIFS share and no access entry to set.";
            PelnetiaLogger.LogError(response.Result.Message);
            return response;
        }
    }
}
