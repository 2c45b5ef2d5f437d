/*
 * Turns a SecureString password into base64 text and back with AES. Both directions build their
 * cipher through CreateCipher, so the same user name always yields the same key, and only the IV
 * written ahead of the cipher text changes from call to call. Plain-text byte buffers are cleared
 * once they are used.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Encrypts the password of a storage connection for the configuration store and for the trip
    /// between client and server. The key is derived from the user name, so both ends can read a
    /// password given with its user name; the encryption type only marks the form the password is in.
    /// The result is base64 text of a random IV followed by the AES cipher text.
    /// </summary>
    public static class ConfigEncryption
    {
        public enum EncryptionType
        {
            SdwPelnetia = 2
        }

        /// <summary>
        /// Fixed salt shared by every call; changing its text gives a different key and leaves
        /// every stored password unreadable.
        /// </summary>
        private static readonly byte[] KeySalt = Encoding.UTF8.GetBytes("SnapDrive.Pelnetia.Common.Configuration.ConfigEncryption");

        public static string EncryptPassword(int encryptionType, string userName, SecureString password)
        {
            var plain = Encoding.UTF8.GetBytes(ToPlainString(password));
            try
            {
                using (var aes = CreateCipher(userName))
                {
                    // A fresh random IV for each call, so the same password and user name give
                    // different text each time.
                    aes.GenerateIV();
                    using (var output = new MemoryStream())
                    {
                        output.Write(aes.IV, 0, aes.IV.Length);
                        // Disposing the CryptoStream writes the final padded block and closes the
                        // MemoryStream; ToArray still returns the bytes of a closed MemoryStream.
                        using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            crypto.Write(plain, 0, plain.Length);
                        }
                        // Example: a 5-character ASCII password is 5 bytes, padded to one 16-byte
                        // block; with the 16-byte IV that gives 32 bytes and 44 base64 characters.
                        return Convert.ToBase64String(output.ToArray());
                    }
                }
            }
            finally
            {
                Array.Clear(plain, 0, plain.Length);
            }
        }

        public static SecureString DecryptPassword(int encryptionType, string userName, string encryptedPassword)
        {
            var result = new SecureString();
            // Null or empty text yields an empty SecureString rather than an error.
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return result;
            }

            var data = Convert.FromBase64String(encryptedPassword);
            using (var aes = CreateCipher(userName))
            {
                // BlockSize is 128 bits, so the IV is the first 16 bytes; data of 16 bytes or
                // fewer holds no cipher text and is rejected.
                var iv = new byte[aes.BlockSize / 8];
                if (data.Length <= iv.Length)
                {
                    throw new CryptographicException("The encrypted password is too short.");
                }
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    foreach (var c in Encoding.UTF8.GetChars(plain))
                    {
                        result.AppendChar(c);
                    }
                    Array.Clear(plain, 0, plain.Length);
                }
            }
            return result;
        }

        public static SecureString DecryptPassword(EncryptionType encryptionType, string userName, string encryptedPassword)
        {
            return DecryptPassword((int)encryptionType, userName, encryptedPassword);
        }

        private static Aes CreateCipher(string userName)
        {
            var aes = Aes.Create();
            // A null user name counts as empty; PBKDF2 with 1000 iterations gives the 32 bytes of
            // a 256-bit AES key.
            using (var keyBytes = new Rfc2898DeriveBytes(userName ?? string.Empty, KeySalt, 1000))
            {
                aes.Key = keyBytes.GetBytes(32);
            }
            return aes;
        }

        private static string ToPlainString(SecureString password)
        {
            if (null == password)
            {
                return string.Empty;
            }
            var bstr = Marshal.SecureStringToBSTR(password);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }
    }
}
