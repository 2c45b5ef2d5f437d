namespace SnapManager.Rbac
{
    using System;
    using System.IO;
    using System.Net;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Symmetric (AES) encryption of pass phrases under a key derived from a name (a user name,
    /// or a product name), so what one side encrypts under a name the other decrypts under the
    /// same name. The text is Base64 of the random IV followed by the cipher text.
    /// </summary>
    public static class SmEncryption
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("SnapManager.Rbac.SmEncryption");

        /// <summary>
        /// The name whose key EncryptString and DecryptString use (the security tokens).
        /// </summary>
        private const string TokenKeyName = "SnapManager.Rbac.SmSecurity";

        public static string Encrypt(string name, string plainText)
        {
            using (Aes aes = CreateAes(name))
            {
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                    byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                    byte[] result = new byte[aes.IV.Length + cipherBytes.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipherBytes, 0, result, aes.IV.Length, cipherBytes.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the text is not one that Encrypt made under this name
        /// (callers then take it as not encrypted).
        /// </summary>
        public static string Decrypt(string name, string cipherText)
        {
            try
            {
                using (Aes aes = CreateAes(name))
                {
                    byte[] data = Convert.FromBase64String(cipherText);
                    int ivLength = aes.BlockSize / 8;
                    byte[] iv = new byte[ivLength];
                    Buffer.BlockCopy(data, 0, iv, 0, ivLength);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plainBytes = decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
                        return Encoding.UTF8.GetString(plainBytes);
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string EncryptString(string plainText)
        {
            return Encrypt(TokenKeyName, plainText);
        }

        /// <summary>
        /// Returns null when the text is not a token that EncryptString made.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            string plainText = Decrypt(TokenKeyName, cipherText);
            return string.IsNullOrEmpty(plainText) ? null : plainText;
        }

        public static string SecureStringToString(SecureString value)
        {
            return new NetworkCredential(string.Empty, value).Password;
        }

        private static Aes CreateAes(string name)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(name, Salt, 1000))
            {
                aes.Key = keyBytes.GetBytes(aes.KeySize / 8);
            }
            return aes;
        }
    }
}
