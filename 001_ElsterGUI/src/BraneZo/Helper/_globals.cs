namespace BraneZo.Helper
{
    public static class _globals
    {
        // Die MD5-Werte der Skripte in sql\, erzeugt mit ElsterConfig.create_hashes
        public static string[] valid_hashes = {
            "22-41-A3-4E-6B-0C-27-4F-D9-4D-F4-1B-56-8D-CE-97",	// 001_Stammdaten.sql
            "91-EB-6C-46-C2-9A-46-5A-1B-83-C1-1B-6C-17-B3-FA",	// 002_Sendeprotokoll.sql
            "DD-05-D9-83-A9-00-0F-6A-09-08-E4-A3-30-18-80-EA",	// 003_Abrechnung.sql
            "93-38-64-8B-C8-5F-16-D3-F0-90-3F-D6-9A-01-78-6B",	// 004_Personal.sql
            "A4-4F-EE-46-4D-56-E8-0E-95-A8-70-6C-94-F8-46-BD",	// 010_vefSchuldner.sql
            "16-04-44-7F-97-48-15-9B-FB-AE-C4-A4-90-73-84-30",	// 011_vwxElsterSendungen.sql
            "DA-E2-A3-56-B1-44-B9-CD-DD-C6-2A-C4-31-FB-FD-47",	// 012_vwxElsterGesendet.sql
            "C5-8F-05-B4-77-9C-A1-1B-D5-91-53-41-5C-03-EA-54",	// 013_vwxElsterErledigt.sql
            "AE-3C-81-DC-95-4C-82-7D-FA-CC-82-15-67-5B-88-CB",	// 020_spxElsterLSTBs.sql
            "CC-F1-6B-07-59-03-A0-23-F6-61-88-27-D8-FC-7C-0F",	// 021_spxElsterLSTBsVerfahren.sql
            "A2-1E-CF-D0-FE-83-2D-C3-CE-01-F4-EB-0A-D7-E5-2C",	// 022_spxElsterLSTBsStorno.sql
            "0A-88-1B-F7-23-B9-0D-EF-10-4D-32-58-A3-1A-4F-5C",	// 023_spxElsterAnmeldungen.sql
        };
    }
}
