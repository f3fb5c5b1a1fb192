/*
 * Pairs a record key Guid with a free-text Morefields string.
 */
using System;

namespace lanmevio.insopm
{
    public class AnforderungDatensatz
    {
        public Guid PK { get; set; }
        public string Morefields { get; set; }



    }
}
