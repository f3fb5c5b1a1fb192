using BraneZo.XmlDefs.Basis;
using BraneZo.XmlDefs.Helper;
using Xunit;

namespace ElsterGUI.Tests
{
    public class PersonAdresseTests
    {
        [Fact]
        public void EtinDropsTitleAndTransformsUmlauts()
        {
            // "Dr. Schäfer" -> "YAEFER" -> YFR + E; "Jörg" -> "JOERG" -> JRG + E; 15.03.1980 -> 80C15; check letter G.
            Person person = new Person
            {
                Geburtsdatum = "19800315",
                Familienname = new PersonFamilienname
                {
                    Items = new object[] { "Dr. Schäfer", "Jörg" },
                    ItemsElementName = new[] { ItemsChoiceType.Name, ItemsChoiceType.Vorname },
                    Titel = "Dr."
                }
            };

            Assert.Equal("YFREJRGE80C15G", person.ETIN());
        }

        [Theory]
        [InlineData(null, null, "", "")]
        [InlineData("Hauptstr.12", "Hauptstr", "12", "")]
        [InlineData("Hauptstr. 12a", "Hauptstr.", "12", "a")]
        [InlineData("Am Markt 5 a", "Am Markt", "5", "a")]
        [InlineData("Am Markt", "Am Markt", "", "")]
        public void StreetIsSplitIntoStreetNumberAndSuffix(string eingabe, string str, string hnr, string zusatz)
        {
            AdressStrasseHandler strasse = new AdressStrasseHandler(eingabe);

            Assert.Equal(str, strasse.Str);
            Assert.Equal(hnr, strasse.Hnr);
            Assert.Equal(zusatz, strasse.HnrZusatz);
        }
    }
}
