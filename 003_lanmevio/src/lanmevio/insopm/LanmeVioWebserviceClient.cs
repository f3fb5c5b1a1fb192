/*
 * Sends one billing request over TCP to a remote service and records it in the local database.
 * Before calling send, the caller sets Abrechnungsdaten, Anforderung and DatasourceAsSQL. send
 * builds the payload with getXML, prefixes a protocol code and a per-installation fragment, and
 * returns true only when the reply echoes that fragment. Answer then holds the raw reply or the
 * exception text. saveLocalData writes an accounting row from the same state. It does not check
 * what send returned, so the caller decides the order.
 */
using System;
using lanmevio.system.data;
using lanmevio.system.tools;


namespace lanmevio.insopm
{
    public class LanmeVioWebserviceClient
    {
        // private vars
        private AbrechnungVerfahrensdaten _abrechnungsdaten = null;
        /// <summary>
        /// Supplies the request GUID, name, type, remark, template path, quantity, price and
        /// creation time used by getXML and saveLocalData.
        /// </summary>
        private Anforderung _anforderung = null;
        /// <summary>
        /// getXML prefers this source and uses the list below only when this is null. send insists
        /// on this, so the list reaches the XML only when getXML is called directly.
        /// </summary>
        private string _datasourceAsSQL = null;
        private System.Collections.Generic.List<velvatroSystemTools.AccountingRecordRAW> _accountingDataAsList = null;
        /// <summary>
        /// Starts empty. After send it holds the server reply, or the exception text if the socket
        /// exchange threw.
        /// </summary>
        private string _data_received = "";

        public string Answer
        {
            get { return _data_received; }
        }



