/*
 * Wraps the native ERiC library as one process-wide object. GetEric points a DllImport resolver at
 * the ERiC folder, initializes the library and caches the instance; CloseEric ends the library and
 * clears the cache, so the next GetEric initializes it again. Methods that take text turn it into
 * UTF-8 buffers with EricString for the length of the native call. Methods that receive text copy
 * it through HoleString, which also hands the buffer back to the library. Error codes go back to
 * the caller, except in GetEric, which throws through PruefeFehler.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BraneZo.EricModule
{
    /// <summary>
    /// Wrapper of the native ERiC library "ericapi". GetEric starts the library once and hands out
    /// the same instance until CloseEric ends it. Strings go in and out as UTF-8; strings the
    /// library returns are released with EricFreeString.
    /// The library is loaded from the ERiC folder given to GetEric where it is there, otherwise
    /// from next to the program.
    /// </summary>
    public class Eric
    {
        /// <summary>
        /// One name serves every import and the resolver's check, so the resolver redirects only
        /// this library.
        /// </summary>
        private const string ERIC_BIBLIOTHEK = "ericapi";

        /// <summary>
        /// The shared instance, which is null while the library is not initialized.
        /// </summary>
        private static Eric _eric;
        /// <summary>
        /// The folder the resolver searches; it is overwritten on each initialization.
        /// </summary>
        private static string _ericPfad;
        /// <summary>
        /// SetDllImportResolver can be set only once per assembly, so this flag keeps later
        /// initializations from setting it again.
        /// </summary>
        private static bool _ladeRegelGesetzt;

        /// <summary>
        /// Every pointer that the library hands out is passed back here by HoleString once it has
        /// been copied.
        /// </summary>
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern void EricFreeString(IntPtr text);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricInitialisiere(IntPtr pluginPfad, IntPtr logPfad, int ausfuehrlichesLog);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricBeende();
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricSetProxy(int aktiv, IntPtr adresse, IntPtr port);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricGetVersionInfo(out IntPtr versionXml);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricHoleFehlerText(eric_fehlercode code, out IntPtr text);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricPruefeSteuerId(IntPtr steuerId);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricPruefeSteuernummer(IntPtr steuernummer);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricCheckBuFaNummer(IntPtr nummer);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricHoleFinanzamtLandNummern(out IntPtr xml);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricHoleFinanzaemter(IntPtr landNummer, out IntPtr xml);
        /// <summary>
        /// The office data comes back as a structure filled in place, not as a string that must be
        /// released.
        /// </summary>
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricHoleFinanzamtsdaten(IntPtr bufaNr, out Finanzamtsdaten daten);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricCreateCertificates(IntPtr pin, IntPtr pfad, eric_zertifikat_parameter param);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricGetHandleToCertificate(out uint handle, out uint seriennummer, IntPtr pfad);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricCloseHandleToCertificate(uint handle);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricGetPinStatus(uint handle, out uint status, uint schluesseltyp);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricGetPublicKey(eric_verschluesselungs_parameter param, out IntPtr schluessel);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricDekodiere(eric_verschluesselungs_parameter param, IntPtr datenpaket, out IntPtr klartext);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricCreateTH(IntPtr datenteil, IntPtr verfahren, IntPtr datenart, IntPtr vorgang,
            IntPtr testmerker, IntPtr herstellerId, IntPtr datenLieferant, IntPtr versionClient, IntPtr publicKey,
            out IntPtr transferXml, out IntPtr validierung);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricCheckXML(IntPtr verfahren, IntPtr xml, out IntPtr validierung);
        /// <summary>
        /// antwortLaenge is a raw pointer that the caller allocates and frees; the print and
        /// encryption parameters are marshalled from the managed objects.
        /// </summary>
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricBearbeiteVorgang(IntPtr xml, IntPtr datenartVersion, eric_bearbeitung_flag flags,
            eric_druck_parameter druck, eric_verschluesselungs_parameter crypt, IntPtr antwortLaenge,
            out IntPtr rueckgabe, out IntPtr serverantwort);
        [DllImport(ERIC_BIBLIOTHEK, CallingConvention = CallingConvention.Cdecl)]
        private static extern eric_fehlercode EricGetErrormessagesFromXMLAnswer(IntPtr xml, out IntPtr transferticket,
            out IntPtr thCode, out IntPtr thText, out IntPtr blockFehler);

        /// <summary>
        /// The constructor is private, so instances only come from GetEric.
        /// </summary>
        private Eric()
        {
        }

        /// <summary>
        /// Starts the library with its plugin folder and log folder, once; later calls return the
        /// running instance until CloseEric.
        /// </summary>
        public static Eric GetEric(string pluginPfad, string logPfad, bool ausfuehrlichesLog)
        {
            // When an instance already exists the arguments are ignored, so a second call with
            // other folders still returns the first setup.
            if (_eric == null)
            {
                // The path and the resolver are set before EricInitialisiere, the first native
                // call here, because the runtime binds the library on its first call.
                SetzeEricPfad(pluginPfad);
                eric_fehlercode rc;
                using (EricString plugin = new EricString(pluginPfad))
                using (EricString log = new EricString(logPfad))
                {
                    // The UTF-8 buffers live only for the length of this call.
                    rc = EricInitialisiere(plugin.Utf8, log.Utf8, ausfuehrlichesLog ? 1 : 0);
                }
                // On failure this throws before _eric is set, so the next GetEric tries to
                // initialize again.
                PruefeFehler(rc, "EricInitialisiere");
                _eric = new Eric();
            }
            return _eric;
        }

        public static void CloseEric()
        {
            // With no running instance nothing happens; otherwise clearing _eric makes the next
            // GetEric initialize again, possibly with other folders.
            if (_eric != null)
            {
                EricBeende();
                _eric = null;
            }
        }

        /// <summary>
        /// Throws when rc is an error code, naming the function that returned it.
        /// </summary>
        public static void PruefeFehler(eric_fehlercode rc, string funktion)
        {
            // Example: a failing EricInitialisiere gives "EricInitialisiere meldet Fehler", then
            // the code's number, its name in brackets and the library's text.
            if (rc != eric_fehlercode.ERIC_OK)
            {
                // The error text is fetched and released through HoleString before the exception
                // is thrown.
                EricHoleFehlerText(rc, out IntPtr text);
                throw new Exception(funktion + " meldet Fehler " + (int)rc + " (" + rc + "): " + HoleString(text));
            }
        }

        private static void SetzeEricPfad(string pluginPfad)
        {
            _ericPfad = pluginPfad;
            if (!_ladeRegelGesetzt)
            {
                // The runtime asks this resolver whenever it binds an import from this assembly.
                NativeLibrary.SetDllImportResolver(typeof(Eric).Assembly, LadeEric);
                _ladeRegelGesetzt = true;
            }
        }

        private static IntPtr LadeEric(string name, Assembly assembly, DllImportSearchPath? suchpfad)
        {
            // Any other library name, or no folder, falls through to the runtime's default search.
            if (name == ERIC_BIBLIOTHEK && !String.IsNullOrEmpty(_ericPfad))
            {
                // For folder F the file is F/ericapi.dll on Windows and F/libericapi.so elsewhere;
                // if the file does not exist, the default search is used.
                string datei = Path.Combine(_ericPfad, OperatingSystem.IsWindows() ? ERIC_BIBLIOTHEK + ".dll" : "lib" + ERIC_BIBLIOTHEK + ".so");
                if (File.Exists(datei))
                    return NativeLibrary.Load(datei);
            }
            // IntPtr.Zero: the runtime looks for the library next to the program.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads a UTF-8 string handed out by the library and releases it.
        /// </summary>
        private static string HoleString(IntPtr text)
        {
            // A null pointer gives null, and nothing is released.
            if (text == IntPtr.Zero)
                return null;
            // The text is copied into a managed string before the native buffer is freed, so the
            // result stays valid afterwards.
            string s = Marshal.PtrToStringUTF8(text);
            EricFreeString(text);
            return s;
        }

        public eric_fehlercode SetProxy(bool aktiv, string adresse, string port)
        {
            using (EricString a = new EricString(adresse))
            using (EricString p = new EricString(port))
            {
                // aktiv becomes 1 or 0 for the native int parameter.
                return EricSetProxy(aktiv ? 1 : 0, a.Utf8, p.Utf8);
            }
        }

        public eric_fehlercode GetEricVersionInfo(out string versionXml)
        {
            eric_fehlercode rc = EricGetVersionInfo(out IntPtr xml);
            versionXml = HoleString(xml);
            return rc;
        }

        public string HoleFehlerText(eric_fehlercode rc)
        {
            // The lookup's own return code is dropped; a null pointer from it gives null.
            EricHoleFehlerText(rc, out IntPtr text);
            return HoleString(text);
        }

        public eric_fehlercode PruefeSteuerId(string steuerId)
        {
            using (EricString s = new EricString(steuerId))
            {
                return EricPruefeSteuerId(s.Utf8);
            }
        }

        public eric_fehlercode PruefeSteuernummer(string steuernummer)
        {
            using (EricString s = new EricString(steuernummer))
            {
                return EricPruefeSteuernummer(s.Utf8);
            }
        }

        public eric_fehlercode CheckBuFaNummer(string nummer)
        {
            using (EricString s = new EricString(nummer))
            {
                return EricCheckBuFaNummer(s.Utf8);
            }
        }

        public eric_fehlercode HoleFinanzamtLandNummern(out string xml)
        {
            eric_fehlercode rc = EricHoleFinanzamtLandNummern(out IntPtr text);
            xml = HoleString(text);
            return rc;
        }

        public eric_fehlercode HoleFinanzaemter(string finanzamtLandNummer, out string xml)
        {
            using (EricString s = new EricString(finanzamtLandNummer))
            {
                eric_fehlercode rc = EricHoleFinanzaemter(s.Utf8, out IntPtr text);
                xml = HoleString(text);
                return rc;
            }
        }

        public eric_fehlercode HoleFinanzamtsdaten(string bufaNr, out Finanzamtsdaten finanzamtsdaten)
        {
            using (EricString s = new EricString(bufaNr))
            {
                // The structure is filled directly by the native call, so there is no string to
                // release.
                return EricHoleFinanzamtsdaten(s.Utf8, out finanzamtsdaten);
            }
        }

        public eric_fehlercode CreateCertificates(string pin, string pfad, eric_zertifikat_parameter zertifikatParameter)
        {
            using (EricString p = new EricString(pin))
            using (EricString d = new EricString(pfad))
            {
                // The PIN goes to the library as a UTF-8 buffer that is disposed right after the
                // call.
                return EricCreateCertificates(p.Utf8, d.Utf8, zertifikatParameter);
            }
        }

        public eric_fehlercode GetHandleToCertificate(out uint zertifikatHandle, out uint seriennummer, string pfad)
        {
            using (EricString d = new EricString(pfad))
            {
                // The handle and the serial number come straight from the native out parameters.
                return EricGetHandleToCertificate(out zertifikatHandle, out seriennummer, d.Utf8);
            }
        }

        public eric_fehlercode CloseHandleToCertificate(uint zertifikatHandle)
        {
            return EricCloseHandleToCertificate(zertifikatHandle);
        }

        public eric_fehlercode GetPinStatus(uint zertifikatHandle, out uint pinStatus, uint schluesseltyp)
        {
            return EricGetPinStatus(zertifikatHandle, out pinStatus, schluesseltyp);
        }

        public eric_fehlercode GetPublicKey(eric_verschluesselungs_parameter verschluesselungsParameter, out string publicKeyBase64)
        {
            // The key arrives as library-owned text, which is copied and released.
            eric_fehlercode rc = EricGetPublicKey(verschluesselungsParameter, out IntPtr text);
            publicKeyBase64 = HoleString(text);
            return rc;
        }

        public eric_fehlercode Dekodiere(eric_verschluesselungs_parameter verschluesselungsParameter, string datenpaket, out string klartext)
        {
            using (EricString d = new EricString(datenpaket))
            {
                eric_fehlercode rc = EricDekodiere(verschluesselungsParameter, d.Utf8, out IntPtr text);
                // The plain text is copied and released; a null pointer gives null.
                klartext = HoleString(text);
                return rc;
            }
        }

        /// <summary>
        /// Puts the transfer header with the given values around the data part. A null
        /// testmerker means a live filing.
        /// </summary>
        public eric_fehlercode CreateTH(string datenteil, string verfahren, string datenart, string vorgang, string testmerker,
            string herstellerId, string datenLieferant, string versionClient, string publicKey,
            out string transferXml, out string validierung)
        {
            // All nine buffers are disposed when the block ends, after both output pointers have
            // been read.
            using (EricString dt = new EricString(datenteil))
            using (EricString vf = new EricString(verfahren))
            using (EricString da = new EricString(datenart))
            using (EricString vg = new EricString(vorgang))
            using (EricString tm = new EricString(testmerker))
            using (EricString hi = new EricString(herstellerId))
            using (EricString dl = new EricString(datenLieferant))
            using (EricString vc = new EricString(versionClient))
            using (EricString pk = new EricString(publicKey))
            {
                // Both outputs are read whatever rc is, so the validation text is also there after
                // a failure.
                eric_fehlercode rc = EricCreateTH(dt.Utf8, vf.Utf8, da.Utf8, vg.Utf8, tm.Utf8, hi.Utf8, dl.Utf8, vc.Utf8, pk.Utf8,
                    out IntPtr xml, out IntPtr text);
                transferXml = HoleString(xml);
                validierung = HoleString(text);
                return rc;
            }
        }

        public eric_fehlercode CheckXML(string verfahren, string xml, out string validierung)
        {
            using (EricString vf = new EricString(verfahren))
            using (EricString x = new EricString(xml))
            {
                eric_fehlercode rc = EricCheckXML(vf.Utf8, x.Utf8, out IntPtr text);
                validierung = HoleString(text);
                return rc;
            }
        }

        /// <summary>
        /// Checks or sends a transfer XML. antwortLaenge points to 4 bytes that receive the
        /// length of the server's answer.
        /// </summary>
        public eric_fehlercode BearbeiteVorgang(string xml, string datenartVersion, eric_bearbeitung_flag flags,
            eric_druck_parameter druckParameter, eric_verschluesselungs_parameter verschluesselungsParameter,
            IntPtr antwortLaenge, out string rueckgabe, out string serverantwort)
        {
            using (EricString x = new EricString(xml))
            using (EricString dv = new EricString(datenartVersion))
            {
                eric_fehlercode rc = EricBearbeiteVorgang(x.Utf8, dv.Utf8, flags, druckParameter, verschluesselungsParameter,
                    antwortLaenge, out IntPtr r, out IntPtr s);
                // The library's text and the server answer are read even after an error, so the
                // caller can show them alongside rc.
                rueckgabe = HoleString(r);
                serverantwort = HoleString(s);
                return rc;
            }
        }

        /// <summary>
        /// Reads the transfer ticket, the transfer header's result code and text, and the data
        /// blocks' results from a server answer.
        /// </summary>
        public eric_fehlercode GetErrormessagesFromXMLAnswer(string xml, out string transferticket, out string thCode,
            out string thText, out string blockFehler)
        {
            using (EricString x = new EricString(xml))
            {
                // Each of the four outputs is copied and released separately; a null pointer gives
                // a null string.
                eric_fehlercode rc = EricGetErrormessagesFromXMLAnswer(x.Utf8, out IntPtr t, out IntPtr c, out IntPtr tx, out IntPtr b);
                transferticket = HoleString(t);
                thCode = HoleString(c);
                thText = HoleString(tx);
                blockFehler = HoleString(b);
                return rc;
            }
        }
    }
}
