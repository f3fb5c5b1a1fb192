using System;
using lanmevio.system.data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;

namespace lanmevio.system.tools
{
    /// <summary>
    ///  Klasse, welche allgemeine Funktionen zur Verfügung stellt.
    /// </summary>
    public class velvatroSystemTools
    {
        /// <summary>
        ///  Random Variable
        /// </summary>
        static Random _rand = new Random(System.DateTime.Now.Millisecond);
        /// <summary>
        ///  Common Connectionstring, wenn Connectionstring aus app.config verwendet werden soll.
        /// </summary>
        static string _defaultConnectionString = null;
        /// <summary>
        ///  Statische Instanz von velvatroSystemTools. Wird verwendet um den velvatroSystemTools Klasse als Singleton auszuführen.
        /// </summary>
        static velvatroSystemTools _tools = null;
        /// <summary>
        ///  Instanz von dbMainAbrechnungEntities
        /// </summary>
        dbMainAbrechnungEntities db;
        /// <summary>
        ///  Standard Connectionstring in app.config (ConnectionstringMain)
        /// </summary>
        public static string DefaultConnectionString
        {
            set
            {
                _defaultConnectionString = value;
            }
        }
        /// <summary>
        ///  Privater Konstruktor. Von extern kann kein velvatroSystemTools Objekt instanziert werden.
        /// </summary>
        private velvatroSystemTools()
        {
            // The singleton can only be built after DefaultConnectionString or one of the public
            // constructors has set the static connection string. Otherwise this throws.
            if (_defaultConnectionString == null)
                throw new Exception();

            db = new dbMainAbrechnungEntities(_defaultConnectionString);
        }
        /// <summary>
        ///  Konstruktor mit Datenbankverbindungsparameter. Datenbankverbindung wird mit Hilfe
        ///  der Parameter aufgebaut und in der Property _defaultConnectionString gespeichert.
        /// </summary>
        /// <param name="dbhost"></param>
        /// <param name="dbname"></param>
        /// <param name="dbuser"></param>
        /// <param name="dbpasswd"></param>
        public velvatroSystemTools(string dbhost, string dbname, string dbuser, string dbpasswd)
        {
            SqlConnectionStringBuilder sbld = new SqlConnectionStringBuilder();

            sbld.DataSource = dbhost;
            sbld.InitialCatalog = dbname;

            // An empty or blank user switches to Windows authentication, and the password is then
            // ignored. A null dbuser throws at Trim.
            if (dbuser.Trim() == "")
                sbld.IntegratedSecurity = true;
            else
            {
                sbld.IntegratedSecurity = false;
                sbld.UserID = dbuser.Trim();
                sbld.Password = dbpasswd;
            }

            string providerString = sbld.ToString();
            EntityConnectionStringBuilder eBld = new EntityConnectionStringBuilder();
            eBld.Provider = "System.Data.SqlClient";
            eBld.ProviderConnectionString = providerString;
            // The metadata resource names must match the embedded EDMX resources of the data
            // assembly.
            eBld.Metadata = "res://*/Model1.csdl|res://*/Model1.ssdl|res://*/Model1.msl";

            // Stored statically, so every later berechnung call and GetVelvaTroTools use this
            // connection. A newer instance replaces it for all of them.
            _defaultConnectionString = eBld.ToString();

            db = new dbMainAbrechnungEntities(_defaultConnectionString);
        }

