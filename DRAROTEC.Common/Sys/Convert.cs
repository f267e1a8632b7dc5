namespace DRAROTEC.Common.Sys
{
    /// <summary>
    /// Conversions that System.Convert does not offer.
    /// </summary>
    public static class Convert
    {
        /// <summary>
        /// Splits the bytes into nBytes-sized little-endian unsigned values (the layout that
        /// BitConverter writes on this platform); a last incomplete group is left out.
        /// </summary>
        public static int[] ToIntArray(byte[] value, int nBytes)
        {
            int[] result = new int[value.Length / nBytes];
            for (int i = 0; i < result.Length; i++)
                for (int b = nBytes - 1; b >= 0; b--)
                    result[i] = (result[i] << 8) | value[i * nBytes + b];
            return result;
        }
    }
}
