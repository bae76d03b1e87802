/*
 * Round-trips the files named on the command line. It reads each one into memory, then zips and
 * encrypts them all with a fresh random key and IV. It decrypts with the same pair and prints each
 * restored size and whether it matches the original.
 */
using System.Security.Cryptography;
using Obrolia.Tools.Crypto;

if (args.Length == 0)
{
    Console.WriteLine("Usage: dotnet run --project example -- FILE...");
    return;
}

var key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
var IV = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
var files = args.Select(path => (fileName: Path.GetFileName(path), content: File.ReadAllBytes(path))).ToList();

var encryptor = new Obrolia.Tools.Crypto.FileCompressorEncryptor();
encryptor.Init(key, IV);
encryptor.CompressAndEncryptFiles(new Cypher(), files, out var encryptedZip);
Console.WriteLine($"Encrypted archive: {encryptedZip.Length} bytes");

var decryptor = new Obrolia.Tools.Crypto.FileDecompressorDecryptor();
decryptor.Init(key, IV);
decryptor.DecryptAndDecompressFiles(new Cypher(), encryptedZip, out var restored);
// Compares by index, relying on restored entries coming back in input order.
for (var i = 0; i < files.Count; i++)
{
    Console.WriteLine($"{restored[i].fileName}: {restored[i].content.Length} bytes, equal: {restored[i].content.SequenceEqual(files[i].content)}");
}
