/*
 * Wraps PlayerPrefs so that both the key name and the value are stored as Base64 AES ciphertext.
 * The key and IV are fixed, so encrypting the same text always gives the same string. HasKey,
 * DeleteKey and GetString rely on this to find an entry again. Integers are stored as their
 * decimal text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Global
{
    /// <summary>PlayerPrefs whose keys and values are stored AES-encrypted (Base64).</summary>
    public static class PlayerPrefsEncrypt
    {
        private static readonly byte[] aesKey = Encoding.UTF8.GetBytes("ARVR#Prefs@Key16");
        private static readonly byte[] aesIV = Encoding.UTF8.GetBytes("ARVR#Prefs@IV016");

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(Encrypt(key));
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(Encrypt(key));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            // A missing entry, one that fails to decrypt, and stored text that is not an integer
            // all return defaultValue.
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // A null value is stored as the empty string, so GetString later returns "" rather
            // than null.
            PlayerPrefs.SetString(Encrypt(key), Encrypt(value ?? string.Empty));
        }

        public static string GetString(string key, string defaultValue)
        {
            string storedKey = Encrypt(key);
            if (!PlayerPrefs.HasKey(storedKey))
            {
                return defaultValue;
            }
            // Bad Base64 or bad padding makes Decrypt throw; the exception is caught here and
            // defaultValue is returned instead.
            try
            {
                return Decrypt(PlayerPrefs.GetString(storedKey));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(aesKey, aesIV))
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                // Aes.Create defaults to CBC mode with PKCS7 padding, so the output is the input
                // rounded up to the next 16 bytes: 5 bytes become 16, and 16 bytes become 32.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static string Decrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(aesKey, aesIV))
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
