/*
 * Entity row of sys_UpdateProtocol that holds only an update step number.
 */
namespace lanmevio.system.data
{
    using System;
    using System.Collections.Generic;
    
public class sys_UpdateProtocol
{

    public int Step { get; set; }

}
}
