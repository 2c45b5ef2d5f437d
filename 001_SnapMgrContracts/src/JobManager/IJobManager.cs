using SMCoreContracts;

namespace JobManager
{
    public interface ISmJobHandler
    {
        SmResponse Execute( SmRequest request );

        /// <summary>
        ///     Post-processing of a job.
        /// </summary>
        /// <remarks>
        ///     Will be called after a response has already been persisted in storage.
        /// </remarks>
        SmResponse PostExecute( SmRequest request, SmResponse response );
    }

    public interface ISmJobManagerConsumer
    {
        SmStatus CanExecute( SmRequest request );

        SmResponse Execute( SmRequest request );
    }
}
