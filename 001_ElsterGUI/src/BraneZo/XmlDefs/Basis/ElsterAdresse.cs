namespace BraneZo.XmlDefs.Basis
{
    using System;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
    public class ElsterAdresse
    {

        private string strField;

        private string hausnummerField;

        private string hNrZusatzField;

        private string anschriftenzusatzField;

        private string ortField;

        private object itemField;

        private string postfachOrtField;

        private string postfachField;

        private string postfachPLZField;

        public string Str
        {
            get
            {
                return this.strField;
            }
            set
            {
                this.strField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Hausnummer
        {
            get
            {
                return this.hausnummerField;
            }
            set
            {
                this.hausnummerField = value;
            }
        }

        public string HNrZusatz
        {
            get
            {
                return this.hNrZusatzField;
            }
            set
            {
                this.hNrZusatzField = value;
            }
        }

        public string Anschriftenzusatz
        {
            get
            {
                return this.anschriftenzusatzField;
            }
            set
            {
                this.anschriftenzusatzField = value;
            }
        }

        public string Ort
        {
            get
            {
                return this.ortField;
            }
            set
            {
                this.ortField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AuslandsPLZ", typeof(AuslandsPLZ))]
        [System.Xml.Serialization.XmlElementAttribute("PLZ", typeof(string))]
        public object PLZ
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        public string PostfachOrt
        {
            get
            {
                return this.postfachOrtField;
            }
            set
            {
                this.postfachOrtField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string Postfach
        {
            get
            {
                return this.postfachField;
            }
            set
            {
                this.postfachField = value;
            }
        }

        public string PostfachPLZ
        {
            get
            {
                return this.postfachPLZField;
            }
            set
            {
                this.postfachPLZField = value;
            }
        }
    }
}
