using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace DRAROTEC.Touch.Windows.Controls.UserControls
{
    /// <summary>
    /// Splits the small HTML of the messages (see DRAROTEC.Common.Text.HtmlText) into pieces of
    /// text, each with the colour of the font holding it, and line breaks: &lt;font color="..."&gt;,
    /// &lt;br/&gt;, entities. Plain text passes through, its line ends as line breaks.
    /// </summary>
    public static class HtmlMessageText
    {
        public sealed class Segmento
        {
            public string Testo { get; set; }
            /// <summary>The font colour as written ("#AARRGGBB", a name); null outside any font.</summary>
            public string Colore { get; set; }
            public bool IsLineBreak { get; set; }
        }

        private static readonly Regex s_Tag = new Regex(@"<\s*(/?)\s*(font|br)\b([^>]*)>", RegexOptions.IgnoreCase);
        private static readonly Regex s_Colore = new Regex(@"color\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase);

        public static List<Segmento> Parse(string strHtml)
        {
            List<Segmento> lst = new List<Segmento>();
            Stack<string> colori = new Stack<string>();
            strHtml = strHtml ?? string.Empty;
            int pos = 0;
            foreach (Match m in s_Tag.Matches(strHtml))
            {
                AggiungiTesto(lst, strHtml.Substring(pos, m.Index - pos), colori.Count > 0 ? colori.Peek() : null);
                pos = m.Index + m.Length;
                if (m.Groups[2].Value.ToLowerInvariant() == "br")
                {
                    lst.Add(new Segmento { IsLineBreak = true });
                }
                else if (m.Groups[1].Value.Length > 0)
                {
                    if (colori.Count > 0)
                    {
                        colori.Pop();
                    }
                }
                else
                {
                    Match c = s_Colore.Match(m.Groups[3].Value);
                    colori.Push(c.Success ? c.Groups[1].Value : (colori.Count > 0 ? colori.Peek() : null));
                }
            }
            AggiungiTesto(lst, strHtml.Substring(pos), colori.Count > 0 ? colori.Peek() : null);
            return lst;
        }

        private static void AggiungiTesto(List<Segmento> lst, string strTesto, string strColore)
        {
            string[] righe = WebUtility.HtmlDecode(strTesto).Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < righe.Length; i++)
            {
                if (i > 0)
                {
                    lst.Add(new Segmento { IsLineBreak = true });
                }
                if (righe[i].Length > 0)
                {
                    lst.Add(new Segmento { Testo = righe[i], Colore = strColore });
                }
            }
        }
    }
}
