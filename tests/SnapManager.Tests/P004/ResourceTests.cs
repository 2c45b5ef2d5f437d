using SnapDrive.Resources;
using SnapMgrCoreResource;
using Xunit;

namespace SnapManager.Tests.P004
{
    public class ResourceTests
    {
        [Fact]
        public void MessageKeyComesBackThroughSnapMgrResourceAccessor()
        {
            Assert.Equal(MessageConstants.POLICY_EXISTS, SnapMgrResourceAccessor.GetString(MessageConstants.POLICY_EXISTS));
        }

        [Fact]
        public void MessageKeyComesBackThroughSDResources()
        {
            Assert.Equal("ALUA_GET_FAILED", SDResources.ALUA_GET_FAILED);
        }
    }
}
