/*
 * Tests SnapMirror relation listing and policy retention rules through the core's SnapMirror
 * service provider. The first test links two fresh systems with StorageSystems.CreateSnapmirror
 * and expects the relation to be reported when the destination is queried, not the source. The
 * second test adds a vault policy and sends add and modify operations built from one
 * RetentionPolicyRule object. It reads the policy back through Rules after each step.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.StandIn;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>Get-SdSnapMirror and Set-SdSnapMirrorPolicyRule.</summary>
    public class SnapMirrorTests
    {
        [Fact]
        public void RelationIsListedOnItsDestinationWithTheNewestSnapshot()
        {
            string source, destination;
            var primary = Storage.Connect("p022-sm", out source);
            var secondary = Storage.Connect("p022-sm", out destination);
            primary.AddVolume("vol_src", Storage.Aggregate, 10 * Storage.GB, "/vol_src");
            secondary.AddVolume("vol_dst", Storage.Aggregate, 10 * Storage.GB, null);
            // The test expects the destination volume to hold a single snapshot after this call,
            // and expects that snapshot to be reported as NewestSnapshot below.
            StorageSystems.CreateSnapmirror(primary, "vol_src", secondary, "vol_dst", "MirrorAllSnapshots", null);
            var mirrors = StorageServiceProviderFactory.SnapMirrorManagementServiceProvider;

            var onDestination = mirrors.GetSnapMirrorInfo(new GetSnapMirrorInfoRequest(destination));
            Assert.Equal(0, onDestination.Result.SDError);
            SnapMirrorInfo mirror = Assert.Single(onDestination.SnapMirrorInfo);
            // The source is reported as the source system name and the volume name joined by a
            // colon.
            Assert.Equal(source + ":vol_src", mirror.Source);
            Assert.Equal("vol_dst", mirror.DestinationVolume);
            Assert.Equal("snapmirrored", mirror.MirrorState);
            Assert.Equal(secondary.SnapshotNames("vol_dst").Single(), mirror.NewestSnapshot);

            var onSource = mirrors.GetSnapMirrorInfo(new GetSnapMirrorInfoRequest(source));
            Assert.Equal(0, onSource.Result.SDError);
            // Querying the source succeeds but returns an empty list, so a relation is listed only
            // on its destination system.
            Assert.Empty(onSource.SnapMirrorInfo);
        }

        [Fact]
        public void PolicyRuleIsAddedThenChanged()
        {
            string name;
            var system = Storage.Connect("p022-sm", out name);
            system.AddSnapmirrorPolicy("vault");
            var mirrors = StorageServiceProviderFactory.SnapMirrorManagementServiceProvider;
            // One rule object is changed in place and reused for all three requests. The retention
            // count is passed as a string.
            var rule = new RetentionPolicyRule { SnapMirrorPolicy = "vault", SnapLabel = "daily", NumberOfSnapsToKeep = "7" };

            // The boolean of RetentionPolicyRuleOperation picks add (true) or modify (false), as
            // the following assertions show.
            var added = mirrors.SetSnapMirrorPolicyRule(new SetRetentionPolicyRuleRequest(name, new List<RetentionPolicyRuleOperation> { new RetentionPolicyRuleOperation(true, rule) }));
            Assert.Equal(0, added.Result.SDError);
            Assert.Equal(new[] { "vault:daily:7" }, Rules(mirrors, name));

            rule.NumberOfSnapsToKeep = "14";
            mirrors.SetSnapMirrorPolicyRule(new SetRetentionPolicyRuleRequest(name, new List<RetentionPolicyRuleOperation> { new RetentionPolicyRuleOperation(false, rule) }));
            Assert.Equal(new[] { "vault:daily:14" }, Rules(mirrors, name));

            // Adding a rule the policy already has fails and leaves the rule as it was.
            rule.NumberOfSnapsToKeep = "3";
            var again = mirrors.SetSnapMirrorPolicyRule(new SetRetentionPolicyRuleRequest(name, new List<RetentionPolicyRuleOperation> { new RetentionPolicyRuleOperation(true, rule) }));
            Assert.NotEqual(0, again.Result.SDError);
            Assert.Equal(new[] { "vault:daily:14" }, Rules(mirrors, name));
        }

        /// <summary>
        /// Reads back the rules of the vault policy and flattens each one to policy:label:count,
        /// for example vault:daily:7, so a whole rule set can be compared with one array.
        /// </summary>
        private static IEnumerable<string> Rules(SDSnapMirrorManagement mirrors, string name)
        {
            var policies = mirrors.GetSnapMirrorPolicy(new GetRetentionPolicyRequest(name, new List<string> { "vault" }));
            Assert.Equal(0, policies.Result.SDError);
            return policies.PolicyRules.Select(r => r.SnapMirrorPolicy + ":" + r.SnapLabel + ":" + r.NumberOfSnapsToKeep);
        }
    }
}
