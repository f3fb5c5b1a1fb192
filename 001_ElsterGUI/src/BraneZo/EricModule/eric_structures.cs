using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading;


namespace BraneZo.EricModule
{
	/// <summary>
	/// Tax-office record filled in by the native ERiC library. It is a struct with default
	/// sequential layout, so the field order and sizes must match the native definition exactly.
	/// Reordering, adding or resizing a field shifts every field after it.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Ausstehend>")]
	public struct Finanzamtsdaten
	{
		/// <summary>
		/// ByValTStr is an inline fixed-size character buffer, and SizeConst includes the
		/// terminating null character. So 5 leaves room for 4 visible characters; longer strings
		/// are cut off during marshaling.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
		public string BUFA_NR;

		/// <summary>
		/// 31 characters of buffer hold at most 30 visible characters of the name.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string Finanzamtsname;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string Ergaenzung_FAName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string Strasse;
		/// <summary>
		/// The postal code fields use 6 characters: 5 digits plus the terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
		public string PLZ;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
		public string Ort;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		public string Telefon;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		public string FAX;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
		public string PLZ_Grosskunden;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
		public string PLZ_Postfach;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
		public string Postfach_Nr;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
		public string BLZ_1;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string Kontonummer_1;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string Bankbezeichnung_1;
		/// <summary>
		/// An IBAN_1 buffer of 23 holds up to 22 characters, which is exactly the length of a
		/// German IBAN.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 23)]
		public string IBAN_1;
		/// <summary>
		/// A BIC buffer of 12 holds up to 11 characters, the long form of a BIC.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
		public string BIC_1;
		/// <summary>
		/// BUFA_NR fields all use the same 5-character buffer, so they can be compared with BUFA_NR
		/// directly.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
		public string Kontoinhaber_1_BUFA_NR;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
		public string BLZ_oertlich;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string Kontonummer_oertlich;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string Bankbezeichnung_oertlich;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 23)]
		public string IBAN_oertlich;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
		public string BIC_oertlich;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
		public string Kontoinhaber_oertlich_BUFA_NR;
		/// <summary>
		/// The longer text fields keep the same rule: the usable length is always SizeConst minus
		/// 1, for example 100 characters for Oeffnungszeiten.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
		public string Oeffnungszeiten;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 71)]
		public string EMail_Adresse;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 71)]
		public string URL;
		/// <summary>
		/// Bemerkung is the largest buffer in the struct, 181 characters, leaving 180 characters of
		/// text.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 181)]
		public string Bemerkung;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
		public string Hauptstelle_BUFA_NR;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 61)]
		public string Hauptstelle_Aussenstellen;
	}

	/// <summary>
	/// Processing mode passed to ERiC. The values are single bits. According to
	/// ERIC_GLOBAL_SEND_FLAG_MEHR_ALS_EINES, setting more than one of these at the same time is
	/// rejected with error 610001209.
	/// </summary>
	public enum eric_bearbeitung_flag
	{
		/// <summary>
		/// The numeric values are fixed by the native library. Changing them makes the library
		/// perform a different operation than the one requested.
		/// </summary>
		ERIC_VALIDIERE = 2,
		ERIC_SENDE = 4,
		ERIC_DRUCKE = 32
	}

	/// <summary>
	/// Return codes of the native library. ERIC_OK (0) is the only success value; every other value
	/// is an error. Values are grouped by prefix: 610001xxx global, 610101xxx transfer, 610201xxx
	/// crypt, 610301xxx io, 610501xxx print.
	/// </summary>
	public enum eric_fehlercode
	{
		/// <summary>
		/// Compare against ERIC_OK rather than checking for "not an error", because any non-zero
		/// value means failure.
		/// </summary>
		ERIC_OK = 0,          // Aufruf war erfolgreich

		// ERIC_GLOBAL_*: Globale ERiC-Fehlercodes
		ERIC_GLOBAL_UNKNOWN = 610001001, // ERIC_GLOBAL_UNKNOWN: Unerwarteter Fehler
		/// <summary>
		/// The numbers are fixed by the native library. Do not renumber or derive them; an unknown
		/// value from the library still casts to this enum but matches no name.
		/// </summary>
		ERIC_GLOBAL_PRUEF_FEHLER = 610001002, // ERIC_GLOBAL_PRUEF_FEHLER: Pruefungen ergaben Fehler
		ERIC_GLOBAL_FEHLERMELDUNG_NICHT_VORHANDEN = 610001007, // ERIC_GLOBAL_FEHLERMELDUNG_NICHT_VORHANDEN: Intern: Textbaustein fuer weitere Fehlermeldung nicht gefunden
		ERIC_GLOBAL_KEINE_DATEN_VORHANDEN = 610001008, // ERIC_GLOBAL_KEINE_DATEN_VORHANDEN: Fuer diese Fehlermeldung existieren keine Detail-Daten
		ERIC_GLOBAL_NICHT_GENUEGEND_ARBEITSSPEICHER = 610001013, // ERIC_GLOBAL_NICHT_GENUEGEND_ARBEITSSPEICHER: Für die Bearbeitung steht nicht genug Arbeitsspeicher zur Verfügung
		ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN = 610001014, // ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN: Intern: Datei nicht gefunden bzw. Fehler beim Zugriff auf Datei
		ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG = 610001016, // ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG: Steuer- bzw. Versicherungsnummer ist ungueltig
		ERIC_GLOBAL_ILLEGAL_STATE = 610001017, // ERIC_GLOBAL_ILLEGAL_STATE: Ungültiger Programmzustand; die Funktion kann nicht zu diesem Zeitpunkt
		ERIC_GLOBAL_FUNKTION_NICHT_ERLAUBT = 610001018, // ERIC_GLOBAL_FUNKTION_NICHT_ERLAUBT: Die Funktion ist in dieser Version von ERiC aus lizenzrechtlichen Gründen nicht verfügbar
		ERIC_GLOBAL_ECHTFALL_NICHT_ERLAUBT = 610001019, // ERIC_GLOBAL_ECHTFALL_NICHT_ERLAUBT: Ein Echtfall ist in der Betaversion von ERiC nicht erlaubt
		ERIC_GLOBAL_NO_VERSAND_IN_BETA_VERSION = 610001020, // ERIC_GLOBAL_NO_VERSAND_IN_BETA_VERSION: Versand ist in der Betaversion von ERiC nicht erlaubt
		ERIC_GLOBAL_UFA_VZ_NICHT_UNTERSTUETZT = 610001022, // ERIC_GLOBAL_UFA_VZ_NICHT_UNTERSTUETZT: Die fachliche Typvorversion 2015v1 wird nicht unterstützt
		ERIC_GLOBAL_TESTMERKER_UNGUELTIG = 610001025, // ERIC_GLOBAL_TESTMERKER_UNGUELTIG: Der Testmerker ist ungültig.
		ERIC_GLOBAL_DATENSATZ_ZU_GROSS = 610001026, // ERIC_GLOBAL_DATENSATZ_ZU_GROSS: Der Datensatz ist zu groß um verarbeitet werden zu können.
		ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ERLAUBT = 610001027, // ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ERLAUBT: Die angegebenen Ver- und Entschlüsselungsparameter werden nicht unterstützt
		ERIC_GLOBAL_NUR_PORTALZERTIFIKAT_ERLAUBT = 610001028, // ERIC_GLOBAL_NUR_PORTALZERTIFIKAT_ERLAUBT: Die Benutzung des Portalzertifikates ist für ERiC nicht freigegeben.
		ERIC_GLOBAL_ERROR_XML_CREATE = 610001030, // ERIC_GLOBAL_ERROR_XML_CREATE: Es ist ein Fehler bei der Erstellung eines XML Dokuments aufgetreten.
		ERIC_GLOBAL_TEXTPUFFERGROESSE_FIX = 610001031, // ERIC_GLOBAL_TEXTPUFFERGROESSE_FIX: Die bei Erstellung abgefragte Puffergröße hat sich durch Formatierungsparameter geändert.
		ERIC_GLOBAL_INTERNER_FEHLER = 610001032, // ERIC_GLOBAL_INTERNER_FEHLER: Intern: Es ist ein interner Fehler aufgetreten.
		ERIC_GLOBAL_ARITHMETIKFEHLER = 610001033, // ERIC_GLOBAL_ARITHMETIKFEHLER: Es ist ein Arithmetischer Fehler aufgetreten.
		ERIC_GLOBAL_PUFFER_ZUGRIFFSKONFLIKT = 610001040, // ERIC_GLOBAL_PUFFER_ZUGRIFFSKONFLIKT: Es ist ein interner Fehler aufgetreten.
		ERIC_GLOBAL_PUFFER_UEBERLAUF = 610001041, // ERIC_GLOBAL_PUFFER_UEBERLAUF: Es ist ein interner Fehler aufgetreten.

		ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR = 610001102, // ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR: Es wurde ein ungültiger Steuerparameter verwendet

		ERIC_GLOBAL_CHECK_CORRUPTED_NDS = 610001108, // ERIC_GLOBAL_CHECK_CORRUPTED_NDS: Eingabedatei ist fehlerhaft.
		ERIC_GLOBAL_NDS_TYPE_IS_NOT_ERKLAERUNGSSTEUER = 610001109, // ERIC_GLOBAL_NDS_TYPE_IS_NOT_ERKLAERUNGSSTEUER: Unbekannte bzw. falsche Verfahren-Kennung übergeben.

		ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ANGEGEBEN = 610001206, // ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ANGEGEBEN: Es wurden keine Ver- und Entschlüsselungsparameter angegeben

		/// <summary>
		/// This value is reserved and is not used as an error in its own right.
		/// </summary>
		ERIC_GLOBAL_SEND_AUTH_PIN_NICHT_ANGEGEBEN_RESERVIERT = 610001208, // ERIC_GLOBAL_SEND_AUTH_PIN_NICHT_ANGEGEBEN_RESERVIERT: O.g. Fehlermeldung darf nicht verwendet werden!
		/// <summary>
		/// Raised when the flags from eric_bearbeitung_flag are combined, for example ERIC_SENDE |
		/// ERIC_DRUCKE = 36.
		/// </summary>
		ERIC_GLOBAL_SEND_FLAG_MEHR_ALS_EINES = 610001209, // ERIC_GLOBAL_SEND_FLAG_MEHR_ALS_EINES: Es wurde mehr als eines der Flags ERIC_VALIDIERE, ERIC_SENDE oder ERIC_DRUCKE gleichzeitig gesetzt. Im Protokoll wird keine Verarbeitungsart angezeigt, da zwar die Datei erstellt wird, allerdings wird der Druck nicht durchgeführt.
		ERIC_GLOBAL_VERFAHREN_NICHT_UNTERSTUETZT = 610001212, // ERIC_GLOBAL_VERFAHREN_NICHT_UNTERSTUETZT: Die angegebene Verfahrenskennung wird nicht unterstützt
		ERIC_GLOBAL_DATENART_NICHT_UNTERSTUETZT = 610001213, // ERIC_GLOBAL_DATENART_NICHT_UNTERSTUETZT: Die angegebene Datenartkennung wird nicht unterstützt
		ERIC_GLOBAL_EINGABE_FORMAT_NICHT_UNTERSTUETZT = 610001214, // ERIC_GLOBAL_EINGABE_FORMAT_NICHT_UNTERSTUETZT: Das angegebene Eingabe-Format wird nicht unterstützt
		ERIC_GLOBAL_VORGANG_NICHT_UNTERSTUETZT = 610001215, // ERIC_GLOBAL_VORGANG_NICHT_UNTERSTUETZT: Der angegebene Vorgang wird nicht unterstützt.
		ERIC_GLOBAL_UNGUELTIGE_FLAG_KOMBINATION = 610001218, // ERIC_GLOBAL_UNGUELTIGE_FLAG_KOMBINATION: Die angegebenen Flags sind nicht zueinander kompatibel.
		ERIC_GLOBAL_ERSTE_SEITE_DRUCK_NICHT_UNTERSTUETZT = 610001220, // ERIC_GLOBAL_ERSTE_SEITE_DRUCK_NICHT_UNTERSTUETZT: Die angegebene erste zu druckende Seite wird nicht unterstützt.
		ERIC_GLOBAL_UNGUELTIGER_PARAMETER = 610001222, // ERIC_GLOBAL_UNGUELTIGER_PARAMETER: Der übergebene Parameter ist ungültig
		ERIC_GLOBAL_EINGANGSDATENSATZ_ZU_GROSS = 610001223, // ERIC_GLOBAL_EINGANGSDATENSATZ_ZU_GROSS: Eingabedatei ist zu groß.
		ERIC_GLOBAL_DRUCK_FUER_VERFAHREN_NICHT_ERLAUBT = 610001224, // ERIC_GLOBAL_DRUCK_FUER_VERFAHREN_NICHT_ERLAUBT: Drucken ist nicht erlaubt für die angegebene Verfahrenskonstellation.
		ERIC_GLOBAL_VERSAND_ART_NICHT_UNTERSTUETZT = 610001225, // ERIC_GLOBAL_VERSAND_ART_NICHT_UNTERSTUETZT: Die angegebene Versand-Art wird nicht unterstützt.
		ERIC_GLOBAL_UNGUELTIGE_PARAMETER_VERSION = 610001226, // ERIC_GLOBAL_UNGUELTIGE_PARAMETER_VERSION: Die übergebene Version der Parameter-Struktur ist ungültig.

		ERIC_GLOBAL_UTI_ERROR = 610001400, // ERIC_GLOBAL_UTI_ERROR: Intern: Es ist ein Fehler in der UTI-Schnittstelle aufgetreten.
		ERIC_GLOBAL_UTI_COUNTRY_NOT_SUPPORTED = 610001404, // ERIC_GLOBAL_UTI_COUNTRY_NOT_SUPPORTED: Intern: Dieses IBAN/BIC-Trennfehlermodul ist für das angebene Land nicht verfügbar

		ERIC_GLOBAL_IBAN_FORMALER_FEHLER = 610001501, // ERIC_GLOBAL_IBAN_FORMALER_FEHLER: IBAN formaler Fehler
		ERIC_GLOBAL_IBAN_LAENDERCODE_FEHLER = 610001502, // ERIC_GLOBAL_IBAN_LAENDERCODE_FEHLER: IBAN Ländercode-Fehler
		ERIC_GLOBAL_IBAN_LANDESFORMAT_FEHLER = 610001503, // ERIC_GLOBAL_IBAN_LANDESFORMAT_FEHLER: IBAN Landesformat-Fehler
		ERIC_GLOBAL_IBAN_PRUEFZIFFER_FEHLER = 610001504, // ERIC_GLOBAL_IBAN_PRUEFZIFFER_FEHLER: IBAN Prüfziffer-Fehler

		ERIC_GLOBAL_BIC_FORMALER_FEHLER = 610001510, // ERIC_GLOBAL_BIC_FORMALER_FEHLER: BIC formaler Fehler
		ERIC_GLOBAL_BIC_LAENDERCODE_FEHLER = 610001511, // ERIC_GLOBAL_BIC_LAENDERCODE_FEHLER: BIC Ländercode-Fehler

		ERIC_GLOBAL_ZULASSUNGSNUMMER_ZU_LANG = 610001519, // ERIC_GLOBAL_ZULASSUNGSNUMMER_ZU_LANG: Zulassungsnummer zu lang
		ERIC_GLOBAL_IDNUMMER_LAENGE_UNGUELTIG = 610001520, // ERIC_GLOBAL_IDNUMMER_LAENGE_UNGUELTIG: Die ID-Nummer hat eine ungültige Länge
		ERIC_GLOBAL_IDNUMMER_NICHT_NUMERISCH = 610001521, // ERIC_GLOBAL_IDNUMMER_NICHT_NUMERISCH: Die ID-Nummer ist nicht numerisch
		ERIC_GLOBAL_IDNUMMER_NICHT_GENAU_EINE_ZIFFER_DOPPELT = 610001522, // ERIC_GLOBAL_IDNUMMER_NOT_EXACTLY_ONE_DIGIT_AFTER_DUP_DIGIT: In den ersten 10 Stellen der ID-Nummer kommt eine Ziffer mehr als ein mal vor (siehe BMF Schreiben zur ID-Nummer Absatz 2.4)
		ERIC_GLOBAL_IDNUMMER_ERSTE_ZIFFER_UNGUELTIG = 610001523, // ERIC_GLOBAL_IDNUMMER_ERSTE_ZIFFER_UNGUELTIG: Die erste Ziffer der ID-Nummer ist keine gültige Ziffer
		ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG = 610001524, // ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG: Die Prüfziffer der ID-Nummer ist ungültig

		/// <summary>
		/// This error depends on which library version is installed, not on the submitted data.
		/// </summary>
		ERIC_GLOBAL_UPDATE_NECESSARY = 610001851, // ERIC_GLOBAL_UPDATE_NECESSARY: Für die verwendete Kombination aus Datenart und Eingabefomat liegt eine neue ERiC-Version mit neuen Prüfungen/neuer fachlicher Validierung vor, die noch nicht installiert ist.
		ERIC_GLOBAL_EINSTELLUNG_NAME_UNGUELTIG = 610001860, // ERIC_GLOBAL_EINSTELLUNG_NAME_UNGUELTIG: Der http-Header für die Anfrage enthält einen nicht erlaubten Namen
		ERIC_GLOBAL_EINSTELLUNG_WERT_UNGUELTIG = 610001861, // ERIC_GLOBAL_EINSTELLUNG_WERT_UNGUELTIG: Der http-Header für die Anfrage enthält einen nicht erlaubten Wert
		ERIC_GLOBAL_ERR_DEKODIEREN = 610001862, // ERIC_GLOBAL_ERR_DEKODIEREN: Wertbelegung von Kennzahl/Merker bzw. vom Datenelement kann nicht dekodiert werden.
		ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT = 610001863, // ERIC_GLOBAL_FUNKTION_NICHT_UNTERSTUETZT: Die angegebene Funktion wird nicht unterstützt.

		// ERIC_TRANSFER_*: Fehlercodes von eric_transfer
		ERIC_TRANSFER_COM_ERROR = 610101200, // ERIC_TRANSFER_COM_ERROR: Beim Auf- bzw. Abbau der Verbindung oder bei der Kommunikation ist ein Fehler aufgetreten
		ERIC_TRANSFER_VORGANG_NICHT_UNTERSTUETZT = 610101201, // ERIC_TRANSFER_VORGANG_NICHT_UNTERSTUETZT: Der angegebene Vorgang wird nicht unterstützt
		ERIC_TRANSFER_ERR_XML_THEADER = 610101210, // ERIC_TRANSFER_ERR_XML_THEADER: Fehler bei der TransferHeader-XML-Generierung
		ERIC_TRANSFER_ERR_PARAM = 610101251, // ERIC_TRANSFER_ERR_PARAM: Ungültiger Aufrufparameter
		ERIC_TRANSFER_ERR_DATENTEILNOTFOUND = 610101252, // ERIC_TRANSFER_ERR_DATENTEILNOTFOUND: Eingegebener XML-String enthält keinen gültigen Datenteil der Datenlieferung
		ERIC_TRANSFER_ERR_DATENTEILENDNOTFOUND = 610101253, // ERIC_TRANSFER_ERR_DATENTEILENDNOTFOUND: Eingegebener XML-String enthält keinen gültigen Datenteil-Endtag der Datenlieferung
		ERIC_TRANSFER_ERR_BEGINDATENLIEFERANT = 610101255, // ERIC_TRANSFER_ERR_BEGINDATENLIEFERANT: Eingegebener XML-String enthält keinen gültigen Anfangstag des Datenlieferanten
		ERIC_TRANSFER_ERR_ENDDATENLIEFERANT = 610101256, // ERIC_TRANSFER_ERR_ENDDATENLIEFERANT: Eingegebener XML-String enthält keinen gültigen Endtag des Datenlieferanten
		ERIC_TRANSFER_ERR_BEGINTRANSPORTSCHLUESSEL = 610101257, // ERIC_TRANSFER_ERR_BEGINTRANSPORTSCHLUESSEL: Eingegebener XML-String enthält keinen gültigen Anfangstag des Transportschlüssels
		ERIC_TRANSFER_ERR_ENDTRANSPORTSCHLUESSEL = 610101258, // ERIC_TRANSFER_ERR_ENDTRANSPORTSCHLUESSEL: Eingegebener XML-String enthält keinen gültigen Endtag des Transportschlüssels
		ERIC_TRANSFER_ERR_BEGINDATENGROESSE = 610101259, // ERIC_TRANSFER_ERR_BEGINDATENGROESSE: Eingegebener XML-String enthält keinen gültigen Anfangstag der Datengröße
		ERIC_TRANSFER_ERR_ENDDATENGROESSE = 610101260, // ERIC_TRANSFER_ERR_ENDDATENGROESSE: Eingegebener XML-String enthält keinen gültigen Endtag der Datengröße
		/// <summary>
		/// The library has already retried by the time this code arrives: it gives up after the 4th
		/// attempt.
		/// </summary>
		ERIC_TRANSFER_ERR_SEND = 610101271, // ERIC_TRANSFER_ERR_SEND: Die Nachricht konnte nach dem 4. Versuch nicht gesendet werden
		ERIC_TRANSFER_ERR_NOTENCRYPTED = 610101274, // ERIC_TRANSFER_ERR_NOTENCRYPTED: Nachricht ist nicht ver- bzw. entschlüsselt
		ERIC_TRANSFER_ERR_PROXYCONNECT = 610101276, // ERIC_TRANSFER_ERR_PROXYCONNECT: Verbindung mit Proxy konnte nicht aufgebaut werden
		ERIC_TRANSFER_ERR_CONNECTSERVER = 610101278, // ERIC_TRANSFER_ERR_CONNECTSERVER: Verbindung mit dem Server konnte nicht aufgebaut werden
		ERIC_TRANSFER_ERR_NORESPONSE = 610101279, // ERIC_TRANSFER_ERR_NORESPONSE: Fehler beim Senden: Keinen Server gefunden
		ERIC_TRANSFER_ERR_PROXYAUTH = 610101280, // ERIC_TRANSFER_ERR_PROXYAUTH: Authentifizierung am Proxy fehlgeschlagen
		ERIC_TRANSFER_ERR_SEND_INIT = 610101282, // ERIC_TRANSFER_ERR_SEND_INIT: Die Datenübertragung konnte nicht initialisiert werden
		ERIC_TRANSFER_ERR_TIMEOUT = 610101283, // ERIC_TRANSFER_ERR_TIMEOUT: Bei der Datenübertragung ist ein Timeout aufgetreten
		ERIC_TRANSFER_ERR_OTHER = 610101291, // ERIC_TRANSFER_ERR_OTHER: Sonstiger Fehler
		ERIC_TRANSFER_ERR_XML_NHEADER = 610101292, // ERIC_TRANSFER_ERR_XML_NHEADER: Fehler bei der NutzdatenHeader-XML-Generierung
		ERIC_TRANSFER_ERR_XML_ENCODING = 610101293, // ERIC_TRANSFER_ERR_XML_ENCODING: Fehler beim Zeichensatz-Encoding
		ERIC_TRANSFER_ERR_ENDSIGUSER = 610101294, // ERIC_TRANSFER_ERR_ENDSIGUSER: ERR_ENDSIGUSER
		ERIC_TRANSFER_ERR_XMLTAG_NICHT_GEFUNDEN = 610101295, // ERIC_TRANSFER_ERR_XMLTAG_NICHT_GEFUNDEN: Ein benötigtes XML-Tag konnte nicht in den Nutzdaten gefunden werden.

		// ERIC_CRYPT_*: Fehlercodes von eric_crypt
		ERIC_CRYPT_ERROR_CREATE_KEY = 610201016, // ERIC_CRYPT_ERROR_CREATE_KEY: Es ist ein Fehler bei der Erstellung des temporären symmetrischen Schlüssels aufgetreten.
		/// <summary>
		/// The crypt codes are not listed in numeric order; this one is 610201203 and sits among
		/// the 6102011xx values. Search by value, not by position.
		/// </summary>
		ERIC_CRYPT_NICHT_UNTERSTUETZTES_PSE_FORMAT = 610201203, // ERIC_CRYPT_NICHT_UNTERSTUETZTES_PSE_FORMAT: Das Format des Zertifikates wird nicht unterstützt.
		ERIC_CRYPT_E_INVALID_HANDLE = 610201101, // ERIC_CRYPT_E_INVALID_HANDLE: Intern: Ungültiges SessionHandle
		ERIC_CRYPT_E_MAX_SESSION = 610201102, // ERIC_CRYPT_E_MAX_SESSION: Webkomponente nicht einsatzbereit
		ERIC_CRYPT_E_BUSY = 610201103, // ERIC_CRYPT_E_BUSY: Intern: Aufrufkollision in der Webkomponente
		ERIC_CRYPT_E_OUT_OF_MEM = 610201104, // ERIC_CRYPT_E_OUT_OF_MEM: Zu wenig Speicher in der Webkomponente
		ERIC_CRYPT_E_PSE_PATH = 610201105, // ERIC_CRYPT_E_PSE_PATH: Pfad bzw. Inhalt falsch
		/// <summary>
		/// Wrong PIN and a locked certificate are separate codes, so the two cases can be reported
		/// differently.
		/// </summary>
		ERIC_CRYPT_E_PIN_WRONG = 610201106, // ERIC_CRYPT_E_PIN_WRONG: Falsche PIN eingegeben
		ERIC_CRYPT_E_PIN_LOCKED = 610201107, // ERIC_CRYPT_E_PIN_LOCKED: Zertifikat gesperrt
		ERIC_CRYPT_E_P7_READ = 610201108, // ERIC_CRYPT_E_P7_READ: Lesefehler P7-Container
		ERIC_CRYPT_E_P7_DECODE = 610201109, // ERIC_CRYPT_E_P7_DECODE: Format P7-Container falsch
		ERIC_CRYPT_E_P7_RECIPIENT = 610201110, // ERIC_CRYPT_E_P7_RECIPIENT: Kein Empfänger im P7-Container gefunden
		ERIC_CRYPT_E_P12_READ = 610201111, // ERIC_CRYPT_E_P12_READ: Lesefehler P12
		ERIC_CRYPT_E_P12_DECODE = 610201112, // ERIC_CRYPT_E_P12_DECODE: Format P12 falsch
		ERIC_CRYPT_E_P12_SIG_KEY = 610201113, // ERIC_CRYPT_E_P12_SIG_KEY: Kein Unterschriftsschlüsselpaar im P12 vorhanden
		ERIC_CRYPT_E_P12_ENC_KEY = 610201114, // ERIC_CRYPT_E_P12_ENC_KEY: Kein Verschlüsselungsschlüsselpaar im P12 vorhanden
		ERIC_CRYPT_E_P11_SIG_KEY = 610201115, // ERIC_CRYPT_E_P11_SIG_KEY: Kein Unterschriftsschlüsselpaar P11 vorhanden
		ERIC_CRYPT_E_P11_ENC_KEY = 610201116, // ERIC_CRYPT_E_P11_ENC_KEY: Kein Verschlüsselungsschlüsselpaar P11 vorhanden
		ERIC_CRYPT_E_XML_PARSE = 610201117, // ERIC_CRYPT_E_XML_PARSE: Zu verarbeitendes XML-Dokument konnte nicht gelesen werden, evtl. ungueltige Zeichenkodierung im XML
		ERIC_CRYPT_E_XML_SIG_ADD = 610201118, // ERIC_CRYPT_E_XML_SIG_ADD: Intern: Fehler interner XML-Funktionsaufruf xmlSecTmplSignatureAddReference
		ERIC_CRYPT_E_XML_SIG_TAG = 610201119, // ERIC_CRYPT_E_XML_SIG_TAG: Signatur-Informations-Tag konnte nicht an das XML-Dokument angehängt werden
		ERIC_CRYPT_E_XML_SIG_SIGN = 610201120, // ERIC_CRYPT_E_XML_SIG_SIGN: Es ist ein Fehler bei der Dokumentensignatur aufgetreten.
		ERIC_CRYPT_E_ENCODE_UNKNOWN = 610201121, // ERIC_CRYPT_E_ENCODE_UNKNOWN: Es ist ein Fehler bei der Weiterverarbeitung des Dokumentes im XADES-Format aufgetreten.
		ERIC_CRYPT_E_ENCODE_ERROR = 610201122, // ERIC_CRYPT_E_ENCODE_ERROR: Es ist ein Fehler bei der Weiterverarbeitung des Dokumentes im XADES-Format aufgetreten.
		ERIC_CRYPT_E_XML_INIT = 610201123, // ERIC_CRYPT_E_XML_INIT: Es ist ein Fehler bei der Initialisierung der XML Verarbeitung aufgetreten.
		ERIC_CRYPT_E_ENCRYPT = 610201124, // ERIC_CRYPT_E_ENCRYPT: Es ist ein Fehler bei der Verschlüsselung des Dokumentes aufgetreten.
		ERIC_CRYPT_E_DECRYPT = 610201125, // ERIC_CRYPT_E_DECRYPT: Es ist ein Fehler bei Entschlüsselung des Dokumentes aufgetreten.
		ERIC_CRYPT_E_P11_SLOT_EMPTY = 610201126, // ERIC_CRYPT_E_P11_SLOT_EMPTY: Es konnte kein Token in den angegebenen Slots gefunden werden.
		ERIC_CRYPT_E_NO_SIG_ENC_KEY = 610201127, // ERIC_CRYPT_E_NO_SIG_ENC_KEY: Das Zertifikat aus der PSE konnte nicht als Sign/Encr-Zertifikat erkannt werden

		ERIC_CRYPT_E_INTERN = 610201208, // ERIC_CRYPT_E_INTERN: Intern: Interner Fehler der Webkomponente

		ERIC_CRYPT_ZERTIFIKAT = 610201200, // ERIC_CRYPT_ZERTIFIKAT: Zertifikat nicht gefunden
		ERIC_CRYPT_SIGNATUR = 610201201, // ERIC_CRYPT_SIGNATUR: Fehler bei Ver-/Entschluesselung
		ERIC_CRYPT_PSE_PFAD = 610201202, // ERIC_CRYPT_PSE_PFAD: Pfad bzw. Inhalt falsch
		ERIC_CRYPT_PIN_BENOETIGT = 610201205, // ERIC_CRYPT_PIN_BENOETIGT: Die PIN zum entsperren des Zertifikates wird benötigt
		ERIC_CRYPT_PIN_STAERKE_NICHT_AUSREICHEND = 610201206, // ERIC_CRYPT_PIN_STAERKE_NICHT_AUSREICHEND: Die PIN zum Entsperren des Zertifikats/Schlüssel entspricht nicht den Sicherheitsvorgaben.
		ERIC_CRYPT_ZERTIFIKATSPFAD_KEIN_VERZEICHNIS = 610201209, // ERIC_CRYPT_ZERTIFIKATSPFAD_KEIN_VERZEICHNIS: Der angegebene Zertifikatspfad ist kein Verzeichnispfad.
		ERIC_CRYPT_ZERTIFIKATSDATEI_EXISTIERT_BEREITS = 610201210, // ERIC_CRYPT_ZERTIFIKATSDATEI_EXISTIERT_BEREITS: In dem Zertifikatspfad befindet sich schon eine Datei mit dem Namen.

		// ERIC_IO_*: Fehlercodes von eric_io
		ERIC_IO_FEHLER = 610301001, // ERIC_IO_FEHLER: (reserviert)
		ERIC_IO_DATEI_INKORREKT = 610301005, // ERIC_IO_DATEI_INKORREKT: (reserviert)
		ERIC_IO_PARSE_FEHLER = 610301006, // ERIC_IO_PARSE_FEHLER: Übergebene Nutzdaten-Datei konnte nicht gelesen werden.
		ERIC_IO_NDS_GENERIERUNG_FEHLGESCHLAGEN = 610301007, // ERIC_IO_NDS_GENERIERUNG_FEHLGESCHLAGEN: Internes Datenformat konnte nicht erzeugt werden.
		ERIC_IO_MASTERDATENSERVICE_NICHT_VERFUEGBAR = 610301010, // ERIC_IO_MASTERDATENSERVICE_NICHT_VERFUEGBAR: Der MasterdatenService ist nicht verfügbar.
		ERIC_IO_STEUERZEICHEN_IM_NDS = 610301014, // ERIC_IO_STEUERZEICHEN_IM_NDS: In den Nutzdaten sind steuerzeichen vorhanden.
		ERIC_IO_VERSIONSINFORMATIONEN_NICHT_GEFUNDEN = 610301031, // ERIC_IO_VERSIONSINFORMATIONEN_NICHT_GEFUNDEN: Versionsinformationen in der Prüfregeldatei konnten nicht gefunden werden.
		ERIC_IO_FALSCHES_VERFAHREN = 610301104, // ERIC_IO_FALSCHES_VERFAHREN: ERIC_IO_FALSCHES_VERFAHREN
		ERIC_IO_READER_MEHRFACHE_STEUERFAELLE = 610301105, // ERIC_IO_READER_MEHRFACHE_STEUERFAELLE: Die übergebene Steuerdatenart ist fehlerhaft: Sowohl Einzel- als auch Sammelfall sind enthalten.
		ERIC_IO_READER_UNERWARTETE_ELEMENTE = 610301106, // ERIC_IO_READER_UNERWARTETE_ELEMENTE: Unerwartete Elemente in den Nutzdaten.
		ERIC_IO_READER_FORMALE_FEHLER = 610301107, // ERIC_IO_READER_FORMALE_FEHLER: Es wurde ein formaler Fehler festgestellt.
		ERIC_IO_READER_FALSCHES_ENCODING = 610301108, // ERIC_IO_READER_FALSCHES_ENCODING: Der Zeichensatz des XML-Dokumentes ist fehlerhaft.
		ERIC_IO_READER_MEHRFACHE_NUTZDATEN_ELEMENTE = 610301109, // ERIC_IO_READER_MEHRFACHE_NUTZDATEN_ELEMENTE: Die Nutzdaten dürfen pro Eingabeparameter/Datenlieferung nur genau einmal enthalten sein, diese sind in der übergebenen XML-Datei jedoch mehrfach enthalten.
		ERIC_IO_READER_MEHRFACHE_NUTZDATENBLOCK_ELEMENTE = 610301110, // ERIC_IO_READER_MEHRFACHE_NUTZDATENBLOCK_ELEMENTE: Die übergebene XML-Datei enthält mehrere Nutzdaten-Blöcke. Pro Datenlieferung kann aber jedoch nur ein Nutzdaten-Block verarbeitet werden.
		ERIC_IO_UNBEKANNTE_DATENART = 610301111, // ERIC_IO_UNBEKANNTE_DATENART: Es wurde eine unbekannte Datenart angegeben
		ERIC_IO_READER_FEHLENDER_NUTZDATENHEADER = 610301112, // ERIC_IO_READER_FEHLENDER_NUTZDATENHEADER: Die übergebene XML-Datei enthält keinen Nutzdaten-Header.
		ERIC_IO_READER_NUTZDATENHEADER_NICHT_UNTERSTUETZTE_VERSION = 610301113, // ERIC_IO_READER_NUTZDATENHEADER_NICHT_UNTERSTUETZTE_VERSION: Die Version des übergebenen Nutzdaten-Headers wird nicht unterstützt
		ERIC_IO_READER_UNTERSACHBEREICH_UNGUELTIG = 610301114, // ERIC_IO_READER_UNTERSACHBEREICH_UNGUELTIG: Die in der übergebenen Xml-Datei modellierten Nutzdaten sind fehlerhaft.
		/// <summary>
		/// The three STEUERZEICHEN codes show which part of the message contained a non-ASCII
		/// character: the transfer header, the data header or the data itself.
		/// </summary>
		ERIC_IO_READER_STEUERZEICHEN_IM_TRANSFERHEADER = 610301150, // ERIC_IO_READER_STEUERZEICHEN_IM_TRANSFERHEADER: Im übergebenen Transfer-Header ist mindestens ein nicht erlaubtes Zeichen enthalten. Eine Übergabe ist nur ASCII-codierter Zeichen möglich.
		ERIC_IO_READER_STEUERZEICHEN_IM_NUTZDATENHEADER = 610301151, // ERIC_IO_READER_STEUERZEICHEN_IM_NUTZDATENHEADER: Im übergebenen Nutzdaten-Header ist mindestens ein nicht erlaubtes Zeichen enthalten. Eine Übergabe ist nur ASCII-codierter Zeichen möglich.
		ERIC_IO_READER_STEUERZEICHEN_IN_DEN_NUTZDATEN = 610301152, // ERIC_IO_READER_STEUERZEICHEN_IN_DEN_NUTZDATEN: In den übergebenen Nutzdaten ist mindestens ein nicht erlaubtes Zeichen enthalten. Es können davon auch mehrere Zeichen in den Daten vorhanden sein. Eine Übergabe ist nur ASCII-codierter Zeichen möglich.
		ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER = 610301200, // ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER: Die übergebenen Nutzdaten sind fehlerhaft.
		ERIC_IO_READER_UNBEKANNTE_XML_ENTITY = 610301201, // ERIC_IO_READER_UNBEKANNTE_XML_ENTITY: Die übergebene Datei enthält unerlaubte XML-Entities.
		/// <summary>
		/// Same meaning as ERIC_TRANSFER_ERR_DATENTEILNOTFOUND, but raised by the io module, so the
		/// prefix differs: 6103 instead of 6101.
		/// </summary>
		ERIC_IO_DATENTEILNOTFOUND = 610301252, // ERIC_IO_DATENTEILNOTFOUND: Eingegebener XML-String enthält keinen gültigen Datenteil der Datenlieferung.
		ERIC_IO_DATENTEILENDNOTFOUND = 610301253, // ERIC_IO_DATENTEILENDNOTFOUND: Eingegebener XML-String enthält keinen gültigen Datenteil-Endtag der Datenlieferung.
		ERIC_IO_UEBERGABEPARAMETER_FEHLERHAFT = 610301300, // ERIC_IO_UEBERGABEPARAMETER_FEHLERHAFT: Die angegebenen Übergabeparameter sind fehlerhaft.

		// ERIC_PRINT_*: Fehlercodes von eric_print
		ERIC_PRINT_INTERNER_FEHLER = 610501001, // ERIC_PRINT_INTERNER_FEHLER: Intern: Unerwarteter Fehler in eric_print
		ERIC_PRINT_DRUCKVORLAGE_NICHT_GEFUNDEN = 610501002, // ERIC_PRINT_DRUCKVORLAGE_NICHT_GEFUNDEN: Die für diese Datenart erforderliche Druckvorlage konnte nicht gefunden werden und es wurde keine zulässige Datenart übergeben.
		ERIC_PRINT_UNGUELTIGER_DATEI_PFAD = 610501004, // ERIC_PRINT_UNGUELTIGER_DATEI_PFAD: Der Aufruf gab einen ungültigen Dateinamen für die Datei-Ausgabe oder Drucker-Ausgabe zurück.
		ERIC_PRINT_INITIALISIERUNG_FEHLERHAFT = 610501007, // ERIC_PRINT_INITIALISIERUNG_FEHLERHAFT: Bei Initialisierung der Ausgabe ist ein Fehler aufgetreten.
		ERIC_PRINT_AUSGABEZIEL_UNBEKANNT = 610501008, // ERIC_PRINT_AUSGABEZIEL_UNBEKANNT: Das Ausgabeziel ist unbekannt.
		ERIC_PRINT_ABBRUCH_DRUCKVORBEREITUNG = 610501009, // ERIC_PRINT_ABBRUCH_DRUCKVORBEREITUNG: Ein Fehler hat zum Abbruch der Druckvorbereitung geführt.
		ERIC_PRINT_ABBRUCH_GENERIERUNG = 610501010, // ERIC_PRINT_ABBRUCH_GENERIERUNG: Ein Fehler hat zum Abbruch der Generierung geführt.
		ERIC_PRINT_STEUERFALL_NICHT_UNTERSTUETZT = 610501011, // ERIC_PRINT_STEUERFALL_NICHT_UNTERSTUETZT: Der bei der Xml-Instanzüberprüfung ermittelte Steuerfall wird für den Ausdruck nicht unterstützt.
		/// <summary>
		/// The 10000-character limit applies to the footer text. The library uses the first field
		/// in the listed order that is not empty and stays under that limit.
		/// </summary>
		ERIC_PRINT_FUSSTEXT_ZU_LANG = 610501012, // ERIC_PRINT_FUSSTEXT_ZU_LANG: Für den Ausdruck wurde ein Fußtext von mehr als 10000 Zeichen übergeben. Als Fußtext wird der erste dieser Parameter übernommen, der nicht leer und kürzer als 10.000 Zeichen ist: Drucknutzdaten.PDF_Rueckmeldetext, -Vollmachtstext, Versandoptionen.Anlagenzeile Die genannten Felder sowie die Kommunikationsdaten können auch mit dem Druckfreitext belegt worden sein.
	}

	/// <summary>
	/// Answer codes for dialogs requested by the library. Values 1 to 7 match the Win32 MessageBox
	/// result codes IDOK through IDNO.
	/// </summary>
	public enum gui_antwort
	{
		GUI_IDOK = 1, // GUI_IDOK: OK
		GUI_IDCANCEL = 2, // GUI_IDCANCEL: Abbruch
		GUI_IDABORT = 3, // GUI_IDABORT: Abbruch
		GUI_IDRETRY = 4, // GUI_IDRETRY: Wiederholen
		GUI_IDIGNORE = 5, // GUI_IDIGNORE: Ignorieren
		GUI_IDYES = 6, // GUI_IDYES: Ja
		GUI_IDNO = 7, // GUI_IDNO: Nein
	}

	/// <summary>
	/// Dialog style. The low values 0 to 4 select the buttons, 16 to 64 select the icon, and 4096
	/// makes the dialog system-modal. Combine one of each with |, for example GUI_MB_YESNO |
	/// GUI_MB_ICONQUESTION = 36.
	/// </summary>
	[Flags]
	public enum gui_frage
	{
		GUI_MB_OK = 0, // GUI_MB_OK: Okay
		GUI_MB_OKCANCEL = 1, // GUI_MB_OKCANCEL: OkayAbbrechen
		/// <summary>
		/// Value 3 is the same as the bits 1 | 2, so with [Flags] ToString may show a combined name
		/// instead of YESNOCANCEL.
		/// </summary>
		GUI_MB_YESNOCANCEL = 3, // GUI_MB_YESNOCANCEL: JaNeinAbbrechen
		GUI_MB_YESNO = 4, // GUI_MB_YESNO: JaNein
		GUI_MB_ICONHAND = 16, // GUI_MB_ICONHAND: Rotes Stopp-Symbol
		GUI_MB_ICONQUESTION = 32, // GUI_MB_ICONQUESTION: Frage
		GUI_MB_ICONEXCLAMATION = 48, // GUI_MB_ICONEXCLAMATION: Ausruf
		GUI_MB_ICONASTERISK = 64, // GUI_MB_ICONASTERISK: *
		/// <summary>
		/// The synonyms share a value with their targets, so ToString prints only one of the names.
		/// </summary>
		GUI_MB_ICONSTOP = GUI_MB_ICONHAND, // GUI_MB_ICONSTOP: Synonym für GUI_MB_ICONHAND
		GUI_MB_SYSTEMMODAL = 4096, // GUI_MB_SYSTEMMODAL: Systemmodal
		GUI_MB_ICONWARNING = GUI_MB_ICONEXCLAMATION, // GUI_MB_ICONWARNING: Synonym für GUI_MB_ICONEXCLAMATION
		GUI_MB_ICONERROR = GUI_MB_ICONHAND, // GUI_MB_ICONERROR: Synonym für GUI_MB_ICONHAND
		GUI_MB_ICONINFORMATION = GUI_MB_ICONASTERISK, // GUI_MB_ICONINFORMATION: Synonym für GUI_MB_ICONASTERISK
	}
}
