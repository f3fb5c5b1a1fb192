/*
 * Declares the same members with the same types as vwxElsterGesendet, so changing the columns of
 * one does not change the other. PkTxElsterLogSent is a Guid like txElsterLogSent.PK.
 */
namespace ElsterGUI.Model
{
    using System;
    
    public class vwxElsterSendungen
    {
        public string SchuldnerName { get; set; }
        public string SchuldnerVorname { get; set; }
        public string AZ { get; set; }
        public Nullable<System.DateTime> datum { get; set; }
        public string paragraph { get; set; }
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
        /// <summary>
        /// Non-nullable, unlike erledigt, so a missing value reads as false.
        /// </summary>
        public bool gesendet { get; set; }
    }
}
