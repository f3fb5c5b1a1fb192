/*
 * Global key-value row: gKey is an integer key and gValue its text.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class txGlobal
{

    public System.Guid PK { get; set; }

    public int gKey { get; set; }

    public string gValue { get; set; }

}
}
