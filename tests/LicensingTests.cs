/*
 * Tests the static LicenseCalculator, whose entries are set through a LicenseCreator control
 * before the plain text, the cipher text, decryption and expiry lookup are checked. Because the
 * calculator's state is static and shared, every test first sets its own entries before checking
 * anything.
 */
using System;
using RaldeVel.Ram.Licensing;
using Xunit;

namespace MagHyst.Tests
{
    // LicenseCalculator is static: all its tests stay in this one class so they run one after another.
    public class LicensingTests
    {
        // Entries are made the way the LicenseCreator control makes them: through its LicenseCategories setter.
        private static void CreateEntries(params LicenseItem[] items)
        {
            // The entries are collected first and assigned as one collection. The control is
            // disposed right away, and the tests rely on the entries staying in LicenseCalculator
            // after that.
            LicenseItemCollection categories = new LicenseItemCollection();
            foreach (LicenseItem item in items)
                categories.Add(item);
            using (LicenseCreator creator = new LicenseCreator())
                creator.LicenseCategories = categories;
        }

        [Fact]
        public void CipherTextDecryptsBackToThePlainText()
        {
            DateTime expiry = new DateTime(2030, 1, 31, 12, 0, 0);
            CreateEntries(new LicenseItem { Name = "Full", Value = expiry });
            string plain = LicenseCalculator.GetPlainText();
            string cipher = LicenseCalculator.GetCipherText();

            // The upper-case form of the entry name must not appear in the cipher text.
            Assert.DoesNotContain("FULL", cipher);
            Assert.Equal(plain, LicenseCalculator.ConvertCipherTextToPlainText(cipher));
            Assert.Equal(expiry, LicenseCalculator.GetExpireDate("Full"));
        }

        [Fact]
        public void DamagedCipherTextDecryptsToNothingAndVoidsTheEntries()
        {
            CreateEntries(new LicenseItem { Name = "Full", Value = DateTime.Now.AddYears(1) });
            string cipher = LicenseCalculator.GetCipherText();

            // Dropping the last 8 characters damages the cipher text. Its decryption yields an
            // empty string, and afterwards the lookup of "Full" gives DateTime.MinValue, so a
            // failed decryption also clears the loaded entries.
            Assert.Equal("", LicenseCalculator.ConvertCipherTextToPlainText(cipher.Substring(0, cipher.Length - 8)));
            Assert.Equal(DateTime.MinValue, LicenseCalculator.GetExpireDate("Full"));
        }

        [Fact]
        public void GetLicenseRefusesAnExpiredEntry()
        {
            CreateEntries(new LicenseItem { Name = "Expired", Value = DateTime.Now.AddDays(-1) });

            // An expired entry is still listed among the expiry dates, yet GetLicense refuses it.
            Assert.True(LicenseCalculator.GetExpireDates().ContainsKey("Expired"));
            Assert.False(LicenseCalculator.GetLicense("Expired"));
        }

        [Fact]
        public void GetLicenseRefusesAnUnknownName()
        {
            CreateEntries(new LicenseItem { Name = "Full", Value = DateTime.Now.AddYears(1) });

            Assert.False(LicenseCalculator.GetLicense("Unknown"));
        }
    }
}
