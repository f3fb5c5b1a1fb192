using System;
using System.Text;

namespace lanmevio.system.tools
{
    /// <summary>
    ///  Verschlüsselungsfunktionen für globale Werte (txGlobal)
    /// </summary>
    public static class velvatroCryptoTools
    {
        /// <summary>
        ///  RC4-Schlüssel der Klasse
        /// </summary>
        static readonly byte[] _rc4Key = Encoding.ASCII.GetBytes("velvatroSystemTools");

        /// <summary>
        ///  Mit RC4 verschlüsselten Wert entschlüsseln. Der gespeicherte Text ist Base64 der
        ///  verschlüsselten Bytes, der Klartext UTF-8. Ein leerer Text bleibt leer.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string decryptRc4(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";

            return Encoding.UTF8.GetString(rc4(Convert.FromBase64String(value)));
        }

        /// <summary>
        ///  Standard RC4 (KSA und PRGA) über die Daten
        /// </summary>
        static byte[] rc4(byte[] data)
        {
            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++) s[i] = (byte)i;

            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + _rc4Key[i % _rc4Key.Length]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }

            byte[] result = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 0xFF;
                j = (j + s[i]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
            }
            return result;
        }
    }
}
