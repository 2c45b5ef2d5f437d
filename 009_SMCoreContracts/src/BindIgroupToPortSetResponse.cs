namespace SMCoreContracts
{
    public class BindIgroupToPortSetResponse : SmResponseBase
    {
        /// <summary>
        /// Result object with SDError value 0 on successfull multipath device configuration.
        /// Any other failure should be checked through MPIO object API and the SDMessage
        /// object should be populated suitably.
        /// </summary>
        public SDMessage Result { get; set; }

        public IGroup Igroup { get; set; }

        /// <summary>
        /// Defaults to SUCCESS with no Igroup until set.
        /// </summary>
        public BindIgroupToPortSetResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = SDError.SUCCESS;
        }
        public BindIgroupToPortSetResponse(SDMessage result)
        {
            this.Result = result;
        }

        public BindIgroupToPortSetResponse(SDMessage result, IGroup iGroup)
        {
            this.Result = result;

            this.Igroup = iGroup;

        }
    }
}
