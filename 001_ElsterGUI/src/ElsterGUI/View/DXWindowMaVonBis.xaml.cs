using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace ElsterGUI.View
{
    /// <summary>
    /// Interaktionslogik für DXWindowMaVonBis.xaml
    /// </summary>
    public partial class DXWindowMaVonBis : DXWindow
    {
        /// <summary>
        /// Holds the text last confirmed with OK; stays empty when the window is closed any other
        /// way.
        /// </summary>
        private string _vonbis;
        /// <summary>
        /// Starts true so closing the window without OK reads as a cancel; only Button_Click clears
        /// it.
        /// </summary>
        private bool _canceled = true;

        public string VonBis => _vonbis;
        public bool Canceled => _canceled;


        public DXWindowMaVonBis()
        {
            InitializeComponent();
            _vonbis = "";
            _canceled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The raw text is passed on unparsed; the caller has to interpret the staff number range.
            _vonbis = txtboxVonBis.Text;
            _canceled = false;
            this.Close();
        }
    }
}
