/*
 * Contract for symmetric encryption with a key and IV, as raw bytes or as Base64 and text strings.
 */
namespace Obrolia.Tools.Crypto.Interfaces
{
    public interface ICypher
    {
        string Decrypt(string text, string key, string IV);
        byte[] Decrypt(byte[] text, byte[] key, byte[] IV, int feedbackSize = 8);
        string Encrypt(string text, string key, string IV);
        byte[] Encrypt(byte[] text, byte[] key, byte[] IV, int feedbackSize = 8);
    }
}
