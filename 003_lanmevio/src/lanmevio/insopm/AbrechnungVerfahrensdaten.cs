/*
 * Collects the billing data for one proceeding, found by its file reference through the shared
 * system tools, and holds it for the web service request. The constructor loads the proceeding
 * record and reads its stored billing type. The type picks the address: the administrator record
 * for Verwalter and Verfahren, or the debtor record for VerfahrenMitVerfahrensadresse. It joins
 * salutation, title, first name and name into one billing name. A null reference gives a
 * Registrierung placeholder with no database lookup. Most values are fixed at construction; the
 * billing type, user, quantity and app version can be set afterwards, and getXML in the client
 * reads them all.
 */
using System;
using lanmevio.system.data;
using lanmevio.system.tools;

namespace lanmevio.insopm
{
    /// <summary>
    /// The integer values are what the proceeding record stores as RechnungTyp and what the client
    /// sends as the RechnTyp element, for example 3 for VerfahrenMitVerfahrensadresse.
    /// </summary>
    public enum RechnungsTypEnum { Registrierung = 0, Verwalter = 1, Verfahren = 2 , VerfahrenMitVerfahrensadresse = 3 }
    public class AbrechnungVerfahrensdaten
    {
        private string _verfahrensname;
        private string _verfahrensAZ;
        private Guid _verfahrensGUID;
        private string _velvaTroUser;
        private string _rechnName;
        private string _rechnStrasse;
        private string _rechnPLZ;
        private string _rechnOrt;
        private string _rechnLKZ;
        private string _appVersion;
        private int _menge;
        private RechnungsTypEnum _rechnungsTyp;

        /// <summary>
        /// The constructor sets this from the proceeding record. Setting it later changes RechnTyp
        /// in the XML and the rechnungstyp text that saveLocalData stores.
        /// </summary>
        public RechnungsTypEnum RechnungsTyp
        {
            get { return _rechnungsTyp; }
            set { _rechnungsTyp = value; }
        }

        public string Verfahrensname
        {
            get { return _verfahrensname; }
        }

        public string VerfahrensAZ
        {
            get { return _verfahrensAZ; }
        }

        public Guid VerfahrensGUID
        {
            get { return _verfahrensGUID; }
        }

        /// <summary>
        /// The constructor never sets this, so the caller must. It goes into the XML cut to 50
        /// characters and is stored as the user of the local accounting row.
        /// </summary>
        public string VelvaTroUser
        {
            get { return _velvaTroUser; }
            set { _velvaTroUser = value; }
        }

        public string RechnName
        {
            get { return _rechnName; }
        }

        public string RechnStrasse
        {
            get { return _rechnStrasse; }
        }

        public string RechnPLZ
        {
            get { return _rechnPLZ; }
        }

        public string RechnOrt
        {
            get { return _rechnOrt; }
        }

        public string RechnLKZ
        {
            get { return _rechnLKZ; }
        }

        /// <summary>
        /// The constructor never sets this. The XML's Menge element comes from the Anforderung, not
        /// from this property.
        /// </summary>
        public int Menge
        {
            get { return _menge; }
            set { _menge = value; }
        }

        public string BackendVersion
        {
            // Not stored: each read asks the tools singleton again.
            get { return velvatroSystemTools.GetVelvaTroTools().GetBackendVersion(); }
        }

        public string AppVersion
        {
            get { return _appVersion; }
            set { _appVersion = value; }
        }

        /// <summary>
        /// Keeps outside code from building an instance without a file reference.
        /// </summary>
        private AbrechnungVerfahrensdaten()
        {

        }


