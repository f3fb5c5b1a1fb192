/*
 * Creates an ELSTER wage-tax certificate cancellation for a submission that is already logged, and
 * records it as a new log entry. ErstelleLStBStorno reads elster.xml and opens the ERIC module. It
 * stops when a linked cancellation is already done or sent, and otherwise loads the rows to cancel
 * through the spxElsterLSTBsStorno procedure. Consecutive rows with the same trimmed state become
 * one Nutzdatenblock with its own ticket number, and each row also yields a txElsterSentLStBs
 * child record. ERIC wraps the serialized DatenTeil in a transfer header and checks it, and the
 * log is saved with an error code that describes the outcome.
 */
using ElsterGUI.Model;
using BraneZo.Elster;
using BraneZo.EricModule;
using BraneZo.XmlDefs.Basis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace BraneZo.Controller
{
    public partial class ElsterLStBesch
    {
        private static string getElsterLohnNamespace(string steuerjahr)
        {
            string retval = Convert.ToInt32(steuerjahr) < 2022
               ? $"www.elsterlohn.de/{ steuerjahr }-01/XMLSchema"
               : $"finkonsens.de/rms/elo/lstb/v{ steuerjahr }01";
            return retval;
        }



        /// <summary>
        /// Takes the log entry of the original submission. Its PK selects the rows to cancel and
        /// links the new entry through fk_log_storno. All user feedback goes through resultHandler,
        /// and no early return reaches SaveChanges, so nothing is added to txElsterLogSent on those
        /// paths.
        /// </summary>
        public static void ErstelleLStBStorno(txElsterLogSent sendungsprotokoll, dbMainDevelopBraneZoEntities context)
        {
            string sNutzbDT_Blatt = "";
            string sNutzbDT_BLOCK = "";
            string steuernummer = sendungsprotokoll.Steuernummer;
            eric_fehlercode ret;
            string curBundesland = "";
            int intTicketNr = 1;
            string sWorkingDir = System.IO.Path.GetDirectoryName(
                         System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            string elsterPath = ElsterConfig.getElsterHomePath();
            if (!Directory.Exists(elsterPath))
            {
                Directory.CreateDirectory(elsterPath);
            }

            var config = new ElsterConfig();
            // Without elster.xml the method reports and returns before ERIC is loaded, so this
            // path needs no CloseEric.
            if (File.Exists(elsterPath + @"\elster.xml"))
            {
                config.readXML(elsterPath + @"\elster.xml");
            }
            else
            {
                resultHandler.Invoke("Bitte zunächst die Konfigurationsdatei erstellen.");
                return;
            }


            string ericdpath = config.EricDLLPathVersion;

            Eric eric = Eric.GetEric(ericdpath, ericdpath, false);
            // The key fetched with this ERIC instance is stored in the new log entry and passed to
            // CreateTH, so both carry the same key.
            string publicKey = GetPOZpublicKey(eric, config);

            try
            {
                // An existing cancellation that is neither done nor sent does not block this one,
                // so another log entry is added. An error in this check stops the creation.
                txElsterLogSent vorhandenesStorno = context.txElsterLogSent
                    .Where(log => log.fk_log_storno == sendungsprotokoll.PK)
                    .FirstOrDefault();
                if (vorhandenesStorno != null)
                {
                    if (vorhandenesStorno.erledigt.GetValueOrDefault())
                    {
                        resultHandler.Invoke("Diese Meldung wurde bereits storniert!");
                        return;
                    }
                    if (vorhandenesStorno.gesendet)
                    {
                        resultHandler.Invoke("Es wurde bereits eine Stornomeldung erstellt und versandt!");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                resultHandler.Invoke("Es ist ein Fehler aufgetreten - es wurde keine Stornomeldung erstellt!\n" + ex.Message);
                Eric.CloseEric();
                return;
            }

            List<spxElsterLSTBsStornoProxy> data = null;
            try
            {
                // The procedure returns one row per certificate to cancel. If it throws, the
                // message is shown, ERIC is closed and nothing is logged.
                data = context.Database
                    .SqlQuery<spxElsterLSTBsStornoProxy>("[spxElsterLSTBsStorno] @pk",
                    new SqlParameter("@pk", sendungsprotokoll.PK)).ToList();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                resultHandler.Invoke("Es ist ein Fehler aufgetreten - es wurde keine Stornomeldung erstellt!\n" + message);
                Eric.CloseEric();
                return;
            }

            List<StornierungCType> stornierungen = null;

            //sendungsprotokoll neu anlegen und mit zu erstellender xml betanken
            txElsterLogSent logValuesDT = new txElsterLogSent
            {
                tbl_ausschuettung = sendungsprotokoll.tbl_ausschuettung,
                fkTblVerfahren = sendungsprotokoll.fkTblVerfahren,
                LSTB = true,
                Testmarker = config.Testmarker ? "220000000" : "000000000",
                SteuerJahr = sendungsprotokoll.SteuerJahr,
                SteuerMonat = sendungsprotokoll.SteuerMonat,
                txElsterSentLStBs = new ObservableCollection<txElsterSentLStBs>(),
                PublicKey = publicKey,
                fk_log_storno = sendungsprotokoll.PK
            };
            // A null tax year becomes "0" here, and that value flows into every kmId and
            // Zuflussjahr.
            string steuerJahr = sendungsprotokoll.SteuerJahr.GetValueOrDefault().ToString();

            var nutzbDTBlock = new List<Nutzdatenblock>();


            // If data is empty, no block is built and an empty DatenTeil is validated and logged.
            foreach (spxElsterLSTBsStornoProxy dataRec in data)
            {
                // Grouping depends on row order. A block is closed whenever the state differs from
                // the previous row, so only consecutive rows share a block. States A, A, B give
                // two blocks (tickets 1 and 2), while A, B, A give three blocks.
                if (curBundesland != dataRec.ElsterBundesland?.Trim())
                {
                    // The list is null only before the first row, so the first state change opens
                    // a list without emitting an empty block.
                    if (stornierungen != null)
                    {
                        // The post-increment gives this block the current ticket before the
                        // counter moves on. Because of that, the child records below, which store
                        // intTicketNr before the increment, carry the ticket of their own block.
                        Nutzdatenblock nutzb = new Nutzdatenblock()
                          {
                              NutzdatenHeader = new NutzdatenHeader()
                              {
                                  version = NutzdatenHeaderVersion.Item11,
                                  DatenLieferant = config.DatenuebermittlerName + ";" + config.DatenuebermittlerEmail,
                                  NutzdatenTicket = (intTicketNr++).ToString(),
                                  Empfaenger =
                                      new NDH_Empfaenger() { id = EmpfaengerIDS.L, Value = curBundesland },
                                  Hersteller = new NDH_HerstellerCType()
                                  {
                                   ProduktName = BraneZo.Helper.ElsterKonstanten.PRODUCT_NAME,
                                   ProduktVersion = BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                                  }
                              },
                              Nutzdaten = new Nutzdaten { Items = stornierungen.ToArray() }
                          };
                        nutzbDTBlock.Add(nutzb);
                    }
                    stornierungen = new List<StornierungCType>();
                    // The trimmed value is stored and compared above, so padded values of one
                    // state stay in one block.
                    curBundesland = dataRec.ElsterBundesland?.Trim();

                    // A missing state aborts the whole run after a message, and nothing has been
                    // saved at that point.
                    if (curBundesland == null)
                    {
                        resultHandler.Invoke("Fehler bei der Ermittlung der Bundesländer!. ");
                        return;
                    }
                }

                StornierungCType stornierungDT = new StornierungCType();

                string kmId = "";
                // Builds the month window from Datum: 17 March gives zeitraumVon 1 March (17 minus
                // 16 days) and zeitraumBis 31 March (1 April minus one day). These are formatted
                // as 0103 and 3103.
                DateTime zeitraumVon = dataRec.Datum.AddDays(-(dataRec.Datum.Day - 1));
                DateTime zeitraumBis = zeitraumVon.AddMonths(1).AddDays(-1);
                string zeitraumVonStr = zeitraumVon.ToString("ddMM");
                string zeitraumBisStr = zeitraumBis.ToString("ddMM");

                // The tax ID is preferred. The eTIN is used only when SteuerID is null or empty,
                // and then a null eTIN makes Trim throw.
                if (dataRec.SteuerID != null && dataRec.SteuerID != "")
                {
                    kmId = steuerJahr + "LST" + dataRec.SteuerID.Trim();
                }
                else
                {
                    kmId = steuerJahr + "LST" + dataRec.eTIN.Trim();
                }

                // Example: year 2023, SteuerID 12345678901 and March data give
                // 2023LST1234567890101033103, followed by the tax number, the Ordnungsmerkmal and
                // a yyyyMMddHHmm timestamp. The timestamp has only minute resolution.
                kmId = kmId
                            + zeitraumVonStr + zeitraumBisStr + steuernummer
                            + dataRec.Ordnungsmerkmal
                            + DateTime.Now.ToString("yyyyMMddHHmm");

                // The new kmId identifies the cancellation itself, while RefKmId points to the
                // kmId of the original certificate that is being cancelled.
                stornierungDT.Anweisung = new StornierungCTypeAnweisung()
                {
                    art = StornierungCTypeAnweisungArt.Storno,
                    KmId = kmId,
                    RefKmId = dataRec.kmId
                };


                stornierungDT.Arbeitgeber = new StornierungCTypeArbeitgeber()
                {
                    ArbGName = dataRec.SchuldnerName.Trim(),
                    ArbGStNr = dataRec.ElsterSteuernummer
                };
                stornierungDT.Zuflussjahr = steuerJahr;
                // Exactly one identifier is filled: IdNr when SteuerID is set, otherwise the
                // trimmed eTIN. This follows the same choice as for kmId.
                stornierungDT.Allgemein = new StornierungCTypeAllgemein()
                {
                    IdNr = dataRec.SteuerID != null && dataRec.SteuerID != ""
                    ? dataRec.SteuerID : null,
                    ETIN = dataRec.SteuerID != null && dataRec.SteuerID != ""
                    ? null : dataRec.eTIN.Trim(),
                    Ordnungsmerkmal = dataRec.Ordnungsmerkmal
                };

                stornierungen.Add(stornierungDT);

                //txElsterSentLStBs erstellen
                txElsterSentLStBs txSent = new txElsterSentLStBs()
                {
                    tblPersonal_PK = dataRec.PKMitarbeiter,
                    Brutto =0,
                    Lohnsteuer = 0,
                    Soli = 0,
                    Steuerklasse = "",
                    Kirchensteuermerkmale = "",
                    Kinderfreibeträge = 0,
                    eTin = dataRec.eTIN,
                    Geburtsdatum = Convert.ToDateTime("01.01.1900"),
                    Name = "",
                    Vorname = "",
                    Strasse = "",
                    Hausnummer = "",
                    HausnummerZusatz = "",
                    PLZ = "",
                    Ort = "",
                    Land = "",                   
                    kmID = kmId,
                    NutzdatenTicket = intTicketNr,
                    ElsterBundesland = dataRec.ElsterBundesland,
                    IdNr = dataRec.SteuerID,
                    Ordnungsmerkmal = dataRec.Ordnungsmerkmal,
                    Finanzamt4stellig = "",
                    Geschlecht = "",
                    StornoBuchung = true,
                    refKmID = dataRec.kmId
                };

                // Each row adds one child record that keeps the identifiers, the ticket, kmID and
                // refKmID, and is marked with StornoBuchung. Its amounts are zero and its personal
                // fields are empty.
                logValuesDT.txElsterSentLStBs.Add(txSent);

            }

            // Flushes the last open group, which the loop never closes because no later state
            // change follows. It is skipped only when data had no rows.
            if (stornierungen != null)
            {
                Nutzdatenblock nutzb = new Nutzdatenblock()
                {
                    NutzdatenHeader = new NutzdatenHeader()
                    {
                        version = NutzdatenHeaderVersion.Item11,
                        DatenLieferant = config.DatenuebermittlerName + ";" + config.DatenuebermittlerEmail,
                        NutzdatenTicket = (intTicketNr++).ToString(),
                        Empfaenger =
                                      new NDH_Empfaenger() { id = EmpfaengerIDS.L, Value = curBundesland },
                        Hersteller = new NDH_HerstellerCType()
                        {
                            ProduktName = BraneZo.Helper.ElsterKonstanten.PRODUCT_NAME,
                            ProduktVersion = BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND

                        }
                    },
                    Nutzdaten = new Nutzdaten { Items = stornierungen.ToArray() }
                };
                nutzbDTBlock.Add(nutzb);
            }

            DatenTeil nutzbDT = new DatenTeil();
            nutzbDT.Nutzdatenblock = nutzbDTBlock.ToArray();

            // The exact-text Replace below strips the xsi and xsd declarations from the root
            // element. If the root tag is written in any other form, the string stays unchanged.
            sNutzbDT_Blatt = GetSerialized(nutzbDT);

            //Damit er uns nicht fehlerhaft den namespace an das Dokument anhängt, müssen wir es entfernen
            sNutzbDT_Blatt = sNutzbDT_Blatt.Replace("<DatenTeil xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">",
                "<DatenTeil>");

            // ERIC wraps the DatenTeil in a transfer header. The test marker 220000000 is passed
            // only in test mode, which matches the Testmarker stored in the log. The result in
            // sNutzbDT_BLOCK is the text that is validated and stored.
            ret = eric.CreateTH(sNutzbDT_Blatt, "ElsterLohn", "LStB", "send-Auth"
                , config.Testmarker ? "220000000" : null, BraneZo.Helper.ElsterKonstanten.HERSTELLER_ID
                , config.DatenuebermittlerName + ";" + config.DatenuebermittlerEmail
                , BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND, publicKey
                , out sNutzbDT_BLOCK, out string validationresultCreate);
            if (ret != eric_fehlercode.ERIC_OK)
            {
                resultHandler.Invoke("Fehler im ERIC-Modul beim Erstellen des Transferheaders Fehlernummer: " + ret + " Fehlertext:" + validationresultCreate + "\nEs wurde keine Stornomeldung erstellt!");
                Eric.CloseEric();
                return;
            }

            // Validation runs on the full block including the transfer header, not on the bare
            // DatenTeil.
            ret = eric.CheckXML("ElsterLohn", sNutzbDT_BLOCK, out string validationresultXMLCheck);

            // Error codes not listed here are reported and saved with ErrCode 109 and without
            // ElsterXml, like the two unknown-error codes.
            switch (ret)
            {
                case eric_fehlercode.ERIC_OK:
                    
                    logValuesDT.ElsterXml = sNutzbDT_BLOCK;
                    logValuesDT.ErrCode = 0;
                    break;

                // These two codes set 109 without sending a message through resultHandler, unlike
                // the default branch.
                case eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR:
                    logValuesDT.ErrCode = 109;
                    break;

                case eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT:
                    logValuesDT.ErrCode = 109;
                    break;

                case eric_fehlercode.ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER:

                    //fehlerfall erstellte xml datei wird zu diagnosezwecken im elstermodul zugriffspfad geschrieben
                    string datestr = DateTime.Now.ToString("yyyy-MM-dd");
                    // Keeps one dump per day: a file from an earlier run on the same date is
                    // deleted and replaced, so only the latest failing block of that day is kept.
                    string filepath = ElsterConfig.getElsterHomePath() + @"\LstBDump_" + datestr + ".xml";

                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }

                    writeXMLStringToFile(sNutzbDT_BLOCK, filepath, "UTF-8");

                    string validationResultContent = GetReadableValidationResult(validationresultXMLCheck, sNutzbDT_BLOCK);

                    resultHandler?.Invoke("Validierungsfehler\n\n" + validationResultContent
                    + "\n\nAusführlicher Fehlertext:\n" + validationresultXMLCheck + "\n\n" + filepath);

                    // Unlike the other error codes, a schema failure still stores the XML, with
                    // ErrCode 100.
                    logValuesDT.ElsterXml = sNutzbDT_BLOCK;
                    logValuesDT.ErrCode = 100;
                    break;

                default:
                    resultHandler.Invoke("Unbekannter Fehler im ERIC-Modul Fehlernummer: " + ret + " Fehlertext:" + validationresultXMLCheck);
                    logValuesDT.ErrCode = 109;
                    break;
            }


            // ERIC is closed before the database write, so a failure in SaveChanges does not leave
            // it open.
            Eric.CloseEric();



            //sendungsprotokoll in DB schreiben
            context.txElsterLogSent.Add(logValuesDT);
            // The log entry is saved with its child records whatever ErrCode was set, so failed
            // cancellations are recorded too. The final message is the same for every outcome.
            context.SaveChanges();
            resultHandler.Invoke("Es wurde eine Stornomeldung erstellt.");
        }
    }
}
