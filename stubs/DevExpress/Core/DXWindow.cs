// Stands in for the commercial DevExpress DXWindow: a plain WPF Window; everything the windows
// use (Title, Resources, Loaded, ShowDialog, Close, ...) comes from Window.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }
}
