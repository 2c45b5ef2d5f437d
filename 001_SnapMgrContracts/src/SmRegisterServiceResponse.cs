/*
 * Response to a registration request; adds nothing to SmResponse.
 */
using System.ServiceModel;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class SmRegisterServiceResponse:SmResponse
    {
       
    }
}
