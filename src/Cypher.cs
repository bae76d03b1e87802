/*
 * Encrypts and decrypts with AES in CBC mode and the platform's default PKCS7 padding. The string
 * overloads decode the key and IV from Base64, carry plaintext as UTF-8 and ciphertext as Base64,
 * and pass the work to the byte overloads.
 */
using Obrolia.Tools.Crypto.Interfaces;
using Obrolia.Tools.Log.Attributes;
using System.Security.Cryptography;
using System.Text;
namespace Obrolia.Tools.Crypto
{
    [Log]
    public class Cypher : Interfaces.ICypher
    {
        public byte[] Encrypt(byte[] text, byte[] key, byte[] IV, int feedbackSize = 8)
        {
            using Aes aes = Aes.Create();

            // Assigning a key throws CryptographicException unless it is 16, 24 or 32 bytes long.
            aes.Key = key;
            aes.IV = IV;
            return aes.EncryptCbc(text, IV);
        }

        public string Encrypt(string text, string key, string IV)
        {
            byte[] keyBytes = Convert.FromBase64String(key);
            byte[] IVBytes = Convert.FromBase64String(IV);
            // 16 bytes is the AES block size, which CBC needs for its IV.
            if (IVBytes.Length != 16)
                throw new ArgumentException("IV length not correct " + IVBytes.Length.ToString());
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            byte[] encrypted = Encrypt(textBytes, keyBytes, IVBytes);
            return Convert.ToBase64String(encrypted);

        }

        public byte[] Decrypt(byte[] text, byte[] key, byte[] IV, int feedbackSize = 8)
        {

            using Aes aes = Aes.Create();

            aes.Key = key;
            aes.IV = IV;
            return aes.DecryptCbc(text, IV);
          

        }

        public string Decrypt(string text, string key, string IV)
        {
            byte[] keyBytes = Convert.FromBase64String(key);
            byte[] IVBytes = Convert.FromBase64String(IV);
            byte[] textBytes = Convert.FromBase64String(text);
            // All three inputs are decoded first, so malformed Base64 throws FormatException
            // before this length check runs.
            if (IVBytes.Length != 16)
                throw new ArgumentException("IV length not correct " + IVBytes.Length.ToString());

            // With CBC, a wrong key usually fails padding removal with CryptographicException,
            // while a wrong IV corrupts only the first 16 bytes of the result.
            byte[] decrypted = Decrypt(textBytes, keyBytes, IVBytes);
            return Encoding.UTF8.GetString(decrypted);
        }

       
    }
}
