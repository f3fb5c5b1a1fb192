using System.Windows;

namespace ElsterGUI
{
    public partial class App : Application
    {
    }
}
