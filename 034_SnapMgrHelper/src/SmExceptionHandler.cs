using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Management.Automation.Runspaces;
using System.Net;
using System.IO;

using SMCoreContracts;
using SnapMgrContracts;
using System.Management.Automation;

namespace SnapMgrHelper
{
    /// <summary>
    /// Exception handler helper functions and types.
    /// </summary>
    public static class SmExceptionHandler
    {
        /// <summary>
        /// Handles an exception, and returns a result.
        /// </summary>
        /// <param name="ex">An exception object.</param>
        /// <param name="memberName">Caller function name.</param>
        /// <returns>The SnapMgr result. Error code is set to '-1' and message contains additional error information.</returns>
        public static SMResult ToResult(Exception ex, [CallerMemberName] string memberName = "")
        {
            // A null exception yields a default SMResult with nothing logged; only a non-null
            // exception gets error code -1 and its message.
            SMResult result = new SMResult();
            if (ex == null) return result;

            // The exception is logged before the result is built, so the caller's member name
            // appears in the log even though only the message reaches the result.
            HandleException(ex, memberName);

            // set error content
            result.Set(-1, ex.Message);
            return result;
        }
        /// <summary>
        /// Handles an exception. The exception is typically written to Snapmanager for Hyper-V log.
        /// </summary>
        /// <param name="ex">An exception object. Any type of exception can be passed.</param>
        /// <param name="memberName">Caller function name.</param>
        public static void HandleException(Exception ex, [CallerMemberName] string memberName = "")
        {
            // A null exception is ignored silently, so callers may pass a caught value without
            // checking it first.
            if (ex == null) return;

            // write exception to log
            LogUtility.WriteLog(eLogLevel.Error, string.Format("Exception in method: {0}.{1}{2}", memberName, Environment.NewLine, ex.ToString()));
        }
        /// <summary>
        /// Handles a web exception. The exception is typically written to Snapmanager for Hyper-V log.
        /// </summary>
        /// <param name="ex">An exception object.</param>
        /// <param name="memberName">Caller function name.</param>
        public static void HandleException(WebException ex, [CallerMemberName] string memberName = "")
        {
            // This overload is chosen only when the static type is WebException; a WebException
            // passed as Exception goes to the general overload and its response body is not read.
            if (ex == null) return;

            // if there's a web response in the exception, extract additional information 
            if (ex.Response != null)
            {
                // write additional information to log
                string responseMessage = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                // The response body is read to the end and added after the exception text, so
                // server-side error detail reaches the log. The reader and the response stream are
                // not disposed here.
                LogUtility.WriteLog(eLogLevel.Error, string.Format("WebException in method: {0}.{1}{2}{3}{4}{5}{6}",
                                memberName, Environment.NewLine, ex.ToString(), Environment.NewLine,
                                "Additional information:", Environment.NewLine,
                                responseMessage));
            }
            else
            {
                // write exception to log
                HandleException((Exception)ex, memberName);
            }
        }
        /// <summary>
        /// Returns a formatted exception string.
        /// </summary>
        /// <param name="ex">An exception details in a formatted string.</param>
        public static string FormatException(Exception ex)
        {
            // Returns only the message text, so an exception with an empty message formats as an
            // empty string.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
            }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted exception string containing additional information.
        /// </summary>
        /// <param name="ex">An exception details in a formatted string.</param>
        public static string FormatExceptionEx(Exception ex)
        {
            // The message is appended with no trailing newline, so the first label follows it
            // directly, e.g. "FailedSource: App\n".
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
            }

            if (!String.IsNullOrEmpty(ex.Source))
            {
                outMsg += "Source: " + ex.Source + "\n";
            }

            if (!String.IsNullOrEmpty(ex.StackTrace))
            {
                outMsg += "Stack Trace: " + ex.StackTrace + "\n";
            }

            // Only the first inner exception's message is included; deeper inner exceptions and
            // the inner stack trace are left out.
            if ((ex.InnerException != null) && (!String.IsNullOrEmpty(ex.InnerException.Message)))
            {
                outMsg += "Details: " + ex.InnerException.Message + "\n";
            }
            return outMsg;
        }
        /// <summary>
        /// Returns a formatted communication exception string.
        /// </summary>
        /// <param name="ex">A communication exception details in a formatted string.</param>
        public static string FormatCommunicationException(CommunicationException ex)
        {
            // Same output as FormatException; kept separate so Format can pick it by exact type.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
            }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted communication exception string containing additional information.
        /// </summary>
        /// <param name="ex">A communication exception details in a formatted string.</param>
        public static string FormatCommunicationExceptionEx(CommunicationException ex)
        {
            // Same layout as FormatExceptionEx: message, then Source, Stack Trace and Details
            // lines, each shown only when present.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
            }

