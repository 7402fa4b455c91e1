namespace ExtUtils
{
    using System.Net;

    /// <summary>
    /// settings of HTTP requests
    /// </summary>
    public static class WebRequestUtils
    {
        /// <summary>
        /// ready the ServicePointManager for the HTTPS calls of the gateway
        /// </summary>
        public static void ReadyServicePoint()
        {
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }
    }
}
