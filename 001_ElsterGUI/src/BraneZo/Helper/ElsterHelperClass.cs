/*
 * Reduces text to ASCII letters, digits, space, dot and hyphen. German umlauts and ß are spelled
 * out first so they survive the filter rather than being dropped.
 */
using System.Text;

namespace BraneZo.Helper
{
    public static class ElsterHelperClass
    {
        /// <summary>
        /// Ersetzt Umlaute und entfernt alle Zeichen außer Buchstaben, Ziffern, Leerzeichen, Punkt und Bindestrich.
        /// </summary>
        public static string removeSpecialChars(string s)
        {
            // Null gives an empty string, never null.
            if (s == null)
                return "";
            StringBuilder sb = new StringBuilder();
            // The replacements must run before the filter. For example, "Müller-Straße 5!" becomes
            // "Mueller-Strasse 5".
            foreach (char c in s.Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                                .Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ß", "ss"))
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == ' ' || c == '.' || c == '-')
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
