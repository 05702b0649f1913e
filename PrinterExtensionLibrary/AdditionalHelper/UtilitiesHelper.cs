using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// User, queue and password helpers.
    /// </summary>
    public static class UtilitiesHelper
    {
        /// <summary>
        /// True when the current user is in the Windows Administrators role; false on error.
        /// </summary>
        public static bool IsAdministrators()
        {
            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetUserName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// True for a local queue; a shared queue's name starts with \\.
        /// </summary>
        public static bool IsUser(string queueName)
        {
            return !queueName.StartsWith(@"\\");
        }

        #region AES
        /// <summary>
        /// Encrypts UTF-16LE text with AES-CBC and PKCS7; key and IV are Base64. Gives the Base64
        /// cipher, or "" for "" and on failure.
        /// </summary>
        public static string EncryptAES(string plain, string key, string iv)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return string.Empty;
            }

            try
            {
                using (Aes aes = CreateAes(key, iv))
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] input = Encoding.Unicode.GetBytes(plain);
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Decrypts what EncryptAES gave. "" for "" and on failure.
        /// </summary>
        public static string DecryptAES(string cipher, string key, string iv)
        {
            if (string.IsNullOrEmpty(cipher))
            {
                return string.Empty;
            }

            try
            {
                using (Aes aes = CreateAes(key, iv))
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] input = Convert.FromBase64String(cipher);
                    return Encoding.Unicode.GetString(decryptor.TransformFinalBlock(input, 0, input.Length));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static Aes CreateAes(string key, string iv)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Convert.FromBase64String(key);
            aes.IV = Convert.FromBase64String(iv);
            return aes;
        }
        #endregion
    }
}
