using System.Xml.Serialization;

// 
// NutzdatenHeader, Nutzdaten und Datenabholung, im Stil des von xsd erzeugten Codes (Generated.cs).
// Header und Nutzdaten haben wie DatenTeil und Nutzdatenblock keinen Namespace; die Datenabholung wird
// mit v11 geschrieben. HoleProtokoll schreibt sie nach dem Serialisieren auf den Namespace der Datenabholung
// um, PruefeTickets sendet sie unverändert in v11.
// 


namespace BraneZo.XmlDefs.Basis {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NutzdatenHeader {
        
        private string nutzdatenTicketField;
        
        private NDH_Empfaenger empfaengerField;
        
        private NDH_HerstellerCType herstellerField;
        
        private string datenLieferantField;
        
        private NDH_ZusatzCType zusatzField;
        
        private NutzdatenHeaderVersion versionField;

        public string NutzdatenTicket
        {
            get
            {
                return this.nutzdatenTicketField;
            }
            set
            {
                this.nutzdatenTicketField = value;
            }
        }

        public NDH_Empfaenger Empfaenger
        {
            get
            {
                return this.empfaengerField;
            }
            set
            {
                this.empfaengerField = value;
            }
        }

        public NDH_HerstellerCType Hersteller
        {
            get
            {
                return this.herstellerField;
            }
            set
            {
                this.herstellerField = value;
            }
        }

        public string DatenLieferant
        {
            get
            {
                return this.datenLieferantField;
            }
            set
            {
                this.datenLieferantField = value;
            }
        }

        public NDH_ZusatzCType Zusatz
        {
            get
            {
                return this.zusatzField;
            }
            set
            {
                this.zusatzField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public NutzdatenHeaderVersion version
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NutzdatenHeaderVersion {
        
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        Item11,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NDH_HerstellerCType {
        
        private string produktNameField;
        
        private string produktVersionField;

        public string ProduktName
        {
            get
            {
                return this.produktNameField;
            }
            set
            {
                this.produktNameField = value;
            }
        }

        public string ProduktVersion
        {
            get
            {
                return this.produktVersionField;
            }
            set
            {
                this.produktVersionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NDH_Empfaenger {
        
        private EmpfaengerIDS idField;
        
        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EmpfaengerIDS id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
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
    public enum EmpfaengerIDS {
        
        L,
        
        F,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NDH_ZusatzCType {
        
        private string[] infoField;

        [System.Xml.Serialization.XmlElementAttribute("Info")]
        public string[] Info
        {
            get
            {
                return this.infoField;
            }
            set
            {
                this.infoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Nutzdaten {
        
        private object[] itemsField;
        
        private DatenabholungCType datenabholungField;

        [System.Xml.Serialization.XmlElementAttribute("LStBStorno", typeof(StornierungCType), Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
        [System.Xml.Serialization.XmlElementAttribute("Lohnsteuerbescheinigung", typeof(Lohnsteuerbescheinigung), Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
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

        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
        public DatenabholungCType Datenabholung
        {
            get
            {
                return this.datenabholungField;
            }
            set
            {
                this.datenabholungField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public class DatenabholungCType {
        
        private object item_TypField;
        
        private DatenabholungCTypeVersion versionField;

        [System.Xml.Serialization.XmlElementAttribute("Abholung", typeof(AbholungCType))]
        [System.Xml.Serialization.XmlElementAttribute("Anfrage", typeof(AnfrageCType))]
        [System.Xml.Serialization.XmlElementAttribute("Empfangsbestaetigung", typeof(EmpfangsbestaetigungCType))]
        public object Item_Typ
        {
            get
            {
                return this.item_TypField;
            }
            set
            {
                this.item_TypField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DatenabholungCTypeVersion version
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public enum DatenabholungCTypeVersion {
        
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Item12,
        
        [System.Xml.Serialization.XmlEnumAttribute("17")]
        Item17,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public class AnfrageCType {
        
        private AnfrageCTypeEinschraenkung einschraenkungField;
        
        private string vonField;
        
        private string bisField;
        
        private string lieferticketField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AnfrageCTypeEinschraenkung einschraenkung
        {
            get
            {
                return this.einschraenkungField;
            }
            set
            {
                this.einschraenkungField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string von
        {
            get
            {
                return this.vonField;
            }
            set
            {
                this.vonField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bis
        {
            get
            {
                return this.bisField;
            }
            set
            {
                this.bisField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lieferticket
        {
            get
            {
                return this.lieferticketField;
            }
            set
            {
                this.lieferticketField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public class AbholungCType {
        
        private string idField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public class EmpfangsbestaetigungCType {
        
        private string idField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }
}
