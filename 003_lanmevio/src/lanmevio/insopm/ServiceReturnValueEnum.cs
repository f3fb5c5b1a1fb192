/*
 * Integer result codes: 100 to 107 in order from KeineAntwort to FehlerGlobalerCounter, plus
 * FehlerPruefdaten at 200.
 */
namespace lanmevio.insopm {
    public enum ServiceReturnValueEnum : int {
        KeineAntwort = 100,
        ZuWenigDaten = 101,
        FalscheDatenbank = 102,
        AnforderungNichtVerarbeitet = 103,
        AnzahlAnforderungenZuGross = 104,
        OK = 105,
        AnforderungUnbekannt = 106,
        FehlerGlobalerCounter = 107,
        FehlerPruefdaten = 200
    }
}
