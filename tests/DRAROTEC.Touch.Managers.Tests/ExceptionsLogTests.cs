/*
 * Checks that, when no exceptions log exists, viewing it gives a message containing "Il file", and
 * that reporting an unhandled exception gives a user message with its text and writes the
 * exception's type and message to ExceptionsLog.txt. The work runs in a separate AppDomain whose
 * base folder is the test assembly's folder. LogAndReadBack runs there and passes its three
 * strings back through that domain's named data slots, which the test reads after DoCallBack
 * returns.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace DRAROTEC.Touch.Managers.Tests
{
    public class ExceptionsLogTests
    {
        // The log goes beside the program (the AppDomain's base folder): a domain based in the
        // test's own folder keeps it out of the test runner's folder.
        [Fact]
        public void UnhandledExceptionIsLoggedBesideTheProgramAndReported()
        {
            AppDomain domain = AppDomain.CreateDomain("log", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(ExceptionsLogTests).Assembly.Location) });
            try
            {
                // The method is static, so DoCallBack can run it in the other domain without
                // marshalling any instance across.
                domain.DoCallBack(LogAndReadBack);
                Assert.Contains("Il file", (string)domain.GetData("view"));
                Assert.Contains("guasto di prova", (string)domain.GetData("msg"));
                Assert.Contains("System.InvalidOperationException: guasto di prova", (string)domain.GetData("log"));
            }
            finally
            {
                // Unloading in finally releases the domain even when an assertion fails.
                AppDomain.Unload(domain);
            }
        }

        private static void LogAndReadBack()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExceptionsLog.txt");
            // Deleting first means ViewExceptionLog always meets the case with no log file.
            File.Delete(path);
            var sb = new StringBuilder();
            ExceptionsLogManager.ViewExceptionLog(sb);
            AppDomain.CurrentDomain.SetData("view", sb.ToString());
            // Clearing the builder keeps the first call's text out of "msg".
            sb.Clear();
            ExceptionsLogManager.ManageUnhandledExceptionOutput(new InvalidOperationException("guasto di prova"), sb);
            AppDomain.CurrentDomain.SetData("msg", sb.ToString());
            // The log is read before the closing delete, which leaves the folder as it was found.
            AppDomain.CurrentDomain.SetData("log", File.ReadAllText(path));
            File.Delete(path);
        }
    }
}
