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

        /// <summary>
        /// The member of enumType named exactly value (case-sensitive), or null when no member
        /// has that name.
        /// </summary>
        public static object StringToEnum(System.Type enumType, string value)
        {
            if (value == null || !System.Enum.IsDefined(enumType, value))
                return null;
            return System.Enum.Parse(enumType, value);
        }

        /// <summary>
        /// Parses value as a byte (FormatException when not a number, OverflowException outside
        /// 0-255). An empty or null value gives 0 unless bEmptyIsError is set.
        /// </summary>
        public static byte ToByte(string value, bool bEmptyIsError)
        {
            if (string.IsNullOrEmpty(value) && !bEmptyIsError)
                return 0;
            return byte.Parse(value ?? string.Empty);
        }
    }
}
