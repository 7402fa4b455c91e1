// MofGateway: a stand-in for the Ministry of Finance's e-Deklaracje gateway and UslugiUBD service,
// written from gateService's clients (GateServiceClient, UslugiUBDClient) for runs and tests on this
// machine. It keeps the documents in memory, checks that each is base64 of well-formed XML, and gives
// reference numbers, statuses and UPO receipts; it is not the Ministry's server.
namespace MofGateway
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// Serves the gateway and UslugiUBD calls over TLS on loopback port 443, with one background
    /// thread per connection, and routes each request only by the namespace and name of the first
    /// element in the SOAP body; the URL and HTTP method are ignored. All threads share one locked
    /// dictionary of documents, which is lost when the process ends. Unlike the real gateway, the
    /// stub does no asynchronous processing. A well-formed document gets status 301 when it is
    /// sent, and its first UPO request already returns status 200 with a UPO. That UPO is built at
    /// receipt as plain, unsigned XML holding the reference number, a SHA-1 digest of the content
    /// and the local time of receipt.
    /// </summary>
    static class Program
    {
        const string SoapNs = "http://www.w3.org/2003/05/soap-envelope";
        const string GateNs = "https://bramka.e-deklaracje.mf.gov.pl/xsd";
        const string UbdRequestNs = "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05";
        const string UbdReplyNs = "http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05";

        const string AcceptedOpis = "Dokument w trakcie przetwarzania, sprawdź wynik następnej weryfikacji dokumentu";
        const string RejectedOpis = "Dokument zawiera błędy uniemożliwiające jego przetworzenie";
        const string UnknownOpis = "Brak dokumentu";
        const string UpoOpis = "Przetwarzanie dokumentu zakończone poprawnie, pobierz UPO";

        // received documents under their reference numbers: status and opis, and the UPO of an accepted one
        class Document
        {
            public int Status;
            public string Opis;
            public string Upo;
        }

        static readonly Dictionary<string, Document> Documents = new Dictionary<string, Document>();

        static void Main(string[] args)
        {
            var certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway.pfx"), "MofGateway");
            var listener = new TcpListener(IPAddress.Loopback, 443);
            listener.Start();
            Console.WriteLine("MofGateway listening on 127.0.0.1:443");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, certificate)) { IsBackground = true }.Start();
            }
        }

        // answer the requests of one connection until the client closes it
        static void Serve(TcpClient client, X509Certificate certificate)
        {
            try
            {
                using (client)
                using (var stream = new SslStream(client.GetStream()))
                {
                    stream.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    string body;
                    while ((body = ReadRequest(stream)) != null)
                    {
                        bool fault;
                        byte[] reply = Encoding.UTF8.GetBytes(Answer(body, out fault));
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (fault ? "500 Internal Server Error" : "200 OK")
                            + "\r\nContent-Type: application/soap+xml; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(reply, 0, reply.Length);
                        stream.Flush();
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("connection: " + exc.Message);
            }
        }

        // one HTTP request's body, null when the connection is closed
        static string ReadRequest(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return null;
                head.Append((char)b);
            }

            int length = 0;
            foreach (string line in head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring("Content-Length:".Length).Trim());
            }

            var body = new byte[length];
            for (int read = 0, n; read < length; read += n)
            {
                n = stream.Read(body, read, length - read);
                if (n <= 0)
                    return null;
            }
            return Encoding.UTF8.GetString(body);
        }

        // the SOAP envelope that answers a request's envelope
        static string Answer(string request, out bool fault)
        {
            fault = false;
            XmlElement operation = null;
            try
            {
                var envelope = new XmlDocument();
                envelope.LoadXml(request);
                XmlElement body = envelope.DocumentElement["Body", SoapNs];
                operation = body == null ? null : body.SelectSingleNode("*") as XmlElement;
            }
            catch (XmlException)
            {
            }

            string name = operation == null ? "" : operation.LocalName;
            string ns = operation == null ? "" : operation.NamespaceURI;
            if (ns == GateNs && (name == "sendDocument" || name == "sendUnsignDocument"))
            {
                string refId;
                Document document = Receive(name, Child(operation, "document"), out refId);
                return Reply(GateNs, name + "Response", "refId", refId, "status", document.Status.ToString(), "statusOpis", document.Opis);
            }
            if (ns == UbdRequestNs && (name == "WyslijDokumentPytanie" || name == "WyslijNiepodpisanyDokumentPytanie"))
            {
                string refId;
                Document document = Receive(name, Child(operation, "document"), out refId);
                return Reply(UbdReplyNs, name.Replace("Pytanie", "Odpowiedz"), "NumerReferencyjny", refId, "Status", document.Status.ToString(), "StatusOpis", document.Opis);
            }
            if (ns == GateNs && name == "requestUPO")
            {
                Document document = Upo(name, Child(operation, "refId"));
                return Reply(GateNs, "requestUPOResponse", "upo", document.Upo, "status", document.Status.ToString(), "statusOpis", document.Opis);
            }
            if (ns == UbdRequestNs && name == "PobierzUpoPytanie")
            {
                Document document = Upo(name, Child(operation, "NumerReferencyjny"));
                return Reply(UbdReplyNs, "PobierzUpoOdpowiedz", "Upo", document.Upo, "Status", document.Status.ToString(), "StatusOpis", document.Opis);
            }

            Console.WriteLine("fault: unknown operation " + ns + " " + name);
            fault = true;
            return "<s:Envelope xmlns:s=\"" + SoapNs + "\"><s:Body><s:Fault>"
                + "<s:Code><s:Value>s:Sender</s:Value></s:Code>"
                + "<s:Reason><s:Text xml:lang=\"pl\">Nieznana operacja</s:Text></s:Reason>"
                + "</s:Fault></s:Body></s:Envelope>";
        }

        static string Child(XmlElement operation, string name)
        {
            XmlElement child = operation[name, operation.NamespaceURI];
            return child == null ? "" : child.InnerText;
        }

        // keep a new document under a new reference number: accepted when it is base64 of well-formed XML
        static Document Receive(string operation, string text, out string refId)
        {
            refId = Guid.NewGuid().ToString("N");
            var document = new Document { Status = 408, Opis = RejectedOpis };
            try
            {
                byte[] content = Convert.FromBase64String(text);
                new XmlDocument().Load(new MemoryStream(content));
                string digest;
                using (var sha1 = SHA1.Create())
                    digest = Convert.ToBase64String(sha1.ComputeHash(content));
                document = new Document
                {
                    Status = 301,
                    Opis = AcceptedOpis,
                    Upo = "<Potwierdzenie><NumerReferencyjny>" + refId + "</NumerReferencyjny>"
                        + "<SkrotDokumentu algorytm=\"SHA-1\">" + digest + "</SkrotDokumentu>"
                        + "<DataWplyniecia>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "</DataWplyniecia></Potwierdzenie>"
                };
            }
            catch (FormatException)
            {
            }
            catch (XmlException)
            {
            }

            lock (Documents)
                Documents[refId] = document;
            Console.WriteLine(operation + " " + refId + " " + document.Status);
            return document;
        }

        // the answer to a UPO request: the UPO of an accepted document, the status of a rejected one, or no document
        static Document Upo(string operation, string refId)
        {
            Document document;
            lock (Documents)
                Documents.TryGetValue(refId, out document);
            if (document == null)
                document = new Document { Status = 300, Opis = UnknownOpis };
            else if (document.Status == 301)
                document = new Document { Status = 200, Opis = UpoOpis, Upo = document.Upo };
            Console.WriteLine(operation + " " + refId + " " + document.Status);
            return document;
        }

        // a SOAP 1.2 envelope whose body is the element name in ns with the given children (name, text; null text is left out)
        static string Reply(string ns, string name, params string[] children)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("s", "Envelope", SoapNs);
                writer.WriteStartElement("s", "Body", SoapNs);
                writer.WriteStartElement(name, ns);
                for (int i = 0; i < children.Length; i += 2)
                {
                    if (children[i + 1] != null)
                        writer.WriteElementString(children[i], ns, children[i + 1]);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return text.ToString();
        }
    }
}
