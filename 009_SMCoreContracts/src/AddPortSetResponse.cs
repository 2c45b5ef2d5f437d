/*
 * Response to the add-port request: the default constructor starts Result as an empty SDMessage,
 * while PortSetInfo stays null until set.
 */
namespace SMCoreContracts
{
    public class AddPortSetResponse : SmResponseBase
    {
        public PortSet PortSetInfo { get; set; }
        public SDMessage Result { get; set; }

        public AddPortSetResponse() : base()
        {
            this.Result = new SDMessage();
        }

        public AddPortSetResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
