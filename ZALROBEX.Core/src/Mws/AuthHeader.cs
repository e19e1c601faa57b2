using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ZALROBEX.Core.Mws
{
    /// <summary>
    /// SOAP header carrying the caller's credentials: the user name, the password encrypted with
    /// AesCrypto and the client version ("*").
    /// </summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    [XmlRoot(Namespace = "http://tempuri.org/", IsNullable = false)]
    public class AuthHeader : SoapHeader
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string Version { get; set; }
    }
}