        /// <summary>
        ///  Konstruktor mit Connectionstring. Connectionstring wird der db Instanz übergeben.
        /// </summary>
        /// <param name="connectionString"></param>
        public velvatroSystemTools(string connectionString)
        {
            db = new dbMainAbrechnungEntities(connectionString);
            // The static default is replaced as well, so records checked afterwards run against
            // this database.
            _defaultConnectionString = connectionString;

        }
        /// <summary>
        ///  Abrechnung ( XML ) anhand von SQL-Abfrage und Request zurückliefern.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public string getAccountingDataAsXML( string sql, Guid request)
        {
            string xml = "";

            // Only records for which berechnung returns non-zero are written. The Berechnung
            // element in the output is therefore expected to read 1, unless the data changes
            // between the two calls.
            foreach ( AccountingRecordRAW o in  db.Database.SqlQuery(typeof(AccountingRecordRAW) ,sql))
            {
                if ( o.berechnung( request ) != 0 )
                    xml += o.GetRecordAsXML( request);
            }
            return xml;
        }
         /// <summary>
        ///  Abrechnung ( XML ) anhand einer List von AccountingRecordRAW und Request zurückliefern.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public string getAccountingDataAsXML( List<AccountingRecordRAW> list, Guid request)
        {
            string xml = "";

            foreach ( AccountingRecordRAW o in  list )
            {
                if ( o.berechnung( request ) != 0 )
                    xml += o.GetRecordAsXML( request);
            }
            return xml;
        }
        /// <summary>
        ///  Übergebenes Objekt speichern und die anderen Query-Klassen von EntityFramework updaten
        /// </summary>
        /// <param name="o"></param>
        public void addObjectToDatabase( object o )
        {
            // The set is chosen from the runtime type, so o must be an entity type of this model.
            // Saving happens immediately.
            db.Set(o.GetType()).Add(o);
            db.SaveChanges();
        }
        /// <summary>
        ///  Abrechnung anhand von SQL-Abfrage und Request zurückliefern.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public txAbrechnung getAccountingData(string sql, Guid request)
        {
            txAbrechnung abrechnung = new txAbrechnung();

            // The result is built in memory and is not saved here. The caller has to persist it,
            // for example through addObjectToDatabase, or later calls will still see these records
            // as chargeable.
            foreach (AccountingRecordRAW o in db.Database.SqlQuery(typeof(AccountingRecordRAW), sql))
            {
                if (o.berechnung(request) != 0)
                {
                    txAbrechnungDetail detail = new txAbrechnungDetail();
                    detail.pkrecord = o.pkrecord;
                    detail.morefields = o.morefields;
                    // This is fixed at 1 because only records that berechnung found chargeable
                    // reach this point.
                    detail.berechnung = 1;
                    abrechnung.txAbrechnungDetail.Add(detail);
                }
            }
            return abrechnung;
        }
        /// <summary>
        /// Berechnung anhand von morefields ( APIN1, APIN2, APIN3 ) holen.
        /// 
        ///  Diese Funktion gibt 0 ( bereits berechnet ) oder 1 ( berechenbar ) zurück.
        /// 
        /// Folgende Ausnahmen werden gesondert geprüft:
        /// 
        /// RID:xxx, xxxRID, xxxRIDxxx
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="morefields"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public int getAccountingDataBerechnung(Guid pk, string morefields, Guid request)
        {
            // Only apin is set and apin2 stays null, so morefields equals the passed text exactly
            // as given. Null takes the branch that ignores morefields.
            AccountingRecordRAW o = new AccountingRecordRAW();
            o.apin = morefields;
            o.pk = pk;
            return o.berechnung(request);
        }

        public txReport GetReportByRequest(Guid request)
        {
            return db.txReport.Where(reports => reports.Anforderung == request).FirstOrDefault();
        }

        public txReport GetReportByPK(string pk)
        {
            // Compares the Guid's text form with pk. The caller's string must use the same format
            // and casing that the query produces.
            return db.txReport.Where(reports => reports.pk.ToString() == pk).FirstOrDefault();
        }

