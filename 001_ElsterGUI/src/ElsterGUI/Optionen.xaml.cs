/*
 * Settings window for the ELSTER connection: contact data, database connection, the ERIC library
 * directory and the certificate. The configuration object is created and loaded in ContentRendered
 * and then set as DataContext, so bound fields edit that same instance. The password box is copied
 * to and from it by hand, and every button handler works on it. OK writes the configuration to XML
 * and sets saved for the caller. Test buttons load the ERIC library from the configured directory
 * to list its component versions or to check the certificate and its PIN state; another button
 * tests the database connection.
 */
using DevExpress.Xpf.Core;
using lanmevio.system.tools;
using BraneZo.Elster;
using BraneZo.EricModule;
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.XPath;
using Forms = System.Windows.Forms;

namespace ElsterGUI
{
    /// <summary>
    /// Konfiguration der ELSTER-Einstellungen
    /// </summary>
    public partial class Optionen : DXWindow
    {
        /// <summary>
        /// Becomes true only after ButtonOK_Click has written the configuration; callers read it
        /// through saved.
        /// </summary>
        private bool _wasSaved;
        /// <summary>
        /// Null until ContentRendered. The test and browse handlers use it without a check, while
        /// ButtonOK_Click does nothing as long as it is null.
        /// </summary>
        private ElsterConfig config;
           

        // Eigenschaft saved
        public bool saved { get => _wasSaved; }

        public Optionen()
        {
            InitializeComponent();
            _wasSaved = false;
        }



        /// <summary>
        /// Fortschrittsanzeige
        /// </summary>
        /// <param name="fortschritt">Fortschrittsmeldung</param>
        /// <param name="terminated">wird Vorgang beendet?</param>
        private void InstallProgress(string fortschritt, bool terminated)
        {
            // Dispatcher.Invoke marshals the label update onto the window's thread, so this
            // callback may be raised from another thread.
            this.Dispatcher.Invoke(() => this.lblProgress.Content = fortschritt);
        }


        /// <summary>
        /// Abschluss der Installation
        /// </summary>
        /// <param name="Feedback">Feedback</param>
        /// <param name="result">Result</param>
        private void InstallCompleted(string Feedback, Exception result)
        {
            // A null exception means success. The OK button is re-enabled on the window's thread
            // either way, but the progress label is hidden only on success.
            if (result == null)
            {
                this.Dispatcher.Invoke(() => 
                {
                lblProgress.Visibility = Visibility.Hidden;   
                MessageBox.Show("Installation wurde erfolgreich abgeschlossen!");
                    buttonOK.IsEnabled = true;
                });
            }
            else
            {
                this.Dispatcher.Invoke(() => 
                {
                    string fehlerTxt = "Es ist ein Fehler aufgetreten:\n" + result.Message;
                    MessageBox.Show(fehlerTxt);
                    buttonOK.IsEnabled = true;
                });

            }
        }
    

    private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Abbrechen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonAbbruch_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (config != null)
            {
                // Names longer than 45 characters are cut to their first 45 before saving; for
                // example, a 50-character name keeps characters 0 to 44. Shorter names are not
                // touched here.
                if (txtboxDatenuebermittlerName.Text.Length > 45)
                {
                    MessageBox.Show("Achtung! Name des Datenübermittlers ist zu lang und wird gekürzt! Maximal erlaubte Länge: 45 Zeichen.");
                    config.DatenuebermittlerName = txtboxDatenuebermittlerName.Text.Substring(0, 45);
                }

                // PasswordBox.Password is not bindable, so its content is copied into the
                // configuration before writing.
                config.DatabasePassword = pw.Password;

                config.writeXML();
                MessageBox.Show("Die Einstellungen wurden gespeichert!");

                _wasSaved = true;
                Close();
            }
        }

