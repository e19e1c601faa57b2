using System;
using System.Security.Cryptography;
using System.Text;

namespace ZALROBEX.Core.Helper
{
    /// <summary>
    /// Encodes passwords for transport to the data service (the AuthHeader password and the
    /// stored user password): AES-256, CBC, PKCS7 padding, over the UTF-8 text, given as Base64.
    /// The key and IV below are fixed and shared with the service.
    /// </summary>
    public class AesCrypto
    {
        const string Key = "ZALROBEX.Mws.AuthHeader.Key.2024";
        const string IV = "ZALROBEX.Mws.IV.";

        /// <summary>
        /// Null or empty text is returned unchanged.
        /// </summary>
        public static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            using (Aes aes = Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            using (Aes aes = Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        static Aes Create()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(Key);
            aes.IV = Encoding.UTF8.GetBytes(IV);
            return aes;
        }
    }
}
