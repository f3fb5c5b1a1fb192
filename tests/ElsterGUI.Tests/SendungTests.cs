/*
 * Tests sending through ElsterLStBesch: SendeMeldung refusing filings that are already sent,
 * deleted or faulty, and Sende running against a real Eric instance. Messages are captured by
 * swapping in a lambda for the static resultHandler, which is why the class shares a collection
 * with the certificate tests. The Sende helper gives every call its own temp folder and key file,
 * loads Eric, sends once per PIN, and always closes Eric and deletes the folder. Returns come from
 * AnmeldungTests.Anmeldung, which receives the same message list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BraneZo.Controller;
using BraneZo.EricModule;
using ElsterGUI.Model;
using Xunit;

namespace ElsterGUI.Tests
{
    /// <summary>
    /// Sending a prepared filing: the refusals before ERiC is loaded, and the send itself against the
    /// ERiC stand-in with a key file made for the test. Nothing here reaches the database.
    /// </summary>
    [Collection("ElsterLStBesch")]
    public class SendungTests
    {
        /// <summary>
        /// Each row sets one cause of refusal and expects exactly one message. The filing must not
        /// change: TransferTicket stays null and gesendet keeps the value it had.
        /// </summary>
        [Theory]
        [InlineData(true, false, 0, "Diese Meldung wurde bereits gesendet!")]
        [InlineData(false, true, 0, "Diese Meldung wurde gelöscht und kann nicht gesendet werden!")]
        [InlineData(false, false, 100, "Diese Meldung ist fehlerhaft und kann nicht gesendet werden!")]
        public void SentDeletedOrFaultyFilingIsRefused(bool gesendet, bool deleted, int errCode, string meldung)
        {
            var meldungen = new List<string>();
            ElsterLStBesch.resultHandler = text => meldungen.Add(text);
            var log = new txElsterLogSent { gesendet = gesendet, deleted = deleted, ErrCode = errCode, ElsterXml = "<Elster/>" };

            ElsterLStBesch.SendeMeldung(log, null);

            Assert.Equal(new[] { meldung }, meldungen);
            Assert.Null(log.TransferTicket);
            Assert.Equal(gesendet, log.gesendet);
        }

        // Builds a return, opens a new key file with PIN 123456 and sends the return with each given PIN in
        // turn; before each send the PIN status must let the send jobs ask for the PIN (not 1 or 3).
        private static bool Sende(txElsterLogSent log, List<string> meldungen, params string[] pins)
        {
            // The "N" format is 32 hex digits without dashes, so every call gets a fresh folder
            // and key file and no call sees another call's certificate.
            string ordner = Path.Combine(Path.GetTempPath(), "sendung-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            Eric eric = Eric.GetEric(ordner, ordner, false);
            try
            {
                // The key file is created with PIN 123456, which is the only PIN the later sends
                // accept.
                Assert.Equal(eric_fehlercode.ERIC_OK, eric.CreateCertificates("123456", ordner,
                    new eric_zertifikat_parameter { version = 1, name = "Test", organisation = "Test", ort = "Ort", land = "DE", email = "test@example.org" }));
                Assert.Equal(eric_fehlercode.ERIC_OK, eric.GetHandleToCertificate(out uint handle, out uint serial, ordner));
                ElsterLStBesch.resultHandler = text => meldungen.Add(text);
                bool gesendet = false;
                // gesendet is overwritten on every pass, so the helper returns only the result of
                // the last PIN.
                foreach (string pin in pins)
                {
                    Assert.Equal(eric_fehlercode.ERIC_OK, eric.GetPinStatus(handle, out uint pinstatus, 0));
                    // In RightPinStillSendsAfterTwoWrongPins this check also runs after two wrong
                    // PINs, so two failed attempts must not move the status to 1 or 3.
                    Assert.DoesNotContain(pinstatus, new uint[] { 1, 3 });
                    gesendet = ElsterLStBesch.Sende(log, eric,
                        new eric_verschluesselungs_parameter { version = 2, zertfikatHandle = handle, abrufCode = null, pin = pin });
                }
                // The handle is closed only when every assertion has passed. The finally block
                // still unloads Eric and deletes the folder recursively when an assertion throws.
                eric.CloseHandleToCertificate(handle);
                return gesendet;
            }
            finally
            {
                Eric.CloseEric();
                Directory.Delete(ordner, true);
            }
        }

        [Fact]
        public void ReturnIsSentAndMarked()
        {
            var meldungen = new List<string>();
            txElsterLogSent log = AnmeldungTests.Anmeldung(AnmeldungTests.Proxy(0), new DateTime(2024, 3, 15), meldungen);

            Assert.True(Sende(log, meldungen, "123456"));

            // A successful send reports nothing through resultHandler. The ticket stored on the
            // filing must also appear inside the XML that came back.
            Assert.Empty(meldungen);
            Assert.True(log.gesendet);
            Assert.False(string.IsNullOrEmpty(log.TransferTicket));
            Assert.Contains("<TransferTicket>" + log.TransferTicket + "</TransferTicket>", log.ElsterXmlReceived);
            Assert.Equal("0 Die Daten wurden erfolgreich angenommen.", log.SendeStatus);
        }

        [Fact]
        public void WrongPinOrFaultyXmlLeavesFilingUnsent()
        {
            var meldungen = new List<string>();
            txElsterLogSent log = AnmeldungTests.Anmeldung(AnmeldungTests.Proxy(0), new DateTime(2024, 3, 15), meldungen);

            // Each call builds a new key file, so the later call with the right PIN does not
            // depend on the failed one.
            Assert.False(Sende(log, meldungen, "654321"));
            // Renaming the Nutzdatenblock element makes the XML fail schema validation even though
            // the PIN is right.
            log.ElsterXml = log.ElsterXml.Replace("<Nutzdatenblock", "<Block").Replace("</Nutzdatenblock>", "</Block>");
            Assert.False(Sende(log, meldungen, "123456"));

            // Messages arrive in call order: the PIN error first, then the validation error, which
            // carries the ERiC code name and the element text.
            Assert.Equal("PIN falsch - Abbruch!", meldungen[0]);
            Assert.Contains("ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER", meldungen[1]);
            Assert.Contains("Unerwartetes Element 'Block' im DatenTeil", meldungen[1]);
            Assert.False(log.gesendet);
            Assert.Null(log.TransferTicket);
            Assert.Null(log.ElsterXmlReceived);
        }

        [Fact]
        public void RightPinStillSendsAfterTwoWrongPins()
        {
            var meldungen = new List<string>();
            txElsterLogSent log = AnmeldungTests.Anmeldung(AnmeldungTests.Proxy(0), new DateTime(2024, 3, 15), meldungen);

            Assert.True(Sende(log, meldungen, "654321", "111111", "123456"));

            // Each wrong PIN adds one message, and the third PIN still sends, so wrong attempts
            // leave no state that blocks a later correct one.
            Assert.Equal(new[] { "PIN falsch - Abbruch!", "PIN falsch - Abbruch!" }, meldungen);
            Assert.True(log.gesendet);
            Assert.False(string.IsNullOrEmpty(log.TransferTicket));
        }
    }
}
