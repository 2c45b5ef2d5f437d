/*
 * Groups the SMTP server, sender, recipient and subject as cmdlet parameters that bind from
 * pipeline input by property name. A derived class adds an optional body. No behaviour is
 * attached: the properties only carry values for whatever consumes them.
 */
namespace SmPSSnapin
{
    using System.Management.Automation;

    using SnapManager.PSModule;

    using SMCoreContracts;

    using System.Security.AccessControl;
    using System.Security.Principal;


    /// <summary>
    /// All four properties are mandatory and take values only by matching property names on piped
    /// objects, not from the piped object itself. EmailSMTPServer can also be given as SmtpServer.
    /// </summary>
    public class EmailParameters
    {
        /// <summary>
        /// Name of the mail server.
        /// </summary>
        [Alias("SmtpServer")]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "SMTP server to use to send the email.")]
        public string EmailSMTPServer { get; set; }

        /// <summary>
        /// E-Mail From.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent from this address.")]
        public string EmailFrom { get; set; }

        /// <summary>
        /// E-Mail To.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The restore email will be sent to this address.")]
        public string EmailTo { get; set; }

        /// <summary>
        /// E-Mail Subject.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Subject line in the email.")]
        public string EmailSubject { get; set; }
        }

    /// <summary>
    /// Adds an optional body to the base set. The four inherited properties stay mandatory, so a
    /// caller still has to supply server, sender, recipient and subject.
    /// </summary>
    public class EmailParametersBody : EmailParameters
    {
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Email body")]
        public string EmailBody { get; set; }
    }

}
