/*
 * Pairs the status message of a directory clone with the clone details and formats both as text
 * lines for output.
 */
using System;

namespace SMCoreContracts
{
    public  class CreateCloneDirectoryResponse: SmResponseBase
    {
        //
        // Summary:
        //     Get the pipeline outut for execution
        public SDMessage Result { get; set; }
        //
        // Summary:
        //     Get the Clone object back
        public CreateCloneDirectoryResult CloneResult { get; set; }

        public CreateCloneDirectoryResponse()
        {
            this.Result = new SDMessage();
            this.CloneResult = new CreateCloneDirectoryResult();
        }

        /// <summary>
        /// Leaves CloneResult null; ToString then skips the clone line and writes only the details
        /// line.
        /// </summary>
        public CreateCloneDirectoryResponse(SDMessage result)
        {
            this.Result = result;
        }

        public CreateCloneDirectoryResponse(CreateCloneDirectoryResult result, SDMessage message)
        {
            this.CloneResult = result;
            this.Result = message;
        }

        /// <summary>
        /// Writes one CRLF-terminated line for each part that is not null, clone details first,
        /// then the message's ID, LogLevel, SDError and Message. If both parts are null the result
        /// is an empty string.
        /// </summary>
        override public String ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (CloneResult != null)
            {
                sb.AppendFormat("Clone Directory Result on {0}\r\n", CloneResult.ToString());
            }

            if (Result != null)
            {
                sb.AppendFormat("Details: ID={0}, LogLevel={1}, SDError={2}, Message={3}\r\n", Result.ID.ToString(), Result.LogLevel.ToString(), Result.SDError.ToString(), Result.Message);
            }

            return sb.ToString();
        }

    }
}
