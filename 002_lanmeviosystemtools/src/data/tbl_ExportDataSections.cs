/*
 * Export section row holding a data query text, a description and a price, tied to an Anforderung
 * key.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class tbl_ExportDataSections
{

    public System.Guid PK { get; set; }

    public System.Guid Anforderung { get; set; }

    public string DataQuery { get; set; }

    public string Beschreibung { get; set; }

    public double Price { get; set; }

}
}
