using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace CarGestExeConfigUpdate.Tests
{
    public class UpdaterTests
    {
        // Runs the updater's own Main, as CarGest starts it, on an exe beside its .config.
        static int Run(params string[] args) =>
            (int)System.Reflection.Assembly.Load("CarGestExeConfigUpdate").EntryPoint.Invoke(null, new object[] { args });

        static string NewExe(string config)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "CarGest.exe");
            File.WriteAllText(exe, "");
            if (config != null) File.WriteAllText(exe + ".config", config);
            return exe;
        }

        static string Attr(XDocument doc, string element, string name, string attribute) =>
            doc.Descendants(element).Single(e => (string)e.Attribute("name") == name).Attribute(attribute)?.Value;

        [Fact]
        public void VersionZeroConfigEndsAtVersionTwoWithServicesAndProxy()
        {
            string exe = NewExe("<configuration/>");
            Assert.Equal(0, Run(exe));
            var doc = XDocument.Load(exe + ".config");
            Assert.Equal("2", doc.Descendants("add").Single(e => (string)e.Attribute("key") == "ConfigVersion").Attribute("value").Value);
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
            Assert.Equal(config, File.ReadAllText(exe + ".config"));
        }

        [Fact]
        public void ExitCodesForArgumentsAndMissingConfig()
        {
            Assert.Equal(1, Run());
            Assert.Equal(1, Run("a", "b"));
            Assert.Equal(2, Run(NewExe(null)));
        }
    }
}
