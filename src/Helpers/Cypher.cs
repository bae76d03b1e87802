/*
 * Turns a string into Base64 AES ciphertext and back, with key and IV given as text; Decrypt needs
 * the same key and IV that Encrypt used.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Obrolia.Tools.Helpers;

public class Cypher
{
    public static string Encrypt(string plainText, string key, string IV)
    {
        using (Aes aesAlgorithm = Aes.Create())
        {
            // Key and IV are the UTF-8 bytes of the strings, so the key text must encode to 16, 24
            // or 32 bytes and the IV to 16, or these setters throw.
            aesAlgorithm.Key = Encoding.UTF8.GetBytes(key);
            aesAlgorithm.IV = Encoding.UTF8.GetBytes(IV);

            using MemoryStream msEncrypt = new();
            using (CryptoStream csEncrypt = new(
                       msEncrypt,
                       aesAlgorithm.CreateEncryptor(),
                       CryptoStreamMode.Write))
            {
                var plainBytes = Encoding.UTF8.GetBytes(plainText);
                csEncrypt.Write(plainBytes, 0, plainBytes.Length);
                // Writes the padded last block before the buffer is read; without it the output
                // would lack its tail.
                csEncrypt.FlushFinalBlock();

                return Convert.ToBase64String(msEncrypt.ToArray());
            }
        }
    }

    public static string Decrypt(string cipherText, string key, string IV)
    {
        using (Aes aesAlgorithm = Aes.Create())
        {
            aesAlgorithm.Key = Encoding.UTF8.GetBytes(key);
            aesAlgorithm.IV = Encoding.UTF8.GetBytes(IV);

            var encryptedBytes = Convert.FromBase64String(cipherText);

            using MemoryStream msDecrypt = new(encryptedBytes);
            using var csDecrypt = new CryptoStream(
                msDecrypt,
                aesAlgorithm.CreateDecryptor(),
                CryptoStreamMode.Read
            );
            using StreamReader srDecrypt = new(csDecrypt, Encoding.UTF8);
            // Wrong key, IV or damaged input usually fails here with a padding error.
            return srDecrypt.ReadToEnd();
        }
    }
}
