namespace BraneZo.XmlDefs.LstA {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elster.de/elsterxml/schema/v11")]
    public enum lstaJahrSType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2016")]
        Item2016,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2017")]
        Item2017,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2018")]
        Item2018,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2019")]
        Item2019,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2020")]
        Item2020,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2021")]
        Item2021,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2022")]
        Item2022,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2023")]
        Item2023,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2024")]
        Item2024,
    }
}