        // generate XML to send to Webservice
        public string getXML()
        {
            // Both Abrechnungsdaten and Anforderung must be set before this runs. Text fields go
            // through ReplaceCharsForXML with a per-field maximum length, such as 255 for names
            // and 50 for references.
            string XMLtoSend = "<data>";

            XMLtoSend += "<Verfahrensname>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.Verfahrensname, 255) + "</Verfahrensname>";
            XMLtoSend += "<VerfahrensAZ>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.VerfahrensAZ, 50) + "</VerfahrensAZ>";
            // Format "B" gives the GUID in braces with hyphens, and ToUpper makes its hex digits
            // upper case.
            XMLtoSend += "<VerfahrensGUID>" + _abrechnungsdaten.VerfahrensGUID.ToString("B").ToUpper() + "</VerfahrensGUID>";
            XMLtoSend += "<VelvaTroUser>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.VelvaTroUser, 50) + "</VelvaTroUser>";
            XMLtoSend += "<AnforderungsGUID>" + _anforderung.AnforderungGUID.ToString("B").ToUpper() + "</AnforderungsGUID>";
            XMLtoSend += "<Anforderungsname>" + velvatroSystemTools.ReplaceCharsForXML(_anforderung.Name, 50) + "</Anforderungsname>";
            XMLtoSend += "<Anforderungstyp>" + _anforderung.AnforderungTypInternalName() + "</Anforderungstyp>";
            XMLtoSend += "<Anforderungsbemerkung>" + velvatroSystemTools.ReplaceCharsForXML(_anforderung.Bemerkung, 255) + "</Anforderungsbemerkung>";
            // Backslashes become forward slashes after escaping. For example, C:\vorlagen\a.docx
            // becomes C:/vorlagen/a.docx.
            XMLtoSend += "<Anforderungsdateipfad>" + velvatroSystemTools.ReplaceCharsForXML(_anforderung.TemplatePath, 255).Replace(@"\", @"/") + "</Anforderungsdateipfad>";
            // Sent as the enum's integer, not its name, for example 2 for Verfahren.
            XMLtoSend += "<RechnTyp>" + ((Int32)_abrechnungsdaten.RechnungsTyp).ToString() + "</RechnTyp>";
            XMLtoSend += "<RechnName>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.RechnName, 255) + "</RechnName>";
            XMLtoSend += "<RechnStrasse>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.RechnStrasse, 100) + "</RechnStrasse>";
            XMLtoSend += "<RechnPLZ>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.RechnPLZ, 50) + "</RechnPLZ>";
            XMLtoSend += "<RechnOrt>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.RechnOrt, 100) + "</RechnOrt>";
            XMLtoSend += "<RechnLKZ>" + velvatroSystemTools.ReplaceCharsForXML(_abrechnungsdaten.RechnLKZ, 100) + "</RechnLKZ>";
            XMLtoSend += "<Menge>" + _anforderung.Menge.ToString() + "</Menge>";
            XMLtoSend += "<Erstellt>" + _anforderung.ErstelltAsString + "</Erstellt>";
            XMLtoSend += "<FrontendVersion>" + _abrechnungsdaten.AppVersion + "</FrontendVersion>";
            XMLtoSend += "<BackendVersion>" + _abrechnungsdaten.BackendVersion + "</BackendVersion>";

            // The records are tagged with the request GUID inside the RecordList element.
            if (_datasourceAsSQL != null)
                XMLtoSend += "<RecordList>" + velvatroSystemTools.GetVelvaTroTools().getAccountingDataAsXML(_datasourceAsSQL, _anforderung.AnforderungGUID) + "</RecordList>";
            else
                XMLtoSend += "<RecordList>" + velvatroSystemTools.GetVelvaTroTools().getAccountingDataAsXML(_accountingDataAsList, _anforderung.AnforderungGUID) + "</RecordList>";

            XMLtoSend += "</data>" + Environment.NewLine;

            return XMLtoSend;
        }

        // Sendet Anforderung an den Webservice.
        // Liefert true wenn Webservice ordnungsgemäß geantwortet hat
        // Liefert false wenn Webservice nicht ordnungsgemäß geantwortet hat. Details sind in Variable "_data_received" gespeichert
        // Handling von Exceptions im aufrufenden Programm
        public bool send()
        {
            // The three inputs are checked first, and these exceptions reach the caller like any
            // other exception thrown here.
            if (_abrechnungsdaten == null) throw new ArgumentNullException("Abrechnungsdaten");
            if (_anforderung == null) throw new ArgumentNullException("Anforderung");
            if (_datasourceAsSQL == null) throw new ArgumentNullException("Datenquelle(SQL)");

            // The fragment is read from the global settings. On first use, a random 8-character
            // string is made and stored there, so later requests reuse the same value.
            string fragment = velvatroSystemTools.GetVelvaTroTools().GetGlobalValue(velvatroSystemTools.EnumGlobalKeys.WebservicePrefix);
            if (fragment == "")
            {
                // it's the first call then create a new fragment and store it in the global settings table. 
                fragment = velvatroSystemTools.GenerateRandomString(8);
                velvatroSystemTools.GetVelvaTroTools().SetGlobalValue(velvatroSystemTools.EnumGlobalKeys.WebservicePrefix, fragment);
            }

            // data to send:
            string TextToSend = "10" + fragment + getXML();

            // Host and port come from the global settings. Convert.ToInt32 throws on a port that
            // is not numeric and gives 0 for a null setting.
            string hostname = velvatroSystemTools.GetVelvaTroTools().GetGlobalValue(velvatroSystemTools.EnumGlobalKeys.gkWSServiceRemoteHost);
            int port = Convert.ToInt32(velvatroSystemTools.GetVelvaTroTools().GetGlobalValue(velvatroSystemTools.EnumGlobalKeys.gkWSServiceRemotePort));
            // SocketHandler.send returns true whenever no exception occurs, even after a timeout,
            // so the prefix check decides success. The request starts with "10" and the fragment,
            // and the reply must start with "11" and the same fragment. For example, with fragment
            // ab12CD34 the request is "10ab12CD34<data>…" and the reply must begin "11ab12CD34".
            SocketHandler socketHandler = new SocketHandler(hostname, port);
            if (socketHandler.send(TextToSend, out _data_received)) // connect to the hostname
            {
                // A reply that never arrived stays empty and therefore fails this check.
                if (_data_received.StartsWith("11" + fragment)) // Sending was ok the hostname answered as expected 
                {
                    return true;
                }
                else // Call hostname was not ok. Details stored in _data_received 
                {
                    return false;
                }

            }
            else // Error. Details stored in _data_received 
            {
                return false;
            }

        }

        // save the accounting to local data bases
        public void saveLocalData()
        {
            // Loads an accounting record for the SQL source and request GUID, fills it from both
            // inputs and adds it to the database. Unlike send, this method does not check that the
            // inputs are set.
            txAbrechnung dbAcc = velvatroSystemTools.GetVelvaTroTools().getAccountingData(_datasourceAsSQL, _anforderung.AnforderungGUID);

            dbAcc.erstellt = _anforderung.Erstellt;
            dbAcc.FKtblVerfahren = _abrechnungsdaten.VerfahrensGUID;
            // Type and billing type are stored as ToString text, while the XML sends the billing
            // type as an integer.
            dbAcc.type = _anforderung.AnforderungTyp.ToString();
            dbAcc.user = _abrechnungsdaten.VelvaTroUser;
            dbAcc.name = "LStA";
            dbAcc.preis = _anforderung.Preis;
            dbAcc.pkanforderung = _anforderung.AnforderungGUID;
            dbAcc.rechnungstyp = _abrechnungsdaten.RechnungsTyp.ToString();

            velvatroSystemTools.GetVelvaTroTools().addObjectToDatabase(dbAcc);
        }

        // getters / setters
        public AbrechnungVerfahrensdaten Abrechnungsdaten
        {
            get { return _abrechnungsdaten; }
            set { _abrechnungsdaten = value; }
        }

        public Anforderung Anforderung
        {
            get { return _anforderung; }
            set { _anforderung = value; }
        }

        public string DatasourceAsSQL
        {
            get { return _datasourceAsSQL; }
            set { _datasourceAsSQL = value; }
        }

        /// <summary>
        /// Read only by getXML, and only when DatasourceAsSQL is null.
        /// </summary>
        public System.Collections.Generic.List<velvatroSystemTools.AccountingRecordRAW> AccountingDataAsList
        {
            get { return _accountingDataAsList; }
            set { _accountingDataAsList = value; }
        }


    }
}
