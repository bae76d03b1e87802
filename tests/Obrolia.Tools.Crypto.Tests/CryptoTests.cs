/*
 * Unit tests for the compression and string-encryption helpers. The compressor must shrink
 * repetitive input and restore it exactly. The instance Cypher must round-trip text under a random
 * Base64 key and IV, and reject an IV of the wrong length. The static Helpers.Cypher must
 * round-trip text with a plain-string key and IV.
 */
using System.Security.Cryptography;
using System.Text;

namespace Obrolia.Tools.Crypto.Tests
{
    public class CryptoTests
    {
        /// <summary>
        /// Shared by every test in the class: a random 32-byte key and 16-byte IV, encoded in
        /// Base64 as passed to Cypher.
        /// </summary>
        private static readonly string Key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        private static readonly string IV = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));

        [Fact]
        public void Compressor_RoundTripsAndShrinksRepetitiveData()
        {
            // Ten characters repeated 200 times give 2000 bytes of highly repetitive input.
            var data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("abcabcabc ", 200)));
            var compressor = new Compressor();

            var compressed = compressor.Compress(data);

            Assert.True(compressed.Length < data.Length);
            Assert.Equal(data, compressor.Decompress(compressed));
        }

        [Fact]
        public void Cypher_StringRoundTrip()
        {
            var cypher = new Cypher();

            // Non-ASCII letters check that the text encoding survives the round trip.
            var encrypted = cypher.Encrypt("zażółć gęślą jaźń", Key, IV);

            Assert.NotEqual("zażółć gęślą jaźń", encrypted);
            Assert.Equal("zażółć gęślą jaźń", cypher.Decrypt(encrypted, Key, IV));
        }

        [Fact]
        public void Cypher_RejectsIVOfWrongLength()
        {
            var cypher = new Cypher();
            // Eight zero bytes, half the length of the IV used elsewhere.
            var shortIV = Convert.ToBase64String(new byte[8]);
            // Encrypted with the valid IV, so the Decrypt failure below comes from the short IV
            // alone.
            var encrypted = cypher.Encrypt("text", Key, IV);

            Assert.Throws<ArgumentException>(() => cypher.Encrypt("text", Key, shortIV));
            Assert.Throws<ArgumentException>(() => cypher.Decrypt(encrypted, Key, shortIV));
        }

        [Fact]
        public void HelpersCypher_StringRoundTrip()
        {
            // Key and IV are passed as literal strings of 32 and 16 characters rather than Base64.
            const string key = "0123456789abcdef0123456789abcdef";
            const string iv = "fedcba9876543210";

            var encrypted = Obrolia.Tools.Helpers.Cypher.Encrypt("plain text", key, iv);

            Assert.NotEqual("plain text", encrypted);
            Assert.Equal("plain text", Obrolia.Tools.Helpers.Cypher.Decrypt(encrypted, key, iv));
        }
    }
}
