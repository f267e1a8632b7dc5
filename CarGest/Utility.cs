using System;
using System.Text;

namespace CarGest
{
    /// <summary>
    /// Funzioni di utilità
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Returns the messages of the whole exception chain, outermost first, one per line,
        /// when App.ShowCompleteErrorMsg is set; otherwise only the inner exception's message
        /// (the exception's own when it has none).
        /// </summary>
        /// <param name="ex">Eccezione</param>
        public static string ShowProperErrorMsg(Exception ex)
        {
            if (!App.ShowCompleteErrorMsg)
                return (ex.InnerException ?? ex).Message;

            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append("\n");
                sb.Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
