/*
 * Confirmation dialog shown before an entry is deleted. The caller checks Canceled after the
 * window closes, and it stays true unless the delete button was pressed.
 */
using DevExpress.Xpf.Core;
using BraneZo.Elster;
using System.Windows;
using System.Windows.Controls;

namespace ElsterGUI
{
    /// <summary>
    /// Interaction logic for EintragLoeschen.xaml
    /// </summary>
    /// 
    
    public partial class Eintrag_loeschen : DXWindow
    {
        private bool _canceled = true;
        public bool Canceled { get => _canceled; }

      

       

        /// <summary>
        /// This form leaves the question label with whatever the XAML defines.
        /// </summary>
        public Eintrag_loeschen()
        {
            InitializeComponent();
           

        }

        public Eintrag_loeschen(string art, string AZ, string schuldner, string paragraph, string datum)
        {
            InitializeComponent();
            // Builds the question from the arguments on separate lines with blank lines between
            // them. A null art falls back to "Meldung", while other null arguments simply become
            // empty text in the concatenation.
            Anzeige.Content = "Sind Sie sicher, dass Sie die " + (art ?? "Meldung") + "\n\n vom " + datum + "\n\n " + paragraph + "\n\n AZ " + AZ + " löschen wollen ?";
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
        /// Löschen bestätigen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            _canceled = false;
            Close();
        }

        


     
    }
}