        /// <summary>
        /// Test des ELSTER-Pfades
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonTestEric_Click(object sender, RoutedEventArgs e)
        {
            // The existence check gives a clear message before any attempt to load the library
            // from this directory.
            if (!Directory.Exists(config.EricDLLPathVersion))
            {
                MessageBox.Show("Das angegenbene Verzeichnis existiert nicht.", "Hinweis");
            }
            else
            {
                try
                {
                    string pfad = config.EricDLLPathVersion;

                    Eric eric = Eric.GetEric(pfad, pfad, false);

                    string response = "";

                    // On ERIC_OK the response holds the version XML parsed below; any other code
                    // is reported as a failed test.
                    eric_fehlercode res = eric.GetEricVersionInfo(out response);

                    if (res == eric_fehlercode.ERIC_OK)
                    {
                        // erfolgreich -> Version nachschauen
                        XmlDocument xmlDoc = new XmlDocument();

                        xmlDoc.LoadXml(response);

                        XPathNavigator xNav = xmlDoc.CreateNavigator();

                        XmlNamespaceManager nsMan = new XmlNamespaceManager(xNav.NameTable);

                        // The version XML's elements live in this namespace, so every XPath step
                        // uses the p prefix.
                        nsMan.AddNamespace("p", @"http://www.elster.de/EricXML/1.0/EricVersion");

                        // Each Bibliothek element adds one line "Name Produktversion" to the
                        // summary. A missing child element yields a null node, and the resulting
                        // exception is shown by the catch below.
                        XPathNodeIterator xIter = xNav.Select(@"//p:Bibliothek", nsMan);

                        StringBuilder sb = new StringBuilder("Versionsübersicht:\n\n");

                        while (xIter.MoveNext())
                        {
                            string lib_name = xIter.Current.SelectSingleNode("p:Name", nsMan).Value;
                            string lib_version = xIter.Current.SelectSingleNode("p:Produktversion", nsMan).Value;

                            sb.Append(lib_name + " " + lib_version + "\n");

                        }

                        MessageBox.Show(sb.ToString(), "Test erfolgreich");
                    }
                    else
                    {
                        MessageBox.Show("Der Test ist fehlgeschlagen!", "Fehlgeschlagen");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a failed library load or an XML parse error, is
                    // shown in full.
                    MessageBox.Show(ex.ToString(), "Fehler");
                }
            }
        }


        /// <summary>
        /// Test des Connection Strings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The password is copied first so the test uses what is currently typed, even before
            // saving.
            config.DatabasePassword = pw.Password;

            if (config.testDefaultConnectionString())
            {
                MessageBox.Show("Verbindung konnte erfolgreich hergestellt werden.");
            }
            else
            {
                MessageBox.Show("Verbindung fehlgeschlagen. Bitte Daten prüfen.");
            }
        }


