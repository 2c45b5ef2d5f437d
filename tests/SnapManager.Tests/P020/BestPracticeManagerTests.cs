using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class BestPracticeManagerTests
    {
        [Fact]
        public void AFailedCheckKeepsTheResultsOfTheOthers()
        {
            // With no share named, the share ACL check fails; the other checks still answer.
            SdBestPracticeResponse response = BestPracticeManager.DebugCIFSBestPractices(new SdBestPracticeRequest());

            Assert.Equal(102, response.Result.SDError);
            Assert.NotEmpty(response.BestPracticeResultList);
        }
    }
}
