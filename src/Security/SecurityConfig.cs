/*
 * Encrypts text with Windows DPAPI in the current user's scope and returns it as Base64. Decrypt
 * reverses these steps, so only the same Windows user can recover the text.
 */
using System.Security.Cryptography;
using System.Text;

namespace TorvoLin.Security
{
    public static class SecurityConfig
    {
        public static string Encrypt(string plainText)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] encryptedBytes = ProtectedData.Protect(plainBytes, null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedBytes);
        }

        public static string Decrypt(string encryptedText)
        {
            byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
            // Unprotect throws CryptographicException when the data was protected by another user
            // or has been altered.
            byte[] plainBytes = ProtectedData.Unprotect(encryptedBytes, null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }
}
