/*
 * Models one tblAdressen row with two identifiers, a Guid PK and an int ID, plus name, postal,
 * bank, contact and register fields, an optional tblAnrede reference and fourteen collections of
 * tblVerfahren. The constructor fills every collection with an empty HashSet, so code can add to
 * them on a new instance without a null check. The fourteen collections match in number the
 * fourteen tblAdressen references declared on tblVerfahren.
 */
namespace ElsterGUI.Model
{
    using System;
    using System.Collections.Generic;
    
public class tblAdressen
{

    /// <summary>
    /// A HashSet compares items with the default equality of tblVerfahren, which does not override
    /// Equals. Adding the same instance twice keeps one entry, while two distinct instances with
    /// the same PK both stay.
    /// </summary>
    public tblAdressen()
    {

        this.tblVerfahren = new HashSet<tblVerfahren>();

        this.tblVerfahren1 = new HashSet<tblVerfahren>();

        this.tblVerfahren2 = new HashSet<tblVerfahren>();

        this.tblVerfahren3 = new HashSet<tblVerfahren>();

        this.tblVerfahren4 = new HashSet<tblVerfahren>();

        this.tblVerfahren5 = new HashSet<tblVerfahren>();

        this.tblVerfahren6 = new HashSet<tblVerfahren>();

        this.tblVerfahren7 = new HashSet<tblVerfahren>();

        this.tblVerfahren8 = new HashSet<tblVerfahren>();

        this.tblVerfahren9 = new HashSet<tblVerfahren>();

        this.tblVerfahren10 = new HashSet<tblVerfahren>();

        this.tblVerfahren11 = new HashSet<tblVerfahren>();

        this.tblVerfahren12 = new HashSet<tblVerfahren>();

        this.tblVerfahren21 = new HashSet<tblVerfahren>();

    }


    public System.Guid PK { get; set; }

    public int ID { get; set; }

    public string Anrede { get; set; }

    public string Titel { get; set; }

    public string Vorname { get; set; }

    public string Name { get; set; }

    public string Namenszusatz { get; set; }

    public string Straße { get; set; }

    public string LKZ { get; set; }

    public string PLZ { get; set; }

    public string Ort { get; set; }

    public string PLZ_Posfach { get; set; }

    public string Postfach { get; set; }

    public string Bezeichnung_Postfach { get; set; }

    /// <summary>
    /// This nullable int is separate from the Guid-keyed collections, and nothing here keeps the
    /// two in step.
    /// </summary>
    public Nullable<int> lnkVerfahren { get; set; }

    public string BLZ { get; set; }

    public string Konto { get; set; }

    public string Zeichen { get; set; }

    public string Telefon { get; set; }

    public string Fax { get; set; }

    public string EMail { get; set; }

    public string Bankname { get; set; }

    /// <summary>
    /// On a new instance, VertreterAnPrivat and SEPA start false, because bool is not nullable.
    /// </summary>
    public bool VertreterAnPrivat { get; set; }

    public string Gerichtsnummer { get; set; }

    public string FKtsInsStatGEmpfaenger { get; set; }

    public string XJustizID { get; set; }

    public string BIC { get; set; }

    public string IBAN { get; set; }

    public bool SEPA { get; set; }

    public string Organ { get; set; }

    public Nullable<System.DateTime> AdrEintritt { get; set; }

    public Nullable<System.Guid> FKtxBeAPostfaecher { get; set; }



    public virtual tblAnrede tblAnrede { get; set; }

    /// <summary>
    /// The setters are public, so a caller can replace a collection with null after construction.
    /// The empty-set guarantee from the constructor holds only until then.
    /// </summary>
    public virtual ICollection<tblVerfahren> tblVerfahren { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren1 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren2 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren3 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren4 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren5 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren6 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren7 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren8 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren9 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren10 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren11 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren12 { get; set; }

    public virtual ICollection<tblVerfahren> tblVerfahren21 { get; set; }

}

}
