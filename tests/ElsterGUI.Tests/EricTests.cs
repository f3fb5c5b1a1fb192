/*
 * Runs the program's ERiC calls through to their results: key file creation, public key retrieval
 * with a PIN retry, tax id check, tax office list, transfer header and schema check, cancellation
 * against a failing database, and fetching the protocols of a sent filing. The constructor points
 * ElsterConfig's private home path at a BraneZo folder inside a unique temporary folder. Dispose
 * closes ERiC, restores the path and deletes the folder. xUnit creates a new instance per test, so
 * every test gets its own folder. Tests set the controller's static handlers themselves before
 * calling it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BraneZo.Controller;
using BraneZo.Elster;
using BraneZo.EricModule;
using BraneZo.Helper;
using BraneZo.XmlDefs.Basis;
using ElsterGUI.Model;
using Xunit;

namespace ElsterGUI.Tests
{
    /// <summary>
    /// The program's ERiC calls on the ERiC stand-in: certificate and public key, tax id check,
    /// tax offices, transfer header and check, and the protocol of a filing sent through it.
    /// Each test has its own home folder. ERiC and the controller's handlers are shared, so the
    /// tests run in the controller's collection.
    /// </summary>
    [Collection("ElsterLStBesch")]
    public class EricTests : IDisposable
    {
        /// <summary>
        /// A private static field, read and written through reflection so the home folder can be
        /// redirected.
        /// </summary>
        private static readonly FieldInfo HomePath = typeof(ElsterConfig).GetField("_homePath", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string ordner;
        private readonly string home;
        private readonly object alterHomePath;

        public EricTests()
        {
            ordner = Path.Combine(Path.GetTempPath(), "eric-" + Guid.NewGuid().ToString("N"));
            home = Path.Combine(ordner, "BraneZo");
            Directory.CreateDirectory(home);
            // Saved so Dispose can restore it, since the other tests in the collection use the
            // same static field.
            alterHomePath = HomePath.GetValue(null);
            HomePath.SetValue(null, home);
        }

        public void Dispose()
        {
            // ERiC is closed first, so the next test opens it again with its own folders.
            Eric.CloseEric();
            HomePath.SetValue(null, alterHomePath);
            Directory.Delete(ordner, true);
        }

        private static T Aufruf<T>(string methode, params object[] argumente)
        {
            // Invokes a non-public static method of the controller and casts its result to T. A
            // wrong name fails with a null method.
            return (T)typeof(ElsterLStBesch).GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, argumente);
        }

        // elster.xml in the home folder and the key file made by CreateNewCertificate (PIN SIGNATURE_PIN).
        private ElsterConfig Konfiguration()
        {
            // ZertifikatPfad is the home folder, so the key file is created there.
            var config = new ElsterConfig { ZertifikatPfad = home, DatenuebermittlerName = "Schuldner GmbH", DatenuebermittlerEmail = "lohn@example.org", Testmarker = true };
            // readDefaultConfigFile then loads this same file. The public key test later reads it
            // again to find the stored key.
            config.writeXML(home + @"\elster.xml");
            config.readDefaultConfigFile();
            Assert.Equal(eric_fehlercode.ERIC_OK, config.CreateNewCertificate());
            // ERiC is closed after the key is created, so each test opens it with the paths it
            // needs.
            Eric.CloseEric();
            return config;
        }

        private static Lohnsteuerbescheinigung Bescheinigung(string idNr)
        {
            // The smallest certificate these tests need: the 2023 version, one employee with the
            // given tax id, and a new-issue instruction with its KmId.
            return new Lohnsteuerbescheinigung
            {
                CheckIfSteuerIdentIsGiven = true,
                version = LohnsteuerbescheinigungVersion.Item202301,
                art = LohnsteuerbescheinigungArt.ELStAM,
                Dauer = new LohnsteuerbescheinigungDauer { Anfang = "0103", Ende = "3103", jahr = LohnsteuerbescheinigungJahr.Item2023 },
                Allgemein = new PersonAllgemein { Ordnungsmerkmal = "4711", IdNr = idNr, Person = new Person() },
                Anweisung = new LohnsteuerbescheinigungAnweisung { art = LohnsteuerbescheinigungAnweisungArt.Neu, KmId = "2023LST4711" },
                Besteuerungsgrundlagen = new Besteuerungsgrundlagen { Arbeitgeber = new Arbeitgeber { ArbGName = "Schuldner GmbH" } }
            };
        }

        // A certificate in a data part, serialized and rewritten as the certificate job does it.
        private static string Datenteil(string idNr)
        {
            var datenteil = new DatenTeil
            {
                Nutzdatenblock = new[] { new Nutzdatenblock {
                    NutzdatenHeader = new NutzdatenHeader
                    {
                        DatenLieferant = "Schuldner GmbH;lohn@example.org",
                        version = NutzdatenHeaderVersion.Item11,
                        NutzdatenTicket = "1",
                        Hersteller = new NDH_HerstellerCType { ProduktName = ElsterKonstanten.PRODUCT_NAME, ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND },
                        Empfaenger = new NDH_Empfaenger { id = EmpfaengerIDS.L, Value = "BY" }
                    },
                    Nutzdaten = new Nutzdaten { Items = new object[] { Bescheinigung(idNr) } } } }
            };
            // The data part is rewritten as the certificate job does it. The year's namespace
            // replaces the placeholder, and the xsi/xsd declarations are dropped from the root.
            return Aufruf<string>("GetSerialized", datenteil)
                .Replace("www.elsterlohn.de/20yy-0x/XMLSchema", Aufruf<string>("getElsterLohnNamespace", "2023"))
                .Replace("<DatenTeil xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<DatenTeil>");
        }

        private static eric_fehlercode TransferHeader(Eric eric, string datenteil, string publicKey, out string code)
        {
            // The complete transfer XML comes back in code; the raw ERiC answer is discarded.
            return eric.CreateTH(datenteil, "ElsterLohn", "LStB", "send-Auth", "220000000", ElsterKonstanten.HERSTELLER_ID,
                "Schuldner GmbH;lohn@example.org", ElsterKonstanten.PRODUCT_VERSION_FRONTEND, publicKey, out code, out string raw);
        }

        [Fact]
        public void CreateNewCertificateCreatesTheKeyFileAndFindsItOnTheSecondCall()
        {
            var config = new ElsterConfig();

            // The first call creates exactly one file in the empty home folder.
            Assert.Equal(eric_fehlercode.ERIC_OK, config.CreateNewCertificate());
            string datei = Assert.Single(Directory.GetFiles(home));
            string inhalt = File.ReadAllText(datei);
            // A second call must find that file and leave its content unchanged instead of writing
            // a new key.
            Assert.Equal(eric_fehlercode.ERIC_OK, config.CreateNewCertificate());
            Assert.Equal(inhalt, File.ReadAllText(Assert.Single(Directory.GetFiles(home))));
        }

        [Fact]
        public void PublicKeyIsAskedAgainAfterAWrongPinAndWrittenToTheConfig()
        {
            ElsterConfig config = Konfiguration();
            Eric eric = Eric.GetEric(config.EricDLLPathVersion, config.EricDLLPathVersion, false);
            // The first PIN is wrong and the second right, so the run produces exactly one
            // "Falsche PIN!" message before the right PIN is used.
            var pins = new Queue<string>(new[] { "999999", ElsterKonstanten.SIGNATURE_PIN });
            var meldungen = new List<string>();
            ElsterLStBesch.passwordHandler = (out string pin) => pin = pins.Dequeue();
            ElsterLStBesch.resultHandler = text => meldungen.Add(text);

            string key = Aufruf<string>("GetPOZpublicKey", eric, config);

            Assert.Equal(new[] { "Falsche PIN!" }, meldungen);
            Assert.False(string.IsNullOrEmpty(key));
            // A fresh config read from the default file must hold the key, which shows that
            // GetPOZpublicKey saved it.
            var gelesen = new ElsterConfig();
            gelesen.readDefaultConfigFile();
            Assert.Equal(key, gelesen.PublicKey);
        }

        [Fact]
        public void TaxIdIsCheckedByEricAsTheControllerSetsIt()
        {
            Eric eric = Eric.GetEric(ordner, ordner, false);
            // The certificate checks tax ids through this static hook, here pointed at ERiC's own
            // check.
            Lohnsteuerbescheinigung.checkSteuerIdHandler = new Lohnsteuerbescheinigung.delegateCheckSteuerID((string s) => eric.PruefeSteuerId(s));

            Assert.True(Bescheinigung("86095742719").check(true));
            // Only the last digit differs from the accepted id. The rejection carries ERiC's error
            // name into the certificate's messages.
            Lohnsteuerbescheinigung abgelehnt = Bescheinigung("86095742718");
            Assert.False(abgelehnt.check(true));
            Assert.Contains("ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG", abgelehnt.Fehlermeldungen());
        }

        [Fact]
        public void TaxOfficesComeFromEric()
        {
            Eric eric = Eric.GetEric(ordner, ordner, false);

            List<Bundesfinanzamt> aemter = Bundesfinanzamt.HoleBundesfinanzaemter(eric);

            // Each office number appears only once in the list.
            Assert.Equal(aemter.Count, aemter.Select(a => a.BufaNr).Distinct().Count());
            Bundesfinanzamt amt = aemter.Single(a => a.BufaNr == "2601");
            Assert.Equal("Finanzamt Musterstadt", amt.Name);
            // Adresse joins the street part and the postcode-and-town part with a comma.
            Assert.Equal("Am Markt 1, 60311 Frankfurt am Main", amt.Adresse());
        }

        [Fact]
        public void SerializedCertificatePassesTheCheck()
        {
            Eric eric = Eric.GetEric(ordner, ordner, false);

            Assert.Equal(eric_fehlercode.ERIC_OK, TransferHeader(eric, Datenteil("86095742719"), null, out string code));

            // CheckXML validates the whole transfer XML from CreateTH, and the tax id must come
            // through serialization unchanged.
            Assert.Equal(eric_fehlercode.ERIC_OK, eric.CheckXML("ElsterLohn", code, out string raw));
            Assert.Contains(">86095742719</IdNr>", code);
        }

        [Fact]
        public void FaultInTheCertificateIsReportedWithItsLine()
        {
            Eric eric = Eric.GetEric(ordner, ordner, false);
            // The header result is not checked here; the renamed closing tag is caught only by
            // CheckXML.
            TransferHeader(eric, Datenteil("86095742719").Replace("</IdNr>", "</IdNR>"), null, out string code);

            Assert.Equal(eric_fehlercode.ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER, eric.CheckXML("ElsterLohn", code, out string raw));

            string[] zeilen = code.Split('\n');
            // FindIndex is zero-based, so one is added to get the row number ERiC reports. A bad
            // tag at index 11 is on row 12.
            int nr = Array.FindIndex(zeilen, z => z.Contains("</IdNR>")) + 1;
            // The expected report is that single trimmed line, so raw must name only that row.
            Assert.Equal("Zeile " + nr + ":" + zeilen[nr - 1].Trim() + "\r\n", Aufruf<string>("GetReadableValidationResult", raw, code));
        }

        [Fact]
        public void CancellationStopsWithAMessageWhenTheDatabaseFails()
        {
            // Called only for the files it prepares; the returned config is not used.
            Konfiguration();
            var meldungen = new List<string>();
            ElsterLStBesch.resultHandler = text => meldungen.Add(text);
            ElsterLStBesch.passwordHandler = (out string pin) => pin = ElsterKonstanten.SIGNATURE_PIN;
            // No server listens on port 1; a short timeout lets the first query fail at once.
            dbMainDevelopBraneZoEntities context = ElsterConfig.getDefaultContext();
            // Connect Timeout=1 keeps the failing connection attempt to about a second.
            context.Database.Connection.ConnectionString = "Data Source=localhost,1;Integrated Security=True;Connect Timeout=1";

            // ErstelleLStBStorno must catch the database error and report it through resultHandler
            // instead of throwing.
            ElsterLStBesch.ErstelleLStBStorno(new txElsterLogSent(), context);

            Assert.StartsWith("Es ist ein Fehler aufgetreten - es wurde keine Stornomeldung erstellt!", Assert.Single(meldungen));
        }

        [Fact]
        public void ProtocolsOfASentFilingAreFetchedAndDecoded()
        {
            ElsterConfig config = Konfiguration();
            var meldungen = new List<string>();
            ElsterLStBesch.resultHandler = text => meldungen.Add(text);
            ElsterLStBesch.passwordHandler = (out string pin) => pin = ElsterKonstanten.SIGNATURE_PIN;
            var log = new txElsterLogSent();
            Eric eric = Eric.GetEric(config.EricDLLPathVersion, config.EricDLLPathVersion, false);
            // The handle to the key file in ZertifikatPfad and the PIN make up the encryption
            // parameters used for sending.
            eric.GetHandleToCertificate(out uint handle, out uint serial, config.ZertifikatPfad);
            var chiffrierparameter = new eric_verschluesselungs_parameter { version = 2, zertfikatHandle = handle, abrufCode = null, pin = ElsterKonstanten.SIGNATURE_PIN };
            eric.GetPublicKey(chiffrierparameter, out string key);
            // The same key goes onto the log and into the transfer header.
            log.PublicKey = key;
            TransferHeader(eric, Datenteil("86095742719"), key, out string code);
            log.ElsterXml = code;
            // Sende fills in log.TransferTicket, which the protocol checks below look for.
            Assert.True(ElsterLStBesch.Sende(log, eric, chiffrierparameter));
            eric.CloseHandleToCertificate(handle);
            Eric.CloseEric();
            dbMainDevelopBraneZoEntities context = ElsterConfig.getDefaultContext();

            // PruefeTickets gives one summary message and no file name. It also writes the
            // protocol it found to error.log under the common application data folder.
            ElsterLStBesch.PruefeTickets(log, context, out string keineDatei);

            Assert.Null(keineDatei);
            Assert.Equal(new[] { "Alle gefundenen Protokolle wurden im BraneZoverzeichnis abgelegt." }, meldungen);
            string fehlerlog = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\BraneZo\\error.log";
            Assert.Contains("<TransferTicket>" + log.TransferTicket + "</TransferTicket>", File.ReadAllText(fehlerlog));

            // HoleProtokoll adds no message, marks the log as done, keeps the protocol on it and
            // writes it to the file whose path it returns.
            ElsterLStBesch.HoleProtokoll(log, context, out string datei);

            Assert.Single(meldungen);
            Assert.True(log.erledigt);
            Assert.Contains("<TransferTicket>" + log.TransferTicket + "</TransferTicket>", log.ElsterXMLProtokoll);
            Assert.Equal(log.ElsterXMLProtokoll, File.ReadAllText(datei));
            // The returned protocol file is removed here, since HoleProtokoll chooses its
            // location.
            File.Delete(datei);
        }
    }
}
