/*
 * Contract for bundling files and encrypting them; Init supplies the key and IV first.
 */
namespace Obrolia.Tools.Crypto.Interfaces
{
    public interface IFileCompressorEncryptor
    {
        void Init(string key, string IV);

        void CompressAndEncryptFiles(ICypher cypher, List<(string fileName, byte[] content)> files, out byte[] encryptedZip);
    }
}
