/*
 * Call GetMetadataActivity steps on their own, with a hand-built SmWorkflowContext whose
 * EndPointURL points at a local HostService answering /SMO/GetMetadata. Each test checks whether
 * GET_METADATA was stored in the context and what the service was sent.
 */
using SMCoreContracts;
using SnapManager.Tests.PSmServer;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common.Backup;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// The per-plugin metadata steps that the SMO backup workflow's MetadataObjectBuilderActivity runs: one for the
    /// primary plug-in (SMO, whose endpoint is a stand-in here) and one for each co-backup plug-in (VSC).
    /// </summary>
    public class GetMetadataActivityTests
    {
        [Fact]
        public void TheCoBackupStepDoesNotAskThePrimaryPluginForItsMetadata()
        {
            var request = new SmCreateBackupRequest();
            // The request lists SMO as the host's plug-in, while the step below is the one chosen
            // for VSC.
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMO });
            var reply = new SmGetMetadataResponse { Backup = new SmBackup { BackupName = "oracle_primary" } };
            using (var smo = new HostService())
            {
                smo.Replies["/SMO/GetMetadata"] = SmSerializer.Serialize(reply, true);
                var context = new SmWorkflowContext();
                context.Set("PluginCode", SmPluginCode.SMO);
                context.Set("EndPointURL", string.Format("http://localhost:{0}/SMO", smo.Port));

                // The step's result is not checked; only its effects on the context and on the
                // service are.
                GetMetadataActivity.GetMetadataActivityForThePluginCode(SmPluginCode.VSC).Execute(context, request);

                Assert.False(context.Contains("GET_METADATA"));
                // An empty request list shows that the VSC step made no call to the SMO endpoint.
                Assert.Empty(smo.Requests);
            }
        }

        [Fact]
        public void TheStepFailsWhenThePluginSendsNoBackup()
        {
            var request = new SmCreateBackupRequest();
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMO });
            using (var smo = new HostService())
            {
                // The reply is a default response, so its Backup is left unset.
                smo.Replies["/SMO/GetMetadata"] = SmSerializer.Serialize(new SmGetMetadataResponse(), true);
                var context = new SmWorkflowContext();
                context.Set("EndPointURL", string.Format("http://localhost:{0}/SMO", smo.Port));

                SMResult result = GetMetadataActivity.GetMetadataActivityForThePluginCode(SmPluginCode.SMO).Execute(context, request);

                // The step's message is passed as the assertion's message, so it shows up if the
                // step does not fail.
                Assert.True(result.Failed(), result.Message);
                // A failed step leaves nothing under GET_METADATA.
                Assert.False(context.Contains("GET_METADATA"));
            }
        }
    }
}
