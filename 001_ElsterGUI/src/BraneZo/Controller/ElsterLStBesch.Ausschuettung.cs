/*
 * Turns one payout record into electronic wage tax certificates for its employees. It reads one
 * row per employee from a stored procedure and lets the user deselect correction rows. Each
 * remaining row becomes a `Lohnsteuerbescheinigung`, and rows are grouped into one
 * `Nutzdatenblock` per state code. All certificates are then checked, serialized into a
 * `DatenTeil`, and wrapped and schema-checked by the ERiC module, and the result is saved as a
 * `txElsterLogSent` with one child row per certificate. The `Vault` carries counters and a
 * reference between two passes that split rows with and without a tax ID, and any problem is
 * reported through `resultHandler`, which usually ends the run.
 */
using ElsterGUI.Model;
using ElsterGUI.View;
using BraneZo.Elster;
using BraneZo.EricModule;
using BraneZo.Helper;
using BraneZo.XmlDefs.Basis;
using BraneZo.XmlDefs.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
namespace BraneZo.Controller
{
    public partial class ElsterLStBesch
    {
        public static void ErstelleLohnsteuerbescheinigung(tbl_ausschuettung aus, dbMainDevelopBraneZoEntities context, Vault vault)
        {
            // The tax number and tax office number are taken from the first row that gets as far
            // as building a certificate, and every later row reuses them.
            string steuerNr = null;
            string buFa = null;
            // One ticket number per data block, starting at 1. It is incremented only when a block
            // is closed, so while rows are added its value equals the ticket the open block will
            // get.
            int nutzdatenTicket = 1;
            // Makes sure the warning about a shortened employer name is shown at most once per
            // run, even when many rows carry the same long name.
            bool firstWarn = true;
            // The home folder is created if it is missing. The configuration file inside it must
            // already exist, otherwise the run stops before ERiC or the database is touched.
            string elsterHomePath = ElsterConfig.getElsterHomePath();
            if (!Directory.Exists(elsterHomePath))
            {
                Directory.CreateDirectory(elsterHomePath);
            }
            ElsterConfig elsterConfig = new ElsterConfig();
            if (File.Exists(elsterHomePath + "\\elster.xml"))
            {
                elsterConfig.readXML(elsterHomePath + "\\elster.xml");
            }
            else
            {
                resultHandler("Bitte zunächst die Konfigurationsdatei erstellen.");
                return;
            }
            string ericDLLPathVersion = elsterConfig.EricDLLPathVersion;
            // Both arguments come from the same configured value. The ERiC instance is used for
            // tax ID and tax number checks, for building the transfer header, and for schema
            // validation.
            Eric eric = Eric.GetEric(ericDLLPathVersion, ericDLLPathVersion, false);
            string publicKey = GetPOZpublicKey(eric, elsterConfig);
            Guid pk = aus.PK;
            List<spxElsterLStBsProxy> mitarbeiterdaten;
            try
            {
                Database database = context.Database;
                // The stored procedure gets the payout key and the same marker string that is
                // later stored in the log. Any exception ends the run with a generic message and
                // no certificates.
                string sql = "[spxElsterLSTBs] @pk, @testmarker";
                mitarbeiterdaten = database.SqlQuery<spxElsterLStBsProxy>(sql,
                    new SqlParameter("@pk", pk),
                    new SqlParameter("@testmarker", elsterConfig.Testmarker ? "220000000" : "000000000")).ToList();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                resultHandler("Es ist ein Fehler aufgetreten - es wurden keine Bescheinigungen erstellt!");
                return;
            }
            // An empty result ends the run before any dialog or log entity is touched.
            if (mitarbeiterdaten.Count == 0)
            {
                resultHandler("Für diese Ausschüttung sind keine Bescheinigungen zu erstellen!");
                return;
            }
            // This static delegate makes every certificate's own validation check tax IDs through
            // this ERiC instance. It must be set before the certificates are checked further down.
            Lohnsteuerbescheinigung.checkSteuerIdHandler = new Lohnsteuerbescheinigung.delegateCheckSteuerID((string s) => eric.PruefeSteuerId(s));
            // The four-digit year of the payout date selects the schema version in the switch
            // below, the XML namespace, and the first part of each KmId.
            string steuerjahr = ((DateTime)aus.datum).Year.ToString("0000");
            DatenTeil datenTeil = null;
            Nutzdatenblock nutzdatenblock = null;
            List<Lohnsteuerbescheinigung> lstbs = null;
            // The log entity is built in memory and filled as rows are processed. It is added to
            // the context only after ERiC has run, so every earlier return leaves nothing saved.
            txElsterLogSent txElsterLogSent = new txElsterLogSent();
            ObservableCollection<txElsterSentLStBs> elsterSentLstbs = new ObservableCollection<txElsterSentLStBs>();
            txElsterLogSent.tbl_ausschuettung = aus;
            txElsterLogSent.LSTB = true;
            txElsterLogSent.Testmarker = (elsterConfig.Testmarker ? "220000000" : "000000000");
            txElsterLogSent.SteuerJahr = ((DateTime)aus.datum).Year;
            txElsterLogSent.SteuerMonat = ((DateTime)aus.datum).Month;
            txElsterLogSent.txElsterSentLStBs = elsterSentLstbs;
            txElsterLogSent.PublicKey = publicKey;
            // This memo goes into the Zusatz info of every block header.
            string memo = "Ausschüttung " + aus.paragraph;
            List<Nutzdatenblock> nutzdatenblocks = new List<Nutzdatenblock>();
            List<MeldungAnzeige> korrekturauswahl = new List<MeldungAnzeige>();
            int anzahlKorrekturen = 0;
            bool hasMissingBl = false;
            // Rows without a state code get one derived from the employee's postal code. The
            // result may still be null, which is caught later when the row opens a block.
            foreach (spxElsterLStBsProxy maDaten in mitarbeiterdaten)
            {
                if (maDaten.BundeslandElsterKuerzel == null)
                {
                    maDaten.BundeslandElsterKuerzel = getBundeslandByPLZ(maDaten.MitarbeiterPLZ);
                    hasMissingBl = true;
                }
            }
            // Blocks are cut wherever the state code changes from one row to the next, so rows of
            // one state must be adjacent. After codes were filled in, the list is re-sorted by
            // state, last name and first name. Otherwise the procedure's order is kept.
            if (hasMissingBl)
            {
                mitarbeiterdaten = (from x in mitarbeiterdaten
                orderby x.BundeslandElsterKuerzel, x.MitarbeiterNachname, x.MitarbeiterVorname
                select x).ToList();
            }
            // One selection entry is built per row, keyed by personnel number and shown as "last
            // name, first name".
            foreach (spxElsterLStBsProxy proxy in mitarbeiterdaten)
            {
                MeldungAnzeige meldungAnzeige = new MeldungAnzeige();
                meldungAnzeige.Mitarbeiter = proxy.MitarbeiterNachname + ", " + proxy.MitarbeiterVorname;
                meldungAnzeige.Personalnummer = proxy.MitarbeiterPersonalnummer;
                // A row with no previous `kmID` is a new certificate and is preselected. A row
                // with a previous `kmID` is a correction: it starts unselected and is counted
                // in `anzahlKorrekturen`.
                if (proxy.kmID == null)
                {
                    meldungAnzeige.selected = true;
                    meldungAnzeige.status = "Neu";
                }
                else
                {
                    meldungAnzeige.selected = false;
                    meldungAnzeige.status = "Korrektur";
                    anzahlKorrekturen++;
                }
                korrekturauswahl.Add(meldungAnzeige);
            }
            // The dialog only appears when at least one correction exists. Without corrections
            // every row stays selected and no dialog is shown. Cancelling ends the run before
            // anything is built.
            if (anzahlKorrekturen > 0)
            {
                WindowMeldungenAnzeigen windowMeldungenAnzeigen = new WindowMeldungenAnzeigen(korrekturauswahl);
                windowMeldungenAnzeigen.ShowDialog();
                if (windowMeldungenAnzeigen.Canceled)
                {
                    resultHandler("Eingabe wurde abgebrochen!");
                    return;
                }
            }
            string bundeslandZustFa = "";
            foreach (spxElsterLStBsProxy mitarbeiterdatum in mitarbeiterdaten)
            {
                // A row is skipped when any selection entry with its personnel number is
                // unselected, so rows that share a personnel number are kept or dropped together.
                // The filter runs only when the dialog was shown.
                if (anzahlKorrekturen > 0)
                {
                    bool nichtAusgewaehlt = false;
                    foreach (MeldungAnzeige meldungAnzeige in korrekturauswahl)
                    {
                        if (meldungAnzeige.Personalnummer == mitarbeiterdatum.MitarbeiterPersonalnummer && !meldungAnzeige.selected)
                        {
                            nichtAusgewaehlt = true;
                            break;
                        }
                    }
                    if (nichtAusgewaehlt)
                    {
                        continue;
                    }
                }
                // The total is counted for every selected row before the split below, so it grows
                // in each pass.
                vault.TotalCount++;
                // For payouts from 2023 on, with splitting switched on, the work runs in two
                // passes. The first pass counts rows without a tax ID in the vault and skips them.
                // The second pass skips rows that have one. In any other step nothing is skipped
                // here.
                if (((DateTime)aus.datum).Year >= 2023 && elsterConfig.SplitBescheinigungenOhneIdent)
                {
                    if ((mitarbeiterdatum.SteuerIdent ?? "") == "")
                    {
                        if (vault.Step == Vault.EnumStep.First)
                        {
                            vault.AddMissingId();
                            continue;
                        }
                    }
                    else if (vault.Step == Vault.EnumStep.Second)
                    {
                        continue;
                    }
                }
                // The warning only informs the user. The name itself is cut when the employer
                // element is built further down.
                if (mitarbeiterdatum.SchuldnerName.Trim().Length > 60 && firstWarn)
                {
                    resultHandler("Der Schuldnername ist zu lang. Er wird auf 60 Zeichen gekürzt!");
                    firstWarn = false;
                }
                // `bundeslandZustFa` starts as an empty string, so the first processed row opens
                // the first block. When a later row has a different code, the finished list is
                // closed into a block addressed to the previous state, and a new list is started.
                if (bundeslandZustFa != mitarbeiterdatum.BundeslandElsterKuerzel)
                {
                    if (lstbs != null)
                    {
                        // The header receives the ticket first and the counter then moves on. The
                        // same header is built once more after the loop for the last open block.
                        Nutzdatenblock nutzdatenblock2 = new Nutzdatenblock();
                        nutzdatenblock2.NutzdatenHeader = new NutzdatenHeader
                        {
                            DatenLieferant = elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail,
                            version = NutzdatenHeaderVersion.Item11,
                            NutzdatenTicket = (nutzdatenTicket++).ToString(),
                            Hersteller = new NDH_HerstellerCType
                            {
                                ProduktName = ElsterKonstanten.PRODUCT_NAME,
                                ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                            },
                            Empfaenger = new NDH_Empfaenger
                            {
                                id = EmpfaengerIDS.L,
                                Value = bundeslandZustFa
                            },
                            Zusatz = new NDH_ZusatzCType
                            {
                                Info = new string[]
                                {
                                    memo
                                }
                            }
                        };
                        nutzdatenblock2.Nutzdaten = new Nutzdaten
                        {
                            Items = lstbs.ToArray()
                        };
                        nutzdatenblock = nutzdatenblock2;
                        nutzdatenblocks.Add(nutzdatenblock);
                    }
                    lstbs = new List<Lohnsteuerbescheinigung>();
                    bundeslandZustFa = mitarbeiterdatum.BundeslandElsterKuerzel;
                    // A state code that is still null stops the run right after the previous block
                    // was closed. Nothing built so far is saved.
                    if (bundeslandZustFa == null)
                    {
                        resultHandler("Für Mitarbeiter (Personalnummer)" + mitarbeiterdatum.MitarbeiterPersonalnummer + "(" + mitarbeiterdatum.MitarbeiterNachname
                            + ") konnte kein Bundesland zugeordnet werden. Prüfen Sie Ort/PLZ!");
                        return;
                    }
                }
                if (steuerNr == null)
                {
                    // Only `SchuldnerSteuernummer` is tested for emptiness here, while the value
                    // actually used is `SchuldnerSteuernummerElster`.
                    if (mitarbeiterdatum.SchuldnerSteuernummer == null || mitarbeiterdatum.SchuldnerSteuernummer == "")
                    {
                        resultHandler("Bitte Steuernummer (nach Eröffnung) in den Abrechnungsdaten pflegen!");
                        return;
                    }
                    steuerNr = mitarbeiterdatum.SchuldnerSteuernummerElster.Trim();
                    buFa = mitarbeiterdatum.FinanzamtBufa;
                    // For Hessen the tax office number is "26" plus characters 4–5 of the number,
                    // and the first three characters are replaced by "26". Example: "1234567890"
                    // gives tax office number "2645" and number "264567890".
                    if (mitarbeiterdatum.Bundesland == "Hessen")
                    {
                        buFa = "26" + steuerNr.Substring(3, 2);
                        steuerNr = "26" + steuerNr.Substring(3, steuerNr.Length - 3);
                    }
                    // A "0" is inserted after the fourth character, so "264567890" becomes
                    // "2645067890". This needs at least four characters, and at least five for
                    // Hessen above. The result must pass both ERiC checks, or the run stops.
                    steuerNr = steuerNr.Substring(0, 4) + "0" + steuerNr.Substring(4, steuerNr.Length - 4);
                    eric_fehlercode fehlercode = eric.CheckBuFaNummer(steuerNr);
                    if (fehlercode != eric_fehlercode.ERIC_OK)
                    {
                        resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (nach Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                        return;
                    }
                    fehlercode = eric.PruefeSteuernummer(steuerNr);
                    if (fehlercode != eric_fehlercode.ERIC_OK)
                    {
                        resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (nach Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                        return;
                    }
                    txElsterLogSent.Steuernummer = steuerNr;
                }
                Lohnsteuerbescheinigung lohnsteuerbescheinigung = new Lohnsteuerbescheinigung();
                Besteuerungsgrundlagen besteuerungsgrundlagen = new Besteuerungsgrundlagen();
                // When splitting is on, certificates without a tax ID are accepted by their own
                // check, because that pass handles them separately.
                lohnsteuerbescheinigung.CheckIfSteuerIdentIsGiven = !elsterConfig.SplitBescheinigungenOhneIdent;
                LohnsteuerbescheinigungDauer lohnsteuerbescheinigungDauer = new LohnsteuerbescheinigungDauer();
                // The period covers the whole calendar month of the payout date. For a date on the
                // 15th, 14 days are subtracted to reach the 1st, and one month later minus one day
                // gives the last day. The days are kept as "ddMM", for example "0103" and "3103"
                // for March.
                DateTime zeitraumVon = ((DateTime)aus.datum).AddDays((aus.datum.Value.Day - 1) * -1);
                DateTime zeitraumBis = zeitraumVon.AddMonths(1).AddDays(-1.0);
                lohnsteuerbescheinigungDauer.Anfang = zeitraumVon.ToString("ddMM");
                lohnsteuerbescheinigungDauer.Ende = zeitraumBis.ToString("ddMM");
                // Only the years 2016 to 2024 have a schema version. Any other year stops the
                // whole run at the first row that reaches this switch, after the vault total was
                // already raised.
                switch (steuerjahr)
                {
                    case "2016":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2016;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item201601;
                        break;
                    case "2017":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2017;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item201701;
                        break;
                    case "2018":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2018;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item201801;
                        break;
                    case "2019":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2019;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item201901;
                        break;
                    case "2020":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2020;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item202001;
                        break;
                    case "2021":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2021;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item202101;
                        break;
                    case "2022":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2022;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item202201;
                        break;
                    case "2023":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2023;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item202301;
                        break;
                    case "2024":
                        lohnsteuerbescheinigungDauer.jahr = LohnsteuerbescheinigungJahr.Item2024;
                        lohnsteuerbescheinigung.version = LohnsteuerbescheinigungVersion.Item202401;
                        break;
                    default:
                        resultHandler("Ungültiges Steuerjahr!");
                        return;
                }
                // `Items` and `ItemsElementName` are parallel arrays: index 0 is the last name and
                // index 1 the first name. Both must keep the same order and length.
                object[] items = new object[]
                {
                    mitarbeiterdatum.MitarbeiterNachname.Trim(),
                    mitarbeiterdatum.MitarbeiterVorname.Trim()
                };
                ItemsChoiceType[] itemsElementName = new ItemsChoiceType[]
                {
                    ItemsChoiceType.Name,
                    ItemsChoiceType.Vorname
                };
                PersonFamilienname personFamilienname = new PersonFamilienname
                {
                    Items = items,
                    ItemsElementName = itemsElementName
                };
                ElsterAdresse elsterAdresse = new ElsterAdresse();
                // Spaces are removed from the house number before the street and number are joined
                // and split again into street, number and suffix. Number and suffix are only set
                // when they are not empty.
                AdressStrasseHandler adressStrasseHandler = new AdressStrasseHandler(mitarbeiterdatum.MitarbeiterStrasse + " " + mitarbeiterdatum.MitarbeiterHausnummer.Replace(" ", ""));
                elsterAdresse.Str = adressStrasseHandler.Str.Trim();
                if (adressStrasseHandler.Hnr.Trim() != "")
                {
                    elsterAdresse.Hausnummer = adressStrasseHandler.Hnr;
                }
                if (adressStrasseHandler.HnrZusatz != "")
                {
                    elsterAdresse.HNrZusatz = adressStrasseHandler.HnrZusatz;
                }
                elsterAdresse.Ort = mitarbeiterdatum.MitarbeiterOrt.Trim();
                // Only "DE" uses a plain domestic postal code. Every other country code gets a
                // foreign postal code that carries the country code.
                if (mitarbeiterdatum.MitarbeiterLand != "DE")
                {
                    // For Portugal, a postal code that is not 8 characters long is completed from
                    // the town field. The first three characters of the town must be digits and
                    // become the code suffix, as in "1000" plus "-123". The town then starts at
                    // character 5, which skips one separator. A town shorter than 4 characters, or
                    // one not starting with 3 digits, stops the run.
                    if (mitarbeiterdatum.MitarbeiterLand == "P" && mitarbeiterdatum.MitarbeiterPLZ.Length != 8)
                    {
                        if (mitarbeiterdatum.MitarbeiterOrt.Length < 4)
                        {
                            resultHandler("Mitarbeiter " + mitarbeiterdatum.MitarbeiterPersonalnummer + " Ungültige PLZ (Portugal)!");
                            return;
                        }
                        int plzZusatz;
                        if (!int.TryParse(mitarbeiterdatum.MitarbeiterOrt.Substring(0, 3), out plzZusatz))
                        {
                            resultHandler("Mitarbeiter " + mitarbeiterdatum.MitarbeiterPersonalnummer + " Ungültige PLZ (Portugal)!");
                            return;
                        }
                        elsterAdresse.PLZ = new AuslandsPLZ
                        {
                            laenderkennzeichen = mitarbeiterdatum.MitarbeiterLand,
                            Value = mitarbeiterdatum.MitarbeiterPLZ + "-" + mitarbeiterdatum.MitarbeiterOrt.Substring(0, 3)
                        };
                        elsterAdresse.Ort = mitarbeiterdatum.MitarbeiterOrt.Substring(4).Trim();
                    }
                    else
                    {
                        elsterAdresse.PLZ = new AuslandsPLZ
                        {
                            laenderkennzeichen = mitarbeiterdatum.MitarbeiterLand,
                            Value = mitarbeiterdatum.MitarbeiterPLZ
                        };
                    }
                }
                else
                {
                    elsterAdresse.PLZ = mitarbeiterdatum.MitarbeiterPLZ;
                }
                Person person = new Person();
                // Any non-null value other than "M" (in any case) becomes W. A null value becomes
                // X.
                if (mitarbeiterdatum.MitarbeiterGeschlecht != null)
                {
                    person.geschlecht = ((mitarbeiterdatum.MitarbeiterGeschlecht.ToUpper() == "M") ? PersonGeschlecht.M : PersonGeschlecht.W);
                }
                else
                {
                    person.geschlecht = PersonGeschlecht.X;
                }
                person.Geburtsdatum = mitarbeiterdatum.MitarbeiterGeburtsdatum.ToString("yyyyMMdd");
                person.Adresse = elsterAdresse;
                person.Familienname = personFamilienname;
                if (mitarbeiterdatum.MitarbeiterTitel != null && mitarbeiterdatum.MitarbeiterTitel.Trim() != "")
                {
                    person.Familienname.Titel = mitarbeiterdatum.MitarbeiterTitel;
                }
                PersonAllgemein personAllgemein = new PersonAllgemein
                {
                    Ordnungsmerkmal = mitarbeiterdatum.MitarbeiterPersonalnummer.Trim(),
                    Person = person
                };
                // Payouts before 2023 carry an ETIN built from the person data. Later ones do not,
                // and the logged `eTin` is computed from `person` either way.
                if (((DateTime)aus.datum).Year < 2023)
                {
                    personAllgemein.ETIN = person.ETIN();
                }
                if (mitarbeiterdatum.SteuerIdent != null && mitarbeiterdatum.SteuerIdent.Trim() != "")
                {
                    personAllgemein.IdNr = mitarbeiterdatum.SteuerIdent.Trim();
                }
                BesteuerungsmerkmaleELStAM besteuerungsmerkmaleELStAM = new BesteuerungsmerkmaleELStAM
                {
                    gueltig_ab = new DateTime(zeitraumVon.Year, zeitraumVon.Month, zeitraumVon.Day),
                    Steuerklasse = new BesteuerungsmerkmaleELStAMSteuerklasse()
                };
                besteuerungsmerkmaleELStAM.Steuerklasse.Value = mitarbeiterdatum.MitarbeiterSteuerklasse.ToString();
                // A factor is only written for class 4 and only when it lies strictly between 0
                // and 1. In all other cases the class value stands alone.
                if (mitarbeiterdatum.MitarbeiterSteuerklasse == 4 && mitarbeiterdatum.LstFaktor > 0.0 && mitarbeiterdatum.LstFaktor < 1.0)
                {
                    besteuerungsmerkmaleELStAM.Steuerklasse.faktor = Convert.ToDecimal(mitarbeiterdatum.LstFaktor);
                    besteuerungsmerkmaleELStAM.Steuerklasse.faktorSpecified = true;
                }
                decimal kinder = Convert.ToDecimal(mitarbeiterdatum.MitarbeiterKinder);
                // Class 6 gets no child allowance element.
                if (mitarbeiterdatum.MitarbeiterSteuerklasse != 6)
                {
                    besteuerungsmerkmaleELStAM.Kinder = new BesteuerungsmerkmaleELStAMKinder
                    {
                        Value = kinder
                    };
                }
                // Church tax data is written only when the employee's religion, derived from the
                // combined splitting value, is not null. The spouse's religion is added and
                // flagged only when it resolves too. The church tax amounts further down depend on
                // these two outcomes.
                if (BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter(mitarbeiterdatum.MitarbeiterKonfessionSplitting) != null)
                {
                    besteuerungsmerkmaleELStAM.Kirchensteuerabzug = new BesteuerungsmerkmaleELStAMKirchensteuerabzug
                    {
                        konfession = BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter(mitarbeiterdatum.MitarbeiterKonfessionSplitting).Value
                    };
                    if (BesteuerungsmerkmaleELStAM.KonfessionEhegatte(mitarbeiterdatum.MitarbeiterKonfessionSplitting) == null)
                    {
                        besteuerungsmerkmaleELStAM.Kirchensteuerabzug.ehegkonfessionSpecified = false;
                    }
                    else
                    {
                        besteuerungsmerkmaleELStAM.Kirchensteuerabzug.ehegkonfession = BesteuerungsmerkmaleELStAM.KonfessionEhegatte(mitarbeiterdatum.MitarbeiterKonfessionSplitting).Value;
                        besteuerungsmerkmaleELStAM.Kirchensteuerabzug.ehegkonfessionSpecified = true;
                    }
                }
                lohnsteuerbescheinigung.Allgemein = personAllgemein;
                lohnsteuerbescheinigung.art = LohnsteuerbescheinigungArt.ELStAM;
                lohnsteuerbescheinigung.Dauer = lohnsteuerbescheinigungDauer;
                lohnsteuerbescheinigung.Besteuerungsmerkmale = new BesteuerungsmerkmaleELStAM[]
                {
                    besteuerungsmerkmaleELStAM
                };
                // The KmId is year + "LST" + tax ID, or the ETIN when the ID is empty. After that
                // come period start, period end, tax number, personnel number, and the current
                // time to the minute as "yyyyMMddHHmm". From 2023 without an ID the ETIN is unset,
                // so "LST" is followed directly by the period.
                string kmid = "";
                if (personAllgemein.IdNr != null && personAllgemein.IdNr != "")
                {
                    kmid = steuerjahr + "LST" + personAllgemein.IdNr.Trim();
                }
                else
                {
                    kmid = steuerjahr + "LST" + personAllgemein.ETIN;
                }
                kmid = kmid + lohnsteuerbescheinigungDauer.Anfang + lohnsteuerbescheinigungDauer.Ende + steuerNr
                    + personAllgemein.Ordnungsmerkmal + DateTime.Now.ToString("yyyyMMddHHmm");
                // A row without an earlier KmId is sent as new. A row with one is sent as a
                // correction that references it.
                if (mitarbeiterdatum.kmID == null)
                {
                    lohnsteuerbescheinigung.Anweisung = new LohnsteuerbescheinigungAnweisung
                    {
                        art = LohnsteuerbescheinigungAnweisungArt.Neu,
                        KmId = kmid
                    };
                }
                else
                {
                    lohnsteuerbescheinigung.Anweisung = new LohnsteuerbescheinigungAnweisung
                    {
                        art = LohnsteuerbescheinigungAnweisungArt.Korrektur,
                        KmId = kmid,
                        RefKmId = mitarbeiterdatum.kmID
                    };
                    // The newly built KmId contains a timestamp to the minute, so it can only
                    // equal the stored reference when all parts match within the same minute.
                    // Outside developer mode this stops the run.
                    if (!ElsterKonstanten.DEVELOPER_MODE && lohnsteuerbescheinigung.Anweisung.KmId == lohnsteuerbescheinigung.Anweisung.RefKmId)
                    {
                        resultHandler("Korrekturen können nicht taggleich ausgeführt werden!");
                        return;
                    }
                }
                // The employer address uses the same parallel-array form: names and values are
                // added in matching order (street, number, suffix, town, then domestic or foreign
                // postal code). An empty number or suffix is left out of both lists. A null
                // country counts as domestic.
                AdressStrasseHandler schuldnerStrasse = new AdressStrasseHandler(mitarbeiterdatum.SchuldnerStrasse);
                List<ItemsArbeitgeberAdresse> adrNamedVal = new List<ItemsArbeitgeberAdresse>
                {
                    ItemsArbeitgeberAdresse.Str
                };
                if (schuldnerStrasse.Hnr != "")
                {
                    adrNamedVal.Add(ItemsArbeitgeberAdresse.Hausnummer);
                }
                if (schuldnerStrasse.HnrZusatz != "")
                {
                    adrNamedVal.Add(ItemsArbeitgeberAdresse.HNrZusatz);
                }
                adrNamedVal.Add(ItemsArbeitgeberAdresse.Ort);
                if (mitarbeiterdatum.SchuldnerLand == "DE" || mitarbeiterdatum.SchuldnerLand == null)
                {
                    adrNamedVal.Add(ItemsArbeitgeberAdresse.PLZ);
                }
                else
                {
                    adrNamedVal.Add(ItemsArbeitgeberAdresse.AuslandsPLZ);
                }
                List<object> adrVal = new List<object>();
                adrVal.Add(schuldnerStrasse.Str);
                if (schuldnerStrasse.Hnr != "")
                {
                    adrVal.Add(schuldnerStrasse.Hnr);
                }
                if (schuldnerStrasse.HnrZusatz != "")
                {
                    adrVal.Add(schuldnerStrasse.HnrZusatz);
                }
                adrVal.Add(mitarbeiterdatum.SchuldnerOrt);
                if (mitarbeiterdatum.SchuldnerLand == "DE" || mitarbeiterdatum.SchuldnerLand == null)
                {
                    adrVal.Add(mitarbeiterdatum.SchuldnerPLZ);
                }
                else
                {
                    adrVal.Add(new AuslandsPLZ
                    {
                        laenderkennzeichen = mitarbeiterdatum.SchuldnerLand,
                        Value = mitarbeiterdatum.SchuldnerPLZ
                    });
                }
                ArbeitgeberAdresse arbeitgeberAdresse = new ArbeitgeberAdresse
                {
                    ItemsElementName = adrNamedVal.ToArray(),
                    Items = adrVal.ToArray()
                };
                // The name is trimmed, cut to 60 characters, trimmed again, and then stripped of
                // dots. It can therefore end up shorter than 60 characters.
                Arbeitgeber arbeitgeber = new Arbeitgeber
                {
                    ArbGName = ((mitarbeiterdatum.SchuldnerName.Trim().Length > 60) ? mitarbeiterdatum.SchuldnerName.Trim().Substring(0, 60).Trim() : mitarbeiterdatum.SchuldnerName.Trim()).Replace(".", ""),
                    ArbGFANr = buFa,
                    ArbGFAName = mitarbeiterdatum.FinanzamtName.Trim(),
                    ArbGStNr = steuerNr,
                    Adresse = arbeitgeberAdresse
                };
                lohnsteuerbescheinigung.Besteuerungsgrundlagen = besteuerungsgrundlagen;
                besteuerungsgrundlagen.Arbeitgeber = arbeitgeber;
                // The amounts are converted to decimal as delivered, without rounding here.
                besteuerungsgrundlagen.BruttoArbLohn = Convert.ToDecimal(mitarbeiterdatum.Steuerbrutto);
                besteuerungsgrundlagen.LSteuer = Convert.ToDecimal(mitarbeiterdatum.Lst);
                besteuerungsgrundlagen.Soli = Convert.ToDecimal(mitarbeiterdatum.Soli);
                besteuerungsgrundlagen.ArbgAnteilRenVers = Convert.ToDecimal(mitarbeiterdatum.MitarbeiterRVAG);
                besteuerungsgrundlagen.ArbnAnteilRenVers = Convert.ToDecimal(mitarbeiterdatum.MitarbeiterRVAN);
                besteuerungsgrundlagen.StFreiGeKrankVers = Convert.ToDecimal(mitarbeiterdatum.STFreierAGZuschussGesetzKV);
                besteuerungsgrundlagen.StFreiPrKrankVers = Convert.ToDecimal(mitarbeiterdatum.STFreierAGZuschussPrivatKV);
                besteuerungsgrundlagen.StFreiGePflegeVers = Convert.ToDecimal(mitarbeiterdatum.STFreierAGZuschussPV);
                besteuerungsgrundlagen.ArbnAnteilKrankVers = Convert.ToDecimal(mitarbeiterdatum.KVAN);
                besteuerungsgrundlagen.ArbnAnteilPflegVers = Convert.ToDecimal(mitarbeiterdatum.PVAN);
                besteuerungsgrundlagen.ArbnAnteilArblVers = Convert.ToDecimal(mitarbeiterdatum.AVAN);
                // Each insurance amount is marked as
                // specified only from one cent upward, so zero or negative amounts are left out of
                // the XML. The amount fields themselves are always set.
                besteuerungsgrundlagen.ArbgAnteilRenVersSpecified = (besteuerungsgrundlagen.ArbgAnteilRenVers >= 0.01m);
                besteuerungsgrundlagen.ArbnAnteilRenVersSpecified = (besteuerungsgrundlagen.ArbnAnteilRenVers >= 0.01m);
                besteuerungsgrundlagen.StFreiGeKrankVersSpecified = (besteuerungsgrundlagen.StFreiGeKrankVers >= 0.01m);
                besteuerungsgrundlagen.StFreiPrKrankVersSpecified = (besteuerungsgrundlagen.StFreiPrKrankVers >= 0.01m);
                besteuerungsgrundlagen.StFreiGePflegeVersSpecified = (besteuerungsgrundlagen.StFreiGePflegeVers >= 0.01m);
                besteuerungsgrundlagen.ArbnAnteilKrankVersSpecified = (besteuerungsgrundlagen.ArbnAnteilKrankVers >= 0.01m);
                besteuerungsgrundlagen.ArbnAnteilPflegVersSpecified = (besteuerungsgrundlagen.ArbnAnteilPflegVers >= 0.01m);
                besteuerungsgrundlagen.ArbnAnteilArblVersSpecified = (besteuerungsgrundlagen.ArbnAnteilArblVers >= 0.01m);
                // The taxable pay for other calendar years is set to the full gross when the exit
                // year differs from the payout year, or when the row has `Sozialplan` 1. In both
                // cases the gross must be non-zero, and both conditions write the same value.
                if (mitarbeiterdatum.Austritt != null && mitarbeiterdatum.Steuerbrutto != 0.0)
                {
                    if (mitarbeiterdatum.Austritt.GetValueOrDefault().Year != aus.datum.Value.Year)
                    {
                        besteuerungsgrundlagen.StPflichtArbLohnMKalJahr = Convert.ToDecimal(mitarbeiterdatum.Steuerbrutto);
                        besteuerungsgrundlagen.StPflichtArbLohnMKalJahrSpecified = true;
                    }
                }
                if (mitarbeiterdatum.Sozialplan == 1 && mitarbeiterdatum.Steuerbrutto != 0.0)
                {
                    besteuerungsgrundlagen.StPflichtArbLohnMKalJahr = Convert.ToDecimal(mitarbeiterdatum.Steuerbrutto);
                    besteuerungsgrundlagen.StPflichtArbLohnMKalJahrSpecified = true;
                }
                // Employee church tax is written whenever a church tax element exists. The spouse
                // amount is written only when the spouse's religion was flagged as specified.
                if (besteuerungsmerkmaleELStAM.Kirchensteuerabzug != null)
                {
                    besteuerungsgrundlagen.ArbnKiSteuer = Convert.ToDecimal(mitarbeiterdatum.MitarbeiterKirchensteuerAN);
                    besteuerungsgrundlagen.ArbnKiSteuerSpecified = true;
                }
                if (besteuerungsmerkmaleELStAM.Kirchensteuerabzug != null && besteuerungsmerkmaleELStAM.Kirchensteuerabzug.ehegkonfessionSpecified)
                {
                    besteuerungsgrundlagen.EhegKiSteuer = Convert.ToDecimal(mitarbeiterdatum.MitarbeiterKirchensteuerEG);
                    besteuerungsgrundlagen.EhegKiSteuerSpecified = true;
                }
                // The certificate joins the list of the block that is still open, which belongs to
                // this row's state.
                lstbs.Add(lohnsteuerbescheinigung);
                // One log row per certificate keeps the employee data, the KmId and its reference.
                // `NutzdatenTicket` here is the ticket of the block that will contain this
                // certificate, because the counter only moves when a block is closed.
                txElsterSentLStBs txElsterSentLStBs = new txElsterSentLStBs
                {
                    tblPersonal_PK = mitarbeiterdatum.MitarbeiterPK,
                    Brutto = mitarbeiterdatum.Steuerbrutto,
                    Lohnsteuer = mitarbeiterdatum.Lst,
                    Soli = mitarbeiterdatum.Soli,
                    Steuerklasse = mitarbeiterdatum.MitarbeiterSteuerklasse.ToString(),
                    Kirchensteuermerkmale = mitarbeiterdatum.MitarbeiterKonfessionSplitting,
                    Kinderfreibeträge = mitarbeiterdatum.MitarbeiterKinder,
                    eTin = person.ETIN(),
                    Geburtsdatum = mitarbeiterdatum.MitarbeiterGeburtsdatum,
                    Name = mitarbeiterdatum.MitarbeiterNachname,
                    Vorname = mitarbeiterdatum.MitarbeiterVorname,
                    Strasse = mitarbeiterdatum.MitarbeiterStrasse,
                    Hausnummer = (elsterAdresse.Hausnummer ?? ""),
                    HausnummerZusatz = (elsterAdresse.HNrZusatz ?? ""),
                    PLZ = mitarbeiterdatum.MitarbeiterPLZ,
                    Ort = mitarbeiterdatum.MitarbeiterOrt,
                    Land = mitarbeiterdatum.MitarbeiterLand,
                    kmID = kmid,
                    refKmID = mitarbeiterdatum.kmID,
                    NutzdatenTicket = nutzdatenTicket,
                    ElsterBundesland = mitarbeiterdatum.BundeslandElsterKuerzel,
                    IdNr = mitarbeiterdatum.SteuerIdent,
                    Ordnungsmerkmal = mitarbeiterdatum.MitarbeiterPersonalnummer,
                    Finanzamt4stellig = mitarbeiterdatum.FinanzamtBufa,
                    Geschlecht = mitarbeiterdatum.MitarbeiterGeschlecht
                };
                elsterSentLstbs.Add(txElsterSentLStBs);
            }
            // `lstbs` is still null when no row was processed, for example because every row was
            // deselected or skipped in this pass. In that case nothing is validated, sent or
            // logged.
            if (lstbs != null)
            {
                // The last open block is closed the same way as inside the loop, so every
                // processed row ends up in exactly one block.
                Nutzdatenblock nutzdatenblock2 = new Nutzdatenblock();
                nutzdatenblock2.NutzdatenHeader = new NutzdatenHeader
                {
                    DatenLieferant = elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail,
                    version = NutzdatenHeaderVersion.Item11,
                    NutzdatenTicket = (nutzdatenTicket++).ToString(),
                    Hersteller = new NDH_HerstellerCType
                    {
                        ProduktName = ElsterKonstanten.PRODUCT_NAME,
                        ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                    },
                    Empfaenger = new NDH_Empfaenger
                    {
                        id = EmpfaengerIDS.L,
                        Value = bundeslandZustFa
                    },
                    Zusatz = new NDH_ZusatzCType
                    {
                        Info = new string[]
                        {
                            memo
                        }
                    }
                };
                nutzdatenblock2.Nutzdaten = new Nutzdaten
                {
                    Items = lstbs.ToArray()
                };
                nutzdatenblock = nutzdatenblock2;
                nutzdatenblocks.Add(nutzdatenblock);
                StringBuilder stringBuilder = new StringBuilder();
                // Every certificate in every block is checked, and all error texts are collected
                // before deciding. Any error stops the run, so nothing is sent or logged.
                foreach (Nutzdatenblock nd in nutzdatenblocks)
                {
                    foreach (Lohnsteuerbescheinigung lstbd in nd.Nutzdaten.Items)
                    {
                        if (!lstbd.check(false))
                        {
                            stringBuilder.Append(lstbd.Fehlermeldungen());
                        }
                    }
                }
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("\nEs wurde keine Meldung erzeugt!");
                    resultHandler(stringBuilder.ToString());
                    return;
                }
                // In the second pass the log is marked done. Its status points to the first pass's
                // log key, which was stored in the vault after that pass saved.
                if (vault.Step == Vault.EnumStep.Second)
                {
                    txElsterLogSent.erledigt = true;
                    txElsterLogSent.SendeStatus = "midref=" + vault.Reference;
                }
                datenTeil = new DatenTeil();
                datenTeil.Nutzdatenblock = nutzdatenblocks.ToArray();
                string elsterLohnNamespace = getElsterLohnNamespace(steuerjahr);
                // The serializer writes a placeholder namespace, which is replaced by the
                // namespace for the tax year. The root tag with its xsi and xsd declarations is
                // then replaced by a bare `<DatenTeil>`, and this only works if the text matches
                // exactly.
                string xmltext = GetSerialized(datenTeil).Replace("www.elsterlohn.de/20yy-0x/XMLSchema", elsterLohnNamespace);
                xmltext = xmltext.Replace("<DatenTeil xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<DatenTeil>");
                string transferXml;
                string fehlertext;
                // The test marker is passed only when testing is on. Otherwise null is passed,
                // while the log stores "000000000" in that case.
                eric_fehlercode fehlercode = eric.CreateTH(xmltext, "ElsterLohn", "LStB", "send-Auth", elsterConfig.Testmarker ? "220000000" : null, ElsterKonstanten.HERSTELLER_ID, elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail, ElsterKonstanten.PRODUCT_VERSION_FRONTEND, publicKey, out transferXml, out fehlertext);
                // A failed header ends the run after closing ERiC, and no log is saved.
                if (fehlercode != eric_fehlercode.ERIC_OK)
                {
                    resultHandler("Fehler im ERIC-Modul beim Erstellen des Transferheaders Fehlernummer: " + fehlercode.ToString() + " Fehlertext:" + fehlertext + "\nEs wurde keine Meldung erzeugt!");
                    Eric.CloseEric();
                    return;
                }
                // The transfer header is checked against the schema, and the outcome decides the
                // log error code.
                fehlercode = eric.CheckXML("ElsterLohn", transferXml, out fehlertext);
                switch (fehlercode)
                {
                    case eric_fehlercode.ERIC_OK:
                        txElsterLogSent.ElsterXml = transferXml;
                        txElsterLogSent.ErrCode = 0;
                        break;
                    case eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR:
                        txElsterLogSent.ErrCode = 109;
                        resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR.ToString());
                        break;
                    case eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT:
                        txElsterLogSent.ErrCode = 109;
                        resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT.ToString());
                        break;
                    case eric_fehlercode.ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER:
                    {
                        // On a schema error the transfer XML is written to a dump file in the home
                        // folder. The file is named by the current day and replaced if it already
                        // exists. The message is shown only outside the second pass. The log keeps
                        // the XML with error code 100 and is still saved.
                        string datum = DateTime.Now.ToString("yyyy-MM-dd");
                        string dumpFile = ElsterConfig.getElsterHomePath() + "\\LstBDump_" + datum + ".xml";
                        if (File.Exists(dumpFile))
                        {
                            File.Delete(dumpFile);
                        }
                        writeXMLStringToFile(transferXml, dumpFile, "UTF-8");
                        string readableValidationResult = GetReadableValidationResult(fehlertext, transferXml);
                        stringBuilder.Append("\n\nValidierungsfehler\n" + readableValidationResult + "\nAusführlicher Fehlertext:\n" + fehlertext);
                        if (vault.Step != Vault.EnumStep.Second)
                        {
                            resultHandler(stringBuilder.ToString());
                        }
                        txElsterLogSent.ElsterXml = transferXml;
                        txElsterLogSent.ErrCode = 100;
                        break;
                    }
                    // Any other ERiC error is reported to the user, and the log row is saved with
                    // error code 109 like the two unknown-error codes above, without an XML.
                    default:
                        resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + fehlercode.ToString() + " Fehlertext:" + fehlertext);
                        txElsterLogSent.ErrCode = 109;
                        break;
                }
            }
            else
            {
                return;
            }
            // ERiC is closed before saving. Only a failed header or an empty run skips this save,
            // so validation failures from ERiC are still logged with their error code.
            Eric.CloseEric();
            context.txElsterLogSent.Add(txElsterLogSent);
            try
            {
                // After a successful save in the first pass, the new log key becomes the vault
                // reference that the second pass writes into its status.
                context.SaveChanges();
                if (vault.Step == Vault.EnumStep.First)
                {
                    vault.Reference = txElsterLogSent.PK.ToString();
                }
            }
            catch (DbEntityValidationException ex2)
            {
                // For each failing entity one message is built. Replacing the quoted placeholders
                // inserts the type name, state, property and error text without quotes. Each
                // message is logged with the exception, and the exception is then rethrown to the
                // caller.
                foreach (DbEntityValidationResult dbEntityValidationResult in ex2.EntityValidationErrors)
                {
                    string message2 = "Entity of type \"{0}\" in state \"{1}\" has the following validation errors:";
                    message2 = message2.Replace("\"{0}\"", dbEntityValidationResult.Entry.Entity.GetType().Name);
                    message2 = message2.Replace("\"{1}\"", dbEntityValidationResult.Entry.State.ToString());
                    foreach (DbValidationError dbValidationError in dbEntityValidationResult.ValidationErrors)
                    {
                        string message3 = "- Property: \"{0}\", Error: \"{1}\"";
                        message3 = message3.Replace("\"{0}\"", dbValidationError.PropertyName);
                        message3 = message3.Replace("\"{1}\"", dbValidationError.ErrorMessage);
                        message2 = message2 + "\n" + message3;
                    }
                    ErrorLogger.GetErrorLogger().logUnexpectedException(ex2, message2);
                }
                throw;
            }
        }
    }
}
