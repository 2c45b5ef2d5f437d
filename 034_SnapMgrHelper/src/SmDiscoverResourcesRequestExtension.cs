/*
 * Reports whether a discover-resources request is an inventory request. This is true only for
 * SMSQL and only when Context has a non-null "SqlCategory" entry; every other plugin code gives
 * false.
 */
using SMCoreContracts;

namespace SnapMgrHelper
{
    public static class SmDiscoverResourcesRequestExtension
    {

        public static bool IsInventoryRequest(this SmDiscoverResourcesRequest self, SmPluginCode code)
        {
            var isInventoryRequest = false;
            switch (code)
            {
                case SmPluginCode.SMSQL:
                    isInventoryRequest = self.Context != null && self.Context["SqlCategory"] != null;
                    break;            
            }
            return isInventoryRequest;
        }

    }
}