        public txReport GetReportByPK(Guid pk)
        {
            return db.txReport.Where(reports => reports.pk == pk).FirstOrDefault();
        }
        /// <summary>
        ///  Datenquelle eines Reports anhand von Report-Request holen
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public txReportDatasource GetReportDatasourceByRequest(Guid request)
        {
            return db.txReportDatasource.Where(ds => ds.Anforderung == request).FirstOrDefault();
        }
        public tbl_ExportDataSections GetExportDataSectionByRequest(Guid request)
        {
            return db.tbl_ExportDataSections.Where(ds => ds.Anforderung == request).FirstOrDefault();
        }
        /// <summary>
        ///  Verfahren anhand des Aktenzeichens holen
        /// </summary>
        /// <param name="aktenzeichen"></param>
        /// <returns></returns>
        public tblVerfahren GetVerfahren(string aktenzeichen)
        {
            return db.tblVerfahren.Where(v => v.AZ == aktenzeichen).FirstOrDefault();
        }
        /// <summary>
        ///  Verfahren anhand der Verfahren-ID holen
        /// </summary>
        /// <param name="verfahrenID"></param>
        /// <returns></returns>
        public tblVerfahren GetVerfahren(long verfahrenID)
        {
            return db.tblVerfahren.Where(v => v.IDVerfahren == verfahrenID).FirstOrDefault();
        }
        /// <summary>
        ///  Globale Werte
        /// </summary>
        public enum EnumGlobalKeys
        {
            /// <summary>
            /// These numbers are stored as gKey in txGlobal. Changing one makes existing stored
            /// values unreachable.
            /// </summary>
            gkBraneZoVersion = 25,
            gkWSCustomerGUID = 100,
            gkWSCustomerIdent = 101,
            gkWSEintragKostenblatt = 102,
            gkWSStandardrechnung = 103,
            gkWSLicWebservice = 104,
            gkWSPasswordRequest = 105,
            gkWSDemoDateCreated = 106,
            gkWSDemoDays = 107,
            gkWSFirstExecute = 108,
            gkWSServiceCheckDB = 109,
            gkWSServiceProcessDataCount = 110,
            gkWSCustomerStatus = 111,
            gkWSServiceRemoteHost = 120,
            gkWSServiceRemotePort = 121,
            gkWSCustomerAnrede = 130,
            gkWSCustomerTitel = 131,
            gkWSCustomerVorname = 132,
            gkWSCustomerName = 133,
            gkWSCustomerStrasse = 134,
            gkWSCustomerPLZ = 135,
            gkWSCustomerOrt = 136,
            gkWSCustomerLKZ = 137,
            gkWSCustomerTelefon = 138,
            gkWSCustomerFax = 139,
            gkWSCustomerEMail = 140,
            gkWSCustomerAPName = 141,
            gkWSCustomerAPTelefon = 142,
            gkWSCustomerAPEMail = 143,
            gkWSCustomerIdentNew = 144,
            WebservicePrefix = 145
        }
        /// <summary>
        ///  Globalen Verschlüsselten Wert anhand von Schlüssel erhalten. Mit RC4 verschlüsselt.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetGlobalEncryptedValue(EnumGlobalKeys key)
        {
            // Decrypts whatever is stored. A missing key gives "", which is handed to decryptRc4
            // as is.
            return velvatroCryptoTools.decryptRc4(GetGlobalValue(key));
        }
        /// <summary>
        ///  Globales unverschlüsselten Wert anhand von Schlüssel erhalten.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetGlobalValue(EnumGlobalKeys key)
        {
            txGlobal t = db.txGlobal.Where(globalValues => globalValues.gKey == (int)key).FirstOrDefault();
            // A missing key is reported as "" and not as null, so callers cannot tell it apart
            // from a stored empty value.
            if (t == null) return "";

            return t.gValue;
        }

