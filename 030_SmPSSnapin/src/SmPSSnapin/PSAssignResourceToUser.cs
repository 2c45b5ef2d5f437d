/*
 * Implements Add-SmResourceToUser, which gives one domain user access to one or more named
 * resources of a single type. ProcessRecord asks for ShouldProcess confirmation and only then
 * calls AssignResourcesToUser. That method parses the user name, builds one request holding the
 * user and every listed resource, and sends it through ProxyFactory.RbacProxy using the static
 * Token from PSCmdLetBase. Any failure, whether local or reported by the server, ends the cmdlet
 * with a terminating error.
 */
namespace SmPSSnapin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using System.Text;

    using SnapManager.PSModule;
    using SnapManager.SMSProxy;

    using SMCoreContracts;

    using SnapMgrCoreResource;

    using SnapMgrContracts;

    /// <summary>
    /// This command assign Resources to  the User.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "SmResourceToUser", SupportsShouldProcess = true)]
   public class PSAssignResourceToUser : PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the domain\\user.")]
        public string UserName { get; set; }

        /// <summary>
        /// One string holding several names; it is split on commas and each piece is trimmed before
        /// it goes into the request.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the Resources to be assigned, Allow comma seperated resources names")]
        public string ResourceNames { get; set; }

        /// <summary>
        /// A single type covers the whole request, so every name in ResourceNames is treated as
        /// this kind of resource.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of the Resource, Possible values are StorageConnection,Policy,Plugin, Host, DataSet ")]
        public SmOperationAssignmentType ResourceType { get; set; } 
        
        #region ProcessRecord
        /// <summary>
        /// Confirmation happens before any parsing. When it is declined, nothing is sent, yet the
        /// "ended successfully" messages are still written. Any exception, including a badly
        /// formatted UserName, is logged at Error level and turned into a terminating error with
        /// the OPERATION_FAILED text.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string cmdletname = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", cmdletname));
                LogUtility.WriteLog(string.Format("Starting process", cmdletname));
                if (ShouldProcess(UserName))
                {
                    AssignResourcesToUser();
                }
                WriteDebug(string.Format("Process ended successfully", cmdletname));
                LogUtility.WriteLog(string.Format("Process ended successfully", cmdletname));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "AssignResourcesToUser failed reason = " + ex.Message);
                ErrorRecord err = new ErrorRecord(new Exception(ex.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
        }

        /// <summary>
        /// Builds the request in a fixed order (user, type, resources, token) before the single
        /// proxy call. The server's reply message is the only failure signal checked.
        /// </summary>
        private void AssignResourcesToUser()
        {
            SnapMgrContracts.LogUtility.WriteLog("AssignResourcesToUser Enter");
            SmAssignResourceToUserRequest request = new SmAssignResourceToUserRequest();
            SmUser smUser = new SmUser();
            if (!string.IsNullOrEmpty(UserName))
            {
                int index = UserName.IndexOf("\\");
                // For "CORP\alice", index is 4, giving Domain "CORP" and Name "alice". An index of
                // 0 (a leading backslash) or -1 (no backslash) goes to the exception branch.
                if (index > 0)
                {
                    smUser.Domain = UserName.Substring(0, index);
                    smUser.Name = UserName.Substring(index + 1);
                }
                else
                {
                    throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString
                        (SnapMgrCoreResource.MessageConstants.USER_DOMAIN_FORMAT));
                }
            }

            request.Users.Add(smUser);
            request.AssignmentObjectType = ResourceType;
            // Empty segments are kept. For "Pol1, ,Pol2" this yields three SmObjects named "Pol1",
            // "" and "Pol2".
            List<string> ResourceList = ResourceNames.Split(',').ToList();
            foreach (string resources in ResourceList)
            {
                SmObject resource = new SmObject();
                resource.Name = resources.Trim();
                request.Resources.Add(resource);
            }

            request.UserOperationContext.User.Token = SnapManager.PSModule.PSCmdLetBase.Token;

            SmAssignResourceToUserResponse response = ProxyFactory.RbacProxy.AssignResourceToUser(request);
            // A non-empty message in the result is taken to mean failure, even though no error
            // code is examined.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ErrorRecord err = new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this);
                ThrowTerminatingError(err);
            }
            SnapMgrContracts.LogUtility.WriteLog("AssignResourcesToUser Exit");
        }

        #endregion ProcessRecord
     }
    }
