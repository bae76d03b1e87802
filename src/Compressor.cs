/*
 * Compresses and restores byte arrays with raw Deflate, entirely in memory; Decompress accepts
 * only raw Deflate data, such as the output of Compress.
 */
using Obrolia.Tools.Crypto.Interfaces;
using Obrolia.Tools.Log.Attributes;

namespace Obrolia.Tools.Crypto
{
    [Log]
    public class Compressor : Interfaces.ICompressor
    {
        public byte[] Compress(byte[] data)
        {
            using var output = new MemoryStream();
            using (var deflate = new System.IO.Compression.DeflateStream(output, System.IO.Compression.CompressionLevel.Optimal))
            {
                deflate.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }

        public byte[] Decompress(byte[] compressedData)
        {
            using var input = new MemoryStream(compressedData);
            using var output = new MemoryStream();
            using (var deflate = new System.IO.Compression.DeflateStream(input, System.IO.Compression.CompressionMode.Decompress))
            {
                deflate.CopyTo(output);
            }
            return output.ToArray();
        }
    }
}
