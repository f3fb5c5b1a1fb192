/*
 * Report data source row holding a query text, a Datenquelle name and a price per Anforderung.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class txReportDatasource
{

    public System.Guid PK { get; set; }

    public System.Guid Anforderung { get; set; }

    public string Query { get; set; }

    public string Datenquelle { get; set; }

    public double Price { get; set; }

}
}
