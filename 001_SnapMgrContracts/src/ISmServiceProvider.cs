/*
 * Base service contract in which only Ping carries OperationContract, so ServiceInfo and the
 * lifecycle methods are host-side members and are not exposed as service operations.
 */
using SMCoreContracts;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface ISmServiceProvider
    {
        SmServiceInfo ServiceInfo { get;set; }

        void Initialize(SmContext context);
        void Start(SmContext context);
        void Stop(SmContext context);
        void Stop(SmContext context, TimeSpan timeout);
        void Pause(SmContext context);

        [OperationContract]
        void Ping();
    }
}
