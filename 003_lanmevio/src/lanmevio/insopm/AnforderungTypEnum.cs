/*
 * Kinds of request with fixed integer codes 1 to 4, 9 and 10.
 */
namespace lanmevio.insopm {
    public enum AnforderungTypEnum : int {
        Print = 1,
        Export = 2,
        Word = 3,
        Elster = 4,
        sonstiges = 9,
        Audit = 10
    }
}