        /// <summary>
        ///  Globalen Wert anhand von Schlüssel setzen.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetGlobalValue(EnumGlobalKeys key, string value)
        {
            // Insert or update. A new row gets a fresh Guid as its PK. Only one row per gKey is
            // read, via FirstOrDefault.
            txGlobal t = db.txGlobal.Where(globalValues => globalValues.gKey == (int)key).FirstOrDefault();
            if (t == null)
            {
                t = new txGlobal();
                t.PK = Guid.NewGuid();
                t.gKey = (int)key;
                t.gValue = value;
                db.txGlobal.Add(t);
            }
            else
            {
                t.gValue = value;
            }
            db.SaveChanges();
        }
        /// <summary>
        ///  Backend Version lesen ( Updateprotokoll von EntityFramework holen und letzten Schritt bzw. die Version zurückliefern )
        /// </summary>
        /// <returns></returns>
        public string GetBackendVersion()
        {
            // Gives the highest Step recorded in sys_UpdateProtocol as text.
            return db.sys_UpdateProtocol.OrderByDescending(u => u.Step).FirstOrDefault().Step.ToString();
        }
        /// <summary>
        ///  Lizenzmodell
        /// </summary>
        public enum EnumLizenzModell
        {
            Lizenz = 0,
            Webservice = 1
        }
        /// <summary>
        ///  Vollen Namen erstellen anhand von Vorname + Teile von Nachname. Beispiel = Titel Vorname Nachname
        /// </summary>
        /// <param name="pLastName"></param>
        /// <param name="pFirstName"></param>
        /// <param name="pSalutation"></param>
        /// <param name="pTitle"></param>
        /// <param name="pAddition"></param>
        /// <returns></returns>       
        public static string GetFullNameFirstNameLastName(string pLastName, string pFirstName, string pSalutation, string pTitle, string pAddition)
        {
            // Only "" returns early. A null last name passes through and is concatenated as empty.
            if (pLastName == "") return "";
            string sVorname = ((pFirstName == null) || (pFirstName == "")) ? "" : pFirstName + " ";
            string sAnrede = ((pSalutation == null) || (pSalutation == "")) ? "" : pSalutation + " ";
            string sTitel = ((pTitle == null) || (pTitle == "")) ? "" : pTitle + " ";
            string sZusatz = ((pAddition == null) || (pAddition == "")) ? "" : ", " + pAddition;
            // Example: ("Muster", "Max", "Herr", "Dr.", "jun.") gives "Herr Dr. Max Muster, jun.".
            return (sAnrede + sTitel + sVorname + pLastName + sZusatz).Trim();
        }
        /// <summary>
        ///  Vollen Namen erstellen anhand von Vorname + Teile von Nachname. Beispiel = Titel Nachname, Vorname
        /// </summary>
        /// <param name="pLastName"></param>
        /// <param name="pFirstName"></param>
        /// <param name="pSalutation"></param>
        /// <param name="pTitle"></param>
        /// <param name="pAddition"></param>
        /// <returns></returns>
        public static string GetFullNameLastNameFirstName(string pLastName, string pFirstName, string pSalutation, string pTitle, string pAddition)
        {
            if (pLastName == "") return "";
            string sVorname = ((pFirstName == null) || (pFirstName == "")) ? "" : ", " + pFirstName;
            string sAnrede = ((pSalutation == null) || (pSalutation == "")) ? "" : pSalutation + " ";
            string sTitel = ((pTitle == null) || (pTitle == "")) ? "" : pTitle + " ";
            string sZusatz = ((pAddition == null) || (pAddition == "")) ? "" : ", " + pAddition;
            // Example: ("Muster", "Max", "Herr", "Dr.", "jun.") gives "Herr Dr. Muster, jun.,
            // Max". The first name comes after the addition.
            return (sAnrede + sTitel + pLastName + sZusatz + sVorname).Trim();
        }
        public static string GetFullNameLastNameFirstName(string pLastName, string pFirstName)
        {
            return GetFullNameLastNameFirstName(pLastName, pFirstName, "", "", "");
        }
        /// <summary>
        /// Statische Instanz erzeugen, wenn nicht bereits erzeugt
        /// </summary>
        /// <returns></returns>
        public static velvatroSystemTools GetVelvaTroTools()
        {
            // Created on first use only. Later changes of the default connection string do not
            // affect the existing instance.
            if (_tools == null)
            {
                _tools = new velvatroSystemTools();
            }
            return _tools;
        }
        /// <summary>
        /// RandomString erstellen anhand der Länge
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GenerateRandomString(int length)
        {
            ASCIIEncoding encode = new ASCIIEncoding();
            List<byte> CharSet = encode.GetBytes("abcdefghijklmnopqrstuvwxyz").ToList();

            List<byte> a = new List<byte>();

            // Each drawn letter is removed from the set, so letters never repeat. Length must
            // therefore be at most 26, or indexing the emptied list throws. Length 0 or less gives
            // "".
            for (int i = 0; i < length; i++)
            {
                int next = _rand.Next(CharSet.Count);

                a.Add(CharSet[next]);

                CharSet.RemoveAt(next);
            }


            return encode.GetString(a.ToArray());
        }
        /// <summary>
        ///  Ersetzt XML-String mit Ersatzzeichen &amp; = xxxundxxx, &lt; &gt; = -, ' = ´, " = `
        /// </summary>
        /// <param name="s"></param>
        /// <param name="maxLength"> Länge des Strings der zurückgeliefert wird.</param>
        /// <returns></returns>
        public static string ReplaceCharsForXML(string s, int maxLength)
        {
            // Trimmed before cutting, so the result is at most maxLength characters. One replaced
            // '&' alone adds nine characters.
            string result = ReplaceCharsForXML(s).Trim();
            if (result.Length > maxLength)
                result = result.Substring(0, maxLength);
            return result;
        }