        /// <summary>
        /// 64- oder 32-Bit?
        /// </summary>
        /// <returns></returns>
        private static string ProgramFilesx86()
        {
            // IntPtr.Size of 8 means a 64-bit process, and a set PROCESSOR_ARCHITEW6432 means a
            // 32-bit process on 64-bit Windows. Both cases return the x86 Program Files folder;
            // otherwise the plain ProgramFiles folder is returned.
            if (8 == IntPtr.Size
                || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }


        /// <summary>
        /// Test des Zertifikats
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            string pfad = config.EricDLLPathVersion;

            Eric eric = Eric.GetEric(pfad, pfad, false);

            eric_fehlercode erg;

            uint rcHandleToCertificate;
            uint rcHandleToBuffer;

            // Opens the configured certificate path and yields the certificate handle used for the
            // PIN status query below.
            erg = eric.GetHandleToCertificate(out rcHandleToCertificate, out rcHandleToBuffer, config.ZertifikatPfad);

            // A missing stick or an invalid path ends the test. ERIC_OK shows success, and ERIC_OK
            // as well as any unlisted code goes on to the PIN status check, the latter without a
            // message.
            switch (erg)
            {
                case eric_fehlercode.ERIC_CRYPT_E_P11_SLOT_EMPTY:
                    MessageBox.Show("Es ist kein Sicherheitsstick vorhanden!");
                    return;
                case eric_fehlercode.ERIC_OK:
                    MessageBox.Show("Test erfolgreich.");
                    break;
                case eric_fehlercode.ERIC_CRYPT_E_PSE_PATH:
                    MessageBox.Show("Ungültiger Pfad!");
                    return;
                default:
                    break;
            }

            uint status;

            // Only the blocked and last-retry states produce a warning; other status values show
            // nothing.
            if (eric.GetPinStatus(rcHandleToCertificate, out status, 0) != eric_fehlercode.ERIC_OK)
                MessageBox.Show("Status des Sicherheitsmediums konnte nicht ermittelt werden.");
            else
            {
                switch (status)
                {
                    case (uint)eric_pinstatus.ERIC_PIN_STATUS_BLOCKED:
                        MessageBox.Show("Das Sicherheitsmedium ist gesperrt.");
                        break;
                    case (uint)eric_pinstatus.ERIC_PIN_STATUS_LAST_RETRY:
                        MessageBox.Show("Das Sicherheitsmedium wird bei nächster fehlerhafter Passworteingabe gesperrt!!!");
                        break;
                    default:
                        break;
                }
            }
        }

        private void DXWindow_ContentRendered(object sender, EventArgs e)
        {
            // The billing tab starts hidden. It is shown only if a database server is set, the
            // connection test succeeds and the global value read below equals "1".
            optionTabAbrechnung.Visibility = Visibility.Hidden;            
            lblProgress.Visibility = Visibility.Hidden;

            config = new ElsterConfig();
            try
            {
                // Any read error, including a missing file, is ignored, so the window opens with
                // the defaults of a fresh ElsterConfig.
                config.readDefaultConfigFile();
            }
            catch (Exception)
            {
            }
            // From here on, bound controls read and write this config instance.
            DataContext = config;



            pw.Password = config.DatabasePassword;
            
            // Real mode is shown as the inverse of Testmarker.
            radioButtonEchtmodus.IsChecked = !config.Testmarker;

            // Datenbankverbindung prüfen
            if (config.DatabaseServer.Trim() != "")
            {
                if (config.testDefaultConnectionString())
                {
                    if (ElsterConfig.GetVelvaTroTools().GetGlobalValue(velvatroSystemTools.EnumGlobalKeys.gkWSLicWebservice) == "1")
                        optionTabAbrechnung.Visibility = Visibility.Visible;
                }
            }

            // ELSTER-Pfad
            textBoxPfadEric.Text = config.EricDLLPathVersion;
        }

        /// <summary>
        /// Pfad des Zertifikats wählen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBrowseForCertificate_Click(object sender, RoutedEventArgs e)
        {
            Forms.OpenFileDialog fileDialog = new Forms.OpenFileDialog();
            fileDialog.InitialDirectory = ProgramFilesx86();

            if (fileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                // Choosing a new certificate clears PublicKey as well as storing the new path.
                config.PublicKey = "";
                config.ZertifikatPfad = fileDialog.FileName;
                txtBoxPfadZertifikat.Text = fileDialog.FileName;
            }
        }

        private void ButtonBrowseForEricDLL_Click(object sender, RoutedEventArgs e)
        {
            Forms.FolderBrowserDialog fileDialog = new Forms.FolderBrowserDialog();
            // The folder browser starts at the user's personal documents folder.
            fileDialog.RootFolder = Environment.SpecialFolder.Personal;
            
            if (fileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                // Sets EricDLLPath, while the test handlers read EricDLLPathVersion; the text box
                // shows the chosen folder.
                config.EricDLLPath = fileDialog.SelectedPath;
                textBoxPfadEric.Text = config.EricDLLPath;
            }
        }
    }
}
