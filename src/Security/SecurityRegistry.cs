/*
 * Stores named secrets as DPAPI-encrypted strings under one key in the current user's registry
 * hive, reads them back decrypted and deletes them by name.
 */
using Microsoft.Win32;

namespace TorvoLin.Security
{
    public static class SecurityRegistry
    {
        private const string RegistryPath = @"Software\TorvoLin\Secrets";

        public static void SaveSecretToRegistry(string keyName, string secretValue)
        {
            string encryptedValue = SecurityConfig.Encrypt(secretValue);
            // CreateSubKey opens the key, or creates it on the first save.
            using var key = Registry.CurrentUser.CreateSubKey(RegistryPath);
            key.SetValue(keyName, encryptedValue);
        }

        public static string GetSecretFromRegistry(string keyName)
        {
            using var key = Registry.CurrentUser.OpenSubKey(RegistryPath);
            // A missing key, a missing value or a non-string value all give null.
            if (key?.GetValue(keyName) is string encryptedValue)
            {
                return SecurityConfig.Decrypt(encryptedValue);
            }
            return null;
        }
        public static void DeleteSecretFromRegistry(string keyName)
        {
            using var key = Registry.CurrentUser.OpenSubKey(RegistryPath, writable: true);
            // A missing key or value is ignored rather than raising an error.
            key?.DeleteValue(keyName, throwOnMissingValue: false);
        }
    }
}
