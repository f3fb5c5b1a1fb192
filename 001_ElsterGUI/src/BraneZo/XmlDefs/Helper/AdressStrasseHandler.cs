/*
 * Splits a free-text street line into street name, house number and house-number suffix, all
 * computed once in the constructor and exposed read-only.
 */
using System;
using System.Linq;

namespace BraneZo.XmlDefs.Helper
{
    class AdressStrasseHandler
    {
        public string Hnr { get { return _hnr; } }
        public string HnrZusatz { get { return _hnrzusatz; } }
        public string Str { get { return _str; } }

        string _str;
        string _hnr = "";
        string _hnrzusatz = "";

        public AdressStrasseHandler(string strasse)
        {
            _str = strasse;

            // Null input leaves Str null and both number parts empty.
            if (_str == null) return;

            var TrennStrasse = strasse.Split(' ');
            // Without spaces, dots act as separators instead, so "Hauptstr.12" becomes "Hauptstr"
            // and "12".
            if (TrennStrasse.Count() == 1) TrennStrasse = strasse.Split('.');
            if (TrennStrasse.Count() > 0)
            {
                int ziffernAnzahl = 0;
                string letzterTeil = TrennStrasse.Last();
                foreach (char t in letzterTeil.ToCharArray())
                {
                    if (Char.IsDigit(t)) ziffernAnzahl++;
                    else break;
                }

                // When the last token has no leading digit and there are three or more tokens, the
                // one before last becomes the number, so "Am Hof 5 b" gives "Am Hof", "5", "b";
                // with exactly two tokens the whole input stays in Str.
                if (ziffernAnzahl < 1)
                {
                    if (TrennStrasse.Count() == 1)
                        _str = letzterTeil;
                    else if (TrennStrasse.Count() > 2)
                    {
                        _str = "";
                        for (int i = 0; i < TrennStrasse.Count() - 2; i++) _str = _str == "" ? TrennStrasse[i] : _str + " " + TrennStrasse[i];
                        _hnr = TrennStrasse[TrennStrasse.Count() - 2];
                        _hnrzusatz = letzterTeil;
                    }
                }
                else
                {
                    _str = "";
                    for (int i = 0; i < TrennStrasse.Count() - 1; i++) _str = _str == "" ? TrennStrasse[i] : _str + " " + TrennStrasse[i];

                    if (ziffernAnzahl == letzterTeil.Length)
                    {
                        _hnr = letzterTeil;
                        _hnrzusatz = "";
                    }
                    else
                    {
                        // A mixed token such as "12a" splits after its leading digits into "12"
                        // and "a".
                        _hnr = letzterTeil.Substring(0, ziffernAnzahl);
                        _hnrzusatz = letzterTeil.Substring(ziffernAnzahl);
                    }
                }
            }
        }
    }
}
