namespace ExtUtils
{
    using System;
    using System.Net;
    using System.ServiceModel;

    /// <summary>
    /// proxy and operating system helpers
    /// </summary>
    public static class Extensions
    {
        // address whose system proxy is used
        private static readonly Uri GatewayAddress = new Uri("https://bramka.e-deklaracje.mf.gov.pl");

        // -useProxy switch
        private static bool _proxyForced;

        /// <summary>
        /// force the use of the system's proxy
        /// </summary>
        public static void ForceProxy()
        {
            _proxyForced = true;
        }

        /// <summary>
        /// is the use of the system's proxy forced
        /// </summary>
        public static bool IsProxyForced()
        {
            return _proxyForced;
        }

        /// <summary>
        /// when the proxy is forced, set the system's proxy for the gateway explicitly in the binding
        /// </summary>
        /// <param name="binding">binding of the gateway</param>
        public static void InjectProxy(WSHttpBinding binding)
        {
            if (!_proxyForced)
                return;

            IWebProxy systemProxy = WebRequest.GetSystemWebProxy();
            if (systemProxy == null || systemProxy.IsBypassed(GatewayAddress))
                return;

            binding.UseDefaultWebProxy = false;
            binding.ProxyAddress = systemProxy.GetProxy(GatewayAddress);
            binding.BypassProxyOnLocal = false;
        }

        /// <summary>
        /// is it Windows Vista (NT 6.0) or later
        /// </summary>
        public static bool IsWindowsVista(OperatingSystem os)
        {
            return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
        }

        /// <summary>
        /// log the environment of the run
        /// </summary>
        public static void Log()
        {
            ExtUtils.Log.Add("OS: " + Environment.OSVersion);
            ExtUtils.Log.Add("CLR: " + Environment.Version);
            ExtUtils.Log.Add("Proxy forced: " + _proxyForced);
        }
    }
}
