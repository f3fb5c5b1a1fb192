// Stands in for the commercial DevExpress AutoGenerateColumnsMode: None shows no columns, the
// other modes let the DataGrid generate one column per property.
namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew,
        KeepOld
    }
}
