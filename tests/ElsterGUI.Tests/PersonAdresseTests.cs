using BraneZo.XmlDefs.Basis;
using BraneZo.XmlDefs.Helper;
using Xunit;

namespace ElsterGUI.Tests
{
    public class PersonAdresseTests
    {
        [Theory]
        // "Dr. Schäfer" -> "YAEFER" -> YFR + E; "Jörg" -> "JOERG" -> JRG + E; 15.03.1980 -> 80C15; check letter G.
        [InlineData("Dr. Schäfer", "Jörg", "YFREJRGE80C15G")]
        // Short names are filled up with X; the X in an odd place counts 25 for the check letter.
        [InlineData("Li", "Max", "LIXXMXAX80C15H")]
        public void EtinDropsTitleAndTransformsUmlauts(string name, string vorname, string etin)
        {
            Person person = new Person
            {
                Geburtsdatum = "19800315",
                Familienname = new PersonFamilienname
                {
                    Items = new object[] { name, vorname },
                    ItemsElementName = new[] { ItemsChoiceType.Name, ItemsChoiceType.Vorname },
                    Titel = "Dr."
                }
            };

            Assert.Equal(etin, person.ETIN());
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
