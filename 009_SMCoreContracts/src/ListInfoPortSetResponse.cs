/*
 * Response to a list request: PortSetInfo, a list of PortSet entries, is left null by both
 * constructors, and Result defaults to an empty SDMessage.
 */
using System.Collections.Generic;

namespace SMCoreContracts
{
    public class ListInfoPortSetResponse : SmResponseBase
    {
        public List<PortSet> PortSetInfo { get; set; }
        public SDMessage Result { get; set; }

        public ListInfoPortSetResponse() : base()
        {
            Result = new SDMessage();
        }

        public ListInfoPortSetResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
