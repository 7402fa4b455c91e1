/*
 * Builds SOAP 1.2 requests by hand for the gateway's send, unsigned-send and receipt-request
 * operations and reads the replies into the data-contract types declared below. The constructor
 * builds one ChannelFactory with transport security and ten-minute timeouts, first setting the
 * process-wide protocol to TLS 1.2 in some cases. Each method then writes an XmlDocument body,
 * wraps it in a Message with To, MessageId and ReplyTo headers, opens a channel from that factory
 * and deserializes the reply. Progress text goes to the static GateService.OpInfo, whose setter
 * logs every value, so the last step reached is on record after an exception. Dispose closes the
 * factory when the using blocks in GateService end.
 */
namespace EDeklaracje.Communication
{
    using System;
    using System.Linq;
    using System.Text;
    using System.ServiceModel;
    using System.Xml;
    using System.ServiceModel.Channels;
    using System.Runtime.Serialization;

    #region Client
    /// <summary>
    /// class responsible for connections with HTTP-Gate of MoF
    /// </summary>
    internal class GateServiceClient : IGateService, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and shared by all three calls; each call opens its own
        /// channel from it, and Dispose closes it.
        /// </summary>
        private ChannelFactory<IGateServiceProxy> _proxy;

        /// <summary>
        ///   Initializes a new instance of the Communication.GateServiceClient class
        /// </summary>
        /// <param name="url">link to webservice</param>
        public GateServiceClient(string url)
        {
            ExtUtils.Log.Add("GateServiceClient " + url);

            // The url is logged before this check, so even a null or empty url shows up in the
            // log; GateService catches the exception and returns false.
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException("url");


            // When IsProxyForced returns true, the TLS step is skipped and ServicePointManager
            // keeps whatever it had.
            if (!ExtUtils.Extensions.IsProxyForced())
            {
                DateTime TlsForced = new DateTime(2017, 7, 1);

                // for XP require old method of work
                bool NewTechReqd = ExtUtils.Extensions.IsWindowsVista(Environment.OSVersion);
                // TLS 1.2 is forced only when IsWindowsVista returns false for the running OS
                // version.
                if (!NewTechReqd)
                {
                    // for test service we need always to do this
                    bool useTls1_2 = (url.Contains("test") || DateTime.Now >= TlsForced);
                    // True for any url containing "test", whatever the clock says, and for every
                    // url once the local time reaches TlsForced.
                    if (useTls1_2)
                    {
                        GateService.OpInfo = "TLS1.2 required";
                        GateService.OpInfo = "Use TLS1.2";
                        // SecurityProtocol is process-wide, and this assignment replaces every
                        // other protocol flag, so later HTTPS connections anywhere in the process
                        // offer TLS 1.2 only.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    }
                }
            }

            // Create a binding (what it is and how to communicate)
            GateService.OpInfo = "Set the binding options";
            // Transport security needs an https url; WSHttpBinding also uses the SOAP 1.2 with
            // WS-Addressing 1.0 envelope that the hand-built messages below declare.
            var uriBinding = new WSHttpBinding(SecurityMode.Transport);
            // TimeSpan(0, 0, 10, 0) reads days, hours, minutes, seconds, so each of the four
            // timeouts is ten minutes.
            uriBinding.CloseTimeout = new TimeSpan(0, 0, 10, 0);
            uriBinding.OpenTimeout = new TimeSpan(0, 0, 10, 0);
            uriBinding.ReceiveTimeout = new TimeSpan(0, 0, 10, 0);
            uriBinding.SendTimeout = new TimeSpan(0, 0, 10, 0);
            ExtUtils.Extensions.InjectProxy(uriBinding);
            // for test certificate is invalid
            if (url.Contains("test"))
            {
                ExtUtils.SslBehavior.AcceptInvalidSsl();
            }

            GateService.OpInfo = "Set end point address";
            // Create an endpoint (where and how to communicate)
            var uriEndpointAddress = new EndpointAddress(url);

            // Create a proxy with given client endpoint configuration
            GateService.OpInfo = "Create proxy";
            // No connection is opened here, so an unreachable host only fails later, in the send
            // method.
            _proxy = new ChannelFactory<IGateServiceProxy>(uriBinding, uriEndpointAddress);
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="sendDocument">Document to send</param>
        /// <returns>response of service</returns>
        public SendDocumentResponse SendDocument(SendDocument sendDocument, out string ResponseB64)
        {
            GateService.OpInfo = "Create xml document";
            var doc = new XmlDocument();

            GateService.OpInfo = "Create send document node";
            // The body is ns1:sendDocument with a single ns1:document child, both in the gateway's
            // xsd namespace; nothing checks these names against a schema, so they must match the
            // service exactly.
            var docNode = doc.CreateElement("ns1", "sendDocument", "https://bramka.e-deklaracje.mf.gov.pl/xsd");
            GateService.OpInfo = "Append send document node";
            doc.AppendChild(docNode);

            GateService.OpInfo = "Create document node";
            var node = doc.CreateElement("ns1", "document", "https://bramka.e-deklaracje.mf.gov.pl/xsd");
            GateService.OpInfo = "Fill document node";
            // InnerText stores the document as text, so any markup in it is escaped (< becomes
            // &lt;) rather than nested as elements.
            node.InnerText = sendDocument.Document;
            GateService.OpInfo = "Append document node";
            docNode.AppendChild(node);

            GateService.OpInfo = "Create message";
            // The XmlNodeReader reads the finished XmlDocument into the message body, so the
            // document must be complete before this call; the action must name the operation the
            // service expects.
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:sendDocument", new XmlNodeReader(doc));

            GateService.OpInfo = "Header.To";
            // Copied from the factory's endpoint, so To names the same url the channel connects
            // to.
            message.Headers.To = _proxy.Endpoint.Address.Uri;
            GateService.OpInfo = "Header.MessageId";
            message.Headers.MessageId = new UniqueId("urn:uuid:xxxxxxx");
            GateService.OpInfo = "Header.ReplyTo";
            message.Headers.ReplyTo = null;

            GateService.OpInfo = "Create channel at proxy";
            // A new channel is made for each call and is not closed here; it closes when Dispose
            // closes the factory.
            var service = _proxy.CreateChannel();
            GateService.OpInfo = "Send document";
            if (service == null)
            {
                GateService.OpInfo = "No channel!";
            }

            Message receiveMessage = service.SendDocument(message);
            // A Message body can be read only once, so the reply is buffered, and each
            // CreateMessage below gets its own readable copy.
            MessageBuffer receiveBuffer = receiveMessage.CreateBufferedCopy(int.MaxValue);

            GateService.OpInfo = "Get body of response";
            // GetBody maps the reply onto the DataContract attributes below; a missing required
            // element or a wrong name or namespace throws, and GateService turns that into false
            // with Error set.
            SendDocumentResponse Result = receiveBuffer.CreateMessage().GetBody<SendDocumentResponse>();
            GateService.OpInfo = "Response contents";
            // The whole envelope, headers included, is turned into text, encoded as UTF-8 and then
            // as Base64, e.g. "ab" becomes bytes 61 62 and then "YWI="; GateService writes it to
            // the responseB64 attribute.
            ResponseB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiveBuffer.CreateMessage().ToString()));

            GateService.OpInfo = "Done";
            return Result;
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="sendUnsignDocument">Document to send</param>
        /// <returns>response of service</returns>
        public SendUnsignDocumentResponse SendUnsignDocument(SendUnsignDocument sendUnsignDocument, out string ResponseB64)
        {
            // Same steps as SendDocument, with sendUnsignDocument as element and action but no
            // progress messages, so after a failure here OpInfo still holds the constructor's last
            // message.
            var doc = new XmlDocument();

            var docNode = doc.CreateElement("ns1", "sendUnsignDocument", "https://bramka.e-deklaracje.mf.gov.pl/xsd");
            doc.AppendChild(docNode);

            var node = doc.CreateElement("ns1", "document", "https://bramka.e-deklaracje.mf.gov.pl/xsd");
            node.InnerText = sendUnsignDocument.Document;
            docNode.AppendChild(node);
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:sendUnsignDocument", new XmlNodeReader(doc));
            message.Headers.To = _proxy.Endpoint.Address.Uri;
            message.Headers.MessageId = new UniqueId("urn:uuid:xxxxxxx");
            message.Headers.ReplyTo = null;
            var service = _proxy.CreateChannel();

            Message receiveMessage = service.SendUnsignDocument(message);
            MessageBuffer receiveBuffer = receiveMessage.CreateBufferedCopy(int.MaxValue);


            SendUnsignDocumentResponse Result = receiveBuffer.CreateMessage().GetBody<SendUnsignDocumentResponse>();

            ResponseB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiveBuffer.CreateMessage().ToString()));
            return Result;
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="requestUpo">request with reference number</param>
        /// <returns>response of service</returns>
        public RequestUpoResponse RequestUpo(RequestUpo requestUpo)
        {
            // Only the reference number is sent, as the text of ns1:refId inside ns1:requestUPO.
            var doc = new XmlDocument();

            var docNode = doc.CreateElement("ns1", "requestUPO", "https://bramka.e-deklaracje.mf.gov.pl/xsd");
            doc.AppendChild(docNode);

            var node = doc.CreateElement("ns1", "refId", "https://bramka.e-deklaracje.mf.gov.pl/xsd");
            node.InnerText = requestUpo.RefId;
            docNode.AppendChild(node);
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:requestUPO", new XmlNodeReader(doc));
            message.Headers.To = _proxy.Endpoint.Address.Uri;
            message.Headers.MessageId = new UniqueId("urn:uuid:xxxxxxx");
            message.Headers.ReplyTo = null;

            var service = _proxy.CreateChannel();
            Message receiveMessage = service.RequestUpo(message);
            // Read directly without buffering, since the body is consumed once and no raw copy is
            // returned.
            RequestUpoResponse result = receiveMessage.GetBody<RequestUpoResponse>();

            return result;
        }


