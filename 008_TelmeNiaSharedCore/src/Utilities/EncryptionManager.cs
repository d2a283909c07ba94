using System.Security.Cryptography;
using System.Text;

namespace TelmeNia.Shared.Core.Utilities
{
    /// <summary>
    /// AES encryption of texts as Base64. The AES key is derived (PBKDF2-SHA256) from the given
    /// pass phrase or key bytes and a random salt stored with the text; an HMAC over the
    /// ciphertext makes decryption with a wrong key throw a <see cref="CryptographicException"/>.
    /// Layout: salt (16) | IV (16) | ciphertext | HMAC-SHA256 (32).
    /// </summary>
    public static class EncryptionManager
    {
        #region Constants
        const int SaltSize = 16, IvSize = 16, TagSize = 32, Iterations = 10_000;
        #endregion

        #region Encryption
        public static string EncryptStringToBase64String(string plainText, string passPhrase, int keySize = 256)
            => EncryptStringToBase64String(plainText, Encoding.UTF8.GetBytes(passPhrase), keySize);

        public static string EncryptStringToBase64String(string plainText, byte[] key, int keySize = 256)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            (byte[] aesKey, byte[] macKey) = DeriveKeys(key, salt, keySize);
            using Aes aes = Aes.Create();
            aes.Key = aesKey;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
            byte[] data = [.. salt, .. aes.IV, .. cipher];
            return Convert.ToBase64String([.. data, .. HMACSHA256.HashData(macKey, data)]);
        }

        public static string DecryptStringFromBase64String(string cipherText, string passPhrase, int keySize = 256)
            => DecryptStringFromBase64String(cipherText, Encoding.UTF8.GetBytes(passPhrase), keySize);

        /// <exception cref="CryptographicException">The key is wrong or the text is damaged.</exception>
        public static string DecryptStringFromBase64String(string cipherText, byte[] key, int keySize = 256)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            if (all.Length < SaltSize + IvSize + TagSize)
                throw new CryptographicException("The encrypted text is too short.");
            ReadOnlySpan<byte> data = all.AsSpan(0, all.Length - TagSize);
            (byte[] aesKey, byte[] macKey) = DeriveKeys(key, data[..SaltSize].ToArray(), keySize);
            if (!CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(macKey, data), all.AsSpan(all.Length - TagSize)))
                throw new CryptographicException("The key does not match the encrypted text.");
            using Aes aes = Aes.Create();
            aes.Key = aesKey;
            return Encoding.UTF8.GetString(aes.DecryptCbc(data[(SaltSize + IvSize)..], data.Slice(SaltSize, IvSize)));
        }

        static (byte[] AesKey, byte[] MacKey) DeriveKeys(byte[] key, byte[] salt, int keySize)
        {
            byte[] derived = Rfc2898DeriveBytes.Pbkdf2(key, salt, Iterations, HashAlgorithmName.SHA256, keySize / 8 + 32);
            return (derived[..(keySize / 8)], derived[(keySize / 8)..]);
        }
        #endregion

        #region Keys and salts
        /// <summary>
        /// A new random 256-bit key as Base64.
        /// </summary>
        public static string GenerateBase64Key() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        public static byte[] GetBytesFromBase64Key(string base64Key) => Convert.FromBase64String(base64Key);
        public static string GetStringFromBase64String(byte[] data) => Convert.ToBase64String(data);
        public static byte[] GetSaltFromHexString(string hex) => Convert.FromHexString(hex);
        public static string GetHexStringFromSalt(byte[] salt) => Convert.ToHexString(salt);
        /// <summary>
        /// Hashes <paramref name="password"/> with <paramref name="salt"/> (PBKDF2-SHA256, 32 bytes);
        /// the same input always gives the same bytes.
        /// </summary>
        public static byte[] SaltWithPasswordString(string password, byte[] salt)
            => Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256, 32);
        #endregion
    }
}
