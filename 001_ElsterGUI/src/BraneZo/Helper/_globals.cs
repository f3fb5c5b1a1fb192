/*
 * Holds one MD5 value for each SQL script in the sql folder, with the trailing comment naming its
 * file. There are twelve entries, matching ElsterKonstanten.MIN_COUNT_SQL_SCRIPTS, so adding a
 * script means adding its value here.
 */
namespace BraneZo.Helper
{
    /// <summary>
    /// Each entry is sixteen upper-case hex bytes joined by hyphens. A computed digest must be
    /// formatted the same way for a string comparison to match.
    /// </summary>
    public static class _globals
    {
        // Die MD5-Werte der Skripte in sql\, erzeugt mit ElsterConfig.create_hashes
        public static string[] valid_hashes = {
            "37-69-40-A9-D3-C7-93-F5-DD-15-23-99-BC-EB-66-C7",	// 001_Stammdaten.sql
            "91-EB-6C-46-C2-9A-46-5A-1B-83-C1-1B-6C-17-B3-FA",	// 002_Sendeprotokoll.sql
            "94-22-53-8F-8D-73-F8-8A-5C-5D-99-41-ED-39-3C-A8",	// 003_Abrechnung.sql
            "56-75-2A-3F-24-DC-BC-1E-0F-2D-98-A1-44-12-79-40",	// 004_Personal.sql
            "A4-4F-EE-46-4D-56-E8-0E-95-A8-70-6C-94-F8-46-BD",	// 010_vefSchuldner.sql
            "16-04-44-7F-97-48-15-9B-FB-AE-C4-A4-90-73-84-30",	// 011_vwxElsterSendungen.sql
            "DA-E2-A3-56-B1-44-B9-CD-DD-C6-2A-C4-31-FB-FD-47",	// 012_vwxElsterGesendet.sql
            "C5-8F-05-B4-77-9C-A1-1B-D5-91-53-41-5C-03-EA-54",	// 013_vwxElsterErledigt.sql
            "8D-B0-C2-21-CD-EC-9A-18-E7-4D-D5-85-E8-02-21-32",	// 020_spxElsterLSTBs.sql
            "B4-AC-D8-48-0C-91-D3-5A-BA-BD-AB-72-1B-B4-8C-81",	// 021_spxElsterLSTBsVerfahren.sql
            "9C-5A-04-DC-A9-72-58-7D-6A-BF-C4-2D-91-75-32-48",	// 022_spxElsterLSTBsStorno.sql
            "2D-C9-6F-C1-51-99-96-66-79-09-95-13-BA-2B-F6-6A",	// 023_spxElsterAnmeldungen.sql
        };
    }
}
