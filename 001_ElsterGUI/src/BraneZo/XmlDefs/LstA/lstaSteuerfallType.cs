namespace BraneZo.XmlDefs.LstA {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public class lstaSteuerfallType {
        
        private lstaSteuerfallTypeLohnsteueranmeldung lohnsteueranmeldungField;
        
        /// <remarks/>
        public lstaSteuerfallTypeLohnsteueranmeldung Lohnsteueranmeldung {
            get {
                return this.lohnsteueranmeldungField;
            }
            set {
                this.lohnsteueranmeldungField = value;
            }
        }
    }
}
