namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
/// <summary>
/// Case record (the columns billing needs). The address navigations are virtual, so they load on
/// first access.
/// </summary>
public class tblVerfahren
{

    public System.Guid PK { get; set; }

    public Nullable<System.Guid> FKAdrSchuldner { get; set; }

    public Nullable<System.Guid> FKAdrVerwalter { get; set; }

    public int IDVerfahren { get; set; }

    public string AZ { get; set; }

    public byte RechnungTyp { get; set; }



    public virtual tblAdressen tblAdressenSchuldner { get; set; }

    public virtual tblAdressen tblAdressenVerwalter { get; set; }

}
}
