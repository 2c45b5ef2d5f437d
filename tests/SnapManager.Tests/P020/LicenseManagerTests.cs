using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class LicenseManagerTests
    {
        [Fact]
        public void EveryFeatureOnOrAvailableIsLicensed()
        {
            var name = CoreStorageSystems.UniqueName("p020-lic");
            var system = CoreStorageSystems.AddOntap(name);
            system.SetFeature(LicenseManager.SNAPRESTORE, "on");
            system.SetFeature(LicenseManager.FLEXCLONE, "AVAILABLE");

            // Passes by not throwing, since ValidateLicense gives no result to assert on.
            LicenseManager.ValidateLicense(new List<string> { name },
                new List<string> { LicenseManager.SNAPRESTORE, LicenseManager.FLEXCLONE });
        }

        [Fact]
        public void OneFeatureOffFailsTheCheckWithCode1002()
        {
            var name = CoreStorageSystems.UniqueName("p020-lic");
            var system = CoreStorageSystems.AddOntap(name);
            system.SetFeature(LicenseManager.SNAPRESTORE, "on");
            system.SetFeature(LicenseManager.FLEXCLONE, "off");

            var e = Assert.Throws<PelnetiaException>(() => LicenseManager.ValidateLicense(new List<string> { name },
                new List<string> { LicenseManager.SNAPRESTORE, LicenseManager.FLEXCLONE }));
            // One unlicensed feature out of two fails the whole call with error code 1002.
            Assert.Equal(1002, e.ErrorCode);
        }

        [Fact]
        public void ServiceLicenceIsAnsweredForAClusterSystem()
        {
            var name = CoreStorageSystems.UniqueName("p020-lic");
            var system = CoreStorageSystems.AddOntap(name);
            system.SetFeature(LicenseManager.FLEXCLONE, "on");

            var request = new SDIsServiceLicensedOnStorageSystemRequest
            {
                ServiceName = LicenseManager.FLEXCLONE,
                StorageSystemIdentity = new StorageSystemIdentity { StorageSystemName = name },
            };
            // FLEXCLONE was set on, so the service answers licensed.
            Assert.True(LicenseManager.IsServiceLicensedOnStorageSystem(request).IsServiceLicensed);

            // SNAPRESTORE was never set on this system, so an unset feature answers false instead
            // of throwing.
            request.ServiceName = LicenseManager.SNAPRESTORE;
            Assert.False(LicenseManager.IsServiceLicensedOnStorageSystem(request).IsServiceLicensed);
        }
    }
}
