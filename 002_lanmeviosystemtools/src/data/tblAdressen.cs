/*
 * Address row with no DbSet of its own in the context; tblVerfahren reaches it through its debtor
 * and administrator navigations.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class tblAdressen
{

    public System.Guid PK { get; set; }

    public string Anrede { get; set; }

    public string Titel { get; set; }

    public string Vorname { get; set; }

    public string Name { get; set; }

    public string Straße { get; set; }

    public string LKZ { get; set; }

    public string PLZ { get; set; }

    public string Ort { get; set; }



    /// <summary>
    /// Virtual, so the country row can load on first access.
    /// </summary>
    public virtual txLandeskuerzel txLandeskuerzel { get; set; }

}
}
