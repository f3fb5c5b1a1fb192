/*
 * Fetches ELSTER wage tax protocols through the Eric wrapper and holds small state and record
 * types for the surrounding class. PruefeTickets asks for every request of roughly the last three
 * months and then, for each returned Id, fetches and decodes the data and only logs it.
 * HoleProtokoll asks for the protocol of one stored transfer ticket, decodes it, saves it on the
 * database record, sends a receipt confirmation and writes the protocol to a temp file. Both
 * follow the same order: read config, load Eric, build and serialize a DatenTeil, get a
 * certificate handle, check the PIN status, ask for the password, then process. Outcomes and
 * errors go to resultHandler, and passwordHandler supplies the PIN.
 */
using ElsterGUI.Model;
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;
using BraneZo.Controller;
using BraneZo.Elster;
using System.IO;
using System.Data;
using BraneZo.EricModule;
using BraneZo.XmlDefs.Basis;




// ELSTER LOHNSTEUER BESCHEINIGUNG_2020
namespace BraneZo.Controller
{
    public partial class ElsterLStBesch
    {
        /// <summary>
        /// Holds state for a processing run: a two-value step marker, a counter of missing tax
        /// identifiers, a total count, a reference string and an employee range given by two
        /// strings.
        /// </summary>
        public class Vault
        {
            private string password;
            /// <summary>
            /// Starts at First in the constructor; it is public and settable, and nothing here
            /// moves it to Second.
            /// </summary>
            public EnumStep Step { get; set; }
            /// <summary>
            /// Changed only through AddMissingId and read only through MissingIdsFound, so callers
            /// can count up but cannot reset or lower it.
            /// </summary>
            private int missingTaxIdentifier;
            private int totalCount;
            private string refPk;
            /// <summary>
            /// Set to empty strings rather than null, so reading VonMitarbeiter or BisMitarbeiter
            /// before any assignment returns "".
            /// </summary>
            private String vonMitarbeiter = "";
            private String bisMitarbeiter = "";

            public enum EnumStep
            {
                First,
                Second
            }

            /// <summary>
            /// Sets the step to First and both counters to zero. Password and Reference are not set
            /// here and stay null until assigned.
            /// </summary>
            public Vault()
            {
                this.Step = Vault.EnumStep.First;
                this.missingTaxIdentifier = 0;
                this.TotalCount = 0;
            }

            public String Password
            {
                get
                {
                    return password;
                }

                set
                {
                    password = value;
                }
            }


            public int TotalCount
            {
                get
                {
                    return totalCount;
                }

                set
                {
                    totalCount = value;
                }
            }

            public string Reference
            {
                get
                {
                    return refPk;
                }

                set
                {
                    refPk = value;
                }
            }
            public string VonMitarbeiter
            {
                get
                {
                    return vonMitarbeiter;
                }

                set
                {
                    vonMitarbeiter = value;
                }
            }

            public string BisMitarbeiter
            {
                get
                {
                    return bisMitarbeiter;
                }

                set
                {
                    bisMitarbeiter = value;
                }
            }

            /// <summary>
            /// Adds one per call with no upper bound; past int.MaxValue the default unchecked
            /// arithmetic wraps to a negative value.
            /// </summary>
            public void AddMissingId()
            {
                missingTaxIdentifier++;

            }
            public int MissingIdsFound()
            {
                return missingTaxIdentifier;
            }

        }
        /// <summary>
        /// Plain pair of public string fields with no behaviour; both stay null until assigned.
        /// </summary>
        private class Korrekturbuchung
        {
            public String personalnummer;
            public String kmid;
        }

        /// <summary>
        /// Booking record that sorts by its von date first and its zeitstempel second, so List.Sort
        /// or OrderBy puts entries in time order.
        /// </summary>
        private class ReferenzBuchung : IComparable<ElsterLStBesch.ReferenzBuchung>
        {
            public DateTime von;
            public DateTime bis;
            public String kmid;
            public String transferticket;
            public DateTime zeitstempel;

