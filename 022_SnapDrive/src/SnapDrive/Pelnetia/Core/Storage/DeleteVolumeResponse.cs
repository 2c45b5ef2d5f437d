/*
 * Holds the reply to a volume deletion. Both constructors start Result as a new SDMessage with
 * error code 0 and an empty message, and the second also hands an SmRequestBase to the base
 * constructor.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class DeleteVolumeResponse : SmRequestBase
    {
        public DeleteVolumeResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
            Result.Message = string.Empty;
        }
        public DeleteVolumeResponse(SmRequestBase smRequestBase) : base(smRequestBase)
        {
            Result = new SDMessage();
            Result.SDError = 0;
            Result.Message = string.Empty;
        }

        public SDMessage Result { get; set; }
    }
}
