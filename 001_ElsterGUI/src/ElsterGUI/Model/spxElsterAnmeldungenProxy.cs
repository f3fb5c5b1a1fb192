/*
 * Partial data class holding one flat, denormalised record with no behaviour: grouped Verwalter
 * and Schuldner address fields, tax office and state identifiers, correction counters and a set of
 * double amounts. Every amount is a separate double property, so consumers pick fields by name
 * rather than iterating. Strings default to null and numbers to zero until a caller fills them, so
 * an unset field cannot be told apart from a real zero.
 */
namespace ElsterGUI.Model
{
    using System;
    
    public partial class spxElsterAnmeldungenProxy
    {
        public string TextAusschuettung { get; set; }
        public string Verwalter { get; set; }
        public string VerwalterTitel { get; set; }
        public string VerwalterVorname { get; set; }
        public string VerwalterNachname { get; set; }
        public string VerwalterStrasse { get; set; }
        public string VerwalterPLZ { get; set; }
        public string VerwalterOrt { get; set; }
        public string VerwalterTelefon { get; set; }
        /// <summary>
        /// These correction markers are ints rather than bools, so callers compare against numbers,
        /// not true or false.
        /// </summary>
        public int KorrekturMeldung { get; set; }
        public int KorrekturBescheinigung { get; set; }
        public string SchuldnerNachname { get; set; }
        public string SchuldnerVorname { get; set; }
        public string SchuldnerStrasse { get; set; }
        public string SchuldnerPLZ { get; set; }
        public string SchuldnerOrt { get; set; }
        public string SchuldnerLand { get; set; }
        public string Steuernummer { get; set; }
        public string AZ { get; set; }
        /// <summary>
        /// Amounts are binary doubles, so sums of them can carry small rounding errors, for example
        /// 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        public double StBrutto { get; set; }
        public double KiSt { get; set; }
        public double KiSt_AG { get; set; }
        public double Lst { get; set; }
        public double Soli { get; set; }
        public double LstAG { get; set; }
        public double SoliAG { get; set; }
        public double Brutto { get; set; }
        /// <summary>
        /// The k_ amounts are independent fields; missing values are zero because double is not
        /// nullable here.
        /// </summary>
        public double k_61 { get; set; }
        public double k_62 { get; set; }
        public double k_63 { get; set; }
        public double k_64 { get; set; }
        public double k_65 { get; set; }
        public double k_66 { get; set; }
        public double k_67 { get; set; }
        public double k_68 { get; set; }
        public double k_72 { get; set; }
        public double k_73 { get; set; }
        public double k_74 { get; set; }
        public double k_76 { get; set; }
        public double k_77 { get; set; }
        public double k_78 { get; set; }
        public string Bundesland { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime Steuerdatum { get; set; }
        public int AnzahlMitarbeiter { get; set; }
        public string NameFinanzamt { get; set; }
        public string SchuldnerSteuernummerElster { get; set; }
        public string FinanzamtBufa { get; set; }
        public string BundeslandElsterKuerzel { get; set; }
    }
}
