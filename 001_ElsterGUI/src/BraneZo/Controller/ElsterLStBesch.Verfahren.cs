/*
 * Turns the certificate rows of one Verfahren into an ELSTER Lohnsteuerbescheinigung transmission.
 * Rows come from the spxElsterLSTBsVerfahren stored procedure and are mapped onto the XmlDefs
 * object model. They are grouped into one Nutzdatenblock per run of equal Bundesland, serialised,
 * then wrapped and validated by the ERIC module. The run is logged as a txElsterLogSent row with
 * one txElsterSentLStBs child per certificate. The Vault carries state across two calls: the First
 * step detects corrections through a selection dialog and may defer rows lacking a tax ID, and the
 * Second step skips rows that have one and links to the first protocol through vault.Reference.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Reflection;
using System.Text;
using BraneZo.EricModule;
using System.Xml;
using System.IO;
using System.Windows;
using BraneZo.Elster;
using BraneZo.XmlDefs.Basis;
using System.Data.SqlClient;
using ElsterGUI.View;
using System.Data.Entity.Validation;
using BraneZo.XmlDefs.Helper;
using BraneZo.Helper;

namespace BraneZo.Controller
{
    public partial class ElsterLStBesch
    {
        /// <summary>
        /// Runs one step of the send workflow for verfahren. vault.Step selects First or Second
        /// behaviour, and vault.VonMitarbeiter and BisMitarbeiter can narrow the employee range.
        /// vault.TotalCount, AddMissingId and Reference are written back for the caller.
        /// User-facing errors end the method normally after calling resultHandler; only an entity
        /// validation failure in SaveChanges is rethrown. resultHandler is called without a null
        /// check and must be set, while progressHandler is tested for null before each use.
        /// </summary>
        public static void ErstelleLohnsteuerbescheinigung(ElsterGUI.Model.tblVerfahren verfahren,
                                                           ElsterGUI.Model.dbMainDevelopBraneZoEntities context,
                                                           Vault vault)
        {
            // Protocol row for this run. It is added to the context only near the end, after the
            // per-certificate checks and CheckXML, so most early returns leave nothing for
            // SaveChanges to write.
            ElsterGUI.Model.txElsterLogSent elster_protokoll;
            // Tax number and Finanzamt number are set from the first row that reaches the build
            // stage and reused for every later certificate and for the protocol, so all
            // certificates of one transmission carry the same employer tax number.
            string SteuerNr = null;
            string buFa = null;
            string public_key;
            // Bundesland of the block being filled. It starts as an empty string, so the first
            // built row always opens a block, even when that row's own Bundesland is null.
            string bundesland_zust_fa = "";
            // Next NutzdatenTicket. It is post-incremented only when a block is closed, so each
            // log row stores the ticket its enclosing block will receive: rows of the first block
            // get 1, that block is stamped "1" when closed, and the counter moves to 2.
            int nutzdaten_ticket = 1;
            Guid verfahren_pk;
            eric_fehlercode ret;
            // One-shot flags, so the long-employer-name warning and the zero-interruptions warning
            // appear once per run instead of once per row.
            bool first_warn = true;
            bool bestaetigung_warn = true;
            // Filled from the first built row as a four-digit string; every later row is compared
            // against it because one transmission may hold only one tax year.
            string steuerjahr = "";
            string schema_datei = "";
            // Non-empty when the current row has no Bundesland; it is cleared at the start of each
            // row and copied into lstb.CustomMessage.
            string skipReasonMitarbeiter = "";
            // Verfahren name handed to ERIC for both CreateTH and CheckXML.
            const string t_verfahren = "ElsterLohn";
            
            string thisExeDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            // The ELSTER home directory holds elster.xml, the per-year schema folders and the dump
            // file written on schema errors.
            string elsterDir = ElsterConfig.getElsterHomePath();

            ErrorLogger.GetErrorLogger().logInfo("ErstelleLohnsteuerbescheinigung Verfahren: "+verfahren.AZ);

            // A freshly created home directory cannot yet contain elster.xml, so in that case the
            // file check below ends the run with the configuration message.
            if (!Directory.Exists(elsterDir))
            {
                Directory.CreateDirectory(elsterDir);

            }
                ElsterConfig ecfg = new ElsterConfig();

                if (File.Exists(elsterDir+"\\elster.xml"))
                {
                    // The configuration supplies the ERIC library path, the test flag, sender name
                    // and e-mail, the size limit and the split flag used throughout the method.
                    ecfg.readXML(elsterDir+"\\elster.xml");
                }
                else
                {
                    resultHandler("Bitte zunächst die Konfigurationsdatei erstellen.");
                    return;
                }

                string eric_dll_dir = ecfg.EricDLLPathVersion;
                // ERIC is loaded from the configured library directory and is released with
                // Eric.CloseEric after a failed CreateTH and before SaveChanges. The public key
                // fetched here is stored on the protocol and passed to CreateTH.
                Eric eric = Eric.GetEric(eric_dll_dir, eric_dll_dir, false);
                public_key = GetPOZpublicKey(eric, ecfg);
                verfahren_pk = verfahren.PK;

                // feststellen welcher Einkommensteuer bescheinigungsdaten zusammenhängen
                List<ElsterGUI.Model.spxElsterLSTBVerfahrenProxy> mitarbeiterdaten;
                // Only an exact empty string in VonMitarbeiter selects the unrestricted call; any
                // other value, null included, passes the Von/Bis range to the stored procedure.
                // Both variants send the marker string picked by ecfg.Testmarker, the same string
                // later stored on the protocol.
                if (vault.VonMitarbeiter!="")
                {
                    mitarbeiterdaten = context.Database.SqlQuery<ElsterGUI.Model.spxElsterLSTBVerfahrenProxy>(
                        "[spxElsterLSTBsVerfahren] @pk, @testmarker, @von, @bis",

                        new SqlParameter("@pk", verfahren_pk),
                        new SqlParameter("@testmarker", ecfg.Testmarker ? "220000000" : "000000000"),
                        new SqlParameter("@von", vault.VonMitarbeiter),
                        new SqlParameter("@bis", vault.BisMitarbeiter)
                        ).ToList();
                }
                else
                {
                    mitarbeiterdaten = context.Database.SqlQuery<ElsterGUI.Model.spxElsterLSTBVerfahrenProxy>(
                        "[spxElsterLSTBsVerfahren] @pk, @testmarker",

                        new SqlParameter("@pk", verfahren_pk),
                        new SqlParameter("@testmarker", ecfg.Testmarker ? "220000000" : "000000000")
                        ).ToList();
                }

                // Bescheinigungen nach BL sortieren
                bool has_missing_bl = false;
                // Rows without a stored Bundesland are filled from the employee's postal code. The
                // lookup can still yield null, and that case is handled per row in the build loop.
                foreach (var ma_daten in mitarbeiterdaten)
                {
                    if (ma_daten.BundeslandElsterKuerzel==null)
                    {
                        // Remembering that a value was filled in is what triggers the re-sort
                        // below.
                        ma_daten.BundeslandElsterKuerzel = getBundeslandByPLZ(ma_daten.MitarbeiterPLZ);
                        has_missing_bl = true;
                    }
                }
                // Re-sorting by Bundesland, surname and first name happens only when at least one
                // Bundesland was filled in; otherwise the stored procedure's order is kept. Blocks
                // are cut on every change of Bundesland between consecutive rows, so input whose
                // states alternate yields several blocks for the same state.
                if (has_missing_bl)
                {
                    var bundesland_sort = mitarbeiterdaten
                        .OrderBy(x => x.BundeslandElsterKuerzel)
                        .ThenBy(x => x.MitarbeiterNachname)
                        .ThenBy(x => x.MitarbeiterVorname)
                        .ToList();
                    mitarbeiterdaten = bundesland_sort;
                }

                // An empty result ends the run with a message before any certificate is built.
                if (mitarbeiterdaten.Count == 0)
                {
                    resultHandler("Es sind keine Bescheinigungen zu erstellen für dieses Verfahren!");
                    return;
                }
                // A configured limit of 99999 or more turns the size check off. Example: a limit
                // of 500 with 620 rows stops here, while a limit of 99999 accepts any count.
                if (ecfg.MaxAnzahlBescheinigungenProSendung < 99999 && mitarbeiterdaten.Count >ecfg.MaxAnzahlBescheinigungenProSendung)
                {
                    resultHandler($"Die Sendung umfasst {mitarbeiterdaten.Count} Bescheinigungen! Sie sollte nicht mehr als {ecfg.MaxAnzahlBescheinigungenProSendung} umfasssen.");
                    return;
                }

                // Funktion zur Prüfung der Steuer-ID übergeben

                Lohnsteuerbescheinigung.checkSteuerIdHandler = new Lohnsteuerbescheinigung.delegateCheckSteuerID(
                    s => { return eric.PruefeSteuerId(s); }
                    );

                // Fixed text placed in the Zusatz/Info of every Nutzdatenblock header.
                string bescheinigung_art = "LstB unter Berücksichtigung von Insolvenzgeld";
                // nutzdatenblocks collects the closed blocks. lstbs is the certificate list of the
                // open block and stays null until a row reaches the block logic, which the final
                // block creation after the loop relies on.
                var nutzdatenblocks = new List<Nutzdatenblock>();
                DatenTeil datenteil = null;
                Nutzdatenblock nutzdatenblock = null;
                List<Lohnsteuerbescheinigung> lstbs = null;
                elster_protokoll = new ElsterGUI.Model.txElsterLogSent();
             
                // Child log rows go into this collection, which is attached to the protocol, so
                // saving the protocol through Entity Framework also inserts one txElsterSentLStBs
                // per certificate.
                var elster_sent_lstbs  = new System.Collections.ObjectModel.ObservableCollection<ElsterGUI.Model.txElsterSentLStBs>();

                elster_protokoll.fkTblVerfahren = verfahren.PK;
                elster_protokoll.LSTB = true;
                // The correction lookups filter history on this stored marker, so entries sent in
                // test mode and in normal mode are never matched against each other.
                elster_protokoll.Testmarker = ecfg.Testmarker ? "220000000" : "000000000";
                elster_protokoll.txElsterSentLStBs = elster_sent_lstbs;
                elster_protokoll.PublicKey = public_key;

                // Progress counter shared by both loops; it is reset to 1 before the build loop.
                int prog_value = 1;
                int anzahl_korrekturen = 0;

                // Pairs of personnel number and the kmID to correct. Detection fills it, and the
                // build loop reads it when it chooses each certificate's Anweisung.
                List<Korrekturbuchung> match_for_korr = new List<Korrekturbuchung>();
                // One display entry per row for the selection dialog. The build loop later skips
                // rows whose entry ends up unticked.
                var korrekturauswahl = new List<ElsterGUI.Model.MeldungAnzeige>();
                
                // Correction detection and the selection dialog run only in the first pass. In the
                // second pass anzahl_korrekturen stays 0, so nothing is filtered and no corrections are
                // marked.
                if (vault.Step == Vault.EnumStep.First)
                {
                    // The "may take minutes" warning appears only for more than 100 rows, and only
                    // if at least one row carries a kmID.
                    if (mitarbeiterdaten.Count > 100)
                    {
                        // Falls es nur wenige Bescheinigungen gibt wo im selben Jahr Kompensationsprozess ist, dann den Benutzer nicht damit nerven
                        if (mitarbeiterdaten.Any(b => b.kmID != null))
                        resultHandler("Es wurden Korrekturen festgestellt. Die Verarbeitung kann bis zu einigen Minuten dauern. Bitte brechen Sie das Programm nicht ab!");
                    }

                    anzahl_korrekturen = 0;
                    var last = Guid.Empty;
                    foreach (var mitarbeiterdatum in mitarbeiterdaten)
                    {
                        // The display entry shows "surname, first name" and the personnel number;
                        // status, selection and tooltip are filled after the overlap check.
                        ElsterGUI.Model.MeldungAnzeige ma_anzeige = new ElsterGUI.Model.MeldungAnzeige();
                        ma_anzeige.Mitarbeiter = $"{mitarbeiterdatum.MitarbeiterNachname}, {mitarbeiterdatum.MitarbeiterVorname}";
                        ma_anzeige.Personalnummer = mitarbeiterdatum.MitarbeiterPersonalnummer;
                        // korr_buchungen counts overlapping earlier certificates; kmid_original
                        // and ts_original keep the kmID and transfer ticket of the last overlap
                        // found.
                        int korr_buchungen = 0;

                        string kmid_original = "";
                        string ts_original = "";

                        // prog_value is raised before dividing. Example: with 50 rows the first
                        // update shows (2 / 50) * 100 = 4 percent.
                        if (progressHandler!=null)
                        {
                            prog_value++;

                            int prog_percent = (int)(((float)prog_value/(float)mitarbeiterdaten.Count)*100.0);
                            progressHandler(prog_percent, "ermittle Korrekturen (Personalnummer "
                                +mitarbeiterdatum.MitarbeiterPersonalnummer+")");
                        }
                       
                        // Only rows that come with a kmID from the stored procedure are compared
                        // against previously sent certificates.
                        if (mitarbeiterdatum.kmID!=null)
                        {
                            // First query: refKmIDs of earlier sent certificates of this employee
                            // in this Verfahren that have fehlercode "2" and the same marker.
                            // These are the kmIDs that earlier log rows already name as their
                            // reference.
                            var korrektur_daten = (
                                from _elster_sent_lstbs in context.txElsterSentLStBs
                                join slog in context.txElsterLogSent on _elster_sent_lstbs.txElsterLogSent_FK equals slog.PK
                                where _elster_sent_lstbs.fehlercode == "2"
                                   && _elster_sent_lstbs.refKmID !=null
                                   && _elster_sent_lstbs.tblPersonal_PK == mitarbeiterdatum.MitarbeiterPK
                                   && slog.fkTblVerfahren == verfahren.PK
                                   && slog.Testmarker == elster_protokoll.Testmarker

                                select _elster_sent_lstbs.refKmID).ToList();

                            // Second query: sent certificates of the same employee, tax year and
                            // marker with fehlercode "2" and no StornoBuchung, newest protocol
                            // first. Any kmID already listed as a refKmID above is excluded, so an
                            // original that was already referenced is not offered again. Unlike
                            // the first query, this one is not restricted to the current
                            // Verfahren.
                            var korrektur_daten_stornos= (
                                from _elster_sent_lstbs in context.txElsterSentLStBs
                                join slog in context.txElsterLogSent on _elster_sent_lstbs.txElsterLogSent_FK equals slog.PK
                                where _elster_sent_lstbs.fehlercode == "2"
                                   
                                   && slog.SteuerJahr == mitarbeiterdatum.Steuerjahr
                                      && _elster_sent_lstbs.StornoBuchung == null
                                   && _elster_sent_lstbs.tblPersonal_PK == mitarbeiterdatum.MitarbeiterPK
                                   && slog.Testmarker == elster_protokoll.Testmarker
                                   && !(korrektur_daten.Contains(_elster_sent_lstbs.kmID))
                                orderby slog.Zeitstempel descending

                                select new { _elster_sent_lstbs, slog });

                            // Each candidate becomes a ReferenzBuchung with its period, ticket and
                            // timestamp. Candidates that have stored von/bis dates use them
                            // directly.
                            List<ReferenzBuchung> refBuchungen = new List<ReferenzBuchung>();
                            foreach (var x in korrektur_daten_stornos.ToList())
                            {
                                if (x._elster_sent_lstbs.von != null && x._elster_sent_lstbs.bis != null)
                                {
                                    refBuchungen.Add(new ReferenzBuchung()
                                    {
                                        von = x._elster_sent_lstbs.von.GetValueOrDefault(),
                                        bis = x._elster_sent_lstbs.bis.GetValueOrDefault(),
                                        kmid = x._elster_sent_lstbs.kmID,
                                        transferticket = x.slog.TransferTicket,
                                        zeitstempel = x.slog.Zeitstempel
                                    });
                                }
                                else
                                {
                                    // Das ist alter code um versehentlich versendete Buchungen bearbeiten zu können
                                    var xml = new XmlDocument();
                                    // Candidates without stored dates take their period from the
                                    // protocol's sent XML. Every Lohnsteuerbescheinigung element
                                    // is searched for the matching KmId, and its Dauer is read
                                    // back.
                                    xml.LoadXml(x.slog.ElsterXml);
                                    string xpath = "//*[local-name()='Lohnsteuerbescheinigung']";
                                    XmlNodeList list = xml.SelectNodes(xpath);

                                    DateTime? tmp_von = null;
                                    DateTime? tmp_bis = null;
                                    string tmp_kmid = "";
                                    foreach (XmlNode node in list)
                                    {
                                        // Elements whose KmId differs are passed over; the loop
                                        // stops at the first match.
                                        string tmp_kmid2 = XmlGetSingleNode(node.OuterXml, "//KmId", node.NamespaceURI);
                                        if (tmp_kmid2 == x._elster_sent_lstbs.kmID)
                                        {
                                            // gefunden            
                                            string anf = XmlGetSingleNode(node.OuterXml, "//Dauer/Anfang", node.NamespaceURI);
                                            string ende = XmlGetSingleNode(node.OuterXml, "//Dauer/Ende", node.NamespaceURI);
                                            // Anfang and Ende are ddMM strings, the same format
                                            // used when the Dauer is built; the year comes from
                                            // the current row's von. Example: Anfang "1503" with a
                                            // current year of 2022 gives 15 March 2022, with the
                                            // month from characters 2–3 and the day from
                                            // characters 0–1.
                                            tmp_von = new DateTime(mitarbeiterdatum.von.GetValueOrDefault().Year, Int16.Parse(anf.Substring(2, 2)), Int16.Parse(anf.Substring(0, 2)));
                                            tmp_bis = new DateTime(mitarbeiterdatum.von.GetValueOrDefault().Year, Int16.Parse(ende.Substring(2, 2)), Int16.Parse(ende.Substring(0, 2)));
                                            tmp_kmid = tmp_kmid2;
                                            break;
                                        }
                                    }
                                    // When no element carries the KmId, the candidate is dropped
                                    // and cannot trigger a correction.
                                    if (tmp_kmid != "")
                                    {
                                        refBuchungen.Add(new ReferenzBuchung()
                                        {
                                            von = tmp_von.GetValueOrDefault(),
                                            bis = tmp_bis.GetValueOrDefault(),
                                            kmid = tmp_kmid,
                                            transferticket = x.slog.TransferTicket,
                                            zeitstempel = x.slog.Zeitstempel
                                        });
                                    }
                                }
                            }
                            // The list is sorted by ReferenzBuchung's own comparison. Every
                            // overlap overwrites kmid_original, so the last overlapping entry in
                            // that order becomes the certificate to correct.
                            refBuchungen.Sort();
                            foreach (var x in refBuchungen)
                            {
                                // Two closed periods overlap when each starts no later than the
                                // other ends. Example: a current period 01.03–30.06 overlaps a
                                // reference 01.01–31.03, because 30.06 ≥ 01.01 and 01.03 ≤ 31.03;
                                // it does not overlap 01.07–31.12.
                                if (mitarbeiterdatum.bis >= x.von && mitarbeiterdatum.von <= x.bis)
                                {
                                    korr_buchungen++;
                                    kmid_original = x.kmid;
                                    ts_original = x.transferticket.Trim();
                                }
                            }
                        }
                        // Rows with an overlap are offered as Korrektur and start unticked; the
                        // others are offered as Neu and start ticked. Only Korrektur rows are
                        // added to match_for_korr.
                        if (korr_buchungen > 0)
                        {
                            ma_anzeige.selected = false;
                            ma_anzeige.status = "Korrektur";
                            // The tooltip shows the transfer ticket and kmID of the certificate
                            // that would be corrected.
                            ma_anzeige.tooltip = $"Ticket {ts_original}, KmID {kmid_original}";
                            anzahl_korrekturen++;
                            match_for_korr.Add(new Korrekturbuchung() { personalnummer = mitarbeiterdatum.MitarbeiterPersonalnummer, kmid = kmid_original });

                        }
                        else
                        {
                            ma_anzeige.selected = true;
                            ma_anzeige.status = "Neu";

                        }
                        korrekturauswahl.Add(ma_anzeige);
                    }
                    // The dialog appears only when at least one correction was found, and the
                    // build loop reads the selected flags of korrekturauswahl afterwards.
                    if (anzahl_korrekturen>0)
                    { 
                        var window = new ElsterGUI.View.WindowMeldungenAnzeigen(korrekturauswahl);
                        window.ShowDialog();
                        if (window.Canceled)
                        {
                            // Cancelling the dialog ends the run before anything is added to the
                            // context.
                            resultHandler("Eingabe wurde abgebrochen!");
                            return;
                        }

                    }

                    // The reported count includes every ticked entry: Neu rows that stayed ticked
                    // as well as Korrektur rows the user ticked.
                    if (anzahl_korrekturen>0)
                    {
                        var sum_ok = korrekturauswahl.Where(item => item.selected).Count();
                        resultHandler($"Es werden {sum_ok} Sätze gesendet!");
                    }

                }
                

                // Reset so that the progress display of the build loop starts again from the
                // beginning.
                prog_value = 1;
             

                // Build loop: every row that survives the selection and the split rule becomes one
                // Lohnsteuerbescheinigung in the open block and one txElsterSentLStBs child of the
                // protocol.
                foreach (var mitarbeiterdatum in mitarbeiterdaten)
                {
                    // The reason is reset for each row. After that, a row is skipped when
                    // corrections were found and any dialog entry with the same personnel number
                    // is unticked, so rows that share a personnel number share one choice.
                    skipReasonMitarbeiter = "";

                    // nicht angekreuzte überspringen
                    if (anzahl_korrekturen > 0 && korrekturauswahl.Any(item => item.Personalnummer == mitarbeiterdatum.MitarbeiterPersonalnummer && !item.selected))
                        continue;

                    // TotalCount counts each row that passed the selection, including rows the
                    // split rule below defers or leaves out.
                    vault.TotalCount++;
                    // The split rule applies only to rows whose von year is 2023 or later, and
                    // only when SplitBescheinigungenOhneIdent is set. In the First step, rows
                    // without SteuerIdent are only counted through AddMissingId. In the Second
                    // step, rows with a SteuerIdent are left out. All other rows go on to the
                    // build.
                    if (mitarbeiterdatum.von.GetValueOrDefault().Year >= 2023 && ecfg.SplitBescheinigungenOhneIdent)
                    {
                        if (((mitarbeiterdatum.SteuerIdent??"") == ""))
                        {
                            // Erster Durchgang  -  merken
                            if (vault.Step == Vault.EnumStep.First)
                            {
                                vault.AddMissingId();
                                continue;
                            }
                        }
                        else
                        {
                            // Schon im ersten Durchgang drin, also im zweiten überspringen
                            if (vault.Step == Vault.EnumStep.Second)
                            {
                                continue;

                            }
                        }
                    }

                    // Tax year, schema path and the protocol's SteuerJahr and SteuerMonat come
                    // from the first row that reaches this point. SteuerJahr and SteuerMonat are
                    // taken from that row's von date, not from its Steuerjahr field.
                    if (steuerjahr == "")
                    {
                        steuerjahr = mitarbeiterdatum.Steuerjahr.ToString("0000");
                        schema_datei = elsterDir+ "\\Schemata\\" + steuerjahr + "\\elster0810_elo_extern.xsd";
                        elster_protokoll.SteuerJahr = mitarbeiterdatum.von.GetValueOrDefault().Year;
                        elster_protokoll.SteuerMonat = mitarbeiterdatum.von.GetValueOrDefault().Month;
                    }
                    // Only tax years 2016 to 2024 are accepted, and any other first-row year stops
                    // the run. Because steuerjahr is fixed after the first row, every later pass
                    // tests the same value again.
                    var jahr_list = new[] { "2024", "2023", "2022", "2021", "2020", "2019", "2018", "2017", "2016" };
                    if (!jahr_list.Contains(steuerjahr))
                    {
                        resultHandler("Ungültiges Steuerjahr!");
                        return;
                    }

                    // Rows missing von or bis get no certificate and no log row, although
                    // TotalCount has already counted them.
                    if (mitarbeiterdatum.von != null && mitarbeiterdatum.bis != null)
                    {
                        if (progressHandler != null)
                        {
                            prog_value++;
                            int prog_percent = (int)(((float)prog_value / (float)mitarbeiterdaten.Count) * 100.0);
                            progressHandler(prog_percent, "verarbeite LstB (Personalnummer " + mitarbeiterdatum.MitarbeiterPersonalnummer + ")");
                        }

                        // This is only a warning; the name is cut to 60 characters when the
                        // Arbeitgeber is built.
                        if (mitarbeiterdatum.SchuldnerName.Trim().Length > 60 && first_warn)
                        {
                            resultHandler("Der Schuldnername ist zu lang. Er wird auf 60 Zeichen gekürzt!");
                            first_warn = false;
                        }
                        // Also only a warning; AnzahlU is written to the certificate only when it
                        // is greater than zero.
                        if (mitarbeiterdatum.L2AnzahlU == 0 && bestaetigung_warn)
                        {
                            resultHandler("Es wurden Bescheinigungen mit Anzahl Unterbrechungen 0 ermittelt! - Bitte prüfen!");
                            bestaetigung_warn = false;
                        }

                        // A row without a Bundesland still gets a certificate, and the message
                        // travels with it in lstb.CustomMessage.
                        if (mitarbeiterdatum.BundeslandElsterKuerzel == null)
                        {
                            skipReasonMitarbeiter = $"Für Mitarbeiter ({mitarbeiterdatum.MitarbeiterNachname}) konnte kein Bundesland zugeordnet werden. Prüfen Sie Ort/PLZ!";
                        }

                        // A change of Bundesland closes the open block, if there is one, with the
                        // previous state as Empfaenger and then starts a new list. Example: states
                        // A, A, B give a block for A with two certificates when the B row arrives,
                        // and the B block is closed after the loop.
                        if (bundesland_zust_fa != mitarbeiterdatum.BundeslandElsterKuerzel)
                        {
                            // Hinzufügung des Nutzdatenblocks
                            if (lstbs != null)
                            {

                                // The closed block's header names the Bundesland of the rows it
                                // holds as Empfaenger and takes the current ticket before the
                                // counter is incremented.
                                Nutzdatenblock nutzdatenblock2 = new Nutzdatenblock();
                                nutzdatenblock2.NutzdatenHeader = new NutzdatenHeader()
                                {
                                    DatenLieferant = ecfg.DatenuebermittlerName + ";" +ecfg.DatenuebermittlerEmail,
                                    version = NutzdatenHeaderVersion.Item11,
                                    NutzdatenTicket = (nutzdaten_ticket++).ToString(),
                                    Hersteller = new NDH_HerstellerCType()
                                    {
                                        ProduktName = ElsterKonstanten.PRODUCT_NAME,
                                        ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND
                                    },
                                    Empfaenger = new NDH_Empfaenger()
                                    {
                                        id = EmpfaengerIDS.L,
                                        Value = bundesland_zust_fa
                                    },

                                    Zusatz = new NDH_ZusatzCType()
                                    {
                                        Info = new[] { bescheinigung_art }
                                    }
                                };
                                nutzdatenblock2.Nutzdaten = new Nutzdaten()
                                {
                                    Items = lstbs.ToArray()
                                };

                                // nutzdatenblock only mirrors the latest closed block;
                                // nutzdatenblocks is what goes into the DatenTeil.
                                nutzdatenblock = nutzdatenblock2;
                                nutzdatenblocks.Add(nutzdatenblock);
                            }

                            // Daten für den NutzdatenBlock
                            lstbs = new List<Lohnsteuerbescheinigung>();
                            // The new block's Bundesland may be null when no state could be
                            // derived for the row.
                            bundesland_zust_fa = mitarbeiterdatum.BundeslandElsterKuerzel;
                        }
                        // Tax number setup runs once, on the first built row, and every later
                        // certificate reuses the result.
                        if (SteuerNr == null)
                        {
                            SteuerNr = mitarbeiterdatum.SchuldnerSteuernummerElster.Trim();

                            // Presence is checked on SchuldnerSteuernummer, but the value actually
                            // used comes from SchuldnerSteuernummerElster.
                            if (mitarbeiterdatum.SchuldnerSteuernummer == null || mitarbeiterdatum.SchuldnerSteuernummer == "")
                            {
                                resultHandler("Bitte Steuernummer (vor Eröffnung) in den Abrechnungsdaten pflegen!");
                                return;
                            }
                           
                            SteuerNr = mitarbeiterdatum.SchuldnerSteuernummerElster.Trim();
                            // buFa comes from the Finanzamt data unless the Hessen branch below
                            // rebuilds it.
                            buFa = mitarbeiterdatum.FinanzamtBufa;
                            // For a Finanzamt in "HE", the first three characters are replaced by
                            // "26", and the Finanzamt number becomes "26" plus characters 3–4.
                            // Example with the digits 0123456789012: buFa is "2634" and SteuerNr
                            // is "263456789012".
                            if (mitarbeiterdatum.FinanzamtBundeslandElsterKuerzel == "HE")
                            {
                                // Anpassung für Hessen
                                buFa = "26" + SteuerNr.Substring(3,2);
                                SteuerNr = "26" + SteuerNr.Substring(3);
                            }

                            // A "0" is inserted after the fourth character. Example:
                            // "263456789012" becomes "2634" + "0" + "56789012" = "2634056789012".
                            SteuerNr = SteuerNr.Substring(0,4) + "0" + SteuerNr.Substring(4);
                            // Prüfung der Steuernummer
                            eric_fehlercode ret2 = eric.CheckBuFaNummer(SteuerNr);
                            // The converted number must pass both ERIC checks, first the
                            // Finanzamt-number check and then the full tax-number check, or the
                            // run stops before any certificate is added.
                            if (ret2 != eric_fehlercode.ERIC_OK)
                            {
                                resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (vor Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                                return;
                            }
                            ret2 = eric.PruefeSteuernummer(SteuerNr);
                            if (ret2 != eric_fehlercode.ERIC_OK)
                            {
                                resultHandler("Prüfung der Steuernummer ist fehlgeschlagen. Bitte prüfen Sie Steuernummer (vor Eröffnung) sowie das Bundesland in den Verfahrensdaten!");
                                return;
                            }
                            ErrorLogger.GetErrorLogger().logInfo("Steuernummer: " + SteuerNr + " Ergebnis:" + ret2);
                            elster_protokoll.Steuernummer = SteuerNr;
                        }

                        // CheckIfSteuerIdentIsGiven is the inverse of
                        // SplitBescheinigungenOhneIdent.
                        Lohnsteuerbescheinigung lstb = new Lohnsteuerbescheinigung();

                        lstb.CheckIfSteuerIdentIsGiven = !ecfg.SplitBescheinigungenOhneIdent;

                        var bsgrund = new Besteuerungsgrundlagen();

                        var dauer = new LohnsteuerbescheinigungDauer();
                        // Anfang and Ende use ddMM. The jahr set here is overwritten by the switch
                        // below for every accepted tax year.
                        if (mitarbeiterdatum.von != null && mitarbeiterdatum.bis != null)
                        {
                            dauer.Anfang = mitarbeiterdatum.von.Value.ToString("ddMM");
                            dauer.Ende = mitarbeiterdatum.bis.Value.ToString("ddMM");
                            dauer.jahr = LohnsteuerbescheinigungJahr.Item2019;
                        }

                        ErrorLogger.GetErrorLogger().logInfo("Steuerjahr: " + steuerjahr);
                        // Each accepted year selects its own Dauer year and schema version for the
                        // certificate. The default branch is reached only for a year missing from
                        // the list above, which has already stopped the run.
                        switch (steuerjahr)
                        {
                            case "2016":

                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2016;
                                lstb.version = LohnsteuerbescheinigungVersion.Item201601;
                                break;
                            case "2017":

                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2017;
                                lstb.version = LohnsteuerbescheinigungVersion.Item201701;
                                break;
                            case "2018":

                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2018;
                                lstb.version = LohnsteuerbescheinigungVersion.Item201801;
                                break;
                            case "2019":

                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2019;
                                lstb.version = LohnsteuerbescheinigungVersion.Item201901;
                                break;
                            case "2020":

                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2020;
                                lstb.version = LohnsteuerbescheinigungVersion.Item202001;
                                break;
                            case "2021":
                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2021;
                                lstb.version = LohnsteuerbescheinigungVersion.Item202101;
                                break;
                            case "2022":
                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2022;
                                lstb.version = LohnsteuerbescheinigungVersion.Item202201;
                                break;
                            case "2023":
                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2023;
                                lstb.version = LohnsteuerbescheinigungVersion.Item202301;
                                break;
                            case "2024":
                                dauer.jahr = LohnsteuerbescheinigungJahr.Item2024;
                                lstb.version = LohnsteuerbescheinigungVersion.Item202401;
                                break;
                            default:
                                resultHandler("Ungültiges Steuerjahr!");
                                return;
                        }
                        // Every row must share the first row's tax year. A mixed selection stops
                        // the run, even though earlier certificates were already built, and
                        // nothing is saved.
                        if (steuerjahr != mitarbeiterdatum.Steuerjahr.ToString())
                        {
                            resultHandler("Steuerjahr nicht eindeutig! Sie können nicht mehrere Steuerjahre übersenden!");
                            return;
                        }

                        Person person;
                        PersonAllgemein allg;
                        PersonFamilienname fn1;
                        // Name items and ItemsElementName are parallel arrays: position 0 is the
                        // surname and position 1 the first name. Null names become empty strings.
                        try
                        {
                            string vorname = mitarbeiterdatum.MitarbeiterVorname == null ? "" : mitarbeiterdatum.MitarbeiterVorname.Trim();
                            string nachname = mitarbeiterdatum.MitarbeiterNachname == null ? "" : mitarbeiterdatum.MitarbeiterNachname.Trim();

                            object[] namensitems = new object[] { nachname, vorname };
                            ItemsChoiceType[] namenstype = new[] { ItemsChoiceType.Name, ItemsChoiceType.Vorname };
                            fn1 = new PersonFamilienname() { Items = namensitems, ItemsElementName = namenstype };
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler in Mitarbeiter (Name)");
                            return;
                        }
                        ElsterAdresse adr1 = new ElsterAdresse();
                        try
                        {
                            AdressStrasseHandler strasse;
                            // A separate house number is appended to the street with its spaces
                            // removed. Without one, AdressStrasseHandler splits the street line
                            // itself. Number and suffix are copied only when non-empty.
                            if (mitarbeiterdatum.MitarbeiterHausnummer != null)
                            {
                                strasse = new AdressStrasseHandler((mitarbeiterdatum.MitarbeiterStrasse + " " + mitarbeiterdatum.MitarbeiterHausnummer.Replace(" ", "")).Trim());
                            }
                            else
                            {
                                // Keine Hausnummer getrennt, daher wird eine HausnummerErmittlung aufgerufen
                                strasse = new AdressStrasseHandler(mitarbeiterdatum.MitarbeiterStrasse.Trim());
                            }
                            adr1.Str = strasse.Str.Trim();

                            if (strasse.Hnr.Trim() != "")
                            {
                                adr1.Hausnummer = strasse.Hnr;
                            }

                            if (strasse.HnrZusatz != "")
                            {
                                adr1.HNrZusatz = strasse.HnrZusatz;
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler in Adresse");
                            return;
                        }
                        try
                        {
                            adr1.Ort = mitarbeiterdatum.MitarbeiterOrt.Trim();
                            // An address whose land is neither "DE" nor null gets an AuslandsPLZ
                            // carrying the country code.
                            if (mitarbeiterdatum.MitarbeiterLand != "DE" && null != mitarbeiterdatum.MitarbeiterLand)
                            {
                                // For "P", a PLZ whose length is not 8 is completed from the first
                                // three characters of Ort, which must be numeric, and Ort keeps
                                // the text from its fifth character on. Example: PLZ "1000" with
                                // Ort "123 Ortname" gives "1000-123" and Ort "Ortname".
                                if (mitarbeiterdatum.MitarbeiterLand == "P") // Portugal
                                {
                                    if (mitarbeiterdatum.MitarbeiterPLZ.Length != 8)
                                    {
                                        if (mitarbeiterdatum.MitarbeiterOrt.Length < 3)
                                        {
                                            resultHandler($"Mitarbeiter { mitarbeiterdatum.MitarbeiterPersonalnummer} Ungültige PLZ (Portugal)!");
                                            return;
                                        }
                                        int plzZusatz;
                                        if (Int32.TryParse(mitarbeiterdatum.MitarbeiterOrt.Substring(0, 3), out plzZusatz))
                                        {

                                            adr1.PLZ = new AuslandsPLZ()
                                            {
                                                laenderkennzeichen = mitarbeiterdatum.MitarbeiterLand,
                                                Value = mitarbeiterdatum.MitarbeiterPLZ + "-" + mitarbeiterdatum.MitarbeiterOrt.Substring(0, 3)
                                            };
                                            adr1.Ort = mitarbeiterdatum.MitarbeiterOrt.Substring(4).Trim();
                                        }
                                        else
                                        {
                                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Ungültige PLZ (Portugal)!");
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        adr1.PLZ = new AuslandsPLZ() { laenderkennzeichen = mitarbeiterdatum.MitarbeiterLand, Value = mitarbeiterdatum.MitarbeiterPLZ };
                                    }
                                }
                                else
                                {
                                    adr1.PLZ = new AuslandsPLZ() { laenderkennzeichen = mitarbeiterdatum.MitarbeiterLand, Value = mitarbeiterdatum.MitarbeiterPLZ };
                                }
                            }
                            else
                            {
                                adr1.PLZ = mitarbeiterdatum.MitarbeiterPLZ;
                            }

                            // Geschlecht maps "M" in any case to M and every other value to W; the
                            // birth date is written as yyyyMMdd.
                            person = new Person()
                            {
                                geschlecht = mitarbeiterdatum.MitarbeiterGeschlecht.ToUpper() == "M" ? PersonGeschlecht.M : PersonGeschlecht.W,
                                Geburtsdatum = mitarbeiterdatum.MitarbeiterGeburtsdatum.ToString("yyyyMMdd"),
                                Adresse = adr1,
                                Familienname = fn1
                            };
                            // A title is set only when it is non-blank.
                            if (mitarbeiterdatum.MitarbeiterTitel != null)
                            {
                                if (mitarbeiterdatum.MitarbeiterTitel.Trim() != "")
                                {
                                    person.Familienname.Titel = mitarbeiterdatum.MitarbeiterTitel;
                                }
                            }

                            // Ordnungsmerkmal is the trimmed personnel number, and it also becomes
                            // part of kmid.
                            allg = new PersonAllgemein()
                            {
                                Ordnungsmerkmal = mitarbeiterdatum.MitarbeiterPersonalnummer.Trim(),
                                Person = person
                            };
                            // ETIN goes into the certificate only for Dauer years before 2021,
                            // while the log row stores person.ETIN() for every year.
                            if (dauer.jahr < LohnsteuerbescheinigungJahr.Item2021)
                            {
                                allg.ETIN = person.ETIN();
                            }
                            // IdNr is set only when non-blank, and kmid uses it in place of the
                            // ETIN whenever it is present.
                            if (mitarbeiterdatum.SteuerIdent != null)
                            {
                                if (mitarbeiterdatum.SteuerIdent.Trim() != "")
                                {
                                    allg.IdNr = mitarbeiterdatum.SteuerIdent.Trim();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler in Mitarbeiterdaten");
                            return;
                        }
                        // The Besteuerungsmerkmale are valid from the row's von date.
                        BesteuerungsmerkmaleELStAM best;
                        best = new BesteuerungsmerkmaleELStAM();

                        string kischl = "";
                        try
                        {
                            best.gueltig_ab = mitarbeiterdatum.von.GetValueOrDefault();
                            best.Steuerklasse = new BesteuerungsmerkmaleELStAMSteuerklasse() { Value = mitarbeiterdatum.MitarbeiterSteuerklasse.ToString() };
                            // A factor is written only for Steuerklasse 4 with 0 < LstFaktor < 1.
                            // Kinder is left out for Steuerklasse 6, which later also rules out
                            // AusgezKinderGeld.
                            if (mitarbeiterdatum.MitarbeiterSteuerklasse == 4 && mitarbeiterdatum.LstFaktor > 0 && mitarbeiterdatum.LstFaktor < 1)
                            {
                                best.Steuerklasse.faktor = Convert.ToDecimal(mitarbeiterdatum.LstFaktor);
                                best.Steuerklasse.faktorSpecified = true;
                            }
                            decimal kinder = Convert.ToDecimal(mitarbeiterdatum.MitarbeiterKinder);
                            if (mitarbeiterdatum.MitarbeiterSteuerklasse != 6)
                            {
                                best.Kinder = new BesteuerungsmerkmaleELStAMKinder() { Value = kinder };
                            }

                            // kischl keeps the raw confession codes for the log row, either as the
                            // employee's code or as "employee/spouse". ehegkonfessionSpecified
                            // decides whether the spouse's confession is serialised.
                            if (mitarbeiterdatum.MitarbeiterKonfession != null)
                            {
                                kischl = mitarbeiterdatum.MitarbeiterKonfession;
                                best.Kirchensteuerabzug = new BesteuerungsmerkmaleELStAMKirchensteuerabzug()
                                { konfession = BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter(mitarbeiterdatum.MitarbeiterKonfession).Value };
                                if (mitarbeiterdatum.MitarbeiterKonfessionEhegatte == null)
                                {
                                    best.Kirchensteuerabzug.ehegkonfessionSpecified = false;
                                }
                                else
                                {
                                    kischl += "/" + mitarbeiterdatum.MitarbeiterKonfessionEhegatte;
                                    best.Kirchensteuerabzug.ehegkonfession = BesteuerungsmerkmaleELStAM.KonfessionMitarbeiter(mitarbeiterdatum.MitarbeiterKonfessionEhegatte).Value;
                                    best.Kirchensteuerabzug.ehegkonfessionSpecified = true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler in Besteuerungsmerkmalen");
                            return;
                        }

                        // Eindeutige Bescheinigung
                        string kmid = "";
                        try
                        {
                            lstb.Allgemein = allg;
                            lstb.art = LohnsteuerbescheinigungArt.ELStAM;
                            lstb.Dauer = dauer;
                            lstb.Besteuerungsmerkmale = new BesteuerungsmerkmaleELStAM[] { best };
                            // kmid joins the tax year, "LST", the IdNr (or the ETIN when there is
                            // no IdNr), Dauer Anfang and Ende, the tax number, the personnel
                            // number and the current time to the minute.
                            if (allg.IdNr != null && allg.IdNr != "")
                            {
                                kmid = steuerjahr + "LST" + allg.IdNr.Trim();
                            }
                            else
                            {
                                kmid = steuerjahr + "LST" + allg.ETIN;
                            }

                            kmid = kmid
                                + dauer.Anfang
                                + dauer.Ende
                                + SteuerNr
                                + allg.Ordnungsmerkmal
                                + DateTime.Now.ToString("yyyyMMddHHmm");

                            // Rows listed in match_for_korr become Korrektur, with RefKmId taken
                            // from the first entry for that personnel number; all other rows are
                            // Neu. Because kmid includes the time to the minute, KmId equals
                            // RefKmId only when the referenced certificate was built from the same
                            // data within the same minute. Outside DEVELOPER_MODE that stops the
                            // run.
                            if (match_for_korr.Any(x => x.personalnummer == mitarbeiterdatum.MitarbeiterPersonalnummer))
                            {
                                lstb.Anweisung = new LohnsteuerbescheinigungAnweisung()
                                {
                                    art = LohnsteuerbescheinigungAnweisungArt.Korrektur,
                                    KmId = kmid,
                                    RefKmId = match_for_korr.First(x => x.personalnummer == mitarbeiterdatum.MitarbeiterPersonalnummer).kmid
                                };
                                if (ElsterKonstanten.DEVELOPER_MODE==false && lstb.Anweisung.KmId == lstb.Anweisung.RefKmId)
                                {
                                    resultHandler("Korrekturen können nicht taggleich ausgeführt werden!");
                                    return;
                                }
                            }
                            else
                            {
                                lstb.Anweisung = new LohnsteuerbescheinigungAnweisung()
                                {
                                    art = LohnsteuerbescheinigungAnweisungArt.Neu,
                                    KmId = kmid
                                };
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler in allg. Daten");
                            return;
                        }

                        // Arbeitgeber
                        Arbeitgeber arbgeb = null;
                        try
                        {
                            // The employer address uses two parallel lists, element names and
                            // values, filled in the same order: Str, optional Hausnummer and
                            // HNrZusatz, then Ort and PLZ. Adding to one list without the other
                            // would shift every later value onto the wrong element.
                            var strasse = new AdressStrasseHandler(mitarbeiterdatum.SchuldnerStrasse);

                            var adr_named_val = new List<ItemsArbeitgeberAdresse>();
                            adr_named_val.Add(ItemsArbeitgeberAdresse.Str);
                            if (strasse.Hnr != "") adr_named_val.Add(ItemsArbeitgeberAdresse.Hausnummer);
                            if (strasse.HnrZusatz != "") adr_named_val.Add(ItemsArbeitgeberAdresse.HNrZusatz);
                            adr_named_val.Add(ItemsArbeitgeberAdresse.Ort);
                            adr_named_val.Add(ItemsArbeitgeberAdresse.PLZ);

                            var adr_val = new List<Object>() { strasse.Str };
                            if (strasse.Hnr != "") adr_val.Add(strasse.Hnr);
                            if (strasse.HnrZusatz != "") adr_val.Add(strasse.HnrZusatz);
                            adr_val.Add(mitarbeiterdatum.SchuldnerOrt);
                            adr_val.Add(mitarbeiterdatum.SchuldnerPLZ);

                            ArbeitgeberAdresse a = new ArbeitgeberAdresse();
                            a.ItemsElementName = adr_named_val.ToArray();
                            a.Items = adr_val.ToArray();
                            // The employer name is trimmed and cut to 60 characters, and ArbGFANr
                            // and ArbGStNr are the values fixed on the first row. A null
                            // SchuldnerName or FinanzamtName throws here, and the catch below
                            // reports it.
                            arbgeb = new Arbeitgeber
                            {
                                ArbGName = mitarbeiterdatum.SchuldnerName.Trim().Length > 60 ? mitarbeiterdatum.SchuldnerName.Trim().Substring(0, 60).Trim() : mitarbeiterdatum.SchuldnerName.Trim(),
                                ArbGFANr = buFa,
                                ArbGFAName = mitarbeiterdatum.FinanzamtName.Trim(),
                                ArbGStNr = SteuerNr,
                                Adresse = a
                            };
                        }
                        catch (Exception e)
                        {
                            resultHandler("Fehler in Adressdaten Schuldner oder Finanzamt nicht angegeben!");
                            return;
                        }
                        try
                        {
                            lstb.Besteuerungsgrundlagen = bsgrund;
                            bsgrund.Arbeitgeber = arbgeb;
                            if (mitarbeiterdatum.Grossbuchstabe != "" && mitarbeiterdatum.Grossbuchstabe != null)
                            {
                                bsgrund.Grossbuchstaben = mitarbeiterdatum.Grossbuchstabe.Trim();
                            }
                            if (mitarbeiterdatum.L2AnzahlU > 0)
                            {
                                bsgrund.AnzahlU = Convert.ToInt16(mitarbeiterdatum.L2AnzahlU.Value).ToString();
                            }
                            // Amounts are rounded to two places away from zero, so 10.005 becomes
                            // 10.01 instead of the banker's 10.00. Convert.ToDecimal turns a null
                            // source into 0, so these properties always hold a number.
                            bsgrund.BruttoArbLohn =
                                Math.Round(
                                    Convert.ToDecimal(mitarbeiterdatum.BruttoInsGeld), 2, MidpointRounding.AwayFromZero);
                            bsgrund.LSteuer =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.LStInsGeld), 2, MidpointRounding.AwayFromZero);
                            bsgrund.Soli =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.SoliInsGeld), 2, MidpointRounding.AwayFromZero);
                            bsgrund.ArbgAnteilRenVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L22aAGAnteilRVGesetzlich), 2, MidpointRounding.AwayFromZero);
                            bsgrund.ArbnAnteilRenVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L23aANAnteilRVGesetzlich), 2, MidpointRounding.AwayFromZero);
                            bsgrund.StFreiGeKrankVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L24aSteuerfreiAGZuschussKV), 2, MidpointRounding.AwayFromZero);
                            bsgrund.StFreiPrKrankVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L24bSteuerfreiAGZuschussKVPrivat), 2, MidpointRounding.AwayFromZero);
                            bsgrund.StFreiGePflegeVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L24cSteuerfreiAGZuschussPV), 2, MidpointRounding.AwayFromZero);
                            bsgrund.ArbnAnteilKrankVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L25ANAnteilKV), 2, MidpointRounding.AwayFromZero);
                            bsgrund.ArbnAnteilPflegVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L26ANAnteilPV), 2, MidpointRounding.AwayFromZero);
                            bsgrund.ArbnAnteilArblVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L27ANAnteilAV), 2, MidpointRounding.AwayFromZero);
                            // The Specified flags are raised only for non-null sources, so a null
                            // amount left at 0 is not serialised.
                            if (mitarbeiterdatum.L22aAGAnteilRVGesetzlich != null) bsgrund.ArbgAnteilRenVersSpecified = true;
                            if (mitarbeiterdatum.L23aANAnteilRVGesetzlich != null) bsgrund.ArbnAnteilRenVersSpecified = true;
                            if (mitarbeiterdatum.L24aSteuerfreiAGZuschussKV != null) bsgrund.StFreiGeKrankVersSpecified = true;
                            if (mitarbeiterdatum.L24bSteuerfreiAGZuschussKVPrivat != null) bsgrund.StFreiPrKrankVersSpecified = true;
                            if (mitarbeiterdatum.L24cSteuerfreiAGZuschussPV != null) bsgrund.StFreiGePflegeVersSpecified = true;
                            if (mitarbeiterdatum.L25ANAnteilKV != null) bsgrund.ArbnAnteilKrankVersSpecified = true;
                            if (mitarbeiterdatum.L26ANAnteilPV != null) bsgrund.ArbnAnteilPflegVersSpecified = true;
                            if (mitarbeiterdatum.L27ANAnteilAV != null) bsgrund.ArbnAnteilArblVersSpecified = true;

                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler Besteuerungsgrundlagen (1)");
                            return;
                        }

                        try
                        {
                            // StPflichtArbLohnMKalJahr is sent only for a positive amount.
                            if (mitarbeiterdatum.L19ArbeitslohnMehrereJahre != null)
                            {
                                if (mitarbeiterdatum.L19ArbeitslohnMehrereJahre > 0)
                                {
                                    bsgrund.StPflichtArbLohnMKalJahr = Math.Round(Convert.ToDecimal(mitarbeiterdatum.L19ArbeitslohnMehrereJahre), 2, MidpointRounding.AwayFromZero);
                                    bsgrund.StPflichtArbLohnMKalJahrSpecified = true;
                                }
                            }
                            // Church-tax amounts follow the Besteuerungsmerkmale: the employee
                            // part is written only when a confession was set, and the spouse part
                            // only when the spouse's confession is specified.
                            if (best.Kirchensteuerabzug != null)
                            {
                                bsgrund.ArbnKiSteuer =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.KiStANInsGeld), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbnKiSteuerSpecified = true;
                            }
                            if (best.Kirchensteuerabzug != null)
                            {
                                if (best.Kirchensteuerabzug.ehegkonfessionSpecified)
                                {
                                    bsgrund.EhegKiSteuer =
                                        Math.Round(Convert.ToDecimal(mitarbeiterdatum.KiStEGInsGeld), 2, MidpointRounding.AwayFromZero);
                                    bsgrund.EhegKiSteuerSpecified = true;
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler Besteuerungsgrundlagen (2)");
                            return;
                        }

                        try
                        {
                            // Annual and monthly allowances and additions are written as
                            // whole-number strings, each only when positive. The element itself is
                            // created when either value is positive.
                            if (mitarbeiterdatum.SteuerfreibetragJahr > 0 || mitarbeiterdatum.SteuerfreibetragMonat > 0)
                            {
                                lstb_BesteuerungsmerkmaleCTypeELStAMSteuerfreibetrag sf = new lstb_BesteuerungsmerkmaleCTypeELStAMSteuerfreibetrag();
                                if (mitarbeiterdatum.SteuerfreibetragJahr > 0) sf.jahr = Convert.ToInt32(mitarbeiterdatum.SteuerfreibetragJahr).ToString();
                                if (mitarbeiterdatum.SteuerfreibetragMonat > 0) sf.monat = Convert.ToInt32(mitarbeiterdatum.SteuerfreibetragMonat).ToString();
                                best.Steuerfreibetrag = sf;
                            }
                            if (mitarbeiterdatum.HinzurechnungsbetragJahr > 0 || mitarbeiterdatum.HinzurechnungsbetragMonat > 0)
                            {
                                lstb_BesteuerungsmerkmaleCTypeELStAMHinzurechnungsbetrag sf = new lstb_BesteuerungsmerkmaleCTypeELStAMHinzurechnungsbetrag();
                                if (mitarbeiterdatum.HinzurechnungsbetragJahr > 0) sf.jahr = Convert.ToInt32(mitarbeiterdatum.HinzurechnungsbetragJahr).ToString();
                                if (mitarbeiterdatum.HinzurechnungsbetragMonat > 0) sf.monat = Convert.ToInt32(mitarbeiterdatum.HinzurechnungsbetragMonat).ToString();
                                best.Hinzurechnungsbetrag = sf;
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer}  Fehler Besteuerungsmerkmale (Frei/Hinzurechnungsbeträge)");
                            return;
                        }
                        try
                        {
                            // Versorgungsbezüge require both an L8 amount and a non-empty starting
                            // year.
                            if (mitarbeiterdatum.L8Versorgungsbezug != null
                                && mitarbeiterdatum.L30KalenderjahrBeginnVersorgungsbezug != null
                                && mitarbeiterdatum.L30KalenderjahrBeginnVersorgungsbezug != "")
                            {
                                // Versorgungsbezüge      
                                Versorgungsbezuege vb = new Versorgungsbezuege
                                {
                                    jahr = mitarbeiterdatum.L30KalenderjahrBeginnVersorgungsbezug,
                                    bmgfreibetrag = Math.Round(Convert.ToDecimal(mitarbeiterdatum.L29BGVersorgungsfreibetragZu9), 2, MidpointRounding.AwayFromZero),
                                    Value = Math.Round(Convert.ToDecimal(mitarbeiterdatum.L8Versorgungsbezug), 2, MidpointRounding.AwayFromZero),
                                };
                                if (mitarbeiterdatum.L32Sterbegeld != null)
                                {
                                    vb.einmversbezug =
                                        Math.Round(
                                            Convert.ToDecimal(mitarbeiterdatum.L32Sterbegeld.Value), 2, MidpointRounding.AwayFromZero);
                                    vb.einmversbezugSpecified = true;
                                }
                                if (mitarbeiterdatum.L31ErsterLetzterMonatVersorgungsbezug != null)
                                {
                                    if (mitarbeiterdatum.L31ErsterLetzterMonatVersorgungsbezug != "")
                                    {
                                        // Erster und letzter Monat sind durch ein Nicht-Ziffern-Zeichen getrennt
                                        int i = 1;
                                        // The separator is the first non-digit from index 1 on. So
                                        // "3-12" gives beginn "3" and ende "12", and "03/12" gives
                                        // "03" and "12". With no separator, i equals the length
                                        // and Substring(i + 1) throws. The inner catch swallows
                                        // that, and neither Specified flag is set.
                                        for (; i < mitarbeiterdatum.L31ErsterLetzterMonatVersorgungsbezug.Length; i++)
                                        {
                                            char x = mitarbeiterdatum.L31ErsterLetzterMonatVersorgungsbezug[i];
                                            if (x < '0' || x > '9')
                                            {
                                                break;
                                            }
                                        }

                                        try
                                        {
                                            vb.beginn = Lohnsteuerbescheinigung.getAllgDatum_MMSType
                                                (mitarbeiterdatum.L31ErsterLetzterMonatVersorgungsbezug.Substring(0, i));
                                            vb.ende = Lohnsteuerbescheinigung.getAllgDatum_MMSType
                                                (mitarbeiterdatum.L31ErsterLetzterMonatVersorgungsbezug.Substring(i + 1));
                                            vb.beginnSpecified = true;
                                            vb.endeSpecified = true;
                                        }
                                        catch (Exception e)
                                        {
                                        }
                                    }
                                }
                                bsgrund.VBez = new Versorgungsbezuege[] { vb };
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler Besteuerungsgrundlagen (Versorgungsbezüge)");
                            return;
                        }

                        try
                        {

                            // ErmStVBezMKalJahr requires a positive L9 amount and a non-empty
                            // starting year.
                            if (mitarbeiterdatum.L9SteuerbeguenstigterVersorgungsbezug > 0
                                && mitarbeiterdatum.L30KalenderjahrBeginnVersorgungsbezug != null
                                && mitarbeiterdatum.L30KalenderjahrBeginnVersorgungsbezug != "")
                            {
                                ErmStVBezMKalJahr sd = new ErmStVBezMKalJahr();
                                sd.Value = Math.Round(Convert.ToDecimal(mitarbeiterdatum.L9SteuerbeguenstigterVersorgungsbezug.Value),
                                    2, MidpointRounding.AwayFromZero);
                                sd.jahr = mitarbeiterdatum.L30KalenderjahrBeginnVersorgungsbezug;
                                ErmStVBezMKalJahr[] f = new ErmStVBezMKalJahr[] { sd };
                                bsgrund.ErmStVBezMKalJahr = f;
                            }
                            if (mitarbeiterdatum.L10ArbeitslohnErmaessigt > 0)
                            {
                                bsgrund.ErmStBetrMKalJahr =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.L10ArbeitslohnErmaessigt.Value), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ErmStBetrMKalJahrSpecified = true;
                            }
                            // Taxes on multi-year pay (L11–L14) are written only when L9 or L10 is
                            // positive. The church-tax parts also follow the confession conditions
                            // above, the spouse part through EhegKiSteuerSpecified.
                            if (mitarbeiterdatum.L9SteuerbeguenstigterVersorgungsbezug > 0
                                || mitarbeiterdatum.L10ArbeitslohnErmaessigt > 0)
                            {
                                if (mitarbeiterdatum.L11LSTVon9und10 != null)
                                {
                                    bsgrund.LSteuerMKalJahr =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.L11LSTVon9und10.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                    bsgrund.LSteuerMKalJahrSpecified = true;
                                }
                                if (mitarbeiterdatum.L12SoliVon9und10 != null)
                                {
                                    bsgrund.SoliMKalJahr =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.L12SoliVon9und10.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                    bsgrund.SoliMKalJahrSpecified = true;
                                }
                                if (best.Kirchensteuerabzug != null && mitarbeiterdatum.L13KiStANVon9und10 != null)
                                {
                                    bsgrund.KiSteuerArbnMKalJahr =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.L13KiStANVon9und10.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                    bsgrund.KiSteuerArbnMKalJahrSpecified = true;
                                }
                                if (bsgrund.EhegKiSteuerSpecified && mitarbeiterdatum.L14KiStEGVon9und10 != null)
                                {
                                    bsgrund.KiSteuerEhegMKalJahr =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.L14KiStEGVon9und10.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                    bsgrund.KiSteuerEhegMKalJahrSpecified = true;
                                }
                            }
                            if (mitarbeiterdatum.L15Kurzarbeitergeld != null)
                            {
                                bsgrund.KurzArbGeld =
                                    Math.Round(Convert.ToDecimal(mitarbeiterdatum.L15Kurzarbeitergeld.Value), 2, MidpointRounding.AwayFromZero);
                                bsgrund.KurzArbGeldSpecified = true;
                            }
                            if (mitarbeiterdatum.L16aSteuerfreiArbeitslohDBA > 0)
                            {
                                bsgrund.StFreiArbLohnDBA =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L16aSteuerfreiArbeitslohDBA), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiArbLohnDBASpecified = true;
                            }
                            if (mitarbeiterdatum.L16bSteuerfreiArbeitslohAuslandstaetigkeit > 0)
                            {
                                bsgrund.StFreiArbLohnATE =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L16bSteuerfreiArbeitslohAuslandstaetigkeit), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiArbLohnATESpecified = true;
                            }
                            if (mitarbeiterdatum.L17SteuerfreiAGLeistungFahrten > 0)
                            {
                                bsgrund.StFreiArbgLeistg =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L17SteuerfreiAGLeistungFahrten), 2, MidpointRounding.AwayFromZero);
                                // Specified is set only when the rounded amount is not zero, so a
                                // positive 0.004 rounds to 0.00 and is left out.
                                bsgrund.StFreiArbgLeistgSpecified = bsgrund.StFreiArbgLeistg != new Decimal(0, 0, 0, false, 2);
                            }
                            if (mitarbeiterdatum.L18PauschalAGLeistungenFahrten > 0)
                            {
                                // L18 is converted without the two-place rounding the other
                                // amounts get.
                                bsgrund.PauschArbgLeistg =
                                Convert.ToDecimal(mitarbeiterdatum.L18PauschalAGLeistungenFahrten);
                                bsgrund.PauschArbgLeistgSpecified = true;
                            }
                            if (mitarbeiterdatum.L20SteuerfreiVerpflegungszuschuss > 0)
                            {
                                bsgrund.StFreiVerpfleg =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L20SteuerfreiVerpflegungszuschuss), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiVerpflegSpecified = true;
                            }
                            if (mitarbeiterdatum.L21SteuerfreiAGLeistungDoppelterHaushalt > 0)
                            {
                                bsgrund.StFreiDopHaushalt =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L21SteuerfreiAGLeistungDoppelterHaushalt), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiDopHaushaltSpecified = true;
                            }
                            if (mitarbeiterdatum.L22aAGAnteilRVGesetzlich != null)
                            {
                                bsgrund.ArbgAnteilRenVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L22aAGAnteilRVGesetzlich), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbgAnteilRenVersSpecified = true;
                            }
                            // The berufsständische parts L22b and L23b are set only in this block,
                            // each when its source is non-null.
                            if (mitarbeiterdatum.L22bAGAnteilRVVersorgungsbezug != null)
                            {
                                bsgrund.ArbgAnteilBerufsVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L22bAGAnteilRVVersorgungsbezug), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbgAnteilBerufsVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L23aANAnteilRVGesetzlich != null)
                            {
                                bsgrund.ArbnAnteilRenVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L23aANAnteilRVGesetzlich), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbnAnteilRenVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L23bANAnteilRVVersorgungsbezug != null)
                            {
                                bsgrund.ArbnAnteilBerufsVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L23bANAnteilRVVersorgungsbezug), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbnAnteilBerufsVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L24aSteuerfreiAGZuschussKV != null)
                            {
                                bsgrund.StFreiGeKrankVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L24aSteuerfreiAGZuschussKV), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiGeKrankVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L24bSteuerfreiAGZuschussKVPrivat != null)
                            {
                                bsgrund.StFreiPrKrankVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L24bSteuerfreiAGZuschussKVPrivat), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiPrKrankVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L24cSteuerfreiAGZuschussPV != null)
                            {
                                bsgrund.StFreiGePflegeVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L24cSteuerfreiAGZuschussPV), 2, MidpointRounding.AwayFromZero);
                                bsgrund.StFreiGePflegeVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L28PrivateKVPVPflichtversicherung != null)
                            {
                                bsgrund.BeitrPrKrankVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L28PrivateKVPVPflichtversicherung), 2, MidpointRounding.AwayFromZero);
                                bsgrund.BeitrPrKrankVersSpecified = true;
                            }
                            // Paid child benefit is written only when Kinder exists (not
                            // Steuerklasse 6), the child count is positive and the amount is
                            // positive.
                            if (best.Kinder != null && mitarbeiterdatum.L33AusgezahltesKindergeld>0 && best.Kinder.Value > 0)
                            {
                                bsgrund.AusgezKinderGeld =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L33AusgezahltesKindergeld), 2, MidpointRounding.AwayFromZero);
                                bsgrund.AusgezKinderGeldSpecified = true;
                            }
                            if (mitarbeiterdatum.L34DBATuerkei != null)
                            {
                                bsgrund.FreibetragDbaTuerkei =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L34DBATuerkei), 2, MidpointRounding.AwayFromZero);
                                bsgrund.FreibetragDbaTuerkeiSpecified = true;
                            }
                            if (mitarbeiterdatum.L35ArbgAnteilZusatzVers != null)
                            {
                                bsgrund.ArbgAnteilZusatzVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L35ArbgAnteilZusatzVers), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbgAnteilZusatzVersSpecified = true;
                            }
                            if (mitarbeiterdatum.L36ArbnAnteilZusatzVers != null)
                            {
                                bsgrund.ArbnAnteilZusatzVers =
                                Math.Round(Convert.ToDecimal(mitarbeiterdatum.L36ArbnAnteilZusatzVers), 2, MidpointRounding.AwayFromZero);
                                bsgrund.ArbnAnteilZusatzVersSpecified = true;
                            }
                        }
                        catch (Exception e)
                        {
                            resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler Besteuerungsgrundlagen (3)");
                            return;
                        }

                        // The missing-Bundesland message is attached to the certificate itself.
                        if (skipReasonMitarbeiter != "")
                        {
                            lstb.CustomMessage = skipReasonMitarbeiter;
                        }

                        try
                        {

                            // The certificate joins the open block before its log row is built. If
                            // building the log row throws, the certificate stays in the block, and
                            // the loop goes on without a matching log row.
                            lstbs.Add(lstb);
                            // The log row's amounts come from the L3–L5 fields, not from the
                            // BruttoInsGeld, LStInsGeld and SoliInsGeld values written into the
                            // certificate. refKmID keeps the row's kmID from the stored procedure,
                            // and NutzdatenTicket the ticket of the enclosing block.
                            ElsterGUI.Model.txElsterSentLStBs els_sent_lstb =
                                new ElsterGUI.Model.txElsterSentLStBs()
                                {
                                    tblPersonal_PK = mitarbeiterdatum.MitarbeiterPK,
                                    Brutto = mitarbeiterdatum.L3BruttoInsGeld.GetValueOrDefault(),
                                    Lohnsteuer = mitarbeiterdatum.L4LStInsGeld.GetValueOrDefault(),
                                    Soli = mitarbeiterdatum.L5SoliInsGeld.GetValueOrDefault(),
                                    Steuerklasse = mitarbeiterdatum.MitarbeiterSteuerklasse.ToString(),
                                    Kirchensteuermerkmale = kischl,
                                    Kinderfreibeträge = mitarbeiterdatum.MitarbeiterKinder,
                                    eTin = person.ETIN(),
                                    Geburtsdatum = mitarbeiterdatum.MitarbeiterGeburtsdatum,
                                    Name = mitarbeiterdatum.MitarbeiterNachname,
                                    Vorname = mitarbeiterdatum.MitarbeiterVorname,
                                    Strasse = mitarbeiterdatum.MitarbeiterStrasse,
                                    Hausnummer = adr1.Hausnummer?? "",
                                    HausnummerZusatz = adr1.HNrZusatz?? "",
                                    PLZ = mitarbeiterdatum.MitarbeiterPLZ,
                                    Ort = mitarbeiterdatum.MitarbeiterOrt,
                                    Land = mitarbeiterdatum.MitarbeiterLand,
                                    kmID = kmid,
                                    refKmID = mitarbeiterdatum.kmID,
                                    ElsterBundesland = mitarbeiterdatum.BundeslandElsterKuerzel,
                                    IdNr = mitarbeiterdatum.SteuerIdent,
                                    Ordnungsmerkmal = mitarbeiterdatum.MitarbeiterPersonalnummer,
                                    Finanzamt4stellig = mitarbeiterdatum.FinanzamtBufa,
                                    Geschlecht = mitarbeiterdatum.MitarbeiterGeschlecht,
                                    NutzdatenTicket = nutzdaten_ticket
                                };
                            // This collection is the one attached to the protocol, so the row is
                            // saved together with it.
                            elster_sent_lstbs.Add(els_sent_lstb);

                            ErrorLogger.GetErrorLogger().logInfo($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} hinzugefügt.");
                        }
                        catch (Exception e)
                        {
                            ErrorLogger.GetErrorLogger().logInfo($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler!");
                           resultHandler($"Mitarbeiter {mitarbeiterdatum.MitarbeiterPersonalnummer} Fehler Protokollerstellung");
                        }
                    }
                }
                // Hinzufügung des Nutzdatenblocks
                if (lstbs != null)
                {
                    // This part runs only when at least one row reached the block logic. Otherwise
                    // the method goes straight to CloseEric and SaveChanges without adding a
                    // protocol.
                    if (progressHandler!=null)
                    {
                        progressHandler(100, "Prüfe ermittelte Daten");
                    }
                   

                    // The last open block is closed the same way as inside the loop, with the
                    // final Bundesland as Empfaenger.
                    Nutzdatenblock nutzdatenblock2 = new Nutzdatenblock();
                    nutzdatenblock2.NutzdatenHeader = new NutzdatenHeader()
                    {
                        DatenLieferant = ecfg.DatenuebermittlerName + ";" + ecfg.DatenuebermittlerEmail,
                        version = NutzdatenHeaderVersion.Item11,
                        NutzdatenTicket = (nutzdaten_ticket++).ToString(),
                        Hersteller = new NDH_HerstellerCType()
                        {
                            ProduktName = ElsterKonstanten.PRODUCT_NAME,
                          ProduktVersion = ElsterKonstanten.PRODUCT_VERSION_FRONTEND

                    },
                        Empfaenger = new NDH_Empfaenger()
                        {
                            id = EmpfaengerIDS.L,
                            Value = bundesland_zust_fa
                        },

                        Zusatz = new NDH_ZusatzCType()
                        {
                            Info = new[] { bescheinigung_art }
                        }
                    };
                    nutzdatenblock2.Nutzdaten = new Nutzdaten()
                    {
                        Items = lstbs.ToArray()
                    };

                    nutzdatenblock = nutzdatenblock2;
                    nutzdatenblocks.Add(nutzdatenblock);

                    // The DatenTeil holds all blocks in the order they were closed.
                    datenteil = new DatenTeil();
                    datenteil.Nutzdatenblock = nutzdatenblocks.ToArray();

                    // The serialiser writes a placeholder namespace, which is replaced by the
                    // tax-year namespace from getElsterLohnNamespace.
                    string ns_replace = getElsterLohnNamespace(steuerjahr);
                    string xmltext = GetSerialized(datenteil).Replace("www.elsterlohn.de/20yy-0x/XMLSchema", ns_replace);

                    // The root's xsi and xsd declarations are removed by exact string match, so
                    // the replacement takes effect only when the serialiser emits them in exactly
                    // this order and spacing.
                    xmltext = xmltext.Replace("<DatenTeil xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">", "<DatenTeil>");
                    string raw;
                    string code;
                    // CreateTH wraps the DatenTeil in a transfer header, and the marker is passed
                    // only in test mode. code receives the full XML and raw the diagnostic text.
                    // ret is examined only after the per-certificate checks.
                    ret = eric.CreateTH(xmltext, t_verfahren, "LStB", "send-Auth", ecfg.Testmarker ? "220000000" : null,
                        ElsterKonstanten.HERSTELLER_ID, ecfg.DatenuebermittlerName + ";" + ecfg.DatenuebermittlerEmail, ElsterKonstanten.PRODUCT_VERSION_FRONTEND, public_key, out code, out raw);

                    // Prüfung der einzelnen Bescheinigungen

                    StringBuilder sbzm = new StringBuilder();
                    // Each certificate checks itself against the test flag, and the messages of
                    // all failing certificates across all blocks are collected before deciding.
                    foreach (Nutzdatenblock nd in nutzdatenblocks)
                    {
                        foreach (Lohnsteuerbescheinigung lstbd in nd.Nutzdaten.Items)
                        {
                            if (!lstbd.check(ecfg.Testmarker))
                            {
                                sbzm.Append(lstbd.Fehlermeldungen());
                            }
                        }
                    }
                    // Any collected message stops the run in both steps, before the CreateTH
                    // result is looked at and before the protocol is added.
                    if (sbzm.Length > 0)
                    {
                        sbzm.Append("\nEs wurde keine Meldung erzeugt!");
                        resultHandler(sbzm.ToString());
                        return;
                    }
                    else
                    {
                        // In the Second step the new protocol is marked erledigt and points to the
                        // first step's protocol through "midref=" plus vault.Reference.
                        if (vault.Step == Vault.EnumStep.Second)
                        {
                            // Bestätigung ist Zugleich der Abschluß der anderen Sendung
                            elster_protokoll.erledigt = true;
                            elster_protokoll.SendeStatus = "midref=" + vault.Reference;
                        }

                        // A run restricted to an employee range records that Von-Bis range on the
                        // protocol.
                        if (vault.VonMitarbeiter!="")
                        {
                            elster_protokoll.einschraenkung = vault.VonMitarbeiter + "-" + vault.BisMitarbeiter;
                        }
                        // A failed CreateTH releases ERIC and stops before CheckXML.
                        if (ret != eric_fehlercode.ERIC_OK)
                        {
                            resultHandler($"Fehler im ERIC-Modul beim Erstellen des Transferheaders Fehlernummer: {ret} Fehlertext:{raw}\nEs wurde keine Meldung erzeugt!");
                            Eric.CloseEric();
                            return;
                        }
                        ErrorLogger.GetErrorLogger().logInfoKurz("CheckXML");
                        bool haserror = false;
                        ret =
                            eric.CheckXML(t_verfahren, code,
                                out raw);
                        // ErrCode mapping: 0 when CheckXML succeeds, 109 for an unknown parameter,
                        // an unsupported function or any other code, and 100 or 0 for schema
                        // validation, depending on the filter below. ElsterXml is stored only for
                        // success and schema-validation results.
                        switch (ret)
                        {
                            case eric_fehlercode.ERIC_OK:
                                elster_protokoll.ElsterXml = code;
                                elster_protokoll.ErrCode = 0;
                                break;
                            case eric_fehlercode.ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR:
                                elster_protokoll.ErrCode = 109;
                                break;
                            case eric_fehlercode.ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT:
                                elster_protokoll.ErrCode = 109;
                                break;
                            case eric_fehlercode.ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER:
                                var lines = raw.Split(new[] { System.Environment.NewLine },
                                    StringSplitOptions.RemoveEmptyEntries);

                                // Schema messages are filtered: lines starting "XML-Datei wurde "
                                // and mismatches of the listed regular-expression facet are
                                // ignored, and any other line counts as a real error.
                                foreach (string x in lines)
                                {
                                    if (x.StartsWith("XML-Datei wurde "))
                                        continue;
                                    if (x.Contains("' does not match regular expression facet '([S|M|F]|(FR1|FR2|FR3))([,| ]([S|M|F]|(FR1|FR2|FR3))){0,3}"))
                                    {
                                        continue;
                                    }
                                    haserror = true;
                                } 
                                if (haserror)
                                {
                                    // On a real error, the generated XML is written to a dump file
                                    // named after today's date in the ELSTER home directory,
                                    // replacing an earlier dump from the same day. A readable
                                    // summary and the raw text are then appended to sbzm.
                                    var dir = DateTime.Now.ToString("yyyy-MM-dd");
                                    string dumpFile = ElsterConfig.getElsterHomePath() + "\\LstBDump_" + dir + ".xml";
                                    // Existing file
                                    if (File.Exists(dumpFile))
                                    {
                                        File.Delete(dumpFile);
                                    }
                                    // Create the file and write to it.
                                    writeXMLStringToFile(code, dumpFile, "UTF-8");

                                    elster_protokoll.ElsterXml = code;
                                    var validationText = GetReadableValidationResult(raw, code);
                                    sbzm.Append(
                                        $"\n\nValidierungsfehler\n{validationText}\nAusführlicher Fehlertext:\n{raw}");
                                    elster_protokoll.ErrCode = 100;
                            }
                                else
                                {
                                    elster_protokoll.ElsterXml = code;
                                    elster_protokoll.ErrCode = 0;
                                }
                                break;
                            // Unknown codes are reported but do not stop the run, so the protocol
                            // is still added, with ErrCode 109.
                            default:
                                resultHandler($"Unbekannter Fehler im ERIC-Modul Fehlernummer: {ret} Fehlertext:{raw}");
                                elster_protokoll.ErrCode = 109;
                                break;
                        }

                        // In the First step, collected schema errors stop the run. In the Second
                        // step, the protocol is added even with ErrCode 100.
                        if (vault.Step!=Vault.EnumStep.Second)
                        {
                            if (sbzm.Length > 0)
                            {
                                sbzm.Append("\nEs wurde keine Meldung erzeugt!");
                                resultHandler(sbzm.ToString());
                                return;
                            }
                        }

                        
                        ErrorLogger.GetErrorLogger().logInfoKurz("Ergebnis CheckXML:" + ret);
                        context.txElsterLogSent.Add(elster_protokoll);
                    }

                }

                // ERIC is released before the database write, whether or not a block was built.
                Eric.CloseEric();


                // Sendeinformationen in Datenbank eintragen. 

                // Sendung erfassen              
                try
                {
                    // After a successful save in the First step, vault.Reference holds the new
                    // protocol's PK, which the Second step writes into its "midref=" status.
                    context.SaveChanges();
                    if (vault.Step == Vault.EnumStep.First)
                    {
                        vault.Reference = elster_protokoll.PK.ToString();
                    }
                }
                catch (DbEntityValidationException e)
                {
                    // Validation errors are folded into a chain of InvalidOperationExceptions.
                    // Each message wraps the previous exception, starting from the original
                    // DbEntityValidationException, so the thrown exception carries the last
                    // message and its inner chain leads back through the rest.
                    Exception raise = e;
                    foreach (var validationErrors in e.EntityValidationErrors)
                    {
                        foreach (var validationError in validationErrors.ValidationErrors.Cast<DbValidationError>().Select(
                                    validationError => new { validationError, Message = String.Format("{0}:{1}",
                                        validationErrors.Entry.Entity.ToString(),
                                        validationError.ErrorMessage)
                                    }).Select(b => b.Message))
                        {
                            raise = new InvalidOperationException(validationError, raise);
                        }
                    }
                    throw raise;
                }
        }
    }
}
