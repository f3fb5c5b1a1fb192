/*
 * Window holding a single progress bar that callers drive directly through setCurrentValue.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace ElsterGUI.View
{
    /// <summary>
    /// Interaktionslogik für DXWindowProgressBar.xaml
    /// </summary>
    public partial class DXWindowProgressBar : DXWindow
    {
        public void setCurrentValue(int currentValue)
        {
            // WPF controls belong to the UI thread, so calls from a worker thread must go through
            // the Dispatcher.
            pbar.Value = currentValue;
        }

        public DXWindowProgressBar()
        {
            InitializeComponent();
        }
   
    }
}
