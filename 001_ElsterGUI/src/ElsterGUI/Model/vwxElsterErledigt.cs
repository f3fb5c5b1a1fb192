/*
 * Entity type mapped to a read-only style view listing sent records with their status, payout data
 * and transfer details. Most payout columns are nullable, so a row can exist without them.
 */
namespace ElsterGUI.Model
{
    using System;
    
    public partial class vwxElsterErledigt
    {
        public bool deleted { get; set; }
        public string SchuldnerName { get; set; }
        public string SchuldnerVorname { get; set; }
        public string AZ { get; set; }
        public Nullable<System.DateTime> datum { get; set; }
        public string paragraph { get; set; }
        /// <summary>
        /// Nullable column: check HasValue before reading Value, or reading it throws
        /// InvalidOperationException when the database returned NULL.
        /// </summary>
        public Nullable<double> betrag { get; set; }
        public Nullable<int> SteuerMonat { get; set; }
        public Nullable<int> SteuerJahr { get; set; }
        public string SendeStatus { get; set; }
        public Nullable<bool> erledigt { get; set; }
        public System.Guid PkTxElsterLogSent { get; set; }
        public System.DateTime Zeitstempel { get; set; }
        public string TransferTicket { get; set; }
        public string Art { get; set; }
        public string Testmarker { get; set; }
        public Nullable<int> ErrCode { get; set; }
        public bool gesendet { get; set; }
    }
}
