/*
 * Declares a contract for compressing byte arrays and restoring them again.
 */
namespace Obrolia.Tools.Crypto
{
    public interface ICompressor
    {
        byte[] Compress(byte[] data);
        byte[] Decompress(byte[] compressedData);
    }
}
