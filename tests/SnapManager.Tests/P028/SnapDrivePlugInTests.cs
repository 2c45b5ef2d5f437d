using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P028
{
    public class SnapDrivePlugInTests
    {
        [Fact]
        public void DeleteCloneReportsTheFailureOfTheManager()
        {
            // A delete request that names no clone is refused by the clone manager.
            SmDeleteCloneResponse response = new SnapDrivePlugIn.SnapDrivePlugIn().DeleteClone(new SmDeleteCloneRequest());
            Assert.Equal(-1, response.Result._errorCode);
        }
    }
}
