/*
 * Billing detail row; FKtxAbrechnung points to its txAbrechnung header, which saves it through its
 * collection.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class txAbrechnungDetail
{

    public System.Guid PK { get; set; }

    public System.Guid FKtxAbrechnung { get; set; }

    public System.Guid pkrecord { get; set; }

    public string morefields { get; set; }

    public int berechnung { get; set; }

}
}
