/*
 * Represents a tax office by its number and name, and loads the full list from the Eric library.
 * HoleBundesfinanzaemter asks HoleLaender for the state numbers, fetches each state's office XML,
 * splits it with HoleNummernVonXML into parallel number and name lists, and builds one object per
 * pair. The state lists and the office list are cached in static fields after the first successful
 * load, so later calls make no Eric queries for them.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BraneZo.EricModule
{
    class Bundesfinanzamt
    {
        private static List<string> landesNummern;
        private static List<string> landesNamen;
        private static List<Bundesfinanzamt> bundesFinanzaemter;

        private Eric eric;

        public string BufaNr { get; private set; }
        public string Name { get; private set; }

	/// <summary>
	/// Validates the number through Eric.CheckBuFaNummer and passes the result code to
	/// Eric.PruefeFehler.
	/// </summary>
	public Bundesfinanzamt(Eric eric, string bufaNr, string name) {
            this.eric = eric;
            this.BufaNr = bufaNr;
            this.Name = name;
            eric_fehlercode rc = eric.CheckBuFaNummer(bufaNr);
            Eric.PruefeFehler(rc, "EricCheckBuFaNummer");
	}

	/// <summary>
	/// Queries the office data on every call and formats it as '&lt;Strasse&gt;, &lt;PLZ&gt;
	/// &lt;Ort&gt;'.
	/// </summary>
	public String Adresse() {
            Finanzamtsdaten fa;
            eric_fehlercode rc = eric.HoleFinanzamtsdaten(BufaNr, out fa);
            Eric.PruefeFehler(rc, "EricHoleFinanzamtsdaten");
            return fa.Strasse + ", " + fa.PLZ + " " + fa.Ort;
	}

	/// <summary>
	/// For each element named elementName, collects the text of its nummerElementName and Name
	/// children into two lists that pair up by index. The lists run across all elements, and a
	/// count mismatch after any element throws.
	/// </summary>
	public static void HoleNummernVonXML(string xml, out List<string> nummern, out List<string> namen, string elementName, string nummerElementName, string methodenName) {
            nummern = new List<String>();
            namen = new List<String>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNodeList list = doc.GetElementsByTagName(elementName);
            foreach (XmlNode node in list) {
                foreach (XmlNode finanzamtLandNode in node.ChildNodes) {
                    if (finanzamtLandNode.LocalName.Equals(nummerElementName)) {
                        nummern.Add(finanzamtLandNode.InnerText);
                    }
                    else if (finanzamtLandNode.LocalName.Equals("Name")) {
                        namen.Add(finanzamtLandNode.InnerText);
                    }
                }
                if (nummern.Count != namen.Count) {
                    throw new System.Exception("Fehler: Ungueltige XML-Rueckgabe von " + methodenName);
                }
            }
	}

	public static void HoleLaender(Eric eric, out List<string> nummern, out List<string> namen) {
                // Cached on first use; callers receive the cached list instances themselves.
                if (landesNamen == null || landesNummern == null) {
                    string xml;
                    eric.HoleFinanzamtLandNummern(out xml);
                    HoleNummernVonXML(xml, out landesNummern, out landesNamen, "FinanzamtLand", "FinanzamtLandNummer", "EricHoleFinanzamtLandNummern");
		}
                nummern = landesNummern;
                namen = landesNamen;
	}

	public static List<Bundesfinanzamt> HoleBundesfinanzaemter(Eric eric) {
            if (bundesFinanzaemter == null) {
                List<String> finanzamtLandNummern;
                List<String> finanzamtLandNamen;
                List<String> bufaNummern;
                List<String> bufaNamen;
                HoleLaender(eric, out finanzamtLandNummern, out finanzamtLandNamen);
                if (finanzamtLandNummern == null || finanzamtLandNamen == null) {
                    System.Console.WriteLine("Keine Laender erhalten.");
                    return null;
                }
                List<Bundesfinanzamt> tempBundesFinanzaemter = new List<Bundesfinanzamt>();
                for (int i = 0; i < finanzamtLandNummern.Count; i++) {
                    string xml;
                    eric_fehlercode rc = eric.HoleFinanzaemter(finanzamtLandNummern[i], out xml);
                    Eric.PruefeFehler(rc, "HoleFinanzaemter");
                    HoleNummernVonXML(xml, out bufaNummern, out bufaNamen, "Finanzamt", "BuFaNummer", "HoleFinanzaemter");
                    for (int j = 0; j < bufaNummern.Count; j++) {
                        tempBundesFinanzaemter.Add(new Bundesfinanzamt(eric, bufaNummern[j], bufaNamen[j]));
                    }
                }
                // The list is cached only after every state has loaded, so a failure leaves the
                // cache empty and the next call retries. Cached entries keep the Eric instance of
                // the first call.
                bundesFinanzaemter = tempBundesFinanzaemter;
            }
            return bundesFinanzaemter;
	}

    }
}
