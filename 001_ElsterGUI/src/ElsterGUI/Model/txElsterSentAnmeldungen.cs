/*
 * Stores one detail row of summed amounts under a txElsterLogSent record, linked by
 * txElsterLogSent_FK and by the txElsterLogSent property.
 */
namespace ElsterGUI.Model
{
    using System;
    
    public class txElsterSentAnmeldungen
    {
        public System.Guid PK { get; set; }
        /// <summary>
        /// Non-nullable Guid, so every row carries a parent key; if never set it stays Guid.Empty.
        /// </summary>
        public System.Guid txElsterLogSent_FK { get; set; }
        public System.DateTime Zeitstempel { get; set; }
        public double Lohnsteuer { get; set; }
        public double Soli { get; set; }
        /// <summary>
        /// The KiSt amounts are nullable and may be absent, unlike Lohnsteuer, Soli and
        /// GesamtBetrag, which read as 0 when unset.
        /// </summary>
        public Nullable<double> KiSt61 { get; set; }
        public Nullable<double> KiSt62 { get; set; }
        public Nullable<double> KiSt63 { get; set; }
        public Nullable<double> KiSt64 { get; set; }
        public Nullable<double> KiSt65 { get; set; }
        public Nullable<double> KiSt66 { get; set; }
        public Nullable<double> KiSt67 { get; set; }
        public Nullable<double> KiSt68 { get; set; }
        public Nullable<double> KiSt72 { get; set; }
        public Nullable<double> KiSt73 { get; set; }
        public Nullable<double> KiSt74 { get; set; }
        public Nullable<double> KiSt76 { get; set; }
        public Nullable<double> KiSt77 { get; set; }
        public Nullable<double> KiSt78 { get; set; }
        /// <summary>
        /// Stored as a value of its own; nothing in this class adds the other amounts into it.
        /// </summary>
        public double GesamtBetrag { get; set; }
        public Nullable<int> Anzahl { get; set; }
        public Nullable<int> SteuerMonat { get; set; }
        public Nullable<int> SteuerJahr { get; set; }
        public bool KorrekturBuchung { get; set; }
    
        public virtual txElsterLogSent txElsterLogSent { get; set; }
    }
}
