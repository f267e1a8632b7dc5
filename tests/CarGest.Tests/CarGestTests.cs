/*
 * Exercises the CarGest model and view-model code against the program's own App.config. It covers
 * decoding and splitting connection strings, reading scripts from the Batch_SQL folder, splitting
 * scripts on GO lines, formatting error messages and the external report picker. The static
 * constructor swaps the configuration file before any test reads a connection string, so every
 * test that reads ConfigurationManager depends on it having run. Two tests change static App
 * fields that all tests share. One puts its flag back and the other deletes its report folder in a
 * finally block.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using CarGest.Model;
using CarGest.ViewModel;
using DRAROTEC.Data.SqlClient;
using Xunit;

namespace CarGest.Tests
{
    public class CarGestTests
    {
        static CarGestTests()
        {
            // xunit runs with -noappdomain, so Mono's configuration system reads the runner's
            // .config: point it at this assembly's one (the program's App.config) before
            // CarGestEntities reads its connection strings.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            // The file is the test assembly's full path with ".config" appended, the copy of
            // App.config placed beside it.
            setup.ConfigurationFile = typeof(CarGestTests).Assembly.Location + ".config";
            // A fresh ClientConfigurationSystem is installed through the non-public
            // ChangeConfigurationSystem, so later ConfigurationManager reads use the file set
            // above. Both members are reached by reflection, and the call fails if the runtime
            // does not have them.
            object system = Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"));
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { system });
        }

        /// <summary>
        /// Every case puts a different tail after the same head. DecodeConnStr must leave the head
        /// as it is and drop the ";Enc=" segment. It turns the password into plain text only when
        /// the flag is 1.
        /// </summary>
        [Theory]
        // plain password: only the flag segment goes
        [InlineData("Password=pw;Enc=0", "Password=pw")]
        // Xor-encoded (key Constants.ChiaveCodificaPwSql) passwords of 3, 4 and 5 characters:
        // base64 with no, two and one '='
        [InlineData("Password=IgMR;Enc=1", "Password=abc")]
        [InlineData("Password=IgMRIw==;Enc=1", "Password=abcd")]
        [InlineData("Password=IgMRIwA=;Enc=1", "Password=abcde")]
        public void DecodeConnStrGivesThePlainPassword(string tail, string decodedTail)
        {
            const string head = "Data Source=srv;Initial Catalog=CarGest;User ID=CarGest_User;";
            Assert.Equal(head + decodedTail, CarGestEntities.DecodeConnStr(head + tail));
        }

        [Fact]
        public void GetConnStringInformationReadsTheConfiguredConnectionStrings()
        {
            // ref arguments must start initialised; each loop pass overwrites all four.
            string srv = "", db = "", usr = "", pw = "";
            // the program's .config: passwords of 9, 8 and 7 characters, encoded
            foreach (var c in new[] { ("MasterConnString", "master", "sa", "Admin2010"), ("CarGestConnString", "CarGest", "CarGest_User", "CgUser10"), ("CommesseUserConnString", "Commesse", "CommesseUser", "Lettura") })
            {
                // Each configured string is split into server, database, user and decoded
                // password, and all three name localhost as the server.
                CarGestEntities.GetConnStringInformation(ConfigurationManager.ConnectionStrings[c.Item1].ConnectionString, ref srv, ref db, ref usr, ref pw);
                Assert.Equal(("localhost", c.Item2, c.Item3, c.Item4), (srv, db, usr, pw));
            }
        }

        [Fact]
        public void ReadFromSQLFileReadsOnlyPresentScriptsOfBatchSQL()
        {
            // error is filled only on failure, so it starts empty and a successful read leaves it
            // so.
            string error = "";
            Assert.Contains("RAISERROR", CarGestEntities.ReadFromSQLFile("check_tables.sql", ref error));
            Assert.Equal("", error);

            // A missing .sql file gives an empty script, and the error message ends with the full
            // path under App.Dir\Batch_SQL in double quotes.
            Assert.Equal("", CarGestEntities.ReadFromSQLFile("manca.sql", ref error));
            Assert.Equal(App.FileNotExistsErr + "\"" + App.Dir + @"\Batch_SQL\manca.sql" + "\"", error);

            // The previous call set error, so it is cleared first. A name without the .sql
            // extension then gives an empty script and no error.
            error = "";
            Assert.Equal("", CarGestEntities.ReadFromSQLFile("check_tables.txt", ref error));
            Assert.Equal("", error);
        }

        [Fact]
        public void ExecuteSqlSendsNoBatchForGoLinesAndBlanks()
        {
            // a closed connection fails at the first batch sent, so nothing is sent here
            SqlConnection cn = new SqlConnection();
            // Lines holding only GO (in any case, padded with spaces) and blank lines separate
            // batches but form none. Nothing is sent, so the closed connection raises nothing.
            SqlClientUtility.ExecuteSql(cn, "GO\r\n  go  \r\n\r\nGO");
            // SELECT 1 between two GO lines is a batch, so sending it on the closed connection
            // throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => SqlClientUtility.ExecuteSql(cn, "\nGO\nSELECT 1\nGO"));
        }

        [Fact]
        public void ShowProperErrorMsgGivesTheInnerMessageOrTheWholeChain()
        {
            Exception ex = new Exception("esterno", new Exception("interno", new Exception("origine")));
            try
            {
                // With the flag off, the message of the first inner exception is returned, or the
                // exception's own message when it has no inner one.
                App.ShowCompleteErrorMsg = false;
                Assert.Equal("interno", Utility.ShowProperErrorMsg(ex));
                Assert.Equal("solo", Utility.ShowProperErrorMsg(new Exception("solo")));
                App.ShowCompleteErrorMsg = true;
                // With the flag on, every message from the outermost to the innermost is returned,
                // joined by "\n".
                Assert.Equal("esterno\ninterno\norigine", Utility.ShowProperErrorMsg(ex));
            }
            finally
            {
                // ShowCompleteErrorMsg is static and shared, so it is reset even when an assertion
                // above fails.
                App.ShowCompleteErrorMsg = false;
            }
        }

        [Fact]
        public void ExtReportPickerListsTheReportsAndConfirmsOnlyAChoice()
        {
            // A GUID in the folder name keeps test runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "CarGestReport" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ore.rpt"), "");
            // The .txt file checks that only .rpt files are listed.
            File.WriteAllText(Path.Combine(dir, "note.txt"), "");
            App.ExtReportDir = dir;
            try
            {
                ExtReportWndViewModel vm = new ExtReportWndViewModel();
                int unselected = 0, saving = 0;
                vm.UnselectedItems += (s, e) => unselected++;
                vm.WindowsSaving += (s, e) => saving++;
                vm.LoadData(this, EventArgs.Empty);
                Assert.Equal(new[] { "ore.rpt" }, vm.Reports.Select(r => r.Name));

                // Saving with no report selected raises UnselectedItems only. Saving again after a
                // choice raises WindowsSaving, so each counter ends at 1.
                vm.SaveCommand.Execute(null);
                vm.SelectedReport = vm.Reports[0];
                vm.SaveCommand.Execute(null);
                Assert.Equal((1, 1), (unselected, saving));
            }
            finally
            {
                // The folder is removed with its files even if an assertion fails.
                Directory.Delete(dir, true);
            }
        }
    }
}
