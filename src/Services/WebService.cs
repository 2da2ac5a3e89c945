/*
 * Saves, reads and checks the API key through SecurityRegistry under one fixed value name.
 */
using TorvoLin.Security;

namespace TorvoLin.Services
{
    public class WebService
    {
        /// <summary>
        /// The registry value name, not the key itself.
        /// </summary>
        private const string ApiKey = "API_KEY";

        public string GetApiKey()
        {
            return SecurityRegistry.GetSecretFromRegistry(ApiKey);

        }

        public bool IsApiKeySet()
        {
            return SecurityRegistry.GetSecretFromRegistry(ApiKey) != null;
        }

        public void SaveApiKey(string apiKey)
        {
            SecurityRegistry.SaveSecretToRegistry(ApiKey, apiKey);
        }
    }
}
