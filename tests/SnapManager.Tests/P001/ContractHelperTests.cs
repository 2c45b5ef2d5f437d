/*
 * Unit tests pin down how the contract helpers read operation options and how contracts come
 * through serialization. Each test builds an SmOperationData, a helper or a contract object, calls
 * one member and asserts the values it yields. The two wire tests share RoundTrip, which writes
 * the value with the data-contract serializer and reads it back as a new object, so assertions run
 * on what a receiver would get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using SMCoreContracts;
using SnapMgrContracts;
using Xunit;

namespace SnapManager.Tests.P001
{
    public class ContractHelperTests
    {
        [Fact]
        public void KeyValueFinderMatchesTheKeyExactly()
        {
            // The two keys differ in more than case, so the lookups show that "policy_id" is found
            // by its exact key while "POLICY_ID" finds nothing.
            var list = new List<SmKeyValue> { new SmKeyValue("Policy", "daily", "str"), new SmKeyValue("policy_id", "7", "int") };

            Assert.Equal("7", list.Find(new KeyValueFinder("policy_id").FindStrategy).Value);
            Assert.Null(list.Find(new KeyValueFinder("POLICY_ID").FindStrategy));
        }

        [Fact]
        public void RetentionByAgeWinsOverRetentionByCountAndTheTagGivesTheType()
        {
            var data = new SmOperationData();
            data[SmRetentionConstants._olderthan] = new SmKeyValue(SmRetentionConstants._olderthan, "7", Types._int);
            data[SmRetentionConstants._inexcess] = new SmKeyValue(SmRetentionConstants._inexcess, "3", Types._int);
            data[SmBackupOptionsTags._backupIdentificationTag] = new SmKeyValue(SmBackupOptionsTags._backupIdentificationTag, "DAILY", Types._str);

            // Both an age limit of 7 and a count limit of 3 are set; age is expected to win (nDays
            // 7, nSnap left at -1), and the DAILY tag maps to SmRetentionType.Daily.
            SnapMgrContracts.RetentionInfo info = SnapMgrContracts.RetentionInfo.GetRetentionInfo(data);

            Assert.True(info.bDInExcessOfDays);
            Assert.Equal(7, info.nDays);
            Assert.Equal(-1, info.nSnap);
            Assert.Equal(SmRetentionType.Daily, info.retentionType);
        }

        [Fact]
        public void ReplicationIsOnOnlyForTrue()
        {
            var data = new SmOperationData();
            data[SmBackupOptionsTags._replication] = new SmKeyValue(SmBackupOptionsTags._replication, "TRUE", Types._bool);
            Assert.True(ReplicationInfo.GetReplicationInfo(data).bSnapMirror);

            // Although typed as bool, "yes" leaves replication off, while "TRUE" turned it on.
            data[SmBackupOptionsTags._replication] = new SmKeyValue(SmBackupOptionsTags._replication, "yes", Types._bool);
            Assert.False(ReplicationInfo.GetReplicationInfo(data).bSnapMirror);
        }

        [Fact]
        public void PreScriptWithoutHostRunsOnAllHosts()
        {
            var data = new SmOperationData();
            data[SmBackupOptionsTags._pre_script_path] = new SmKeyValue(SmBackupOptionsTags._pre_script_path, @"C:\scripts\pre.ps1", Types._str);
            data[SmBackupOptionsTags._pre_script_arguments] = new SmKeyValue(SmBackupOptionsTags._pre_script_arguments, "-quiet", Types._str);
            data[SmBackupOptionsTags._script_timeout] = new SmKeyValue(SmBackupOptionsTags._script_timeout, "60", Types._int);

            // With no post-script keys and a null host argument, the pre-script is expected to run
            // on all hosts, name this machine as its host and read the timeout 60 as an int.
            ScriptInfo info = new ScriptInfo().GetScriptInfo(data, null);

            Assert.True(info.bPreScript);
            Assert.True(info.bPreScriptAllHosts);
            Assert.Equal(Environment.MachineName, info.strPreScriptHost);
            Assert.Equal("-quiet", info.strPreArgs);
            Assert.Equal(60, info.scriptTimeout);
            Assert.False(info.bPostScript);
        }

        [Fact]
        public void PortHelperKeepsTheFirstPortOfAHostWhateverItsCase()
        {
            PortHelper helper = PortHelper.GetPortHelper();
            helper.AddPort("p001-host", "9001");
            // This host differs from the first only in case; looking up a third casing still gives
            // 9001, so hosts match in any case and a later port does not replace an earlier one.
            helper.AddPort("P001-HOST", "9002");

            Assert.Equal("9001", helper.GetPort("P001-Host"));
            Assert.Equal(string.Empty, helper.GetPort(string.Empty));
        }

        [Fact]
        public void AVolumeSharingRecordArrivesWithItsValuesAfterTheWire()
        {
            var sharing = new SmBackupVolumeSharing { Id = 3, BackupId = 42, Volume = "vol1", Storage = "svm1", ResourceId = 7, ResourceDeleted = true };

            var received = RoundTrip(sharing);

            // Elements are compared through Equals on object, so the numbers must come back as
            // longs: 3L equals a long 3 but not an int 3.
            Assert.Equal(new object[] { 3L, 42L, "vol1", "svm1", 7L, true },
                new object[] { received.Id, received.BackupId, received.Volume, received.Storage, received.ResourceId, received.ResourceDeleted });
        }

        [Fact]
        public void LogMessagesArriveWithTheLogViewerResponse()
        {
            var response = new SmLogViewerGetMessagesResponse();
            response.Messages.Add(new SmLogMessage { Source = "SMCore", LogLevel = SmLogLevel.INFO, Message = "backup done" });

            var received = RoundTrip(response);

            // Assert.Single also fails when the list arrives with no message or more than one.
            Assert.Equal("backup done", Assert.Single(received.Messages).Message);
        }

        [Fact]
        public void ReplacingTheVolumeOfALunPathKeepsTheRestOfThePath()
        {
            // Only the volume segment vol1 is replaced; SmVolume and SmSnap are expected to give
            // the same path.
            Assert.Equal("/vol/new/lun1.lun", SmVolume.SetVol("/vol/vol1/lun1.lun", "new"));
            Assert.Equal("/vol/new/lun1.lun", SmSnap.SetVol("/vol/vol1/lun1.lun", "new"));
        }

        // As the services send a contract: written and read back by the data-contract serializer.
        private static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, value);
            // WriteObject leaves the stream at its end; without rewinding, ReadObject would find
            // nothing to read.
            stream.Position = 0;
            return (T)serializer.ReadObject(stream);
        }
    }
}
