namespace BraneZo.XmlDefs.LstA {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public class NutzdatenHeaderCType {
        
        private string nutzdatenTicketField;
        
        private BraneZo.XmlDefs.Basis.NDH_Empfaenger empfaengerField;
        
        private BraneZo.XmlDefs.Basis.NDH_HerstellerCType herstellerField;
        
        private string datenLieferantField;
        
        private BraneZo.XmlDefs.Basis.NutzdatenHeaderVersion versionField;
        
        /// <remarks/>
        public string NutzdatenTicket {
            get {
                return this.nutzdatenTicketField;
            }
            set {
                this.nutzdatenTicketField = value;
            }
        }
        
        /// <remarks/>
        public BraneZo.XmlDefs.Basis.NDH_Empfaenger Empfaenger {
            get {
                return this.empfaengerField;
            }
            set {
                this.empfaengerField = value;
            }
        }
        
        /// <remarks/>
        public BraneZo.XmlDefs.Basis.NDH_HerstellerCType Hersteller {
            get {
                return this.herstellerField;
            }
            set {
                this.herstellerField = value;
            }
        }
        
        /// <remarks/>
        public string DatenLieferant {
            get {
                return this.datenLieferantField;
            }
            set {
                this.datenLieferantField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BraneZo.XmlDefs.Basis.NutzdatenHeaderVersion version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
}
