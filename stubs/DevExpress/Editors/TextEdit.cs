// Stands in for the commercial DevExpress TextEdit: a plain WPF TextBox (Text, KeyDown).
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class TextEdit : TextBox
    {
    }
}
