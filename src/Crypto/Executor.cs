/*
 * Wraps AES one-shot CBC calls with PKCS7 padding on byte arrays; Decrypt undoes Encrypt only when
 * given the same key and IV.
 */
using System.Security.Cryptography;
using Obrolia.Tools.Log.Attributes;

namespace Obrolia.Tools.Crypto;


[LogAttribute]
public static class Executor
{
    public static byte[] Encrypt(byte[] input, byte[] password, byte[] IV, int feedbackSize = 8)
    {
        using Aes aes = Aes.Create();
        
        // The key must be 16, 24 or 32 bytes, or this setter throws.
        aes.Key = password;
        aes.IV = IV;
        aes.FeedbackSize = feedbackSize;
        
        return aes.EncryptCbc(input, IV, PaddingMode.PKCS7);
    }
    
    public static byte[] Decrypt(byte[] input, byte[] password, byte[] IV, int feedbackSize = 8)
    {
        using Aes aes = Aes.Create();
        
        aes.Key = password;
        aes.IV = IV;
        aes.FeedbackSize = feedbackSize;
        
        return aes.DecryptCbc(input, IV, PaddingMode.PKCS7);
    }
    

}
