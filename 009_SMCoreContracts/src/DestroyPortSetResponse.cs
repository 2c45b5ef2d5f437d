/*
 * Response to a destroy request holding only Result, a new SDMessage by default or the one passed
 * in.
 */
namespace SMCoreContracts
{
    public class DestroyPortSetResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }

        public DestroyPortSetResponse() : base()
        {
            this.Result = new SDMessage();
        }

        public DestroyPortSetResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