            if (!String.IsNullOrEmpty(ex.Source))
            {
                outMsg += "Source: " + ex.Source + "\n";
            }

            if (!String.IsNullOrEmpty(ex.StackTrace))
            {
                outMsg += "Stack Trace: " + ex.StackTrace + "\n";
            }

            if ((ex.InnerException != null) && (!String.IsNullOrEmpty(ex.InnerException.Message)))
            {
                outMsg += "Details: " + ex.InnerException.Message + "\n";
            }
            return outMsg;
        }
        /// <summary>
        /// Returns a formatted fault exception string.
        /// </summary>
        /// <param name="ex">A fault exception details in a formatted string.</param>
        public static string FormatFaultException(FaultException ex)
        {
            // Only the message is returned; a FaultException has no typed detail to add.
            string outMsg = String.Empty;

            if (ex == null) return outMsg ;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
            }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted fault exception string containing additional information.
        /// </summary>
        /// <param name="ex">A fault exception details in a formatted string.</param>
        public static string FormatFaultExceptionEx(FaultException ex)
        {
            // Same layout as FormatExceptionEx, applied to an untyped fault.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
            }

            if (!String.IsNullOrEmpty(ex.Source))
            {
                outMsg += "Source: " + ex.Source + "\n";
            }

            if (!String.IsNullOrEmpty(ex.StackTrace))
            {
                outMsg += "Stack Trace: " + ex.StackTrace + "\n";
            }

            if ((ex.InnerException != null) && (!String.IsNullOrEmpty(ex.InnerException.Message)))
            {
                outMsg += "Details: " + ex.InnerException.Message + "\n";
            }
            return outMsg;
        }
        /// <summary>
        /// Returns a formatted string for an SmException.
        /// </summary>
        /// <param name="ex">A reference to an exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSMFaultException(FaultException<SmException> ex)
        {
            // The text comes only from the SmException detail; the fault's own Message is not
            // used, so a null Detail gives an empty string.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            // add detail information
            if (ex.Detail != null)
            {
                string smExceptioninfo = SmExceptionHandler.FormatSMException(ex.Detail);
                outMsg = outMsg + smExceptioninfo;
            }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted string for an SmException with additional information.
        /// </summary>
        /// <param name="ex">A reference to an exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSMFaultExceptionEx(FaultException<SmException> ex)
        {
            // Detail text comes first, then the WCF-side Source, stack and inner message, labelled
            // "WCF" to set them apart from the detail's own fields.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            // add detail information
            if (ex.Detail != null)
            {
                string smExceptioninfo = SmExceptionHandler.FormatSMExceptionEx(ex.Detail);
                outMsg = outMsg + smExceptioninfo;
            }

            // format the information
            if (!String.IsNullOrEmpty(ex.Source))
            {
                outMsg = outMsg + "WCF Error Source: " + ex.Source + "\n";
            }
            if (!String.IsNullOrEmpty(ex.StackTrace))
            {
                outMsg = outMsg + "WCF Stack Trace: " + ex.StackTrace + "\n";
            }
            if ((ex.InnerException != null) && (!String.IsNullOrEmpty(ex.InnerException.Message)))
            {
                outMsg = outMsg + "WCF Inner Exception Details: " + ex.InnerException.Message + "\n";
            }

            return outMsg;
        }

        /// <summary>
        /// Returns a formatted string for an FaultException containing an SmFault detail information instance.
        /// </summary>
        /// <param name="ex">A reference to an exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSMFaultException(FaultException<SmFault> ex)
        {
            // Like the SmException variant, a null Detail gives an empty string even when the
            // fault has a message.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            // add detail information
            if (ex.Detail != null)
            {
                string smExceptioninfo = SmExceptionHandler.FormatSMFault(ex.Detail);
                outMsg = outMsg + smExceptioninfo;
            }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted string for a exception object.
        /// </summary>
        /// <param name="ex">An exception.</param>
        /// <returns>Formatted string for exception.</returns>
        public static string Format(Exception ex)
        {
            // Any failure while formatting is turned into a fixed message, so logging an error
            // never throws a second exception.
            try
            {
                if (ex == null) return string.Empty;

                // The type is matched exactly, not with "is", so subclasses of these types fall
                // through to FormatException. For the same reason the FaultException<T> checks can
                // sit before the plain FaultException check without being hidden by it.
                Type ty = ex.GetType();
                if (ty == typeof(SmException))
                    return SmExceptionHandler.FormatSMException(ex as SmException);
                if (ty == typeof(System.Management.ManagementException))
                    return SmExceptionHandler.FormatMgmtException(ex as System.Management.ManagementException);
                if (ty == typeof(CommunicationException))
                    return SmExceptionHandler.FormatCommunicationException(ex as CommunicationException);
                if (ty == typeof(FaultException<SmException>))
                    return SmExceptionHandler.FormatSMFaultException(ex as FaultException<SmException>);
                if (ty == typeof(FaultException<SmFault>))
                    return SmExceptionHandler.FormatSMFaultException(ex as FaultException<SmFault>);
                if (ty == typeof(FaultException))
                    return SmExceptionHandler.FormatFaultException(ex as FaultException);

                return SmExceptionHandler.FormatException(ex);
            }
            catch (Exception)
            {
                return "An error occured while processing exception.";
            }
        }
        /// <summary>
        /// Returns a formatted string for a detailed exception object.
        /// </summary>
        /// <param name="ex">An exception.</param>
        /// <returns>Formatted string for exception.</returns>
        public static string FormatEx(Exception ex)
        {
            // The outer catch makes this method never throw, in the same way as Format.
            try
            {
                // If the configuration lookup throws, detailed formatting goes ahead as if
                // detailed logging were allowed.
                try
                {
                    // When detailed logging is turned off in configuration, the short Format
                    // output is used instead.
                    if (SmConfigManager.NoDetailedExceptionLogging()) return Format(ex);
                }
                catch (Exception) { }

                // This null check comes after the configuration check; a null exception gives an
                // empty string either way.
                if (ex == null) return string.Empty;

                Type ty = ex.GetType();
                if (ty == typeof(SmException))
                    return SmExceptionHandler.FormatSMExceptionEx(ex as SmException);
                if (ty == typeof(System.Management.ManagementException))
                    return SmExceptionHandler.FormatMgmtExceptionEx(ex as System.Management.ManagementException);
                if (ty == typeof(CommunicationException))
                    return SmExceptionHandler.FormatCommunicationExceptionEx(ex as CommunicationException);
                if (ty == typeof(FaultException<SmException>))
                    return SmExceptionHandler.FormatSMFaultExceptionEx(ex as FaultException<SmException>);
                // SmFault has no detailed formatter, so the short form is used here as well.
                if (ty == typeof(FaultException<SmFault>))
                    return SmExceptionHandler.FormatSMFaultException(ex as FaultException<SmFault>);
                if (ty == typeof(FaultException))
                    return SmExceptionHandler.FormatFaultExceptionEx(ex as FaultException);

                return SmExceptionHandler.FormatExceptionEx(ex);
            }
            catch (Exception)
            {
                return "An error occured while processing exception.";
            }
        }
        /// <summary>
        /// Returns a formatted string for a management exception.
        /// </summary>
        /// <param name="ex">An instance of a ManagementException exception.</param>
        /// <returns>Formatted string for exception.</returns>
        public static string FormatMgmtException(System.Management.ManagementException ex)
        {
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
                // The error code is added only when a message is present, e.g. "Not found[Error
                // Code: NotFound]\n".
                outMsg = outMsg + "[Error Code: " + ex.ErrorCode.ToString() + "]";
                outMsg += "\n";
            }
            if (!String.IsNullOrEmpty(ex.Source))
            {
                outMsg += "Source: " + ex.Source + "\n";
            }

            // Reading "Description" may throw if the management object lacks that property; a
            // failure only leaves out the extended information.
            if (ex.ErrorInformation != null)
                try
                {
                    outMsg += "Extended Information: " + ex.ErrorInformation["Description"];
                }
                catch (Exception) { }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted string for a management exception containing additional information.
        /// </summary>
        /// <param name="ex">An instance of a ManagementException exception.</param>
        /// <returns>Formatted string for exception.</returns>
        public static string FormatMgmtExceptionEx(System.Management.ManagementException ex)
        {
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
                outMsg = outMsg + "[Error Code: " + ex.ErrorCode.ToString() + "]";
                outMsg += "\n";
            }
            if (!String.IsNullOrEmpty(ex.Source))
            {
                outMsg += "Source: " + ex.Source + "\n";
            }

            if (ex.ErrorInformation != null)
                try
                {
                    outMsg += "Extended Information: " + ex.ErrorInformation["Description"];
                }
                catch (Exception) { }

            // The label is always added, even when StackTrace is null, unlike the other Ex
            // formatters.
            outMsg = outMsg + "Stack Trace: " + ex.StackTrace;
            return outMsg;
        }
        /// <summary>
        /// Retuns a formatted string containing SMException details.
        /// </summary>
        /// <param name="ex">An instance of a SMException exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSMExceptionEx(SmException ex)
        {
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            // add message
            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
                // A zero error code is treated as "no code" and left out of the text.
                if (ex.ErrorCode != 0 )
                {
                    outMsg = outMsg + "[Error Code: " + ex.ErrorCode.ToString() + "]";
                }
                outMsg += "\n";
            }
            
            // Description and Detail are gathered first so that a single "Error Information: "
            // label appears only when at least one of them is set.
            string details = string.Empty;
            
            // add description
            if (!String.IsNullOrEmpty(ex.Description))
            {
                details = details + ex.Description + "\n";
            } //if
            
            // add detail
            if (!String.IsNullOrEmpty(ex.Detail))
            {
                details = details + ex.Detail + "\n";
            }//if
            
            // format description and detail information
            if (!String.IsNullOrEmpty(details))
            {
                outMsg = outMsg + "Error Information: " + details;
            }

            // add resolution information
            if (!String.IsNullOrEmpty(ex.Resolution))
            {
                // Resolution, Source and Stack Trace are appended with no separating newline, so
                // these sections run together in the output.
                outMsg = outMsg + "Resolution: " + ex.Resolution;
            }

            // add additional information
            if (!String.IsNullOrEmpty(ex.Source ))
            {
                outMsg = outMsg + "Source: " + ex.Source;
            }
            if (!String.IsNullOrEmpty(ex.StackTrace ))
            {
                outMsg = outMsg + "Stack Trace: " + ex.StackTrace;
            }
                return outMsg;
        }
        /// <summary>
        /// Retuns a formatted string containing SMException details.
        /// </summary>
        /// <param name="ex">An instance of a SMException exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSMException(SmException ex)
        {
            // Same layout as FormatSMExceptionEx but with no Source or stack trace, so it is
            // suitable for text shown to the user.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            // add message
            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
                if (ex.ErrorCode != 0)
                {
                    outMsg = outMsg + "[Error Code: " + ex.ErrorCode.ToString() + "]";
                }
                outMsg += "\n";
            }
            
            string details = string.Empty;
            
            // add description
            if (!String.IsNullOrEmpty(ex.Description))
            {
                details = details + ex.Description + "\n";
            } //if
            
            // add detail
            if (!String.IsNullOrEmpty(ex.Detail))
            {
                details = details + ex.Detail + "\n";
            }//if
            
            // format description and detail information
            if (!String.IsNullOrEmpty(details))
            {
                outMsg = outMsg + "Error Information: " + details;
            }
            
            // add resolution information
            if (!String.IsNullOrEmpty(ex.Resolution))
            {
                outMsg = outMsg + "Resolution: " + ex.Resolution;
            }

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted string containing SDException details.
        /// </summary>
        /// <param name="ex">An instance of a SDException exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSDExceptionEx(SDMessage ex)
        {
            string outMsg = String.Empty;

            // This method always returns an empty string, whatever the input.
            if (ex == null || string.IsNullOrEmpty(ex.Message)) return outMsg;

            return outMsg;
        }

        /// <summary>
        /// Returns a formatted string containing SDException details.
        /// </summary>
        /// <param name="ex">An instance of a SDException exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSDException(SDMessage ex)
        {
            string outMsg = String.Empty;

            // This method always returns an empty string, whatever the input.
            if (ex == null || string.IsNullOrEmpty(ex.Message)) return outMsg;

            return outMsg;
        }
        /// <summary>
        /// Returns a formatted string containing SMFault details.
        /// </summary>
        /// <param name="ex">An instance of a SMFault exception object.</param>
        /// <returns>Formatted exception string.</returns>
        public static string FormatSMFault(SmFault ex)
        {
            // Same layout as FormatSMException, applied to the fault contract type.
            string outMsg = String.Empty;

            if (ex == null) return outMsg;

            // add message
            if (!String.IsNullOrEmpty(ex.Message))
            {
                outMsg += ex.Message;
                if ((ex.ErrorCode != 0))
                {
                    outMsg = outMsg + "[Error Code: " + ex.ErrorCode.ToString() + "]";
                }
                outMsg += "\n";
            }

            string details = string.Empty;
            
            // add description
            if (!String.IsNullOrEmpty(ex.Description))
            {
                details = details + ex.Description + "\n";
            } //if
            
            // add detail
            if (!String.IsNullOrEmpty(ex.Detail))
            {
                details = details + ex.Detail + "\n";
            }//if
            
            // format description and detail information
            if (!String.IsNullOrEmpty(details))
            {
                outMsg = outMsg + "Error Information: " + details;
            }
            
            // add resolution information
            if (!String.IsNullOrEmpty(ex.Resolution))
            {
                outMsg = outMsg + "Resolution: " + ex.Resolution;
            }

            return outMsg;
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="exception">An instance of an exception object.</param>
        /// <returns>An instance of an SmException object containing error information.</returns>
        public static SmFault ProcessError(Exception exception)
        {
            // With no context, the report goes to the log without context information.
            SmFault error = ProcessError(exception, null);

            return error;
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="exception">An instance of an exception object.</param>
        /// <param name="context">A context to log information.</param>
        /// <returns>An instance of an SmException object containing error information.</returns>
        public static SmFault ProcessError(Exception exception, SmContext context)
        {
            // Branch order matters: FaultException<SmFault> derives from FaultException, which
            // derives from CommunicationException, so the most specific type must be tested first.
            SmFault error = null;
            // an exptected exception
            if (exception is FaultException<SmFault>)
            {
                FaultException<SmFault> ex = (FaultException<SmFault>)exception;
                // The existing fault detail is returned as-is and may be null; callers of this
                // branch can receive null.
                error = ex.Detail;
                LogManager.LogReport("SmExceptionHandler::FaultException<SmFault> called and message = " + (error != null ? error.Message : "SmFault is null"), context);
            }
            else if (exception is FaultException)
            {
                //generate error
                FaultException ex = (FaultException)exception;
                // An untyped fault keeps only its message; the code and other details are dropped.
                error = new SmFault(ex.Message);
                LogManager.LogReport("SmExceptionHandler::FaultException called and message = " + (error != null ? error.Message : "SmFault is null"), context);
            }
            else if (exception is CommunicationException)
            {
                CommunicationException ex = (CommunicationException)exception;
                error = new SmFault(ex.Message);
                LogManager.LogReport("SmExceptionHandler::CommunicationException called and message = " + (error != null ? error.Message : "SmFault is null"), context);
            }
            else if (exception != null)
            {
                error = new SmFault(exception.Message);
                LogManager.LogReport("SmExceptionHandler::Exception called and message = " + (error != null ? error.Message : "SmFault is null"), context);
            }
            else
            {
                // unknown exception object
                error = new SmFault("Unknown Exception");
                // A null exception still yields a non-null SmFault, so callers always get an
                // object unless an existing detail was null.
                LogManager.LogReport("SmExceptionHandler called and message = " + (error != null ? error.Message : "SmFault is null"), context);
            }

            return error;
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strMsg">Additional message.</param>
        /// <param name="ex">An instance of an exception object.</param>
        public static void ProcessSmError(string strMsg, Exception ex)
        {
            ProcessSmError(strMsg, ex, null);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strMsg">Additional message.</param>
        /// <param name="ex">An instance of an exception object.</param>
        /// <param name="context">A context to log information.</param>
        public static void ProcessSmError(string strMsg, Exception ex, SmContext context)
        {
            // A fault that already carries SmFault is passed on as-is, presumably thrown by
            // GenerateFaultException; the logging below then happens only if that call returns.
            if (ex is FaultException<SmFault>)
            {
                SmFault.GenerateFaultException(ex);
            }

            // log the error
            string s = strMsg + Environment.NewLine + SmExceptionHandler.FormatEx(ex);
            // The detailed text goes to the main log, while the shorter text below goes to the
            // report log and becomes the fault sent to the caller.
            LogManager.Log(s);

            // Export to smohv log as well.
            s = strMsg + Environment.NewLine + SmExceptionHandler.Format(ex);
            LogManager.LogReport(s, context);

            //generate error
            SmException e = new SmException(s);
            // The fault message is the short text, so stack traces are not sent to service
            // callers.
            SmFault.GenerateFaultException(e);

        }

        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strMsg">Additional message.</param>
        /// <param name="ex">An instance of an exception object.</param>
        /// <param name="context">A context to log information.</param>
        /// <param name="response">The response to the request</param>
        public static void ProcessSmError(string strMsg, Exception ex, SmContext context, SmResponse response)
        {
            if (ex is FaultException<SmFault>)
            {
                FaultException<SmFault> faultEx = (FaultException<SmFault>)ex;
                // The response is attached only when none is set, so a response set earlier is
                // kept. This assumes the fault's Detail is non-null.
                if (faultEx.Detail.Response == null) faultEx.Detail.Response = response;
            }

            if (ex is SmException)
            {
                SmException faultEx = (SmException)ex;
                // The same rule applies to SmException: an existing response takes precedence over
                // the one passed in.
                if (faultEx.Response == null) faultEx.Response = response;
            }

            // log the error
            ProcessSmError(strMsg, ex, context);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="ex">An instance of an exception object.</param>
        public static void ProcessSmError(Exception ex)
        {
            ProcessSmError(ex, null);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="ex">An instance of an exception object.</param>
        /// <param name="context">A context to log information.</param>
        public static void ProcessSmError(Exception ex, SmContext context)
        {
            // As in the overload with a message, an existing SmFault fault is passed on before
            // anything is logged.
            if (ex is FaultException<SmFault>)
            {
                SmFault.GenerateFaultException(ex);
            }

            // log the error
            string s = SmExceptionHandler.FormatEx(ex);
            // Unlike the overload with a message, the detailed FormatEx text is both reported and
            // sent in the fault.
            LogManager.LogReport(s, context);

            //generate error
            SmException e = new SmException(s);
            SmFault.GenerateFaultException(e);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strError">An error messge.</param>
        public static void ProcessSmError(string strError)
        {
            // The cast selects the (string, SmContext) overload rather than (string, SMResult),
            // since a bare null would be ambiguous.
            ProcessSmError(strError, (SmContext)null);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strError">An error messge.</param>
        /// <param name="context">A context to log information.</param>
        /// <param name="response">The response classto pass back.</param>
        public static void ProcessSmError(string strError, SmContext context, SmResponse response)
        {
            // log the error
            LogManager.LogReport(strError, context);

            //generate error
            SmException e = new SmException(strError, response);
            // The response travels inside the SmException so that GenerateFaultException can
            // return it to the caller.
            SmFault.GenerateFaultException(e);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strError">An error messge.</param>
        /// <param name="context">A context to log information.</param>
        public static void ProcessSmError(string strError, SmContext context)
        {
            // The cast picks the overload that takes a response; null means no response is
            // attached.
            ProcessSmError(strError, context, (SmResponse)null);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strError">An error messge.</param>
        /// <param name="result">A result containing error information.</param>
        public static void ProcessSmError(string strError, SMResult result)
        {
            // Passing null for the context only leaves the context out of the report.
            ProcessSmError(strError, result, null);
        }
        /// <summary>
        /// Processes the error information and generates the appropriate FaultException exception.
        /// </summary>
        /// <param name="strError">An error messge.</param>
        /// <param name="result">A result containing error information.</param>
        /// <param name="context">A context to log information.</param>
        public static void ProcessSmError(string strError, SMResult result, SmContext context)
        {
            SmException e = new SmException(strError);
            // The result message is appended straight after strError with no separator, e.g.
            // "Backup failed" + "timeout" gives "Backup failedtimeout".
            if (result == null || String.IsNullOrEmpty(result._message))
            {
                e.Message += "Error: The SnapManager Result object is null/empty.";
            }
            else
            {
                e.Message += result._message;
            }
            // The message is reported before the error code is copied, so the code never appears
            // in the report text.
            LogManager.LogReport(e.Message, context);

            // add error code
            if (result != null) e.ErrorCode = result._errorCode;

            //generate error
            SmFault.GenerateFaultException(e);
        }
    }
}
