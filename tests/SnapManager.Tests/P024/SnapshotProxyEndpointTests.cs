/*
 * Tests that the client proxy sends a snapshot disconnect to a different service endpoint
 * depending on the resource type. A RecordingSnapshotService is hosted on net.tcp at the port
 * SdProxyFactory reports for localhost, under both the Snapshot and SDSnapshot/v_1_1 addresses.
 * The proxy from SdProxyFactory then calls SDSnapshotDisconnect. The service records the path each
 * call arrived on, so each theory case can assert which endpoint an SMB path or a LUN path
 * reaches. The host is closed in finally so the next case can open the same port.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Proxy;
using Xunit;

namespace SnapManager.Tests.P024
{
    public class SnapshotProxyEndpointTests
    {
        /// <summary>
        /// A ServiceHost built from an object instance needs InstanceContextMode.Single. That
        /// single instance is what lets the test read Disconnected after the call.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class RecordingSnapshotService : SDSnapshot_v1_1
        {
            /// <summary>
            /// One entry per disconnect: the absolute path the message was addressed to, a space,
            /// then the name of the first resource.
            /// </summary>
            public readonly List<string> Disconnected = new List<string>();

            public SDSnapshotDisconnectResponse1 SDSnapshotDisconnect(SDSnapshotDisconnectRequest1 request)
            {
                Disconnected.Add(OperationContext.Current.IncomingMessageHeaders.To.AbsolutePath + " " + request.StorageResources[0].ResourceName);
                return new SDSnapshotDisconnectResponse1(new SDMessage { SDError = 0 });
            }

            /// <summary>
            /// Only disconnect is exercised here; every other operation throws
            /// NotSupportedException.
            /// </summary>
            public SDSnapshotCreateResponse SDSnapshotCreate(SDSnapshotCreateRequest request) { throw new NotSupportedException(); }
            public SDSnapshotDeleteResponse SDSnapshotDelete(SDSnapshotDeleteRequest request) { throw new NotSupportedException(); }
            public SDSnapshotsDeleteResponse SDSnapshotsDelete(SDSnapshotsDeleteRequest request) { throw new NotSupportedException(); }
            public SDSnapshotCanCreateFlexCloneResponse SDSnapshotCanCreateFlexClone(SDSnapshotCanCreateFlexCloneRequest request) { throw new NotSupportedException(); }
            public SDSnapshotCapabilityInfoResponse SDSnapshotCapabilityInfo(SDSnapshotCapabilityInfoRequest request) { throw new NotSupportedException(); }
            public SDSnapshotConnectResponse1 SDSnapshotConnect(SDSnapshotConnectRequest1 request) { throw new NotSupportedException(); }
            public SDSnapshotJobResultResponse SDSnapshotJobResult(SDSnapshotJobResultRequest request) { throw new NotSupportedException(); }
            public SDSnapshotJobStatusResponse SDSnapshotJobStatus(SDSnapshotJobStatusRequest request) { throw new NotSupportedException(); }
            public SDSnapshotRenameResponse SDSnapshotRename(SDSnapshotRenameRequest request) { throw new NotSupportedException(); }
            public SDSnapshotsRenameResponse SDSnapshotsRename(SDSnapshotsRenameRequest request) { throw new NotSupportedException(); }
            public SDSnapshotRestoreResponse1 SDSnapshotRestore(SDSnapshotRestoreRequest1 request) { throw new NotSupportedException(); }
            public SDSnapshotSetAttributesResponse SDSnapshotSetAttributes(SDSnapshotSetAttributesRequest request) { throw new NotSupportedException(); }
        }

        [Theory]
        [InlineData(ResourceType.SDFile, @"\\vserver1\share1\data", "/SnapDrive/Snapshot")]
        [InlineData(ResourceType.SDStorageLunPath, @"E:\", "/SnapDrive/SDSnapshot/v_1_1")]
        public void DisconnectGoesToTheSmbOrTheSanEndpoint(ResourceType type, string name, string endpoint)
        {
            var service = new RecordingSnapshotService();
            var host = new ServiceHost(service, new Uri(string.Format("net.tcp://localhost:{0}/SnapDrive/", SdProxyFactory.GetInstallPort("localhost"))));
            var binding = new NetTcpBinding();
            binding.Security.Mode = SecurityMode.Transport;
            host.AddServiceEndpoint(typeof(SDSnapshot_v1_1), binding, "Snapshot");
            // The relative addresses join the base URI to give /SnapDrive/Snapshot and
            // /SnapDrive/SDSnapshot/v_1_1, the two paths the InlineData cases expect.
            host.AddServiceEndpoint(typeof(SDSnapshot_v1_1), binding, "SDSnapshot/v_1_1");
            host.Open();
            try
            {
                using (var proxy = SdProxyFactory.GetSdSnapshotProxy("localhost"))
                {
                    var request = new SDSnapshotDisconnectRequest1
                    {
                        StorageResources = new[] { new SDStorageResource { ResourceType = type, ResourceName = name } }
                    };
                    var response = proxy.SDSnapshotDisconnect(request);
                    Assert.Equal(0, response.Message.SDError);
                }
                // Checked after the proxy is disposed: exactly one call arrived, on the expected
                // endpoint, with the resource name unchanged.
                Assert.Equal(new[] { endpoint + " " + name }, service.Disconnected);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
