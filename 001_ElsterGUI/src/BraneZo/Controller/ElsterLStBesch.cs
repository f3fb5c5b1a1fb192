/*
 * Static helpers for the Elster controller: they write XML text to a file, turn validation error
 * text into the offending XML source lines, get the public key from a security token behind a PIN
 * prompt and cache it, look up a Bundesland from a postal-code CSV, serialize the data part and
 * read single XPath nodes. The static handler fields are shared state. GetPOZpublicKey reports
 * messages through resultHandler and asks for the PIN through passwordHandler, so both must be
 * assigned before it runs.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using BraneZo.XmlDefs.Basis;
using BraneZo.Elster;
using BraneZo.EricModule;
using BraneZo.Controller;

namespace BraneZo.Controller {
    public partial class ElsterLStBesch {

        /// <summary>
        /// Static callbacks shared by every caller of this class; invoking one while it is
        /// unassigned throws a NullReferenceException.
        /// </summary>
        public static delegateHandleResult resultHandler;
        public static delegateHandlePassword passwordHandler;
        public static delegateHandleProgress progressHandler;

        public static Vault createVault()
        {
            return new Vault();
        }

        /// <summary>
		/// Schreibt einen XML-String in eine Datei.
		/// </summary>
		/// <param name="xml">Der zu schreibende XML-String.</param>
		/// <param name="filename">Der Name der zu schreibenden Datei.</param>
		/// <param name="encoding">Die Kodierung der zu schreibenden Datei.</param>
		private static void writeXMLStringToFile(string xml, string filename, string encoding)
        {
			// The false argument overwrites an existing file instead of appending. The encoding is
			// looked up by name, so a name that Encoding.GetEncoding does not know throws before
			// anything is written.
			StreamWriter streamWriter = new StreamWriter(filename,false,Encoding.GetEncoding(encoding));
            streamWriter.Write(xml);
            streamWriter.Close();
        }


        /// <summary>
        /// Reads the error text and the XML in one forward pass each. For every error line that
        /// names a line number, the matching XML line is trimmed and appended as "Zeile n:..." with
        /// CRLF.
        /// </summary>
        private static string GetReadableValidationResult(string errtext, string xml)
        {
            //Annahme: Jede Fehlermeldung steht NUR in einer Zeile.
            //Annahme: Zeile 1 im ErrText ist immer noch auf Zeile 1 in der XML

            StringReader sr1 = new StringReader(errtext);
            StringReader sr2 = new StringReader(xml);

            string uebergabetext = "";
            string zeilennr_string = "";

            int zeile_aktuell = 0;
            // The last line read stays here, so a second error on the same line shows it too.
            string zeilestring = "";

            // For "Fehler: XML Document in Zeile 12 Spalte 5", the match is at 0 and the prefix is
            // 29 characters long. The number starts at 30 and the next space is at 32, so
            // Substring(30, 2) yields "12".
            string fehler_match_string = @"Fehler: XML Document in Zeile";

            while (true) //BEACHTE: EINE Endlos-Schleife, die in 'break' endet
            {
                string errline = sr1.ReadLine();
                if (errline == null) break;  //Falls alle Zeilen des XML-Fehlerstrings abgearbeitet sind.

                int suche1 = errline.IndexOf(fehler_match_string);
                if (suche1 >= 0)
                {
                    //'Zeile x' im Fehlerstringabschnitt gefunden

                    //Nachfolgendes Leerzeichen suchen:
                    int suche2 = errline.IndexOf(" ", fehler_match_string.Length + suche1 + 1);
                    int zeile = 0;  //Fehlerzeile im  Dokument

                    // If no space follows the number, suche2 is -1 and Substring throws. A value
                    // above Int16 range also throws. The catch leaves zeile at 0.
                    try
                    {
                        zeilennr_string = errline.Substring(suche1 + fehler_match_string.Length + 1, suche2 - suche1 - fehler_match_string.Length - 1);
                        zeile = Convert.ToInt16(zeilennr_string);
                    }
                    catch (Exception ex)
                    {
                        //An dieser Stelle wird die Fehlermeldung vielleicht mehrzeilig sein...
                    }

                    // The XML reader only moves forward. Errors must name lines in ascending
                    // order; a smaller number after a larger one never matches, because
                    // zeile_aktuell stays ahead.
                    while (zeile_aktuell < zeile)
                    {
                        zeilestring = sr2.ReadLine();
                        if (zeilestring == null) break;
                        zeile_aktuell +=1;
                    }

                    // If the XML ends before the wanted line, zeile_aktuell stays lower and that
                    // error is dropped.
                    if (zeile_aktuell == zeile)
                    {
                        uebergabetext += "Zeile " + zeilennr_string + ":" + zeilestring.Trim() + "\r\n";
                    }
                }
            }

            sr1.Close();
            sr2.Close();

            return uebergabetext;
        }




        /// <summary>
        /// A non-empty PublicKey from the config is returned at once. Otherwise the key is read
        /// from the certificate at ZertifikatPfad, with PIN prompts, and then stored back into the
        /// config.
        /// </summary>
        private static string GetPOZpublicKey(Eric _eric, ElsterConfig _config)
        {
            
            string POZPublicKeyBase64 = "";
            string encBase64 = null;
            if (_config.PublicKey != "")
            {
                return _config.PublicKey;
            }
            else
            {
                eric_fehlercode retVal;
                uint certHandle;
                uint keyHandle;
                retVal = _eric.GetHandleToCertificate(out certHandle, out keyHandle, _config.ZertifikatPfad);
                // Errors opening the certificate are only reported through resultHandler;
                // execution carries on into the PIN loop.
                switch (retVal)
                {
                    case eric_fehlercode.ERIC_CRYPT_E_P11_SLOT_EMPTY:
                        resultHandler("Es ist kein Sicherheitsstick vorhanden!");
                        break;
                    case eric_fehlercode.ERIC_OK:
                        break;
                    default:
                        resultHandler(_eric.HoleFehlerText(retVal));
                        break;
                }

                // The loop repeats only on a wrong PIN. An empty PIN, a status query failure, any
                // other error or success each leave it.
                while (true)
                {
                    uint pinState;
                    retVal = _eric.GetPinStatus(certHandle, out pinState, 0u);
                    if (retVal != eric_fehlercode.ERIC_OK)
                    {
                        resultHandler("Status des Sicherheitsmediums konnte nicht ermittelt werden.");
                        break;
                    }
                    // A blocked or last-retry status only produces a warning; the PIN prompt still
                    // follows.
                    switch (pinState)
                    {
                        case (uint)eric_pinstatus.ERIC_PIN_STATUS_BLOCKED:
                            resultHandler("Das Sicherheitsmedium ist gesperrt.");
                            break;
                        case (uint)eric_pinstatus.ERIC_PIN_STATUS_LAST_RETRY:
                            resultHandler("Das Sicherheitsmedium wird bei nächster fehlerhafter Passworteingabe gesperrt!!!");
                            break;
                    }
                    string pin;
                    passwordHandler(out pin);
                    if (pin == "")
                    {
                        resultHandler("Passworteingabe abgebrochen.");
                        break;
                    }

                    retVal = _eric.GetPublicKey(new eric_verschluesselungs_parameter { version = 2, abrufCode = null, zertfikatHandle = certHandle, pin = pin }, out encBase64);
                    if (retVal == eric_fehlercode.ERIC_CRYPT_E_PIN_WRONG)
                    {
                        resultHandler("Falsche PIN!");
                    }
                    else if (retVal != eric_fehlercode.ERIC_OK)
                    {
                        resultHandler("Fehler - Abbruch!");
                        break;
                    }
                    else break;
                }

                // The certificate handle is closed on every exit path from the loop.
                _eric.CloseHandleToCertificate(certHandle);

                // The config file is rewritten only when a non-empty key differs from the stored
                // one.
                if (encBase64 != null && encBase64 != "" && encBase64 != _config.PublicKey)
                {
                    _config.PublicKey = encBase64;
                    _config.writeXML(); //Public Key in ElsterConfig speichern
                }

                return encBase64;

            }
        }


        /// <summary>
        /// Scans plz.csv in the Elster home folder and stops at the first line whose first field
        /// equals plz. Field 2 is returned only if field 1 is "1"; otherwise, or without a match,
        /// the result is null.
        /// </summary>
        private static string getBundeslandByPLZ(string plz)
        {
            string bundesland = null;
            FileStream _fs1 = new FileStream(ElsterConfig.getElsterHomePath() + "\\plz.csv", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using (StreamReader reader = new StreamReader(_fs1, Encoding.Default, true, 1024))
            {

                string csvline;
                while ((csvline = reader.ReadLine()) != null)
                {
                    // The split is on plain commas, so a line with fewer than three fields makes
                    // the index access throw.
                    string[] fields = csvline.Split(new Char[] { ',' });

                    if (fields[0] == plz)
                    {
                        //Fields:
                        //[0]= Postleitzahl,

                        //[1]= Verteilerniveau,
                        //[2]= Bundesland
                        if (fields[1] == "1")
                        {
                            bundesland = fields[2];
                            break; //Exit Schleife und geh zu "return bundesland"
                        }
                        break; //Exit Schleife und geh zu "return bundesland"

                    }
                }

            }
            return bundesland;
        }

        /// <summary>
        /// Serialisiert den Datenteil ohne XML-Deklaration, eingerückt, mit den Standard-Namespaces xsi und xsd am Wurzelelement.
        /// </summary>
        private static string GetSerialized(DatenTeil datenteil)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DatenTeil));
            StringBuilder sb = new StringBuilder();
            // Disposing the writer flushes it, so sb is complete only after the using block ends.
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                serializer.Serialize(writer, datenteil);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Liefert den Text des ersten Knotens zum XPath; die Namen im XPath stehen ohne Präfix im angegebenen Namespace.
        /// </summary>
        private static string XmlGetSingleNode(string xml, string xpath, string namespaceUri)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            if (!String.IsNullOrEmpty(namespaceUri))
            {
                nsmgr.AddNamespace("ns", namespaceUri);
                // The lookahead inserts "ns:" at the start and after each '/' before a letter or
                // underscore. "Elster/TransferHeader/Verfahren" becomes
                // "ns:Elster/ns:TransferHeader/ns:Verfahren", while steps like "@attr" or ".."
                // stay unprefixed.
                xpath = Regex.Replace(xpath, @"(?<=^|/)(?=[A-Za-z_])", "ns:");
            }
            XmlNode node = doc.SelectSingleNode(xpath, nsmgr);
            // Returns null when no node matches.
            return node?.InnerText;
        }
    }

}
