// Stand-in for Windows PowerShell (System.Management.Automation): error records and the
// exceptions the engine raises (terminating errors, binding errors, unknown commands).
namespace System.Management.Automation
{
    /// <summary>
    /// Only some of PowerShell's categories are defined here, each with PowerShell's number; the
    /// gaps in the numbering are the categories left out.
    /// </summary>
    public enum ErrorCategory
    {
        NotSpecified = 0,
        OpenError = 1,
        DeviceError = 3,
        InvalidArgument = 5,
        InvalidData = 6,
        InvalidOperation = 7,
        InvalidResult = 8,
        ObjectNotFound = 13,
        OperationStopped = 14,
        PermissionDenied = 18,
        ResourceExists = 20,
        ResourceUnavailable = 21,
        WriteError = 23,
        ConnectionError = 27,
        AuthenticationError = 28,
    }

    public class ErrorRecord
    {
        /// <summary>
        /// The error id, category and target object are ignored and not kept, unlike PowerShell,
        /// whose ErrorRecord keeps them as FullyQualifiedErrorId, CategoryInfo and TargetObject.
        /// </summary>
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            if (exception == null) throw new ArgumentNullException("exception");
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public override string ToString()
        {
            return Exception.Message;
        }
    }

    public class RuntimeException : SystemException
    {
        private ErrorRecord errorRecord;

        public RuntimeException() : base() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, Exception innerException) : base(message, innerException) { }
        internal RuntimeException(string message, Exception innerException, ErrorRecord errorRecord) : base(message, innerException)
        {
            this.errorRecord = errorRecord;
        }

        public virtual ErrorRecord ErrorRecord
        {
            get
            {
                if (errorRecord == null)
                    errorRecord = new ErrorRecord(this, GetType().Name, ErrorCategory.NotSpecified, null);
                return errorRecord;
            }
        }
    }

    public class PipelineStoppedException : RuntimeException
    {
        public PipelineStoppedException() : base("The pipeline has been stopped.") { }
    }

    /// <summary>Thrown by Invoke when a command ends with ThrowTerminatingError or an exception.</summary>
    public class CmdletInvocationException : RuntimeException
    {
        internal CmdletInvocationException(ErrorRecord errorRecord)
            : base(errorRecord.Exception.Message, errorRecord.Exception, errorRecord) { }
    }

    public class ParameterBindingException : RuntimeException
    {
        internal ParameterBindingException(string message, string errorId)
            : base(message, null, null)
        {
            ErrorId = errorId;
        }
        internal string ErrorId { get; private set; }
        public override ErrorRecord ErrorRecord
        {
            get { return new ErrorRecord(this, ErrorId, ErrorCategory.InvalidArgument, null); }
        }
    }

    public class CommandNotFoundException : RuntimeException
    {
        internal CommandNotFoundException(string commandName)
            : base(string.Format("The term '{0}' is not recognized as the name of a cmdlet, function, script file, or operable program. Check the spelling of the name, or if a path was included, verify that the path is correct and try again.", commandName))
        {
            CommandName = commandName;
        }
        public string CommandName { get; private set; }
        public override ErrorRecord ErrorRecord
        {
            get { return new ErrorRecord(this, "CommandNotFoundException", ErrorCategory.ObjectNotFound, CommandName); }
        }
    }

    public class ValidationMetadataException : RuntimeException
    {
        internal ValidationMetadataException(string message) : base(message) { }
    }
}
