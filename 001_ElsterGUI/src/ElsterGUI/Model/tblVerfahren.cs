/*
 * Models one tblVerfahren row: a Guid PK and an int IDVerfahren, fourteen nullable Guid FKAdr
 * properties and thirteen nullable int lnk properties next to fourteen tblAdressen references, and
 * many flags, rates and per-weekday settings. The constructor starts the tbl_ausschuettung and
 * txElsterLogSent collections as empty HashSets, so items can be added to a new instance at once.
 * tbl_ausschuettung points back through its own tblVerfahren property and FKtblVerfahren Guid.
 * Apart from the constant SchuldnerName getter, every member just stores what it is given.
 */
namespace ElsterGUI.Model
{
    using System;
    using System.Collections.Generic;
    
public class tblVerfahren
{

    /// <summary>
    /// Only the two collections are initialized. All fourteen tblAdressen references start null, so
    /// code must check them before reading through them.
    /// </summary>
    public tblVerfahren()
    {

        this.tbl_ausschuettung = new HashSet<tbl_ausschuettung>();

        this.txElsterLogSent = new HashSet<txElsterLogSent>();

    }


    public System.Guid PK { get; set; }

    /// <summary>
    /// Every FK Guid here is nullable, with null meaning no linked row. This class does not set or
    /// clear the matching navigation property when a key changes.
    /// </summary>
    public Nullable<System.Guid> FKtblBundesland { get; set; }

    public Nullable<System.Guid> FKAdrSchuldner { get; set; }

    public Nullable<System.Guid> FKAdrAG { get; set; }

    public Nullable<System.Guid> FKAdrAA { get; set; }

    public Nullable<System.Guid> FKAdrFinanzamt { get; set; }

    public Nullable<System.Guid> FKAdrSB { get; set; }

    public Nullable<System.Guid> FKAdrSBDebitoren { get; set; }

    public Nullable<System.Guid> FKAdrSBPersonal { get; set; }

    public Nullable<System.Guid> FKAdrSBBuchhaltung { get; set; }

    public Nullable<System.Guid> FKAdrSBTabelle { get; set; }

    public Nullable<System.Guid> FKAdrVerwerter1 { get; set; }

    public Nullable<System.Guid> FKAdrVerwerter2 { get; set; }

    public Nullable<System.Guid> FKAdrVerwalter { get; set; }

    /// <summary>
    /// IDVerfahren is independent of PK, and the lnk ints are independent of the FK Guids. Nothing
    /// here keeps them in step, so a caller changing one must update the rest.
    /// </summary>
    public int IDVerfahren { get; set; }

    public Nullable<int> lnkAG { get; set; }

    public Nullable<int> lnkSchuldner { get; set; }

    public Nullable<int> lnkArbeitsamt { get; set; }

    public Nullable<int> lnkFinanzamt { get; set; }

    public Nullable<int> lnkVerwalter { get; set; }

    public Nullable<int> lnkSachbearbeiter { get; set; }

    public Nullable<int> lnkPersonal { get; set; }

    public Nullable<int> lnkTabelle { get; set; }

    public Nullable<int> lnkVerwerter1 { get; set; }

    public Nullable<int> lnkVerwerter2 { get; set; }

    public Nullable<int> lnkBuchhaltung { get; set; }

    public Nullable<int> lnkDebSachbearbeiter { get; set; }

    public string VerfahrensTyp { get; set; }

    /// <summary>
    /// Both amounts are stored and neither is computed from the other, so updating one leaves the
    /// other as it was.
    /// </summary>
    public double TeilungsmasseDM { get; set; }

    public double TeilungsmasseEUR { get; set; }

    public string HRBNummer { get; set; }

    public string AZ { get; set; }

    public string Bemerkung { get; set; }

    public Nullable<int> Status { get; set; }

    public Nullable<short> Währung { get; set; }

    public Nullable<short> Abrechnungsmodus { get; set; }

    public Nullable<int> FirmenNr { get; set; }

    public Nullable<int> Arbeitstage { get; set; }

    public bool C3_12_Weihnachtsgeld { get; set; }

    public bool C3_12_Urlaubsgeld { get; set; }

    public string Steuernummer { get; set; }

    public string KKBetriebsnummer { get; set; }

    /// <summary>
    /// The Quote_ values are nullable, so an unset rate reads as null rather than 0, and callers
    /// choose any default.
    /// </summary>
    public Nullable<double> Quote_38 { get; set; }

    public Nullable<double> Quote_5512 { get; set; }

    public Nullable<double> Quote_Sozialplan { get; set; }

    public Nullable<double> Quote_59I2 { get; set; }

    public Nullable<double> Quote_59I3 { get; set; }

    public Nullable<double> Quote_61I1 { get; set; }

    public Nullable<double> Quote_61I6 { get; set; }

    /// <summary>
    /// The Kumuliert and Multipliziert flags, here and for Schwerb further down, are independent
    /// bools. Nothing stops both flags of a pair from being true at once.
    /// </summary>
    public bool PktAlterKumuliert { get; set; }

    public bool PktAlterMultipliziert { get; set; }

    public bool PktZugehörigkeitKumuliert { get; set; }

    public bool PktZugehörigkeitMultipliziert { get; set; }

    public bool BGB622 { get; set; }

    public Nullable<double> Punkte_Kind { get; set; }

    public Nullable<short> KennzahlUmlage { get; set; }

    /// <summary>
    /// These seven flags run from Sonntag to Samstag, starting on Sunday, the same order as
    /// System.DayOfWeek (Sunday = 0). The ArbZ doubles below follow that order.
    /// </summary>
    public bool Sonntag { get; set; }

