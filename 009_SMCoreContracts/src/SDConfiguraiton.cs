/*
 * Declares a WCF service contract that sets, gets, removes and validates a storage connection, and
 * reads the install configuration, each in one request and response pair.
 */
namespace SMCoreContracts
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    [ServiceContract]
    public interface SDConfiguraiton
    {
        [OperationContract]
        SDSetStorageConnectionResponse SDSetStorageConnection(SDSetStorageConnectionRequest request);

        [OperationContract]
        SDGetStorageConnectionResponse SDGetStorageConnection(SDGetStorageConnectionRequest request);

        [OperationContract]
        SDRemoveStorageConnectionResponse SDRemoveStorageConnection(SDRemoveStorageConnectionRequest request);

        [OperationContract]
        SDValidateStorageConnectionResponse SDValidateStorageConnection(SDValidateStorageConnectionRequest request);

        /// <summary>
        /// Uses the same request and response types as SDValidateStorageConnection, so callers
        /// build both calls alike and only the operation name tells them apart.
        /// </summary>
        [OperationContract]
        SDValidateStorageConnectionResponse SDValidateStorageConnectionEx(SDValidateStorageConnectionRequest request);

        [OperationContract]
        SDGetInstallConfigurationResponse SDGetInstallConfiguration(SDGetInstallConfigurationRequest request);


    }
}
