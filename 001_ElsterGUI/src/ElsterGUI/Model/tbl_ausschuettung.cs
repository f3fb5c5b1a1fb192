/*
 * Models one tbl_ausschuettung row, tied to a tblVerfahren through the non-nullable Guid
 * FKtblVerfahren, the non-nullable int lnk_verfahren and the tblVerfahren navigation property,
 * with dates, amounts, bank data and flags. The constructor starts txElsterLogSent as an empty
 * HashSet, the same kind of collection tblVerfahren holds.
 */
namespace ElsterGUI.Model
{
    using System;
    using System.Collections.Generic;
    
public class tbl_ausschuettung
{

    public tbl_ausschuettung()
    {

        this.txElsterLogSent = new HashSet<txElsterLogSent>();

    }


    public System.Guid PK { get; set; }

    /// <summary>
    /// Both keys are non-nullable, so a new instance holds Guid.Empty and 0 until they are set. The
    /// class does not keep them in step with each other or with tblVerfahren.
    /// </summary>
    public System.Guid FKtblVerfahren { get; set; }

    public int ID { get; set; }

    public int lnk_verfahren { get; set; }

    /// <summary>
    /// Most dates and amounts are nullable, with null marking a value not given. grenze_aus and
    /// Basis are not nullable and read 0 when unset.
    /// </summary>
    public Nullable<System.DateTime> datum { get; set; }

    public Nullable<double> betrag { get; set; }

    public string paragraph { get; set; }

    public string Rang { get; set; }

    public Nullable<double> quote { get; set; }

    public string whrg { get; set; }

    public Nullable<double> rueckstellung { get; set; }

    public Nullable<double> abzuege { get; set; }

    public Nullable<int> offene_anspr { get; set; }

    public Nullable<double> festgestellt { get; set; }

    public bool ok { get; set; }

    public double grenze_aus { get; set; }

    public string Konto { get; set; }

    public string Bank { get; set; }

    public Nullable<double> Kontobestand { get; set; }

    public Nullable<System.DateTime> Datumbestand { get; set; }

    public Nullable<System.DateTime> Aufhebung { get; set; }

    public Nullable<int> Typ { get; set; }

    public bool vorab { get; set; }

    public Nullable<int> Bereich { get; set; }

    public short Basis { get; set; }

    public bool AnteilAGSoVers { get; set; }

    public bool AnteilANSoVers { get; set; }

    public Nullable<int> BLZ { get; set; }

    public bool AUEsSplitten { get; set; }

    public string Bemerkung { get; set; }

    public bool AlteAusschuettung { get; set; }

    public string Kurzbezeichnung { get; set; }

    public string BIC { get; set; }

    public string IBAN { get; set; }

    public bool SoliFreibetraegeBeruecksichtigen { get; set; }



    /// <summary>
    /// This reference starts null on a new instance, and assigning it does not update
    /// FKtblVerfahren or lnk_verfahren.
    /// </summary>
    public virtual tblVerfahren tblVerfahren { get; set; }

    public virtual ICollection<txElsterLogSent> txElsterLogSent { get; set; }

}

}