        /// <summary>
        /// Close the channel factory
        /// </summary>
        public void Dispose()
        {
            // Exceptions from Close, e.g. on a faulted factory, are swallowed, so leaving the
            // using block in GateService cannot replace its result.
            try
            {
                if (_proxy != null)
                {
                    _proxy.Close();
                }
            }
            catch
            {
            };
        }
    }
    #endregion

    #region Messages Contract

    #region SendDocument

    /// <summary>
    /// wrap of parameters
    /// </summary>
    [DataContract(Name = "sendDocument", Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd")]
    internal class SendDocument
    {
        /// <summary>
        /// document
        /// </summary>
        [DataMember(Name = "document", IsRequired = true, Order = 0)]
        public string Document
        {
            get;
            set;
        }
    }

    /// <summary>
    /// wrap of response
    /// </summary>
    [DataContract(Name = "sendDocumentResponse", Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd")]
    internal class SendDocumentResponse
    {
        /// <summary>
        /// Optional: a reply without refId leaves RefId null instead of failing deserialization.
        /// </summary>
        [DataMember(Name = "refId", IsRequired = false, Order = 0)]
        public string RefId
        {
            get;
            set;
        }

        /// <summary>
        /// Required, so its absence throws; Order gives the expected sequence refId, status,
        /// statusOpis.
        /// </summary>
        [DataMember(Name = "status", IsRequired = true, Order = 1)]
        public int Status
        {
            get;
            set;
        }

        /// <summary>
        /// The element is statusOpis while the property is Opis; the property can be renamed, but
        /// changing Name breaks the mapping.
        /// </summary>
        [DataMember(Name = "statusOpis", IsRequired = true, Order = 2)]
        public string Opis
        {
            get;
            set;
        }
    }

    #endregion

    #region SendUnsignDocument

    /// <summary>
    /// wrap of parameters
    /// </summary>
    [DataContract(Name = "sendUnsignDocument", Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd")]
    internal class SendUnsignDocument
    {
        /// <summary>
        /// document
        /// </summary>
        [DataMember(Name = "document", IsRequired = true, Order = 0)]
        public string Document
        {
            get;
            set;
        }
    }

    /// <summary>
    /// wrap of response
    /// </summary>
    [DataContract(Name = "sendUnsignDocumentResponse", Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd")]
    internal class SendUnsignDocumentResponse
    {
        /// <summary>
        /// Same layout as SendDocumentResponse: optional refId, then required status and
        /// statusOpis.
        /// </summary>
        [DataMember(Name = "refId", IsRequired = false, Order = 0)]
        public string RefId
        {
            get;
            set;
        }

        [DataMember(Name = "status", IsRequired = true, Order = 1)]
        public int Status
        {
            get;
            set;
        }

        [DataMember(Name = "statusOpis", IsRequired = true, Order = 2)]
        public string Opis
        {
            get;
            set;
        }
    }

    #endregion

    #region RequestUpo

    /// <summary>
    /// wrap of parameters
    /// </summary>
    [DataContract(Name = "requestUPO", Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd")]
    internal class RequestUpo
    {
        /// <summary>
        /// numer referencyjny
        /// </summary>
        [DataMember(Name = "refId", IsRequired = true, Order = 0)]
        public string RefId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// wrap of response
    /// </summary>
    [DataContract(Name = "requestUPOResponse", Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd")]
    internal class RequestUpoResponse
    {
        /// <summary>
        /// Only relative Order matters, so the expected sequence is upo, status, statusOpis; upo is
        /// optional and its absence leaves Upo null.
        /// </summary>
        [DataMember(Name = "upo", IsRequired = false, Order = 1)]
        public string Upo
        {
            get;
            set;
        }

        [DataMember(Name = "status", IsRequired = true, Order = 2)]
        public int Status
        {
            get;
            set;
        }

        [DataMember(Name = "statusOpis", IsRequired = true, Order = 3)]
        public string Opis
        {
            get;
            set;
        }
    }
    #endregion

    #endregion
}
