/*
 * Carries the request and response for reading the feature status a storage system reports, plus
 * holder types for licence information. A response holds a list of GetStorageFeatureStatusResult
 * entries, each its own SDMessage with a StorageFeatureStatusInfo attached, and an overall Result
 * that ToString summarises. GetSDLicenseInfo turns one StorageFeatureStatusInfo into an
 * SDLicenseInfo. StorageLicenseInfo groups these per storage system in StorageSystemLicensingInfo
 * entries.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;

namespace SMCoreContracts
{
    public class GetStorageFeatureStatusRequest : SmRequestBase
    {
        public GetStorageFeatureStatusRequest()
        {
        }

        /// <summary>
        /// Stores the storageSystem argument in StorageSystemId.
        /// </summary>
        public GetStorageFeatureStatusRequest(string storageSystem)
        {
            StorageSystemId = storageSystem;
        }

        public string StorageSystemId { get; set; }
    }

    public class GetStorageFeatureStatusResponse : SmResponseBase
    {
        public GetStorageFeatureStatusResponse()
        {
            Result = new SDMessage();
            StorageFeatureStatusResults = new List<GetStorageFeatureStatusResult>();
        }

        /// <summary>
        /// Leaves StorageFeatureStatusResults null, unlike the default constructor, which creates
        /// an empty list.
        /// </summary>
        public GetStorageFeatureStatusResponse(SDMessage result)
        {
            Result = result;
        }

        public GetStorageFeatureStatusResponse(List<GetStorageFeatureStatusResult> getFeatureStatusResults,
                                                SDMessage result)
        {
            StorageFeatureStatusResults = getFeatureStatusResults;
            Result = result;
        }

        public SDMessage Result { get; set; }

        public List<GetStorageFeatureStatusResult> StorageFeatureStatusResults { get; set; }

        /// <summary>
        /// Reports failure only when Result exists and SDError is non-zero, using "unknown error"
        /// in place of a null or empty message; a null Result counts as success. For SDError 5 with
        /// an empty Message it returns "Error Message: unknown error, Error Code: 5".
        /// </summary>
        public override string ToString()
        {
            var s = new StringBuilder();
            if ((Result != null) && (Result.SDError != 0))
            {
                s.AppendFormat("Error Message: {0}, Error Code: {1}",
                               (string.IsNullOrEmpty(Result.Message) ? "unknown error" : Result.Message),
                               Result.SDError);
            }
            else
            {
                s.AppendFormat("Success.");
            }

            return s.ToString();
        }
    }

    public class GetStorageFeatureStatusResult : SDMessage
    {
        public GetStorageFeatureStatusResult()
        {
        }

        public StorageFeatureStatusInfo featureInfo { get; set; }
    }

    public class StorageFeatureStatusInfo
    {

        #region Constructors

        public StorageFeatureStatusInfo()
        {
        }


        public StorageFeatureStatusInfo(string featurename, string note, string status)
        {
            FeatureName = featurename;
            Notes = note;
            Status = status;
        }

        #endregion Constructors
        #region properties

        public string FeatureName { get; set; }

        public string Notes { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Copies FeatureName and maps Notes to FeatureDescription; Status is not carried over. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public static SDLicenseInfo GetSDLicenseInfo(StorageFeatureStatusInfo storageFeatureStatusInfo)
        {
            return new SDLicenseInfo
            {
                FeatureName = storageFeatureStatusInfo.FeatureName,
                FeatureDescription = storageFeatureStatusInfo.Notes
            };
        }
        #endregion properties
    }

    public class StorageLicenseInfo
    {
        public List<StorageSystemLicensingInfo> StorageSystemLicensingInfoList { get; set; }
        public SDMessage Result { get; set; }

        /// <summary>
        /// Both members start non-null, as do those of StorageSystemLicensingInfo, so per-system
        /// entries and their feature lists can be appended without null checks.
        /// </summary>
        public StorageLicenseInfo()
        {
            StorageSystemLicensingInfoList = new List<StorageSystemLicensingInfo>();
            Result = new SDMessage();
        }

    }

    public class StorageSystemLicensingInfo
    {
        public string StorageSystemId { get; set; }
        public List<SDLicenseInfo> FeatureInfo { get; set; }
        public SDMessage Result { get; set; }

        public StorageSystemLicensingInfo()
        {
            FeatureInfo = new List<SDLicenseInfo>();
            Result = new SDMessage();
        }
    }
}
