/*
 * Tests the ReportViewer program in two ways. End to end, it runs User.Main in a child mono
 * process, where a timer closes every window and echoes its caption and text box contents to
 * standard output. In process, it sets the static Arguments fields and calls private
 * ReportViewerForm methods through reflection. Silent exports are judged by text read from the
 * written PDF, windows by what the user saw, and failures by the exit code. Arguments is static
 * and shared, so the in-process tests reset it before use.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CrystalDecisions.Windows.Forms;
using Xunit;

namespace ReportViewer.Tests
{
    // Needs an X display: run under xvfb-run -a.
    public class ReportViewerTests
    {
        /// <summary>
        /// The report file is expected beside the test assembly.
        /// </summary>
        static readonly string Rpt = Path.Combine(Path.GetDirectoryName(typeof(User).Assembly.Location), "report.rpt");

        // Runs the program in a child process (User.Main); returns its exit code and what the user saw.
        static (int code, string seen) Run(params string[] args)
        {
            // The command line is the assembly path followed by the arguments, each wrapped in
            // double quotes with any inner quote escaped as \", so mono passes each one through as
            // a single argument.
            string line = string.Join(" ", new[] { typeof(User).Assembly.Location }.Concat(args).Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
            using (Process p = Process.Start(new ProcessStartInfo("mono", line) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // The wait is capped at 60 s: a child that hangs is killed and then fails the
                // assertion, instead of blocking the run.
                bool exited = p.WaitForExit(60000);
                if (!exited)
                    p.Kill();
                Assert.True(exited);
                return (p.ExitCode, p.StandardOutput.ReadToEnd());
            }
        }

        /// <summary>
        /// Sets every field the form reads, so no case inherits another's server, codes, export
        /// path, formula or report arguments.
        /// </summary>
        static void SetArguments(string server, string tool, string buttons)
        {
            Arguments.m_sReportFileName = Rpt;
            Arguments.m_sSqlServerName = server;
            Arguments.m_sDatabaseName = "db";
            Arguments.m_sUserId = "usr";
            Arguments.m_sPassword = "pwd";
            Arguments.m_sToolPanelView = tool;
            Arguments.m_sButtonShow = buttons;
            Arguments.m_sExportPathFileName = "";
            Arguments.m_sSelectionFormula = "";
            Arguments.reportArgs.Clear();
        }

        static object Call(object target, string method, params object[] args)
        {
            // Picks the only non-public instance method with that name and parameter count; Single
            // throws if none or several match. The result is the method's return value, null for a
            // void method.
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        [Fact]
        public void SilentExportWritesPdfWithParametersAndExitsZero()
        {
            string pdf = Path.Combine(Path.GetTempPath(), "ReportViewerTest.pdf");
            File.Delete(pdf);
            // With "0" in sixth place the program exports to the last argument instead of showing
            // a window. The seventh argument holds the parameter tuples.
            var r = Run(Rpt, "srv", "db", "usr", "pwd", "0", "(int,@anno,2024), (string,@nome,\"Rossi\")", "0", pdf);
            Assert.Equal(0, r.code);
            string text = File.ReadAllText(pdf);
            // Plain strings in the PDF appear as parenthesised literals, which is why the checks
            // search for "(...)".
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("(Server: srv  Database: db)", text);
            Assert.Contains("(Parametro @anno = 2024)", text);
            Assert.Contains("(Parametro @nome = Rossi)", text);
        }

        [Fact]
        public void SilentExportKeepsSelectionFormula()
        {
            string pdf = Path.Combine(Path.GetTempPath(), "ReportViewerTest.pdf");
            File.Delete(pdf);
            // The selection formula travels in the report-arguments position as a tuple of type
            // SelectionFormulaType.
            var r = Run(Rpt, "srv", "db", "usr", "pwd", "0", "\"(SelectionFormulaType, SelectionFormulaName,{cbt_cab_id} = 32)\"", "0", pdf);
            Assert.Equal(0, r.code);
            Assert.Contains("(Formula di selezione: {cbt_cab_id} = 32)", File.ReadAllText(pdf));
        }

        [Fact]
        public void SilentExportFailuresExitWithErrorCodes()
        {
            // The path is a folder: writing the PDF there is denied.
            var r = Run(Rpt, "srv", "db", "usr", "pwd", "0", "", "", Path.GetDirectoryName(Rpt));
            // A folder given as the output path gives exit code 5.
            Assert.Equal(5, r.code);
            // The folder of the path does not exist.
            r = Run(Rpt, "srv", "db", "usr", "pwd", "0", "", "", Path.Combine(Rpt + ".mancante", "out.pdf"));
            // A path whose folder does not exist gives 31.
            Assert.Equal(31, r.code);
        }

        [Fact]
        public void DecimalParameterReadsDotAsDecimalMarkUnderItalianCulture()
        {
            string pdf = Path.Combine(Path.GetTempPath(), "ReportViewerTest.pdf");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // it-IT uses a comma as its decimal mark, so this checks that "12.50" is still read
            // with the dot as the decimal mark. The finally block restores the thread's culture
            // for later tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                SetArguments("srv", "0", "");
                Arguments.reportArgs.Add(new ReportArg("decimal", "@imp", "12.50"));
                using (ReportViewerForm form = new ReportViewerForm())
                {
                    // The form is configured first; ExportToPDF then returns true when the file is
                    // written.
                    Call(form, "ConfigureCrystalReportViewer", true);
                    Assert.True((bool)Call(form, "ExportToPDF", pdf));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The value prints as 12.50; reading the dot as a group separator would have given
            // 1250.
            Assert.Contains("(Parametro @imp = 12.50)", File.ReadAllText(pdf));
        }

        [Fact]
        public void ViewShowsReportWithSelectionFormulaInsteadOfParameters()
        {
            var r = Run(Rpt, "srv", "db", "usr", "pwd", "1", "\"(SelectionFormulaType, SelectionFormulaName,{cbt_cab_id} = 32)\"");
            Assert.Equal(0, r.code);
            // The viewer window's caption is "Visualizzatore report", and its text boxes show the
            // report path.
            Assert.Contains("Visualizzatore report|Report: " + Rpt, r.seen);
            Assert.Contains("Formula di selezione: {cbt_cab_id} = 32", r.seen);
            // When a selection formula is given, no parameter lines are shown.
            Assert.DoesNotContain("Parametro", r.seen);
        }

        [Fact]
        public void MissingReportShowsMessageAndExitsTwo()
        {
            var r = Run(Rpt + ".mancante", "srv", "db", "usr", "pwd", "0");
            Assert.Equal(2, r.code);
            // Only a caption with nothing after "|": a message box with no text boxes, and no
            // report window.
            Assert.Equal("Visualizzatore report|", r.seen.Trim());
        }

        [Fact]
        public void WrongArgumentCountShowsMessageAndExitsZero()
        {
            var r = Run(Rpt, "srv", "db", "usr", "pwd");
            // Too few arguments still exits 0 after the message.
            Assert.Equal(0, r.code);
            Assert.Equal("Visualizzatore report|", r.seen.Trim());
        }

        [Fact]
        public void ReadReportArgsReadsEachTupleForm()
        {
            Arguments.reportArgs.Clear();
            // The four forms are a bare int, a date, a decimal, and a quoted string with \" for a
            // quote and \\ for a backslash. The last value is read back as A "B" C:\dati.
            Arguments.m_sReportArgs = "(int,PosReport_cbt_id,96975), (DateTime,@dal,2007-09-04), (decimal,@imp,12.50), (string,@nome,\"A \\\"B\\\" C:\\\\dati\")";
            Arguments.ReadReportArgs();
            // Each parsed argument is flattened to "type name value".
            Assert.Equal(new[] { "int PosReport_cbt_id 96975", "DateTime @dal 2007-09-04", "decimal @imp 12.50", "string @nome A \"B\" C:\\dati" },
                Arguments.reportArgs.Select(a => a.m_sType + " " + a.m_sName + " " + a.m_sValue));
        }

        [Fact]
        public void ReadReportArgsStopsAtUnquotedTextKeepingClosedTuples()
        {
            Arguments.reportArgs.Clear();
            // The second tuple's value is unquoted text, so parsing stops there and the valid int
            // tuple after it is not read either.
            Arguments.m_sReportArgs = "(string,a,\"x\"), (string,b,Rossi), (int,c,3)";
            Arguments.ReadReportArgs();
            Assert.Equal("a", Arguments.reportArgs.Single().m_sName);
        }

        [Fact]
        public void ButtonAndToolPanelCodesSetTheViewer()
        {
            // Button codes join with "+": 1 is export, 2 group tree and 4 parameter panel. "0"
            // shows none and "" shows all three.
            string[] codes = { "0", "1", "2", "4", "1+2", "4+1", "2+4", "" };
            string[] shown = { "", "E", "G", "P", "EG", "EP", "GP", "EGP" };
            string[] tools = { "0", "1", "2", "9", "0", "1", "2", "9" };
            // Tool codes 0, 1 and 2 give None, GroupTree and ParameterPanel, and 9 falls back to
            // None. Indexing with i % 4 reuses these four for the repeated tool codes.
            ToolPanelViewType[] views = { ToolPanelViewType.None, ToolPanelViewType.GroupTree, ToolPanelViewType.ParameterPanel, ToolPanelViewType.None };
            for (int i = 0; i < codes.Length; i++)
            {
                SetArguments("srv", tools[i], codes[i]);
                using (ReportViewerForm form = new ReportViewerForm())
                {
                    Call(form, "ConfigureCrystalReportViewer", true);
                    // The private crystalReportViewer field is read by reflection to inspect the
                    // configured viewer.
                    var viewer = (CrystalReportViewer)typeof(ReportViewerForm).GetField("crystalReportViewer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Assert.Equal(shown[i], (viewer.ShowExportButton ? "E" : "") + (viewer.ShowGroupTreeButton ? "G" : "") + (viewer.ShowParameterPanelButton ? "P" : ""));
                    Assert.Equal(views[i % 4], viewer.ToolPanelView);
                }
            }
        }

        [Fact]
        public void AttachButtonWritesEmlWithPdfFromExampleSenderWhenNoServerAnswers()
        {
            // A port that hangs up at once: no SQL Server answers and SqlClient gives up at
            // pre-login, instead of retrying a closed port for the 15 s default connect timeout.
            TcpListener hangUp = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 takes any free port. The background thread closes each accepted connection,
            // and its loop ends when Stop makes AcceptTcpClient throw, which the catch swallows.
            hangUp.Start();
            new Thread(() => { try { while (true) hangUp.AcceptTcpClient().Close(); } catch (Exception) { } }) { IsBackground = true }.Start();
            // "host,port" is SqlClient's syntax for a server on a given port.
            SetArguments("127.0.0.1," + ((IPEndPoint)hangUp.LocalEndpoint).Port, "0", "");
            // The user timer closes the windows the click opens, so the handlers do not block;
            // disposing it stops the closing.
            using (User.Start())
            using (ReportViewerForm form = new ReportViewerForm())
            {
                // OnLoad runs directly, before the attach button handler, as an event-handler pair
                // of sender and arguments.
                Call(form, "OnLoad", null, EventArgs.Empty);
                Call(form, "attachAsPdfButton_Click", null, EventArgs.Empty);
            }
            // The draft written, nothing holds the PDF any more: the next click can clear and rewrite it.
            new FileStream(Path.Combine(Path.GetTempPath(), "ReportViewer", "ReportViewerExported.pdf"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            hangUp.Stop();
            // Single requires exactly one .eml in the temp ReportViewer folder.
            string eml = File.ReadAllText(Directory.GetFiles(Path.Combine(Path.GetTempPath(), "ReportViewer"), "*.eml").Single());
            Assert.Contains("From: mittente@esempio.it", eml);
            Assert.Contains("To: destinatario@esempio.it", eml);
            // The attachment is the base64 text between the blank line after its filename header
            // and the next "--" boundary.
            string pdf = Regex.Match(eml, "filename=ReportViewerExported.pdf\r\n\r\n(.*?)\r\n--", RegexOptions.Singleline).Groups[1].Value;
            // The decoded PDF names the server, so the report is still exported although no
            // database answered.
            Assert.Contains("(Server: 127.0.0.1,", Encoding.ASCII.GetString(Convert.FromBase64String(pdf)));
        }
    }
}
