using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using BraneZo.EricModule;

// 
// Lohnsteuerbescheinigung und ihre Teile, im Stil des von xsd erzeugten Codes (Generated.cs).
// Der Namespace ist ein Platzhalter, den der Controller nach dem Serialisieren je Steuerjahr ersetzt.
// 


namespace BraneZo.XmlDefs.Basis {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema", IsNullable=false)]
    public class Lohnsteuerbescheinigung {
        
        private LohnsteuerbescheinigungAnweisung anweisungField;
        
        private PersonAllgemein allgemeinField;
        
        private LohnsteuerbescheinigungDauer dauerField;
        
        private BesteuerungsmerkmaleELStAM[] besteuerungsmerkmaleField;
        
        private Besteuerungsgrundlagen besteuerungsgrundlagenField;
        
        private LohnsteuerbescheinigungVersion versionField;
        
        private LohnsteuerbescheinigungArt artField;

        public LohnsteuerbescheinigungAnweisung Anweisung
        {
            get
            {
                return this.anweisungField;
            }
            set
            {
                this.anweisungField = value;
            }
        }

        public PersonAllgemein Allgemein
        {
            get
            {
                return this.allgemeinField;
            }
            set
            {
                this.allgemeinField = value;
            }
        }

        public LohnsteuerbescheinigungDauer Dauer
        {
            get
            {
                return this.dauerField;
            }
            set
            {
                this.dauerField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("ELStAM", IsNullable=false)]
        public BesteuerungsmerkmaleELStAM[] Besteuerungsmerkmale
        {
            get
            {
                return this.besteuerungsmerkmaleField;
            }
            set
            {
                this.besteuerungsmerkmaleField = value;
            }
        }

        public Besteuerungsgrundlagen Besteuerungsgrundlagen
        {
            get
            {
                return this.besteuerungsgrundlagenField;
            }
            set
            {
                this.besteuerungsgrundlagenField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LohnsteuerbescheinigungVersion version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LohnsteuerbescheinigungArt art
        {
            get
            {
                return this.artField;
            }
            set
            {
                this.artField = value;
            }
        }

        // Ab hier die eigenen Regeln des Programms; nichts davon gehört zum Schema.

        /// <summary>
        /// Prüft eine Steuer-Identifikationsnummer (der Controller übergibt die ERiC-Prüfung);
        /// ERIC_OK heißt gültig.
        /// </summary>
        public delegate eric_fehlercode delegateCheckSteuerID(string steuerId);

        /// <summary>
        /// Wird vom Controller vor den check-Aufrufen gesetzt; check prüft jede angegebene IdNr darüber.
        /// </summary>
        public static delegateCheckSteuerID checkSteuerIdHandler;

        private bool checkIfSteuerIdentIsGivenField;

        private string customMessageField;

        private List<string> fehlerField = new List<string>();

        /// <summary>
        /// Bei true ist eine fehlende IdNr ein Fehler; ohne Aufteilung der Bescheinigungen ohne IdNr
        /// setzt der Controller true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckIfSteuerIdentIsGiven
        {
            get
            {
                return this.checkIfSteuerIdentIsGivenField;
            }
            set
            {
                this.checkIfSteuerIdentIsGivenField = value;
            }
        }

        /// <summary>
        /// Ein vom Controller gesetzter Grund (z.B. kein Bundesland ermittelt); ist er gesetzt,
        /// schlägt check immer fehl und Fehlermeldungen nennt ihn.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string CustomMessage
        {
            get
            {
                return this.customMessageField;
            }
            set
            {
                this.customMessageField = value;
            }
        }

        /// <summary>
        /// Prüft die Bescheinigung vor der Übergabe an ERiC: gesetzte CustomMessage, fehlende IdNr
        /// (nur bei CheckIfSteuerIdentIsGiven), von checkSteuerIdHandler abgelehnte IdNr. Die Regeln
        /// gelten für Test- und Echtfälle gleich (testmarker ändert nichts).
        /// </summary>
        /// <returns>true, wenn kein Fehler gefunden wurde; sonst liefert Fehlermeldungen die Gründe.</returns>
        public bool check(bool testmarker)
        {
            this.fehlerField.Clear();
            if (!string.IsNullOrEmpty(this.CustomMessage))
            {
                this.fehlerField.Add(this.CustomMessage);
            }
            string idNr = this.Allgemein == null ? null : this.Allgemein.IdNr;
            if (string.IsNullOrWhiteSpace(idNr))
            {
                if (this.CheckIfSteuerIdentIsGiven)
                {
                    this.fehlerField.Add("Die Steuer-Identifikationsnummer fehlt.");
                }
            }
            else
            {
                eric_fehlercode ret = checkSteuerIdHandler(idNr.Trim());
                if (ret != eric_fehlercode.ERIC_OK)
                {
                    this.fehlerField.Add("Die Steuer-Identifikationsnummer " + idNr.Trim() + " ist ungültig (" + ret + ").");
                }
            }
            return this.fehlerField.Count == 0;
        }

        /// <summary>
        /// Die Fehler des letzten check-Aufrufs, eine Zeile je Fehler mit der Personalnummer
        /// (Ordnungsmerkmal) davor; leer, wenn keiner gefunden wurde.
        /// </summary>
        public string Fehlermeldungen()
        {
            string ordnungsmerkmal = this.Allgemein == null ? "" : this.Allgemein.Ordnungsmerkmal;
            StringBuilder sb = new StringBuilder();
            foreach (string fehler in this.fehlerField)
            {
                sb.Append("Mitarbeiter " + ordnungsmerkmal + ": " + fehler + "\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Wandelt eine Monatsangabe ("1" bis "12", auch zweistellig) in den Schematyp um; wirft
        /// bei allem anderen eine Ausnahme (die Aufrufer fangen sie).
        /// </summary>
        public static AllgDatum_MMSType getAllgDatum_MMSType(string mm)
        {
            int monat = int.Parse(mm.Trim());
            if (monat < 1 || monat > 12)
            {
                throw new ArgumentOutOfRangeException("mm", mm, "Monat 01 bis 12 erwartet.");
            }
            return (AllgDatum_MMSType)(monat - 1);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum LohnsteuerbescheinigungVersion {
        
        [System.Xml.Serialization.XmlEnumAttribute("201601")]
        Item201601,
        
        [System.Xml.Serialization.XmlEnumAttribute("201701")]
        Item201701,
        
        [System.Xml.Serialization.XmlEnumAttribute("201801")]
        Item201801,
        
        [System.Xml.Serialization.XmlEnumAttribute("201901")]
        Item201901,
        
        [System.Xml.Serialization.XmlEnumAttribute("202001")]
        Item202001,
        
        [System.Xml.Serialization.XmlEnumAttribute("202101")]
        Item202101,
        
        [System.Xml.Serialization.XmlEnumAttribute("202201")]
        Item202201,
        
        [System.Xml.Serialization.XmlEnumAttribute("202301")]
        Item202301,
        
        [System.Xml.Serialization.XmlEnumAttribute("202401")]
        Item202401,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum LohnsteuerbescheinigungArt {
        
        ELStAM,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class LohnsteuerbescheinigungAnweisung {
        
        private string kmIdField;
        
        private string refKmIdField;
        
        private LohnsteuerbescheinigungAnweisungArt artField;

        public string KmId
        {
            get
            {
                return this.kmIdField;
            }
            set
            {
                this.kmIdField = value;
            }
        }

        public string RefKmId
        {
            get
            {
                return this.refKmIdField;
            }
            set
            {
                this.refKmIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LohnsteuerbescheinigungAnweisungArt art
        {
            get
            {
                return this.artField;
            }
            set
            {
                this.artField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum LohnsteuerbescheinigungAnweisungArt {
        
        Neu,
        
        Korrektur,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class LohnsteuerbescheinigungDauer {
        
        private string anfangField;
        
        private string endeField;
        
        private LohnsteuerbescheinigungJahr jahrField;

        public string Anfang
        {
            get
            {
                return this.anfangField;
            }
            set
            {
                this.anfangField = value;
            }
        }

        public string Ende
        {
            get
            {
                return this.endeField;
            }
            set
            {
                this.endeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LohnsteuerbescheinigungJahr jahr
        {
            get
            {
                return this.jahrField;
            }
            set
            {
                this.jahrField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum LohnsteuerbescheinigungJahr {
        
        [System.Xml.Serialization.XmlEnumAttribute("2016")]
        Item2016,
        
        [System.Xml.Serialization.XmlEnumAttribute("2017")]
        Item2017,
        
        [System.Xml.Serialization.XmlEnumAttribute("2018")]
        Item2018,
        
        [System.Xml.Serialization.XmlEnumAttribute("2019")]
        Item2019,
        
        [System.Xml.Serialization.XmlEnumAttribute("2020")]
        Item2020,
        
        [System.Xml.Serialization.XmlEnumAttribute("2021")]
        Item2021,
        
        [System.Xml.Serialization.XmlEnumAttribute("2022")]
        Item2022,
        
        [System.Xml.Serialization.XmlEnumAttribute("2023")]
        Item2023,
        
        [System.Xml.Serialization.XmlEnumAttribute("2024")]
        Item2024,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class PersonAllgemein {
        
        private string idNrField;
        
        private string eTINField;
        
        private string ordnungsmerkmalField;
        
        private Person personField;

        public string IdNr
        {
            get
            {
                return this.idNrField;
            }
            set
            {
                this.idNrField = value;
            }
        }

        public string ETIN
        {
            get
            {
                return this.eTINField;
            }
            set
            {
                this.eTINField = value;
            }
        }

        public string Ordnungsmerkmal
        {
            get
            {
                return this.ordnungsmerkmalField;
            }
            set
            {
                this.ordnungsmerkmalField = value;
            }
        }

        public Person Person
        {
            get
            {
                return this.personField;
            }
            set
            {
                this.personField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class PersonFamilienname {
        
        private object[] itemsField;
        
        private ItemsChoiceType[] itemsElementNameField;
        
        private string titelField;

        [System.Xml.Serialization.XmlElementAttribute("Name", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Vorname", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }

        public string Titel
        {
            get
            {
                return this.titelField;
            }
            set
            {
                this.titelField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum ItemsChoiceType {
        
        Name,
        
        Vorname,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class PersonGeburtsname {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum PersonGeschlecht {
        
        M,
        
        W,
        
        X,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class AuslandsPLZ {
        
        private string laenderkennzeichenField;
        
        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string laenderkennzeichen
        {
            get
            {
                return this.laenderkennzeichenField;
            }
            set
            {
                this.laenderkennzeichenField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class BesteuerungsmerkmaleELStAM {
        
        private BesteuerungsmerkmaleELStAMSteuerklasse steuerklasseField;
        
        private BesteuerungsmerkmaleELStAMKinder kinderField;
        
        private BesteuerungsmerkmaleELStAMKirchensteuerabzug kirchensteuerabzugField;
        
        private lstb_BesteuerungsmerkmaleCTypeELStAMSteuerfreibetrag steuerfreibetragField;
        
        private lstb_BesteuerungsmerkmaleCTypeELStAMHinzurechnungsbetrag hinzurechnungsbetragField;
        
        private System.DateTime gueltig_abField;

        public BesteuerungsmerkmaleELStAMSteuerklasse Steuerklasse
        {
            get
            {
                return this.steuerklasseField;
            }
            set
            {
                this.steuerklasseField = value;
            }
        }

        public BesteuerungsmerkmaleELStAMKinder Kinder
        {
            get
            {
                return this.kinderField;
            }
            set
            {
                this.kinderField = value;
            }
        }

        public BesteuerungsmerkmaleELStAMKirchensteuerabzug Kirchensteuerabzug
        {
            get
            {
                return this.kirchensteuerabzugField;
            }
            set
            {
                this.kirchensteuerabzugField = value;
            }
        }

        public lstb_BesteuerungsmerkmaleCTypeELStAMSteuerfreibetrag Steuerfreibetrag
        {
            get
            {
                return this.steuerfreibetragField;
            }
            set
            {
                this.steuerfreibetragField = value;
            }
        }

        public lstb_BesteuerungsmerkmaleCTypeELStAMHinzurechnungsbetrag Hinzurechnungsbetrag
        {
            get
            {
                return this.hinzurechnungsbetragField;
            }
            set
            {
                this.hinzurechnungsbetragField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="date")]
        public System.DateTime gueltig_ab
        {
            get
            {
                return this.gueltig_abField;
            }
            set
            {
                this.gueltig_abField = value;
            }
        }

        /// <summary>
        /// Konfession des Mitarbeiters aus dem Kürzel der Lohndaten ("ev", "rk", ...); aus dem
        /// zusammengesetzten Feld "ev/rk" zählt der Teil vor dem "/". null, wenn keine
        /// Konfession angegeben ist ("--", leer) oder das Kürzel unbekannt ist.
        /// </summary>
        public static AllgKonfessionSType? KonfessionMitarbeiter(string konfession)
        {
            return Konfession(konfession, 0);
        }

        /// <summary>
        /// Konfession des Ehegatten aus dem zusammengesetzten Feld "ev/rk" (der Teil nach dem "/");
        /// null, wenn es keinen gibt oder er keine Konfession nennt.
        /// </summary>
        public static AllgKonfessionSType? KonfessionEhegatte(string konfession)
        {
            return Konfession(konfession, 1);
        }

        private static AllgKonfessionSType? Konfession(string konfession, int teil)
        {
            if (konfession == null)
            {
                return null;
            }
            string[] teile = konfession.Split('/');
            if (teile.Length <= teil)
            {
                return null;
            }
            string kuerzel = teile[teil].Trim();
            foreach (AllgKonfessionSType k in Enum.GetValues(typeof(AllgKonfessionSType)))
            {
                if (string.Equals(k.ToString(), kuerzel, StringComparison.OrdinalIgnoreCase))
                {
                    return k;
                }
            }
            return null;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class BesteuerungsmerkmaleELStAMSteuerklasse {
        
        private decimal faktorField;
        
        private bool faktorFieldSpecified;
        
        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal faktor
        {
            get
            {
                return this.faktorField;
            }
            set
            {
                this.faktorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool faktorSpecified
        {
            get
            {
                return this.faktorFieldSpecified;
            }
            set
            {
                this.faktorFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class BesteuerungsmerkmaleELStAMKinder {
        
        private decimal valueField;

        [System.Xml.Serialization.XmlTextAttribute()]
        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class BesteuerungsmerkmaleELStAMKirchensteuerabzug {
        
        private AllgKonfessionSType konfessionField;
        
        private AllgKonfessionSType ehegkonfessionField;
        
        private bool ehegkonfessionFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AllgKonfessionSType konfession
        {
            get
            {
                return this.konfessionField;
            }
            set
            {
                this.konfessionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AllgKonfessionSType ehegkonfession
        {
            get
            {
                return this.ehegkonfessionField;
            }
            set
            {
                this.ehegkonfessionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ehegkonfessionSpecified
        {
            get
            {
                return this.ehegkonfessionFieldSpecified;
            }
            set
            {
                this.ehegkonfessionFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum AllgKonfessionSType {
        
        ak,
        
        ev,
        
        fa,
        
        fb,
        
        fg,
        
        fm,
        
        fr,
        
        fs,
        
        ib,
        
        ih,
        
        il,
        
        @is,
        
        iw,
        
        jd,
        
        jh,
        
        lt,
        
        rf,
        
        rk,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class lstb_BesteuerungsmerkmaleCTypeELStAMSteuerfreibetrag {
        
        private string jahrField;
        
        private string monatField;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string jahr
        {
            get
            {
                return this.jahrField;
            }
            set
            {
                this.jahrField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string monat
        {
            get
            {
                return this.monatField;
            }
            set
            {
                this.monatField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class lstb_BesteuerungsmerkmaleCTypeELStAMHinzurechnungsbetrag {
        
        private string jahrField;
        
        private string monatField;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string jahr
        {
            get
            {
                return this.jahrField;
            }
            set
            {
                this.jahrField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string monat
        {
            get
            {
                return this.monatField;
            }
            set
            {
                this.monatField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class Besteuerungsgrundlagen {
        
        private Arbeitgeber arbeitgeberField;
        
        private string grossbuchstabenField;
        
        private string anzahlUField;
        
        private decimal bruttoArbLohnField;
        
        private decimal lSteuerField;
        
        private decimal soliField;
        
        private decimal arbnKiSteuerField;
        
        private bool arbnKiSteuerFieldSpecified;
        
        private decimal ehegKiSteuerField;
        
        private bool ehegKiSteuerFieldSpecified;
        
        private Versorgungsbezuege[] vBezField;
        
        private ErmStVBezMKalJahr[] ermStVBezMKalJahrField;
        
        private decimal ermStBetrMKalJahrField;
        
        private bool ermStBetrMKalJahrFieldSpecified;
        
        private decimal lSteuerMKalJahrField;
        
        private bool lSteuerMKalJahrFieldSpecified;
        
        private decimal soliMKalJahrField;
        
        private bool soliMKalJahrFieldSpecified;
        
        private decimal kiSteuerArbnMKalJahrField;
        
        private bool kiSteuerArbnMKalJahrFieldSpecified;
        
        private decimal kiSteuerEhegMKalJahrField;
        
        private bool kiSteuerEhegMKalJahrFieldSpecified;
        
        private decimal kurzArbGeldField;
        
        private bool kurzArbGeldFieldSpecified;
        
        private decimal stFreiArbLohnDBAField;
        
        private bool stFreiArbLohnDBAFieldSpecified;
        
        private decimal stFreiArbLohnATEField;
        
        private bool stFreiArbLohnATEFieldSpecified;
        
        private decimal stFreiArbgLeistgField;
        
        private bool stFreiArbgLeistgFieldSpecified;
        
        private decimal pauschArbgLeistgField;
        
        private bool pauschArbgLeistgFieldSpecified;
        
        private decimal stPflichtArbLohnMKalJahrField;
        
        private bool stPflichtArbLohnMKalJahrFieldSpecified;
        
        private decimal stFreiVerpflegField;
        
        private bool stFreiVerpflegFieldSpecified;
        
        private decimal stFreiDopHaushaltField;
        
        private bool stFreiDopHaushaltFieldSpecified;
        
        private decimal arbgAnteilRenVersField;
        
        private bool arbgAnteilRenVersFieldSpecified;
        
        private decimal arbgAnteilBerufsVersField;
        
        private bool arbgAnteilBerufsVersFieldSpecified;
        
        private decimal arbnAnteilRenVersField;
        
        private bool arbnAnteilRenVersFieldSpecified;
        
        private decimal arbnAnteilBerufsVersField;
        
        private bool arbnAnteilBerufsVersFieldSpecified;
        
        private decimal stFreiGeKrankVersField;
        
        private bool stFreiGeKrankVersFieldSpecified;
        
        private decimal stFreiPrKrankVersField;
        
        private bool stFreiPrKrankVersFieldSpecified;
        
        private decimal stFreiGePflegeVersField;
        
        private bool stFreiGePflegeVersFieldSpecified;
        
        private decimal arbnAnteilKrankVersField;
        
        private bool arbnAnteilKrankVersFieldSpecified;
        
        private decimal arbnAnteilPflegVersField;
        
        private bool arbnAnteilPflegVersFieldSpecified;
        
        private decimal arbnAnteilArblVersField;
        
        private bool arbnAnteilArblVersFieldSpecified;
        
        private decimal beitrPrKrankVersField;
        
        private bool beitrPrKrankVersFieldSpecified;
        
        private decimal ausgezKinderGeldField;
        
        private bool ausgezKinderGeldFieldSpecified;
        
        private decimal freibetragDbaTuerkeiField;
        
        private bool freibetragDbaTuerkeiFieldSpecified;
        
        private decimal arbgAnteilZusatzVersField;
        
        private bool arbgAnteilZusatzVersFieldSpecified;
        
        private decimal arbnAnteilZusatzVersField;
        
        private bool arbnAnteilZusatzVersFieldSpecified;

        public Arbeitgeber Arbeitgeber
        {
            get
            {
                return this.arbeitgeberField;
            }
            set
            {
                this.arbeitgeberField = value;
            }
        }

        public string Grossbuchstaben
        {
            get
            {
                return this.grossbuchstabenField;
            }
            set
            {
                this.grossbuchstabenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string AnzahlU
        {
            get
            {
                return this.anzahlUField;
            }
            set
            {
                this.anzahlUField = value;
            }
        }

        public decimal BruttoArbLohn
        {
            get
            {
                return this.bruttoArbLohnField;
            }
            set
            {
                this.bruttoArbLohnField = value;
            }
        }

        public decimal LSteuer
        {
            get
            {
                return this.lSteuerField;
            }
            set
            {
                this.lSteuerField = value;
            }
        }

        public decimal Soli
        {
            get
            {
                return this.soliField;
            }
            set
            {
                this.soliField = value;
            }
        }

        public decimal ArbnKiSteuer
        {
            get
            {
                return this.arbnKiSteuerField;
            }
            set
            {
                this.arbnKiSteuerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnKiSteuerSpecified
        {
            get
            {
                return this.arbnKiSteuerFieldSpecified;
            }
            set
            {
                this.arbnKiSteuerFieldSpecified = value;
            }
        }

        public decimal EhegKiSteuer
        {
            get
            {
                return this.ehegKiSteuerField;
            }
            set
            {
                this.ehegKiSteuerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EhegKiSteuerSpecified
        {
            get
            {
                return this.ehegKiSteuerFieldSpecified;
            }
            set
            {
                this.ehegKiSteuerFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("VBez")]
        public Versorgungsbezuege[] VBez
        {
            get
            {
                return this.vBezField;
            }
            set
            {
                this.vBezField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ErmStVBezMKalJahr")]
        public ErmStVBezMKalJahr[] ErmStVBezMKalJahr
        {
            get
            {
                return this.ermStVBezMKalJahrField;
            }
            set
            {
                this.ermStVBezMKalJahrField = value;
            }
        }

        public decimal ErmStBetrMKalJahr
        {
            get
            {
                return this.ermStBetrMKalJahrField;
            }
            set
            {
                this.ermStBetrMKalJahrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ErmStBetrMKalJahrSpecified
        {
            get
            {
                return this.ermStBetrMKalJahrFieldSpecified;
            }
            set
            {
                this.ermStBetrMKalJahrFieldSpecified = value;
            }
        }

        public decimal LSteuerMKalJahr
        {
            get
            {
                return this.lSteuerMKalJahrField;
            }
            set
            {
                this.lSteuerMKalJahrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LSteuerMKalJahrSpecified
        {
            get
            {
                return this.lSteuerMKalJahrFieldSpecified;
            }
            set
            {
                this.lSteuerMKalJahrFieldSpecified = value;
            }
        }

        public decimal SoliMKalJahr
        {
            get
            {
                return this.soliMKalJahrField;
            }
            set
            {
                this.soliMKalJahrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SoliMKalJahrSpecified
        {
            get
            {
                return this.soliMKalJahrFieldSpecified;
            }
            set
            {
                this.soliMKalJahrFieldSpecified = value;
            }
        }

        public decimal KiSteuerArbnMKalJahr
        {
            get
            {
                return this.kiSteuerArbnMKalJahrField;
            }
            set
            {
                this.kiSteuerArbnMKalJahrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KiSteuerArbnMKalJahrSpecified
        {
            get
            {
                return this.kiSteuerArbnMKalJahrFieldSpecified;
            }
            set
            {
                this.kiSteuerArbnMKalJahrFieldSpecified = value;
            }
        }

        public decimal KiSteuerEhegMKalJahr
        {
            get
            {
                return this.kiSteuerEhegMKalJahrField;
            }
            set
            {
                this.kiSteuerEhegMKalJahrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KiSteuerEhegMKalJahrSpecified
        {
            get
            {
                return this.kiSteuerEhegMKalJahrFieldSpecified;
            }
            set
            {
                this.kiSteuerEhegMKalJahrFieldSpecified = value;
            }
        }

        public decimal KurzArbGeld
        {
            get
            {
                return this.kurzArbGeldField;
            }
            set
            {
                this.kurzArbGeldField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KurzArbGeldSpecified
        {
            get
            {
                return this.kurzArbGeldFieldSpecified;
            }
            set
            {
                this.kurzArbGeldFieldSpecified = value;
            }
        }

        public decimal StFreiArbLohnDBA
        {
            get
            {
                return this.stFreiArbLohnDBAField;
            }
            set
            {
                this.stFreiArbLohnDBAField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiArbLohnDBASpecified
        {
            get
            {
                return this.stFreiArbLohnDBAFieldSpecified;
            }
            set
            {
                this.stFreiArbLohnDBAFieldSpecified = value;
            }
        }

        public decimal StFreiArbLohnATE
        {
            get
            {
                return this.stFreiArbLohnATEField;
            }
            set
            {
                this.stFreiArbLohnATEField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiArbLohnATESpecified
        {
            get
            {
                return this.stFreiArbLohnATEFieldSpecified;
            }
            set
            {
                this.stFreiArbLohnATEFieldSpecified = value;
            }
        }

        public decimal StFreiArbgLeistg
        {
            get
            {
                return this.stFreiArbgLeistgField;
            }
            set
            {
                this.stFreiArbgLeistgField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiArbgLeistgSpecified
        {
            get
            {
                return this.stFreiArbgLeistgFieldSpecified;
            }
            set
            {
                this.stFreiArbgLeistgFieldSpecified = value;
            }
        }

        public decimal PauschArbgLeistg
        {
            get
            {
                return this.pauschArbgLeistgField;
            }
            set
            {
                this.pauschArbgLeistgField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PauschArbgLeistgSpecified
        {
            get
            {
                return this.pauschArbgLeistgFieldSpecified;
            }
            set
            {
                this.pauschArbgLeistgFieldSpecified = value;
            }
        }

        public decimal StPflichtArbLohnMKalJahr
        {
            get
            {
                return this.stPflichtArbLohnMKalJahrField;
            }
            set
            {
                this.stPflichtArbLohnMKalJahrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StPflichtArbLohnMKalJahrSpecified
        {
            get
            {
                return this.stPflichtArbLohnMKalJahrFieldSpecified;
            }
            set
            {
                this.stPflichtArbLohnMKalJahrFieldSpecified = value;
            }
        }

        public decimal StFreiVerpfleg
        {
            get
            {
                return this.stFreiVerpflegField;
            }
            set
            {
                this.stFreiVerpflegField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiVerpflegSpecified
        {
            get
            {
                return this.stFreiVerpflegFieldSpecified;
            }
            set
            {
                this.stFreiVerpflegFieldSpecified = value;
            }
        }

        public decimal StFreiDopHaushalt
        {
            get
            {
                return this.stFreiDopHaushaltField;
            }
            set
            {
                this.stFreiDopHaushaltField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiDopHaushaltSpecified
        {
            get
            {
                return this.stFreiDopHaushaltFieldSpecified;
            }
            set
            {
                this.stFreiDopHaushaltFieldSpecified = value;
            }
        }

        public decimal ArbgAnteilRenVers
        {
            get
            {
                return this.arbgAnteilRenVersField;
            }
            set
            {
                this.arbgAnteilRenVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbgAnteilRenVersSpecified
        {
            get
            {
                return this.arbgAnteilRenVersFieldSpecified;
            }
            set
            {
                this.arbgAnteilRenVersFieldSpecified = value;
            }
        }

        public decimal ArbgAnteilBerufsVers
        {
            get
            {
                return this.arbgAnteilBerufsVersField;
            }
            set
            {
                this.arbgAnteilBerufsVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbgAnteilBerufsVersSpecified
        {
            get
            {
                return this.arbgAnteilBerufsVersFieldSpecified;
            }
            set
            {
                this.arbgAnteilBerufsVersFieldSpecified = value;
            }
        }

        public decimal ArbnAnteilRenVers
        {
            get
            {
                return this.arbnAnteilRenVersField;
            }
            set
            {
                this.arbnAnteilRenVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnAnteilRenVersSpecified
        {
            get
            {
                return this.arbnAnteilRenVersFieldSpecified;
            }
            set
            {
                this.arbnAnteilRenVersFieldSpecified = value;
            }
        }

        public decimal ArbnAnteilBerufsVers
        {
            get
            {
                return this.arbnAnteilBerufsVersField;
            }
            set
            {
                this.arbnAnteilBerufsVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnAnteilBerufsVersSpecified
        {
            get
            {
                return this.arbnAnteilBerufsVersFieldSpecified;
            }
            set
            {
                this.arbnAnteilBerufsVersFieldSpecified = value;
            }
        }

        public decimal StFreiGeKrankVers
        {
            get
            {
                return this.stFreiGeKrankVersField;
            }
            set
            {
                this.stFreiGeKrankVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiGeKrankVersSpecified
        {
            get
            {
                return this.stFreiGeKrankVersFieldSpecified;
            }
            set
            {
                this.stFreiGeKrankVersFieldSpecified = value;
            }
        }

        public decimal StFreiPrKrankVers
        {
            get
            {
                return this.stFreiPrKrankVersField;
            }
            set
            {
                this.stFreiPrKrankVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiPrKrankVersSpecified
        {
            get
            {
                return this.stFreiPrKrankVersFieldSpecified;
            }
            set
            {
                this.stFreiPrKrankVersFieldSpecified = value;
            }
        }

        public decimal StFreiGePflegeVers
        {
            get
            {
                return this.stFreiGePflegeVersField;
            }
            set
            {
                this.stFreiGePflegeVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StFreiGePflegeVersSpecified
        {
            get
            {
                return this.stFreiGePflegeVersFieldSpecified;
            }
            set
            {
                this.stFreiGePflegeVersFieldSpecified = value;
            }
        }

        public decimal ArbnAnteilKrankVers
        {
            get
            {
                return this.arbnAnteilKrankVersField;
            }
            set
            {
                this.arbnAnteilKrankVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnAnteilKrankVersSpecified
        {
            get
            {
                return this.arbnAnteilKrankVersFieldSpecified;
            }
            set
            {
                this.arbnAnteilKrankVersFieldSpecified = value;
            }
        }

        public decimal ArbnAnteilPflegVers
        {
            get
            {
                return this.arbnAnteilPflegVersField;
            }
            set
            {
                this.arbnAnteilPflegVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnAnteilPflegVersSpecified
        {
            get
            {
                return this.arbnAnteilPflegVersFieldSpecified;
            }
            set
            {
                this.arbnAnteilPflegVersFieldSpecified = value;
            }
        }

        public decimal ArbnAnteilArblVers
        {
            get
            {
                return this.arbnAnteilArblVersField;
            }
            set
            {
                this.arbnAnteilArblVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnAnteilArblVersSpecified
        {
            get
            {
                return this.arbnAnteilArblVersFieldSpecified;
            }
            set
            {
                this.arbnAnteilArblVersFieldSpecified = value;
            }
        }

        public decimal BeitrPrKrankVers
        {
            get
            {
                return this.beitrPrKrankVersField;
            }
            set
            {
                this.beitrPrKrankVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BeitrPrKrankVersSpecified
        {
            get
            {
                return this.beitrPrKrankVersFieldSpecified;
            }
            set
            {
                this.beitrPrKrankVersFieldSpecified = value;
            }
        }

        public decimal AusgezKinderGeld
        {
            get
            {
                return this.ausgezKinderGeldField;
            }
            set
            {
                this.ausgezKinderGeldField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AusgezKinderGeldSpecified
        {
            get
            {
                return this.ausgezKinderGeldFieldSpecified;
            }
            set
            {
                this.ausgezKinderGeldFieldSpecified = value;
            }
        }

        public decimal FreibetragDbaTuerkei
        {
            get
            {
                return this.freibetragDbaTuerkeiField;
            }
            set
            {
                this.freibetragDbaTuerkeiField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FreibetragDbaTuerkeiSpecified
        {
            get
            {
                return this.freibetragDbaTuerkeiFieldSpecified;
            }
            set
            {
                this.freibetragDbaTuerkeiFieldSpecified = value;
            }
        }

        public decimal ArbgAnteilZusatzVers
        {
            get
            {
                return this.arbgAnteilZusatzVersField;
            }
            set
            {
                this.arbgAnteilZusatzVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbgAnteilZusatzVersSpecified
        {
            get
            {
                return this.arbgAnteilZusatzVersFieldSpecified;
            }
            set
            {
                this.arbgAnteilZusatzVersFieldSpecified = value;
            }
        }

        public decimal ArbnAnteilZusatzVers
        {
            get
            {
                return this.arbnAnteilZusatzVersField;
            }
            set
            {
                this.arbnAnteilZusatzVersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArbnAnteilZusatzVersSpecified
        {
            get
            {
                return this.arbnAnteilZusatzVersFieldSpecified;
            }
            set
            {
                this.arbnAnteilZusatzVersFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class Arbeitgeber {
        
        private string arbGNameField;
        
        private ArbeitgeberAdresse adresseField;
        
        private string arbGStNrField;
        
        private string arbGFANrField;
        
        private string arbGFANameField;

        public string ArbGName
        {
            get
            {
                return this.arbGNameField;
            }
            set
            {
                this.arbGNameField = value;
            }
        }

        public ArbeitgeberAdresse Adresse
        {
            get
            {
                return this.adresseField;
            }
            set
            {
                this.adresseField = value;
            }
        }

        public string ArbGStNr
        {
            get
            {
                return this.arbGStNrField;
            }
            set
            {
                this.arbGStNrField = value;
            }
        }

        public string ArbGFANr
        {
            get
            {
                return this.arbGFANrField;
            }
            set
            {
                this.arbGFANrField = value;
            }
        }

        public string ArbGFAName
        {
            get
            {
                return this.arbGFANameField;
            }
            set
            {
                this.arbGFANameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class ArbeitgeberAdresse {
        
        private object[] itemsField;
        
        private ItemsArbeitgeberAdresse[] itemsElementNameField;

        [System.Xml.Serialization.XmlElementAttribute("AuslandsPLZ", typeof(AuslandsPLZ))]
        [System.Xml.Serialization.XmlElementAttribute("HNrZusatz", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Hausnummer", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Ort", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("PLZ", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Str", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsArbeitgeberAdresse[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum ItemsArbeitgeberAdresse {
        
        AuslandsPLZ,
        
        HNrZusatz,
        
        Hausnummer,
        
        Ort,
        
        PLZ,
        
        Str,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class Versorgungsbezuege {
        
        private string jahrField;
        
        private decimal bmgfreibetragField;
        
        private decimal einmversbezugField;
        
        private bool einmversbezugFieldSpecified;
        
        private AllgDatum_MMSType beginnField;
        
        private bool beginnFieldSpecified;
        
        private AllgDatum_MMSType endeField;
        
        private bool endeFieldSpecified;
        
        private decimal valueField;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="gYear")]
        public string jahr
        {
            get
            {
                return this.jahrField;
            }
            set
            {
                this.jahrField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal bmgfreibetrag
        {
            get
            {
                return this.bmgfreibetragField;
            }
            set
            {
                this.bmgfreibetragField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal einmversbezug
        {
            get
            {
                return this.einmversbezugField;
            }
            set
            {
                this.einmversbezugField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool einmversbezugSpecified
        {
            get
            {
                return this.einmversbezugFieldSpecified;
            }
            set
            {
                this.einmversbezugFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AllgDatum_MMSType beginn
        {
            get
            {
                return this.beginnField;
            }
            set
            {
                this.beginnField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool beginnSpecified
        {
            get
            {
                return this.beginnFieldSpecified;
            }
            set
            {
                this.beginnFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AllgDatum_MMSType ende
        {
            get
            {
                return this.endeField;
            }
            set
            {
                this.endeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool endeSpecified
        {
            get
            {
                return this.endeFieldSpecified;
            }
            set
            {
                this.endeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class ErmStVBezMKalJahr {
        
        private string jahrField;
        
        private decimal valueField;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="gYear")]
        public string jahr
        {
            get
            {
                return this.jahrField;
            }
            set
            {
                this.jahrField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public enum AllgDatum_MMSType {
        
        [System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,
        
        [System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02,
        
        [System.Xml.Serialization.XmlEnumAttribute("03")]
        Item03,
        
        [System.Xml.Serialization.XmlEnumAttribute("04")]
        Item04,
        
        [System.Xml.Serialization.XmlEnumAttribute("05")]
        Item05,
        
        [System.Xml.Serialization.XmlEnumAttribute("06")]
        Item06,
        
        [System.Xml.Serialization.XmlEnumAttribute("07")]
        Item07,
        
        [System.Xml.Serialization.XmlEnumAttribute("08")]
        Item08,
        
        [System.Xml.Serialization.XmlEnumAttribute("09")]
        Item09,
        
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        Item11,
        
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Item12,
    }
}