            /// <summary>
            /// Two entries with the same von are ordered by zeitstempel, so the earlier timestamp
            /// comes first; otherwise von alone decides. Passing null throws NullReferenceException
            /// when obj.von is read.
            /// </summary>
            public int CompareTo(ReferenzBuchung obj)
            {
                if (DateTime.Compare(von, obj.von) == 0)
                {
                    return DateTime.Compare(zeitstempel, obj.zeitstempel);
                }
                else
                {
                    return DateTime.Compare(von, obj.von);
                }
            }
        }


        /// <summary>
        /// Sends an "alle" query over a date window, then fetches and decodes each Id in the answer
        /// and logs it without storing anything. The out parameter protokolldatei is only ever set
        /// to null here, and context is not used.
        /// </summary>
        public static void PruefeTickets(ElsterGUI.Model.txElsterLogSent sendungsprotokoll, dbMainDevelopBraneZoEntities context, out String protokolldatei)
        {
            eric_fehlercode fehler;
            String ergebnisbody, publickey, datenabruf_cert;
            ElsterConfig config = new ElsterConfig();
            // Config is read again on every call, so changes to the config file take effect on the
            // next fetch.
            config.readDefaultConfigFile();
            var dllpath = config.EricDLLPathVersion;
            Eric eric = Eric.GetEric(dllpath, dllpath, false);
            eric.SetProxy(config.ProxyEnabled, config.ProxyAddress, config.ProxyPort.ToString());
            // The public key comes from the stored send record and is passed to every CreateTH
            // call in this method.
            publickey = sendungsprotokoll.PublicKey;

            DatenabholungCType datenabholung = new DatenabholungCType()
            {
                version = DatenabholungCTypeVersion.Item12
            };
            // The window runs from three months before now to now. Both ends use DateTime.Now
            // formatted yyyyMMdd, so the time of day is dropped.
            var anfrageFilter = new AnfrageCType();
            anfrageFilter.einschraenkung = AnfrageCTypeEinschraenkung.alle;
            DateTime d = DateTime.Now;
            d = d.AddMonths(-3);
            anfrageFilter.von = d.ToString("yyyyMMdd");
            d = DateTime.Now;
            anfrageFilter.bis = d.ToString("yyyyMMdd");
            // Item_Typ holds the filter; the header below is built once and reused for every
            // follow-up request in the loop.
            datenabholung.Item_Typ = anfrageFilter;
            // Achtung Produktversion hat programmspezifisch zu sein
            var nh = new NutzdatenHeader()
            {
                DatenLieferant = config.DatenuebermittlerName,
                Empfaenger = new NDH_Empfaenger() { id = EmpfaengerIDS.L, Value = "CS" },
                Hersteller = new NDH_HerstellerCType() { ProduktName = BraneZo.Helper.ElsterKonstanten.PRODUCT_NAME, ProduktVersion = BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND },
                NutzdatenTicket = "1"
            };

            var datenteil = new DatenTeil();
            var nd = new Nutzdatenblock()
            {
                NutzdatenHeader = nh,
                Nutzdaten = new Nutzdaten() { Datenabholung = datenabholung },
            };
            datenteil.Nutzdatenblock = new Nutzdatenblock[] { nd };
            String msg;

            // Serialized as is, with no namespace rewriting; HoleProtokoll rewrites its request
            // namespaces, this method does not.
            ergebnisbody = ElsterLStBesch.GetSerialized(datenteil);

            // Sender is name and email, each trimmed, joined by a semicolon: " Lohnbuero " and "
            // info " give "Lohnbuero;info".
            string absender = config.DatenuebermittlerName.Trim() + ";" + config.DatenuebermittlerEmail.Trim();
            // The test marker argument is sent only when config.Testmarker is true, otherwise
            // null. The datenabruf_cert output is the input of BearbeiteVorgang further down.
            fehler = eric.CreateTH(ergebnisbody,
                "ElsterDatenabholung",
                "ElsterLohnDaten",
                "send-Auth",
                config.Testmarker ? "700000001" : null,
                BraneZo.Helper.ElsterKonstanten.HERSTELLER_ID,
                absender,
                BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND,
                publickey,
                out datenabruf_cert,
                out msg);
            // The Fachschema name used here differs from the "ElsterLohnDaten_17" used by
            // HoleProtokoll.
            string fachschema = "ElsterLohnDaten";

            //Ist die Datenübermittlung zum Test im Verfahrensmodus:  ERIC_BEARBEITUNG_VORPRUEFUNG
            //Ist die Datenübermittlung zum Real im Verfahrensmodus:  ERIC_SENDE
            eric_bearbeitung_flag flags = eric_bearbeitung_flag.ERIC_SENDE;
            // No print parameters are passed to BearbeiteVorgang.
            eric_druck_parameter druckparameter = null;
            protokolldatei = null;
            // Zertifikatshandle holen   
            fehler = eric.GetHandleToCertificate(out uint handle, out uint serial, config.ZertifikatPfad);
            // This only reports the missing stick; control goes on to the PIN status query below.
            if (fehler == eric_fehlercode.ERIC_CRYPT_E_P11_SLOT_EMPTY)
                resultHandler("Es ist kein Sicherheitsstick vorhanden!");
            fehler = eric.GetPinStatus(handle, out uint pinstatus, 0);
            if (fehler != eric_fehlercode.ERIC_OK)
            {
                resultHandler("Status des Sicherheitsmediums konnte nicht ermittelt werden.");
                return;
            }
            // Blocked and last-retry both end the method before the password is asked, so no
            // attempt is spent on a medium that is one wrong entry from being locked. Any other
            // status goes on to the password prompt.
            switch (pinstatus)
            {
                case (uint)eric_pinstatus.ERIC_PIN_STATUS_BLOCKED:
                    {
                        resultHandler("Das Sicherheitsmedium ist gesperrt.");
                        return;
                    }
                case (uint)eric_pinstatus.ERIC_PIN_STATUS_LAST_RETRY:
                    {
                        resultHandler("Das Sicherheitsmedium wird bei nächster fehlerhafter Passworteingabe gesperrt!!!");
                        return;

                    }
            }
            // An empty string from the handler means the user cancelled.
            passwordHandler(out string passwort);
            if (passwort == "")
            {
                resultHandler("Passworteingabe abgebrochen.");
                return;
            }
            // The same parameter object, with handle and PIN, is used for the first request, every
            // follow-up request and every decode in the loop.
            eric_verschluesselungs_parameter chiffrierparameter = new eric_verschluesselungs_parameter()
            {
                version = 2,
                zertfikatHandle = handle,
                abrufCode = null,
                pin = passwort
            };
            var responselength = 0;
            // Four unmanaged bytes that hold an int, set to zero and passed to every
            // BearbeiteVorgang call; it is read back and freed after the OK branch finishes.
            var lengthPtr = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(lengthPtr, responselength);
            // Sends the date window query built above; the answer XML comes back in ergebnisbody.
            fehler = eric.BearbeiteVorgang(datenabruf_cert, fachschema, flags, druckparameter, chiffrierparameter, lengthPtr, out msg, out ergebnisbody);

            // A wrong PIN stops at once, so the loop never retries a PIN that is wrong.
            if (fehler == eric_fehlercode.ERIC_CRYPT_E_PIN_WRONG)
            {
                resultHandler("PIN falsch - Abbruch!");
                return;
            }

            string serverantwortTransferhandle = "";
            string abholID = "";
            // Parsing, the Id loop, freeing the length buffer and closing the certificate handle
            // all happen only when the first request returns ERIC_OK.
            if (fehler == eric_fehlercode.ERIC_OK)
            {
                // The three extra outputs are discarded; fehler now holds this call's result and
                // gates the loop at the next check.
                fehler = eric.GetErrormessagesFromXMLAnswer(ergebnisbody, out serverantwortTransferhandle, out String i1, out String i2, out String i3);

                XmlDocument ergebnis = new XmlDocument();
                ergebnis.LoadXml(ergebnisbody);
                XPathNavigator navigator = ergebnis.CreateNavigator();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(navigator.NameTable);
                nsmgr.AddNamespace("x", "http://www.elster.de/elsterxml/schema/v11");
                // The outer envelope uses the v11 namespace, so the x prefix is needed to reach
                // Nutzdaten.
                XPathNavigator nav = navigator.SelectSingleNode("//x:DatenTeil/x:Nutzdatenblock/x:Nutzdaten", nsmgr);
                // Removing the default namespace declaration leaves unqualified elements, which
                // lets the plain XPath "//Anfrage/Id" below match without a namespace manager.
                String s1 = nav.InnerXml.Replace(" xmlns=\"http://www.elster.de/elsterxml/schema/v11\"", "");
                ErrorLogger.GetErrorLogger().logInfo("Protokollabruf alle Tickets (keine Verarbeitung, nur Abruf!)");
                ergebnisbody = s1;
                if (fehler == eric_fehlercode.ERIC_OK)
                {
                    ergebnis.LoadXml(ergebnisbody);
                    navigator = ergebnis.CreateNavigator();
                    // Every Id element in the answer is handled; an empty result skips the loop
                    // and still reaches the success message.
                    XPathNodeIterator nodes = navigator.Select("//Anfrage/Id");
                    foreach (var node in nodes)
                    {
                        var xnode = ((XPathNavigator)node);
                        abholID = xnode.Value;
                        // Each Id becomes its own AbholungCType request, serialized, wrapped by
                        // CreateTH and sent like the first request.
                        datenabholung = new DatenabholungCType()
                        {
                            version = DatenabholungCTypeVersion.Item12,
                            Item_Typ = new AbholungCType()
                            {
                                id = abholID
                            }
                        };
                        datenteil = new DatenTeil();
                        nd = new Nutzdatenblock()
                        {
                            NutzdatenHeader = nh,
                            Nutzdaten = new Nutzdaten() { Datenabholung = datenabholung },
                        };
                        datenteil.Nutzdatenblock = new Nutzdatenblock[] { nd };

                        ergebnisbody = ElsterLStBesch.GetSerialized(datenteil);
                        fehler = eric.CreateTH(ergebnisbody,
                            "ElsterDatenabholung",
                            "ElsterLohnDaten",
                            "send-Auth",
                            config.Testmarker ? "700000001" : null,
                            BraneZo.Helper.ElsterKonstanten.HERSTELLER_ID,
                            absender,
                            BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND,
                            publickey,
                            out datenabruf_cert,
                            out msg);

                        fehler = eric.BearbeiteVorgang(datenabruf_cert, fachschema, flags, druckparameter, chiffrierparameter, lengthPtr, out msg, out ergebnisbody);

                        // Only the Datenpaket element of the answer is passed on for decoding.
                        var dekodierung = ElsterLStBesch.XmlGetSingleNode(ergebnisbody, "//Datenpaket", "http://www.elster.de/elsterxml/schema/v11");
                        // Decoding uses the same certificate handle and PIN; on success the
                        // decoded text is only logged.
                        fehler = eric.Dekodiere(chiffrierparameter, dekodierung, out msg);
                        if (fehler == eric_fehlercode.ERIC_OK)
                        {
                            ErrorLogger.GetErrorLogger().logInfo(msg);
                        } else
                        {
                            // A decode failure is reported, but the loop goes on with the next Id.
                            resultHandler("Fehler bei Dekodierung.");

                        }
                    }
                }

                // The value read back is not used further in this method.
                responselength = Marshal.ReadInt32(lengthPtr);
                Marshal.FreeHGlobal(lengthPtr);
                eric.CloseHandleToCertificate(handle);
                // This message is reported once at the end of the OK branch, whatever the
                // individual decode results were.
                resultHandler("Alle gefundenen Protokolle wurden im BraneZoverzeichnis abgelegt.");
            }

            Eric.CloseEric();
        }

