/*
 * Window showing a list of MeldungAnzeige rows in a grid for the user to confirm. The list-taking
 * constructor keeps the list and binds it through MeldungAnzeigeViewModel; "select all" changes
 * the shared row objects directly. Callers check Canceled after closing, and only OK clears it.
 */
using DevExpress.Xpf.Core;
using ElsterGUI.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ElsterGUI.View
{
    /// <summary>
    /// Interaktionslogik für WindowMeldungenAnzeigen.xaml
    /// </summary>
    public partial class WindowMeldungenAnzeigen : DXWindow
    {
        private List<MeldungAnzeige> _meldungen;

        public bool Canceled => _canceled;
        private bool _canceled = true;

        public WindowMeldungenAnzeigen(List<MeldungAnzeige> meldungen)
        {
            // The window keeps the same list the view model wraps, so row edits here change the
            // grid's data.
            _meldungen = meldungen;            
            InitializeComponent();
            DataContext = new MeldungAnzeigeViewModel(meldungen);
        }

        public WindowMeldungenAnzeigen()
        {
            InitializeComponent();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves _canceled true, the same result as closing through the title bar.
            this.Close();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            _canceled = false;
            this.Close();
        }

        private void ButtonAll_Click(object sender, RoutedEventArgs e)
        {
            // The rows raise no change notifications, so RefreshData is needed to show the new
            // checkbox values.
            foreach (MeldungAnzeige m in _meldungen) m.selected = true;
            gridControl.RefreshData();
        }
    }
}
