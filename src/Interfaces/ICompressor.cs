/*
 * Contract for compressing a byte array and reversing that compression.
 */
namespace Obrolia.Tools.Crypto.Interfaces
{
    public interface ICompressor
    {
        public byte[] Compress(byte[] data);

        public byte[] Decompress(byte[] compressedData);
    }
}
