/*
 * Checks helpers of DRAROTEC.Common.Sys: looking up an enum member by name, parsing a byte with an
 * option for empty input, and starting a process whose failure is reported in a detailed message.
 */
using System;
using System.Diagnostics;
using System.Text;
using DRAROTEC.Common.Sys;
using Xunit;

namespace DRAROTEC.Common.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// The private enum gives StringToEnum names to match, including a negative member.
        /// </summary>
        private enum Args { NonValido = -1, Log = 1, LogSuperPro = 2 }

        [Fact]
        public void StringToEnumFindsOnlyExactNames()
        {
            Assert.Equal(Args.LogSuperPro, Sys.Convert.StringToEnum(typeof(Args), "LogSuperPro"));
            // Matching is case-sensitive, and an unknown name gives null rather than a default
            // member.
            Assert.Null(Sys.Convert.StringToEnum(typeof(Args), "log"));
            Assert.Null(Sys.Convert.StringToEnum(typeof(Args), "NoRilancio"));
        }

        [Fact]
        public void ToByteTakesEmptyAsZeroAndRejectsOutOfRange()
        {
            // The second argument decides whether an empty string counts as 0 or throws
            // FormatException. "256" is one past the byte range and throws OverflowException.
            Assert.Equal(0, Sys.Convert.ToByte("", false));
            Assert.Equal(12, Sys.Convert.ToByte("12", false));
            Assert.Throws<FormatException>(() => Sys.Convert.ToByte("", true));
            Assert.Throws<OverflowException>(() => Sys.Convert.ToByte("256", false));
        }

        [Fact]
        public void StartProcessDetailedReportsExitCodeAndErrorText()
        {
            // The shell writes to stderr and exits with code 3. Redirecting stderr lets the
            // message carry that text. The test needs a host that has /bin/sh.
            var psi = new ProcessStartInfo("/bin/sh", "-c \"echo guasto >&2; exit 3\"") { RedirectStandardError = true, UseShellExecute = false };
            var sb = new StringBuilder();
            // A failed run returns false. The detailed message names the program, its exit code
            // and its stderr output.
            Assert.False(SystemProcessUtility.StartProcess(psi, true, SystemProcessUtility.MessageMode.Detailed, sb));
            string msg = sb.ToString();
            Assert.Contains("/bin/sh", msg);
            Assert.Contains("codice 3", msg);
            Assert.Contains("guasto", msg);
        }
    }
}
