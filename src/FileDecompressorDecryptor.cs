/*
 * Decrypts a byte array with the ICypher passed in, using the Base64 key and IV stored by Init. It
 * then reads the plaintext as a ZIP archive and returns each file entry's path and content. Init
 * must come before DecryptAndDecompressFiles, and the key and IV must match the ones used for
 * encryption.
 */
using Obrolia.Tools.Crypto.Interfaces;
using Obrolia.Tools.Log.Attributes;
using System.IO.Compression;
namespace Obrolia.Tools.Crypto
{
    [Log]
    public class FileDecompressorDecryptor : IFileDecompressorDecryptor
    {
        private string _key;
        private string _IV;

        public FileDecompressorDecryptor()
        {
           
        }

        public void Init(string key, string IV)
        {
            _key = key;
            _IV = IV;
        }

        public void DecryptAndDecompressFiles(Interfaces.ICypher cypher, byte[] encryptedZip, out List<(string fileName, byte[] content)> outputFiles)
        {
            byte[] outputBytes;
            DecryptFile(cypher, encryptedZip, out outputBytes);
            ExtractZipEntries(outputBytes, out outputFiles);
        }

        private void DecryptFile(Interfaces.ICypher cypher, byte[] inputBytes, out byte[] outputBytes)
        {
            byte[] keyBytes = Convert.FromBase64String(_key);
            byte[] IVBytes = Convert.FromBase64String(_IV);

            outputBytes = cypher.Decrypt(inputBytes, keyBytes, IVBytes);
        }


        private void ExtractZipEntries(byte[] zipBytes, out List<(string fileName, byte[] content)> files)
        {
            files = new List<(string fileName, byte[] content)>();

            // If decryption produced bytes that are not a ZIP archive, the ZipArchive constructor
            // throws InvalidDataException.
            using var memoryStream = new MemoryStream(zipBytes, writable: false);
            using ZipArchive archive = new ZipArchive(memoryStream, ZipArchiveMode.Read, leaveOpen: false);

            // Files come back in archive order, and an archive with no entries gives an empty
            // list.
            foreach (var entry in archive.Entries)
            {
                // Directory entries have names ending in '/', which leaves Name empty.
                if (string.IsNullOrEmpty(entry.Name)) continue; // Skip directories

                using var entryStream = entry.Open();
                using var ms = new MemoryStream();
                entryStream.CopyTo(ms);

                // FullName keeps the entry's folder path within the archive, while Name would drop
                // it.
                files.Add((entry.FullName, ms.ToArray()));
            }
        }
    }
}
