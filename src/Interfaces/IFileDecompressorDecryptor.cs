/*
 * Contract for decrypting an encrypted archive and listing its files; Init must supply the
 * matching key and IV.
 */
using Obrolia.Tools.Crypto;
namespace Obrolia.Tools.Crypto.Interfaces
{
    public interface IFileDecompressorDecryptor
    {
        void Init(string key, string IV);

        void DecryptAndDecompressFiles(ICypher cypher, byte[] encryptedZip, out List<(string fileName, byte[] content)> outputFiles);
    }
}
