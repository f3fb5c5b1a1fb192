using System.Xml.Serialization;

// 
// Teile der Stornierung (StornierungCType in Generated.cs), im Stil des von xsd erzeugten Codes.
// 


namespace BraneZo.XmlDefs.Basis {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
    public class StornierungCTypeAnweisung {
        
        private string kmIdField;
        
        private string refKmIdField;
        
        private StornierungCTypeAnweisungArt artField;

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
        public StornierungCTypeAnweisungArt art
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
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
    public enum StornierungCTypeAnweisungArt {
        
        Storno,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
    public class StornierungCTypeAllgemein {
        
        private string idNrField;
        
        private string eTINField;
        
        private string ordnungsmerkmalField;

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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
    public class StornierungCTypeArbeitgeber {
        
        private string arbGNameField;
        
        private string arbGStNrField;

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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
    public enum StornierungCTypeVersion {
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }
}
