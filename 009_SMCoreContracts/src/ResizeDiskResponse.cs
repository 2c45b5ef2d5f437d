namespace SMCoreContracts
{
    public class ResizeDiskResponse
    {
        /// <summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        /// <summary>
        /// Defaults to SUCCESS. A failing handler must replace or update Result.
        /// </summary>
        public ResizeDiskResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = SDError.SUCCESS;
        }

        public ResizeDiskResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
