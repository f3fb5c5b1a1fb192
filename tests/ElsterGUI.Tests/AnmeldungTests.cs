/*
 * Builds a wage-tax return from one fixed procedure row through ElsterLStBesch.ErstelleAnmeldung
 * and checks the log entry it returns: the ELSTER XML parts, the stored tax number and the single
 * booking row. Anmeldung opens ERiC on a fresh temporary folder, sends the controller's messages
 * into the caller's list, and closes and deletes everything afterwards, so each call starts clean.
 * A rejected return shows up as a null log plus messages in that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraneZo.Controller;
using BraneZo.Elster;
using BraneZo.EricModule;
using ElsterGUI.Model;
using Xunit;

namespace ElsterGUI.Tests
{
    /// <summary>
    /// The wage-tax return built from one row of the procedure, wrapped and checked by the ERiC stand-in.
    /// The controller's handlers and ERiC are shared, so the controller tests run in one collection.
    /// </summary>
    [Collection("ElsterLStBesch")]
    public class AnmeldungTests
    {
        // One row as spxElsterAnmeldungen returns it (Bayern; the ELSTER tax number without the fifth digit).
        internal static spxElsterAnmeldungenProxy Proxy(int korrekturMeldung)
        {
            // Soli 67.891 appears in the XML rounded to two places, 67,89. KorrekturMeldung is the
            // only value the tests vary.
            return new spxElsterAnmeldungenProxy
            {
                Steuernummer = "181/123/45678",
                SchuldnerSteuernummerElster = "918112345678",
                Bundesland = "Bayern",
                BundeslandElsterKuerzel = "BY",
                Lst = 1234.5,
                Soli = 67.891,
                k_61 = 50,
                k_62 = 12.34,
                k_76 = 0.5,
                AnzahlMitarbeiter = 3,
                KorrekturMeldung = korrekturMeldung
            };
        }

        internal static txElsterLogSent Anmeldung(spxElsterAnmeldungenProxy proxy, DateTime datum, List<string> meldungen)
        {
            // A unique folder per call keeps the files of one call apart from those of another.
            string ordner = Path.Combine(Path.GetTempPath(), "anmeldung-" + Guid.NewGuid().ToString("N"));
            // resultHandler is static, so it is set again before every call. The last test relies
            // on two calls appending to the same list in call order.
            ElsterLStBesch.resultHandler = text => meldungen.Add(text);
            Eric eric = Eric.GetEric(ordner, ordner, false);
            try
            {
                // A payout with only its date set is enough: its month becomes Zeitraum and its
                // year becomes Jahr.
                return ElsterLStBesch.ErstelleAnmeldung(new tbl_ausschuettung { datum = datum }, proxy, eric, new ElsterConfig(), "");
            }
            finally
            {
                // Closed in finally, so a rejected return does not leave ERiC open for the next
                // test of the collection.
                Eric.CloseEric();
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void ReturnIsBuiltFromTheProxyAndPassesTheCheck()
        {
            var meldungen = new List<string>();
            txElsterLogSent log = Anmeldung(Proxy(1), new DateTime(2024, 3, 15), meldungen);

            Assert.Empty(meldungen);
            Assert.Equal(0, log.ErrCode);
            Assert.True(log.Anmeldung);
            // The stored number is the ELSTER number with a 0 inserted after its first four
            // digits: 9181 + 0 + 12345678. Those four digits are also the Empfaenger.
            Assert.Equal("9181012345678", log.Steuernummer);
            // Kz83 is the sum of the other amounts: 1234,50 + 67,89 + 50,00 + 12,34 + 0,50 =
            // 1365,23. Kz10 1 comes from KorrekturMeldung 1.
            foreach (string teil in new[] { "<Verfahren>ElsterAnmeldung</Verfahren>", "<DatenArt>LStA</DatenArt>",
                "<Empfaenger id=\"F\">9181</Empfaenger>", "<Anmeldungssteuern art=\"LStA\" version=\"2024\">",
                "<Erstellungsdatum>" + DateTime.Now.ToString("yyyyMMdd") + "</Erstellungsdatum>", "<Steuerfall>",
                "<Jahr>2024</Jahr>", "<Zeitraum>03</Zeitraum>", "<Steuernummer>9181012345678</Steuernummer>", "<Kz10>1</Kz10>",
                "<Kz42>1234,50</Kz42>", "<Kz49>67,89</Kz49>", "<Kz61>50,00</Kz61>", "<Kz62>12,34</Kz62>", "<Kz76>0,50</Kz76>",
                "<Kz83>1365,23</Kz83>", "<Kz86>3</Kz86>" })
                Assert.Contains(teil, log.ElsterXml);
            // No proxy value feeds Kz63, and the element is left out entirely.
            Assert.DoesNotContain("<Kz63>", log.ElsterXml);
            // Exactly one booking row per return, carrying the correction flag, the Kz83 total and
            // the month.
            txElsterSentAnmeldungen zeile = Assert.Single(log.txElsterSentAnmeldungen);
            Assert.True(zeile.KorrekturBuchung);
            Assert.Equal(1365.23, zeile.GesamtBetrag);
            Assert.Equal(3, zeile.SteuerMonat);
        }

        [Fact]
        public void ReturnWithoutCorrectionHasNoCorrectionMark()
        {
            txElsterLogSent log = Anmeldung(Proxy(0), new DateTime(2023, 12, 1), new List<string>());

            Assert.Equal(0, log.ErrCode);
            Assert.Contains("<Zeitraum>12</Zeitraum>", log.ElsterXml);
            // With KorrekturMeldung 0 the Kz10 element is omitted, and a December date gives
            // Zeitraum 12.
            Assert.DoesNotContain("<Kz10>", log.ElsterXml);
            Assert.False(log.txElsterSentAnmeldungen.Single().KorrekturBuchung);
        }

        [Fact]
        public void WrongTaxNumberOrYearGivesNoReturn()
        {
            var meldungen = new List<string>();
            spxElsterAnmeldungenProxy proxy = Proxy(0);
            // Only the first digit differs from the accepted number. With Bundesland Bayern that
            // is enough for the tax number check to fail.
            proxy.SchuldnerSteuernummerElster = "718112345678";

            Assert.Null(Anmeldung(proxy, new DateTime(2024, 3, 15), meldungen));
            // The year 2015 is rejected even with the accepted tax number.
            Assert.Null(Anmeldung(Proxy(0), new DateTime(2015, 3, 15), meldungen));
            // Each rejection adds exactly one message, in call order, and returns no log.
            Assert.Equal(new[] { "Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (nach Eröffnung) sowie das Bundesland in den Verfahrensdaten!",
                "Ungültiges Steuerjahr!" }, meldungen);
        }
    }
}
