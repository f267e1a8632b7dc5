/*
 * Shows one message box with the given text directly followed by the exception's message, or the
 * text alone when null.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ReportViewer
{
    public static class Errors
    {
        public static void Show(string errMsg, Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(errMsg);
            sb.Append(exception?.Message);
            MessageBox.Show(sb.ToString());
        }
    }
}
