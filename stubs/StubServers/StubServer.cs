// Stand-in for the maker's servers, on one port of 127.0.0.1:
// - licence server (activation6/7.asmx, SOAP) and product-info REST API: always refuses, grants nothing;
// - registration service (Registration.asmx, SOAP): always refuses;
// - update server (product-info REST API without a licence key): the version information is the file
//   product.json in the updates folder, and /downloads/NAME serves that folder's files (setups);
// - problem-report services (reportissue.asmx, reportissue2.asmx, SOAP): accept each report and keep
//   it under the received folder (request.xml, attachments.zip and its files in attachments/).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace StubServers
{
    public class StubServer : IDisposable
    {
        /// <summary>The licence server's status bits (ActivationErrorCodes): UnexpectedError, LicenseKeyDoesNotExist.</summary>
        public const int UnexpectedError = 1 << 1;
        public const int LicenseKeyDoesNotExist = 1 << 4;

        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_receivedFolder;
        private readonly string m_updatesFolder;
        private int m_reportCount;

        public StubServer(int port, string receivedFolder, string updatesFolder = null)
        {
            m_receivedFolder = receivedFolder;
            m_updatesFolder = updatesFolder;
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            var folder = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "received");
            var updates = args.Length > 2 ? args[2] : Path.Combine(Environment.CurrentDirectory, "updates");
            using (new StubServer(port, folder, updates))
            {
                Console.WriteLine("Stub servers on http://127.0.0.1:{0}/, reports kept in {1}, updates from {2}", port, folder, updates);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} {1}: {2}", context.Request.HttpMethod, context.Request.Url, ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.ToLowerInvariant();
            Console.WriteLine("{0} {1}", context.Request.HttpMethod, path);
            var segments = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (m_updatesFolder != null && segments.Length == 4 && path.StartsWith("/api/products/"))
            {
                Serve(context, Path.Combine(m_updatesFolder, "product.json"), "application/json");
                return;
            }
            if (m_updatesFolder != null && segments.Length == 2 && path.StartsWith("/downloads/"))
            {
                Serve(context, Path.Combine(m_updatesFolder, Path.GetFileName(segments[1])), "application/octet-stream");
                return;
            }
            if (path.StartsWith("/api/"))
            {
                // No licence key or product is known here.
                Write(context, 404, "application/json", "{\"message\":\"not found\"}");
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var operation = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
            var ns = operation.Name.Namespace;
            var name = operation.Name.LocalName;
            XElement[] results;
            switch (name)
            {
                case "ActivateLicense":
                    results = new[] { new XElement(ns + "errorCode", LicenseKeyDoesNotExist) };
                    break;
                case "RequestTrial":
                case "RequestTrialLicense":
                case "RequestFreeware":
                case "RequestFreewareLicense":
                case "ReleaseLicenseActivation":
                    results = new[] { new XElement(ns + "errorCode", UnexpectedError) };
                    break;
                case "RegisterProduct":
                case "RegisterProduct2":
                    results = new[] { new XElement(ns + name + "Result", false), new XElement(ns + "message", "Registration is not available.") };
                    break;
                case "SubmitNotRegistered5":
                    var caseId = Keep(body, (string)operation.Element(ns + "data"));
                    results = new[] { new XElement(ns + name + "Result", true), new XElement(ns + "supportCaseID", caseId) };
                    break;
                case "ReportIssue":
                case "ReportIssueSTS":
                case "ReportIssueEmail":
                    var request = operation.Element(ns + "request");
                    var id = Keep(body, request == null ? null : (string)request.Element(ns + "Data"));
                    results = new[] { new XElement(ns + name + "Result", new XElement(ns + "Result", true), new XElement(ns + "SupportCaseId", id)) };
                    break;
                default:
                    Write(context, 404, "text/plain", "unknown operation " + name);
                    return;
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", new XElement(ns + name + "Response", results)));
            Write(context, 200, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope);
        }

        /// <summary>Keeps one report: the request as sent, and its base64 zip of attachments unpacked.</summary>
        private int Keep(string body, string attachments)
        {
            var id = Interlocked.Increment(ref m_reportCount);
            var folder = Path.Combine(m_receivedFolder, "report-" + id);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "request.xml"), body);
            if (!string.IsNullOrEmpty(attachments))
            {
                var zipPath = Path.Combine(folder, "attachments.zip");
                File.WriteAllBytes(zipPath, Convert.FromBase64String(attachments));
                ZipFile.ExtractToDirectory(zipPath, Path.Combine(folder, "attachments"));
            }
            return id;
        }

        private static void Serve(HttpListenerContext context, string file, string contentType)
        {
            if (!File.Exists(file))
            {
                Write(context, 404, "text/plain", "not found");
                return;
            }
            context.Response.ContentType = contentType;
            using (var source = File.OpenRead(file))
                source.CopyTo(context.Response.OutputStream);
        }

        private static void Write(HttpListenerContext context, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
