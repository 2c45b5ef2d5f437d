/*
 * Holds the reply to a clone-resource deletion. Each constructor gives Result a new SDMessage with
 * error code 0 and an empty message, and the second also passes an existing SmRequestBase to the
 * base constructor.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class DeleteCloneResourcesResponse:SmRequestBase
    {
        public DeleteCloneResourcesResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
            Result.Message = string.Empty;
        }
        public DeleteCloneResourcesResponse(SmRequestBase smRequestBase) : base(smRequestBase)
        {
            Result = new SDMessage();
            Result.SDError = 0;
            Result.Message = string.Empty;
        }

        public SDMessage Result { get; set; }
    }
}
