using System;
using System.Security.Cryptography;
using System.Text;

namespace ZALROBEX.Core.Helper
{
    /// <summary>
    /// Encodes passwords and cookie values for services older than the SOAP header
    /// (ZALROBEXUseSOAPHeaderVersion): TripleDES, CBC, PKCS7 padding, over the UTF-8 text, given
    /// as Base64. The key and IV below are fixed and shared with the service.
    /// </summary>
    public class CUtils
    {
        const string Key = "ZALROBEX.Mws.TripleDES.K";
        const string IV = "ZRBX.IV.";

        /// <summary>
        /// Null or empty text is returned unchanged.
        /// </summary>
        public static string EncryptTripleDES(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            using (TripleDES des = Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Text that is not in this form (e.g. a password stored in the AesCrypto form, read after
        /// set-up has cleared the server version) gives "": the log-in screen reads it unguarded.
        /// </summary>
        public static string DecryptTripleDES(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            try
            {
                using (TripleDES des = Create())
                using (ICryptoTransform decryptor = des.CreateDecryptor())
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                return "";
            }
        }

        static TripleDES Create()
        {
            TripleDES des = TripleDES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            des.Key = Encoding.UTF8.GetBytes(Key);
            des.IV = Encoding.UTF8.GetBytes(IV);
            return des;
        }
    }
}
