using System.IO.Compression;
using System.Security.Cryptography;
using Obrolia.Tools.Crypto;

namespace Obrolia.Tools;

/// <summary>
/// Writes a 32-byte salt followed by the AES-CBC ciphertext of a ZIP whose entries hold Compressor
/// output, the layout FileDecompressorDecryptor expects.
/// </summary>
public class FileCompressorEncryptor
{
    private readonly string _password;

    public FileCompressorEncryptor(string password)
    {
        _password = password;
    }

    public void CompressAndEncryptFiles(List<string> files, string zipFilePath, string encryptedFilePath)
    {
        CompressFiles(files, zipFilePath);  // Tworzenie archiwum ZIP
        // The ZIP must be fully written and disposed before it is read back here.
        EncryptFile(zipFilePath, encryptedFilePath);  // Szyfrowanie archiwum ZIP
    }

    private void CompressFiles(List<string> files, string zipFilePath)
    {
        var archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create);

        foreach (var file in files)
        {
            var compressed = new Compressor().Compress(File.ReadAllBytes(file));
            // Entries store Compressor output, not raw bytes, so extraction must Decompress each
            // entry.
            File.WriteAllBytes("./CompressedData.txt", compressed);
            archive.CreateEntryFromFile("./CompressedData.txt", Path.GetFileName(file));
            File.Delete("./CompressedData.txt");
        }
        
        archive.Dispose();
    }
    private void EncryptFile(string inputFilePath, string outputFilePath)
    { 
        // Generowanie losowej soli (unikalnej dla każdego pliku)
        byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(_password);
        byte[] salt = GenerateSalt();  // Pobranie losowej soli

        // Generowanie klucza i IV z głównego hasła i soli (za pomocą PBKDF2)
        var deriveBytes = new Rfc2898DeriveBytes(passwordBytes, salt, 1000, HashAlgorithmName.SHA256);
        // One derivation stream gives the key from the first 32 bytes and the IV from the next 16;
        // decryption must read them in this order.
        byte[] key = deriveBytes.GetBytes(32); // 32 bajty dla 256-bitowego klucza
        byte[] iv = deriveBytes.GetBytes(16);  // 16 bajtów dla 128-bitowego IV

        // Wczytywanie danych pliku i szyfrowanie
        var fileData = File.ReadAllBytes(inputFilePath); // Wczytujemy dane pliku
        var encrypted = Executor.Encrypt(fileData, key, iv);

        // Łączymy sól i zaszyfrowane dane w tablicy, aby zapisać w pliku
        var result = new byte[salt.Length + encrypted.Length];
        
        Buffer.BlockCopy(salt, 0, result, 0, salt.Length); // Dodajemy sól na początku
        Buffer.BlockCopy(encrypted, 0, result, salt.Length, encrypted.Length); // Następnie zaszyfrowane dane

        // Zapisujemy zaszyfrowane dane w pliku (wraz z solą)
        File.WriteAllBytes(outputFilePath, result);
    }

    // Metoda pomocnicza do generowania losowej soli:
    public virtual byte[] GenerateSalt()
    {
        // Stays 32 bytes because DecryptFile reads back exactly 32 bytes of salt.
        var salt = new byte[32];
        using (var rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(salt);
        }
        return salt; // Zwracamy unikalną sól
    }

}
