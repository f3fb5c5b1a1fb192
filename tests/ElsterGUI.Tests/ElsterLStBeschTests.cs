/*
 * Calls private static helpers of ElsterLStBesch through reflection and checks four things: the
 * namespace rewriting of a data part, the readable validation report, the postcode lookup and the
 * encrypted config file. The postcode test redirects the shared private home path and puts the old
 * value back in finally. The class runs in the controller's collection together with the other
 * tests that touch its static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using BraneZo.Controller;
using BraneZo.Elster;
using BraneZo.XmlDefs.Basis;
using Xunit;

namespace ElsterGUI.Tests
{
    [Collection("ElsterLStBesch")]
    public class ElsterLStBeschTests
    {
        static object Call(string name, params object[] args)
        {
            // Only non-public static methods are found. If a method is renamed or made public,
            // GetMethod returns null and Invoke fails.
            return typeof(ElsterLStBesch).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>
        /// One payload block for a state recipient, holding a single certificate with only the tax
        /// id set.
        /// </summary>
        static Nutzdatenblock Block(string land, string idNr)
        {
            return new Nutzdatenblock
            {
                NutzdatenHeader = new NutzdatenHeader { Empfaenger = new NDH_Empfaenger { id = EmpfaengerIDS.L, Value = land } },
                Nutzdaten = new Nutzdaten { Items = new object[] { new Lohnsteuerbescheinigung { Allgemein = new PersonAllgemein { IdNr = idNr } } } }
            };
        }

        [Theory]
        [InlineData("2023", "http://finkonsens.de/rms/elo/lstb/v202301")]
        [InlineData("2021", "http://www.elsterlohn.de/2021-01/XMLSchema")]
        public void DatenteilOfTwoStatesGetsTheNamespaceOfTheTaxYear(string jahr, string ns)
        {
            // Two blocks show that the namespace replacement reaches every certificate, not just
            // the first.
            DatenTeil datenteil = new DatenTeil { Nutzdatenblock = new[] { Block("BY", "12345678903"), Block("NW", "98765432106") } };

            // as ElsterLStBesch.Verfahren.cs does before CreateTH
            string xml = ((string)Call("GetSerialized", datenteil))
                .Replace("www.elsterlohn.de/20yy-0x/XMLSchema", (string)Call("getElsterLohnNamespace", jahr))
                .Replace("<DatenTeil xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<DatenTeil>");

            // The serializer writes a placeholder namespace. Replacing it with the year's
            // namespace and dropping the xsi/xsd declarations leaves a bare <DatenTeil> root.
            Assert.StartsWith("<DatenTeil>", xml);
            XElement root = XElement.Parse(xml);
            var bescheinigungen = root.Descendants().Where(e => e.Name.LocalName == "Lohnsteuerbescheinigung").ToList();
            Assert.Equal(2, bescheinigungen.Count);
            // Per the InlineData pairs, 2023 maps to the finkonsens namespace and 2021 to the
            // elsterlohn one.
            Assert.All(bescheinigungen, e => Assert.Equal(ns, e.Name.NamespaceName));
            // The recipients keep the order of their blocks.
            Assert.Equal(new[] { "BY", "NW" }, root.Descendants().Where(e => e.Name.LocalName == "Empfaenger").Select(e => e.Value));
        }

        [Fact]
        public void ValidationResultNamesEachFaultyLine()
        {
            string xml = "<a>\n  <b>1</b>\n  <c>x</c>\n</a>";
            string fehler = "Fehler: XML Document in Zeile 2 Spalte 5: b ungueltig\nFehler: XML Document in Zeile 3 Spalte 5: c ungueltig\nFehler: XML Document in Zeile 3 Spalte 8: c zu kurz";

            // Each error's row number picks the matching trimmed XML line, prefixed "Zeile N:" and
            // ended by CRLF. The column is ignored, so the two errors on row 3 give the same line
            // twice.
            Assert.Equal("Zeile 2:<b>1</b>\r\nZeile 3:<c>x</c>\r\nZeile 3:<c>x</c>\r\n", Call("GetReadableValidationResult", fehler, xml));
        }

        [Fact]
        public void StateIsTakenFromPlzCsvOnlyForDistributionLevelOne()
        {
            string home = Path.Combine(Path.GetTempPath(), "elster-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            FieldInfo homePath = typeof(ElsterConfig).GetField("_homePath", BindingFlags.NonPublic | BindingFlags.Static);
            object before = homePath.GetValue(null);
            // The private home path is pointed at a temporary folder so that plz.csv is read from
            // there.
            homePath.SetValue(null, home);
            try
            {
                // Columns are postcode, level and state name. The file path is built with a
                // backslash after the home folder.
                File.WriteAllText(home + "\\plz.csv", "80331,1,Bayern\n01067,2,Sachsen\n");

                Assert.Equal("Bayern", Call("getBundeslandByPLZ", "80331"));
                // A known postcode with level 2 gives null, just like an unknown postcode, so a
                // caller cannot tell the two apart.
                Assert.Null(Call("getBundeslandByPLZ", "01067"));
                Assert.Null(Call("getBundeslandByPLZ", "99999"));
            }
            finally
            {
                homePath.SetValue(null, before);
                File.Delete(home + "\\plz.csv");
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void ConfigKeepsThePasswordEncryptedInElsterXml()
        {
            string datei = Path.Combine(Path.GetTempPath(), "elster-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                ElsterConfig cfg = new ElsterConfig { DatabaseServer = "sql01", DatabaseName = "dbMain", DatabaseUsername = "sa", DatabasePassword = "geheim" };
                cfg.writeXML(datei);

                // The plain password is absent from the file, yet reading it back yields it again.
                // So writeXML stores it encrypted and readXML restores it.
                Assert.DoesNotContain("geheim", File.ReadAllText(datei));
                ElsterConfig gelesen = new ElsterConfig();
                gelesen.readXML(datei);
                Assert.Equal("sql01", gelesen.DatabaseServer);
                Assert.Equal("geheim", gelesen.DatabasePassword);
            }
            finally
            {
                File.Delete(datei);
            }
        }
    }
}
