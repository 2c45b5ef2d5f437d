using SMCoreContracts;
using GaldaLor.SnapManager.Log;

namespace SnapMgrContracts
{
    public interface ISmResponse
    {
        // Flag that specifies whether the RM operation is successful.
        SMResult Result { get; set; }

        // SnapManager job associated with the response. The job itself is provided as a parameter
        // to the request. The object is also returned in the response by convenience.
        SmJob Job { get; set; }
    }
}
