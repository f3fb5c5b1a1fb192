namespace BraneZo.XmlDefs.LstA {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11", AnonymousType=true)]
    public class lstaSteuerfallTypeLohnsteueranmeldung {
        
        private lstaJahrSType jahrField;
        
        private lstaZeitraumSType zeitraumField;
        
        private string steuernummerField;
        
        private string kz09Field;
        
        private Kz10 kz10Field;
        
        private bool kz10FieldSpecified;
        
        private Kz26 kz26Field;
        
        private bool kz26FieldSpecified;
        
        private Kz29 kz29Field;
        
        private bool kz29FieldSpecified;
        
        private string kz33Field;
        
        private string kz41Field;
        
        private string kz42Field;
        
        private string kz42_lfdJahrField;
        
        private string kz43Field;
        
        private string kz44Field;
        
        private string kz47Field;
        
        private string kz48Field;
        
        private string kz49_lfdJahrField;
        
        private string kz49Field;
        
        private string kz61_lfdJahrField;
        
        private string kz61Field;
        
        private string kz62_lfdJahrField;
        
        private string kz62Field;
        
        private string kz63_lfdJahrField;
        
        private string kz63Field;
        
        private string kz64_lfdJahrField;
        
        private string kz64Field;
        
        private string kz65_lfdJahrField;
        
        private string kz65Field;
        
        private string kz66_lfdJahrField;
        
        private string kz66Field;
        
        private string kz67_lfdJahrField;
        
        private string kz67Field;
        
        private string kz68_lfdJahrField;
        
        private string kz68Field;
        
        private string kz70Field;
        
        private string kz72_lfdJahrField;
        
        private string kz72Field;
        
        private string kz73_lfdJahrField;
        
        private string kz73Field;
        
        private string kz74_lfdJahrField;
        
        private string kz74Field;
        
        private string kz76Field;
        
        private string kz77Field;
        
        private string kz78_lfdJahrField;
        
        private string kz78Field;
        
        private string kz83Field;
        
        private string kz86Field;
        
        /// <remarks/>
        public lstaJahrSType Jahr {
            get {
                return this.jahrField;
            }
            set {
                this.jahrField = value;
            }
        }
        
        /// <remarks/>
        public lstaZeitraumSType Zeitraum {
            get {
                return this.zeitraumField;
            }
            set {
                this.zeitraumField = value;
            }
        }
        
        /// <remarks/>
        public string Steuernummer {
            get {
                return this.steuernummerField;
            }
            set {
                this.steuernummerField = value;
            }
        }
        
        /// <remarks/>
        public string Kz09 {
            get {
                return this.kz09Field;
            }
            set {
                this.kz09Field = value;
            }
        }
        
        /// <remarks/>
        public Kz10 Kz10 {
            get {
                return this.kz10Field;
            }
            set {
                this.kz10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Kz10Specified {
            get {
                return this.kz10FieldSpecified;
            }
            set {
                this.kz10FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Kz26 Kz26 {
            get {
                return this.kz26Field;
            }
            set {
                this.kz26Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Kz26Specified {
            get {
                return this.kz26FieldSpecified;
            }
            set {
                this.kz26FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Kz29 Kz29 {
            get {
                return this.kz29Field;
            }
            set {
                this.kz29Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Kz29Specified {
            get {
                return this.kz29FieldSpecified;
            }
            set {
                this.kz29FieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Kz33 {
            get {
                return this.kz33Field;
            }
            set {
                this.kz33Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz41 {
            get {
                return this.kz41Field;
            }
            set {
                this.kz41Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz42_lfdJahr {
            get {
                return this.kz42_lfdJahrField;
            }
            set {
                this.kz42_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz42 {
            get {
                return this.kz42Field;
            }
            set {
                this.kz42Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz43 {
            get {
                return this.kz43Field;
            }
            set {
                this.kz43Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz44 {
            get {
                return this.kz44Field;
            }
            set {
                this.kz44Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz47 {
            get {
                return this.kz47Field;
            }
            set {
                this.kz47Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz48 {
            get {
                return this.kz48Field;
            }
            set {
                this.kz48Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz49_lfdJahr {
            get {
                return this.kz49_lfdJahrField;
            }
            set {
                this.kz49_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz49 {
            get {
                return this.kz49Field;
            }
            set {
                this.kz49Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz61_lfdJahr {
            get {
                return this.kz61_lfdJahrField;
            }
            set {
                this.kz61_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz61 {
            get {
                return this.kz61Field;
            }
            set {
                this.kz61Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz62_lfdJahr {
            get {
                return this.kz62_lfdJahrField;
            }
            set {
                this.kz62_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz62 {
            get {
                return this.kz62Field;
            }
            set {
                this.kz62Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz63_lfdJahr {
            get {
                return this.kz63_lfdJahrField;
            }
            set {
                this.kz63_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz63 {
            get {
                return this.kz63Field;
            }
            set {
                this.kz63Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz64_lfdJahr {
            get {
                return this.kz64_lfdJahrField;
            }
            set {
                this.kz64_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz64 {
            get {
                return this.kz64Field;
            }
            set {
                this.kz64Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz65_lfdJahr {
            get {
                return this.kz65_lfdJahrField;
            }
            set {
                this.kz65_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz65 {
            get {
                return this.kz65Field;
            }
            set {
                this.kz65Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz66_lfdJahr {
            get {
                return this.kz66_lfdJahrField;
            }
            set {
                this.kz66_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz66 {
            get {
                return this.kz66Field;
            }
            set {
                this.kz66Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz67_lfdJahr {
            get {
                return this.kz67_lfdJahrField;
            }
            set {
                this.kz67_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz67 {
            get {
                return this.kz67Field;
            }
            set {
                this.kz67Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz68_lfdJahr {
            get {
                return this.kz68_lfdJahrField;
            }
            set {
                this.kz68_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz68 {
            get {
                return this.kz68Field;
            }
            set {
                this.kz68Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz70 {
            get {
                return this.kz70Field;
            }
            set {
                this.kz70Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz72_lfdJahr {
            get {
                return this.kz72_lfdJahrField;
            }
            set {
                this.kz72_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz72 {
            get {
                return this.kz72Field;
            }
            set {
                this.kz72Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz73_lfdJahr {
            get {
                return this.kz73_lfdJahrField;
            }
            set {
                this.kz73_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz73 {
            get {
                return this.kz73Field;
            }
            set {
                this.kz73Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz74_lfdJahr {
            get {
                return this.kz74_lfdJahrField;
            }
            set {
                this.kz74_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz74 {
            get {
                return this.kz74Field;
            }
            set {
                this.kz74Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz76 {
            get {
                return this.kz76Field;
            }
            set {
                this.kz76Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz77 {
            get {
                return this.kz77Field;
            }
            set {
                this.kz77Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz78_lfdJahr {
            get {
                return this.kz78_lfdJahrField;
            }
            set {
                this.kz78_lfdJahrField = value;
            }
        }
        
        /// <remarks/>
        public string Kz78 {
            get {
                return this.kz78Field;
            }
            set {
                this.kz78Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz83 {
            get {
                return this.kz83Field;
            }
            set {
                this.kz83Field = value;
            }
        }
        
        /// <remarks/>
        public string Kz86 {
            get {
                return this.kz86Field;
            }
            set {
                this.kz86Field = value;
            }
        }
    }
}