    public bool Montag { get; set; }

    public bool Dienstag { get; set; }

    public bool Mittwoch { get; set; }

    public bool Donnerstag { get; set; }

    public bool Freitag { get; set; }

    public bool Samstag { get; set; }

    public bool LAStelle { get; set; }

    public string LAStrasse { get; set; }

    public string LAPLZ { get; set; }

    public string LAOrt { get; set; }

    public bool InsgeldVerweigerung { get; set; }

    public bool InsgeldGrund { get; set; }

    public Nullable<int> lnkBundesland { get; set; }

    public string InsGeldKundenNr { get; set; }

    public bool LandwGenossenschaft { get; set; }

    public bool GartenGenossenschaft { get; set; }

    public string MitgliedsNr { get; set; }

    public bool LeistungenBA { get; set; }

    public bool Zahlungsunfähigkeit { get; set; }

    public bool Hauptsitz { get; set; }

    public string HauptSitzStrasse { get; set; }

    public string HauptSitzPLZ { get; set; }

    public string HauptSitzOrt { get; set; }

    public bool locked { get; set; }

    public bool VelvaTro { get; set; }

    public bool Niederlassung { get; set; }

    public string AAAUENummer { get; set; }

    public Nullable<double> PkteEhepartner { get; set; }

    /// <summary>
    /// This is a short, not a bool, so it can hold values other than 0 and 1.
    /// </summary>
    public short Verbraucherinsolvenz { get; set; }

    public Nullable<System.Guid> VerbundenMit { get; set; }

    public string SteuernummerBremen { get; set; }

    public string SteuernummerSaarland { get; set; }

    public Nullable<System.Guid> FKAdrRechtspfleger { get; set; }

    public bool NatPers { get; set; }

    /// <summary>
    /// This is non-nullable, so a new instance holds DateTime.MinValue until it is assigned.
    /// </summary>
    public System.DateTime AnlageDatum { get; set; }

    public string Geschaeftsbezeichnung { get; set; }

    public string Rubrum { get; set; }

    public bool Nachlass { get; set; }

    /// <summary>
    /// A byte holds 0 to 255. An unchecked cast from a larger int wraps, so 300 becomes 44.
    /// </summary>
    public byte RechnungTyp { get; set; }

    public byte AUeSteuer { get; set; }

    public bool AuftragGeneralunternehmen { get; set; }

    public bool SOKAPflicht { get; set; }

    /// <summary>
    /// The ArbZ values are plain doubles that read 0 when unset, independent of whether the
    /// matching weekday flag above is true.
    /// </summary>
    public double ArbZSonntag { get; set; }

    public double ArbZMontag { get; set; }

    public double ArbZDienstag { get; set; }

    public double ArbZMittwoch { get; set; }

    public double ArbZDonnerstag { get; set; }

    public double ArbZFreitag { get; set; }

    public double ArbZSamstag { get; set; }

    public bool Knappschaft { get; set; }

    public short Abrechnungsart { get; set; }

    public Nullable<System.Guid> FKtxUnfallversicherungstraeger { get; set; }

    public string UnfallversMitgliedsnummer { get; set; }

    public bool Insolvenzgeldumlage { get; set; }

    public short AUeSteuerSonstige { get; set; }

    public bool Archiv { get; set; }

    public string FKtsInsStatGRegisterart { get; set; }

    public string Registergericht { get; set; }

    public string Registernummer { get; set; }

    public string Registergerichtnummer { get; set; }

    public bool PktSchwerbMultipliziert { get; set; }

    public bool PktSchwerbKumuliert { get; set; }

    public int BesondereLStBesch { get; set; }

    public Nullable<int> Rechtsform { get; set; }

    public string GISAccountName { get; set; }

    public string GISAccountPassw { get; set; }

    public string UmsatzsteuernummerNachEroeffn { get; set; }

    public string SteuernummerVorIE { get; set; }

    public string DMSGuid { get; set; }

    public string AAAUENummerSV { get; set; }

    public bool AAAUENummerSplit { get; set; }

    public Nullable<System.Guid> FKAdrAssistenz { get; set; }

    public bool SozVersInsgeld { get; set; }



    public virtual ICollection<tbl_ausschuettung> tbl_ausschuettung { get; set; }

    /// <summary>
    /// tblAdressen through tblAdressen12, plus tblAdressen21, are fourteen separate references, and
    /// nothing in this class ties each one to a particular FKAdr key.
    /// </summary>
    public virtual tblAdressen tblAdressen { get; set; }

    public virtual tblAdressen tblAdressen1 { get; set; }

    public virtual tblAdressen tblAdressen2 { get; set; }

    public virtual tblAdressen tblAdressen3 { get; set; }

    public virtual tblAdressen tblAdressen4 { get; set; }

    public virtual tblAdressen tblAdressen5 { get; set; }

    public virtual tblAdressen tblAdressen6 { get; set; }

    public virtual tblAdressen tblAdressen7 { get; set; }

    public virtual tblAdressen tblAdressen8 { get; set; }

    public virtual tblAdressen tblAdressen9 { get; set; }

    public virtual tblAdressen tblAdressen10 { get; set; }

    public virtual tblAdressen tblAdressen11 { get; set; }

    public virtual tblAdressen tblAdressen12 { get; set; }

    public virtual ICollection<txElsterLogSent> txElsterLogSent { get; set; }

    public virtual tblAdressen tblAdressen21 { get; set; }
    /// <summary>
    /// This property is read-only and has no backing data. It returns an empty string for every
    /// instance, whatever the address references or other fields hold.
    /// </summary>
    public string SchuldnerName
    {
        get
        {
            return "";

        }
    }
}

}
