namespace SnapMgrHelper
{
    using SMCoreContracts;

    /// <summary>
    /// Calls an operation of the management server's REST services (Service.svc//Method) at the
    /// URL the request names (RestAdapter.ConfigureURL); the reply is a data contract.
    /// </summary>
    public static class SmsRestHelper
    {
        public static TRes Post<TReq, TRes>(TReq request, string serviceName, string methodName, bool isAuthorized = false)
            where TReq : SmRequestBase
            where TRes : new()
        {
            string url = request.ConfigureURL(serviceName, methodName);
            return RestAdapter.Invoke<TReq, TRes>(request, "POST", url, true, isAuthorized);
        }
    }
}
