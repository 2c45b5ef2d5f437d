namespace SnapDrive.Pelnetia.ServiceProviders
{
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Core;

    /// <summary>
    /// Class to provide Volume Split related services.
    /// </summary>
    public class SDCloneSplitServiceProvider : SDCloneSplit_v10
    {
        /// <summary>
        /// Field to implement volume splitting.
        /// </summary>
        public static SDCloneSplit_v10 _VolumeSplitImplementation = new VolumeSplitManager();

        /// <summary>
        /// Internal constructor, so instances can only be created from within this assembly.
        /// </summary>
        internal SDCloneSplitServiceProvider()
        { }

        /// <summary>
        /// Method to estimate the need of the clone split operation.
        /// </summary>
        /// <param name="request">Request for sdclone split estimate.</param>
        /// <returns>Returns estimate response.</returns>
        public SDCloneSplitEstimateResponse SDCloneSplitEstimate(SDCloneSplitEstimateRequest request)
        {
            // Every operation forwards to the static implementation field, so replacing that field
            // redirects all instances at once.
            return _VolumeSplitImplementation.SDCloneSplitEstimate(request);
        }

        /// <summary>
        /// Method to set default provider implementation.
        /// </summary>
        public void SetDefaultImplementation()
        {
            // Restores the shared implementation; since the field is static, this affects every
            // provider instance, not just this one.
            _VolumeSplitImplementation = new VolumeSplitManager();
        }

        /// <summary>
        /// Method to initiate clone split operation.
        /// </summary>
        /// <param name="request">Request to begin clone split operation.</param>
        /// <returns>Returns the volume for which clone operation has begun.</returns>
        public SDCloneSplitStartResponse SDCloneSplitStart(SDCloneSplitStartRequest request)
        {
            return _VolumeSplitImplementation.SDCloneSplitStart(request);
        }

        /// <summary>
        /// Method to get clone split operation status.
        /// </summary>
        /// <param name="request">Request to get sd clone split operation status.</param>
        /// <returns>Returns clone split status object.</returns>
        public SDCloneSplitStatusResponse SDCloneSplitStatus(SDCloneSplitStatusRequest request)
        {
            return _VolumeSplitImplementation.SDCloneSplitStatus(request);
        }

        /// <summary>
        /// Method to stop clone split operation.
        /// </summary>
        /// <param name="request">Request to initiate sd clone split stop operation.</param>
        /// <returns>Returns sd clone split stop operation status.</returns>
        public SDCloneSplitStopResponse SDCloneSplitStop(SDCloneSplitStopRequest request)
        {
            return _VolumeSplitImplementation.SDCloneSplitStop(request);
        }

        /// <summary>
        /// Method to split cloned DFM objects after sd clone operation completion.
        /// </summary>
        /// <param name="request">Request to split cloned DFM objects.</param>
        public SDCloneSplitResultResponse SDCloneSplitResult(SDCloneSplitResultRequest request)
        {
            // Result is not implemented here; callers always get a NotSupportedException rather
            // than a response with an error message.
            throw new System.NotSupportedException();
        }
    }
}
