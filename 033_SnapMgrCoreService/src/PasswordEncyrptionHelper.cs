using System.Security;
using SnapDrive.Pelnetia.Common.Configuration;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Puts a storage connection's password into the encrypted form of SnapDrive's configuration
    /// (encryption type 2, keyed by the user name).
    /// </summary>
    public static class PasswordEncyrptionHelper
    {
        public static SecureString StringToSecureString(string value)
        {
            var secure = new SecureString();
            foreach (char c in value)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        public static string EncryptPassword(string userName, SecureString password)
        {
            return ConfigEncryption.EncryptPassword((int)ConfigEncryption.EncryptionType.SdwPelnetia, userName, password);
        }
    }
}
