using System;
using System.Text;

namespace DRAROTEC.Cryptography
{
    public static class CryptoUtility
    {
        /// <summary>
        /// Cycles the key over the text one char at a time. XOR is its own inverse, so calling
        /// again with the same key restores the text.
        /// </summary>
        public static string XorEncDec(string strTextToEncrypt, string strKey)
        {
            string strXorEncDec = "";

            if (strTextToEncrypt.Length == 0)
            {
                return strXorEncDec;
            }

            StringBuilder Key = new StringBuilder(strKey);
            StringBuilder Txt = new StringBuilder(strTextToEncrypt);
            StringBuilder Res = new StringBuilder(strTextToEncrypt.Length);

            int TxtLen = strTextToEncrypt.Length - 1, KeyLen = strKey.Length;
            char tempChar;

            for (int i = 0, j = 0; i <= TxtLen; i++)
            {
                if (j == KeyLen)
                {
                    j = 0;
                }

                tempChar = Txt[i];
                tempChar = (char)(tempChar ^ Key[j]);
                Res.Append(tempChar);
                j++;
            }
            return Res.ToString();
        }

        /// <summary>
        /// Weights chars from the end by 128^(i % 4), then keeps the sum below 128^4. Example: "AB"
        /// gives 66*1 + 65*128 = 8386.
        /// </summary>
        public static long GetHash(string strToHash)
        {
            ulong result = 0;
            int size = strToHash.Length;

            for (int i = 0; i < size; i++)
            {
                //the ^ operator is not valid in c# for powers, so the math.pow function is used
                //the characters are taken in reverse order, each one weighted by 128 ^ (i % 4)
                double j = i % 4;
                result += (ulong)strToHash[size - i - 1] * (ulong)Math.Pow(128, j);
            }

            ulong sizeHash = (ulong)Math.Pow(128, 4);//128 ^ 4, four numbers of 7 bits
            result = result % sizeHash;//keep the result below 128 ^ 4

            return (long)result;
        }
    }
}
