// Stands in for the commercial DevExpress SelectedItemChangedEventArgs and its handler delegate,
// raised by the GridControl when the selected row changes.
using System;

namespace DevExpress.Xpf.Grid
{
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }
        public object NewItem { get; }
    }
}
