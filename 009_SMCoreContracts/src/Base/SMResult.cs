using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Result of a SnapManager operation: an error code (0 is success) and its message.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SMResult
    {
        [DataMember(Order = 0)]
        public int _errorCode;

        [DataMember(Order = 1)]
        public string _message;

        /// <summary>
        /// The error code under its property name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// The message under its property name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public SMResult()
        {
        }

        public SMResult(int errorCode)
        {
            _errorCode = errorCode;
        }

        public SMResult(string message, int errorCode = -1)
        {
            _message = message;
            _errorCode = errorCode;
        }

        public SMResult(Exception ex)
            : this(ex == null ? null : ex.Message)
        {
        }

        public bool Failed()
        {
            return _errorCode != 0;
        }

        public void Set(int errorCode, string message)
        {
            _errorCode = errorCode;
            _message = message;
        }

        /// <summary>
        /// Adds a failure to the result: the message is appended to those already held.
        /// </summary>
        public void Update(string message, int errorCode = -1)
        {
            _errorCode = errorCode;
            if (string.IsNullOrEmpty(_message))
            {
                _message = message;
            }
            else if (!string.IsNullOrEmpty(message))
            {
                _message = _message + Environment.NewLine + message;
            }
        }
    }
}
