using System;
using System.Net;

namespace DRAROTEC.Common.Text
{
    /// <summary>
    /// The small HTML the products' message boxes show: text in a coloured font and line
    /// breaks. Colours are names or "#AARRGGBB"/"#RRGGBB" as WPF writes them.
    /// </summary>
    public static class HtmlText
    {
        public const string LineBreak = "<br/>";

        /// <summary>
        /// The text, HTML-encoded, with its line ends as line breaks, in a font of the colour.
        /// </summary>
        public static string ColoredLabel(string text, string colorName)
        {
            string html = WebUtility.HtmlEncode(text ?? string.Empty).Replace(Environment.NewLine, LineBreak).Replace("\n", LineBreak);
            return string.Format("<font color=\"{0}\">{1}</font>", colorName, html);
        }
    }
}
