using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Obrolia.Tools.Crypto;

/// <summary>
/// Reverses FileCompressorEncryptor: salt-prefixed AES file, then ZIP, then Decompress per entry.
/// </summary>
public class FileDecompressorDecryptor
{
    private readonly string _password;

    public FileDecompressorDecryptor(string password)
    {
        _password = password;
    }

    public void DecryptAndDecompressFiles(string encryptedFilePath, string zipFilePath, string outputDirectory)
    {
        // The using block in DecryptFile closes the ZIP before it is opened here.
        DecryptFile(encryptedFilePath, zipFilePath);  // Deszyfrowanie archiwum
        DecompressFiles(zipFilePath, outputDirectory);  // Dekompresja plików
    }

    private void DecryptFile(string inputFilePath, string outputFilePath)
    {
        using (var inputStream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read))
        using (var outputStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
        {
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(_password);

            // Odczytanie soli z pliku
            byte[] salt = new byte[32];
            // The first 32 bytes are the salt written by EncryptFile.
            inputStream.Read(salt, 0, salt.Length);

            // Generowanie klucza i IV z głównego hasła i soli
            var deriveBytes = new Rfc2898DeriveBytes(passwordBytes, salt, 1000, HashAlgorithmName.SHA256);
            // Same derivation, iteration count and order as encryption; any difference gives a
            // wrong key and Decrypt fails on padding.
            byte[] key = deriveBytes.GetBytes(32); // 32 bajty dla 256-bitowego klucza
            byte[] iv = deriveBytes.GetBytes(16);  // 16 bajtów dla 128-bitowego IV

            // Wczytywanie zaszyfrowanego pliku (wraz z solą)
            var encryptedData = File.ReadAllBytes(inputFilePath);

            // Usuwanie soli z początku tablicy danych
            var encrypted = new byte[encryptedData.Length - salt.Length];
            // For example, an 80-byte file gives 48 bytes of ciphertext; a file under 32 bytes
            // makes the length negative and throws.
            Buffer.BlockCopy(encryptedData, salt.Length, encrypted, 0, encrypted.Length);

            // Deszyfrowanie danych
            var decryptedData = Executor.Decrypt(encrypted, key, iv);

            // Zapisywanie odszyfrowanych danych
            outputStream.Write(decryptedData, 0, decryptedData.Length);
        }
    }

    private void DecompressFiles(string zipFilePath, string outputDirectory)
    {
        using (var archive = ZipFile.OpenRead(zipFilePath))
        {
            // A null or empty output directory means the current directory.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(outputDirectory) ? "." : outputDirectory);
            // The trailing separator stops a sibling such as "out2" from passing the prefix check
            // for "out".
            var basePrefix = Path.TrimEndingDirectorySeparator(basePath) + Path.DirectorySeparatorChar;

            foreach (var entry in archive.Entries)
            {
                // Pomijanie wpisów bez nazw (np. folderów)
                if (string.IsNullOrEmpty(entry.Name)) continue;

                // Ustalanie ścieżki wynikowej pliku
                var destinationPath = Path.GetFullPath(Path.Combine(basePath, entry.FullName));

                // Entries using ".." or absolute paths resolve outside the base and abort
                // extraction; files already written stay.
                if (!destinationPath.StartsWith(basePrefix, StringComparison.Ordinal))
                {
                    throw new IOException($"Archive entry '{entry.FullName}' is outside the output directory.");
                }

                // Tworzenie folderu dla pliku, jeżeli nie istnieje
                Directory.CreateDirectory(Path.GetDirectoryName(destinationPath)!);

                // Ekstrakcja pliku do folderu docelowego
                using (var entryStream = entry.Open())
                using (var ms = new MemoryStream())
                {
                    // Buffered whole because Decompress takes a byte array.
                    entryStream.CopyTo(ms); // Kopiujemy dane do MemoryStream
                    var data = ms.ToArray(); // Odczytujemy wszystkie dane

                    // Dekompresja danych
                    var decompressedData = new Compressor().Decompress(data);

                    // Zapisujemy dekompresowane dane do pliku docelowego
                    File.WriteAllBytes(destinationPath, decompressedData);
                }
            }
        }
    }
}
