using System.Collections.Generic;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// the input data of the GetActiveStorges service
    /// </summary>
    public class GetActiveStoragesInputData
    {
        /// <summary>
        /// get or set the SupportedStorageSystemList
        /// </summary>
        public IEnumerable<string> SupportedStorageSystemList { get; set; }

        /// <summary>
        /// get or set the ResourceType
        /// </summary>
        public ResourceType ResourceType { get; set; }

        /// <summary>
        /// get or set the ExcludeFootprint flag 
        /// </summary>
        public bool ExcludeFootprint { get; set; }

        /// <summary>
        /// get or set the HostName
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// get or set the GetFlexCloneLevel 
        /// </summary>
        public bool? GetFlexCloneLevel { get; set; }

        /// <summary>
        /// get or set the RequestBase
        /// </summary>
        public SmRequestBase RequestBase { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public GetActiveStoragesInputData()
        {
        }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="supportedStorageSystemList"></param>
        /// <param name="targetResourceType"></param>
        /// <param name="excludeFootprint"></param>
        /// <param name="smRequestBase"></param>
        public GetActiveStoragesInputData(IEnumerable<string> supportedStorageSystemList, ResourceType targetResourceType, bool excludeFootprint, SmRequestBase smRequestBase)
        {
            // The sequence reference is stored as given and not copied, so a lazy sequence runs
            // only when this property is read, and may run again on each read.
            SupportedStorageSystemList = supportedStorageSystemList;
            ResourceType = targetResourceType;
            ExcludeFootprint = excludeFootprint;
            // HostName and GetFlexCloneLevel are not set by this constructor. HostName stays null,
            // and GetFlexCloneLevel stays null rather than false, until a caller assigns them.
            RequestBase = smRequestBase;
        }
    }
}
