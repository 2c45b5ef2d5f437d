/*
 * Implements Get-SmAssignedGroups, which lists the groups assigned to one named role.
 * GetAssignedGroups wraps the role name and the static PSCmdLetBase Token in an
 * SmGetAssignedUsersRequest and sends it to ProxyFactory.RbacProxy.GetAssignedGroups. Each
 * returned SmUser is written to the pipeline as a group. A non-empty server message, or any
 * exception, ends the cmdlet with a terminating error.
 */
namespace SmPSSnapin
{
    using System;
    using System.Management.Automation;
    using System.Text;

    using SnapManager.PSModule;
    using SnapManager.SMSProxy;

    using SMCoreContracts;

    using SnapMgrCoreResource;

    using SnapMgrContracts;

    /// <summary>
    /// Get all groups that assigned to given Role within Snapmanager.
    /// </summary>
   [Cmdlet(VerbsCommon.Get, "SmAssignedGroups", SupportsShouldProcess = true)]
   public class PSGetAssignedGroups : PSCmdLetBase
    {
       /// <summary>
       /// Only the role's name is sent; no other role field is filled before the call.
       /// </summary>
       [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Role.")]
       public string RoleName { get; set; }
        
        #region ProcessRecord
       /// <summary>
       /// No ShouldProcess call is made here, so the read runs without confirmation. Exceptions are
       /// logged and rethrown as a terminating error with OPERATION_FAILED text.
       /// </summary>
       protected override void ProcessRecord()
       {
           try
           {
               string cmdletname = MyInvocation.MyCommand.Name;
               WriteDebug(string.Format("Starting process", cmdletname));
               LogUtility.WriteLog(
                   string.Format("Starting process", cmdletname));
               GetAssignedGroups();
               WriteDebug(string.Format("Process ended successfully", cmdletname));
               LogUtility.WriteLog(
                   string.Format("Process ended successfully", cmdletname));
           }
           catch (Exception ex)
           {
               SnapMgrContracts.LogUtility.WriteLog("GetAssignedGroups failed reason = " + ex.Message);
               ErrorRecord err = new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
               ThrowTerminatingError(err);
           }
       }

       private void GetAssignedGroups()
       {
           SnapMgrContracts.LogUtility.WriteLog("GetAssignedGroups Enter");
           SmGetAssignedUsersRequest request = new SmGetAssignedUsersRequest();
           SmRole role = new SmRole();
           role.Name = RoleName;
           request.Role = role;
           request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;

           // Groups come back in the Users collection of the response, as SmUser objects.
           SmGetAssignedUsersResponse response = ProxyFactory.RbacProxy.GetAssignedGroups(request);
           if (response != null && !string.IsNullOrEmpty(response.Result._message))
           {
               ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
               ThrowTerminatingError(err);
           }
           // A null response, a null list or an empty list produces no output and no error. Only a
           // non-empty result message counts as failure.
           if (response != null && response.Users != null && response.Users.Count >0)
           {
               foreach (SmUser eachGroup in response.Users)
               {
                   WriteObject(eachGroup);
               }
           }
           SnapMgrContracts.LogUtility.WriteLog("GetAssignedGroups Exit");
       }

       #endregion ProcessRecord
    }
    }
