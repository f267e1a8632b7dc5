/*
 * Checks LicenseController on a machine with no licence key. The product and every module shown
 * report as disabled, and the start-up check throws the expired code. It also checks how dates are
 * coded as a 16-bit count of whole days from dtTheDate.
 */
using System;
using DRAROTEC.License;
using Xunit;

namespace DRAROTEC.License.Tests
{
    public class LicenseControllerTests
    {
        /// <summary>
        /// Dates derives from LicenseController only to reach its protected static date coders.
        /// </summary>
        class Dates : LicenseController
        {
            public static DateTime ToDate(ushort w) => CodedWordToDate(w);
            public static ushort ToWord(DateTime dt) => DateToCodedWord(dt);
        }

        [Fact]
        public void WithoutKeyCarGestIsNotEnabledAndItsLicenceIsExpired()
        {
            Assert.False(LicenseController.CarGestEnabled());
            // The exception's Message is the expired code itself, so callers can compare it with
            // LICENSE_EXPIRED_CODE.
            var e = Assert.Throws<LicenseException>(() => LicenseController.CheckStartUpLicenseExpired(ProductsIds.CARGEST_PRODUCT_ID));
            Assert.Equal(LicenseController.LICENSE_EXPIRED_CODE, e.Message);
        }

        [Fact]
        public void WithoutKeyNoModuleIsEnabled()
        {
            Assert.False(LicenseController.DatEnabled());
            Assert.False(LicenseController.ThreedEnabled());
            Assert.False(LicenseController.CinquestelleEnabled());
            Assert.False(LicenseController.PaintProEnabled());
        }

        [Fact]
        public void DatesAreCodedAsWholeDaysFromTheStartDateWithinSixteenBits()
        {
            // The time of day is dropped. A moment 365 whole days after the start codes as 365,
            // and 365 decodes to midnight of that day.
            Assert.Equal(365, Dates.ToWord(new DateTime(2006, 3, 8, 23, 59, 0)));
            Assert.Equal(new DateTime(2006, 3, 8), Dates.ToDate(365));
            // A date before the start date cannot be coded and throws LicenseException.
            Assert.Throws<LicenseException>(() => Dates.ToWord(new DateTime(2005, 3, 7)));
            // A writer codes the date before it touches the key.
            Assert.Throws<LicenseException>(() => LicenseController.WriteLicenseExpiryDate(LicenseController.dtTheDate.AddDays(65536)));
        }
    }
}
