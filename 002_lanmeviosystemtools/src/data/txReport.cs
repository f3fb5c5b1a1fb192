/*
 * Report row holding a report text, a description and a price per Anforderung; its key is
 * lowercase pk.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class txReport
{

    public System.Guid pk { get; set; }

    public System.Guid Anforderung { get; set; }

    public string Bericht { get; set; }

    public string Beschreibung { get; set; }

    public double Price { get; set; }

}
}
