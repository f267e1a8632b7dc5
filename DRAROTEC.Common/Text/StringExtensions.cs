using System.Text;
using DRAROTEC.Common.Text;

// In the root namespace so that every DRAROTEC.* file sees them without a using.
namespace DRAROTEC
{
    /// <summary>
    /// String and StringBuilder helpers of the products.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// True for null or "".
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The value between double quotes (null as "").
        /// </summary>
        public static string Quote(this string value)
        {
            return "\"" + value + "\"";
        }

        /// <summary>
        /// The value with its first letter in upper case, the rest unchanged ("log" gives "Log").
        /// </summary>
        public static string ToFirstCapitolLetter(this string value)
        {
            if (value.IsEmpty())
                return value;
            return char.ToUpper(value[0]) + value.Substring(1);
        }

        /// <summary>
        /// The text as HTML in a font of the colour (see HtmlText.ColoredLabel).
        /// </summary>
        public static string ToHTMLColoredLabel(this string value, string colorName)
        {
            return HtmlText.ColoredLabel(value, colorName);
        }

        /// <summary>
        /// Appends an HTML line break.
        /// </summary>
        public static StringBuilder AppendHtmlLine(this StringBuilder sb)
        {
            return sb.Append(HtmlText.LineBreak);
        }
    }
}
