// Stands in for the back office's SOAP data service (ws.asmx): reads the envelope and calls the DataService method it names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ZALROBEX.Core.Mws;

namespace BackOffice
{
    /// <summary>
    /// The body element names the DataService method, each of its child elements fills the
    /// parameter of the same name through XmlSerializer, and the AuthHeader SOAP header is handed
    /// to the service. The reply is NameResponse/NameResult; an exception becomes a SOAP fault.
    /// </summary>
    public static class SoapEndpoint
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();

        public static byte[] Handle(Stream request, Func<AuthHeader, DataService> newService, out int status)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.Load(request);
            XmlElement call = null;
            AuthHeader header = null;
            foreach (XmlElement part in Children(envelope.DocumentElement))
            {
                if (part.LocalName == "Header")
                {
                    foreach (XmlElement item in Children(part))
                    {
                        if (item.LocalName == "AuthHeader")
                            header = (AuthHeader)Read(typeof(AuthHeader), item);
                    }
                }
                else if (part.LocalName == "Body")
                {
                    foreach (XmlElement item in Children(part))
                    {
                        call = item;
                        break;
                    }
                }
            }

            string name = call == null ? "" : call.LocalName;
            string ns = call == null ? "" : call.NamespaceURI;
            object result;
            // The web method is chosen by the local name of the body's first element, and the
            // SOAPAction HTTP header is never read. A real ASMX service routes by SOAPAction by
            // default.
            MethodInfo method = typeof(DataService).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            try
            {
                if (method == null)
                    throw new InvalidOperationException("Unknown web method: " + name);
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    XmlElement element = null;
                    foreach (XmlElement item in Children(call))
                    {
                        if (item.LocalName == parameters[i].Name)
                            element = item;
                    }
                    if (element != null)
                        args[i] = Read(parameters[i].ParameterType, element);
                    else if (parameters[i].ParameterType.IsValueType)
                        args[i] = Activator.CreateInstance(parameters[i].ParameterType);
                }
                result = method.Invoke(newService(header), args);
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.Error.WriteLine("{0}: {1}", name, error.Message);
                status = 500;
                return Write(w =>
                {
                    w.WriteStartElement("soap", "Fault", SoapNs);
                    // The faultstring is the bare exception message. A real ASMX service, by
                    // default, puts "Server was unable to process request." and an arrow in front
                    // of the message.
                    w.WriteElementString("faultcode", "soap:Server");
                    w.WriteElementString("faultstring", error.Message);
                    // A fault without detail would be taken for a header fault.
                    w.WriteElementString("detail", "");
                    w.WriteEndElement();
                });
            }

            status = 200;
            return Write(w =>
            {
                w.WriteStartElement(name + "Response", ns);
                if (method.ReturnType != typeof(void) && result != null)
                {
                    XmlSerializerNamespaces none = new XmlSerializerNamespaces();
                    none.Add("", ns);
                    Serializer(method.ReturnType, name + "Result", ns).Serialize(w, result, none);
                }
                w.WriteEndElement();
            });
        }

        private static IEnumerable<XmlElement> Children(XmlElement parent)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement)
                    yield return (XmlElement)node;
            }
        }

        private static object Read(Type type, XmlElement element)
        {
            return Serializer(type, element.LocalName, element.NamespaceURI).Deserialize(new XmlNodeReader(element));
        }

        private static XmlSerializer Serializer(Type type, string elementName, string ns)
        {
            string key = type.FullName + " " + elementName + " " + ns;
            lock (serializers)
            {
                XmlSerializer serializer;
                if (!serializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, new XmlRootAttribute(elementName) { Namespace = ns });
                    serializers.Add(key, serializer);
                }
                return serializer;
            }
        }

        private static byte[] Write(Action<XmlWriter> body)
        {
            MemoryStream response = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(response, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartDocument();
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                w.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                w.WriteStartElement("soap", "Body", SoapNs);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            return response.ToArray();
        }
    }
}
