/*
 * Packs named byte arrays into one in-memory ZIP archive and encrypts it with the ICypher passed
 * in, using a Base64 key and IV kept as state. Init must run before CompressAndEncryptFiles,
 * because EncryptFile decodes the stored strings and Convert throws on null. A later Init call
 * replaces the key and IV for the calls that follow.
 */
using Obrolia.Tools.Crypto.Interfaces;
using Obrolia.Tools.Log.Attributes;
using System.IO.Compression;
namespace Obrolia.Tools.Crypto
{
    [Log]
    public class FileCompressorEncryptor : IFileCompressorEncryptor
    {

        private string _key;
        private string _IV;


        public FileCompressorEncryptor()
        {
           
        }

        public void Init(string key, string IV)
        {
            _key = key;
            _IV = IV;
        }

        public void CompressAndEncryptFiles(Interfaces.ICypher cypher, List<(string fileName, byte[] content)> files, out byte[] encryptedZip)
        {
            byte[] zipBytes;
            CreateZipInMemory(files, out zipBytes);
            EncryptFile(cypher, zipBytes, out encryptedZip);
        }

  
        private void CreateZipInMemory(List<(string fileName, byte[] content)> files, out byte[] zipBytes)
        {
            using var memoryStream = new MemoryStream();
            // leaveOpen keeps memoryStream usable after the archive is disposed, and disposing
            // writes the ZIP central directory, so ToArray must follow this block.
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, leaveOpen: true))
            {

                foreach (var file in files)
                {
                    ZipArchiveEntry entry = archive.CreateEntry(file.fileName, CompressionLevel.Optimal);

                    // In Create mode only one entry stream may be open at a time, so each one is
                    // disposed before the next entry is created.
                    using var entryStream = entry.Open();
                    entryStream.Write(file.content, 0, file.content.Length);
                }
            }

            zipBytes = memoryStream.ToArray();
        }

        private void EncryptFile(Interfaces.ICypher cypher, byte[] inputBytes, out byte[] outputBytes)
        {
            byte[] keyBytes = Convert.FromBase64String(_key);
            byte[] IVBytes = Convert.FromBase64String(_IV);

            outputBytes = cypher.Encrypt(inputBytes, keyBytes, IVBytes);
        }


    }
  
}
