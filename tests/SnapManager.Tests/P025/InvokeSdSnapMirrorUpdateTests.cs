/*
 * Checks that Invoke-SdSnapMirrorUpdate carries -MaxTransferRate on its request. The test hosts a
 * WCF service on net.tcp at the port that SdProxyFactory reports for localhost, under the
 * SnapshotRemote endpoint, with transport security. The cmdlet's request lands in
 * RecordingSnapRemoteService, which keeps it so that the test can read it once the pipeline has
 * returned.
 */
using System;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Proxy;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class InvokeSdSnapMirrorUpdateTests
    {
        /// <summary>
        /// Single instance mode makes the host serve the very object passed to ServiceHost, so
        /// Received can be read from service afterwards.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class RecordingSnapRemoteService : SDSnapRemote_v1_3
        {
            public SDSnapmirrorUpdateRequest Received;

            /// <summary>
            /// Keeps the request and answers success; every other operation throws, because the
            /// test expects only the update to be called.
            /// </summary>
            public SDSnapmirrorUpdateResponse SDSnapmirrorUpdate(SDSnapmirrorUpdateRequest request)
            {
                Received = request;
                return new SDSnapmirrorUpdateResponse(new SDMessage { SDError = 0 }, null);
            }

            public SDSnapmirrorBreakResponse SDSnapmirrorBreak(SDSnapmirrorBreakRequest request) { throw new NotSupportedException(); }
            public SDSnapmirrorGetStatusResponse SDSnapmirrorGetStatus(SDSnapmirrorGetStatusRequest request) { throw new NotSupportedException(); }
            public SDSnapmirrorReleaseResponse SDSnapmirrorRelease(SDSnapmirrorReleaseRequest request) { throw new NotSupportedException(); }
            public SDSnapmirrorResyncResponse SDSnapmirrorResync(SDSnapmirrorResyncRequest request) { throw new NotSupportedException(); }
            public SDRetentionPolicyRuleSetResponse SDRetentionPolicyRuleSet(SDRetentionPolicyRuleSetRequest request) { throw new NotSupportedException(); }
            public SDRetentionPolicyRuleRemoveResponse SDRetentionPolicyRuleRemove(SDRetentionPolicyRuleRemoveRequest request) { throw new NotSupportedException(); }
            public SDRetentionPolicyRuleGetResponse SDRetentionPolicyRuleGet(SDRetentionPolicyRuleGetRequest request) { throw new NotSupportedException(); }
        }

        [Fact]
        public void MaxTransferRateIsSentOnTheRequest()
        {
            var service = new RecordingSnapRemoteService();
            var host = new ServiceHost(service, new Uri(string.Format("net.tcp://localhost:{0}/SnapDrive/", SdProxyFactory.GetInstallPort("localhost"))));
            var binding = new NetTcpBinding();
            binding.Security.Mode = SecurityMode.Transport;
            host.AddServiceEndpoint(typeof(SDSnapRemote_v1_3), binding, "SnapshotRemote");
            // Opened before the runspace so that the endpoint is already listening when the cmdlet
            // calls.
            host.Open();
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Invoke-SdSnapMirrorUpdate -SourceStorageSystem svm1 -SourceVolumeName vol1 -MaxTransferRate 1000").Invoke();
                }
                // The source volume is expected as the storage volume in the source location of
                // the single relationship.
                Assert.Equal("vol1", service.Received.SnapMirrorRelationships.Single().SourceStorageLocation.StorageVolumeName);
                Assert.Equal(1000, service.Received.MaxTransferRate);
            }
            finally
            {
                // Closed in finally so that the port is freed even when an assertion fails.
                host.Close();
            }
        }
    }
}
