/*
 * Holds one logged transmission record as a plain property bag: the sent and received XML,
 * timestamps, status flags and keys. It also links to a tbl_ausschuettung, to a tblVerfahren and
 * to two collections of detail rows. Each child row points back here through its
 * txElsterLogSent_FK Guid, which matches PK, and through its txElsterLogSent property.
 */
namespace ElsterGUI.Model
{
    using System;
    using System.Collections.Generic;
    
    public class txElsterLogSent
    {
        public txElsterLogSent()
        {
            // Starts as empty text rather than null, so reading einschraenkung on a new record
            // gives "" until a caller sets it.
            this.einschraenkung = "";
            // Both collections start empty, so children can be added to a fresh record without a
            // null check; neither child type overrides Equals, so HashSet skips only the identical
            // instance.
            this.txElsterSentAnmeldungen = new HashSet<txElsterSentAnmeldungen>();
            this.txElsterSentLStBs = new HashSet<txElsterSentLStBs>();
        }
    
        public System.Guid PK { get; set; }
        public Nullable<System.Guid> fkTblAus { get; set; }
        public string ElsterXml { get; set; }
        public string ElsterXmlReceived { get; set; }
        public System.DateTime Zeitstempel { get; set; }
        public string TransferTicket { get; set; }
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
        public Nullable<int> ErrCode { get; set; }
        public string ElsterXMLProtokoll { get; set; }
        public Nullable<bool> erledigt { get; set; }
        public Nullable<int> SteuerMonat { get; set; }
        public Nullable<int> SteuerJahr { get; set; }
        public bool Anmeldung { get; set; }
        public bool LSTB { get; set; }
        public string SendeStatus { get; set; }
        public string Testmarker { get; set; }
        public Nullable<System.Guid> fkTblVerfahren { get; set; }
        public byte[] Anhang { get; set; }
        public string Steuernummer { get; set; }
        public Nullable<System.Guid> fk_log_storno { get; set; }
        public bool gesendet { get; set; }
        public bool deleted { get; set; }
        public bool nullmeldung { get; set; }
        public string einschraenkung { get; set; }
    
        public virtual tbl_ausschuettung tbl_ausschuettung { get; set; }
        public virtual ICollection<txElsterSentAnmeldungen> txElsterSentAnmeldungen { get; set; }
        public virtual ICollection<txElsterSentLStBs> txElsterSentLStBs { get; set; }
        public virtual tblVerfahren tblVerfahren { get; set; }
    }
}
