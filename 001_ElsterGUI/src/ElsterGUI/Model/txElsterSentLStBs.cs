/*
 * Stores one per-person detail row under a txElsterLogSent record: amounts, personal and address
 * data, tax office fields and reference keys. It links to its parent through txElsterLogSent_FK
 * and the txElsterLogSent property, and to a person through the tblPersonal_PK Guid.
 */
namespace ElsterGUI.Model
{
    using System;
    
    public class txElsterSentLStBs
    {
        public System.Guid PK { get; set; }
        public System.Guid txElsterLogSent_FK { get; set; }
        public System.Guid tblPersonal_PK { get; set; }
        /// <summary>
        /// All amounts are double, so sums and equality checks on them can carry binary rounding;
        /// unset ones read as 0.
        /// </summary>
        public double Brutto { get; set; }
        public double Lohnsteuer { get; set; }
        public double Soli { get; set; }
        public double KirchenSteuerAN { get; set; }
        public double KirchenSteuerEG { get; set; }
        public bool Sozialplan { get; set; }
        public double SozPlanBrutto { get; set; }
        public double SozPlanLohnsteuer { get; set; }
        public double SozPlanSoli { get; set; }
        public double SozPlanSteuerAN { get; set; }
        public double SozPlanSteuerEG { get; set; }
        public double BruttoJahrVorjahr { get; set; }
        public double RVAN { get; set; }
        public double RVAG { get; set; }
        public double AGZuschuss { get; set; }
        public double AnAnteilSozial { get; set; }
        public string Steuerklasse { get; set; }
        public string Kirchensteuermerkmale { get; set; }
        public double Kinderfreibeträge { get; set; }
        public string eTin { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is default(DateTime) rather than null, whereas Austritt,
        /// von and bis can be truly absent.
        /// </summary>
        public System.DateTime Geburtsdatum { get; set; }
        public string Buchstabe { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Strasse { get; set; }
        public string Hausnummer { get; set; }
        public string HausnummerZusatz { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string Finanzamt4stellig { get; set; }
        public string Finanzamt { get; set; }
        public string ElsterBundesland { get; set; }
        public Nullable<System.DateTime> Austritt { get; set; }
        public bool Ausland { get; set; }
        public string Land { get; set; }
        /// <summary>
        /// Nullable, so a row may hold true, false or no value; callers must treat null apart from
        /// false.
        /// </summary>
        public Nullable<bool> StornoBuchung { get; set; }
        public string Geschlecht { get; set; }
        public string AGS { get; set; }
        /// <summary>
        /// Nullable, so a missing factor stays distinct from a factor of 0.
        /// </summary>
        public Nullable<double> lstFaktor { get; set; }
        public string kmID { get; set; }
        /// <summary>
        /// NutzdatenTicket and laufendeNummer are nullable ints, so a row can exist before either
        /// is set.
        /// </summary>
        public Nullable<int> NutzdatenTicket { get; set; }
        public Nullable<int> laufendeNummer { get; set; }
        public string fehlercode { get; set; }
        public string IdNr { get; set; }
        public string Ordnungsmerkmal { get; set; }
        public string refKmID { get; set; }
        public Nullable<System.DateTime> von { get; set; }
        public Nullable<System.DateTime> bis { get; set; }
    
        public virtual txElsterLogSent txElsterLogSent { get; set; }
    }
}
