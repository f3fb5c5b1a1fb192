namespace BraneZo.Helper
{
    /// <summary>
    /// Feste Werte des Programms: Produktangaben für den Nutzdatenkopf und das Transferheader,
    /// das Unterverzeichnis der ERiC-Bibliothek und der Stand der Datenbankskripte.
    /// </summary>
    public static class ElsterKonstanten
    {
        public const string PRODUCT_NAME = "BraneZo";
        public const string PRODUCT_VERSION_FRONTEND = "1.0.0";
        public const string HERSTELLER_ID = "74931";
        public const string ERIC_DLL_VERSION = "ERiC-1.0.0";

        // PIN des Zertifikats, das CreateNewCertificate anlegt
        public const string SIGNATURE_PIN = "123456";

        // Stand der Datenbank nach den Skripten in sql\ und ihre Mindestanzahl
        public const string PRODUCT_DB_VERSION = "1";
        public const int MIN_COUNT_SQL_SCRIPTS = 12;

        public const bool DEVELOPER_MODE = false;
    }
}
