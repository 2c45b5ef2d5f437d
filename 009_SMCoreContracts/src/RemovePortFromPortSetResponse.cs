/*
 * Response to removing a port; Result is a new SDMessage by default, and PortSetInfo stays null
 * until filled in.
 */
namespace SMCoreContracts
{
    public class RemovePortFromPortSetResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public PortSet PortSetInfo { get; set; }

        public RemovePortFromPortSetResponse() : base() 
        {
            Result = new SDMessage();
        }

        public RemovePortFromPortSetResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
