// Stands in for the back office's services: serves the admin service and the SOAP data service on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace BackOffice
{
    /// <summary>
    /// Listens on 127.0.0.1 only. AdminPath answers the admin service's request for the data
    /// service settings; DataPath is the SOAP data service; SsoEndpoint's paths are the SSO
    /// company's identity provider. Requests are served one at a time.
    /// </summary>
    public class Server
    {
        public const string AdminPath = "/admin";
        public const string DataPath = "/Mws/ws.asmx";

        private HttpListener listener;
        private Thread thread;
        private Store store;

        public int Port { get; private set; }

        /// <summary>
        /// The server's data, to read what the devices uploaded.
        /// </summary>
        public Store Store
        {
            get { return store; }
        }

        public string DataServiceUrl
        {
            get { return "http://127.0.0.1:" + Port + DataPath; }
        }

        public string AdminServiceUrl
        {
            get { return "http://127.0.0.1:" + Port + AdminPath; }
        }

        public void Start(int port, string dataDir)
        {
            Port = port;
            store = new Store(dataDir);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true, Name = "BackOffice" };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
            store.Dispose();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop closed the listener.
                    return;
                }
                Serve(context);
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                byte[] body;
                int status;
                // A GET of ws.asmx does not match here and gets a 404. A real ASMX service answers
                // such a GET with its help page, or with its WSDL when the query asks for it.
                if (string.Equals(path, DataPath, StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
                {
                    body = SoapEndpoint.Handle(context.Request.InputStream, header => new DataService(store, header), out status);
                    response.ContentType = "text/xml; charset=utf-8";
                }
                else if (string.Equals(path, AdminPath, StringComparison.OrdinalIgnoreCase))
                {
                    body = Encoding.UTF8.GetBytes(AdminEndpoint.Handle(context.Request, store, DataServiceUrl, out status));
                    response.ContentType = "application/json; charset=utf-8";
                }
                else if (string.Equals(path, SsoEndpoint.TokenPath, StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
                {
                    body = Encoding.UTF8.GetBytes(SsoEndpoint.Token(context.Request, store, out status));
                    response.ContentType = "application/json; charset=utf-8";
                }
                else if (string.Equals(path, SsoEndpoint.ProfilePath, StringComparison.OrdinalIgnoreCase))
                {
                    body = Encoding.UTF8.GetBytes(SsoEndpoint.Profile(context.Request, store, out status));
                    response.ContentType = "application/json; charset=utf-8";
                }
                else
                {
                    status = 404;
                    body = new byte[0];
                }
                response.StatusCode = status;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try
                {
                    response.StatusCode = 500;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                response.Close();
            }
        }
    }
}
