/*
 * Tests static text helpers of velvatroSystemTools and the AESCrypt round trip, none of which
 * touch a database.
 */
using System.Linq;
using lanmevio.system.tools;
using Xunit;

namespace lanmevio.system.tools.Tests
{
    public class HelperTests
    {
        [Fact]
        public void FullNames_OrderTheParts()
        {
            // First-name order is salutation, title, first name, last name, then ", " and the
            // suffix. Last-name order moves the suffix right after the last name and appends ", "
            // and the first name.
            Assert.Equal("Herr Dr. Max Muster, jun.", velvatroSystemTools.GetFullNameFirstNameLastName("Muster", "Max", "Herr", "Dr.", "jun."));
            Assert.Equal("Herr Dr. Muster, jun., Max", velvatroSystemTools.GetFullNameLastNameFirstName("Muster", "Max", "Herr", "Dr.", "jun."));
            Assert.Equal("Muster, Max", velvatroSystemTools.GetFullNameLastNameFirstName("Muster", "Max"));
        }

        [Fact]
        public void FullName_EmptyLastName_GivesEmpty()
        {
            // An empty last name gives an empty result even when a first name is present.
            Assert.Equal("", velvatroSystemTools.GetFullNameLastNameFirstName("", "Max"));
        }

        [Fact]
        public void ReplaceCharsForXML_ReplacesTrimsAndCuts()
        {
            // & becomes "xxxundxxx", < and > become "-", ' becomes "´" and " becomes "`".
            Assert.Equal("AxxxundxxxB-C-´`", velvatroSystemTools.ReplaceCharsForXML("A&B<C>'\""));
            // "  A&B " is trimmed to "A&B", replaced to "AxxxundxxxB" and cut to 4 characters,
            // "Axxx", so replacement happens before cutting. Null gives "".
            Assert.Equal("Axxx", velvatroSystemTools.ReplaceCharsForXML("  A&B ", 4));
            Assert.Equal("", velvatroSystemTools.ReplaceCharsForXML(null, 10));
        }

        [Fact]
        public void GenerateRandomString_GivesDistinctLowercaseLetters()
        {
            string s = velvatroSystemTools.GenerateRandomString(8);

            Assert.Equal(8, s.Length);
            // Comparing the distinct count with the length proves that no letter repeats.
            Assert.Equal(8, s.Distinct().Count());
            Assert.All(s, c => Assert.InRange(c, 'a', 'z'));
        }

        [Fact]
        public void GetMD5Hash_GivesUppercaseHexWithDashes()
        {
            Assert.Equal("90-01-50-98-3C-D2-4F-B0-D6-96-3F-7D-28-E1-7F-72", velvatroSystemTools.GetMD5Hash("abc"));
            // Empty input gives an empty string rather than a digest.
            Assert.Equal("", velvatroSystemTools.GetMD5Hash(""));
        }

        [Fact]
        public void AESCrypt_RoundTripsThePassword()
        {
            // ElsterConfig.DatabasePassword: the setter stores Encrypt(value), the getter returns Decrypt(stored).
            string stored = AESCrypt.Encrypt("geheim");

            // The stored form must differ from the plain text, Decrypt must restore it, and an
            // empty stored value decrypts to "".
            Assert.NotEqual("geheim", stored);
            Assert.Equal("geheim", AESCrypt.Decrypt(stored));
            Assert.Equal("", AESCrypt.Decrypt(""));
        }
    }
}
