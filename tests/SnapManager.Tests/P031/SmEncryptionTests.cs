using SnapManager.Rbac;
using Xunit;

namespace SnapManager.Tests.P031
{
    public class SmEncryptionTests
    {
        [Fact]
        public void WhatIsEncryptedUnderANameDecryptsUnderTheSameName()
        {
            string cipher = SmEncryption.Encrypt(@"host\admin", "Secret#1");

            Assert.NotEqual("Secret#1", cipher);
            Assert.Equal("Secret#1", SmEncryption.Decrypt(@"host\admin", cipher));
        }

        [Fact]
        public void AnotherNameDoesNotDecryptIt()
        {
            string cipher = SmEncryption.Encrypt(@"host\admin", "Secret#1");

            Assert.NotEqual("Secret#1", SmEncryption.Decrypt(@"host\other", cipher));
        }

        [Fact]
        public void TextThatWasNeverEncryptedDecryptsToEmpty()
        {
            Assert.Equal(string.Empty, SmEncryption.Decrypt(@"host\admin", "plain password"));
        }
    }
}
