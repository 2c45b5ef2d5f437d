namespace SMCoreContracts
{
    public class GetSupportedSizeResponse
    {
        /// <summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        /// <summary>
        /// Public fields, not properties. They still serialize, but property-based binding will not
        /// see them.
        /// </summary>
        public ulong maxSize;

        public ulong minSize;

        /// <summary>
        /// Defaults to SUCCESS with both sizes zero until filled.
        /// </summary>
        public GetSupportedSizeResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = SDError.SUCCESS;
        }

        public GetSupportedSizeResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
