using System;
using System.Security.Cryptography;
using System.Text;

namespace lanmevio.system.tools
{
    /// <summary>
    ///  Ver- und Entschlüsselung von Texten (z.B. Datenbankpasswort in elster.xml) mit AES, Ergebnis als Base64.
    /// </summary>
    public static class AESCrypt
    {
        /// <summary>
        ///  Schlüssel (256 Bit) und IV (128 Bit) der Klasse
        /// </summary>
        static readonly byte[] _key = Encoding.ASCII.GetBytes("lanmevio.system.tools.AESCrypt01");
        static readonly byte[] _iv = Encoding.ASCII.GetBytes("velvatroAESiv016");

        /// <summary>
        ///  Text verschlüsseln. Ein leerer Text bleibt leer.
        /// </summary>
        /// <param name="plain"></param>
        /// <returns></returns>
        public static string Encrypt(string plain)
        {
            if (string.IsNullOrEmpty(plain)) return "";

            using (Aes aes = Aes.Create())
            using (ICryptoTransform enc = aes.CreateEncryptor(_key, _iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        ///  Base64-Text entschlüsseln. Ein leerer Text bleibt leer.
        /// </summary>
        /// <param name="cipher"></param>
        /// <returns></returns>
        public static string Decrypt(string cipher)
        {
            if (string.IsNullOrEmpty(cipher)) return "";

            using (Aes aes = Aes.Create())
            using (ICryptoTransform dec = aes.CreateDecryptor(_key, _iv))
            {
                byte[] data = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
