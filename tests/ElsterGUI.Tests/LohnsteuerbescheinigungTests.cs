/*
 * Checks the rules Lohnsteuerbescheinigung.check applies and the text Fehlermeldungen builds from
 * them, plus two helpers: religion parsing in BesteuerungsmerkmaleELStAM and month conversion.
 * Each certificate test first installs an ID-number check through SetHandler, then builds a
 * certificate with Bescheinigung, calls check and reads the collected messages. The delegate sits
 * in a static field, so SetHandler has to run before check in every test. The shared collection
 * name puts this class in one xunit collection with SendungTests, which keeps the two classes from
 * running at the same time.
 */
using System;
using BraneZo.EricModule;
using BraneZo.XmlDefs.Basis;
using Xunit;

namespace ElsterGUI.Tests
{
    /// <summary>
    /// The certificate rules the controller relies on before it hands a filing to ERiC.
    /// checkSteuerIdHandler is static, so the tests of this class set it each time (xunit runs them one after another).
    /// </summary>
    [Collection("ElsterLStBesch")]
    public class LohnsteuerbescheinigungTests
    {
        // A certificate as ElsterLStBesch fills it for one employee (period, person, instruction, employer).
        private static Lohnsteuerbescheinigung Bescheinigung(string idNr, bool checkIfSteuerIdentIsGiven)
        {
            // Ordnungsmerkmal "4711" is the value that shows up as the "Mitarbeiter 4711: " prefix
            // in every expected message, so changing it means changing those strings too.
            Lohnsteuerbescheinigung lstb = new Lohnsteuerbescheinigung();
            // This flag decides whether a missing IdNr counts as an error, as the first theory
            // shows.
            lstb.CheckIfSteuerIdentIsGiven = checkIfSteuerIdentIsGiven;
            lstb.version = LohnsteuerbescheinigungVersion.Item202301;
            lstb.art = LohnsteuerbescheinigungArt.ELStAM;
            lstb.Dauer = new LohnsteuerbescheinigungDauer { Anfang = "0103", Ende = "3103", jahr = LohnsteuerbescheinigungJahr.Item2023 };
            // IdNr goes in unchanged and may be null, which is the case
            // MissingIdNrFailsOnlyWhenTheIdentMustBeGiven uses.
            lstb.Allgemein = new PersonAllgemein { Ordnungsmerkmal = "4711", IdNr = idNr, Person = new Person() };
            lstb.Anweisung = new LohnsteuerbescheinigungAnweisung { art = LohnsteuerbescheinigungAnweisungArt.Neu, KmId = "2023LST4711" };
            lstb.Besteuerungsgrundlagen = new Besteuerungsgrundlagen { Arbeitgeber = new Arbeitgeber { ArbGName = "Schuldner GmbH" } };
            return lstb;
        }

        private static void SetHandler(string gueltigeIdNr)
        {
            // Only the exact string passed in counts as valid; any other number gets
            // ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG, and that code name appears in the
            // rejection text.
            Lohnsteuerbescheinigung.checkSteuerIdHandler = new Lohnsteuerbescheinigung.delegateCheckSteuerID(
                s => s == gueltigeIdNr ? eric_fehlercode.ERIC_OK : eric_fehlercode.ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG);
        }

        /// <summary>
        /// With the ident required (true), a null IdNr makes check return false and yields exactly
        /// one newline-terminated line; without it (false), check passes and the message text is
        /// empty.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void MissingIdNrFailsOnlyWhenTheIdentMustBeGiven(bool checkIfGiven, bool expected)
        {
            SetHandler("12345678903");
            Lohnsteuerbescheinigung lstb = Bescheinigung(null, checkIfGiven);

            Assert.Equal(expected, lstb.check(false));
            if (expected)
                Assert.Equal("", lstb.Fehlermeldungen());
            else
                Assert.Equal("Mitarbeiter 4711: Die Steuer-Identifikationsnummer fehlt.\n", lstb.Fehlermeldungen());
        }

        [Fact]
        public void GivenIdNrIsCheckedThroughTheHandler()
        {
            SetHandler("12345678903");

            // The number padded with spaces is still expected to pass, although the handler
            // compares strings exactly.
            Assert.True(Bescheinigung(" 12345678903 ", true).check(true));
            // This certificate does not require the ident, yet the wrong number is still rejected,
            // so a given IdNr is checked whether or not the flag is set.
            Lohnsteuerbescheinigung abgelehnt = Bescheinigung("12345678900", false);
            Assert.False(abgelehnt.check(true));
            Assert.Contains("12345678900 ist ungültig (ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG)", abgelehnt.Fehlermeldungen());
        }

        [Fact]
        public void CustomMessageAlwaysFailsAndIsReported()
        {
            SetHandler("12345678903");
            // The ID number is valid here, so the custom message alone must make check fail.
            Lohnsteuerbescheinigung lstb = Bescheinigung("12345678903", true);
            lstb.CustomMessage = "Für Mitarbeiter (Muster) konnte kein Bundesland zugeordnet werden. Prüfen Sie Ort/PLZ!";

            Assert.False(lstb.check(false));
            // The whole text is compared, so the custom message has to be the only error, with the
            // same prefix and trailing newline as the other errors.
            Assert.Equal("Mitarbeiter 4711: " + lstb.CustomMessage + "\n", lstb.Fehlermeldungen());
        }

        [Fact]
        public void KonfessionReadsEmployeeAndSpouseFromTheSplittingField()
        {
            // In "ev/rk" the part before the slash belongs to the employee and the part after it
            // to the spouse.
            Assert.Equal(AllgKonfessionSType.ev, BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter("ev/rk").Value);
            Assert.Equal(AllgKonfessionSType.rk, BesteuerungsmerkmaleELStAM.KonfessionEhegatte("ev/rk").Value);
            // Upper case "RK" still maps to rk. With no slash, the spouse gets null, and "--"
            // yields null on either side.
            Assert.Equal(AllgKonfessionSType.rk, BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter("RK"));
            Assert.Null(BesteuerungsmerkmaleELStAM.KonfessionEhegatte("ev"));
            Assert.Null(BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter("--"));
            Assert.Null(BesteuerungsmerkmaleELStAM.KonfessionEhegatte("ev/--"));
        }

        [Fact]
        public void MonthOfPensionIsConvertedOrRefused()
        {
            // ElsterLStBesch splits "3-11" into "3" and "11" and ignores the exception of a wrong month.
            Assert.Equal(AllgDatum_MMSType.Item03, Lohnsteuerbescheinigung.getAllgDatum_MMSType("3"));
            Assert.Equal(AllgDatum_MMSType.Item11, Lohnsteuerbescheinigung.getAllgDatum_MMSType("11"));
            // Any exception type is accepted for month 13; the test only requires that the value
            // is refused.
            Assert.ThrowsAny<Exception>(() => Lohnsteuerbescheinigung.getAllgDatum_MMSType("13"));
        }
    }
}
