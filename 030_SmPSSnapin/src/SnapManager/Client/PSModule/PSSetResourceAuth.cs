/*
 * Assigns RunAs accounts to resources by turning hashtable input into one SmAuthRequest and
 * sending it through the RBAC proxy's SetObjectAuthentication. GetResourceAuthsRequest splits each
 * hashtable's comma-separated Names into one SmAuthInfo per name, all sharing that entry's RunAs
 * account. The account is given either as a numeric id or as a name. ProcessRecord attaches the
 * shared PSCmdLetBase.Token, sends the request and writes the returned AuthInfos. A non-empty
 * result message or any exception, including input validation failures, ends the command with a
 * terminating error.
 */
namespace SnapManager.Client.PSModule
{
    #region Imports

    using System;
    using System.Management.Automation;
    using System.Collections;
    using SMCoreContracts;
    using System.Linq;
    using SnapManager.PSModule;
    using SnapMgrContracts;

    #endregion

    /// <summary>
    /// Class to Set/Change resources RunAs account
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmResourceRunAs", SupportsShouldProcess = true)]
    public class PSSetResourceAuth : PSCmdLetBase
    {
        #region "Parameters"

        /// <summary>
        /// Gets or sets resource names with their RunAs account id or name.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Resource names and associated RunAs account id or name")]
        public Hashtable[] ResourceAuths { get; set; }

        #endregion
        
        #region "Overrides"

        /// <summary>
        /// Method to build the request from the input.
        /// </summary>
        /// <returns>
        /// returns request object
        /// </returns>
        private SMCoreContracts.SmAuthRequest GetResourceAuthsRequest()
        {
            SnapMgrContracts.LogUtility.WriteLog("GetResourceAuthsRequest Enter");
            try
            {
                SMCoreContracts.SmAuthRequest request = new SMCoreContracts.SmAuthRequest();
                // With a null or empty array, the request goes out with no AuthInfos added.
                if (this.ResourceAuths == null || !this.ResourceAuths.Any())
                {
                    return request;
                }

                foreach (var input in this.ResourceAuths)
                {
                    long lRunAsId;
                    // Both keys must be present in every entry. The first entry missing either one
                    // stops the whole build with an exception, so no partial request is sent.
                    if (!input.Contains("RunAsId"))
                    {
                        throw new Exception("Missing RunAsId in the input");
                    }

                    if (!input.Contains("Names"))
                    {
                        throw new Exception("Missing Names in the input");
                    }

                    string runAsData = input["RunAsId"].ToString();
                    string lRunAsNAme = string.Empty;
                    // A value that parses as a long is used as the account id with an empty RunAs
                    // name; anything else is sent as the RunAs name with id 0. For example,
                    // RunAsId=7 gives Id 7 and name "", while RunAsId="sqlsvc" gives Id 0 and name
                    // "sqlsvc".
                    if (!long.TryParse(runAsData, out lRunAsId))
                    {
                        lRunAsNAme = runAsData;
                        lRunAsId = 0;
                    }

                    string nameArray = input["Names"].ToString();
                    // Names are split on commas without trimming: Names="db1,db2" adds two entries
                    // with the same account, and "db1, db2" makes the second name " db2".
                    nameArray.Split(',').ForEach(name =>
                    {
                        SMCoreContracts.SmAuthInfo authInfo = new SMCoreContracts.SmAuthInfo();
                        authInfo.Auth.Id = lRunAsId;
                        authInfo.Auth.RunAsName = lRunAsNAme;
                        authInfo.AppObject.Id = name;
                        request.AuthInfos.Add(authInfo);
                    });
                }

                return request;
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "GetResourceAuthsRequest failed - " + ex.Message);
                throw ex;
            }
            finally
            {
                SnapMgrContracts.LogUtility.WriteLog("GetResourceAuthsRequest Exit");
            }
        }

        /// <summary>
        /// Implements cmdlet presentation logic.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                var request = GetResourceAuthsRequest();
                request.UserOperationContext.User.Token = PSCmdLetBase.Token;
                SMCoreContracts.SmAuthResponse response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.SetObjectAuthentication(request);

                if (response != null && !string.IsNullOrEmpty(response.Result._message))
                {
                    this.ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
                }

                if (response != null && response.AuthInfos != null)
                {
                    // WriteObject is called without enumeration, so the AuthInfos collection is
                    // written as one pipeline object.
                    this.WriteObject(response.AuthInfos);
                }
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog("PSAddResourceAuth failed - " + e.Message);
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #endregion
    }
}
