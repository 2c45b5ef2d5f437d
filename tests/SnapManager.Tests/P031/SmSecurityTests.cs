/*
 * Tests SmSecurity's tokens. GenerateToken packs a user's name, domain and role, and
 * RetrieveUserFromToken unpacks them, reporting expired or unreadable tokens in its Result.
 * VerifyToken matches a token only against the hash handed out with it.
 */
using System;
using System.Linq;
using System.Text;
using SMCoreContracts;
using SnapManager.Rbac;
using Xunit;

namespace SnapManager.Tests.P031
{
    public class SmSecurityTests
    {
        private static SmUserOperationContext Context(string name)
        {
            var context = new SmUserOperationContext();
            context.User.Name = name;
            context.User.Domain = "HOST1";
            context.User.RoleName = "SnapCenterAdmin";
            return context;
        }

        [Fact]
        public void TokenCarriesTheUserBack()
        {
            string token = SmSecurity.GenerateToken(Context("admin"));

            SmUserOperationContext back = SmSecurity.RetrieveUserFromToken(token);

            Assert.Equal("admin", back.User.Name);
            Assert.Equal("HOST1", back.User.Domain);
            Assert.Equal("SnapCenterAdmin", back.User.RoleName);
            Assert.False(back.Result.Failed());
        }

        [Fact]
        public void TokenVerifiesAgainstItsOwnHashOnly()
        {
            string hash;
            string token = SmSecurity.GenerateToken(Context("admin"), out hash);
            string otherHash;
            SmSecurity.GenerateToken(Context("operator"), out otherHash);

            Assert.True(SmSecurity.VerifyToken(token, hash));
            Assert.False(SmSecurity.VerifyToken(token, otherHash));
        }

        [Fact]
        public void TokenOlderThanADayIsExpired()
        {
            var text = new UTF8Encoding();
            // Builds a token by hand in the layout this test assumes: name, domain and role joined
            // by '$', then ':' and the binary DateTime, all Base64 encoded and then encrypted. 25
            // hours back is one hour past the one-day limit.
            byte[] data = text.GetBytes("admin$HOST1$SnapCenterAdmin$:")
                .Concat(BitConverter.GetBytes(DateTime.UtcNow.AddHours(-25).ToBinary())).ToArray();
            string token = SmEncryption.EncryptString(Convert.ToBase64String(data));

            SmUserOperationContext back = SmSecurity.RetrieveUserFromToken(token);

            Assert.True(back.Result.Failed());
            Assert.Equal("TOKEN_EXPIRED", back.Result._message);
        }

        [Fact]
        public void TextThatIsNoTokenIsInvalid()
        {
            // A Base64 string that SmEncryption never encrypted must come back as TOKEN_INVALID in
            // the Result.
            SmUserOperationContext back = SmSecurity.RetrieveUserFromToken("bm90IGEgdG9rZW4=");

            Assert.Equal("TOKEN_INVALID", back.Result._message);
        }
    }
}
