/*
 * An exception that keeps its own error code, message, detail, description, resolution, type,
 * source, help link, stack trace and optional SmResponse in protected fields. The constructors
 * either set these directly or copy them from another exception through HandleException, which
 * picks the fields to copy by exception type. FormatException turns the text fields into one
 * readable string, and SmFault copies the same fields into a serializable fault.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class SmException : Exception
    {
        /// <summary>
        /// ErrorCode is 0 unless a constructor or HandleException sets it; only the parameterless
        /// constructor uses -1.
        /// </summary>
        protected int nErrorCode;
        protected SmResponse response;
        protected string strType = String.Empty;
        protected string strHelpLink = String.Empty;
        protected string strSource = String.Empty;
        protected string strResolution = String.Empty;
        protected string strDescription = String.Empty;
        protected string strStackTrace = String.Empty;
        protected string strDetail = String.Empty;
        protected string strMessage = String.Empty;

        public SmException()
        {
            ErrorCode = -1;
            Message = String.Empty;
            Detail = string.Empty;
            StackTrace = string.Empty;
        }
        public SmException(int ErrorCode, String Message)
        {
            this.ErrorCode = ErrorCode;
            this.Message = Message;
        }
        public SmException(int ErrorCode, string Message, string StackTrace)
        {
            this.ErrorCode = ErrorCode;
            this.Message = Message;
            this.StackTrace = StackTrace;
        }
        public SmException(int ErrorCode, string Message, string Detail, string StackTrace)
        {
            this.ErrorCode = ErrorCode;
            this.Message = Message;
            this.Detail = Detail;
            this.StackTrace = StackTrace;
        }

        public SmException(String Message, SmResponse response)
        {
            this.Message = Message;
            this.response = response;
        }
        public SmException(String Message)
        {
            this.Message = Message;
        }
        public SmException(int ErrorCode)
        {
            this.ErrorCode = ErrorCode;
        }
        public SmException(Exception e)
        {
            HandleException(e);
        }
        /// <summary>
        /// Runs HandleException first, then puts strMsg on its own line ahead of the copied
        /// message; with a null e, the message is strMsg followed by a newline.
        /// </summary>
        public SmException(Exception e, String strMsg)
        {
            HandleException(e);
            Message = strMsg + "\n" + Message;
        }       
        /// <summary>
        /// Builds up to three sections. The first is the message with "[Error Code: n]" when the
        /// code is non-zero. Then comes "Details: " with description and detail each on its own
        /// line, then "Resolution: ". Message "Copy failed", code 5, detail "Disk full" and
        /// resolution "Free space" give "Copy failed[Error Code: 5]\nDetails: Disk
        /// full\nResolution: Free space".
        /// </summary>
        public static string FormatException(SmException ex)
        {
            string message = string.Empty;
            if (ex == null) return message;
            
            //The message is empty at the begining.
            if (!string.IsNullOrEmpty(ex.Message))
            {
                message = message + ex.Message;                
                // The code is only shown when there is a message, and -1 from the parameterless
                // constructor is shown like any other non-zero code.
                if (ex.ErrorCode != 0)
                {
                    message = message + "[Error Code: " + ex.ErrorCode.ToString() + "]";
                }
                message = message + "\n";
            }

            string exceptionSpecificDetails = string.Empty;
            if (!string.IsNullOrEmpty(ex.Description))
            {
                exceptionSpecificDetails += ex.Description + "\n";
            }
            //Collect the details for this particular type of exception
            if (!string.IsNullOrEmpty(ex.Detail))
            {
                exceptionSpecificDetails += ex.Detail + "\n";
            }
            if (!string.IsNullOrEmpty(exceptionSpecificDetails))
            {
                message = message + "Details: " + exceptionSpecificDetails;
            }

            //Now extract the Resolution from the exception and emit that along with the earlier message
            if (!string.IsNullOrEmpty(ex.Resolution))
            {
                message = message + "Resolution: " + ex.Resolution;
            }
            return message;
        }

        /// <summary>
        /// Copies fields from an exception according to its runtime type. Each branch returns or
        /// ends at the first match, so the order of checks matters. Null input leaves everything
        /// untouched.
        /// </summary>
        public void HandleException(Exception ex)
        {
            if (ex == null) return;
            // FaultException, including the generic FaultException<T>, derives from
            // CommunicationException, so it is matched here before the next branch.
            if (ex is FaultException)
            {
                FaultException fault = ex as FaultException;
                this.HelpLink = fault.HelpLink;
                this.Message = fault.Message;
                this.Source = fault.Source;
                this.StackTrace = fault.StackTrace;

                this.Type = fault.GetType().ToString();
                
                return;
            }
            if (ex is CommunicationException)
            {
                CommunicationException fault = ex as CommunicationException;
                this.HelpLink = fault.HelpLink;
                this.Message = fault.Message;
                this.Source = fault.Source;
                this.StackTrace = fault.StackTrace;

                this.Type = fault.GetType().ToString();
                return;
            }
            // Only this branch and the SmException branch copy an error code;
            // COMException.ErrorCode is the HRESULT.
            if (ex is System.Runtime.InteropServices.COMException)
            {
                System.Runtime.InteropServices.COMException cex = ex as System.Runtime.InteropServices.COMException;
                this.HelpLink = cex.HelpLink;
                this.Message = cex.Message;
                this.Source = cex.Source;
                this.StackTrace = cex.StackTrace;

                this.Type = cex.GetType().ToString();
                this.ErrorCode = cex.ErrorCode;
                return;
            }
            // Copies every field except Response, so an SmException built from another one has a
            // null Response.
            if (ex is SmException)
            {
                SmException smException = ex as SmException;
                this.HelpLink = smException.HelpLink;
                this.Message = smException.Message;
                this.Source = smException.Source;
                this.StackTrace = smException.StackTrace;
                this.Type = smException.GetType().ToString();
                this.Resolution = smException.Resolution;
                this.Description = smException.Description;
                this.Detail = smException.Detail;
                this.ErrorCode = smException.ErrorCode;
            }
            else if (ex is System.Management.ManagementException)
            {
                System.Management.ManagementException managementException = ex as System.Management.ManagementException;
                this.HelpLink = managementException.HelpLink;
                this.Message = managementException.Message;
                this.Source = managementException.Source;
                this.StackTrace = managementException.StackTrace;
                this.Type = managementException.GetType().ToString();
                
                // GetBaseException returns the innermost exception, or the exception itself when
                // there is none, so the bracketed text may repeat the message already copied.
                System.Exception baseException = managementException.GetBaseException();
                if (baseException != null)
                {
                    Message = Message + "\n" + "[" + baseException.Message + "]" + "\n";
                }
            }
            else
            {
                // Any other exception type leaves Type empty and ErrorCode at 0.
                this.Message = ex.Message;
                this.Source = ex.Source;
                this.StackTrace = ex.StackTrace;
                this.HelpLink = ex.HelpLink;
            }
        }
        /// <summary>
        /// These properties hide, rather than override, the same-named Exception members, so code
        /// holding the object as Exception reads the base values, not these fields.
        /// </summary>
        [DataMember]
        public string Type
        {
            get { return strType; }
            set { strType = value; }
        }
        [DataMember]
        public string HelpLink
        {
            get { return strHelpLink; }
            set { strHelpLink = value; }
        }
        [DataMember]
        public string Source
        {
            get { return strSource; }
            set { strSource = value; }
        }
        [DataMember]
        public string Resolution
        {
            get { return strResolution; }
            set { strResolution = value; }
        }
        [DataMember]
        public string Description
        {
            get { return strDescription; }
            set { strDescription = value; }
        }
        [DataMember]
        public string StackTrace
        {
            get { return strStackTrace; }
            set { strStackTrace = value; }
        }
        [DataMember]
        public string Detail
        {
            get { return strDetail; }
            set { strDetail = value; }
        }
        [DataMember]
        public string Message
        {
            get { return strMessage; }
            set { strMessage = value; }
        }
        [DataMember]
        public int ErrorCode
        {
            get { return nErrorCode; }
            set { nErrorCode = value; }
        }
        /// <summary>
        /// HandleException does not copy this; only the (String, SmResponse) constructor or the
        /// setter fills it.
        /// </summary>
        [DataMember]
        public SmResponse Response
        {
            get
            {
                return response;
            }
            set
            {
                response = value;
            }
        }
    }
}
