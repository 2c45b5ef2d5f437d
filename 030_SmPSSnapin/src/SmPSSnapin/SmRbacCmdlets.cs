/*
 * Provides PowerShell cmdlets that create, list, change and delete roles, open a connection to the
 * server, and detach a policy from a dataset. Each cmdlet's ProcessRecord wraps one private worker
 * in start and end logging, and turns any exception into a terminating error whose error id is the
 * localized operation-failed text. Each worker builds a request from the bound parameters and
 * sends it through a proxy from ProxyFactory. A non-empty Result._message in the reply is treated
 * as failure. Open-SmConnection stores the login token in Token, which is read through the
 * PSCmdLetBase type name. Every other cmdlet copies that Token into its request, so each one sends
 * the token of the most recent login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation; //Windows PowerShell namespace
using System.Security;
using SMCoreContracts;



namespace SmPSSnapin
{
    #region Role
    /// <summary>
    /// New-SmRole builds a new role, with optional permissions and user or group assignments, and
    /// sends it in one request. It writes the role object to the pipeline only when the server
    /// reports error code 0.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "SmRole", SupportsShouldProcess = true)]
    public class PSAddRole : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Mandatory, and trimmed in CreateRole before it is sent, so "  admin " goes to the server
        /// as "admin".
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public string Name { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Description of the Role.")]
        public string Description { get; set; }

        /// <summary>
        /// Raw permission text. It is handed unparsed to PSHelper.GetRolePermissions. Per the help
        /// text, objects are separated by ';' and each object's operations by ','.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Specify permissions: Ex: host:read,create,delete,update;dataset:create,update;dashboard:allow")]
        public string Permissions { get; set; }

        /// <summary>
        /// Comma-separated DOMAIN\name entries. CreateRole checks and splits each non-empty entry,
        /// and AssignedGroups below is handled the same way.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
           HelpMessage = "Specify users to be assigned: Ex: domain1\\user1,domain2\\user2")]
        public string AssignedUsers { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
           HelpMessage = "Specify groups to be assigned: Ex: domain1\\group1,domain2\\group2")]
        public string AssignedGroups { get; set; }

        /// <summary>
        /// A failure inside CreateRole is logged at Error level and re-raised as a terminating
        /// error that keeps only the original message text.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName)); 
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", commandName));

                CreateRole();

                WriteDebug(string.Format("Process ended successfully", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Add Role failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        /// <summary>
        /// Builds a SmSetRoleCollectionRequest in this order: role name and description, then the
        /// token, then permissions, then users, then groups, then the new-role flag. It sends the
        /// request once, at the end, so a badly formatted user or group entry stops the cmdlet
        /// before anything reaches the server.
        /// </summary>
        private void CreateRole()
        {
            SnapMgrContracts.LogUtility.WriteLog("CreateRole Enter");

            // A null Name or Description becomes an empty string, never null. Any other value is
            // trimmed at both ends.
            SmRole role = new SmRole()
            {
                Name = Name != null ? Name.Trim() : string.Empty,
                Description = Description != null ? Description.Trim() : string.Empty,
            };
            
            SmSetRoleCollectionRequest smRequest = new SmSetRoleCollectionRequest();
            // The token comes from the last Open-SmConnection in this process.
            smRequest.UserOperationContext.User.Token = Token;
            smRequest.RoleCollection.Role = role;

            // The flag passed here is false; Set-SmRole passes true to the same helper.
            SnapManager.PSModule.PSHelper.GetRolePermissions(Permissions, smRequest, false);
            
            if (!string.IsNullOrEmpty(AssignedUsers))
            {
                // Split keeps empty pieces, so "d\\a,,d\\b" gives three entries and the empty
                // middle one is skipped below. Entries are not trimmed, so "d\\a, d\\b" puts a
                // leading space into the second domain.
                List<string> assignedUsers = AssignedUsers.Split(',').ToList();
                if (assignedUsers != null && assignedUsers.Count() > 0)
                {
                    List<SmUser> users = new List<SmUser>();
                    foreach (string user in assignedUsers)
                    {
                        SmUser usr = new SmUser();
                        if (!string.IsNullOrEmpty(user))
                        {
                            int count = user.IndexOf("\\");
                            if (count > 0)
                            {
                                usr.Domain = user.Substring(0, count);
                                usr.Name = user.Substring(count + 1);
                            }
                            else
                            {
                                throw (new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.USER_DOMAIN_FORMAT)));
                            }
                            usr.UserGroupObjectType = SmUserGroupObjectType.User;
                            users.Add(usr);
                        }
                    }
                    // Users are added only after every entry has parsed.
                    smRequest.RoleCollection.AssignedUsers.AddRange(users);
                }
            }
            if (!string.IsNullOrEmpty(AssignedGroups))
            {
                // Groups are parsed by the same rules as users above.
                List<string> assignedGroups = AssignedGroups.Split(',').ToList();
                if (assignedGroups != null && assignedGroups.Count() > 0)
                {
                    List<SmUser> groups = new List<SmUser>();
                    foreach (string group in assignedGroups)
                    {
                        SmUser grp = new SmUser();
                        if (!string.IsNullOrEmpty(group))
                        {
                            int count = group.IndexOf("\\");
                            if (count > 0)
                            {
                                grp.Domain = group.Substring(0, count);
                                grp.Name = group.Substring(count + 1);
                            }
                            else
                            {
                                throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.USER_DOMAIN_FORMAT));
                            }
                            grp.UserGroupObjectType = SmUserGroupObjectType.Group;
                            groups.Add(grp);
                        }
                    }
                    // Groups are placed in the same AssignedUsers list as users. Only
                    // UserGroupObjectType tells them apart.
                    smRequest.RoleCollection.AssignedUsers.AddRange(groups);
                }
            }
            // Marks the request as creating a role. Set-SmRole sends the same request type without
            // setting this flag.
            smRequest.IsNewRoleMode = true;
            var response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.SetRoleCollection(smRequest);
            // Any non-empty message in the reply counts as failure, whatever the error code.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }

            // The object written is the local role built above, not one returned by the server, so
            // it carries only the trimmed name and description.
            if (response != null && response.Result != null && response.Result._errorCode == 0)
            {
                WriteObject(role);
            }

            SnapMgrContracts.LogUtility.WriteLog("CreateRole Exit");
        }
    }

    /// <summary>
    /// Remove-SmRole deletes one role by name. ConfirmImpact High means PowerShell asks for
    /// confirmation by default under the default $ConfirmPreference of High. -WhatIf, or a "No"
    /// answer, returns before any request is built.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "SmRole", ConfirmImpact = ConfirmImpact.High, SupportsShouldProcess = true, SupportsTransactions = false)]
    public class PSRemoveRole : SnapManager.PSModule.PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public string Name { get; set; }

        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", commandName));

                ShouldProcessReason reason;
                // The same localized text is used as both the action description and the
                // confirmation caption.
                string message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("IDS_CMDLET_ROLE_REMOVE");

                // When this returns false, reason reports why, for example WhatIf, and it is
                // written to the debug stream and the log.
                if (!ShouldProcess(message,
                    message,
                        commandName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    SnapMgrContracts.LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                RemoveRole();


                WriteDebug(string.Format("Process ended successfully", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Add Role failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        /// <summary>
        /// Sends a delete request holding a single role identified only by Name. Nothing is written
        /// to the pipeline on success.
        /// </summary>
        private void RemoveRole()
        {
            SnapMgrContracts.LogUtility.WriteLog("RemoveRole Enter");


            SmDeleteRoleRequest smRequest = new SmDeleteRoleRequest();
            // Unlike New-SmRole and Set-SmRole, the name is sent untrimmed.
            SmRole role = new SmRole()
            {
                Name = Name
            };
            smRequest.Roles.Add(role);
            smRequest.UserOperationContext.User.Token = Token;

            var response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.DeleteRole(smRequest);
            // A non-empty reply message raises a terminating error.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }

            SnapMgrContracts.LogUtility.WriteLog("RemoveRole Exit");
        }
    }

    /// <summary>
    /// Get-SmRole asks the server for roles matching the given role and writes each returned role
    /// to the pipeline.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SmRole", SupportsShouldProcess = true)]
    public class PSGetRole : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Optional. When it is omitted, the request carries a role whose Name is null.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public string Name { get; set; }

        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", commandName));

                GetRole();

                WriteDebug(string.Format("Process ended successfully", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Get Role failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        private void GetRole()
        {
            SnapMgrContracts.LogUtility.WriteLog("GetRole Enter");

            SmGetRoleRequest smGetReq = new SmGetRoleRequest();
            SmRole role = new SmRole()
            {
                Name = Name,
            };
            smGetReq.Role = role;
            smGetReq.UserOperationContext.User.Token = Token;

            // The reply message is checked before the role list is read.
            var response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.GetRole(smGetReq);
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }

            // Roles are written one by one, so the pipeline gets one object per role. A null or
            // empty list writes nothing and is not an error.
            if (response != null && response.Roles != null && response.Roles.Count > 0)
            {
                foreach (var rol in response.Roles)
                {
                    WriteObject(rol);
                }
            }

            SnapMgrContracts.LogUtility.WriteLog("GetRole Exit");
        }

    }

    #endregion

    #region Session
    /// <summary>
    /// Open-SmConnection logs in with a credential and a role, then keeps the returned token for
    /// later cmdlets.
    /// </summary>
    [Cmdlet(VerbsCommon.Open, "SmConnection", SupportsShouldProcess = true)]
    public class PSAddSmSession : SnapManager.PSModule.PSCmdLetBase
    {
        /// <summary>
        /// Only UserName and Password are used. The password is encrypted before it is sent.
        /// </summary>
        [Credential()]
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
           HelpMessage = "Credential Information.")]
        public PSCredential Credential { get; set; }

        /// <summary>
        /// When omitted it is set to an empty string, and that empty value is still passed to
        /// SetSMSBaseUrl.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Server Base URL.")]
        public string SMSbaseUrl { get; set; }

        /// <summary>
        /// When omitted, CreateSession asks the server for the user's roles and uses the only one.
        /// It fails if the user has none or more than one.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
        HelpMessage = "RoleName.")]
        public string RoleName { get; set; }

        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", commandName));

                CreateSession();

                WriteDebug(string.Format("Process ended successfully", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                // Unlike the other cmdlets, this handler also keeps the inner exception's message.
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Add Role failed reason = " + ex.Message);
                System.Text.StringBuilder message = new System.Text.StringBuilder();
                message.Append(ex.Message);
                // The inner message is appended directly after the outer text, followed by a line
                // break. For an outer "A" and an inner "B" the result is "AB" plus a newline.
                if (ex.InnerException != null)
                {
                    message.AppendLine(ex.InnerException.Message);
                }
                ThrowTerminatingError(new ErrorRecord(new Exception(message.ToString()), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }
        /// <summary>
        /// Runs in this order: encrypt the credential, set the base URL, resolve the role if none
        /// was given, log in, then store the token. The base URL is set before any proxy call, so
        /// the role lookup and the login both go to that server.
        /// </summary>
        private void CreateSession()
        {
            SnapMgrContracts.LogUtility.WriteLog("CreateSession Enter");

            SmLoginRequest smLoginRequest = new SmLoginRequest();
            SmUser smUser = new SmUser();

            // The SecureString password is converted to a plain string only so it can be passed to
            // Encrypt.
            string pwd = SnapManager.Rbac.SmEncryption.SecureStringToString(Credential.Password);
            // Encrypt receives the lowercased user name while Name keeps the original case. For
            // "DOM\\Admin", Encrypt gets "dom\\admin" and the request's Name is "DOM\\Admin".
            smUser.Passphrase = SnapManager.Rbac.SmEncryption.Encrypt(Credential.UserName.ToLower(), pwd);

            smUser.Name = Credential.UserName;
            smLoginRequest.UserOperationContext.User = smUser;

            if (string.IsNullOrEmpty(SMSbaseUrl))
            {
                SMSbaseUrl = string.Empty;
            }
            SnapMgrHelper.RestAdapter.SetSMSBaseUrl(SMSbaseUrl);

            // Progress activity id 1 is shown while the role lookup and login run.
            ProgressRecord pr = new ProgressRecord(1, "Open session", "Establishing session ..Please wait!");
            WriteProgress(pr);

            // If role is not specified, get the role name from the back end
            if (string.IsNullOrEmpty(RoleName))
            {
                SmGetRolesByUserRequest smGetRolesByUserRequest = new SmGetRolesByUserRequest();
                smGetRolesByUserRequest.User.Name = smUser.Name;
                // true.ToString() stores the text "True" under IsAuth in the request context.
                smGetRolesByUserRequest.Context["IsAuth", SnapMgrContracts.Types._str] = true.ToString();
                var rolesByUserResponse = SnapManager.SMSProxy.ProxyFactory.RbacProxy.GetRolesByUser(smGetRolesByUserRequest);
                // With no roles, the server's message becomes the terminating error.
                if (rolesByUserResponse != null && rolesByUserResponse.Roles.Count == 0)
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(rolesByUserResponse.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
                }
                // If we have multiple roles don't proceed with the Session creation..
                if (rolesByUserResponse != null && rolesByUserResponse.Roles.Count > 1)
                {
                    // Role names are de-duplicated and joined with commas, so roles A, B, A
                    // produce "A,B" in the multiple-roles message.
                    var availableRoles = string.Join(",", rolesByUserResponse.Roles.Select(p => p.Name).ToList().Distinct());
                    throw new Exception(string.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("IDS_CMDLET_MULTIPLE_ROLES"), availableRoles));
                }
                // This line is reached only when exactly one role came back, and that role's name
                // is used for the login.
                RoleName = rolesByUserResponse.Roles[0].Name;
            }

            // The role, whether given or looked up, travels with the login request on the same
            // user object that holds the encrypted passphrase.
            smLoginRequest.UserOperationContext.User.RoleName = RoleName;
            // Make a call to Login API
            var loginResponse = SnapManager.SMSProxy.ProxyFactory.RbacProxy.Login(smLoginRequest);

            // After this check, the returned token is stored in Token and also in a session
            // variable under a fixed name. Later role and policy cmdlets in this process send that
            // token.
            if (loginResponse != null && !string.IsNullOrEmpty(loginResponse.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(loginResponse.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }

            // Store the Token
            Token = loginResponse.User.Token;

            // Keep the token as a session variable...
            SessionState.PSVariable.Set("03A0AC92470A430DA37C9AB615AE89E8", SnapManager.PSModule.PSCmdLetBase.Token);
            SnapMgrContracts.LogUtility.WriteLog("CreateSession Exit");
        }
    }
    #endregion

    #region Modify Role
    /// <summary>
    /// Set-SmRole sends the same request type as New-SmRole for an existing role name. It sets the
    /// unassign flags for whichever assignment lists are given, and leaves IsNewRoleMode unset.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "SmRole", SupportsShouldProcess = true)]
    public class PSModifyRole : SnapManager.PSModule.PSCmdLetBase
    {
        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the Role.")]
        public string Name { get; set; }

        /// <summary>
        /// When omitted, the request carries an empty description, because ModifyRole turns null
        /// into "".
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Description of the Role.")]
        public string Description { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Specify permissions: Ex: host:read,create,delete,update;dataset:create,update;dashboard:allow")]
        public string Permissions { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
           HelpMessage = "Specify users to be assigned: Ex: domain1\\user1,domain2\\user2")]
        public string AssignedUsers { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
           HelpMessage = "Specify groups to be assigned: Ex: domain1\\group1,domain2\\group2")]
        public string AssignedGroups { get; set; }

        /// <summary>
        /// Same wrapping as the other cmdlets: logging, then ModifyRole, with any exception
        /// reissued as a terminating error.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Starting process", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Starting process", commandName));

                ModifyRole();

                WriteDebug(string.Format("Process ended successfully", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Process ended successfully", commandName));
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Add Role failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }

        /// <summary>
        /// Parses names, users and groups exactly as New-SmRole does. The differences are the true
        /// flag to GetRolePermissions, the UnAssignUsers and UnAssignGroups flags, and no new-role
        /// mode.
        /// </summary>
        private void ModifyRole()
        {
            SnapMgrContracts.LogUtility.WriteLog("ModifyRole Enter");

            SnapMgrContracts.LogUtility.WriteLog("CreateRole Enter");

            SmRole role = new SmRole()
            {
                Name = Name != null ? Name.Trim() : string.Empty,
                Description = Description != null ? Description.Trim() : string.Empty,
            };

            SmSetRoleCollectionRequest smRequest = new SmSetRoleCollectionRequest();
            smRequest.UserOperationContext.User.Token = Token;
            smRequest.RoleCollection.Role = role;

            // Passes true where New-SmRole passes false for the same Permissions text.
            SnapManager.PSModule.PSHelper.GetRolePermissions(Permissions, smRequest, true);

            if (!string.IsNullOrEmpty(AssignedUsers))
            {
                // Set whenever AssignedUsers is non-empty, even if every entry is empty, as with
                // ",", in which case the assigned list sent is empty.
                smRequest.UnAssignUsers = true;
                List<string> assignedUsers = AssignedUsers.Split(',').ToList();
                if (assignedUsers != null && assignedUsers.Count() > 0)
                {
                    List<SmUser> users = new List<SmUser>();
                    foreach (string user in assignedUsers)
                    {
                        SmUser usr = new SmUser();
                        if (!string.IsNullOrEmpty(user))
                        {
                            // Same DOMAIN\name rule: the split is at the first backslash, and a
                            // backslash at index 0 or none at all throws.
                            int count = user.IndexOf("\\");
                            if (count > 0)
                            {
                                usr.Domain = user.Substring(0, count);
                                usr.Name = user.Substring(count + 1);
                            }
                            else
                            {
                                throw (new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.USER_DOMAIN_FORMAT)));
                            }
                            usr.UserGroupObjectType = SmUserGroupObjectType.User;
                            users.Add(usr);
                        }
                    }
                    smRequest.RoleCollection.AssignedUsers.AddRange(users);
                }
            }
            if (!string.IsNullOrEmpty(AssignedGroups))
            {
                List<string> assignedGroups = AssignedGroups.Split(',').ToList();
                if (assignedGroups != null && assignedGroups.Count() > 0)
                {
                    // Set only when AssignedGroups was given. Omitting the parameter leaves the
                    // groups flag unset.
                    smRequest.UnAssignGroups = true;
                    List<SmUser> groups = new List<SmUser>();
                    foreach (string group in assignedGroups)
                    {
                        SmUser grp = new SmUser();
                        if (!string.IsNullOrEmpty(group))
                        {
                            int count = group.IndexOf("\\");
                            if (count > 0)
                            {
                                grp.Domain = group.Substring(0, count);
                                grp.Name = group.Substring(count + 1);
                            }
                            else
                            {
                                throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.USER_DOMAIN_FORMAT));
                            }
                            grp.UserGroupObjectType = SmUserGroupObjectType.Group;
                            groups.Add(grp);
                        }
                    }
                    // Groups share the AssignedUsers list with users and are marked with the Group
                    // object type.
                    smRequest.RoleCollection.AssignedUsers.AddRange(groups);
                }
            }

            // The request is sent without IsNewRoleMode, unlike in CreateRole.
            var response = SnapManager.SMSProxy.ProxyFactory.RbacProxy.SetRoleCollection(smRequest);
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }

            // On error code 0, the locally built role is written, as in New-SmRole.
            if (response != null && response.Result != null && response.Result._errorCode == 0)
            {
                WriteObject(role);
            }

            SnapMgrContracts.LogUtility.WriteLog("ModifyRole Exit");
        }
    }

    #endregion

    #region Policy
    /// <summary>
    /// Detaches a named policy from a named dataset after confirmation, through
    /// ProtectionProxyManager rather than RbacProxy. Nothing is written to the pipeline on success.
    /// </summary>
    public class SmDetachPolicy : SnapManager.PSModule.PSCmdLetBase
    {

        /// <summary>
        /// ProcessRecord reads these backing fields directly rather than through the properties.
        /// </summary>
        private string policyName;

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "PolicyName")]
        public string PolicyName { get { return policyName; } set { policyName = value; } }

        private string datasetName;

        [Parameter(Mandatory = true, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "DatasetName")]
        public string DatasetName { get { return datasetName; } set { datasetName = value; } }


        protected override void ProcessRecord()
        {
            try
            {
                string commandName = MyInvocation.MyCommand.Name;
                WriteDebug(string.Format("Proceeding with {0} after input validation", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Proceeding with {0} after input validation", commandName));

                ShouldProcessReason reason;
                // The localized confirmation text is filled with the policy name first and the
                // dataset name second.
                string message = string.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_DETACH_POLICY_CONFIRM),
                    policyName, datasetName);

                // -WhatIf or a declined prompt returns here, before any request is built.
                if (!ShouldProcess(message,
                    message,
                        commandName, out reason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", reason));
                    SnapMgrContracts.LogUtility.WriteLog(string.Format("Should process returned false for reason: {0}", reason));
                    return;
                }

                WriteDebug(string.Format("Proceeding with {0} after confirmation", commandName));
                SnapMgrContracts.LogUtility.WriteLog(string.Format("Proceeding with {0} after confirmation", commandName));

                SmDetachPolicyRequest smReq = new SmDetachPolicyRequest();
                // The dataset name is sent as the request's ProtectionGroupName.
                smReq.ProtectionGroupName = datasetName;
                smReq.PolicyName = policyName;
                smReq.UserOperationContext.User.Token = Token;

                SmDetachPolicyResponse smResponse = SnapManager.SMSProxy.ProxyFactory.ProtectionProxyManager.DetachPolicy(smReq);

                // A non-empty reply message raises a terminating error. An empty one ends
                // silently.
                if (smResponse != null && !string.IsNullOrEmpty(smResponse.Result._message))
                {
                    ThrowTerminatingError(new ErrorRecord(new Exception(smResponse.Result._message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));

                }
            }
            catch (Exception ex)
            {
                // This failure is logged at the default level, while the role and session cmdlets
                // log at Error level.
                SnapMgrContracts.LogUtility.WriteLog("Remove Policy failed reason = " + ex.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.OPERATION_FAILED), ErrorCategory.NotSpecified, this));
            }
        }
    }
    #endregion
}
