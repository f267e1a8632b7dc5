/*
 * Checks how ManProtectionBoostrap picks a sentinel from the ForceProtectionType setting. Each
 * case writes a temp .config, creates an AppDomain that uses it, and creates Probe there, so every
 * case starts with its own statics and reads its own setting. Probe reports, in one string, the
 * sentinel's type, HardwareProtection, whether licence 5 exists or has expired, and the id. A
 * direct test checks that the software sentinel is refused and holds no licence 5.
 */
using System;
using System.IO;
using UsProtection;
using Xunit;

namespace UsProtection.Tests
{
    public class SentinelTests
    {
        // Runs in a fresh domain, whose configuration file is the .config that Boostrap reads.
        public class Probe : MarshalByRefObject
        {
            public string Sentinel()
            {
                IManSentinel sentinel = ManProtectionBoostrap.getInstance().getSentinel();
                // One string means one cross-domain call and one comparison.
                return sentinel.GetType().Name + " " + ManProtectionBoostrap.HardwareProtection() + " " + sentinel.licenseExists(5) + " " + sentinel.licenseExpired(5) + " " + sentinel.getId();
            }
        }

        [Theory]
        [InlineData("1", "ManSuperProSentinel True False True 0")]
        [InlineData("2", "UsManSoftwareSentinel False False True 0")]
        [InlineData("0", "UsManSoftwareSentinel False False True 0")]
        public void ForceProtectionTypeNamesTheSentinelAndNoneHoldsALicence(string type, string expected)
        {
            string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"ForceProtectionType\" value=\"" + type + "\"/></appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(Probe).Assembly.Location), ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain("Boostrap" + type, null, setup);
            try
            {
                // Probe derives from MarshalByRefObject, so this returns a proxy and Sentinel runs
                // in the new domain, under its configuration file.
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                Assert.Equal(expected, probe.Sentinel());
            }
            finally
            {
                // The domain is unloaded before its configuration file is deleted.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        [Fact]
        public void SoftwareSentinelGetsTheServiceRefusalAndNoLicence()
        {
            using (var sentinel = new UsManSoftwareSentinel())
            {
                // The sentinel is read before subscribing.
                sentinel.read();
                Assert.Equal(UsSSClientLibrary.UsSentinelServiceClientProxy.REFUSED, sentinel.SubscribeLicense(5, "01234567890"));
                // With no licence, getLicense throws instead of returning a value.
                Assert.Throws<ManSentinelLicenseNotFoundException>(() => sentinel.getLicense(5));
            }
        }
    }
}
