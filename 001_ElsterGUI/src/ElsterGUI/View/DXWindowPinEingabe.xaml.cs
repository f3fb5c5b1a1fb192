using DevExpress.Xpf.Core;
using System.Windows;

namespace ElsterGUI.View
{
    /// <summary>
    /// Interaktionslogik für DXWindowPinEingabe.xaml: fragt die PIN des Zertifikats ab.
    /// </summary>
    public partial class DXWindowPinEingabe : DXWindow
    {
        /// <summary>
        /// Stays empty unless OK is clicked; the controller reads an empty PIN as cancelled.
        /// </summary>
        private string _pin = "";

        public string PIN => _pin;

        public DXWindowPinEingabe()
        {
            InitializeComponent();
        }

        private void ButtonAbbrechen_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            _pin = pwPin.Password;
            Close();
        }
    }
}
