/*
 * Tests two archive paths end to end: the in-memory key/IV pair that zips and encrypts named byte
 * arrays, and the password-based pair that works on files on disk. Each test instance gets its own
 * temporary directory, which Dispose removes. The last test builds an encrypted archive by hand,
 * with an entry named outside the output folder, and expects decryption to fail without writing
 * there.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Obrolia.Tools.Crypto.Tests
{
    public class ArchiveTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test writes into a fresh temporary
        /// subdirectory.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void InMemoryArchive_RoundTripsEntriesInOrder()
        {
            var key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            var iv = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            // The second entry has a folder in its name and random binary content.
            var files = new List<(string fileName, byte[] content)>
            {
                ("a.txt", Encoding.UTF8.GetBytes("first file")),
                ("docs/b.bin", RandomNumberGenerator.GetBytes(300)),
            };
            var encryptor = new FileCompressorEncryptor();
            encryptor.Init(key, iv);
            var decryptor = new FileDecompressorDecryptor();
            decryptor.Init(key, iv);

            encryptor.CompressAndEncryptFiles(new Cypher(), files, out var encryptedZip);
            decryptor.DecryptAndDecompressFiles(new Cypher(), encryptedZip, out var restored);

            // The encrypted output must not open as a plain ZIP archive.
            Assert.Throws<InvalidDataException>(() => new ZipArchive(new MemoryStream(encryptedZip)));
            // Names and contents are compared as ordered sequences, so decryption must keep entry
            // order.
            Assert.Equal(files.Select(f => f.fileName), restored.Select(f => f.fileName));
            Assert.Equal(files.Select(f => f.content), restored.Select(f => f.content));
        }

        [Fact]
        public void PasswordArchive_RoundTripsFilesOnDisk()
        {
            var text = Path.Combine(_dir, "notes.txt");
            var binary = Path.Combine(_dir, "data.bin");
            File.WriteAllText(text, "confidential meeting notes");
            File.WriteAllBytes(binary, RandomNumberGenerator.GetBytes(500));
            var encrypted = Path.Combine(_dir, "archive.enc");
            var output = Path.Combine(_dir, "out");

            new Obrolia.Tools.FileCompressorEncryptor("some password")
                .CompressAndEncryptFiles(new List<string> { text, binary }, Path.Combine(_dir, "packed.zip"), encrypted);
            new global::FileDecompressorDecryptor("some password")
                .DecryptAndDecompressFiles(encrypted, Path.Combine(_dir, "restored.zip"), output);

            // Latin1 maps each byte to one character, so this searches the raw encrypted bytes for
            // a word of the plaintext.
            Assert.DoesNotContain("confidential", Encoding.Latin1.GetString(File.ReadAllBytes(encrypted)));
            Assert.Equal(File.ReadAllBytes(text), File.ReadAllBytes(Path.Combine(output, "notes.txt")));
            Assert.Equal(File.ReadAllBytes(binary), File.ReadAllBytes(Path.Combine(output, "data.bin")));
        }

        [Fact]
        public void PasswordArchive_RefusesEntryOutsideOutputDirectory()
        {
            using var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, leaveOpen: true))
            {
                // The entry name climbs one level above the output directory.
                using var entry = archive.CreateEntry("../x.txt").Open();
                entry.Write(new Compressor().Compress(Encoding.UTF8.GetBytes("escaped")));
            }
            var salt = RandomNumberGenerator.GetBytes(32);
            // Derives 48 bytes from the password with PBKDF2 at 1000 iterations and SHA-256. The
            // first 32 bytes become the key and the last 16 the IV, as sliced below.
            var keyAndIV = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes("some password"), salt, 1000, HashAlgorithmName.SHA256, 48);
            var encrypted = Path.Combine(_dir, "archive.enc");
            // The file is the 32-byte salt followed by the ciphertext of the whole ZIP.
            File.WriteAllBytes(encrypted, salt.Concat(Executor.Encrypt(zip.ToArray(), keyAndIV[..32], keyAndIV[32..])).ToArray());
            var output = Path.Combine(_dir, "out");

            Assert.Throws<IOException>(() => new global::FileDecompressorDecryptor("some password")
                .DecryptAndDecompressFiles(encrypted, Path.Combine(_dir, "restored.zip"), output));
            // Confirms nothing was written to the parent directory the entry name pointed at.
            Assert.False(File.Exists(Path.Combine(_dir, "x.txt")));
        }
    }
}
