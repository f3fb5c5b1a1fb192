/*
 * Country code row pairing LKZ with its postal form.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class txLandeskuerzel
{

    public string LKZ { get; set; }

    public string Postalisch { get; set; }

}
}
