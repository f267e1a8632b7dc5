/*
 * Checks the DRAROTEC.Cryptography routines. These are XOR decoding of base64 text, Rijndael text
 * encryption with a key derived from text arguments or with a ready key, a symmetric XOR
 * transform, a base-128 string hash, and integer matrices that are parsed, taken as determinants
 * and inverted modulo a prime.
 */
using DRAROTEC.Cryptography;
using Xunit;

namespace DRAROTEC.Cryptography.Tests
{
    public class CryptographyTests
    {
        [Fact]
        public void XorDecodesKnownPassword()
        {
            // An empty input decodes to an empty string.
            Assert.Equal("Pa55w0rd", Xor.XorDecode("MwlcVAFVEQw=", "chiave"));
            Assert.Equal("", Xor.XorDecode("", "chiave"));
        }

        [Fact]
        public void RijndaelTextRoundTripsWithBothOverloads()
        {
            const string text = "Targa AB123CD, àèìòù";
            string iv = "@1B2c3D4e5F6g7H8";
            string cipher = CRijndael.EncryptText(text, "frase", "sale", "SHA1", 2, iv, 256);
            Assert.NotEqual(text, cipher);
            // Decrypting with the same arguments must return the text exactly, accented characters
            // included.
            Assert.Equal(text, CRijndael.DecryptText(cipher, "frase", "sale", "SHA1", 2, iv, 256));

            byte[] key = CRijndael.DerivePassword("frase", "sale", "SHA1", 2, 128);
            // The byte[] overloads must round-trip with a key from DerivePassword, here called
            // with 128 instead of 256.
            Assert.Equal(text, CRijndael.DecryptText(CRijndael.EncryptText(text, key, iv), key, iv));
        }

        [Fact]
        public void XorEncDecRoundTripsAndHashIsBelow128To4()
        {
            string enc = CryptoUtility.XorEncDec("password", "k3y");
            Assert.NotEqual("password", enc);
            // Applying XorEncDec twice with the same key gives the input back.
            Assert.Equal("password", CryptoUtility.XorEncDec(enc, "k3y"));
            // Each character is weighted by a power of 128 counted from the right. For "ab" that
            // is 97·128 + 98 = 12514.
            Assert.Equal(97L * 128 + 98, CryptoUtility.GetHash("ab"));
            // the fifth character from the end weighs 128 ^ 0 again
            Assert.Equal(CryptoUtility.GetHash("bcde") + 97, CryptoUtility.GetHash("abcde"));
        }

        [Fact]
        public void MatrixIParsesAndLoadsSquareArray()
        {
            var m = new MatrixI();
            // Four values on one line are read as a 2×2 square, so Rows is 2 and [1,1] holds the
            // last value, 5.
            m.Parse("3 3 2 5");
            Assert.Equal(2, m.Rows);
            Assert.Equal(5, m[1, 1]);
        }

        [Fact]
        public void MatrixIInvertsTwoByTwoKeyOfSixteenBitValues()
        {
            var key = new MatrixI(new[,] { { 60000, 1 }, { 1, 60004 } });
            // 60000·60004 − 1 = 3600239999 is past the int range, so the determinant has to be
            // computed as a long.
            Assert.Equal(60000L * 60004 - 1, key.Determinant());
            // The inverse modulo 65521 times the key, reduced modulo 65521, must give the
            // identity.
            Assert.True(MatrixI.Equal(MatrixI.Identity(2), MatrixI.product_modulo(key.Inv(65521), key, 65521)));
            Assert.Equal(7L, new MatrixI(new[,] { { 7 } }).Determinant());
        }
    }
}
