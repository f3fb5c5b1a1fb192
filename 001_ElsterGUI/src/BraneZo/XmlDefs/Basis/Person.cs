using System.Xml.Serialization;
using System.ComponentModel;
using System;

// 
// Dieser Quellcode wurde automatisch generiert von xsd, Version=4.0.30319.17929.
// 


namespace BraneZo.XmlDefs.Basis {
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.elsterlohn.de/20yy-0x/XMLSchema")]
public class Person {
    
    private PersonFamilienname familiennameField;
    
    private PersonGeburtsname geburtsnameField;
    
    private string geburtsdatumField;
    
    private ElsterAdresse adresseField;
    
    private PersonGeschlecht geschlechtField;

    public PersonFamilienname Familienname {
        get {
            return this.familiennameField;
        }
        set {
            this.familiennameField = value;
        }
    }
    
    public PersonGeburtsname Geburtsname {
        get {
            return this.geburtsnameField;
        }
        set {
            this.geburtsnameField = value;
        }
    }
    
    public string Geburtsdatum {
        get {
            return this.geburtsdatumField;
        }
        set {
            this.geburtsdatumField = value;
        }
    }
    
    public ElsterAdresse Adresse {
        get {
            return this.adresseField;
        }
        set {
            this.adresseField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public PersonGeschlecht geschlecht {
        get {
            return this.geschlechtField;
        }
        set {
            this.geschlechtField = value;
        }
    }


    private string EtinPruefziffer(string strEtin) {
        int z;
        int alpha;
        int etinPruefCodePos;
        etinPruefCodePos = 0;
        for (z = 0; z < strEtin.Length; z++) {
            char buchstabe = (char)(strEtin.Substring(z, 1).ToCharArray().GetValue(0));
            alpha = 0;

            if ((z + 1) % 2 == 0) {
                if (buchstabe >= '0' && buchstabe <= '9')
                {
                    alpha = buchstabe - '0';
                }
                else {
                    alpha = buchstabe - 'A';
                }
            }
            else {
                alpha = EtinLetterMapping(buchstabe.ToString());
            }
            etinPruefCodePos += alpha;
        }
        return ((char)('A' + etinPruefCodePos % 26)).ToString();
    }
    private bool IsConsonant(char c) {
        string Vokals = "AEIOUaeiou";
        bool istKons = true;
        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
        {
            if (Vokals.IndexOf(c) >= 0)
            {
                istKons = false;
            }
        }
        return istKons;
    }


    private int EtinLetterMapping(string buchstabe) {
        int rueckWert;
        switch (buchstabe) {
            case "0":
            case "A":
                rueckWert = 1;
                break;
            case "1":
            case "B":
                rueckWert = 0;
                break;
            case "2":
            case "C":
                rueckWert = 5;
                break;
            case "3":
            case "D":
                rueckWert = 7;
                break;
            case "4":
            case "E":
                rueckWert = 9;
                break;
            case "5":
            case "F":
                rueckWert = 13;
                break;
            case "6":
            case "G":
                rueckWert = 15;
                break;
            case "7":
            case "H":
                rueckWert = 17;
                break;
            case "8":
            case "I":
                rueckWert = 19;
                break;
            case "9":
            case "J":
                rueckWert = 21;
                break;
            case "K":
                rueckWert = 2;
                break;
            case "L":
                rueckWert = 4;
                break;
            case "M":
                rueckWert = 18;
                break;
            case "N":
                rueckWert = 20;
                break;
            case "O":
                rueckWert = 11;
                break;
            case "P":
                rueckWert = 3;
                break;
            case "Q":
                rueckWert = 6;
                break;
            case "R":
                rueckWert = 8;
                break;
            case "S":
                rueckWert = 12;
                break;
            case "T":
                rueckWert = 14;
                break;
            case "U":
                rueckWert = 16;
                break;
            case "V":
                rueckWert = 10;
                break;
            case "W":
                rueckWert = 22;
                break;
            case "X":
                rueckWert = 25;
                break;
            case "Y":
                rueckWert = 24;
                break;
            case "Z":
                rueckWert = 23;
                break;
            default:
                rueckWert = 0;
                break;
        }
        return rueckWert;
    }
    private string TransformChar(string c) {
        c = c.ToUpper();
        string rueck;
        switch (c) {
            case "Á":
            case "À":
            case "Â":
            case "Ã":
            case "Å":
                rueck = "A";
                break;
            case "Æ":
            case "Ä":
                rueck = "AE";
                break;
            case "Ç":
                rueck = "C";
                break;
            case "Ð":
                rueck = "D";
                break;
            case "Ë":
            case "Ê":
            case "É":
            case "È":
                rueck = "E";
                break;
            case "Ï":
            case "Î":
            case "Í":
            case "Ì":
                rueck = "I";
                break;
            case "Ñ":
                rueck = "N";
                break;
            case "Ø":
            case "Õ":
            case "Ô":
            case "Ó":
            case "Ò":
                rueck = "O";
                break;
            case "Ö":
                rueck = "OE";
                break;
            case "ß":
                rueck = "SS";
                break;
            case "Ù":
            case "Û":
            case "Ú":
                rueck = "U";
                break;
            case "Ü":
                rueck = "UE";
                break;
            case "Ý":
                rueck = "Y";
                break;
            case "'":
            case "´":
            case "`":
            case ".":
            case "-":
            case ";":
            case ",":
                rueck = "";
                break;
            default:
                rueck = c.ToString();
                break;
        }
        return rueck;
    }

    private string GetETinLetters(string strText) {
        string cutText = strText;
        string erg,str;
        do {
            strText = strText.Replace("Dr.", "");
            strText = strText.ToUpper();
            strText = strText.Replace("SCH", "Y");
            strText = strText.Replace("-", "");
            strText = strText.Replace(" ", "");
            strText = strText.Replace("(", "");
            strText = strText.Replace(")", "");
            erg = "";
            for (int i = 0; i<strText.Length;i++) {
                erg += TransformChar(strText.Substring(i, 1));
            }
            strText = erg;
            if (cutText == strText) {
                break;
            }
            else {
                cutText = strText;
            }

        }
        while (true);
        str = "";
        int z = 0;
        int cntKon = 0;
        while (cntKon < 4 && z < erg.Length) {
            if (IsConsonant(char.Parse(erg.Substring(z, 1)))) {
                str += erg.Substring(z, 1);
                cntKon++;
            }
            z++;
        }
        z = erg.Length - 1;
        while (cntKon < 4 && z >= 0) {
            if (!IsConsonant(char.Parse(erg.Substring(z, 1)))) {
                str += erg.Substring(z, 1);
                cntKon++;
            }
            z--;
        }
        while (cntKon < 4) {
            str += "X";
            cntKon++;
        }

        return str;
    }

    public string ETIN() {
        int namepos = 0;
        int vornamepos = 0;
        // Index der Vorname/Name-Einträge holen
        for (int i = 0; i <= Familienname.ItemsElementName.GetUpperBound(0);i++) {
            switch (Familienname.ItemsElementName[i])
            {
                case ItemsChoiceType.Name:
                    namepos = i;
                    break;
                case ItemsChoiceType.Vorname:
                    vornamepos = i;
                    break;
                default:
                    break;
            }
        }
        // Die einzelnen Komponenten berechnen.
        string geburtsText = Geburtsdatum.Substring(2, 2); //Jahr
        string geburtsLetter = ((char)(64 + int.Parse(Geburtsdatum.Substring(4, 2)))).ToString(); //Monat
        string geburtsTag = Geburtsdatum.Substring(6, 2); //Tag
        string nameselement = (string)Familienname.Items[namepos];
        string vornameselement = (string)Familienname.Items[vornamepos];

        // Alles zusammenfügen und als Rückgabe verwenden
        string etinText = GetETinLetters(nameselement) + GetETinLetters(vornameselement) + geburtsText + geburtsLetter + geburtsTag;
        return etinText + EtinPruefziffer(etinText);
    }
}
}
