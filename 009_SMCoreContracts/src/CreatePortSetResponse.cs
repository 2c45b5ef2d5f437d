/*
 * Response to port set creation; Result is a new SDMessage unless one is passed in, and
 * PortSetInfo starts null.
 */
namespace SMCoreContracts
{
    public class CreatePortSetResponse : SmResponseBase
    {
        public PortSet PortSetInfo { get; set; }
        public SDMessage Result { get; set; }

        public CreatePortSetResponse() : base()
        {
            this.Result = new SDMessage();
        }

        public CreatePortSetResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