        /// <summary>
        ///  Ersetzt XML-String mit Ersatzzeichen &amp; = xxxundxxx, &lt; &gt; = -, ' = ´, " = `
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ReplaceCharsForXML(string s)
        {
            string result = "";
            // Null gives "". Example: "A&B<C>" becomes "AxxxundxxxB-C-".
            if (s != null)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    switch (s[i])
                    {
                        case '&':
                            result += "xxxundxxx";
                            break;
                        case '<':
                        case '>':
                            result += "-";
                            break;
                        case '\'':
                            result += "´";
                            break;
                        case '\"':
                            result += "`";
                            break;
                        default:
                            result += s[i].ToString();
                            break;
                    }

                }
            }
            return result;
        }
        public static string GetMD5Hash( string TextToHash )
        {
            //Prüfen ob Text vorhanden ist
            if ((TextToHash == null) || (TextToHash.Length == 0))
            {
                return string.Empty;
            }
            MD5 md5 = new MD5CryptoServiceProvider();
            // Encoding.Default depends on the machine's code page. Text outside ASCII can
            // therefore hash differently on another system.
            byte[] textToHash = Encoding.Default.GetBytes ( TextToHash );
            byte[] result = md5.ComputeHash(textToHash);
            // Uppercase hex pairs separated by hyphens, 47 characters for the 16-byte hash.
            return BitConverter.ToString(result);
        }
        /// <summary>
        ///  RAW Datenklasse, welche für die Abrechnung/Berechnung benötigt wird.
        /// </summary>
        public class AccountingRecordRAW
        {
            /// <summary>
            ///  Primary Key des Records ( entspricht normalerweise der PK von z.B. txKlient ).
            /// </summary>
            public Guid pk { get; set; }

            /// <summary>
            ///  apin enthält zuweilen für die Abrechnung/Berechnung benötigte Informationen
            /// </summary>
            public string apin { get; set; }
            /// <summary>
            ///  Wie apin wenn keine apin vorhanden.
            /// </summary>
            public string apin2 { get; set; }

            public Guid pkrecord
            {
                get
                {
                    return pk;
                }
            }
            /// <summary>
            ///  Holt apin oder apin2
            /// </summary>
            /// <returns></returns>
            public string getAPIN()
            {
                // Apin2 takes precedence whenever it is non-null, even when it is empty.
                if (apin2 != null) return apin2;
                return apin;
            }
            /// <summary>
            ///  Holt apin Feldname ( apin oder apin2 )
            /// </summary>
            /// <returns></returns>
            public string getAPINFieldName()
            {
                if (apin2 != null) return "apin2";
                return "apin";

            }
            /// <summary>
            ///  More Fields
            /// </summary>
            public string morefields
            {
                get
                {
                    return getAPIN();
                }
            }
            /// <summary>
            /// Wenn APIN2 oder APIN NULL ist, kann Record ins Kostenblatt eingebracht werden.
            /// </summary>
            /// <param name="pkAnforderung"></param>
            /// <returns></returns>
            public int berechnung(Guid pkAnforderung)
            {
                // Returns 0 when this record has already been charged under the given request, and
                // 1 when it can still be charged. Every branch opens its own context from the
                // static _defaultConnectionString, so one of the constructors must have run first.
                // The connection used is always the one from the most recent constructor.
                txAbrechnungDetail result;
                string viRCK = "";

                // Wenn Morefields null ist, dann muss der Record berechnet werden. Recordnummer der schon berechneten Records holen
                if (morefields == null)
                {
                    using (var dbp = new dbMainAbrechnungEntities(_defaultConnectionString))
                    {
                        result = (from n in dbp.txAbrechnung
                                  join nd in dbp.txAbrechnungDetail on n.PK equals nd.FKtxAbrechnung
                                  where n.pkanforderung == pkAnforderung && nd.pkrecord == pk
                                  select nd).FirstOrDefault();

                        viRCK = (result == null) ? null : result.pkrecord.ToString();
                    }
                }
                else
                {
                    // Sonderfall mit RID
                    // Feld morefields darf nur RID: enthalten. Content folgt nach ":". Dieser Content wird der pkrecord der Abrechnungdetail zugeordnet
                    int ptrRid = morefields.IndexOf("RID:");
                    if (ptrRid >= 0)
                    {


                        // RID = first Position
                        if (ptrRid == 0)
                        {
                            using (var dbp = new dbMainAbrechnungEntities(_defaultConnectionString))
                            {
                                result = (from nd in dbp.txAbrechnungDetail
                                          join n in dbp.txAbrechnung on nd.FKtxAbrechnung equals n.PK
                                          where n.pkanforderung == pkAnforderung && nd.pkrecord == pk && nd.morefields == null
                                          select nd).FirstOrDefault();
                                viRCK = (result == null) ? null : result.pkrecord.ToString();
                            }
                        }
                        // RID = last Position
                        else
                        {
                            // When "RID:" occurs later, only the part before it is compared, less
                            // the two characters in front of it. For example, "A12, RID:x" has
                            // ptrRid 5 and compares against "A12"; with one character in front
                            // of it, the part compared is empty.
                            using (var dbp = new dbMainAbrechnungEntities(_defaultConnectionString))
                            {
                                result = (from n in dbp.txAbrechnung
                                          join nd in dbp.txAbrechnungDetail on n.PK equals nd.FKtxAbrechnung
                                          where n.pkanforderung == pkAnforderung && nd.pkrecord == pk && nd.morefields == morefields.Substring(0, ptrRid < 2 ? 0 : ptrRid - 2)
                                          select nd).FirstOrDefault();
                                viRCK = (result == null) ? null : result.pkrecord.ToString();
                            }
                        }

                    }

                  
                     // Ist dieser record schon berechnet worden ? ( Normale Standardverarbeitung )                   
                    if (viRCK == "" || viRCK == null)
                    {

                        using (var dbp = new dbMainAbrechnungEntities(_defaultConnectionString))
                        {
                            result = (from n in dbp.txAbrechnung
                                      join nd in dbp.txAbrechnungDetail on n.PK equals nd.FKtxAbrechnung
                                      where n.pkanforderung == pkAnforderung && nd.pkrecord == pk && nd.morefields == morefields
                                      select nd).FirstOrDefault();

                            viRCK = (result == null) ? null : result.pkrecord.ToString();
                        }
                    }
                   
                }

                // Rückgabe, ob success oder nicht
                return (viRCK != null && viRCK != "") ? 0 : 1;
            }
            public string GetRecordAsXML( Guid request)
            {
                // Pk is written uppercase in braces ("B" format). The Berechnung element calls
                // berechnung again, which is a second database round trip per record, on top of
                // the one in the caller's filter.
                return "<Record><PK>" + pk.ToString("B").ToUpper() + "</PK><Field id=\"" + getAPINFieldName() + "\">" + ReplaceCharsForXML(getAPIN()) + "</Field><Berechnung>" + berechnung( request) + "</Berechnung></Record>";
            }
        }



        
    }
}