        public AbrechnungVerfahrensdaten(string verfahrenAZ)
        {
            string anrede = "";
            string titel = "";
            string vorname = "";
            string name = "";

            // Kein Verfahren vorhanden??
            if (verfahrenAZ == null)
            {
                // Without a reference no record is loaded. Fixed placeholder name and reference
                // are used with a new empty Guid, and the address fields and RechnName stay null.
                _rechnungsTyp = RechnungsTypEnum.Registrierung;
                _verfahrensname = "Diverse";
                _verfahrensAZ = "Ohne";
                _verfahrensGUID = new Guid();
                return;
            }

            // Ansonsten holen wir alle daten aus der Datenbank
            tblVerfahren tblVfh = velvatroSystemTools.GetVelvaTroTools().GetVerfahren(verfahrenAZ);

            // lets find the right address of the bill!
            switch ((RechnungsTypEnum)tblVfh.RechnungTyp)
            {
                // Only these three types set an address. For Registrierung or any other stored
                // value, the address fields stay null and the name parts stay empty, so RechnName
                // ends up as an empty string.
                case RechnungsTypEnum.Verwalter:
                case RechnungsTypEnum.Verfahren:

                    anrede = (tblVfh.tblAdressenVerwalter.Anrede == null) ? "" : tblVfh.tblAdressenVerwalter.Anrede.Trim();
                    titel = (tblVfh.tblAdressenVerwalter.Titel == null) ? "" : tblVfh.tblAdressenVerwalter.Titel.Trim();
                    vorname = (tblVfh.tblAdressenVerwalter.Vorname == null) ? "" : tblVfh.tblAdressenVerwalter.Vorname.Trim();
                    name = (tblVfh.tblAdressenVerwalter.Name == null) ? "" : tblVfh.tblAdressenVerwalter.Name.Trim();
                    // The country falls back to "DEUTSCHLAND" when the address has no country
                    // record or that record has no postal text. The postal code below is taken as
                    // stored, without Trim.
                    _rechnLKZ = (tblVfh.tblAdressenVerwalter.txLandeskuerzel == null || tblVfh.tblAdressenVerwalter.txLandeskuerzel.Postalisch == null) ? "DEUTSCHLAND" : tblVfh.tblAdressenVerwalter.txLandeskuerzel.Postalisch;
                    _rechnOrt = (tblVfh.tblAdressenVerwalter.Ort == null) ? "" : tblVfh.tblAdressenVerwalter.Ort.Trim();
                    _rechnStrasse = (tblVfh.tblAdressenVerwalter.Straße == null) ? "" : tblVfh.tblAdressenVerwalter.Straße.Trim();
                    _rechnPLZ = (tblVfh.tblAdressenVerwalter.PLZ == null) ? "" : tblVfh.tblAdressenVerwalter.PLZ;
                    break;

                case RechnungsTypEnum.VerfahrenMitVerfahrensadresse:

                    anrede = (tblVfh.tblAdressenSchuldner.Anrede == null) ? "" : tblVfh.tblAdressenSchuldner.Anrede.Trim();
                    titel = (tblVfh.tblAdressenSchuldner.Titel == null) ? "" : tblVfh.tblAdressenSchuldner.Titel.Trim();
                    vorname = (tblVfh.tblAdressenSchuldner.Vorname == null) ? "" : tblVfh.tblAdressenSchuldner.Vorname.Trim();
                    name = (tblVfh.tblAdressenSchuldner.Name == null) ? "" : tblVfh.tblAdressenSchuldner.Name.Trim();
                    _rechnLKZ = (tblVfh.tblAdressenSchuldner.txLandeskuerzel == null || tblVfh.tblAdressenSchuldner.txLandeskuerzel.Postalisch == null) ? "DEUTSCHLAND" : tblVfh.tblAdressenSchuldner.txLandeskuerzel.Postalisch;
                    _rechnOrt = (tblVfh.tblAdressenSchuldner.Ort == null) ? "" : tblVfh.tblAdressenSchuldner.Ort.Trim() ;
                    _rechnStrasse = (tblVfh.tblAdressenSchuldner.Straße == null) ? "" : tblVfh.tblAdressenSchuldner.Straße.Trim();
                    _rechnPLZ = (tblVfh.tblAdressenSchuldner.PLZ == null) ? "" : tblVfh.tblAdressenSchuldner.PLZ;
                    break;
            }

            // Kopieren der allgemeinen Daten
            _rechnungsTyp = (RechnungsTypEnum)tblVfh.RechnungTyp;

            // A space is added only after non-empty parts, so no double spaces appear. For
            // example, "Frau", "Dr.", "" and "Beispiel" give "Frau Dr. Beispiel".
            anrede = (anrede.Length > 0) ? anrede + " " : anrede;
            titel = (titel.Length > 0) ? titel + " " : titel;
            vorname = (vorname.Length > 0) ? vorname + " " : vorname;
            _rechnName = anrede + titel + vorname + name;
            // The cap of 255 matches the length getXML allows for the RechnName element.
            if (_rechnName.Length > 255)
            {
                _rechnName = _rechnName.Substring(0, 255);
            }

            // The proceeding's name always comes from the debtor address, whatever the billing
            // type picked above.
            _verfahrensname = velvatroSystemTools.GetFullNameLastNameFirstName(tblVfh.tblAdressenSchuldner.Name, tblVfh.tblAdressenSchuldner.Vorname);
            _verfahrensGUID = tblVfh.PK;
            _verfahrensAZ = tblVfh.AZ;
        }
    }
}
