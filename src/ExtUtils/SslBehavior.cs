namespace ExtUtils
{
    using System.Net;

    /// <summary>
    /// certificate checks of HTTPS calls
    /// </summary>
    public static class SslBehavior
    {
        /// <summary>
        /// accept the server's certificate whatever its errors (test services)
        /// </summary>
        public static void AcceptInvalidSsl()
        {
            ServicePointManager.ServerCertificateValidationCallback = delegate { return true; };
        }
    }
}
