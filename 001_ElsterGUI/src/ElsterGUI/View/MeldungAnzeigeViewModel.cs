/*
 * View model that wraps a list of MeldungAnzeige rows in a ListCollectionView for grid binding.
 * The parameterless constructor supplies four fixed sample rows; the other wraps the caller's
 * list, so row objects are shared with whoever passed it.
 */
using ElsterGUI.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace ElsterGUI.View
{
    public class MeldungAnzeigeViewModel
    {
        private ICollectionView data;

        public MeldungAnzeigeViewModel()
        {
            List<MeldungAnzeige> meldungen = new List<MeldungAnzeige>();
            meldungen.Add(new MeldungAnzeige { Mitarbeiter = "Mitarbeiter 1", Personalnummer = "100", selected = false, status = "Neu" });
            meldungen.Add(new MeldungAnzeige { Mitarbeiter = "Mitarbeiter 2", Personalnummer = "340", selected = false, status = "Neu" });
            meldungen.Add(new MeldungAnzeige { Mitarbeiter = "Mitarbeiter 3", Personalnummer = "341", selected = false, status = "Korrektur" });
            meldungen.Add(new MeldungAnzeige { Mitarbeiter = "Mitarbeiter 4", Personalnummer = "400", selected = false, status = "Neu" });

            // ListCollectionView wraps the list itself, so changes to these row objects show up in
            // the view.
            data = new ListCollectionView(meldungen);
        }

        public MeldungAnzeigeViewModel(List<MeldungAnzeige> meldungen)
        {
            // The same list instance is used by the window that created this, so its edits reach
            // the grid's rows.
            data = new ListCollectionView(meldungen);
        }

        public ICollectionView Data { get { return data; } }
    }
}
