/*
 * Declares string and byte-array overloads for encrypting and decrypting with a password and IV,
 * where the byte forms also take a feedback size defaulting to 8.
 */
namespace Obrolia.Tools.Crypto
{
    public interface ICypher
    {
        string Decrypt(string input, string password, string IV);
        string Encrypt(string input, string password, string IV);
        byte[] Decrypt(byte[] input, byte[] password, byte[] IV, int feedbackSize = 8);
        byte[] Encrypt(byte[] input, byte[] password, byte[] IV, int feedbackSize = 8);
    }
}
