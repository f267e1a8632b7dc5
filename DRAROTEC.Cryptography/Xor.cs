/*
 * Reverses a repeating-key XOR: the Base64 input is decoded to bytes, each byte is XORed with the
 * ASCII key bytes, restarting the key whenever it runs out, and the result is read back as ASCII
 * text. An empty input returns an empty string before decoding.
 */
using System;
using System.Text;

namespace DRAROTEC.Cryptography
{
    public class Xor
    {
        public static string XorDecode(string encoded64based, string key)
        {
            byte[] bEncoded;
            byte[] bKey;
            byte[] bResult;

            ASCIIEncoding encoding = new ASCIIEncoding();

            if (encoded64based.Length == 0)
            {
                return "";
            }

            bEncoded = Convert.FromBase64String(encoded64based);
            bResult = new byte[bEncoded.Length];

            bKey = encoding.GetBytes(key.ToCharArray());

            for (int i = 0, j = 0; i < bEncoded.Length; i++, j++)
            {
                if (j >= bKey.Length)
                {
                    j = 0;
                }

                bResult[i] = (byte)(bEncoded[i] ^ bKey[j]);
            }

            return encoding.GetString(bResult);
        }
    }
}
