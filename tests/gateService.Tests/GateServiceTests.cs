namespace EDeklaracje.Communication.Tests
{
    using System.IO;
    using System.Xml;
    using Xunit;

    public class GateServiceTests
    {
        // run one in-file through GateService.ProcessXML and read the result element
        private static XmlElement Process(string inXml)
        {
            string inFile = Path.GetTempFileName();
            string outFile = Path.GetTempFileName();
            File.WriteAllText(inFile, inXml);
            new GateService().ProcessXML(inFile, outFile, true);
            var doc = new XmlDocument();
            doc.Load(outFile);
            return doc.DocumentElement;
        }

        [Fact]
        public void BadInputFailsWithTheReason()
        {
            string badFile = Path.GetTempFileName();
            File.WriteAllText(badFile, "not xml");
            string outFile = Path.GetTempFileName();
            Assert.False(new GateService().ProcessXML(badFile, outFile, true));
            var doc = new XmlDocument();
            doc.Load(outFile);
            Assert.Equal("failed", doc.DocumentElement.GetAttribute("cmdstatus"));
            Assert.Equal("xml file parse error - couldn't load: " + badFile, doc.DocumentElement.GetAttribute("error"));

            XmlElement unknown = Process("<gateService command=\"SendPigeon\" address=\"https://test-bramka.e-deklaracje.mf.gov.pl\"/>");
            Assert.Equal("failed", unknown.GetAttribute("cmdstatus"));
            Assert.Equal("couldn't recognise command: SendPigeon", unknown.GetAttribute("error"));

            XmlElement noAddress = Process("<gateService command=\"SendDocument\">PGEvPg==</gateService>");
            Assert.Equal("failed", noAddress.GetAttribute("cmdstatus"));
            Assert.Contains("url", noAddress.GetAttribute("error"));
        }
    }
}
