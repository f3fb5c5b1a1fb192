namespace ElsterGUI.View
{
    /// <summary>
    /// Die Meldungsarten des Fensters DXWindowSendungNeu als Bits: Verfahren 1, Lohnsteuerbescheinigung 2, Anmeldung 4.
    /// </summary>
    public enum Meldungarten
    {
        Nichts = 0,
        VF = 1,
        LStB = 2,
        AM = 4
    }
}
