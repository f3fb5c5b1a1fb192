/*
 * Holds one tblAnrede row of string fields and a nullable TSJ_ID, plus a tblAdressen collection
 * that the constructor starts as an empty HashSet, matching the tblAnrede reference each
 * tblAdressen carries.
 */
namespace ElsterGUI.Model
{
    using System;
    using System.Collections.Generic;
    
public class tblAnrede
{

    public tblAnrede()
    {

        this.tblAdressen = new HashSet<tblAdressen>();

    }


    public string Anrede { get; set; }

    public string Briefanrede { get; set; }

    public Nullable<int> TSJ_ID { get; set; }

    public string ITR { get; set; }

    public string TAB { get; set; }



    public virtual ICollection<tblAdressen> tblAdressen { get; set; }

}

}
