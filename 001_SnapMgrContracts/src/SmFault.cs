/*
 * Serializable copy of an SmException's fields, sent as the detail of a FaultException<SmFault>.
 * GenerateFaultException is the entry point: it wraps any exception in such a fault and throws it.
 * Input that is not an SmException is first converted through the SmException(Exception)
 * constructor.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmFault
    {
        protected int nErrorCode;
        protected string strType = String.Empty;
        protected string strHelpLink = String.Empty;
        protected string strSource = String.Empty;
        protected string strResolution = String.Empty;
        protected string strDescription = String.Empty;
        protected string strStackTrace = String.Empty;
        protected string strDetail = String.Empty;
        protected string strMessage = String.Empty;

        protected SmResponse response;

        /// <summary>
        /// A null exception leaves the message "Unknown Error" and all other fields at their
        /// defaults.
        /// </summary>
        public SmFault(SmException ex)
        {
            Message = "Unknown Error";
            if (ex == null) return;
            Message = ex.Message;
            ErrorCode = ex.ErrorCode;
            Type = ex.Type;
            HelpLink = ex.HelpLink;
            Source = ex.Source;
            Resolution = ex.Resolution;
            Description = ex.Description;
            StackTrace = ex.StackTrace;
            Detail = ex.Detail;
            Response = ex.Response;
        }
        /// <summary>
        /// Overload choice follows the static type, so an SmException passed as Exception lands
        /// here and reads the base Exception properties, not the SmException fields they hide.
        /// </summary>
        public SmFault(Exception ex)
        {
            Message = "Unknown Error";
            if (ex == null) return;
            Message = ex.Message;
            HelpLink = ex.HelpLink;
            Source = ex.Source;
            StackTrace = ex.StackTrace;
        }
        public SmFault(string message)
        {
            // The default text is overwritten at once; a null message leaves Message null.
            Message = "Unknown Error";
            this.Message = message;
        }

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
        /// <summary>
        /// Never returns normally, because every path throws. An existing
        /// FaultException&lt;SmFault&gt; is rethrown with "throw ex", which resets its stack trace.
        /// Every other exception becomes an SmFault whose message is also the fault reason.
        /// </summary>
        public static FaultException<SmFault> GenerateFaultException(Exception ex)
        {
            if (ex is FaultException<SmFault>)
                throw ex;

            if (ex is SmException)
            {
                SmException sex = (SmException)ex;
                throw new FaultException<SmFault>(new SmFault(ex as SmException), sex.Message);
            }
            // Non-SmException input goes through HandleException, so type-specific fields such as
            // a COM error code reach the fault.
            SmException smEx = new SmException(ex);
            throw new FaultException<SmFault>(new SmFault(smEx), smEx.Message);

        }
    }
}
