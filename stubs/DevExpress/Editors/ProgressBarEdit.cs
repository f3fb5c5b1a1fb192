// Stands in for the commercial DevExpress ProgressBarEdit: a plain WPF ProgressBar (Value 0 to 100).
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ProgressBarEdit : ProgressBar
    {
    }
}
