/*
 * Exposes three ALUA path operations (get, repair, set) by forwarding each request unchanged to a
 * proxy channel opened against localhost on port 808 and returning the proxy's response. Each call
 * opens its own channel and disposes it when the using block exits, so calls share no channel
 * state.
 */
using SMCoreContracts;
using SnapDrive.Proxy;

namespace SnapMgrCoreService
{
    public class AluaManagementService : SnapMgrHelper.SmServiceProvider, SDAluaManagement
    {
        public GetSdAluaPathsResponse GetSdAluaPaths(GetSdAluaPathsRequest request)
        {
            // The return value is computed before the using block disposes the channel, so the
            // response is fully received before the connection closes.
            using (SdChannel<SDAluaManagementChannel> sdAluaManagementChannel = SdProxyFactory.GetSDAluaManagementProxy("localhost", 808))
            {
                return sdAluaManagementChannel.Proxy.GetSdAluaPaths(request);
            }
        }

        public RepairSdAluaPathsResponse RepairSdAluaPaths(RepairSdAluaPathsRequest request)
        {
            using (SdChannel<SDAluaManagementChannel> sdAluaManagementChannel = SdProxyFactory.GetSDAluaManagementProxy("localhost", 808))
            {
                return sdAluaManagementChannel.Proxy.RepairSdAluaPaths(request);
            }
        }

        public SetSdAluaPathsResponse SetSdAluaPaths(SetSdAluaPathsRequest request)
        {
            using (SdChannel<SDAluaManagementChannel> sdAluaManagementChannel = SdProxyFactory.GetSDAluaManagementProxy("localhost", 808))
            {
                return sdAluaManagementChannel.Proxy.SetSdAluaPaths(request);
            }
        }
    }
}
