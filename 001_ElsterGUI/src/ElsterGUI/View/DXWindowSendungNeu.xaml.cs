/*
 * Dialog for starting a new submission. Loaded fills a grid with all vefSchuldner rows; Enter in
 * the name box filters it, and selecting a row lists that row's tbl_ausschuettung entries from a
 * fixed minimum date and enables the report checkboxes when any exist. OK folds the three
 * checkboxes into a bit mask, rejects empty or disallowed combinations, and stores either the
 * payout key or the vefSchuldner key plus the two report flags. The caller reads Canceled and the
 * selection properties after the window closes; one database context serves the whole lifetime of
 * the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;

using ElsterGUI.Model;
using BraneZo.Elster;

namespace ElsterGUI.View
{
    /// <summary>
    /// Interaktionslogik für DXWindowSendungNeu.xaml
    /// </summary>
    public partial class DXWindowSendungNeu : DXWindow
    {
        private System.Windows.Data.CollectionViewSource tbl_ausschuettungViewSource;
        private System.Windows.Data.CollectionViewSource vefSchuldnerViewSource;

        /// <summary>
        /// Both Loaded and the selection handler query through this single context, so entities
        /// they load stay tracked by it.
        /// </summary>
        dbMainDevelopBraneZoEntities db = ElsterConfig.getDefaultContext();
        /// <summary>
        /// All flags start true, so closing through the title bar reports a cancel; only a valid OK
        /// clears _canceled.
        /// </summary>
        private bool _canceled = true;
        private bool _lstb = true;
        private bool _anmeldung = true;

        public bool Anmeldung { get => _anmeldung; set => _anmeldung = value; }
        public bool Lohnsteuerbescheinigung { get => _lstb; set => _lstb = value; }
        public bool Canceled { get => _canceled; set => _canceled = value; }

        /// <summary>
        /// OK sets only one of SelectedAus and SelectedVerfahren, depending on the chosen mode; the
        /// other keeps its previous value.
        /// </summary>
        private Guid _selectedAus;
        public Guid SelectedAus { get => _selectedAus; set => _selectedAus = value; }

        private Guid _selectedVerfahren;

        public Guid SelectedVerfahren { get => _selectedVerfahren; set => _selectedVerfahren = value; }


        public DXWindowSendungNeu()
        {
            InitializeComponent();
        }

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            checkboxVerfahren.Visibility = Visibility.Visible;
            // FindResource throws if the XAML lacks these keys, and that happens outside the try
            // block below.
            vefSchuldnerViewSource = ((System.Windows.Data.CollectionViewSource)(this.FindResource("vefSchuldnerViewSource")));
            tbl_ausschuettungViewSource = ((System.Windows.Data.CollectionViewSource)(this.FindResource("tbl_ausschuettungViewSource")));
            try
            {
                // Loads every row into memory; on a database error only the message is shown and
                // the grid stays empty.
                vefSchuldnerViewSource.Source = db.vefSchuldner.ToList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void texteditNamensuche_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // Doubling single quotes keeps the text inside the LIKE literal, e.g. ab'c becomes
                // '%ab''c%'; a null or empty text gives '%%', which matches every row.
                wpfGridVerfahren.FilterString = "[Schuldner] LIKE '%" + (texteditNamensuche.Text ?? "").Replace("'", "''") + "%'";
            }
                
            

        }

        private void wpfGridVerfahren_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            if(e.NewItem != null)
            {
                // Payouts dated before this fixed date are never offered.
                DateTime dMinDatum = new DateTime(2016, 1, 1);
                var query = from v in db.tbl_ausschuettung where v.FKtblVerfahren == (e.NewItem as vefSchuldner).PK && v.datum >= dMinDatum select v;
                // ToList runs the query once to fill the grid; the Count() below sends a second
                // query to the database.
                tbl_ausschuettungViewSource.Source = query.ToList();
                // Only the two report checkboxes follow whether payouts exist; checkboxVerfahren
                // stays enabled either way.
                if(query.Count() > 0)
                {
                    checkboxAnmeldung.IsEnabled = true;
                    checkboxLstb.IsEnabled = true;
                } else
                {
                    checkboxAnmeldung.IsEnabled = false;
                    checkboxLstb.IsEnabled = false;
                }
            } else
            {
                // Clearing the selection empties the payout grid but leaves the checkboxes in
                // their last enabled state.
                tbl_ausschuettungViewSource.Source = null;
            }
        }

        private void buttonAbbrechen_Click(object sender, RoutedEventArgs e)
        {
            _canceled = true;
            this.Close();
        }


        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Without a selection the dialog stays open and _canceled keeps its value.
            if (wpfGridVerfahren.SelectedItem == null)
            {
                MessageBox.Show("Bitte ein Verfahren auswählen!");
            }               

            else
            {
                // Bit mask of the three boxes: Anmeldung 4, Lstb 2, Verfahren 1, so Anmeldung plus
                // Lstb gives 6 and all three give 7.
                int op = (checkboxAnmeldung.IsChecked == true ? 4 : 0)
                        + (checkboxLstb.IsChecked == true ? 2 : 0)
                        + (checkboxVerfahren.IsChecked == true ? 1 : 0);
                // The cases add Meldungarten values, so this switch only matches when those values
                // equal the bits above.
                switch(op)
                {
                    case (int)Meldungarten.Nichts:
                        MessageBox.Show("Ungültige Auswahl! Bitte mindestens eine Meldungsart wählen!");
                        return;
                    case (int)Meldungarten.LStB + (int)Meldungarten.VF:
                    case (int)Meldungarten.VF + (int)Meldungarten.AM:
                    case (int)Meldungarten.LStB + (int)Meldungarten.VF + (int)Meldungarten.AM:
                        MessageBox.Show("Ungültige Auswahl! LStBs unter Berücksichtigung von Insolvenzgeld kann nicht mit anderen Meldungen kombiniert werden!");
                        return;
                    // With only the Verfahren box checked, the vefSchuldner key is returned, with
                    // the Lohnsteuerbescheinigung flag set and Anmeldung cleared.
                    case (int)Meldungarten.VF:
                        _selectedVerfahren = (wpfGridVerfahren.SelectedItem as vefSchuldner).PK;
                        _canceled = false;
                        _lstb = true;
                        _anmeldung = false;
                        break;
                    // Report choices without the Verfahren box return the selected payout key,
                    // with each flag copied from its checkbox.
                    case (int)Meldungarten.LStB:
                    case (int)Meldungarten.AM:
                    case (int)Meldungarten.LStB + (int)Meldungarten.AM:
                        {
                            _selectedAus = (wpfGridAusschuettungen.SelectedItem as tbl_ausschuettung).PK;
                            _canceled = false;
                            _lstb = checkboxLstb.IsChecked == true;
                            _anmeldung = checkboxAnmeldung.IsChecked == true; 
                        }                        
                        break;            
                }
                // Rejected choices returned earlier, so the dialog closes only after a valid
                // selection.
                this.Close();
            }       
        }
    }
}
