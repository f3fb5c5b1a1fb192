/*
 * Simple embedded web browser window. It loads the address box's text both at construction and
 * when the browser control loads. Buttons navigate to a typed address or a fixed start page,
 * refresh the page, or move back and forward through the history. The adress label mirrors the
 * last address sent to the control.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ElsterGUI
{
    /// <summary>
    /// Interaction logic for Browser.xaml
    /// </summary>
    public partial class Browser : DXWindow
    {
        public Browser()
        {
            InitializeComponent();
            // The address box's initial text must be an absolute URI here, because the Uri
            // constructor throws otherwise.
            webBrowser.Navigate(new Uri(adressbox.Text));
            adress.Content = adressbox.Text;

            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Typed text must be an absolute address; anything else is reported instead of
            // navigating.
            Uri ziel;
            if (!Uri.TryCreate(adressbox.Text, UriKind.Absolute, out ziel))
            {
                MessageBox.Show("Bitte eine vollständige Adresse mit http:// oder https:// eingeben!");
                return;
            }
            webBrowser.Navigate(ziel);
            adress.Content = adressbox.Text;

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Navigates to a fixed start page and keeps the label in step with it.
            webBrowser.Navigate("http://www.vendor.example");
            adress.Content = "http://www.vendor.example";
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Refresh reloads the current page without touching the label.
            webBrowser.Refresh();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // GoBack throws when there is no page in the history.
            if (webBrowser.CanGoBack)
                webBrowser.GoBack();
        }

        private void Bvor_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as the back button: GoForward throws when there is no forward history.
            if (webBrowser.CanGoForward)
                webBrowser.GoForward();
        }

        private void webBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs again once the control has loaded, so the start address is requested a second
            // time after the constructor's call.
            webBrowser.Navigate(new Uri(adressbox.Text));
            adress.Content = adressbox.Text;
        }
    }
}
