/*
 * Registers verification results with the server's VerificationService RegisterVerificationResults
 * call. GenerateRegisterVerifyRequest copies the SQLVerificationResults list, which
 * SqlVerificationActivity stores, into a new request. It also adds the caller's user context and
 * the SMSQL plugin code. Execute builds the URL from the SMSServerURL setting and posts the
 * request. A null response, a failed Result or an exception each set code -1.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreResource;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Verification
{
    public class RegisterVerifyResultActivity : SmActivity
    {
        public RegisterVerifyResultActivity()
        {
            Name = "Register Verification Results";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("[Verification] RegisterVerifyResultActivity Begin...");
            Result = new SMResult();
            try  
            {
                // The request is built first, so a missing or unreadable result list throws here,
                // before any URL is built or logged.
                SmRegisterVerifyResultRequest registerRequest =
                    GenerateRegisterVerifyRequest(workflowContext, request);

                LogUtility.WriteLog("[Verification] Register verification result with SMS - Started");
                // Formatting with a single placeholder yields the setting's text, and a missing
                // (null) setting becomes an empty string.
                string endPointUrl = String.Format(@"{0}",
                    ConfigurationManager.AppSettings["SMSServerURL"]);

                string registerUrl = RestAdapter.ConfigureURL(endPointUrl, "VerificationService.svc",
                    "RegisterVerificationResults", "localhost");
                // The full URL is logged before the call, so a failed call can be matched to the
                // address used.
                LogUtility.WriteLog("[Verification] Calling SMS URL - " + registerUrl);

                SmRegisterVerifyResultResponse registerResponse =
                    RestAdapter.Invoke<SmRegisterVerifyResultRequest, SmRegisterVerifyResultResponse>(registerRequest,
                        "POST", registerUrl, false, false);
                LogUtility.WriteLog("[Verification] RegisterVerifyResults with SMS - Completed");

                // A null response counts as a failure here. A response whose Result is null counts
                // as success.
                if (registerResponse == null)
                {
                    LogUtility.WriteLog("[Verification] Failed to register verification result - null response.");
                    Result.Set(-1, "Failed to register verification result.");
                    return Result;
                }
                if ((registerResponse.Result != null) && (registerResponse.Result.Failed()))
                {
                    LogUtility.WriteLog("[Verification] Failed to register verification result: " +
                                        registerResponse.Result._message);
                    Result.Set(-1, registerResponse.Result._message);
                    return Result;
                }
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog("[Verification] Failed to execute RegisterVerifyResultActivity: " + ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("[Verification] RegisterVerifyResultActivity Done");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a request from context data only. The single value taken from the incoming
        /// request is its user operation context.
        /// </summary>
        private SmRegisterVerifyResultRequest GenerateRegisterVerifyRequest(SmWorkflowContext workflowContext,
            SmRequest request)
        {
            SmRegisterVerifyResultRequest regReq = new SmRegisterVerifyResultRequest();
            List<SmBackupInfo> backupResults =
                workflowContext.Get<List<SmBackupInfo>>("SQLVerificationResults");
            regReq.Backups.AddRange(backupResults);

            // HostName receives the server URL setting, not a machine name, just as
            // GetMetadataActivity fills HostName in its request.
            regReq.HostEx.HostName = ConfigurationManager.AppSettings["SMSServerURL"];

            regReq.UserOperationContext = request.UserOperationContext;

            regReq.PluginCode = SmPluginCode.SMSQL;
            return regReq;
        }
    }
}
