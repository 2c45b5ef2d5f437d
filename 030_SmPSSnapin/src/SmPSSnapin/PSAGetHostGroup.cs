/*
 * Looks up host groups in the SMSQL repository and writes each one to the pipeline. ProcessRecord
 * logs start and end around GetHostGroup and turns any exception into one terminating error.
 * GetHostGroup builds a request whose only filter is a host group carrying the bound name,
 * attaches the session token, and sends it through the host group proxy. It then either stops on a
 * server message or emits the returned groups one object at a time.
 */
using System;
using System.Management.Automation;
using SnapManager.SMSProxy;
using SnapMgrContracts;

using SMCoreContracts;
using SnapMgrCoreResource;
using SnapManager.PSModule;

namespace SmPSSnapin
{
    /// <summary>
    /// <para type="synopsis">Returns the attributes of all host group entities</para>
    /// <para type="synopsis">in SMSQL Repository.</para>
    /// <para type="description">Returns the attributes of all host group entities</para>
    /// in SMSQL Repository, or of the host group with the given name.
    /// </summary>
    public class PSAGetHostGroup : PSCmdLetBase
    {
        #region Cmdlet parameters
        /// <summary>
        /// Backing field read by CreateHostGroup; it stays null when the optional -HostGroupName
        /// parameter is not bound, and that null is passed on as the filter name.
        /// </summary>
        private string hostgroupName;

        /// <summary>
        /// <para type="description">Name of the host group to search for</para>
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Name of the host group to add.")]
        public string HostGroupName
        {
            get { return hostgroupName; }
            set { hostgroupName = value; }
        }
        /// <summary>
        /// Parameter description of host group
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Description about the host group to add.")]
        public string Description { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Type of Group")]
        public string HostGroupType { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Execution starts here.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Any exception from the lookup lands in the catch below, including a terminating
            // error raised inside GetHostGroup, since that is an exception too. The catch logs the
            // message and raises a fresh terminating error with it, so the cmdlet stops at the
            // first failure.
            try
            {
                String strCmdLetName = this.MyInvocation.MyCommand.Name;             
                WriteDebug(String.Format("Starting process", strCmdLetName));
                LogUtility.WriteLog(String.Format("Starting process", strCmdLetName));             
                GetHostGroup();
                WriteDebug(String.Format("Process ended successfully", strCmdLetName));
                LogUtility.WriteLog(String.Format("Process ended successfully", strCmdLetName));

            }
            catch (Exception exception)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Add Host failed reason = " + exception.Message);
                ThrowTerminatingError(new ErrorRecord(new Exception(exception.Message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }
        }

        #endregion
           

        /// <summary>
        /// Get Host Group 
        /// </summary>
        private void GetHostGroup()
        {          
            LogUtility.WriteLog("GetHostGroup Enter");
            SmGetHostGroupRequest request = new SmGetHostGroupRequest();
            request.HostGroup = CreateHostGroup();
            // The token comes from the base cmdlet; only the token is set here, so the request
            // must arrive with its UserOperationContext and User already built.
            request.UserOperationContext.User.Token = Token;
            SmGetHostGroupResponse response = ProxyFactory.HostGroupProxyManager.GetHostGroups(request);

            // A non-empty result message is treated as failure even when groups were also
            // returned, so nothing is written in that case.
            if (response != null && !string.IsNullOrEmpty(response.Result._message))
            {
                ThrowTerminatingError(new ErrorRecord(new Exception(response.Result._message), SnapMgrResourceAccessor.GetString(MessageConstants.OPERATION_FAILED), ErrorCategory.OpenError, this));
            }

            // A null response or null list writes nothing and is not an error; with three groups
            // returned, three SmHostGroup objects go down the pipeline in the order of the
            // collection.
            if (response != null && response.HostGroups != null)
            {
                foreach (SmHostGroup hostgroup in response.HostGroups)
                {
                    WriteObject(hostgroup);                   
                }
            }
            LogUtility.WriteLog("GetHostGroup Exit");
        }
        /// <summary>
        /// Wraps the raw bound name, untrimmed, in an otherwise empty SmHostGroup used as the
        /// lookup filter.
        /// </summary>
        private SmHostGroup CreateHostGroup()
        {
            SmHostGroup hostgroup = new SmHostGroup();
            hostgroup.Name = hostgroupName;
            return hostgroup;
        }
    }
}
