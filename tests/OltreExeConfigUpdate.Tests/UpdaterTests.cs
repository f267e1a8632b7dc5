/*
 * Runs the OltreExeConfigUpdate program's entry point against throwaway exe files that have a
 * .config beside them. A config with no ConfigVersion is raised to version 12, gaining settings, a
 * default proxy, four binding redirects, bindings and endpoints. A version-12 config is left
 * unchanged. A step that fails holds ConfigVersion at its own revision, so later runs repeat from
 * there. Exit code 1 means a wrong argument count and 2 means a missing config.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ConfigUpdaters.Tests;
using Xunit;

namespace OltreExeConfigUpdate.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// The entry point is found by assembly name and invoked with these arguments; its return
        /// value is the exit code.
        /// </summary>
        static int Run(params string[] args) => Updater.Run("OltreExeConfigUpdate", args);

        /// <summary>
        /// Each call makes an empty exe in a new random temp folder, with the config written as exe
        /// + ".config" unless it is null.
        /// </summary>
        static string NewExe(string config) => Updater.NewExe("TouchFlow.exe", config);

        /// <summary>
        /// Single throws unless exactly one element of that tag carries the given name; the
        /// asked-for attribute comes back, or null when absent.
        /// </summary>
        static string Attr(XDocument doc, string element, string name, string attribute) => Updater.Attr(doc, element, name, attribute);

        /// <summary>
        /// Reads the value of the single "add" element with that key.
        /// </summary>
        static string Setting(XDocument doc, string key) => Updater.Setting(doc, key);

        [Fact]
        public void VersionZeroConfigEndsAtVersionTwelve()
        {
            // With no appSettings there is no ConfigVersion, which the test treats as version
            // zero.
            string exe = NewExe("<configuration/>");
            Assert.Equal(0, Run(exe));
            var doc = XDocument.Load(exe + ".config");
            Assert.Equal("12", Setting(doc, "ConfigVersion"));
            Assert.Equal("0", Setting(doc, "ForceProtectionType"));
            Assert.Equal("true", doc.Descendants("defaultProxy").Single().Attribute("useDefaultCredentials").Value.ToLower());
            // The match is by LocalName because bindingRedirect sits in the asm.v1 namespace,
            // which an unqualified Descendants("bindingRedirect") would not match.
            Assert.Equal(4, doc.Descendants().Count(e => e.Name.LocalName == "bindingRedirect"));
            // Because Attr uses Single, each name must occur exactly once after the update.
            foreach (var name in new[] { "BasicHttpBinding_IUsSentinelService", "BasicHttpBinding_IVehiclesDbUpdateWebService", "fatelwV1SoapBinding", "fatelwV2Binding", "BasicHttpBinding_IUsSSLicenseService" })
                Assert.Equal(name, Attr(doc, "binding", name, "name"));
            foreach (var name in new[] { "BasicHttpBinding_IUsSentinelService", "fatelwV1", "fatelwV2", "VehicleRepairServicePort", "BasicHttpBinding_IUsSSLicenseService", "IRFrameworkSoap" })
                Assert.Equal(name, Attr(doc, "endpoint", name, "name"));
        }

        [Fact]
        public void CurrentConfigIsLeftAsItIs()
        {
            string config = "<configuration><appSettings><add key=\"ConfigVersion\" value=\"12\" /></appSettings></configuration>";
            string exe = NewExe(config);
            Assert.Equal(0, Run(exe));
            // The text is compared raw, so even the formatting must be untouched.
            Assert.Equal(config, File.ReadAllText(exe + ".config"));
        }

        [Fact]
        public void FailedStepKeepsItsRevisionForTheNextRun()
        {
            // Step 2 finds no BasicHttpBinding_IUsSentinelService binding; the later steps succeed.
            string exe = NewExe("<configuration><appSettings><add key=\"ConfigVersion\" value=\"2\" /></appSettings>" +
                "<system.serviceModel><bindings><basicHttpBinding><binding name=\"Other\" /></basicHttpBinding></bindings>" +
                "<client /></system.serviceModel></configuration>");
            // The run still exits 0 although one step failed.
            Assert.Equal(0, Run(exe));
            var doc = XDocument.Load(exe + ".config");
            // The version stays at "2", the failed step's revision, not 12.
            Assert.Equal("2", Setting(doc, "ConfigVersion"));
        }

        [Theory]
        [InlineData("<bindings><basicHttpBinding><binding /><binding /></basicHttpBinding></bindings>")]
        [InlineData("<client><endpoint /><endpoint /></client>")]
        public void BindingsAndEndpointsWithoutNameAreSkipped(string serviceModel)
        {
            // Step 1 names only the first binding and endpoint.
            string exe = NewExe("<configuration><system.serviceModel>" + serviceModel + "</system.serviceModel></configuration>");
            // Elements without a name must not stop the run: ConfigVersion still reaches 12.
            Assert.Equal(0, Run(exe));
            var doc = XDocument.Load(exe + ".config");
            Assert.Equal("12", Setting(doc, "ConfigVersion"));
        }

        [Fact]
        public void RedirectsJoinTheExistingRuntimeSectionOnEveryRun()
        {
            // Stuck at step 2, so step 9 runs again on the second start.
            string exe = NewExe("<configuration><appSettings><add key=\"ConfigVersion\" value=\"2\" /></appSettings>" +
                "<runtime><assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\">" +
                "<dependentAssembly><assemblyIdentity name=\"Newtonsoft.Json\" /><bindingRedirect oldVersion=\"0.0.0.0-13.0.0.0\" newVersion=\"13.0.0.0\" /></dependentAssembly>" +
                "<dependentAssembly><assemblyIdentity name=\"System.Buffers\" /><bindingRedirect oldVersion=\"0.0.0.0-4.0.2.0\" newVersion=\"4.0.2.0\" /></dependentAssembly>" +
                "</assemblyBinding></runtime><system.serviceModel><bindings><basicHttpBinding><binding name=\"Other\" /></basicHttpBinding></bindings>" +
                "<client /></system.serviceModel></configuration>");
            Assert.Equal(0, Run(exe));
            // The second run starts again from revision 2, so the redirect step runs a second time
            // on the same file.
            Assert.Equal(0, Run(exe));
            var doc = XDocument.Load(exe + ".config");
            // Both runs add into the existing runtime section instead of creating another one.
            Assert.Single(doc.Root.Elements("runtime"));
            var redirects = doc.Descendants().Where(e => e.Name.LocalName == "bindingRedirect").Select(e => (string)e.Attribute("newVersion"));
            Assert.Equal(new[] { "13.0.0.0", "4.0.3.0", "6.0.0.0", "4.2.0.1", "4.1.4.0" }, redirects);
        }

        [Fact]
        public void ExitCodesForArgumentsAndMissingConfig()
        {
            // No arguments and two arguments both give 1.
            Assert.Equal(1, Run());
            Assert.Equal(1, Run("a", "b"));
            // Passing null to NewExe writes no config, so the exe has nothing beside it and the
            // run gives 2.
            Assert.Equal(2, Run(NewExe(null)));
        }
    }
}
