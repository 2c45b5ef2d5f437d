namespace SMCoreContracts
{
    public class UnBindIgroupFromPortSetResponse : SmResponseBase
    {
        /// <summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        public IGroup Igroup { get; set; }

        /// <summary>
        /// Defaults to SUCCESS. Igroup is filled only by the two-argument constructor.
        /// </summary>
        public UnBindIgroupFromPortSetResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = SDError.SUCCESS;
        }
        public UnBindIgroupFromPortSetResponse(SDMessage result)
        {
            this.Result = result;
        }

        public UnBindIgroupFromPortSetResponse(SDMessage result, IGroup iGroup)
        {
            this.Result = result;

            this.Igroup = iGroup;

        }
    }
}
