/*
 * Declares three data carriers with no references between them: the public spxElsterLStBsProxy,
 * with Schuldner, Finanzamt and Mitarbeiter fields and non-nullable amounts; the internal
 * spxElsterLSTBsStornoProxy, with a few identifying strings, a date and a Guid; and the internal
 * spxElsterLSTBVerfahrenProxy, with a Steuerjahr, a von/bis range and many nullable amounts. Only
 * one member holds logic: MitarbeiterOrt in the Verfahren proxy, which turns null into an empty
 * string. Every other member returns whatever was last assigned, or the type's default if nothing
 * was.
 */
using System;

namespace ElsterGUI.Model
{
    /// <summary>
    /// Every amount here is a non-nullable double, so an amount that was never set reads as 0 and
    /// cannot be told apart from a real zero. In the Verfahren proxy most amounts are double? and
    /// stay null until set.
    /// </summary>
    public class spxElsterLStBsProxy
    {
        public string SchuldnerName { get; set; }
        public string SchuldnerStrasse { get; set; }
        public string SchuldnerOrt { get; set; }
        public string SchuldnerPLZ { get; set; }
        public string SchuldnerLand { get; set; }

        public string SchuldnerSteuernummer { get; set; }
        public string SchuldnerSteuernummerElster { get; set; }
        public string FinanzamtName { get; set; }
        public string FinanzamtBufa { get; set; }
        public string AZ { get; set; }
        public double Steuerbrutto { get; set; }
        public double KiSt { get; set; }
        public double KiSt_AG { get; set; }
        public double Lst { get; set; }
        public double Soli { get; set; }
        public double LstAG { get; set; }
        public double SoliAG { get; set; }
        /// <summary>
        /// The k_ properties are independent fields with no computation between them, and their
        /// numbering is not continuous: 69, 70, 71 and 75 have no property.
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

        public double MitarbeiterRVAG { get; set; }
        public double MitarbeiterRVAN { get; set; }
        public double PVAN { get; set; }
        public double AVAN { get; set; }
        public double KVAN { get; set; }
        /// <summary>
        /// Nothing in this class ties MitarbeiterID to MitarbeiterPK. A caller that changes one
        /// must set the other itself.
        /// </summary>
        public int MitarbeiterID { get; set; }
        public string MitarbeiterNachname { get; set; }
        public string MitarbeiterVorname { get; set; }
        public string MitarbeiterTitel { get; set; }
        public string MitarbeiterPersonalnummer { get; set; }
        public string MitarbeiterGeschlecht { get; set; }
        public string MitarbeiterStrasse { get; set; }
        public string MitarbeiterPLZ { get; set; }
        public string MitarbeiterOrt { get; set; }
        public string MitarbeiterHausnummer { get; set; }
        public string MitarbeiterLand { get; set; }
        public string MitarbeiterKonfessionSplitting { get; set; }
        public string MitarbeiterBundeslandAGS { get; set; }

        public string BundeslandElsterKuerzel { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so if it is never assigned it holds DateTime.MinValue
        /// rather than null, unlike Austritt below.
        /// </summary>
        public DateTime MitarbeiterGeburtsdatum { get; set; }
        public double MitarbeiterKinder { get; set; }
        public string MitarbeiterKonfession { get; set; }
        public string MitarbeiterKonfessionEhegatte { get; set; }


        /// <summary>
        /// This is an int here but a short in the Verfahren proxy, so copying a value across needs
        /// an explicit cast. In an unchecked context that cast wraps values above 32767; for
        /// example, 40000 becomes -25536.
        /// </summary>
        public int MitarbeiterSteuerklasse { get; set; }

        public double MitarbeiterKirchensteuerAN { get; set; }
        public double MitarbeiterKirchensteuerEG { get; set; }

        public Guid MitarbeiterPK { get; set; }
        public string BuchstabeLSTBesch { get; set; }
        public double StFreierAGZuschuss { get; set; }
        public double STFreierAGZuschussGesetzKV { get; set; }
        public double STFreierAGZuschussPrivatKV { get; set; }
        public double STFreierAGZuschussPV { get; set; }
        public double ANAnteilSozVers { get; set; }
        /// <summary>
        /// Null means no value was set. Reading .Value while it is null throws
        /// InvalidOperationException, so check HasValue first.
        /// </summary>
        public DateTime? Austritt { get; set; }
        public int Sozialplan { get; set; }
        public int MitarbeiterWohnortAusland { get; set; }
        public string MitarbeiterAGS { get; set; }
        /// <summary>
        /// This is a plain double here but double? in the Verfahren proxy. Copying from that one
        /// needs a null check or a ?? default, because .Value on null throws.
        /// </summary>
        public double LstFaktor { get; set; }
        public string SteuerIdent { get; set; }
        public string kmID { get; set; }
        
    }

