/*
 * Adds or removes a process-wide certificate check on ServicePointManager, so SetUp and Remove
 * must be called in pairs; a second SetUp without a Remove attaches the handler twice.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public static class ServicePointConfiguration
    {
        public static void SetUp()
        {
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertficate;
        }
        /// <summary>
        /// Checks run in order. A set ServiceSettings.CertSign that differs from Util.Sig_Hash()
        /// refuses the connection. Next, a set SupportedPublicKey combined with a true
        /// server-version check makes acceptance depend only on the certificate's public key string
        /// matching it. Otherwise the result is whether sslPolicyErrors is None. Any exception
        /// refuses.
        /// </summary>
        static bool ValidateServerCertficate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            try
            {
                if (string.IsNullOrEmpty(ServiceSettings.CertSign) == false && Util.Sig_Hash() != ServiceSettings.CertSign)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(ServerSettings.SupportedPublicKey) == false)
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == true)
                    {
                        if (ServerSettings.SupportedPublicKey == certificate?.GetPublicKeyString())
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return sslPolicyErrors == SslPolicyErrors.None;
            }
            catch
            {
                return false;
            }
        }

        public static void Remove()
        {
            ServicePointManager.ServerCertificateValidationCallback -= ValidateServerCertficate;
        }
    }
}
