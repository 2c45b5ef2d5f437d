namespace SMCoreContracts.Ems
{
    using System;
    using System.ServiceModel;

    using SMCoreContracts;
    using System.ServiceModel.Web;

    /// <summary>
    /// This interface is implemented to get the data collection.
    /// </summary>
    [ServiceContract]
    public interface IGetDataCollection
    {
        /// <summary>
        /// Gets the data collection.
        /// </summary>
        /// <param name="request">The request.</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDataCollection", Method = "POST")]
        SmGetDataCollectionResponse GetDataCollection(SmGetDataCollectionRequest request);
    }
}
