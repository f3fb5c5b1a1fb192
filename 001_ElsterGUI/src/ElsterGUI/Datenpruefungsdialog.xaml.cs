/*
 * Modal confirmation shown before submissions are sent to ELSTER; the caller reads Canceled after
 * the dialog closes. Canceled starts true and only the send button clears it, so the cancel
 * button, the window's close box and any other close all count as cancellation. On load the dialog
 * reads the default configuration. If that file is missing, it shows a first-run notice and leaves
 * the hint label unset. Otherwise the label warns about test mode or asks about real transmission,
 * according to the flag passed to the constructor.
 */
using DevExpress.Xpf.Core;
using BraneZo.Elster;
using System.IO;
using System.Windows;

namespace ElsterGUI
{
    /// <summary>
    /// Dialog zur Bestätigung des Versands an Elster
    /// </summary>
    public partial class WindowDatenpruefungDialog : Window
    {
        /// <summary>
        /// Set once by the constructor and used only to choose the hint text in Window_Loaded.
        /// </summary>
        private bool _Testmodus = false;
        private bool _canceled = true;

        public bool Canceled
        {
            get => _canceled;
        }

        public WindowDatenpruefungDialog(bool pTestmodus)
        {
            InitializeComponent();

            _Testmodus = pTestmodus;
        }


        /// <summary>
        /// Abbrechen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Senden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSenden_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before Close so the caller sees the send decision once the
            // dialog returns.
            _canceled = false;
            Close();
        }


        /// <summary>
        /// Hinweis anzeigen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ElsterConfig config = new ElsterConfig();

            try
            {
                // Only FileNotFoundException is handled here; any other read error escapes the
                // Loaded handler.
                config.readDefaultConfigFile();
            }
            catch (FileNotFoundException)
            {
                // Datei nicht vorhanden

                MessageBox.Show($"Sie rufen das Programm vermutlich zum ersten Mal auf.\r\nZunächst werden erforderliche Komponenten heruntergeladen.\r\n\r\nBitte warten Sie ab, bis Sie einen Hinweis erhalten, dass die Installation abgeschlossen wurde.\r\n\r\nAnschließend geben Sie Ihre Kontaktdaten, die Daten für die Datenbankanbindung sowie das Zertifikat an."
                    , "Hinweis");

                return;
            }


            if (_Testmodus)
            {
                lblUserHinweis.Content = "Sie senden im Testmodus. Die Daten werden angenommen, aber nicht verarbeitet.\n\nVerwenden Sie keine Echtdaten (Personendaten!) für Testsendungen.\n\nTestsendungen dienen ausschließlich zum Testen der Funktionalität.";
            }
            else
            {
                lblUserHinweis.Content = "Sollen die Sendungen für die Verarbeitung übermittelt werden?.";
            }

        }
    }
}
