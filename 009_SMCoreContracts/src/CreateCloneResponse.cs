/*
 * Wraps the status message of a clone operation together with the clone details, and formats both
 * into text lines.
 */
using System;

namespace SMCoreContracts
{
    public class CreateCloneResponse : SmResponseBase
    {
        //
        // Summary:
        //     Get the pipeline outut for execution
        public SDMessage Result { get; set; }
        //
        // Summary:
        //     Get the Clone object back
        public CreateCloneResult CloneResult { get; set; }

        public CreateCloneResponse()
        {
            this.Result = new SDMessage();
            this.CloneResult = new CreateCloneResult();
        }

        /// <summary>
        /// Leaves CloneResult null; ToString then writes only the details line.
        /// </summary>
        public CreateCloneResponse(SDMessage result)
        {
            this.Result = result;
        }

        public CreateCloneResponse(CreateCloneResult result, SDMessage message)
        {
            this.CloneResult = result;
            this.Result = message;
        }

        /// <summary>
        /// Emits a "Clone Result on" line built from CloneResult.ToString, which starts with a
        /// space when the volume is set, then a details line with the message fields. Each line
        /// ends with CRLF, and a null part is skipped.
        /// </summary>
        override public String ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (CloneResult != null)
            {
                sb.AppendFormat("Clone Result on {0}\r\n", CloneResult.ToString());
            }

            if (Result != null)
            {
                sb.AppendFormat("Details: ID={0}, LogLevel={1}, SDError={2}, Message={3}\r\n", Result.ID.ToString(), Result.LogLevel.ToString(), Result.SDError.ToString(), Result.Message);
            }

            return sb.ToString();
        }
    }
}
