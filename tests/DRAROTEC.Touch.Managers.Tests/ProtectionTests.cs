/*
 * Runs DoProtV2 on the AppDrarotecProtection singleton for each protection type, with no SuperPro
 * key attached and a licence service that refuses. It checks that no key, host or licence id is
 * found and that ErrorMessage holds the reason for that type. Only the software and mixed types
 * must leave both LicenzaNonDisponibile and SoftwareProtection's blocking error set.
 */
using DRAROTEC.Touch.Managers.AppDrarotecProtection;
using DRAROTEC.Touch.SafeNetSuperPro;
using Xunit;
using Protection = DRAROTEC.Touch.Managers.AppDrarotecProtection.AppDrarotecProtection;

namespace DRAROTEC.Touch.Managers.Tests
{
    public class ProtectionTests
    {
        // No SuperPro key is attached and the licence service refuses: every kind of protection
        // leaves the program unable to run, with the reason in ErrorMessage.
        [Theory]
        [InlineData(Protection.PROTECTION_SUPERPRO, "SuperPro non trovata su questo computer né sul server srv-chiavi")]
        [InlineData(Protection.PROTECTION_SOFTWARE, "non ha concesso la licenza di TouchFlow (codice 102)")]
        [InlineData(Protection.PROTECTION_MIXED, "non ha concesso la licenza di TouchFlow")]
        public void DoProtV2RefusesWithoutKey(int iProtectionType, string strReason)
        {
            // Instance is shared by all three cases, so each case calls Setup before DoProtV2.
            Protection.Instance.Setup(iProtectionType, HandleSuperpro.SuperProProtectionStrategies.IHaveLicenseFileLocally, "TouchFlow", true, "srv-chiavi", 2);
            Protection.Instance.DoProtV2("01234567890");
            Assert.False(Protection.Instance.FoundKeyIdonea);
            Assert.False(Protection.Instance.SoftKeyIdonea);
            Assert.Null(Protection.Instance.FoundSentinelHostName);
            Assert.Equal(0, Protection.Instance.GetLicenseId());
            Assert.Contains(strReason, Protection.Instance.ErrorMessage);
            // For PROTECTION_SUPERPRO the expected value is false: the two flags must not both be
            // set. For the software and mixed types both must be true.
            Assert.Equal(iProtectionType != Protection.PROTECTION_SUPERPRO, Protection.Instance.LicenzaNonDisponibile && SoftwareProtection.Instance.IsErroreBloccante);
        }
    }
}
