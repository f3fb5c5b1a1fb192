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
        /// <summary>
        /// Builds one transfer of annual wage tax certificates for the payout `aus`, grouped into
        /// one data block per federal state, and writes one log row. It fails early with a message
        /// through `resultHandler` on a missing config, a query error, an empty result, a user
        /// cancel or invalid data. `vault` lets the same payout run in two passes. In the first
        /// pass, certificates without a tax ident are counted and left out. In the second pass,
        /// only those certificates are built, and the log row is linked to the first pass's row.
        /// </summary>
        public static void ErstelleLohnsteuerbescheinigung(tbl_ausschuettung aus, dbMainDevelopBraneZoEntities context, ElsterLStBesch.Vault vault)
        {
            // Employer tax number in the form ERiC expects. It stays null until the first
            // certificate that is processed, and is then reused for every later certificate.
            string text = null;
            string text2 = null;
            // Ticket number of the next data block. It starts at 1 and is incremented only when a
            // block is closed. While a block is being filled, it therefore equals that block's
            // ticket, and each log row takes that value.
            int num = 1;
            // Set to false after the first over-long employer-name warning, so the warning is
            // shown at most once per run.
            bool flag = true;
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
            // The same DLL path is passed as both the first and the second argument.
            Eric eric = Eric.GetEric(ericDLLPathVersion, ericDLLPathVersion, false);
            string pOZpublicKey = ElsterLStBesch.GetPOZpublicKey(eric, elsterConfig);
            Guid pk = aus.PK;
            List<spxElsterLStBsProxy> list;
            try
            {
                Database database = context.Database;
                // The test marker goes into the query so that the procedure can tell test rows
                // from live rows. The same two marker strings are written to the log row and
                // passed to `CreateTH`.
                string sql = "[spxElsterLSTBs] @pk, @testmarker";
                object[] array = new object[2];
                int num2 = 0;
                object obj = new SqlParameter("@pk", pk);
                array[num2] = obj;
                int num3 = 1;
                object obj2 = new SqlParameter("@testmarker", elsterConfig.Testmarker ? "220000000" : "000000000");
                array[num3] = obj2;
                list = database.SqlQuery<spxElsterLStBsProxy>(sql, array).ToList<spxElsterLStBsProxy>();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                resultHandler("Es ist ein Fehler aufgetreten - es wurden keine Bescheinigungen erstellt!");
                return;
            }
            if (list.Count == 0)
            {
                resultHandler("Für diese Ausschüttung sind keine Bescheinigungen zu erstellen!");
                return;
            }
            // Hands the ERiC tax-ident check to the certificate class. Its `check` calls further
            // down rely on this handler being set.
            Lohnsteuerbescheinigung.checkSteuerIdHandler = new Lohnsteuerbescheinigung.delegateCheckSteuerID((string s) => eric.PruefeSteuerId(s));
            // The four-digit payout year. It selects the schema version in the switch below, the
            // namespace used during serialization, and the prefix of each KmId.
            string text3 = ((DateTime)aus.datum).Year.ToString("0000");
            DatenTeil datenTeil = null;
            Nutzdatenblock nutzdatenblock = null;
            List<Lohnsteuerbescheinigung> list2 = null;
            txElsterLogSent txElsterLogSent = new txElsterLogSent();
            ObservableCollection<txElsterSentLStBs> observableCollection = new ObservableCollection<txElsterSentLStBs>();
            txElsterLogSent.tbl_ausschuettung = aus;
            txElsterLogSent.LSTB = true;
            txElsterLogSent.Testmarker = (elsterConfig.Testmarker ? "220000000" : "000000000");
            txElsterLogSent.SteuerJahr = new int?(((DateTime)aus.datum).Year);
            txElsterLogSent.SteuerMonat = new int?(((DateTime)aus.datum).Month);
            txElsterLogSent.txElsterSentLStBs = observableCollection;
            txElsterLogSent.PublicKey = pOZpublicKey;
            string memo = "Ausschüttung " + aus.paragraph;
            List<Nutzdatenblock> list3 = new List<Nutzdatenblock>();
            List<MeldungAnzeige> list4 = new List<MeldungAnzeige>();
            int num4 = 0;
            bool flag2 = false;
            // Rows without a state abbreviation get one derived from the employee's postal code.
            foreach (spxElsterLStBsProxy spxElsterLStBsProxy in list)
            {
                if (spxElsterLStBsProxy.BundeslandElsterKuerzel == null)
                {
                    spxElsterLStBsProxy.BundeslandElsterKuerzel = ElsterLStBesch.getBundeslandByPLZ(spxElsterLStBsProxy.MitarbeiterPLZ);
                    flag2 = true;
                }
            }
            // The blocks below are cut every time the state changes, so the rows must arrive
            // grouped by state. After postal-code fallbacks the grouping can break, so the list is
            // sorted again by state, surname and first name. Without fallbacks, the order from the
            // procedure is used as it is.
            if (flag2)
            {
                List<spxElsterLStBsProxy> list5 = (from x in list
                orderby x.BundeslandElsterKuerzel, x.MitarbeiterNachname, x.MitarbeiterVorname
                select x).ToList<spxElsterLStBsProxy>();
                list = list5;
            }
            using (List<spxElsterLStBsProxy>.Enumerator enumerator2 = list.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    spxElsterLStBsProxy proxy = enumerator2.Current;
                    MeldungAnzeige meldungAnzeige = new MeldungAnzeige();
                    meldungAnzeige.Mitarbeiter = proxy.MitarbeiterNachname + ", " + proxy.MitarbeiterVorname;
                    meldungAnzeige.Personalnummer = proxy.MitarbeiterPersonalnummer;
                    // A row with no previous `kmID` is a new certificate and is preselected. A row
                    // with a previous `kmID` is a correction: it starts unselected and is counted
                    // in `num4`.
                    if (proxy.kmID == null)
                    {
                        meldungAnzeige.selected = true;
                        meldungAnzeige.status = "Neu";
                    }
                    else
                    {
                        meldungAnzeige.selected = false;
                        meldungAnzeige.status = "Korrektur";
                        num4++;
                    }
                    list4.Add(meldungAnzeige);
                }
            }
            // The selection dialog opens only when at least one correction exists. With only new
            // certificates, everything is sent without asking.
            if (num4 > 0)
            {
                WindowMeldungenAnzeigen windowMeldungenAnzeigen = new WindowMeldungenAnzeigen(list4);
                windowMeldungenAnzeigen.ShowDialog();
                if (windowMeldungenAnzeigen.Canceled)
                {
                    resultHandler("Eingabe wurde abgebrochen!");
                    return;
                }
            }
            string uniqueIdentifierOfPerson = "";
            // Rows are matched to the dialog entries by personnel number. A row is skipped only if
            // an entry with its number was left unselected.
            foreach (spxElsterLStBsProxy spxElsterLStBsProxy2 in list)
            {
                if (num4 > 0)
                {
                    bool flag3 = false;
                    using (List<MeldungAnzeige>.Enumerator enumerator2 = list4.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            MeldungAnzeige meldungAnzeige2 = enumerator2.Current;
                            if (meldungAnzeige2.Personalnummer == spxElsterLStBsProxy2.MitarbeiterPersonalnummer && !meldungAnzeige2.selected)
                            {
                                flag3 = true;
                                break;
                            }
                        }
                    }
                    if (flag3)
                    {
                        continue;
                    }
                }
                // `TotalCount` counts every row that survives the selection, in both passes. This
                // includes rows that the two-pass split then skips.
                ElsterLStBesch.Vault vault2 = vault;
                int totalCount = vault2.TotalCount;
                vault2.TotalCount = totalCount + 1;
                // The two-pass split applies from payout year 2023 on, and only when it is enabled
                // in the config. In the first pass, rows without a tax ident are counted in the
                // vault and skipped. In the second pass, rows with a tax ident are skipped.
                // Outside the split, every row goes into one pass.
                if (((DateTime)aus.datum).Year >= 2023 && elsterConfig.SplitBescheinigungenOhneIdent)
                {
                    if ((spxElsterLStBsProxy2.SteuerIdent ?? "") == "")
                    {
                        if (vault.Step == ElsterLStBesch.Vault.EnumStep.First)
                        {
                            vault.AddMissingId();
                            continue;
                        }
                    }
                    else if (vault.Step == ElsterLStBesch.Vault.EnumStep.Second)
                    {
                        continue;
                    }
                }
                // The name is cut to 60 characters when the `Arbeitgeber` object is built further
                // down. This only tells the user about it.
                if (spxElsterLStBsProxy2.SchuldnerName.Trim().Length > 60 && flag)
                {
                    resultHandler("Der Schuldnername ist zu lang. Er wird auf 60 Zeichen gekürzt!");
                    flag = false;
                }
                // A change of state closes the current block. Its header is addressed to the state
                // being left, and it takes the next ticket number. Then a new certificate list
                // starts for the new state.
                if (uniqueIdentifierOfPerson != spxElsterLStBsProxy2.BundeslandElsterKuerzel)
                {
                    if (list2 != null)
                    {
                        Nutzdatenblock nutzdatenblock2 = new Nutzdatenblock();
                        nutzdatenblock2.NutzdatenHeader = new NutzdatenHeader
                        {
                            DatenLieferant = elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail,
                            version = NutzdatenHeaderVersion.Item11,
                            NutzdatenTicket = (num++).ToString(),
                            Hersteller = new NDH_HerstellerCType
                            {
                                ProduktName = ElsterKonstanten.PRODUCT_NAME,
                                ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                            },
                            Empfaenger = new NDH_Empfaenger
                            {
                                id = EmpfaengerIDS.L,
                                Value = uniqueIdentifierOfPerson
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
                            Items = list2.ToArray()
                        };
                        nutzdatenblock = nutzdatenblock2;
                        list3.Add(nutzdatenblock);
                    }
                    list2 = new List<Lohnsteuerbescheinigung>();
                    uniqueIdentifierOfPerson = spxElsterLStBsProxy2.BundeslandElsterKuerzel;
                    // The postal-code fallback can still leave a row without a state. Such a row
                    // cannot be addressed, so the whole run stops.
                    if (uniqueIdentifierOfPerson == null)
                    {
                        resultHandler(string.Concat(new string[]
                        {
                            "Für Mitarbeiter (Personalnummer)",
                            spxElsterLStBsProxy2.MitarbeiterPersonalnummer,
                            "(",
                            spxElsterLStBsProxy2.MitarbeiterNachname,
                            ") konnte kein Bundesland zugeordnet werden. Prüfen Sie Ort/PLZ!"
                        }));
                        return;
                    }
                }
                // The employer tax number and the tax office number are taken from the first
                // processed row only. Every certificate in the run shares them.
                if (text == null)
                {
                    if (spxElsterLStBsProxy2.SchuldnerSteuernummer == null || spxElsterLStBsProxy2.SchuldnerSteuernummer == "")
                    {
                        resultHandler("Bitte Steuernummer (nach Eröffnung) in den Abrechnungsdaten pflegen!");
                        return;
                    }
                    text = spxElsterLStBsProxy2.SchuldnerSteuernummerElster.Trim();
                    text2 = spxElsterLStBsProxy2.FinanzamtBufa;
                    // For Hessen, the tax office number becomes "26" plus the characters at
                    // positions 3–4 of the ELSTER tax number. The tax number itself is rebuilt as
                    // "26" followed by everything from position 3 onward.
                    if (spxElsterLStBsProxy2.Bundesland == "Hessen")
                    {
                        text2 = "26" + text.Substring(3, 2);
                        text = "26" + text.Substring(3, text.Length - 3);
                    }
                    // Inserts a "0" after the fourth character. The result is checked first as a
                    // tax office number and then as a tax number. Either check failing stops the
                    // run.
                    text = text.Substring(0, 4) + "0" + text.Substring(4, text.Length - 4);
                    eric_fehlercode eRIC_FEHLERCODE = eric.CheckBuFaNummer(text);
                    if (eRIC_FEHLERCODE != eric_fehlercode.ERIC_OK)
                    {
                        resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (nach Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                        return;
                    }
                    eRIC_FEHLERCODE = eric.PruefeSteuernummer(text);
                    if (eRIC_FEHLERCODE != eric_fehlercode.ERIC_OK)
                    {
                        resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (nach Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                        return;
                    }
                    txElsterLogSent.Steuernummer = text;
                }
                Lohnsteuerbescheinigung lohnsteuerbescheinigung = new Lohnsteuerbescheinigung();
                Besteuerungsgrundlagen besteuerungsgrundlagen = new Besteuerungsgrundlagen();
                LohnsteuerbescheinigungAnweisung lohnsteuerbescheinigungAnweisung = new LohnsteuerbescheinigungAnweisung();
                // When the two-pass split is enabled, a missing tax ident is not reported as an
                // error, because the second pass sends those certificates on purpose.
                lohnsteuerbescheinigung.CheckIfSteuerIdentIsGiven = !elsterConfig.SplitBescheinigungenOhneIdent;
                LohnsteuerbescheinigungDauer lohnsteuerbescheinigungDauer = new LohnsteuerbescheinigungDauer();
                // The period always covers the whole month of the payout date. For a payout on
                // 17.03.2024, the period starts on 01.03.2024 and ends on 31.03.2024, so `Anfang`
                // is "0103" and `Ende` is "3103". Leap years come out right: February 2024 ends on
                // "2902".
                DateTime dateTime = ((DateTime)aus.datum).AddDays((double)((aus.datum.Value.Day - 1) * -1));
                DateTime dateTime2 = dateTime.AddMonths(1).AddDays(-1.0);
                lohnsteuerbescheinigungDauer.Anfang = dateTime.ToString("ddMM");
                lohnsteuerbescheinigungDauer.Ende = dateTime2.ToString("ddMM");
                // Each supported year needs its own schema year and version. A year outside
                // 2016–2024 stops the run with "Ungültiges Steuerjahr!".
                switch (text3)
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
                object[] items = new object[]
                {
                    spxElsterLStBsProxy2.MitarbeiterNachname.Trim(),
                    spxElsterLStBsProxy2.MitarbeiterVorname.Trim()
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
                // Spaces inside the house number are removed before the address is split. This
                // way, a value like "12 a" is read as "12a" by the street parser.
                AdressStrasseHandler adressStrasseHandler = new AdressStrasseHandler(spxElsterLStBsProxy2.MitarbeiterStrasse + " " + spxElsterLStBsProxy2.MitarbeiterHausnummer.Replace(" ", ""));
                elsterAdresse.Str = adressStrasseHandler.Str.Trim();
                if (adressStrasseHandler.Hnr.Trim() != "")
                {
                    elsterAdresse.Hausnummer = adressStrasseHandler.Hnr;
                }
                if (adressStrasseHandler.HnrZusatz != "")
                {
                    elsterAdresse.HNrZusatz = adressStrasseHandler.HnrZusatz;
                }
                elsterAdresse.Ort = spxElsterLStBsProxy2.MitarbeiterOrt.Trim();
                if (spxElsterLStBsProxy2.MitarbeiterLand != "DE")
                {
                    // For Portugal, a postal code that is not 8 characters long is completed from
                    // the town field. The first three characters of the town must be digits and
                    // become the code suffix, as in "1000" plus "-123". The town then starts at
                    // character 5, which skips one separator. A town shorter than 4 characters, or
                    // one not starting with 3 digits, stops the run.
                    if (spxElsterLStBsProxy2.MitarbeiterLand == "P" && spxElsterLStBsProxy2.MitarbeiterPLZ.Length != 8)
                    {
                        if (spxElsterLStBsProxy2.MitarbeiterOrt.Length < 4)
                        {
                            resultHandler("Mitarbeiter " + spxElsterLStBsProxy2.MitarbeiterPersonalnummer + " Ungültige PLZ (Portugal)!");
                            return;
                        }
                        int plzZusatz;
                        if (!int.TryParse(spxElsterLStBsProxy2.MitarbeiterOrt.Substring(0, 3), out plzZusatz))
                        {
                            resultHandler("Mitarbeiter " + spxElsterLStBsProxy2.MitarbeiterPersonalnummer + " Ungültige PLZ (Portugal)!");
                            return;
                        }
                        elsterAdresse.PLZ = new AuslandsPLZ
                        {
                            laenderkennzeichen = spxElsterLStBsProxy2.MitarbeiterLand,
                            Value = spxElsterLStBsProxy2.MitarbeiterPLZ + "-" + spxElsterLStBsProxy2.MitarbeiterOrt.Substring(0, 3)
                        };
                        elsterAdresse.Ort = spxElsterLStBsProxy2.MitarbeiterOrt.Substring(4).Trim();
                    }
                    else
                    {
                        elsterAdresse.PLZ = new AuslandsPLZ
                        {
                            laenderkennzeichen = spxElsterLStBsProxy2.MitarbeiterLand,
                            Value = spxElsterLStBsProxy2.MitarbeiterPLZ
                        };
                    }
                }
                else
                {
                    elsterAdresse.PLZ = spxElsterLStBsProxy2.MitarbeiterPLZ;
                }
                Person person = new Person();
                // An employee with no gender recorded is reported as X. Any value other than M, in
                // any letter case, is reported as W.
                if (spxElsterLStBsProxy2.MitarbeiterGeschlecht != null)
                {
                    person.geschlecht = ((spxElsterLStBsProxy2.MitarbeiterGeschlecht.ToUpper() == "M") ? PersonGeschlecht.M : PersonGeschlecht.W);
                }
                else
                {
                    person.geschlecht = PersonGeschlecht.X;
                }
                person.Geburtsdatum = spxElsterLStBsProxy2.MitarbeiterGeburtsdatum.ToString("yyyyMMdd");
                person.Adresse = elsterAdresse;
                person.Familienname = personFamilienname;
                if (spxElsterLStBsProxy2.MitarbeiterTitel != null && spxElsterLStBsProxy2.MitarbeiterTitel.Trim() != "")
                {
                    person.Familienname.Titel = spxElsterLStBsProxy2.MitarbeiterTitel;
                }
                PersonAllgemein personAllgemein = new PersonAllgemein
                {
                    Ordnungsmerkmal = spxElsterLStBsProxy2.MitarbeiterPersonalnummer.Trim(),
                    Person = person
                };
                // From 2023 on, the eTIN is no longer set on the certificate. It is still computed
                // for the log row.
                if (((DateTime)aus.datum).Year < 2023)
                {
                    personAllgemein.ETIN = person.ETIN();
                }
                if (spxElsterLStBsProxy2.SteuerIdent != null && spxElsterLStBsProxy2.SteuerIdent.Trim() != "")
                {
                    personAllgemein.IdNr = spxElsterLStBsProxy2.SteuerIdent.Trim();
                }
                BesteuerungsmerkmaleELStAM besteuerungsmerkmaleELStAM = new BesteuerungsmerkmaleELStAM
                {
                    gueltig_ab = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day),
                    Steuerklasse = new BesteuerungsmerkmaleELStAMSteuerklasse()
                };
                besteuerungsmerkmaleELStAM.Steuerklasse.Value = spxElsterLStBsProxy2.MitarbeiterSteuerklasse.ToString();
                BesteuerungsmerkmaleELStAM besteuerungsmerkmaleELStAM2 = besteuerungsmerkmaleELStAM;
                // A tax factor is sent only for tax class 4, and only when it lies strictly
                // between 0 and 1.
                if (spxElsterLStBsProxy2.MitarbeiterSteuerklasse == 4 && spxElsterLStBsProxy2.LstFaktor > 0.0 && spxElsterLStBsProxy2.LstFaktor < 1.0)
                {
                    besteuerungsmerkmaleELStAM2.Steuerklasse.faktor = Convert.ToDecimal(spxElsterLStBsProxy2.LstFaktor);
                    besteuerungsmerkmaleELStAM2.Steuerklasse.faktorSpecified = true;
                }
                decimal value = Convert.ToDecimal(spxElsterLStBsProxy2.MitarbeiterKinder);
                // The child allowance count is left out for tax class 6.
                if (spxElsterLStBsProxy2.MitarbeiterSteuerklasse != 6)
                {
                    besteuerungsmerkmaleELStAM2.Kinder = new BesteuerungsmerkmaleELStAMKinder
                    {
                        Value = value
                    };
                }
                // Church tax data is added only when the employee's denomination can be read from
                // the split field. The spouse's denomination is marked as specified only when it
                // can be read too.
                if (BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter(spxElsterLStBsProxy2.MitarbeiterKonfessionSplitting) != null)
                {
                    besteuerungsmerkmaleELStAM2.Kirchensteuerabzug = new BesteuerungsmerkmaleELStAMKirchensteuerabzug
                    {
                        konfession = BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter(spxElsterLStBsProxy2.MitarbeiterKonfessionSplitting).Value
                    };
                    if (BesteuerungsmerkmaleELStAM.KonfessionEhegatte(spxElsterLStBsProxy2.MitarbeiterKonfessionSplitting) == null)
                    {
                        besteuerungsmerkmaleELStAM2.Kirchensteuerabzug.ehegkonfessionSpecified = false;
                    }
                    else
                    {
                        besteuerungsmerkmaleELStAM2.Kirchensteuerabzug.ehegkonfession = BesteuerungsmerkmaleELStAM.KonfessionEhegatte(spxElsterLStBsProxy2.MitarbeiterKonfessionSplitting).Value;
                        besteuerungsmerkmaleELStAM2.Kirchensteuerabzug.ehegkonfessionSpecified = true;
                    }
                }
                lohnsteuerbescheinigung.Allgemein = personAllgemein;
                lohnsteuerbescheinigung.art = LohnsteuerbescheinigungArt.ELStAM;
                lohnsteuerbescheinigung.Dauer = lohnsteuerbescheinigungDauer;
                lohnsteuerbescheinigung.Besteuerungsmerkmale = new BesteuerungsmerkmaleELStAM[]
                {
                    besteuerungsmerkmaleELStAM2
                };
                // KmId is built from the year, "LST", the tax ident (or the eTIN if there is
                // none), the period start and end, the employer tax number, the personnel number
                // and the current time to the minute. For example, "2024LST…" continues with
                // "0103", "3103", the tax number, the personnel number and "202403171530".
                string text6 = "";
                if (personAllgemein.IdNr != null && personAllgemein.IdNr != "")
                {
                    text6 = text3 + "LST" + personAllgemein.IdNr.Trim();
                }
                else
                {
                    text6 = text3 + "LST" + personAllgemein.ETIN;
                }
                text6 = string.Concat(new string[]
                {
                    text6,
                    lohnsteuerbescheinigungDauer.Anfang,
                    lohnsteuerbescheinigungDauer.Ende,
                    text,
                    personAllgemein.Ordnungsmerkmal,
                    DateTime.Now.ToString("yyyyMMddHHmm")
                });
                if (spxElsterLStBsProxy2.kmID == null)
                {
                    lohnsteuerbescheinigung.Anweisung = new LohnsteuerbescheinigungAnweisung
                    {
                        art = LohnsteuerbescheinigungAnweisungArt.Neu,
                        KmId = text6
                    };
                }
                else
                {
                    lohnsteuerbescheinigung.Anweisung = new LohnsteuerbescheinigungAnweisung
                    {
                        art = LohnsteuerbescheinigungAnweisungArt.Korrektur,
                        KmId = text6,
                        RefKmId = spxElsterLStBsProxy2.kmID
                    };
                    // The correction is refused when its new KmId equals the KmId it refers to,
                    // unless developer mode is on. Because the time stamp is part of the KmId,
                    // equality needs the same minute and identical data.
                    if (!ElsterKonstanten.DEVELOPER_MODE && lohnsteuerbescheinigung.Anweisung.KmId == lohnsteuerbescheinigung.Anweisung.RefKmId)
                    {
                        resultHandler("Korrekturen können nicht taggleich ausgeführt werden!");
                        return;
                    }
                }
                AdressStrasseHandler adressStrasseHandler2 = new AdressStrasseHandler(spxElsterLStBsProxy2.SchuldnerStrasse);
                // Element names and values are two parallel arrays. They must be filled under the
                // same conditions and in the same order, so that each name lines up with its
                // value.
                List<ItemsArbeitgeberAdresse> list6 = new List<ItemsArbeitgeberAdresse>
                {
                    ItemsArbeitgeberAdresse.Str
                };
                if (adressStrasseHandler2.Hnr != "")
                {
                    list6.Add(ItemsArbeitgeberAdresse.Hausnummer);
                }
                if (adressStrasseHandler2.HnrZusatz != "")
                {
                    list6.Add(ItemsArbeitgeberAdresse.HNrZusatz);
                }
                list6.Add(ItemsArbeitgeberAdresse.Ort);
                // A missing employer country is treated as Germany.
                if (spxElsterLStBsProxy2.SchuldnerLand == "DE" || spxElsterLStBsProxy2.SchuldnerLand == null)
                {
                    list6.Add(ItemsArbeitgeberAdresse.PLZ);
                }
                else
                {
                    list6.Add(ItemsArbeitgeberAdresse.AuslandsPLZ);
                }
                List<object> list7 = new List<object>();
                list7.Add(adressStrasseHandler2.Str);
                if (adressStrasseHandler2.Hnr != "")
                {
                    list7.Add(adressStrasseHandler2.Hnr);
                }
                if (adressStrasseHandler2.HnrZusatz != "")
                {
                    list7.Add(adressStrasseHandler2.HnrZusatz);
                }
                list7.Add(spxElsterLStBsProxy2.SchuldnerOrt);
                if (spxElsterLStBsProxy2.SchuldnerLand == "DE" || spxElsterLStBsProxy2.SchuldnerLand == null)
                {
                    list7.Add(spxElsterLStBsProxy2.SchuldnerPLZ);
                }
                else
                {
                    list7.Add(new AuslandsPLZ
                    {
                        laenderkennzeichen = spxElsterLStBsProxy2.SchuldnerLand,
                        Value = spxElsterLStBsProxy2.SchuldnerPLZ
                    });
                }
                ArbeitgeberAdresse arbeitgeberAdresse = new ArbeitgeberAdresse
                {
                    ItemsElementName = list6.ToArray(),
                    Items = list7.ToArray()
                };
                Arbeitgeber arbeitgeber = new Arbeitgeber
                {
                    ArbGName = ((spxElsterLStBsProxy2.SchuldnerName.Trim().Length > 60) ? spxElsterLStBsProxy2.SchuldnerName.Trim().Substring(0, 60).Trim() : spxElsterLStBsProxy2.SchuldnerName.Trim()).Replace(".", ""),
                    ArbGFANr = text2,
                    ArbGFAName = spxElsterLStBsProxy2.FinanzamtName.Trim(),
                    ArbGStNr = text,
                    Adresse = arbeitgeberAdresse
                };
                lohnsteuerbescheinigung.Besteuerungsgrundlagen = besteuerungsgrundlagen;
                besteuerungsgrundlagen.Arbeitgeber = arbeitgeber;
                besteuerungsgrundlagen.BruttoArbLohn = Convert.ToDecimal(spxElsterLStBsProxy2.Steuerbrutto);
                besteuerungsgrundlagen.LSteuer = Convert.ToDecimal(spxElsterLStBsProxy2.Lst);
                besteuerungsgrundlagen.Soli = Convert.ToDecimal(spxElsterLStBsProxy2.Soli);
                besteuerungsgrundlagen.ArbgAnteilRenVers = Convert.ToDecimal(spxElsterLStBsProxy2.MitarbeiterRVAG);
                besteuerungsgrundlagen.ArbnAnteilRenVers = Convert.ToDecimal(spxElsterLStBsProxy2.MitarbeiterRVAN);
                besteuerungsgrundlagen.StFreiGeKrankVers = Convert.ToDecimal(spxElsterLStBsProxy2.STFreierAGZuschussGesetzKV);
                besteuerungsgrundlagen.StFreiPrKrankVers = Convert.ToDecimal(spxElsterLStBsProxy2.STFreierAGZuschussPrivatKV);
                besteuerungsgrundlagen.StFreiGePflegeVers = Convert.ToDecimal(spxElsterLStBsProxy2.STFreierAGZuschussPV);
                besteuerungsgrundlagen.ArbnAnteilKrankVers = Convert.ToDecimal(spxElsterLStBsProxy2.KVAN);
                besteuerungsgrundlagen.ArbnAnteilPflegVers = Convert.ToDecimal(spxElsterLStBsProxy2.PVAN);
                besteuerungsgrundlagen.ArbnAnteilArblVers = Convert.ToDecimal(spxElsterLStBsProxy2.AVAN);
                // `new decimal(1, 0, 0, false, 2)` is 0.01. Each insurance amount is marked as
                // specified only from one cent upward, so zero or negative amounts are left out of
                // the XML. The amount fields themselves are always set.
                besteuerungsgrundlagen.ArbgAnteilRenVersSpecified = (besteuerungsgrundlagen.ArbgAnteilRenVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.ArbnAnteilRenVersSpecified = (besteuerungsgrundlagen.ArbnAnteilRenVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.StFreiGeKrankVersSpecified = (besteuerungsgrundlagen.StFreiGeKrankVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.StFreiPrKrankVersSpecified = (besteuerungsgrundlagen.StFreiPrKrankVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.StFreiGePflegeVersSpecified = (besteuerungsgrundlagen.StFreiGePflegeVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.ArbnAnteilKrankVersSpecified = (besteuerungsgrundlagen.ArbnAnteilKrankVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.ArbnAnteilPflegVersSpecified = (besteuerungsgrundlagen.ArbnAnteilPflegVers >= new decimal(1, 0, 0, false, 2));
                besteuerungsgrundlagen.ArbnAnteilArblVersSpecified = (besteuerungsgrundlagen.ArbnAnteilArblVers >= new decimal(1, 0, 0, false, 2));
                DateTime? austritt;
                // Taxable wage from earlier calendar years is reported only when the wage is not
                // zero and either the exit year differs from the payout year or the row is flagged
                // as a social plan payment. In both cases, the full taxable gross wage is
                // reported.
                if (spxElsterLStBsProxy2.Austritt != null && spxElsterLStBsProxy2.Steuerbrutto != 0.0)
                {
                    DateTime? dateTime3 = spxElsterLStBsProxy2.Austritt;
                    austritt = dateTime3;
                    int year = austritt.GetValueOrDefault().Year;
                    dateTime3 = aus.datum;
                    if (year != dateTime3.Value.Year)
                    {
                        besteuerungsgrundlagen.StPflichtArbLohnMKalJahr = Convert.ToDecimal(spxElsterLStBsProxy2.Steuerbrutto);
                        besteuerungsgrundlagen.StPflichtArbLohnMKalJahrSpecified = true;
                    }
                }
                if (spxElsterLStBsProxy2.Sozialplan == 1 && spxElsterLStBsProxy2.Steuerbrutto != 0.0)
                {
                    besteuerungsgrundlagen.StPflichtArbLohnMKalJahr = Convert.ToDecimal(spxElsterLStBsProxy2.Steuerbrutto);
                    besteuerungsgrundlagen.StPflichtArbLohnMKalJahrSpecified = true;
                }
                // Church tax for the employee is sent whenever a church tax deduction was built.
                // Church tax for the spouse is sent only when the spouse's denomination is
                // specified.
                if (besteuerungsmerkmaleELStAM2.Kirchensteuerabzug != null)
                {
                    besteuerungsgrundlagen.ArbnKiSteuer = Convert.ToDecimal(spxElsterLStBsProxy2.MitarbeiterKirchensteuerAN);
                    besteuerungsgrundlagen.ArbnKiSteuerSpecified = true;
                }
                if (besteuerungsmerkmaleELStAM2.Kirchensteuerabzug != null && besteuerungsmerkmaleELStAM2.Kirchensteuerabzug.ehegkonfessionSpecified)
                {
                    besteuerungsgrundlagen.EhegKiSteuer = Convert.ToDecimal(spxElsterLStBsProxy2.MitarbeiterKirchensteuerEG);
                    besteuerungsgrundlagen.EhegKiSteuerSpecified = true;
                }
                list2.Add(lohnsteuerbescheinigung);
                // One detail row is logged per certificate. It holds the new KmId, the referenced
                // KmId and the ticket of the block that the certificate lands in.
                txElsterSentLStBs txElsterSentLStBs = new txElsterSentLStBs
                {
                    tblPersonal_PK = spxElsterLStBsProxy2.MitarbeiterPK,
                    Brutto = spxElsterLStBsProxy2.Steuerbrutto,
                    Lohnsteuer = spxElsterLStBsProxy2.Lst,
                    Soli = spxElsterLStBsProxy2.Soli,
                    Steuerklasse = spxElsterLStBsProxy2.MitarbeiterSteuerklasse.ToString(),
                    Kirchensteuermerkmale = spxElsterLStBsProxy2.MitarbeiterKonfessionSplitting,
                    Kinderfreibeträge = spxElsterLStBsProxy2.MitarbeiterKinder,
                    eTin = person.ETIN(),
                    Geburtsdatum = spxElsterLStBsProxy2.MitarbeiterGeburtsdatum,
                    Name = spxElsterLStBsProxy2.MitarbeiterNachname,
                    Vorname = spxElsterLStBsProxy2.MitarbeiterVorname,
                    Strasse = spxElsterLStBsProxy2.MitarbeiterStrasse,
                    Hausnummer = (elsterAdresse.Hausnummer ?? ""),
                    HausnummerZusatz = (elsterAdresse.HNrZusatz ?? ""),
                    PLZ = spxElsterLStBsProxy2.MitarbeiterPLZ,
                    Ort = spxElsterLStBsProxy2.MitarbeiterOrt,
                    Land = spxElsterLStBsProxy2.MitarbeiterLand,
                    kmID = text6,
                    refKmID = spxElsterLStBsProxy2.kmID,
                    NutzdatenTicket = new int?(num),
                    ElsterBundesland = spxElsterLStBsProxy2.BundeslandElsterKuerzel,
                    IdNr = spxElsterLStBsProxy2.SteuerIdent,
                    Ordnungsmerkmal = spxElsterLStBsProxy2.MitarbeiterPersonalnummer,
                    Finanzamt4stellig = spxElsterLStBsProxy2.FinanzamtBufa,
                    Geschlecht = spxElsterLStBsProxy2.MitarbeiterGeschlecht
                };
                observableCollection.Add(txElsterSentLStBs);
            }
            // `list2` is still null when no row was processed, for example because every row was
            // deselected or skipped in this pass. In that case nothing is validated, sent or
            // logged.
            if (list2 != null)
            {
                // Closes the last open block. The loop closes a block only on a change of state,
                // so the last block must be closed here.
                Nutzdatenblock nutzdatenblock2 = new Nutzdatenblock();
                nutzdatenblock2.NutzdatenHeader = new NutzdatenHeader
                {
                    DatenLieferant = elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail,
                    version = NutzdatenHeaderVersion.Item11,
                    NutzdatenTicket = (num++).ToString(),
                    Hersteller = new NDH_HerstellerCType
                    {
                        ProduktName = ElsterKonstanten.PRODUCT_NAME,
                        ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                    },
                    Empfaenger = new NDH_Empfaenger
                    {
                        id = EmpfaengerIDS.L,
                        Value = uniqueIdentifierOfPerson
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
                    Items = list2.ToArray()
                };
                nutzdatenblock = nutzdatenblock2;
                list3.Add(nutzdatenblock);
                StringBuilder stringBuilder = new StringBuilder();
                // Every certificate is checked before anything is handed to ERiC. A single failure
                // stops the run and no transfer is created.
                foreach (Nutzdatenblock nutzdatenblock3 in list3)
                {
                    foreach (Lohnsteuerbescheinigung lohnsteuerbescheinigung2 in nutzdatenblock3.Nutzdaten.Items)
                    {
                        if (!lohnsteuerbescheinigung2.check(false))
                        {
                            stringBuilder.Append(lohnsteuerbescheinigung2.Fehlermeldungen());
                        }
                    }
                }
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("\nEs wurde keine Meldung erzeugt!");
                    resultHandler(stringBuilder.ToString());
                    return;
                }
                // The second pass marks the log row as done and links it to the first pass's log
                // row through the stored reference.
                if (vault.Step == ElsterLStBesch.Vault.EnumStep.Second)
                {
                    txElsterLogSent.erledigt = new bool?(true);
                    txElsterLogSent.SendeStatus = "midref=" + vault.Reference;
                }
                datenTeil = new DatenTeil();
                datenTeil.Nutzdatenblock = list3.ToArray();
                string elsterLohnNamespace = ElsterLStBesch.getElsterLohnNamespace(text3);
                // The serializer writes a placeholder namespace, which is swapped here for the
                // namespace of the tax year. The xsi and xsd declarations on the root element are
                // removed as well.
                string text7 = ElsterLStBesch.GetSerialized(datenTeil).Replace("www.elsterlohn.de/20yy-0x/XMLSchema", elsterLohnNamespace);
                text7 = text7.Replace("<DatenTeil xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<DatenTeil>");
                string text8;
                string text9;
                eric_fehlercode eRIC_FEHLERCODE = eric.CreateTH(text7, "ElsterLohn", "LStB", "send-Auth", elsterConfig.Testmarker ? "220000000" : null, ElsterKonstanten.HERSTELLER_ID, elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail, ElsterKonstanten.PRODUCT_VERSION_FRONTEND, pOZpublicKey, out text8, out text9);
                if (eRIC_FEHLERCODE != eric_fehlercode.ERIC_OK)
                {
                    resultHandler("Fehler im ERIC-Modul beim Erstellen des Transferheaders Fehlernummer: " + eRIC_FEHLERCODE.ToString() + " Fehlertext:" + text9 + "\nEs wurde keine Meldung erzeugt!");
                    Eric.CloseEric();
                    return;
                }
                // The transfer header is checked against the schema, and the outcome decides the
                // log error code.
                eRIC_FEHLERCODE = eric.CheckXML("ElsterLohn", text8, out text9);
                switch (eRIC_FEHLERCODE)
                {
                    case eric_fehlercode.ERIC_OK:
                        txElsterLogSent.ElsterXml = text8;
                        txElsterLogSent.ErrCode = new int?(0);
                        break;
                    case eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR:
                        txElsterLogSent.ErrCode = new int?(109);
                        resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR.ToString());
                        break;
                    case eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT:
                        txElsterLogSent.ErrCode = new int?(109);
                        resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT.ToString());
                        break;
                    // When schema validation fails, the generated XML is written to a dump file
                    // named after the current day, replacing any earlier dump from that day. In
                    // the second pass the message is not shown, but the XML and error code 100 are
                    // still logged.
                    case eric_fehlercode.ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER:
                    {
                        string text10 = DateTime.Now.ToString("yyyy-MM-dd");
                        string text11 = ElsterConfig.getElsterHomePath() + "\\LstBDump_" + text10 + ".xml";
                        if (File.Exists(text11))
                        {
                            File.Delete(text11);
                        }
                        ElsterLStBesch.writeXMLStringToFile(text8, text11, "UTF-8");
                        string readableValidationResult = ElsterLStBesch.GetReadableValidationResult(text9, text8);
                        stringBuilder.Append("\n\nValidierungsfehler\n" + readableValidationResult + "\nAusführlicher Fehlertext:\n" + text9);
                        if (vault.Step != ElsterLStBesch.Vault.EnumStep.Second)
                        {
                            resultHandler(stringBuilder.ToString());
                        }
                        txElsterLogSent.ElsterXml = text8;
                        txElsterLogSent.ErrCode = new int?(100);
                        break;
                    }
                    // Any other ERiC error is reported to the user, and the log row is saved with
                    // error code 109 like the two unknown-error codes above, without an XML.
                    default:
                        resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + eRIC_FEHLERCODE.ToString() + " Fehlertext:" + text9);
                        txElsterLogSent.ErrCode = new int?(109);
                        break;
                }
            }
            else
            {
                return;
            }
            // ERiC is closed before the log is saved, so a database error cannot keep the module
            // open.
            Eric.CloseEric();
            context.txElsterLogSent.Add(txElsterLogSent);
            try
            {
                context.SaveChanges();
                // After the first pass, the new log row's key is kept in the vault. The second
                // pass writes it into its log row as "midref=".
                if (vault.Step == ElsterLStBesch.Vault.EnumStep.First)
                {
                    vault.Reference = txElsterLogSent.PK.ToString();
                }
            }
            catch (DbEntityValidationException ex2)
            {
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
