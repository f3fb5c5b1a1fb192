using System.Xml.Serialization;
using System.ComponentModel;
using System;

// 
// Dieser Quellcode wurde automatisch generiert von xsd, Version=4.0.30319.33440.
// 


namespace BraneZo.XmlDefs.Basis {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    [System.Xml.Serialization.XmlRootAttribute("TransferHeader", Namespace="http://www.elster.de/elsterxml/schema/v11", IsNullable=false)]
    public class TransferHeaderCType {
        
        private VerfahrenSType verfahrenField;
        
        private DatenArtSType datenArtField;
        
        private VorgangSType vorgangField;
        
        private string transferTicketField;
        
        private TestmerkerSType testmerkerField;
        
        private bool testmerkerFieldSpecified;
        
        private TransferHeaderCTypeSigUser sigUserField;
        
        private EmpfaengerCType empfaengerField;
        
        private string herstellerIDField;
        
        private string datenLieferantField;
        
        private string eingangsDatumField;
        
        private DateiCType dateiField;
        
        private RCCType rcField;
        
        private string versionClientField;
        
        private TransferHeaderCTypeZusatz zusatzField;
        
        private TransferHeaderCTypeVersion versionField;

        public VerfahrenSType Verfahren
        {
            get
            {
                return this.verfahrenField;
            }
            set
            {
                this.verfahrenField = value;
            }
        }

        public DatenArtSType DatenArt
        {
            get
            {
                return this.datenArtField;
            }
            set
            {
                this.datenArtField = value;
            }
        }

        public VorgangSType Vorgang
        {
            get
            {
                return this.vorgangField;
            }
            set
            {
                this.vorgangField = value;
            }
        }

        public string TransferTicket
        {
            get
            {
                return this.transferTicketField;
            }
            set
            {
                this.transferTicketField = value;
            }
        }

