/*
 * Talks to the second group of gateway operations: sending a signed or unsigned document and
 * fetching a receipt by reference number. The constructor builds one ChannelFactory with transport
 * security and ten-minute timeouts. Each method then writes its request body into an XmlDocument,
 * wraps it in a SOAP 1.2 WS-Addressing Message, opens a channel and deserializes the reply into a
 * data-contract type. Unlike GateServiceClient, it reports no progress through OpInfo, keeps no
 * raw copy of the reply and does not touch ServicePointManager or InjectProxy. Dispose closes the
 * factory.
 */
namespace EDeklaracje.Communication
{
    using System;
    using System.ServiceModel;
    using System.Runtime.Serialization;
    using System.Xml;
    using System.ServiceModel.Channels;
    using System.Net.Security;
    using  ExtUtils;

    #region Client
    /// <summary>
    /// class responsible for connections with HTTP-Gate of MoF
    /// </summary>
    internal class UslugiUBDClient : IUslugiUBD, IDisposable
    {
        /// <summary>
        /// Created once in the constructor, shared by all three calls and closed in Dispose.
        /// </summary>
        private ChannelFactory<IUslugiUBDProxy> _proxy;

        /// <summary>
        ///   Initializes a new instance of the Communication.UslugiUBDClient class
        /// </summary>
        /// <param name="url">link to webservice</param>
        public UslugiUBDClient(string url)
        {
            // for test certificate is invalid
            if (url.Contains("test"))
            {
                ExtUtils.SslBehavior.AcceptInvalidSsl();  // unsecure, invalid
            }

            // Create a binding (what it is and how to communicate)
            var uriBinding = new WSHttpBinding(SecurityMode.Transport);
            // TimeSpan(0, 0, 10, 0) reads days, hours, minutes, seconds, so each timeout is ten
            // minutes.
            uriBinding.CloseTimeout = new TimeSpan(0, 0, 10, 0);
            uriBinding.OpenTimeout = new TimeSpan(0, 0, 10, 0);
            uriBinding.ReceiveTimeout = new TimeSpan(0, 0, 10, 0);
            uriBinding.SendTimeout = new TimeSpan(0, 0, 10, 0);

            // Create an endpoint (where and how to communicate)
            var uriEndpointAddress = new EndpointAddress(url);

            // Create a proxy with given client endpoint configuration
            _proxy = new ChannelFactory<IUslugiUBDProxy>(uriBinding, uriEndpointAddress);
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="wyslijDokumentPytanie">Document to send</param>
        /// <returns>response of service</returns>
        public WyslijDokumentOdpowiedz WyslijDokumentPytanie(WyslijDokumentPytanie wyslijDokumentPytanie)
        {
            var doc = new XmlDocument();

            // The root is ns1:WyslijDokumentPytanie in the UslugiUBD namespace, with one
            // ns1:document child holding the text GateService took from its command file's root
            // element.
            var docNode = doc.CreateElement("ns1", "WyslijDokumentPytanie", "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05");
            doc.AppendChild(docNode);

            var node = doc.CreateElement("ns1", "document", "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05");
            // InnerText escapes markup, so the document travels as escaped text, not as nested
            // elements.
            node.InnerText = wyslijDokumentPytanie.Dokument;
            docNode.AppendChild(node);

            // The action urn:WyslijDokument differs from the element name; each must match what
            // the service expects.
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:WyslijDokument", new XmlNodeReader(doc));

            message.Headers.To = _proxy.Endpoint.Address.Uri;
            // Every request from this client carries the same literal MessageId, and ReplyTo is
            // cleared on the next line.
            message.Headers.MessageId = new UniqueId("urn:uuid:xxxxxxx");
            message.Headers.ReplyTo = null;

            // A fresh channel for each call; closing the factory in Dispose closes it as well.
            var service = _proxy.CreateChannel();
            Message receiveMessage = service.WyslijDokumentPytanie(message);
   
            // Read straight from the reply without buffering; a missing required Status or
            // StatusOpis, or a name or namespace mismatch, throws and GateService returns false.
            var result = receiveMessage.GetBody<WyslijDokumentOdpowiedz>();

            return result;
        }


        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="wyslijNiepodpisanyDokumentPytanie">Document to send</param>
        /// <returns>response of service</returns>
        public WyslijNiepodpisanyDokumentOdpowiedz WyslijNiepodpisanyDokumentPytanie(WyslijNiepodpisanyDokumentPytanie wyslijNiepodpisanyDokumentPytanie)
        {
            var doc = new XmlDocument();

            // Same steps as WyslijDokumentPytanie, with WyslijNiepodpisanyDokumentPytanie as the
            // root and urn:WyslijNiepodpisanyDokument as the action.
            var docNode = doc.CreateElement("ns1", "WyslijNiepodpisanyDokumentPytanie", "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05");
            doc.AppendChild(docNode);

            var node = doc.CreateElement("ns1", "document", "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05");
            node.InnerText = wyslijNiepodpisanyDokumentPytanie.Dokument;
            docNode.AppendChild(node);
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:WyslijNiepodpisanyDokument", new XmlNodeReader(doc));
            message.Headers.To = _proxy.Endpoint.Address.Uri;
            message.Headers.MessageId = new UniqueId("urn:uuid:xxxxxxx");
            message.Headers.ReplyTo = null;
            var service = _proxy.CreateChannel();
            Message receiveMessage = service.WyslijNiepodpisanyDokumentPytanie(message);

            var result = receiveMessage.GetBody<WyslijNiepodpisanyDokumentOdpowiedz>();

            return result;
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="pobierzUpoPytanie">request with reference number</param>
        /// <returns>response of service</returns>
        public PobierzUpoOdpowiedz PobierzUpoPytanie(PobierzUpoPytanie pobierzUpoPytanie)
        {
            var doc = new XmlDocument();

            var docNode = doc.CreateElement("ns1", "PobierzUpoPytanie", "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05");
            doc.AppendChild(docNode);

            // Only the reference number is sent, as NumerReferencyjny under PobierzUpoPytanie,
            // with action urn:PobierzUpo.
            var node = doc.CreateElement("ns1", "NumerReferencyjny", "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05");
            node.InnerText = pobierzUpoPytanie.RefId;
            docNode.AppendChild(node);
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:PobierzUpo", new XmlNodeReader(doc));
            message.Headers.To = _proxy.Endpoint.Address.Uri;
            message.Headers.MessageId = new UniqueId("urn:uuid:xxxxxxx");
            message.Headers.ReplyTo = null;
            var service = _proxy.CreateChannel();
            Message receiveMessage = service.PobierzUpoPytanie(message);

            var result = receiveMessage.GetBody<PobierzUpoOdpowiedz>();

            return result;
        }

        /// <summary>
        /// Close the channel factory
        /// </summary>
        public void Dispose()
        {
            // Exceptions from Close, e.g. on a faulted factory, are swallowed, so leaving the
            // using block in GateService cannot hide its result.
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


    #region WyslijDokumentPytanie

    /// <summary>
    /// wrap of parameters
    /// </summary>
    [DataContract(Name = "WyslijDokumentPytanie", Namespace = "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    internal class WyslijDokumentPytanie
    {
        /// <summary>
        /// document
        /// </summary>
        [DataMember(Name = "Dokument", IsRequired = true, Order = 0)]
        public string Dokument
        {
            get;
            set;
        }
    }

    /// <summary>
    /// wrap of response
    /// </summary>
    [DataContract(Name = "WyslijDokumentOdpowiedz", Namespace = "http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    internal class WyslijDokumentOdpowiedz
    {
        /// <summary>
        /// Optional, so a reply without NumerReferencyjny leaves RefId null rather than failing.
        /// </summary>
        [DataMember(Name = "NumerReferencyjny", IsRequired = false, Order = 0)]
        public string RefId
        {
            get;
            set;
        }

        /// <summary>
        /// Required; Orders 0, 1, 2 give the expected sequence NumerReferencyjny, Status,
        /// StatusOpis.
        /// </summary>
        [DataMember(Name = "Status", IsRequired = true, Order = 1)]
        public int Status
        {
            get;
            set;
        }

        /// <summary>
        /// The XML name StatusOpis maps onto property Opis, which is what GateService reads.
        /// </summary>
        [DataMember(Name = "StatusOpis", IsRequired = true, Order = 2)]
        public string Opis
        {
            get;
            set;
        }
    }

    #endregion

    #region WyslijNiepodpisanyDokumentPytanie

    /// <summary>
    /// wrap of parameters
    /// </summary>
    [DataContract(Name = "WyslijNiepodpisanyDokumentPytanie", Namespace = "https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    internal class WyslijNiepodpisanyDokumentPytanie
    {
        /// <summary>
        /// document
        /// </summary>
        [DataMember(Name = "Dokument", IsRequired = true, Order = 0)]
        public string Dokument
        {
            get;
            set;
        }
    }

    /// <summary>
    /// wrap of response
    /// </summary>
    [DataContract(Name = "WyslijNiepodpisanyDokumentOdpowiedz", Namespace = "http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    internal class WyslijNiepodpisanyDokumentOdpowiedz
    {
        /// <summary>
        /// Same layout as WyslijDokumentOdpowiedz: optional reference number, then required Status
        /// and StatusOpis.
        /// </summary>
        [DataMember(Name = "NumerReferencyjny", IsRequired = false, Order = 0)]
        public string RefId
        {
            get;
            set;
        }

        [DataMember(Name = "Status", IsRequired = true, Order = 1)]
        public int Status
        {
            get;
            set;
        }

        [DataMember(Name = "StatusOpis", IsRequired = true, Order = 2)]
        public string Opis
        {
            get;
            set;
        }
    }

    #endregion WyslijNiepodpisanyDokumentPytanie

    #region PobierzUpoPytanie

    /// <summary>
    /// wrap of parameters
    /// </summary>
    [DataContract(Name = "PobierzUpoPytanie", Namespace = "http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    internal class PobierzUpoPytanie
    {
        /// <summary>
        /// numer referencyjny
        /// </summary>
        [DataMember(Name = "NumerReferencyjny", IsRequired = true, Order = 0)]
        public string RefId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// wrap of response
    /// </summary>
    [DataContract(Name = "PobierzUpoOdpowiedz", Namespace = "http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    internal class PobierzUpoOdpowiedz
    {
        /// <summary>
        /// Optional, so a reply without Upo leaves it null and only Status and StatusOpis are
        /// enforced; Orders 1 to 3 fix the sequence Upo, Status, StatusOpis.
        /// </summary>
        [DataMember(Name = "Upo", IsRequired = false, Order = 1)]
        public string Upo
        {
            get;
            set;
        }

        [DataMember(Name = "Status", IsRequired = true, Order = 2)]
        public int Status
        {
            get;
            set;
        }

        [DataMember(Name = "StatusOpis", IsRequired = true, Order = 3)]
        public string Opis
        {
            get;
            set;
        }
    }
    #endregion
   
    #endregion
}
