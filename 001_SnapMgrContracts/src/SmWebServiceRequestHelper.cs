/*
 * Answers whether a web-service request is internal: IsInternalRequest ignores its argument, logs
 * the answer on every call and always returns false.
 */
using System;
using SMCoreContracts;
using GaldaLor.SnapManager.Log;


namespace SnapMgrContracts
{
    public static class SmWebServiceRequestHelper
    {
        public static bool IsInternalRequest(SmRequest request)
        {
            bool internalRequest = false;

            LogUtility.WriteLog(String.Format("SmWebServiceRequestHelper::IsInternalRequest returned the value = {0}", internalRequest));

            return internalRequest;
        }

        public static void SetInternalRequest(SmRequest request, bool param)
        {
            if (request != null)
            {
                SMCoreContracts.SmContext cx = request.Context;
            }
        }
    }
}
