/*
 * Checks HtmlMessageText.Parse, which splits message text into segments, each either a line break
 * or text with an optional colour. Descrivi flattens a segment list into one string, so each case
 * needs a single comparison.
 */
using System.Collections.Generic;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using Xunit;

namespace DRAROTEC.Touch.Windows.Controls.Tests
{
    /// <summary>What OurMessageBox shows: the messages' small HTML, or plain text, split into coloured pieces and line breaks.</summary>
    public class MessageTextTests
    {
        private static string Descrivi(List<HtmlMessageText.Segmento> lst)
        {
            // A break becomes "|"; any other segment becomes its text, plus "@colour" when it has
            // a colour. The pieces are joined with "/", so a break followed by "mario" in Red
            // reads "|/mario@Red".
            List<string> parti = lst.ConvertAll(s => s.IsLineBreak ? "|" : s.Testo + (s.Colore == null ? string.Empty : "@" + s.Colore));
            return string.Join("/", parti);
        }

        [Fact]
        public void Parse_ColouredHtmlWithBreaksAndEntities()
        {
            // As ToHTMLColoredLabel, AppendHtmlLine and GetLockInfoHtmlText write them.
            string html = "<font color=\"#FF0000FF\">Cubo: </font><font color=\"#FF112233\">A &amp; B &lt;1&gt;</font><br/>Utente: <font color='Red'>mario</font><BR>fine";
            // Entities are decoded, both <br/> and <BR> give a break, and the colour is kept as
            // the attribute text, whichever quote style wraps it.
            Assert.Equal("Cubo: @#FF0000FF/A & B <1>@#FF112233/|/Utente: /mario@Red/|/fine", Descrivi(HtmlMessageText.Parse(html)));
        }

        [Fact]
        public void Parse_PlainTextKeepsItsLineEndsAndNestedFontsRestoreTheOuterColour()
        {
            // With no tags, "<" stays literal, "\r\n" and "\n" each give one break, and the
            // trailing newline leaves a final "|".
            Assert.Equal("Errore: a < b/|/riga 2/|", Descrivi(HtmlMessageText.Parse("Errore: a < b\r\nriga 2\n")));
            // After the inner font closes, "c" takes the outer Blue again.
            Assert.Equal("a@Blue/b@Green/c@Blue", Descrivi(HtmlMessageText.Parse("<font color=\"Blue\">a<font color=\"Green\">b</font>c</font>")));
            Assert.Empty(HtmlMessageText.Parse(null));
        }
    }
}
