using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using BraneZo.Controller;
using BraneZo.Elster;
using BraneZo.EricModule;
using BraneZo.Helper;
using ElsterGUI.Model;
using lanmevio.system.tools;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ElsterGUI.View
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml: listet die Sendungen und ruft die Aufgaben des
    /// Controllers auf; die Arbeit selbst bleibt im Controller und in ElsterConfig.
    /// </summary>
    public partial class MainWindow : DXWindow
    {
        /// <summary>
        /// Context of the three lists; replaced by a fresh one on every refresh, so that the
        /// lists show what the jobs have written.
        /// </summary>
        private dbMainDevelopBraneZoEntities db;

        /// <summary>
        /// Only open while a proceeding's certificates are built; progressHandler writes to it.
        /// </summary>
        private DXWindowProgressBar _progressBar;

        public MainWindow()
        {
            InitializeComponent();

            ElsterLStBesch.resultHandler = text => MessageBox.Show(text);
            ElsterLStBesch.progressHandler = (value, text) =>
            {
                if (_progressBar != null)
                {
                    _progressBar.setCurrentValue(value);
                    _progressBar.Title = text;
                    // The job runs on the UI thread; this lets the bar repaint in between.
                    _progressBar.Dispatcher.Invoke(() => { }, DispatcherPriority.Background);
                }
            };
            // An empty PIN tells the controller that the input was cancelled.
            ElsterLStBesch.passwordHandler = (out string passwd) =>
            {
                DXWindowPinEingabe pinEingabe = new DXWindowPinEingabe { Owner = this };
                pinEingabe.ShowDialog();
                passwd = pinEingabe.PIN;
            };
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ElsterConfig config = new ElsterConfig();
            try
            {
                config.readDefaultConfigFile();
            }
            catch (FileNotFoundException)
            {
                // Ohne elster.xml zuerst die Einstellungen
                new Optionen { Owner = this }.ShowDialog();
            }

            buttonZertifikat.Visibility = ElsterConfig.advanced() ? Visibility.Visible : Visibility.Collapsed;

            // Datenbank aktualisieren: die Skripte laufen, wenn der Datenbankstand nicht der des
            // Programms ist, sich nicht lesen lässt (neue Datenbank ohne txGlobal) oder
            // --force-update angegeben wurde; --sqlsuper führt zusätzlich die *.ssql-Skripte aus.
            using (new WaitCursor())
            {
                try
                {
                    string datenbankstand = null;
                    try
                    {
                        datenbankstand = ElsterConfig.GetVelvaTroTools().GetGlobalValue(velvatroSystemTools.EnumGlobalKeys.gkBraneZoVersion);
                    }
                    catch (Exception)
                    {
                    }
                    if (ElsterConfig.forceUpdate() || datenbankstand != ElsterKonstanten.PRODUCT_DB_VERSION)
                    {
                        if (!config.CheckAndUpdateDB())
                            MessageBox.Show("Die Aktualisierung der Datenbank ist fehlgeschlagen.");
                    }
                    if (ElsterConfig.SQLSuperUser() && !config.doSqlCommands())
                        MessageBox.Show("Die Ausführung der SQL-Befehle ist fehlgeschlagen.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            LadeSendungen();
        }

        /// <summary>
        /// Liest die drei Listen neu; Ladefehler werden angezeigt, die Listen bleiben dann leer.
        /// </summary>
        private void LadeSendungen()
        {
            try
            {
                db = ElsterConfig.getDefaultContext();
                gridSendungen.ItemsSource = db.vwxElsterSendungen.ToList();
                gridGesendet.ItemsSource = db.vwxElsterGesendet.ToList();
                gridErledigt.ItemsSource = db.vwxElsterErledigt.ToList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Die gewählte Zeile der Liste im offenen Reiter (vwxElsterSendungen, vwxElsterGesendet
        /// oder vwxElsterErledigt; alle drei haben dieselben Spalten); null ohne Auswahl.
        /// </summary>
        private dynamic AusgewaehlteZeile()
        {
            object zeile = ((GridControl)((TabItem)tabSendungen.SelectedItem).Content).SelectedItem;
            if (zeile == null)
                MessageBox.Show("Bitte eine Sendung auswählen!");
            return zeile;
        }

        /// <summary>
        /// Der Eintrag in txElsterLogSent zur gewählten Zeile; null ohne Auswahl.
        /// </summary>
        private txElsterLogSent AusgewaehlteSendung()
        {
            dynamic zeile = AusgewaehlteZeile();
            if (zeile == null)
                return null;
            Guid pk = zeile.PkTxElsterLogSent;
            return db.txElsterLogSent.Find(pk);
        }

        /// <summary>
        /// Runs a certificate job once, and a second time for the employees without a tax id
        /// when the first pass found some.
        /// </summary>
        private static void ErstelleInZweiDurchgaengen(ElsterLStBesch.Vault vault, Action<ElsterLStBesch.Vault> lauf)
        {
            lauf(vault);
            if (vault.MissingIdsFound() > 0)
            {
                vault.Step = ElsterLStBesch.Vault.EnumStep.Second;
                lauf(vault);
            }
        }

        private void ButtonNeu_Click(object sender, RoutedEventArgs e)
        {
            DXWindowSendungNeu sendungNeu = new DXWindowSendungNeu { Owner = this };
            sendungNeu.ShowDialog();
            if (sendungNeu.Canceled)
                return;

            ElsterLStBesch.Vault vault = ElsterLStBesch.createVault();
            if (sendungNeu.SelectedVerfahren != Guid.Empty)
            {
                // Ganzes Verfahren: optional ein Bereich von Personalnummern "von-bis"
                DXWindowMaVonBis maVonBis = new DXWindowMaVonBis { Owner = this };
                maVonBis.ShowDialog();
                if (maVonBis.Canceled)
                    return;
                string[] bereich = maVonBis.VonBis.Split('-');
                if (bereich[0].Trim() != "")
                {
                    vault.VonMitarbeiter = bereich[0].Trim();
                    vault.BisMitarbeiter = bereich[bereich.Length - 1].Trim();
                }

                tblVerfahren verfahren = db.tblVerfahren.Find(sendungNeu.SelectedVerfahren);
                _progressBar = new DXWindowProgressBar { Owner = this };
                _progressBar.Show();
                using (new WaitCursor())
                {
                    ErstelleInZweiDurchgaengen(vault, v => ElsterLStBesch.ErstelleLohnsteuerbescheinigung(verfahren, db, v));
                }
                _progressBar.Close();
                _progressBar = null;
            }
            else
            {
                tbl_ausschuettung aus = db.tbl_ausschuettung.Find(sendungNeu.SelectedAus);
                using (new WaitCursor())
                {
                    if (sendungNeu.Lohnsteuerbescheinigung)
                        ErstelleInZweiDurchgaengen(vault, v => ElsterLStBesch.ErstelleLohnsteuerbescheinigung(aus, db, v));
                    if (sendungNeu.Anmeldung)
                        ElsterLStBesch.ErstelleLohnsteueranmeldung(aus, db);
                }
            }
            LadeSendungen();
        }

        private void ButtonSenden_Click(object sender, RoutedEventArgs e)
        {
            txElsterLogSent sendung = AusgewaehlteSendung();
            if (sendung == null)
                return;

            ElsterConfig config = new ElsterConfig();
            try
            {
                config.readDefaultConfigFile();
            }
            catch (FileNotFoundException)
            {
            }
            WindowDatenpruefungDialog pruefung = new WindowDatenpruefungDialog(config.Testmarker) { Owner = this };
            pruefung.ShowDialog();
            if (pruefung.Canceled)
                return;

            using (new WaitCursor())
            {
                ElsterLStBesch.SendeMeldung(sendung, db);
            }
            LadeSendungen();
        }

        private void ButtonProtokoll_Click(object sender, RoutedEventArgs e)
        {
            txElsterLogSent sendung = AusgewaehlteSendung();
            if (sendung == null)
                return;
            if (!sendung.gesendet)
            {
                MessageBox.Show("Nur für gesendete Meldungen gibt es ein Protokoll!");
                return;
            }

            string protokolldatei;
            using (new WaitCursor())
            {
                ElsterLStBesch.HoleProtokoll(sendung, db, out protokolldatei);
            }
            // Das Protokoll im Anzeigeprogramm des Systems öffnen
            if (protokolldatei != null)
                Process.Start(new ProcessStartInfo(protokolldatei) { UseShellExecute = true });
            LadeSendungen();
        }

        private void ButtonAlleProtokolle_Click(object sender, RoutedEventArgs e)
        {
            // The chosen filing supplies the public key the answers are encrypted with.
            txElsterLogSent sendung = AusgewaehlteSendung();
            if (sendung == null)
                return;

            string protokolldatei;
            using (new WaitCursor())
            {
                ElsterLStBesch.PruefeTickets(sendung, db, out protokolldatei);
            }
            LadeSendungen();
        }

        private void ButtonStorno_Click(object sender, RoutedEventArgs e)
        {
            txElsterLogSent sendung = AusgewaehlteSendung();
            if (sendung == null)
                return;
            if (!sendung.LSTB || !sendung.gesendet)
            {
                MessageBox.Show("Nur gesendete Lohnsteuerbescheinigungen können storniert werden!");
                return;
            }

            using (new WaitCursor())
            {
                ElsterLStBesch.ErstelleLStBStorno(sendung, db);
            }
            LadeSendungen();
        }

        private void ButtonLoeschen_Click(object sender, RoutedEventArgs e)
        {
            dynamic zeile = AusgewaehlteZeile();
            if (zeile == null)
                return;

            DateTime? datum = zeile.datum;
            Eintrag_loeschen loeschen = new Eintrag_loeschen((string)zeile.Art, (string)zeile.AZ, (string)zeile.SchuldnerName,
                (string)zeile.paragraph, datum?.ToString("dd.MM.yyyy")) { Owner = this };
            loeschen.ShowDialog();
            if (loeschen.Canceled)
                return;

            Guid pk = zeile.PkTxElsterLogSent;
            txElsterLogSent sendung = db.txElsterLogSent.Find(pk);
            sendung.deleted = true;
            db.SaveChanges();
            LadeSendungen();
        }

        private void ButtonOptionen_Click(object sender, RoutedEventArgs e)
        {
            new Optionen { Owner = this }.ShowDialog();
            LadeSendungen();
        }

        private void ButtonWebseite_Click(object sender, RoutedEventArgs e)
        {
            new Browser { Owner = this }.Show();
        }

        /// <summary>
        /// Nur mit --advanced sichtbar: legt das Zertifikat im BraneZo-Verzeichnis an.
        /// </summary>
        private void ButtonZertifikat_Click(object sender, RoutedEventArgs e)
        {
            ElsterConfig config = new ElsterConfig();
            try
            {
                config.readDefaultConfigFile();
            }
            catch (FileNotFoundException)
            {
            }
            eric_fehlercode ergebnis;
            using (new WaitCursor())
            {
                ergebnis = config.CreateNewCertificate();
            }
            MessageBox.Show("Zertifikat erstellen: " + ergebnis);
        }
    }
}
