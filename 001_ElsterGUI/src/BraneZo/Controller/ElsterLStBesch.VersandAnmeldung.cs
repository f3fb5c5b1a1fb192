/*
 * Sends stored wage-tax filings through the ERiC library, and builds the monthly wage-tax return
 * for a payout. SendeMeldung checks the log row's state, opens ERiC and the certificate, asks for
 * the PIN and then hands over to Sende. Sende transmits the stored XML and writes the ticket, the
 * answer and the status back onto the row, and SendeMeldung then saves it.
 * ErstelleLohnsteueranmeldung reads elster.xml and the procedure's rows, and ErstelleAnmeldung
 * builds the return, serializes it through GetSerializedAnmeldung, wraps it with the transfer
 * header and checks it. The caller then adds the row to the context and saves it. Both paths start
 * ERiC through Eric.GetEric, which keeps one shared instance, and call Eric.CloseEric after their
 * main ERiC work.
 */
using ElsterGUI.Model;
using BraneZo.Elster;
using BraneZo.EricModule;
using BraneZo.Helper;
using BraneZo.XmlDefs.Basis;
using BraneZo.XmlDefs.LstA;
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

// ELSTER VERSAND UND LOHNSTEUERANMELDUNG
namespace BraneZo.Controller
{
    public partial class ElsterLStBesch
    {
        /// <summary>
        /// Sends a prepared filing (certificates, cancellation or wage-tax return) with ERiC and
        /// stores the transfer ticket, the server's answer and the send status on the log row. A
        /// filing that was already sent, is deleted or has no valid XML (ErrCode other than 0) is
        /// refused before ERiC is loaded; the context is only used to save.
        /// </summary>
        public static void SendeMeldung(ElsterGUI.Model.txElsterLogSent sendungsprotokoll, ElsterGUI.Model.dbMainDevelopBraneZoEntities context)
        {
            // The checks run in this order, so a row that is both sent and deleted gets the
            // "already sent" message.
            if (sendungsprotokoll.gesendet)
            {
                resultHandler("Diese Meldung wurde bereits gesendet!");
                return;
            }
            if (sendungsprotokoll.deleted)
            {
                resultHandler("Diese Meldung wurde gelöscht und kann nicht gesendet werden!");
                return;
            }
            // A null ErrCode means the XML was never accepted by the check, so it is refused too.
            if (sendungsprotokoll.ErrCode != 0)
            {
                resultHandler("Diese Meldung ist fehlerhaft und kann nicht gesendet werden!");
                return;
            }

            eric_fehlercode fehler;
            ElsterConfig config = new ElsterConfig();
            config.readDefaultConfigFile();
            var dllpath = config.EricDLLPathVersion;
            // The ERiC folder from the config serves as both the plugin folder and the log folder,
            // with detailed logging off.
            Eric eric = Eric.GetEric(dllpath, dllpath, false);
            // The port is turned into text because the wrapper passes every proxy value to the
            // library as a UTF-8 string.
            eric.SetProxy(config.ProxyEnabled, config.ProxyAddress, config.ProxyPort.ToString());

            // Zertifikatshandle holen
            fehler = eric.GetHandleToCertificate(out uint handle, out uint serial, config.ZertifikatPfad);
            // An empty slot is only reported here; the method still goes on to read the PIN status
            // with whatever handle the call returned.
            if (fehler == eric_fehlercode.ERIC_CRYPT_E_P11_SLOT_EMPTY)
                resultHandler("Es ist kein Sicherheitsstick vorhanden!");
            // Key type 0 is passed unchanged to the library; any error reading the status ends the
            // send before the password is asked for.
            fehler = eric.GetPinStatus(handle, out uint pinstatus, 0);
            if (fehler != eric_fehlercode.ERIC_OK)
            {
                resultHandler("Status des Sicherheitsmediums konnte nicht ermittelt werden.");
                return;
            }
            // Only the blocked and last-try states stop the send here; every other status falls
            // through to the password prompt.
            switch (pinstatus)
            {
                case (uint)eric_pinstatus.ERIC_PIN_STATUS_BLOCKED:
                    {
                        resultHandler("Das Sicherheitsmedium ist gesperrt.");
                        return;
                    }
                case (uint)eric_pinstatus.ERIC_PIN_STATUS_LAST_RETRY:
                    {
                        resultHandler("Das Sicherheitsmedium wird bei nächster fehlerhafter Passworteingabe gesperrt!!!");
                        return;
                    }
            }
            passwordHandler(out string passwort);
            if (passwort == "")
            {
                resultHandler("Passworteingabe abgebrochen.");
                return;
            }
            // The handle and the PIN travel together in this one parameter object, which Sende
            // hands to BearbeiteVorgang; abrufCode stays null.
            eric_verschluesselungs_parameter chiffrierparameter = new eric_verschluesselungs_parameter()
            {
                version = 2,
                zertfikatHandle = handle,
                abrufCode = null,
                pin = passwort
            };

            // The certificate handle and the library are closed whatever Sende returns, and before
            // the database save, so a failing save does not keep ERiC open.
            bool gesendet = Sende(sendungsprotokoll, eric, chiffrierparameter);
            eric.CloseHandleToCertificate(handle);
            Eric.CloseEric();
            // On failure Sende has already shown the reason and left the row unchanged, so there
            // is nothing to save.
            if (!gesendet)
            {
                return;
            }
            try
            {
                // SaveChanges writes every pending change tracked by this context, not only this
                // row.
                context.SaveChanges();
            }
            catch (DbEntityValidationException dbEx)
            {
                // Each validation error wraps the previous exception, so the thrown exception
                // names the last error and its inner chain leads back to the first and then to
                // dbEx. Example: errors A then B give InvalidOperationException(B) →
                // InvalidOperationException(A) → dbEx.
                Exception raise = dbEx;
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        string message = string.Format("{0}:{1}",
                            validationErrors.Entry.Entity.ToString(),
                            validationError.ErrorMessage);
                        raise = new InvalidOperationException(message, raise);
                    }
                }
                throw raise;
            }
            // The ticket shown is the one Sende has just written onto the row.
            resultHandler("Die Meldung wurde gesendet. Transferticket: " + sendungsprotokoll.TransferTicket);
        }

        /// <summary>
        /// Sends the stored XML of the filing with the opened certificate and PIN and reads the
        /// server's answer. On success the transfer ticket, the answer and the send status are set
        /// and `gesendet` becomes true; on any error the ERiC text goes to `resultHandler`, the row
        /// stays unchanged and false is returned.
        /// </summary>
        internal static bool Sende(txElsterLogSent sendungsprotokoll, Eric eric, eric_verschluesselungs_parameter chiffrierparameter)
        {
            eric_fehlercode fehler;
            String msg, serverantwort;
            // The data kind is the one the filing was built with: the return as "LStA",
            // certificates and their cancellations as "LStB".
            string datenart = sendungsprotokoll.Anmeldung ? "LStA" : "LStB";
            // Only the send flag is set, with no print options, so the print parameter stays null.
            eric_bearbeitung_flag flags = eric_bearbeitung_flag.ERIC_SENDE;
            eric_druck_parameter druckparameter = null;

            // The library writes the answer's length into unmanaged memory. Four bytes are
            // allocated and set to zero, passed as a pointer, read back after the call, and then
            // freed.
            var responselength = 0;
            var lengthPtr = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(lengthPtr, responselength);
            fehler = eric.BearbeiteVorgang(sendungsprotokoll.ElsterXml, datenart, flags, druckparameter, chiffrierparameter, lengthPtr, out msg, out serverantwort);
            responselength = Marshal.ReadInt32(lengthPtr);
            Marshal.FreeHGlobal(lengthPtr);

            // A wrong PIN is caught before the general error branch and ends the send with a short
            // message and no ERiC text.
            if (fehler == eric_fehlercode.ERIC_CRYPT_E_PIN_WRONG)
            {
                resultHandler("PIN falsch - Abbruch!");
                return false;
            }

            string transferticket = null;
            string returncodeTH = null, fehlertextTH = null, fehlertexteNDH = null;
            // The answer is parsed only after a successful send, and fehler is reused, so a parse
            // failure takes the same error branch as a send failure.
            if (fehler == eric_fehlercode.ERIC_OK)
            {
                fehler = eric.GetErrormessagesFromXMLAnswer(serverantwort, out transferticket, out returncodeTH, out fehlertextTH, out fehlertexteNDH);
            }
            if (fehler != eric_fehlercode.ERIC_OK)
            {
                // After a failed send the TH texts are still null, and string concatenation turns
                // them into empty text.
                resultHandler("Die Meldung wurde nicht gesendet. Fehler im ERIC-Modul Fehlernummer: " + fehler.ToString()
                    + "\n" + eric.HoleFehlerText(fehler) + "\n" + msg + "\n" + fehlertextTH + "\n" + fehlertexteNDH);
                return false;
            }

            // The row changes only here, after both calls have succeeded; the caller saves it.
            sendungsprotokoll.TransferTicket = transferticket;
            sendungsprotokoll.ElsterXmlReceived = serverantwort;
            // Example: code "0" and text "OK" give "0 OK"; a null code leaves a leading space.
            sendungsprotokoll.SendeStatus = returncodeTH + " " + fehlertextTH;
            sendungsprotokoll.gesendet = true;
            return true;
        }

        /// <summary>
        /// Builds the wage-tax return (Lohnsteueranmeldung) for the month of the payout `aus`
        /// from the procedure spxElsterAnmeldungen, checks it with ERiC and writes one log row with
        /// one return line. Errors are reported through `resultHandler` as in the certificate job.
        /// </summary>
        public static void ErstelleLohnsteueranmeldung(ElsterGUI.Model.tbl_ausschuettung aus, ElsterGUI.Model.dbMainDevelopBraneZoEntities context)
        {
            // The home folder is created if it is missing, because the config file and the
            // validation dumps live there; a missing elster.xml still ends the job.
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
            // ERiC starts before the query because the public key is fetched with it; each return
            // below this point closes it again.
            Eric eric = Eric.GetEric(ericDLLPathVersion, ericDLLPathVersion, false);
            string publicKey = GetPOZpublicKey(eric, elsterConfig);
            List<spxElsterAnmeldungenProxy> anmeldungen;
            try
            {
                // The test marker goes into the query as in the certificate job.
                anmeldungen = context.Database.SqlQuery<spxElsterAnmeldungenProxy>("[spxElsterAnmeldungen] @pk, @testmarker",
                    new SqlParameter("@pk", aus.PK),
                    new SqlParameter("@testmarker", elsterConfig.Testmarker ? "220000000" : "000000000")).ToList();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // Any exception from the query produces one fixed message; the exception's own
                // text is not shown.
                resultHandler("Es ist ein Fehler aufgetreten - es wurde keine Anmeldung erstellt!");
                Eric.CloseEric();
                return;
            }
            // No rows means no return for this payout; when there are several rows, only the first
            // one is used.
            if (anmeldungen.Count == 0)
            {
                resultHandler("Für diese Ausschüttung ist keine Anmeldung zu erstellen!");
                Eric.CloseEric();
                return;
            }
            txElsterLogSent txElsterLogSent = ErstelleAnmeldung(aus, anmeldungen[0], eric, elsterConfig, publicKey);
            Eric.CloseEric();
            // A null result means ErstelleAnmeldung has already shown its message, so nothing is
            // added.
            if (txElsterLogSent == null)
            {
                return;
            }
            // The row is added even when its check failed, so failed builds are logged too;
            // SendeMeldung later refuses them because their ErrCode is not 0.
            context.txElsterLogSent.Add(txElsterLogSent);
            try
            {
                context.SaveChanges();
            }
            catch (DbEntityValidationException ex2)
            {
                // Validation errors are logged once for each failing entity and are not rethrown,
                // so the user sees no message for them.
                foreach (DbEntityValidationResult dbEntityValidationResult in ex2.EntityValidationErrors)
                {
                    string message2 = "Entity of type \"{0}\" in state \"{1}\" has the following validation errors:";
                    // Replace swaps the placeholder together with its quotes, so "Entity of type
                    // \"{0}\"" becomes "Entity of type txElsterLogSent", with the name unquoted.
                    message2 = message2.Replace("\"{0}\"", dbEntityValidationResult.Entry.Entity.GetType().Name);
                    message2 = message2.Replace("\"{1}\"", dbEntityValidationResult.Entry.State.ToString());
                    foreach (DbValidationError dbValidationError in dbEntityValidationResult.ValidationErrors)
                    {
                        string message3 = "- Property: \"{0}\", Error: \"{1}\"";
                        message3 = message3.Replace("\"{0}\"", dbValidationError.PropertyName);
                        message3 = message3.Replace("\"{1}\"", dbValidationError.ErrorMessage);
                        message2 = message2 + "\n" + message3;
                    }
                    // The entity's property lines have already been appended, so one log entry
                    // carries all of that entity's errors.
                    ErrorLogger.GetErrorLogger().logUnexpectedException(ex2, message2);
                }
            }
        }

        /// <summary>
        /// Builds the return from one procedure row, wraps it with the transfer header and checks
        /// it. Returns the unsaved log row with its return line, or null after a message when the
        /// year or the tax number cannot be used.
        /// </summary>
        internal static txElsterLogSent ErstelleAnmeldung(tbl_ausschuettung aus, spxElsterAnmeldungenProxy proxy, Eric eric, ElsterConfig elsterConfig, string publicKey)
        {
            // The payout's date is cast directly, so a payout without a date throws here rather
            // than getting a message.
            DateTime datum = (DateTime)aus.datum;
            lstaJahrSType jahr;
            // The year becomes a member name: "Item" followed by its four digits. A year with no
            // such member in lstaJahrSType stops the build.
            if (!Enum.TryParse<lstaJahrSType>("Item" + datum.Year.ToString("0000"), out jahr))
            {
                resultHandler("Ungültiges Steuerjahr!");
                return null;
            }
            if (proxy.Steuernummer == null || proxy.Steuernummer == "")
            {
                resultHandler("Bitte Steuernummer (nach Eröffnung) in den Abrechnungsdaten pflegen!");
                return null;
            }
            // Tax number as in the certificate job: the Hessen form, then a "0" after the fourth
            // character, checked as tax office number and as tax number.
            string steuernummer = proxy.SchuldnerSteuernummerElster.Trim();
            // Hessen example: "123456789012" becomes "26" + "456789012" = "26456789012", and the
            // step below turns that into "264506789012".
            if (proxy.Bundesland == "Hessen")
            {
                steuernummer = "26" + steuernummer.Substring(3, steuernummer.Length - 3);
            }
            // Example without the Hessen step: "123456789012" becomes "1234" + "0" + "56789012" =
            // "1234056789012".
            steuernummer = steuernummer.Substring(0, 4) + "0" + steuernummer.Substring(4, steuernummer.Length - 4);
            // Because of ||, the tax number check runs only when the tax office number check
            // passes, and either failure stops the build.
            if (eric.CheckBuFaNummer(steuernummer) != eric_fehlercode.ERIC_OK || eric.PruefeSteuernummer(steuernummer) != eric_fehlercode.ERIC_OK)
            {
                resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (nach Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                return null;
            }

            // The total is built from unrounded amounts and rounded only once for Kz83, so it can
            // differ from the rounded fields. For example, Lst 0.004 and Soli 0.004 each print
            // "0,00", but the total of 0.008 prints "0,01".
            double gesamtbetrag = proxy.Lst + proxy.Soli + proxy.k_61 + proxy.k_62 + proxy.k_63 + proxy.k_64 + proxy.k_65 + proxy.k_66
                + proxy.k_67 + proxy.k_68 + proxy.k_72 + proxy.k_73 + proxy.k_74 + proxy.k_76 + proxy.k_77 + proxy.k_78;
            // The month becomes a two-digit member name, so month 3 gives "Item03". Enum.Parse
            // throws if that member is missing. Lst and Soli are always written, while church tax
            // lines appear only when they are non-zero.
            lstaSteuerfallTypeLohnsteueranmeldung anmeldung = new lstaSteuerfallTypeLohnsteueranmeldung
            {
                Jahr = jahr,
                Zeitraum = (lstaZeitraumSType)Enum.Parse(typeof(lstaZeitraumSType), "Item" + datum.Month.ToString("00")),
                Steuernummer = steuernummer,
                Kz42 = Betrag(proxy.Lst),
                Kz49 = Betrag(proxy.Soli),
                Kz61 = BetragOhneNull(proxy.k_61),
                Kz62 = BetragOhneNull(proxy.k_62),
                Kz63 = BetragOhneNull(proxy.k_63),
                Kz64 = BetragOhneNull(proxy.k_64),
                Kz65 = BetragOhneNull(proxy.k_65),
                Kz66 = BetragOhneNull(proxy.k_66),
                Kz67 = BetragOhneNull(proxy.k_67),
                Kz68 = BetragOhneNull(proxy.k_68),
                Kz72 = BetragOhneNull(proxy.k_72),
                Kz73 = BetragOhneNull(proxy.k_73),
                Kz74 = BetragOhneNull(proxy.k_74),
                Kz76 = BetragOhneNull(proxy.k_76),
                Kz77 = BetragOhneNull(proxy.k_77),
                Kz78 = BetragOhneNull(proxy.k_78),
                Kz83 = Betrag(gesamtbetrag),
                Kz86 = proxy.AnzahlMitarbeiter.ToString()
            };
            // Any non-zero KorrekturMeldung marks the return as a correction; Kz10Specified is set
            // with Kz10 so that XmlSerializer writes the value.
            if (proxy.KorrekturMeldung != 0)
            {
                anmeldung.Kz10 = Kz10.Item1;
                anmeldung.Kz10Specified = true;
            }
            // The header's DatenLieferant is the name and email joined by ";", the same text later
            // passed to CreateTH.
            NutzdatenblockCType nutzdatenblock = new NutzdatenblockCType
            {
                NutzdatenHeader = new NutzdatenHeaderCType
                {
                    version = NutzdatenHeaderVersion.Item11,
                    NutzdatenTicket = "1",
                    // A return goes to the tax office: the four digits of its BuFa number
                    Empfaenger = new NDH_Empfaenger
                    {
                        id = EmpfaengerIDS.F,
                        Value = steuernummer.Substring(0, 4)
                    },
                    Hersteller = new NDH_HerstellerCType
                    {
                        ProduktName = ElsterKonstanten.PRODUCT_NAME,
                        ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                    },
                    DatenLieferant = elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail
                },
                Nutzdaten = new NutzdatenCType
                {
                    Anmeldungssteuern = new AnmeldungssteuernCType
                    {
                        art = "LStA",
                        version = datum.Year.ToString("0000"),
                        DatenLieferant = new DatenLieferantCType
                        {
                            Name = elsterConfig.DatenuebermittlerName,
                            Strasse = elsterConfig.DatenuebermittlerStrasse,
                            PLZ = elsterConfig.DatenuebermittlerPLZ,
                            Ort = elsterConfig.DatenuebermittlerOrt,
                            Telefon = elsterConfig.DatenuebermittlerTelefon,
                            Email = elsterConfig.DatenuebermittlerEmail
                        },
                        Erstellungsdatum = DateTime.Now.ToString("yyyyMMdd"),
                        Steuerfall = new lstaSteuerfallType { Lohnsteueranmeldung = anmeldung }
                    }
                }
            };

            // The row is not attached to any context here; ErrCode and ElsterXml are filled in by
            // the check below, and the year and month come from the payout's date.
            txElsterLogSent txElsterLogSent = new txElsterLogSent
            {
                tbl_ausschuettung = aus,
                Anmeldung = true,
                Testmarker = (elsterConfig.Testmarker ? "220000000" : "000000000"),
                SteuerJahr = datum.Year,
                SteuerMonat = datum.Month,
                PublicKey = publicKey,
                Steuernummer = steuernummer
            };
            // The line keeps the unrounded amounts, and only GesamtBetrag is rounded to two
            // places.
            txElsterLogSent.txElsterSentAnmeldungen.Add(new txElsterSentAnmeldungen
            {
                Lohnsteuer = proxy.Lst,
                Soli = proxy.Soli,
                KiSt61 = proxy.k_61,
                KiSt62 = proxy.k_62,
                KiSt63 = proxy.k_63,
                KiSt64 = proxy.k_64,
                KiSt65 = proxy.k_65,
                KiSt66 = proxy.k_66,
                KiSt67 = proxy.k_67,
                KiSt68 = proxy.k_68,
                KiSt72 = proxy.k_72,
                KiSt73 = proxy.k_73,
                KiSt74 = proxy.k_74,
                KiSt76 = proxy.k_76,
                KiSt77 = proxy.k_77,
                KiSt78 = proxy.k_78,
                GesamtBetrag = Math.Round(gesamtbetrag, 2),
                Anzahl = proxy.AnzahlMitarbeiter,
                SteuerMonat = datum.Month,
                SteuerJahr = datum.Year,
                KorrekturBuchung = proxy.KorrekturMeldung != 0
            });

            // The serialized block is the data part that CreateTH wraps with the transfer header.
            string datenteil = GetSerializedAnmeldung(nutzdatenblock);
            string transferXml;
            string validierung;
            // Test filings pass the test marker and live ones pass null; the public key fetched
            // for this run goes into the header.
            eric_fehlercode fehlercode = eric.CreateTH(datenteil, "ElsterAnmeldung", "LStA", "send-Auth", elsterConfig.Testmarker ? "220000000" : null, ElsterKonstanten.HERSTELLER_ID, elsterConfig.DatenuebermittlerName + ";" + elsterConfig.DatenuebermittlerEmail, ElsterKonstanten.PRODUCT_VERSION_FRONTEND, publicKey, out transferXml, out validierung);
            // The result of CheckXML on the wrapped XML decides the row's state below.
            fehlercode = eric.CheckXML("ElsterAnmeldung", transferXml, out validierung);
            switch (fehlercode)
            {
                case eric_fehlercode.ERIC_OK:
                    txElsterLogSent.ElsterXml = transferXml;
                    txElsterLogSent.ErrCode = 0;
                    break;
                // These two codes store ErrCode 109 without any XML.
                case eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR:
                case eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT:
                    txElsterLogSent.ErrCode = 109;
                    resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + fehlercode.ToString());
                    break;
                case eric_fehlercode.ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER:
                    {
                        // The dump is named by the day, so a later validation failure on the same
                        // day replaces the earlier file.
                        string dumpdatei = ElsterConfig.getElsterHomePath() + "\\LStADump_" + DateTime.Now.ToString("yyyy-MM-dd") + ".xml";
                        if (File.Exists(dumpdatei))
                        {
                            File.Delete(dumpdatei);
                        }
                        writeXMLStringToFile(transferXml, dumpdatei, "UTF-8");
                        resultHandler("\n\nValidierungsfehler\n" + GetReadableValidationResult(validierung, transferXml) + "\nAusführlicher Fehlertext:\n" + validierung);
                        // The failing XML is kept with ErrCode 100, and SendeMeldung refuses any
                        // non-zero code.
                        txElsterLogSent.ElsterXml = transferXml;
                        txElsterLogSent.ErrCode = 100;
                        break;
                    }
                // In this branch ErrCode and ElsterXml are left unset on the row.
                default:
                    resultHandler("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + fehlercode.ToString() + " Fehlertext:" + validierung);
                    break;
            }
            // The row is returned after every branch of the switch, so the caller stores it even
            // after a failed check.
            return txElsterLogSent;
        }

        /// <summary>
        /// Amount as the return writes it: two decimals with a comma.
        /// </summary>
        private static string Betrag(double betrag)
        {
            return Math.Round(betrag, 2).ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
        }

        /// <summary>
        /// Church tax amounts are left out of the return when they are zero.
        /// </summary>
        private static string BetragOhneNull(double betrag)
        {
            return Math.Round(betrag, 2) != 0 ? Betrag(betrag) : null;
        }

        /// <summary>
        /// The return's classes carry the v11 namespace, unlike DatenTeil, so the block is written
        /// with v11 as the default namespace (also for the header types it borrows from Basis) and
        /// put into a DatenTeil element without a namespace, as the certificate job sends it.
        /// </summary>
        private static string GetSerializedAnmeldung(NutzdatenblockCType nutzdatenblock)
        {
            // Giving v11 as the default namespace puts Nutzdatenblock and its unqualified members
            // into v11.
            XmlSerializer serializer = new XmlSerializer(typeof(NutzdatenblockCType), null, new Type[0], new XmlRootAttribute("Nutzdatenblock"), "http://www.elster.de/elsterxml/schema/v11");
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to v11 writes one xmlns declaration on Nutzdatenblock
            // instead of a generated prefix.
            namespaces.Add("", "http://www.elster.de/elsterxml/schema/v11");
            StringBuilder sb = new StringBuilder();
            // Fragment level and no declaration let the serializer write inside an element that is
            // already open, so the text starts with <DatenTeil> and has no <?xml?> line.
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                // DatenTeil is written before any namespace is in scope, so it stays without one.
                writer.WriteStartElement("DatenTeil");
                serializer.Serialize(writer, nutzdatenblock, namespaces);
                writer.WriteEndElement();
            }
            // Leaving the using block closes and flushes the writer, so the builder holds the
            // complete text here.
            return sb.ToString();
        }
    }
}
