namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
/// <summary>
/// Billing header. The details are saved with it through the FKtxAbrechnung association; the store
/// generates PK.
/// </summary>
public class txAbrechnung
{

    public txAbrechnung()
    {

        this.txAbrechnungDetail = new HashSet<txAbrechnungDetail>();

    }


    public System.Guid PK { get; set; }

    public System.Guid pkanforderung { get; set; }

    public System.DateTime erstellt { get; set; }

    public System.Guid FKtblVerfahren { get; set; }

    public string type { get; set; }

    public string user { get; set; }

    public string name { get; set; }

    public double preis { get; set; }

    public string rechnungstyp { get; set; }



    public virtual ICollection<txAbrechnungDetail> txAbrechnungDetail { get; set; }

}
}
