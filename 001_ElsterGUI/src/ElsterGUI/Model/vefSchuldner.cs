/*
 * Holds a Guid key with two text columns, AZ and Schuldner.
 */
namespace ElsterGUI.Model
{
    using System;
    
    public class vefSchuldner
    {
        public System.Guid PK { get; set; }
        public string AZ { get; set; }
        public string Schuldner { get; set; }
    }
}
