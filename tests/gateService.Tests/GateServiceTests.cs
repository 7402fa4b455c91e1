/*
 * Drives GateService.ProcessXML end to end: each test writes a gateService in-file to a temp file,
 * runs it, and reads the root element of the out-file. A send yields a refId that becomes the key
 * of the matching UPO request. The unanswered, untrusted and malformed cases must come back as
 * cmdstatus failed with an error attribute, not as an exception.
 */
namespace EDeklaracje.Communication.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Xml;
    using Xunit;

    [Collection("MofGateway")]
    public class GateServiceTests
    {
        public const string GateAddress = "https://test-bramka.e-deklaracje.mf.gov.pl/uslugi/dokumenty";
        public const string UbdAddress = "https://test-ubd.mf.gov.pl/uslugi/dokumenty";

        // base64 of <Deklaracja/>
        public const string Declaration = "PERla2xhcmFjamEvPg==";

        // run one in-file through GateService.ProcessXML and read the result element
        private static XmlElement Process(string inXml)
        {
            // GetTempFileName creates both files empty; ProcessXML writes the result into outFile,
            // and every call here passes true as the third argument.
            string inFile = Path.GetTempFileName();
            string outFile = Path.GetTempFileName();
            File.WriteAllText(inFile, inXml);
            new GateService().ProcessXML(inFile, outFile, true);
            var doc = new XmlDocument();
            doc.Load(outFile);
            return doc.DocumentElement;
        }

        // send the declaration with a command; the stand-in accepts it under a new reference number
        private static XmlElement Send(string command, string address)
        {
            // command and address are spliced into attribute values unescaped, so they must not
            // contain a quote, ampersand or angle bracket.
            XmlElement result = Process("<gateService command=\"" + command + "\" address=\"" + address + "\">" + Declaration + "</gateService>");
            Assert.Equal("success", result.GetAttribute("cmdstatus"));
            // The reference number must be exactly 32 hex digits, upper or lower case, because the
            // pattern is anchored at both ends.
            Assert.Matches("^[0-9a-fA-F]{32}$", result.GetAttribute("refId"));
            Assert.Equal("301", result.GetAttribute("status"));
            return result;
        }

        // ask for the UPO of an accepted document
        private static void RequestUpo(string command, string address, string refId)
        {
            XmlElement result = Process("<gateService command=\"" + command + "\" address=\"" + address + "\" refId=\"" + refId + "\"/>");
            Assert.Equal("success", result.GetAttribute("cmdstatus"));
            Assert.Equal("200", result.GetAttribute("status"));
            // result["upo"] is the first child element named upo; if the out-file has none it is
            // null, and the test ends with a NullReferenceException.
            Assert.Contains(refId, result["upo"].InnerText);
        }

        private static string Decode(string base64)
        {
            // An absent responseB64 attribute arrives as an empty string, which decodes to empty
            // text, so the Contains that follows fails instead of this call throwing.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        [Fact]
        public void SendDocumentThenRequestUpo()
        {
            XmlElement sent = Send("SendDocument", GateAddress);
            string refId = sent.GetAttribute("refId");
            // The decoded server reply must carry the same refId inside a refId element, which
            // ties the out-file attribute to the reply body.
            Assert.Contains("<refId>" + refId + "</refId>", Decode(sent.GetAttribute("responseB64")));
            RequestUpo("RequestUpo", GateAddress, refId);

            // the call goes to the in-file's address, and no server answers on its port
            XmlElement unanswered = Process("<gateService command=\"SendDocument\" address=\"https://test-bramka.e-deklaracje.mf.gov.pl:1/uslugi/dokumenty\">" + Declaration + "</gateService>");
            // Port 1 keeps the host and path of the working address, so only the connection fails;
            // the run must still produce an out-file with cmdstatus failed.
            Assert.Equal("failed", unanswered.GetAttribute("cmdstatus"));
        }

        [Fact]
        public void SendUnsignDocument()
        {
            XmlElement sent = Send("SendUnsignDocument", GateAddress);
            Assert.Contains("sendUnsignDocumentResponse", Decode(sent.GetAttribute("responseB64")));
        }

        [Fact]
        public void WyslijDokumentThenPobierzUpo()
        {
            XmlElement sent = Send("WyslijDokumentPytanie", UbdAddress);
            // The UBD pair uses the Pytanie commands at the UBD address and follows the same flow
            // as the gateway pair: status 301 on send, then 200 on the UPO request.
            RequestUpo("PobierzUpoPytanie", UbdAddress, sent.GetAttribute("refId"));

            XmlElement unanswered = Process("<gateService command=\"WyslijDokumentPytanie\" address=\"https://test-ubd.mf.gov.pl:1/uslugi/dokumenty\">" + Declaration + "</gateService>");
            Assert.Equal("failed", unanswered.GetAttribute("cmdstatus"));

            // a service whose address has no "test" must show a valid certificate, which the stand-in's self-signed one isn't
            ServicePointManager.ServerCertificateValidationCallback = null;
            XmlElement untrusted = Process("<gateService command=\"WyslijDokumentPytanie\" address=\"https://localhost/uslugi/dokumenty\">" + Declaration + "</gateService>");
            Assert.Equal("failed", untrusted.GetAttribute("cmdstatus"));
            Assert.Contains("TrustFailure", untrusted.GetAttribute("error"));
        }

        [Fact]
        public void WyslijNiepodpisanyDokument()
        {
            Send("WyslijNiepodpisanyDokumentPytanie", UbdAddress);
        }

        [Fact]
        public void BadInputFailsWithTheReason()
        {
            string badFile = Path.GetTempFileName();
            File.WriteAllText(badFile, "not xml");
            string outFile = Path.GetTempFileName();
            // Unparseable input makes ProcessXML return false, yet it still writes an out-file
            // whose error names the in-file path.
            Assert.False(new GateService().ProcessXML(badFile, outFile, true));
            var doc = new XmlDocument();
            doc.Load(outFile);
            Assert.Equal("failed", doc.DocumentElement.GetAttribute("cmdstatus"));
            Assert.Equal("xml file parse error - couldn't load: " + badFile, doc.DocumentElement.GetAttribute("error"));

            XmlElement unknown = Process("<gateService command=\"SendPigeon\" address=\"" + GateAddress + "\"/>");
            Assert.Equal("failed", unknown.GetAttribute("cmdstatus"));
            Assert.Equal("couldn't recognise command: SendPigeon", unknown.GetAttribute("error"));

            XmlElement noAddress = Process("<gateService command=\"SendDocument\">" + Declaration + "</gateService>");
            Assert.Equal("failed", noAddress.GetAttribute("cmdstatus"));
            // With no address attribute the command fails, and the error text only has to contain
            // the word url.
            Assert.Contains("url", noAddress.GetAttribute("error"));
        }
    }
}
