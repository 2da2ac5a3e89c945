/*
 * Reads and writes the four FTP connection values (host, username, password and port) through
 * SecurityRegistry, each under its own fixed key name. The getters return whatever the registry
 * store gives back for that key. SomethingMissing reads all four again to tell whether setup is
 * still needed. SetFtpConfig writes all four in one call, so callers pass the full set together.
 */
using TorvoLin.Security;

namespace TorvoLin.Services
{
    public static class FtpConfigService
    {
        private const string FtpHostKey = "FTP_HOST";
        private const string FtpUsernameKey = "FTP_USERNAME";
        private const string FtpPasswordKey = "FTP_PASSWORD";
        private const string FtpPortKey = "FTP_PORT";

        public static string GetFtpHost() => SecurityRegistry.GetSecretFromRegistry(FtpHostKey);
        public static string GetFtpUsername() => SecurityRegistry.GetSecretFromRegistry(FtpUsernameKey);
        public static string GetFtpPassword() => SecurityRegistry.GetSecretFromRegistry(FtpPasswordKey);
        public static string GetFtpPort() => SecurityRegistry.GetSecretFromRegistry(FtpPortKey);
        /// <summary>
        /// Returns true when any one of the four values is null or empty; the port is kept as a
        /// string, so it is not checked to be a number here.
        /// </summary>
        public static bool SomethingMissing()
        {
            var host = SecurityRegistry.GetSecretFromRegistry(FtpHostKey);
            var username = SecurityRegistry.GetSecretFromRegistry(FtpUsernameKey);
            var password = SecurityRegistry.GetSecretFromRegistry(FtpPasswordKey);
            var port = SecurityRegistry.GetSecretFromRegistry(FtpPortKey);
            return string.IsNullOrEmpty(host) || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(port);
        }

        public static void SetFtpConfig(string host, string username, string password, string port)
        {
            SecurityRegistry.SaveSecretToRegistry(FtpHostKey, host);
            SecurityRegistry.SaveSecretToRegistry(FtpUsernameKey, username);
            SecurityRegistry.SaveSecretToRegistry(FtpPasswordKey, password);
            SecurityRegistry.SaveSecretToRegistry(FtpPortKey, port);
        }
    }
}
