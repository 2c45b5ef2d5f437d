/*
 * Response to an unregistration request; adds nothing to SmResponse.
 */
using System.ServiceModel;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class SmUnRegisterServiceResponse:SmResponse
    {
    }
}
