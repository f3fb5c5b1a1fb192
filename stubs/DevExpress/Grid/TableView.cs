// Stands in for the commercial DevExpress TableView: only AllowEditing, which the GridControl
// hands to its DataGrid as IsReadOnly.
namespace DevExpress.Xpf.Grid
{
    public class TableView
    {
        public bool AllowEditing { get; set; } = true;
    }
}
