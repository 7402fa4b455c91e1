/*
 * Runs gateService.exe as a separate mono process in a fresh temp folder holding in.xml, then
 * checks the files it leaves there: the out-file's cmdstatus, gateService.log and, in the proxy
 * case, the tinyproxy log. Relative paths in the arguments resolve against that folder because it
 * is the child's working directory.
 */
namespace EDeklaracje.Communication.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Xml;
    using Xunit;

    /// <summary>
    /// the program itself, run with mono in a temporary folder
    /// </summary>
    [Collection("MofGateway")]
    public class ProgramTests
    {
        private const string SendDocumentXml = "<gateService command=\"SendDocument\" address=\"" + GateServiceTests.GateAddress + "\">"
            + GateServiceTests.Declaration + "</gateService>";

        private static string NewFolder()
        {
            // A GUID in N format is 32 hex characters without dashes, so each call gets its own
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "in.xml"), SendDocumentXml);
            return folder;
        }

        private static Process Start(string folder, string arguments, string httpProxy = null)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(MofGatewayFixture.BinDir, "gateService.exe") + "\" " + arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = folder
            };
            // The variable is set only when asked for, so other runs inherit the test process's
            // environment; under mono the child's system proxy is taken from it.
            if (httpProxy != null)
                start.EnvironmentVariables["http_proxy"] = httpProxy;
            return Process.Start(start);
        }

        private static void Run(string folder, string arguments, string httpProxy = null)
        {
            using (Process program = Start(folder, arguments, httpProxy))
                Assert.True(program.WaitForExit(60000));
        }

        private static string CmdStatus(string folder, string outFile)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(folder, outFile));
            return doc.DocumentElement.GetAttribute("cmdstatus");
        }

        [Fact]
        public void DiagWritesTheLogOnlyWithDiag()
        {
            string folder = NewFolder();
            Run(folder, "-diag in.xml out.xml");
            Assert.Equal("success", CmdStatus(folder, "out.xml"));
            string log = File.ReadAllText(Path.Combine(folder, "gateService.log"));
            Assert.Contains("In: in.xml", log);
            Assert.Contains("Status: 301", log);

            string plain = NewFolder();
            Run(plain, "in.xml out.xml");
            Assert.Equal("success", CmdStatus(plain, "out.xml"));
            // Without -diag the run must succeed just the same and leave no log file behind.
            Assert.False(File.Exists(Path.Combine(plain, "gateService.log")));
        }

        [Fact]
        public void UseProxyGoesThroughTheSystemProxy()
        {
            string folder = NewFolder();
            // Binding to port 0 lets the OS pick a free loopback port, which is read and released
            // at once so tinyproxy can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string log = Path.Combine(folder, "tinyproxy.log");
            // The config admits only loopback clients, allows CONNECT only to port 443, and logs
            // at Connect level so that each tunnel leaves a CONNECT line.
            File.WriteAllText(Path.Combine(folder, "tinyproxy.conf"),
                "Port " + port + "\nListen 127.0.0.1\nTimeout 60\nLogFile \"" + log + "\"\nLogLevel Connect\nAllow 127.0.0.1\nConnectPort 443\n");

            // -d keeps tinyproxy in the foreground, so this Process is the proxy itself and Kill
            // in the finally block stops it even when Run fails.
            using (Process proxy = Process.Start(new ProcessStartInfo("tinyproxy", "-d -c tinyproxy.conf") { UseShellExecute = false, WorkingDirectory = folder }))
            {
                try
                {
                    MofGatewayFixture.WaitForPort(port);
                    Run(folder, "-useProxy in.xml out.xml", "http://127.0.0.1:" + port);
                }
                finally
                {
                    proxy.Kill();
                }
            }

            Assert.Equal("success", CmdStatus(folder, "out.xml"));
            // The CONNECT line shows that the request was tunnelled through the proxy rather than
            // sent directly.
            Assert.Contains("CONNECT test-bramka.e-deklaracje.mf.gov.pl:443", File.ReadAllText(log));
        }

        [Fact]
        public void WithoutFilesRunsTheDiagnostic()
        {
            string folder = NewFolder();
            string log = Path.Combine(folder, "gateService.log");
            // The loop polls up to 600 times at 100 ms, about 60 s, for the log's closing line; if
            // that line never appears the loop still ends, and the asserts below decide the
            // result.
            using (Process program = Start(folder, ""))
            {
                // the run ends in a message box: wait for its last step, then end it
                for (int i = 0; i < 600 && !(File.Exists(log) && File.ReadAllText(log).Contains("done diagnostic mode")); i++)
                    Thread.Sleep(100);
                program.Kill();
            }

            Assert.Equal("success", CmdStatus(folder, "DiagOut.xml"));
            // The diagnostic run must leave both a send result and a UPO result in the working
            // folder.
            Assert.Equal("success", CmdStatus(folder, "DiagOutUpo.xml"));
        }
    }
}
