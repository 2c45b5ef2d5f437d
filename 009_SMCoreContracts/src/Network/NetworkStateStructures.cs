namespace SMCoreContracts.Network
{
    using System.Xml.Serialization;
    using System.Net.NetworkInformation;
    using System.ServiceModel;
    
    /// <summary>
    /// Members have implicit values 0 to 3, so reordering or inserting one changes the numbers any
    /// persisted or numeric value maps to.
    /// </summary>
    public enum SDNetworkInterfaceProtocol
    {
        Nfs,
        Cifs,
        fcache,
        iscsi,
        fcp
        
    }

    /// <summary>
    /// These methods deal with SDNetworkInterfaces management.
    /// </summary>
    public interface SDNetworkInterfacesManagement
    {
        /// <summary>
        /// Gets the properties of all the network interfaces.
        /// </summary>
        /// <param name="request">
        /// The request payload with the paramaters/arguments
        /// </param>
        /// <returns>Returns the properties of all the network interfaces</returns>
        SDGetNetworkInterfacesResponse SDGetNetworkInterfaces(SDGetNetworkInterfacesRequest request);
    }


}
