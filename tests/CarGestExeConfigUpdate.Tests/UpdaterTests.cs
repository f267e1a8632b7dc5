/*
 * Runs the CarGestExeConfigUpdate tool through the shared Updater helpers on a temporary
 * CarGest.exe that carries a given .config, then checks the file left behind and the exit code. A
 * config with no ConfigVersion is brought to version 2, with a default proxy and bindings and
 * endpoints for the two sentinel services. A config already at version 2 is left as it is. Bad
 * arguments give exit code 1 and a missing config gives 2.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ConfigUpdaters.Tests;
using Xunit;

namespace CarGestExeConfigUpdate.Tests
{
    public class UpdaterTests
    {
        static int Run(params string[] args) => Updater.Run("CarGestExeConfigUpdate", args);

        static string NewExe(string config) => Updater.NewExe("CarGest.exe", config);

        static string Attr(XDocument doc, string element, string name, string attribute) => Updater.Attr(doc, element, name, attribute);

        [Fact]
        public void VersionZeroConfigEndsAtVersionTwoWithServicesAndProxy()
        {
            // A bare <configuration/> has no ConfigVersion, so it is treated as version 0.
            string exe = NewExe("<configuration/>");
            Assert.Equal(0, Run(exe));
            var doc = XDocument.Load(exe + ".config");
            Assert.Equal("2", Updater.Setting(doc, "ConfigVersion"));
            // The attribute is lower-cased before comparing, so "True" and "true" both pass.
            Assert.Equal("true", doc.Descendants("defaultProxy").Single().Attribute("useDefaultCredentials").Value.ToLower());
            Assert.Equal("00:05:00", Attr(doc, "binding", "BasicHttpBinding_IUsSentinelService", "sendTimeout"));
            Assert.Equal("IUsSentinelService", Attr(doc, "endpoint", "BasicHttpBinding_IUsSentinelService", "contract"));
            Assert.NotNull(Attr(doc, "binding", "BasicHttpBinding_IUsSSLicenseService", "name"));
            Assert.Equal("IUsSSLicenseService", Attr(doc, "endpoint", "BasicHttpBinding_IUsSSLicenseService", "contract"));
        }

        [Fact]
        public void CurrentConfigIsLeftAsItIs()
        {
            string config = "<configuration><appSettings><add key=\"ConfigVersion\" value=\"2\" /></appSettings></configuration>";
            string exe = NewExe(config);
            Assert.Equal(0, Run(exe));
            // The whole text is compared, so even the formatting of a current config must stay
            // untouched.
            Assert.Equal(config, File.ReadAllText(exe + ".config"));
        }

        [Fact]
        public void ExitCodesForArgumentsAndMissingConfig()
        {
            // No argument or two arguments give 1. An exe built with a null config, which has no
            // .config file, gives 2.
            Assert.Equal(1, Run());
            Assert.Equal(1, Run("a", "b"));
            Assert.Equal(2, Run(NewExe(null)));
        }
    }
}
