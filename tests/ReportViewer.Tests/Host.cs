using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ReportViewer.Tests
{
    /// <summary>
    /// Stands for the user: every window open (message box or report) is read and closed soon
    /// after it is shown; its caption and the text of its text boxes go to Seen (and to the
    /// console in the child process).
    /// </summary>
    static class User
    {
        public static readonly List<string> Seen = new List<string>();
        static bool echo;

        public static Timer Start()
        {
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    string text = form.Text + "|" + string.Join("|", Texts(form));
                    Seen.Add(text);
                    if (echo)
                        Console.WriteLine(text);
                    form.Close();
                }
            };
            timer.Start();
            return timer;
        }

        static IEnumerable<string> Texts(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is TextBoxBase)
                    yield return c.Text;
                foreach (string t in Texts(c))
                    yield return t;
            }
        }

        /// <summary>
        /// Child process: runs ReportViewer's Main with these arguments, the user closing windows.
        /// </summary>
        static void Main(string[] args)
        {
            echo = true;
            Start();
            typeof(ReportViewerForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }
    }
}