        public TestmerkerSType Testmerker
        {
            get
            {
                return this.testmerkerField;
            }
            set
            {
                this.testmerkerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TestmerkerSpecified
        {
            get
            {
                return this.testmerkerFieldSpecified;
            }
            set
            {
                this.testmerkerFieldSpecified = value;
            }
        }

        public TransferHeaderCTypeSigUser SigUser
        {
            get
            {
                return this.sigUserField;
            }
            set
            {
                this.sigUserField = value;
            }
        }

        public EmpfaengerCType Empfaenger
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

        public string HerstellerID
        {
            get
            {
                return this.herstellerIDField;
            }
            set
            {
                this.herstellerIDField = value;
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

        public string EingangsDatum
        {
            get
            {
                return this.eingangsDatumField;
            }
            set
            {
                this.eingangsDatumField = value;
            }
        }

        public DateiCType Datei
        {
            get
            {
                return this.dateiField;
            }
            set
            {
                this.dateiField = value;
            }
        }

        public RCCType RC
        {
            get
            {
                return this.rcField;
            }
            set
            {
                this.rcField = value;
            }
        }

        public string VersionClient
        {
            get
            {
                return this.versionClientField;
            }
            set
            {
                this.versionClientField = value;
            }
        }

        public TransferHeaderCTypeZusatz Zusatz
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
        public TransferHeaderCTypeVersion version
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elster.de/elsterxml/schema/v11")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11", IsNullable=false)]
    public class DateiCType {
        
        private VerschluesselungSType verschluesselungField;
        
        private KompressionSType kompressionField;
        
        private string transportSchluesselField;
        
        private ErstellungType erstellungField;

        public VerschluesselungSType Verschluesselung
        {
            get
            {
                return this.verschluesselungField;
            }
            set
            {
                this.verschluesselungField = value;
            }
        }

        public KompressionSType Kompression
        {
            get
            {
                return this.kompressionField;
            }
            set
            {
                this.kompressionField = value;
            }
        }

        public string TransportSchluessel
        {
            get
            {
                return this.transportSchluesselField;
            }
            set
            {
                this.transportSchluesselField = value;
            }
        }

        public ErstellungType Erstellung
        {
            get
            {
                return this.erstellungField;
            }
            set
            {
                this.erstellungField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    [System.Xml.Serialization.XmlRootAttribute("Zusatz", Namespace="http://www.elster.de/elsterxml/schema/v11", IsNullable=false)]
    public class TransferHeaderCTypeZusatz {
        
        private string[] infoField;
        
        private string[] elsterInfoField;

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

        [System.Xml.Serialization.XmlElementAttribute("ElsterInfo")]
        public string[] ElsterInfo
        {
            get
            {
                return this.elsterInfoField;
            }
            set
            {
                this.elsterInfoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="NutzdatenBlockStatusCType", Namespace="http://www.elster.de/2002/XMLSchema")]
    public class NutzdatenBlockStatusCType2 {
        
        private NdBStatusCType ndBStatusField;
        
        private NdSFehlerCType2[] ndSFehlerField;
        
        private string nutzdatenTicketField;

        public NdBStatusCType NdBStatus
        {
            get
            {
                return this.ndBStatusField;
            }
            set
            {
                this.ndBStatusField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("NdSFehler")]
        public NdSFehlerCType2[] NdSFehler
        {
            get
            {
                return this.ndSFehlerField;
            }
            set
            {
                this.ndSFehlerField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nutzdatenTicket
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ProtokollAnforderungCType", Namespace="http://www.elster.de/2002/XMLSchema")]
    [System.Xml.Serialization.XmlRootAttribute("ProtokollAnforderung", Namespace="http://www.elster.de/2002/XMLSchema", IsNullable=false)]
    public class ProtokollAnforderungCType1 {
        
        private string transferTicketField;
        
        private string publicKeyField;
        
        private ProtokollAnforderungVersionSType1 versionField;
        
        private ProtokollVersionSType1 protokollVersionField;

        public string TransferTicket
        {
            get
            {
                return this.transferTicketField;
            }
            set
            {
                this.transferTicketField = value;
            }
        }

        public string PublicKey
        {
            get
            {
                return this.publicKeyField;
            }
            set
            {
                this.publicKeyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProtokollAnforderungVersionSType1 version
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
        public ProtokollVersionSType1 protokollVersion
        {
            get
            {
                return this.protokollVersionField;
            }
            set
            {
                this.protokollVersionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.elster.de/elsterxml/schema/v11")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11", IsNullable=false)]
    public class Elster {
        
        private TransferHeaderCType transferHeaderField;
        
        private Nutzdatenblock[] datenTeilField;

        public TransferHeaderCType TransferHeader
        {
            get
            {
                return this.transferHeaderField;
            }
            set
            {
                this.transferHeaderField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Nutzdatenblock", IsNullable=false)]
        public Nutzdatenblock[] DatenTeil
        {
            get
            {
                return this.datenTeilField;
            }
            set
            {
                this.datenTeilField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Nutzdatenblock {
        
        private NutzdatenHeader nutzdatenHeaderField;
        
        private Nutzdaten nutzdatenField;

        public NutzdatenHeader NutzdatenHeader
        {
            get
            {
                return this.nutzdatenHeaderField;
            }
            set
            {
                this.nutzdatenHeaderField = value;
            }
        }

        public Nutzdaten Nutzdaten
        {
            get
            {
                return this.nutzdatenField;
            }
            set
            {
                this.nutzdatenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2")]
    [System.Xml.Serialization.XmlRootAttribute("LStBStorno", Namespace="http://finkonsens.de/rms/elo/lstbstorno/v2", IsNullable=false)]
    public class StornierungCType {
        
        private StornierungCTypeAnweisung anweisungField;
        
        private string zuflussjahrField;
        
        private StornierungCTypeAllgemein allgemeinField;
        
        private StornierungCTypeArbeitgeber arbeitgeberField;
        
        private StornierungCTypeVersion versionField;

        public StornierungCTypeAnweisung Anweisung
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="gYear")]
        public string Zuflussjahr
        {
            get
            {
                return this.zuflussjahrField;
            }
            set
            {
                this.zuflussjahrField = value;
            }
        }

        public StornierungCTypeAllgemein Allgemein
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

        public StornierungCTypeArbeitgeber Arbeitgeber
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public StornierungCTypeVersion version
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DatenTeil {
        
        private Nutzdatenblock[] nutzdatenblockField;

        [System.Xml.Serialization.XmlElementAttribute("Nutzdatenblock")]
        public Nutzdatenblock[] Nutzdatenblock
        {
            get
            {
                return this.nutzdatenblockField;
            }
            set
            {
                this.nutzdatenblockField = value;
            }
        }
    }
}