        /// <summary>
        /// Fetches the protocol for the record's transfer ticket, decodes it, stores it in
        /// ElsterXMLProtokoll, marks the record erledigt, saves the context, sends a receipt
        /// confirmation and returns the path of a temp XML copy. protokolldatei stays null unless
        /// the first request returns ERIC_OK.
        /// </summary>
        public static void HoleProtokoll(ElsterGUI.Model.txElsterLogSent sendungsprotokoll, dbMainDevelopBraneZoEntities context, out String protokolldatei)
        {
            eric_fehlercode fehler;
            String ergebnisbody, publickey, datenabruf_cert;
            ElsterConfig config = new ElsterConfig();
            config.readDefaultConfigFile();
            var dllpath = config.EricDLLPathVersion;
            Eric eric = Eric.GetEric(dllpath, dllpath, false);
            eric.SetProxy(config.ProxyEnabled, config.ProxyAddress, config.ProxyPort.ToString());
            publickey = sendungsprotokoll.PublicKey;

            // The request names only the trimmed transfer ticket of this record, so at most one
            // delivery is fetched.
            DatenabholungCType datenabholung = new DatenabholungCType()
            {
                version = DatenabholungCTypeVersion.Item17,
                Item_Typ = new AnfrageCType()
                {
                    lieferticket = sendungsprotokoll.TransferTicket.Trim(),
                }
            };
            // Achtung Produktversion hat programmspezifisch zu sein
            var nh = new NutzdatenHeader()
            {
                DatenLieferant = config.DatenuebermittlerName,
                Empfaenger = new NDH_Empfaenger() { id = EmpfaengerIDS.L, Value = "CS" },
                Hersteller = new NDH_HerstellerCType() { ProduktName = BraneZo.Helper.ElsterKonstanten.PRODUCT_NAME, ProduktVersion = BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND },
                NutzdatenTicket = "1"
            };

            var datenteil = new DatenTeil();
            var nd = new Nutzdatenblock()
            {
                NutzdatenHeader = nh,
                Nutzdaten = new Nutzdaten() { Datenabholung = datenabholung },
            };
            datenteil.Nutzdatenblock = new Nutzdatenblock[] { nd };
            String msg;

            ergebnisbody = ElsterLStBesch.GetSerialized(datenteil);
            // Removes the xsi and xsd declarations that the serializer adds, then moves the body
            // from the v11 namespace to the v2 Datenabholung namespace.
            ergebnisbody = ergebnisbody.Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
            ergebnisbody = ergebnisbody.Replace("http://www.elster.de/elsterxml/schema/v11", "http://finkonsens.de/elster/elsterdatenabholung/v2");
            string absender = config.DatenuebermittlerName.Trim() + ";" + config.DatenuebermittlerEmail.Trim();
            // The versioned Fachschema pairs with the Item17 request version above.
            string fachschema = "ElsterLohnDaten_17";

            //Ist die Datenübermittlung zum Test im Verfahrensmodus:  ERIC_BEARBEITUNG_VORPRUEFUNG
            //Ist die Datenübermittlung zum Real im Verfahrensmodus:  ERIC_SENDE
            eric_bearbeitung_flag flags = eric_bearbeitung_flag.ERIC_SENDE;
            eric_druck_parameter druckparameter = null;
            protokolldatei = null;

            // Zertifikatshandle holen   
            fehler = eric.GetHandleToCertificate(out uint handle, out uint serial, config.ZertifikatPfad);
            // As in PruefeTickets, a missing stick is only reported and the PIN status query below
            // still runs.
            if (fehler == eric_fehlercode.ERIC_CRYPT_E_P11_SLOT_EMPTY)
                resultHandler("Es ist kein Sicherheitsstick vorhanden!");
            fehler = eric.GetPinStatus(handle, out uint pinstatus, 0);
            if (fehler != eric_fehlercode.ERIC_OK)
            {
                resultHandler("Status des Sicherheitsmediums konnte nicht ermittelt werden.");
                return;
            }
            switch (pinstatus)
            {
                case (uint)eric_pinstatus.ERIC_PIN_STATUS_BLOCKED:
                    {
                        resultHandler("Das Sicherheitsmedium ist gesperrt.");
                        return;
                    }
                case (uint)eric_pinstatus.ERIC_PIN_STATUS_LAST_RETRY:
                    {
                        resultHandler("Das Sicherheitsmedium wird bei nächster fehlerhafter Passworteingabe gesperrt!!!");
                        return;
                        
                    }
            }
            passwordHandler(out string passwort);
            // An empty password is treated as cancel; nothing has been sent yet at this point.
            if (passwort == "")
            {
                resultHandler("Passworteingabe abgebrochen.");
                return;
            }
            eric_verschluesselungs_parameter chiffrierparameter = new eric_verschluesselungs_parameter()
            {
                version = 2,
                zertfikatHandle = handle,
                abrufCode = null,
                pin = passwort
            };

            // Hier PublicKey holen vom Zertifikat
            eric.GetPublicKey(new eric_verschluesselungs_parameter()
            {
                version = 2,
                abrufCode = null,
                zertfikatHandle = handle,
                pin = passwort
            },
                    out publickey);

            // Unlike PruefeTickets, CreateTH runs only after the PIN is known, because publickey
            // has just been replaced by the key read from the certificate, not the one stored on
            // the record.
            fehler = eric.CreateTH(ergebnisbody,
                "ElsterDatenabholung",
                "ElsterLohnDaten",
                "send-Auth",
                config.Testmarker ? "700000001" : null,
                BraneZo.Helper.ElsterKonstanten.HERSTELLER_ID,
                absender,
                BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND,
                publickey,
                out datenabruf_cert,
                out msg);

            var responselength = 0;
            var lengthPtr = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(lengthPtr, responselength);
            // Sends the ticket request; the answer lands in ergebnisbody for the parsing below.
            fehler = eric.BearbeiteVorgang(datenabruf_cert, fachschema, flags, druckparameter, chiffrierparameter, lengthPtr, out msg, out ergebnisbody);

            if (fehler == eric_fehlercode.ERIC_CRYPT_E_PIN_WRONG)
            {
                resultHandler("PIN falsch - Abbruch!");
                return;
            }

            string serverantwortTransferhandle = "";
            string zitrepPath = null;
            string abholID = "";
            if (fehler == eric_fehlercode.ERIC_OK)
            {
                // fehler from this call gates the fetch; the three extra outputs are discarded.
                fehler = eric.GetErrormessagesFromXMLAnswer(ergebnisbody, out serverantwortTransferhandle, out String i1, out String i2, out String i3);
                
                XmlDocument ergebnis = new XmlDocument();
                ergebnis.LoadXml(ergebnisbody);
                XPathNavigator navigator = ergebnis.CreateNavigator();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(navigator.NameTable);
                nsmgr.AddNamespace("x", "http://www.elster.de/elsterxml/schema/v11");
                // The envelope is still matched with the v11 prefix, while the payload inside
                // carries the v2 default namespace removed on the next line.
                XPathNavigator nav = navigator.SelectSingleNode("//x:DatenTeil/x:Nutzdatenblock/x:Nutzdaten", nsmgr);
                String s1 = nav.InnerXml.Replace(" xmlns=\"http://finkonsens.de/elster/elsterdatenabholung/v2\"", "");
                msg = s1;
                if (fehler == eric_fehlercode.ERIC_OK)
                {
                    // msg now holds the stripped Nutzdaten XML, so the unqualified XPath below can
                    // match.
                    ergebnis.LoadXml(msg);
                    navigator = ergebnis.CreateNavigator();                   
                    // Only the first Id is used; if there is none, the no-data message is reported
                    // and nothing is fetched or saved.
                    XPathNavigator idNode = navigator.SelectSingleNode("//Anfrage/Id");
                    if (idNode != null)
                    {
                        // The id attribute, not the element text, is what the fetch and the
                        // receipt confirmation send back.
                        var id = idNode.GetAttribute("id", "");
                        abholID = idNode.Value;
                        datenabholung = new DatenabholungCType()
                        {
                            version = DatenabholungCTypeVersion.Item17,
                            Item_Typ = new AbholungCType()
                            {
                                id = id
                            }
                        };
                        datenteil = new DatenTeil();
                        nd = new Nutzdatenblock()
                        {
                            NutzdatenHeader = nh,
                            Nutzdaten = new Nutzdaten() { Datenabholung = datenabholung },
                        };
                        datenteil.Nutzdatenblock = new Nutzdatenblock[] { nd };

                        ergebnisbody = ElsterLStBesch.GetSerialized(datenteil);
                        // The same two rewrites as for the first request, in reverse order; the
                        // two strings do not overlap, so the order does not change the result.
                        ergebnisbody = ergebnisbody.Replace("http://www.elster.de/elsterxml/schema/v11", "http://finkonsens.de/elster/elsterdatenabholung/v2");
                        ergebnisbody = ergebnisbody.Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
                        fehler = eric.CreateTH(ergebnisbody,
                            "ElsterDatenabholung",
                            "ElsterLohnDaten",
                            "send-Auth",
                            config.Testmarker ? "700000001" : null,
                            BraneZo.Helper.ElsterKonstanten.HERSTELLER_ID,
                            absender,
                            BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND,
                            publickey,
                            out datenabruf_cert,
                            out msg);

                        fehler = eric.BearbeiteVorgang(datenabruf_cert, fachschema, flags, druckparameter, chiffrierparameter, lengthPtr, out msg, out ergebnisbody);
                       
                        // The answer of the fetch is in the v2 namespace, so Datenpaket is looked
                        // up there.
                        var dekodierung = ElsterLStBesch.XmlGetSingleNode(ergebnisbody, "//Datenpaket", "http://finkonsens.de/elster/elsterdatenabholung/v2");
                        fehler = eric.Dekodiere(chiffrierparameter, dekodierung, out msg);
                        if (fehler == eric_fehlercode.ERIC_OK)
                        {
                            // The decoded protocol is stored and the record is marked done before
                            // SaveChanges, so both are saved together.
                            sendungsprotokoll.ElsterXMLProtokoll = msg;
                            sendungsprotokoll.erledigt = true;
                            try
                            {
                                context.SaveChanges();
                            }
                            catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                            {
                                // Each validation error wraps the previous exception: with errors
                                // A then B, the thrown exception has message B, its inner has A,
                                // and the innermost is the original exception.
                                Exception raise = dbEx;
                                foreach (var validationErrors in dbEx.EntityValidationErrors)
                                {
                                    foreach (var validationError in validationErrors.ValidationErrors)
                                    {
                                        string message = string.Format("{0}:{1}",
                                            validationErrors.Entry.Entity.ToString(),
                                            validationError.ErrorMessage);
                                        // raise a new exception nesting
                                        // the current instance as InnerException
                                        raise = new InvalidOperationException(message, raise);
                                    }
                                }
                                // Throwing here leaves the method before the receipt confirmation
                                // and before the temp file is written.
                                throw raise;
                            }
                            // Confirms receipt with the same id only after the protocol has been
                            // saved, so a failed confirmation still leaves the saved protocol in
                            // place.
                            datenabholung = new DatenabholungCType()
                            {
                                version = DatenabholungCTypeVersion.Item17,
                                Item_Typ = new EmpfangsbestaetigungCType()
                                {
                                    id = id
                                }
                            };
                            datenteil = new DatenTeil();
                            nd = new Nutzdatenblock()
                            {
                                NutzdatenHeader = nh,
                                Nutzdaten = new Nutzdaten() { Datenabholung = datenabholung },
                            };
                            datenteil.Nutzdatenblock = new Nutzdatenblock[] { nd };

                            ergebnisbody = ElsterLStBesch.GetSerialized(datenteil);
                            ergebnisbody = ergebnisbody.Replace("http://www.elster.de/elsterxml/schema/v11", "http://finkonsens.de/elster/elsterdatenabholung/v2");
                            ergebnisbody = ergebnisbody.Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
                            fehler = eric.CreateTH(ergebnisbody,
                                "ElsterDatenabholung",
                                "ElsterLohnDaten",
                                "send-Auth",
                                config.Testmarker ? "700000001" : null,
                                BraneZo.Helper.ElsterKonstanten.HERSTELLER_ID,
                                absender,
                                BraneZo.Helper.ElsterKonstanten.PRODUCT_VERSION_FRONTEND,
                                publickey,
                                out datenabruf_cert,
                                out msg);

                            // This call overwrites ergebnisbody and msg but not the decoded
                            // protocol in the record, which is what the file below receives.
                            fehler = eric.BearbeiteVorgang(datenabruf_cert, fachschema, flags, druckparameter, chiffrierparameter, lengthPtr, out msg, out ergebnisbody);
                            // A failed confirmation is only reported; the record stays marked
                            // erledigt.
                            if (fehler != eric_fehlercode.ERIC_OK)
                            {
                                resultHandler("Empfangsbestätigung fehlgeschlagen.");
                            }
                        } else
                        {
                            resultHandler("Fehler bei Dekodierung.");
                        }
                    }
                    else
                    {
                        resultHandler("Es liegen keine Daten vor. Versuchen Sie es später noch einmal.");
                    }
                }

                // Freed here only; the value read back is not used further.
                responselength = Marshal.ReadInt32(lengthPtr);
                Marshal.FreeHGlobal(lengthPtr);
                // Nullgröße ist ein erlaubter Wert (wenn nämlich nichts übergeben werden soll)
                eric.CloseHandleToCertificate(handle);

                // GetTempPath ends with a directory separator, so plain concatenation works:
                // ticket "ABC123" gives the temp folder plus
                // "elsterXmlProtokollRueckmeldungABC123.xml".
                zitrepPath = System.IO.Path.GetTempPath() + "elsterXmlProtokollRueckmeldung" + sendungsprotokoll.TransferTicket.Trim() + ".xml";
                // An older file for the same ticket is deleted first, so the written file holds
                // only the protocol from the record.
                if (System.IO.File.Exists(zitrepPath))
                {
                    System.IO.File.Delete(zitrepPath);
                }
                // Writes whatever the record holds, which, if no Id came back or decoding failed
                // in this call, is the value the record had before.
                writeXMLStringToFile(sendungsprotokoll.ElsterXMLProtokoll, zitrepPath, "UTF-8");
            }
            // Null when the first request did not return ERIC_OK, otherwise the temp file path.
            protokolldatei = zitrepPath;

            Eric.CloseEric();
        }

        /// <summary>
        /// Progress callback shape: a numeric value and a text.
        /// </summary>
        public delegate void delegateHandleProgress(int value, string text);

        /// <summary>
        /// Callback for user-facing status and error text, as used for every outcome above.
        /// </summary>
        public delegate void delegateHandleResult(string resultText);

        /// <summary>
        /// Password callback; the fetch methods treat an empty string returned through passwd as a
        /// cancel.
        /// </summary>
        public delegate void delegateHandlePassword(out String passwd);
    }
}
