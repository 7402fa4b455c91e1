namespace EDeklaracje.Communication.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// starts the MofGateway stand-in on 127.0.0.1:443 for the tests of one collection
    /// </summary>
    public sealed class MofGatewayFixture : IDisposable
    {
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

        private readonly Process _gateway;

        public MofGatewayFixture()
        {
            // as Program.Main does before the command
            ExtUtils.WebRequestUtils.ReadyServicePoint();
            _gateway = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(BinDir, "MofGateway.exe") + "\"") { UseShellExecute = false });
            WaitForPort(443);
        }

        public static void WaitForPort(int port)
        {
            // Up to 101 connection attempts with 100 ms sleeps between them, about 10 s in all;
            // once i reaches 100 the filter is false, and the SocketException escapes and fails
            // fixture creation.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            _gateway.Kill();
        }
    }

    /// <summary>
    /// Tests in classes tagged MofGateway share one fixture instance and do not run in parallel
    /// with each other.
    /// </summary>
    [CollectionDefinition("MofGateway")]
    public class MofGatewayCollection : ICollectionFixture<MofGatewayFixture>
    {
    }
}