    /// <summary>
    /// Having no access modifier, this class is internal and visible only inside this assembly. It
    /// carries no amounts. Its kmId ends in a lowercase d, while the other two classes use kmID,
    /// which matters to any case-sensitive name-based copying or serialization.
    /// </summary>
    class spxElsterLSTBsStornoProxy
    {
        public string SchuldnerName { get; set; }
        public string AZ { get; set; }
        public string kmId { get; set; }
        public string ElsterSteuernummer { get; set; }
        public string SteuerID { get; set; }
        public string ElsterBundesland { get; set; }
        public string eTIN { get; set; }
        public string Ordnungsmerkmal { get; set; }
        /// <summary>
        /// This is non-nullable, so an unset Datum reads as DateTime.MinValue.
        /// </summary>
        public DateTime Datum { get; set; }
        public Guid PKMitarbeiter { get; set; }
    }

    /// <summary>
    /// L3Brutto, L4LST and L5Soli are plain doubles that read 0 when unset. The other L amounts are
    /// double? and stay null until assigned, so a caller can tell a value that was not supplied
    /// from a real 0.
    /// </summary>
    class spxElsterLSTBVerfahrenProxy // Proxy für LStB
    {
        public int Steuerjahr { get; set; }
        public string SchuldnerName { get; set; }
        public string SchuldnerStrasse { get; set; }
        public string SchuldnerPLZ { get; set; }
        public string SchuldnerOrt { get; set; }
        public string FinanzamtName { get; set; }
        public string SchuldnerSteuernummer { get; set; }
        public string SchuldnerSteuernummerElster { get; set; }
        public string FinanzamtBufa { get; set; }
        public string Aktenzeichen { get; set; }
        public int MitarbeiterID { get; set; }
        public string MitarbeiterNachname { get; set; }
        public string MitarbeiterVorname { get; set; }
        public string MitarbeiterPersonalnummer { get; set; }
        public string MitarbeiterGeschlecht { get; set; }
        public string MitarbeiterStrasse { get; set; }
        public string MitarbeiterTitel { get; set; }
        public string MitarbeiterPLZ { get; set; }
        /// <summary>
        /// The backing field starts as an empty string, so the getter never returns null, even
        /// before any assignment.
        /// </summary>
        private string   _mitarbeiterort="";
        /// <summary>
        /// The setter stores an empty string for null: after MitarbeiterOrt = null, the getter
        /// returns an empty string. No other string property here does this, so MitarbeiterStrasse,
        /// MitarbeiterPLZ and the rest can still read as null.
        /// </summary>
        public string MitarbeiterOrt { get { return _mitarbeiterort; } set { _mitarbeiterort = (value == null ? "" : value); } }
        public string MitarbeiterHausnummer { get; set; }
        public double HinzurechnungsbetragMonat { get; set; }
        public double HinzurechnungsbetragJahr { get; set; }
        public double SteuerfreibetragMonat { get; set; }
        public double SteuerfreibetragJahr { get; set; }
        public string MitarbeiterLand { get; set; }
        public string MitarbeiterBundeslandAGS { get; set; }
        public string FinanzamtBundeslandElsterKuerzel { get; set; }
        public string BundeslandElsterKuerzel { get; set; }
        public DateTime MitarbeiterGeburtsdatum { get; set; }
        public string MitarbeiterKonfession { get; set; }
        public string MitarbeiterKonfessionEhegatte { get; set; }
        public double MitarbeiterKinder { get; set; }
        /// <summary>
        /// A short holds -32768 to 32767, narrower than the int used in spxElsterLStBsProxy.
        /// </summary>
        public short MitarbeiterSteuerklasse { get; set; }
        public Guid MitarbeiterPK { get; set; }
        public int MitarbeiterWohnortAusland { get; set; }
        public string MitarbeiterAGS { get; set; }
        public double? LstFaktor { get; set; }
        public string SteuerIdent { get; set; }
        /// <summary>
        /// Both ends are nullable and independent, and nothing checks that von lies before bis.
        /// </summary>
        public DateTime? von { get; set; }
        public DateTime? bis { get; set; }
        public double? L2AnzahlU { get; set; }
        public string Grossbuchstabe { get; set; }
        public string kmID { get; set; }
        public double L3Brutto { get; set; }
        public double L4LST { get; set; }
        public double L5Soli { get; set; }
        public double? L6KiStAN { get; set; }
        public double? L7KiStEG { get; set; }
        /// <summary>
        /// L3BruttoInsGeld to L7KiStEGInsGeld and BruttoInsGeld to KiStEGInsGeld are two separate
        /// sets of five nullable fields. Setting one set does not update the other.
        /// </summary>
        public double? L3BruttoInsGeld { get; set; }
        public double? L4LStInsGeld { get; set; }
        public double? L5SoliInsGeld { get; set; }
        public double? L6KiStANInsGeld { get; set; }
        public double? L7KiStEGInsGeld { get; set; }
        public double? BruttoInsGeld { get; set; }
        public double? LStInsGeld { get; set; }
        public double? SoliInsGeld { get; set; }
        public double? KiStANInsGeld { get; set; }
        public double? KiStEGInsGeld { get; set; }
        public double? L8Versorgungsbezug { get; set; }
        public double? L9SteuerbeguenstigterVersorgungsbezug { get; set; }
        public double? L10ArbeitslohnErmaessigt { get; set; }
        public double? L11LSTVon9und10 { get; set; }
        public double? L12SoliVon9und10 { get; set; }
        public double? L13KiStANVon9und10 { get; set; }
        public double? L14KiStEGVon9und10 { get; set; }
        public double? L15Kurzarbeitergeld { get; set; }
        public double? L16aSteuerfreiArbeitslohDBA { get; set; }
        public double? L16bSteuerfreiArbeitslohAuslandstaetigkeit { get; set; }
        public double? L17SteuerfreiAGLeistungFahrten { get; set; }
        public double? L18PauschalAGLeistungenFahrten { get; set; }
        public double? L19ArbeitslohnMehrereJahre { get; set; }
        public double? L20SteuerfreiVerpflegungszuschuss { get; set; }
        public double? L21SteuerfreiAGLeistungDoppelterHaushalt { get; set; }
        public double? L22aAGAnteilRVGesetzlich { get; set; }
        public double? L22bAGAnteilRVVersorgungsbezug { get; set; }
        public double? L23aANAnteilRVGesetzlich { get; set; }
        public double? L23bANAnteilRVVersorgungsbezug { get; set; }
        public double? L24aSteuerfreiAGZuschussKV { get; set; }
        public double? L24bSteuerfreiAGZuschussKVPrivat { get; set; }
        public double? L24cSteuerfreiAGZuschussPV { get; set; }
        public double? L25ANAnteilKV { get; set; }
        public double? L26ANAnteilPV { get; set; }
        public double? L27ANAnteilAV { get; set; }
        public double? L28PrivateKVPVPflichtversicherung { get; set; }
        public double? L29BGVersorgungsfreibetragZu9 { get; set; }
        /// <summary>
        /// L30 and L31 are strings rather than numbers or dates, so no format or range is enforced
        /// on them.
        /// </summary>
        public string L30KalenderjahrBeginnVersorgungsbezug { get; set; }
        public string L31ErsterLetzterMonatVersorgungsbezug { get; set; }
        public double? L32Sterbegeld { get; set; }
        public double? L33AusgezahltesKindergeld { get; set; }
        public double? L34DBATuerkei { get; set; }
        public double? L35ArbgAnteilZusatzVers { get; set; }
        public double? L36ArbnAnteilZusatzVers { get; set; }
    }


}
