/*
 * These tests cover the SQL backup workflow built for an SMSQL host and its live database check.
 * The first test runs "Creating SQL Backup" with a full-backup policy whose MaxDbConcurrentBackup
 * is null, and reads the group size the step stores. The second test runs SqlLiveDbVerifyActivity
 * on its own. Its context is seeded with grouped databases, and the plug-in is answered by a
 * OneShotServer whose port is written to the registry. DataContractXml turns the canned reply into
 * the XML body that server returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Microsoft.Win32;
using SMCoreContracts;
using SnapManager.Tests.P008;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows;
using SnapMgrCoreService.Workflows.Activities.SMSQL.Backup;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// The SQL backup workflow as SmBackupWorkflowFactory builds it for a host whose plug-in is SMSQL, and the
    /// steps that its grouping runs. No SQL Server is here: the SQL plug-in's reply comes from a stand-in on the
    /// port written where PluginHelper reads it.
    /// </summary>
    public class SmSqlBackupWorkflowTests
    {
        [Fact]
        public void AFullBackupPolicyWithoutABatchSizeGroupsTheDatabasesByTheDefaultBatchSize()
        {
            var request = new SmCreateBackupRequest { ProtectionGroup = new SmProtectionGroup(), Policy = new SmPolicy() };
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL });
            request.Policy.AppPolicies.Add(new SmSqlPolicy { SmSqlBackupType = SmSqlBackupType.FullBackup, MaxDbConcurrentBackup = null });
            var workflow = SmBackupWorkflowFactory.Create(request);
            workflow.Initialize(request);

            workflow.Activities.Single(activity => activity.Name == "Creating SQL Backup").Execute(workflow.WorkflowContext, request);

            // GetValueOrDefault returns 0 when the step set no DatabasePerGroup, so a missing
            // value fails here as well.
            Assert.Equal(35, workflow.WorkflowContext.GetValueOrDefault("DatabasePerGroup", 0));
        }

        [Fact]
        public void ADatabaseThatFailsTheLiveCheckIsMarkedFailed()
        {
            var sales = new SmObjectOperationResult { Target = new SmSqlDb { Id = "SQL1\\sales", Name = "sales" } };
            // The test checks Result on these grouped objects, not on the reply's, so the verdicts
            // must be carried over by the activity.
            var hr = new SmObjectOperationResult { Target = new SmSqlDb { Id = "SQL1\\hr", Name = "hr" } };
            var reply = new SmVerifyResourcesResponse();
            reply.LiveVerifyResults.Add(new SmObjectOperationResult { Target = new SmSqlDb { Id = "SQL1\\sales", Name = "sales" }, Result = new SMResult("", 0) });
            // A code of -1 with a message marks hr as failed, while sales gets code 0 and an empty
            // message.
            reply.LiveVerifyResults.Add(new SmObjectOperationResult { Target = new SmSqlDb { Id = "SQL1\\hr", Name = "hr" }, Result = new SMResult("CHECKDB found 2 consistency errors", -1) });
            var context = new SmWorkflowContext();
            context.Set("GroupedResources", new List<SmObjectOperationResult> { sales, hr });
            var request = new SmCreateBackupRequest { ProtectionGroup = new SmProtectionGroup(), Policy = new SmPolicy() };

            const string parameters = @"System\CurrentControlSet\Services\SMSQL\Parameters";
            // The using statement wraps the whole try/finally, so the registry is cleaned before
            // the server is disposed.
            using (var plugin = new OneShotServer(200, DataContractXml(reply)))
            try
            {
                // CreateSubKey creates the key or opens it if present, and the port is stored as
                // its "Port" value.
                Registry.LocalMachine.CreateSubKey(parameters).SetValue("Port", plugin.Port);

                new SqlLiveDbVerifyActivity().Execute(context, request);

                Assert.Equal("/SqlManagementService/VerifyLiveDatabase", plugin.RawUrl);
            }
            finally
            {
                // This removes the whole SMSQL service key, not just Parameters, and false stops
                // it throwing when the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(@"System\CurrentControlSet\Services\SMSQL", false);
            }

            // These checks run after cleanup, on the objects the activity updated in place.
            Assert.False(sales.Result.Failed());
            Assert.True(hr.Result.Failed());
            Assert.Equal("CHECKDB found 2 consistency errors", hr.Result._message);
        }

        /// <summary>
        /// The reply is written by DataContractSerializer into memory and returned as a UTF-8
        /// string.
        /// </summary>
        private static string DataContractXml<T>(T reply)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, reply);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
