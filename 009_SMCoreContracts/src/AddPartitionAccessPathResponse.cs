namespace SMCoreContracts
{
    public class AddPartitionAccessPathResponse
    {
        /// <summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        public AddPartitionAccessPathResponse()
        {
            // Unlike the other responses, SDError is left at its default value here, not set
            // explicitly to SUCCESS.
            this.Result = new SDMessage();
        }

        public AddPartitionAccessPathResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
