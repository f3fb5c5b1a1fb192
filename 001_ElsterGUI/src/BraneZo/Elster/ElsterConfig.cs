/*
 * Holds the settings of the Elster client, loads them from and saves them to an XML file, and
 * builds database connection strings and Entity Framework contexts from them. The data home
 * directory is resolved once per process from the command line, falling back to the common
 * application data folder, and the config file elster.xml sits there. The static factories each
 * create a fresh instance, read the default file while swallowing its errors, and use the
 * resulting connection string. Update scripts from the install sql folder run only when their MD5
 * hash is in the valid hash list, and certificate creation goes through the Eric wrapper.
 */
using lanmevio.system.data;
using lanmevio.system.tools;
using BraneZo.Controller;
using BraneZo.EricModule;
using BraneZo.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace BraneZo.Elster
{
    public class ElsterConfig
    {
        /// <summary>
        /// Shared by all instances; created on the first GetVelvaTroTools call with that call's
        /// Abrechnung connection string and reused afterwards.
        /// </summary>
        static velvatroSystemTools _tools;

        /// <summary>
        /// These defaults stay in place when readXML is not called or fails before it reaches the
        /// matching element.
        /// </summary>
        private bool _proxyEnabled = false;
        private string _proxyAddress = "none";
        private int _proxyPort = 3128;
        private string _publicKey = "";
        private string _privateKey = "";

        private string _databaseName = "dbMain";
        private string _databaseServer = "";
        /// <summary>
        /// Holds the text produced by AESCrypt.Encrypt; readXML and writeXML copy it to and from
        /// the file unchanged, and only the DatabasePassword property decrypts it.
        /// </summary>
        private string _databasePassword = "";
        private string _databaseUsername = "sa";

        private string _ansprechpartnerName = "";
        private string _ansprechpartnerEmail = "";

        private string _zertifikatPath = "";
        private string _zertifikatPIN = "";
        private bool _zertifikatAsk4PIN = false;

        private bool _datenuebermittlerBerater = false;
        private string _datenuebermittlerName = "";
        private string _datenuebermittlerPlz = "";
        private string _datenuebermittlerStrasse = "";
        private string _datenuebermittlerOrt = "";
        private string _datenuebermittlerTelefon = "";
        private string _datenuebermittlerEmail = "";

        /// <summary>
        /// Replaced in the constructor by &lt;home&gt;\ERiC\dll, and again by readXML from
        /// Elster/ERIC/DllPath.
        /// </summary>
        private string _ericdllpath = ".\\";
        private bool _testmarker = false;
        private string _logfile = "tgcelster.log";


        /// <summary>
        /// Null until getElsterHomePath resolves it; after that it is never null again, so
        /// ParseArgs runs at most once per process.
        /// </summary>
        static string _homePath = null;
        /// <summary>
        /// Set only by ParseArgs, so these flags read false until the home path has been resolved
        /// for the first time.
        /// </summary>
        static bool _forceUpdate = false;
        static bool _sqlSuper = false;
        static bool _advancedFeatures = false;

        /// <summary>
        /// Static although exposed through instance properties: readXML and the setters on any
        /// instance change them for the whole process.
        /// </summary>
        static bool _splitBescheinigungenOhneIdent = false;
        static uint _maxAnzahlBescheinigungenProSendung = 99999;

        /// <summary>
        /// Target of the parameterless writeXML; set by readXML, or by readDefaultConfigFile when
        /// elster.xml is missing, so that a following writeXML creates the file.
        /// </summary>
        string _currentConfigPath = "";

        public ElsterConfig()
        {
            // Resolving the home path here triggers the one-time command-line parsing on the first
            // construction.
            _ericdllpath = getElsterHomePath() + @"\ERiC\dll";
        }

        /// <summary>
        /// Makes sure a signing certificate exists in the home path: it first asks Eric for a
        /// handle to an existing one and calls CreateCertificates with SIGNATURE_PIN only when that
        /// lookup fails, passing contact, organisation and place names cleaned by
        /// removeSpecialChars. The returned code is that of the last of these Eric calls.
        /// </summary>
        public eric_fehlercode CreateNewCertificate()
        {
            String ericHome = _ericdllpath; // alle dll dateien koennen in das selbe Verzeichnis
            string datapath = getElsterHomePath();
            var eric = Eric.GetEric(ericHome, ericHome, false);

            var param = new eric_zertifikat_parameter
            {
                name = ElsterHelperClass.removeSpecialChars(_ansprechpartnerName),
                organisation = ElsterHelperClass.removeSpecialChars(_datenuebermittlerName),
                ort = ElsterHelperClass.removeSpecialChars(_datenuebermittlerOrt),
                land = "DE",             // zweistellige Bezeichnung fuer Deutschland
                email = _datenuebermittlerEmail,
                version = 1
            };
            UInt32 zertifikatHandle;
            UInt32 seriennummer;
            eric_fehlercode result = eric.GetHandleToCertificate(out zertifikatHandle, out seriennummer, datapath);

            if (result != eric_fehlercode.ERIC_OK)
            {
                result = eric.CreateCertificates(ElsterKonstanten.SIGNATURE_PIN, datapath, param);
            }

            eric.CloseHandleToCertificate(zertifikatHandle);

            return result;
        }

        /// <summary>
        /// Writes to the path last read or prepared; readXML or readDefaultConfigFile must set it
        /// first, since XmlWriter.Create fails on an empty path.
        /// </summary>
        public void writeXML()
        {
            writeXML(_currentConfigPath);
        }

        /// <summary>
        /// Serializes the settings into a Konfiguration document: Proxy and DatabaseConnection, an
        /// Elster element that also nests Certificate, Logging, Datenuebermittler and ERIC, and a
        /// Steuerung element after it. readXML takes the Proxy, PIN and Datenuebermittler flags
        /// from each element's first attribute, so those attributes must stay first.
        /// </summary>
        public void writeXML(string path)
        {
            var settings = new System.Xml.XmlWriterSettings { Indent = true, IndentChars = "  ", Encoding = Encoding.UTF8 };
            var writer = System.Xml.XmlWriter.Create(path, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement("Konfiguration");
            writer.WriteStartElement("Proxy"); writer.WriteAttributeString("enabled", _proxyEnabled == true ? "true" : "false");
            writer.WriteElementString("Address", _proxyAddress);
            writer.WriteElementString("Port", _proxyPort.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("DatabaseConnection");
            writer.WriteElementString("Server", _databaseServer);
            writer.WriteElementString("User", _databaseUsername);
            writer.WriteElementString("Password", _databasePassword);
            writer.WriteElementString("Database", _databaseName);
            writer.WriteEndElement();

            writer.WriteStartElement("Elster");
            writer.WriteAttributeString("Testmarker", _testmarker == true ? "true" : "false");
            writer.WriteElementString("PrivateKey", _privateKey);
            writer.WriteElementString("PublicKey", _publicKey);

            writer.WriteElementString("Ansprechpartner", _ansprechpartnerName);
            writer.WriteElementString("AnsprechpartnerEmail", _ansprechpartnerEmail);

            writer.WriteStartElement("XMLValidierungsSchema");
            writer.WriteAttributeString("Path", "");
            writer.WriteString("");
            writer.WriteEndElement();

            writer.WriteStartElement("Certificate");

            writer.WriteElementString("Path", _zertifikatPath);
            writer.WriteStartElement("PIN");
            writer.WriteAttributeString("AskUserForPIN", _zertifikatAsk4PIN == true ? "true" : "false");
            writer.WriteValue(_zertifikatPIN);
            writer.WriteEndElement();
            writer.WriteEndElement(); // Cert

            writer.WriteStartElement("Logging");
            writer.WriteStartElement("Logfile"); writer.WriteAttributeString("Loglevel", "Info"); writer.WriteValue(_logfile);
            writer.WriteEndElement();
            writer.WriteEndElement(); // Logging

            writer.WriteStartElement("Datenuebermittler");
            writer.WriteAttributeString("VerwalterAlsBerater", _datenuebermittlerBerater == true ? "true" : "false");
            writer.WriteElementString("Name", _datenuebermittlerName);
            writer.WriteElementString("PLZ", _datenuebermittlerPlz);
            writer.WriteElementString("Strasse", _datenuebermittlerStrasse);
            writer.WriteElementString("Ort", _datenuebermittlerOrt);
            writer.WriteElementString("Email", _datenuebermittlerEmail);
            writer.WriteElementString("Telefon", _datenuebermittlerTelefon);
            writer.WriteEndElement();

            writer.WriteStartElement("ERIC");
            writer.WriteElementString("DllPath", _ericdllpath);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Steuerung");
            writer.WriteElementString("SplitLstbsOhneIdNr", (SplitBescheinigungenOhneIdent) ? "true" : "false");
            writer.WriteElementString("MaxAnzahlstBsProSendung", MaxAnzahlBescheinigungenProSendung.ToString());
            writer.WriteEndElement();

            writer.WriteEndDocument();

            writer.Close();
        }

        /// <summary>
        /// Returns the element's text, or an empty string when the element is absent; a failure
        /// while reading is logged with the element name and also yields an empty string, which
        /// callers treat as missing.
        /// </summary>
        string GetElementValue(XElement e)
        {
            if (e != null)
            {
                try
                {
                    return e.Value;
                }
                catch (Exception ex)
                {
                    ErrorLogger.GetErrorLogger().logUnexpectedException(ex, "ElementName=" + e.Name);
                }
            }
            return "";
        }

        /// <summary>
        /// Always the BraneZo folder under the machine-wide application data directory, whatever -p
        /// says; the database update methods read their scripts from its sql subfolder.
        /// </summary>
        public static string getInstallSQLPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\BraneZo";
        }

        /// <summary>
        /// Reads the process command line. A single argument not starting with '-' is taken as the
        /// base path, and '-p &lt;path&gt;' sets it anywhere in the list, with a later one winning.
        /// --force-update, --sqlsuper and --advanced set the matching static flags. The base path
        /// loses a trailing backslash and then a trailing \BraneZo before \BraneZo is appended, so
        /// 'D:\Daten\BraneZo\' and 'D:\Daten' both give 'D:\Daten\BraneZo'.
        /// </summary>
        static void ParseArgs()
        {
            var args = Environment.GetCommandLineArgs();
            string basisPath = "";
            if (args.Length == 2)
            {
                if (!args[1].StartsWith("-"))
                {
                    basisPath = args[1];
                    if (basisPath.EndsWith("\\"))
                        basisPath = basisPath.Substring(0, basisPath.Length - 1);
                    if (basisPath.EndsWith("\\BraneZo"))
                        basisPath = basisPath.Substring(0, basisPath.Length - 8);
                }
            }
            int i = 1;

            if (args.Length > 1)
            {
                while (i < args.Length)
                {
                    if (args[i] == "-p")
                    {
                        // A -p at the end of the list, with no value after it, is ignored.
                        if (args.Length > i + 1)
                        {
                            basisPath = args[i + 1];
                            if (basisPath.EndsWith("\\"))
                                basisPath = basisPath.Substring(0, basisPath.Length - 1);
                            if (basisPath.EndsWith("\\BraneZo"))
                                basisPath = basisPath.Substring(0, basisPath.Length - 8);
                        }
                    }
                    if (args[i] == "--force-update")
                    {
                        _forceUpdate = true;
                    }

                    if (args[i] == "--sqlsuper")
                    {
                        _sqlSuper = true;
                    }
                    if (args[i] == "--advanced")
                        _advancedFeatures = true;
                    i++;
                }
            }
            // With no base path the home path stays null and getElsterHomePath applies its
            // default.
            if (basisPath != "")
                _homePath = basisPath + @"\BraneZo";
        }
        /// <summary>
        /// Resolves the home path once and caches it in _homePath; every later call returns the
        /// cached value.
        /// </summary>
        public static string getElsterHomePath()
        {
            string path = "";
            if (_homePath == null)
            {
                ParseArgs();

                // ParseArgs leaves _homePath null when no path was given; the default then is
                // <CommonApplicationData>\BraneZo, the same folder getInstallSQLPath returns.
                if (_homePath == "" || _homePath == null)
                {
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    _homePath = path + @"\BraneZo";
                }
            }
            return _homePath;
        }
        /// <summary>
        /// These three flags are meaningful only after getElsterHomePath, or an ElsterConfig
        /// constructor, has run once.
        /// </summary>
        public static bool advanced()
        {
            return _advancedFeatures;
        }
        public static bool forceUpdate()
        {
            return _forceUpdate;
        }
        public static bool SQLSuperUser()
        {
            return _sqlSuper;
        }
        public static string getElsterApacheFopPath()
        {
            return getElsterHomePath() + @"\fop";
        }
        /// <summary>
        /// PDF output depends only on whether the fop folder exists under the home path.
        /// </summary>
        public static bool makePDF()
        {
            return System.IO.Directory.Exists(getElsterApacheFopPath());
        }

        /// <summary>
        /// Loads &lt;home&gt;\elster.xml, creating the home folder first if needed. When the file
        /// is missing, it records that path as the current config path and throws
        /// FileNotFoundException, so a caller can catch it and later save defaults there with
        /// writeXML(); the static factories swallow the exception and go on with the built-in
        /// defaults.
        /// </summary>
        public void readDefaultConfigFile()
        {
            String path = getElsterHomePath();

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            if (Directory.Exists(path))
            {
                if (File.Exists(path + @"\elster.xml"))
                {
                    readXML(path + @"\elster.xml");
                    return;
                }
            }
            _currentConfigPath = path + @"\elster.xml";
            throw new FileNotFoundException();
        }

        /// <summary>
        /// The path is stored before loading, so it is kept even if loading fails. Load and parse
        /// errors are logged and rethrown, and fields assigned before a failure keep their new
        /// values.
        /// </summary>
        public void readXML(string path)
        {
            _currentConfigPath = path;
            XDocument doc = null;
            try { doc = XDocument.Load(path); } catch (Exception e) { ErrorLogger.GetErrorLogger().logUnexpectedException(e); throw; }

            try
            {
                XElement eElster = doc.Element("Konfiguration");
                XElement e = eElster.Element("Proxy");
                _proxyAddress = GetElementValue(e.Element("Address"));
                // Convert.ToInt32 throws FormatException for the empty string returned when Port
                // is missing, which fails the whole read.
                _proxyPort = Convert.ToInt32(GetElementValue(e.Element("Port")));
                // The enabled flag comes from the first attribute, whatever its name; the
                // comparison ignores case.
                _proxyEnabled = (e.FirstAttribute.Value.ToLower() == "true") ? true : false;

                e = eElster.Element("DatabaseConnection");
                _databaseName = GetElementValue(e.Element("Database"));
                _databaseServer = GetElementValue(e.Element("Server"));
                _databaseUsername = GetElementValue(e.Element("User"));
                _databasePassword = GetElementValue(e.Element("Password"));

                // Steuerung is optional and sits beside Elster directly under Konfiguration; when
                // it is absent, the static values stay as they were.
                e = eElster.Element("Steuerung");
                if (e != null)
                {
                    // Only the exact lowercase text 'true' enables splitting, unlike the
                    // case-insensitive flags.
                    _splitBescheinigungenOhneIdent = (GetElementValue(e.Element("SplitLstbsOhneIdNr")) == "true") ? true : false;
                    // An empty or missing MaxAnzahlstBsProSendung falls back to 99999, the same
                    // value as the field initializer.
                    if (GetElementValue(e.Element("MaxAnzahlstBsProSendung")) == "")
                    {
                        _maxAnzahlBescheinigungenProSendung = 99999;
                    }
                    else
                    {
                        _maxAnzahlBescheinigungenProSendung = Convert.ToUInt32(GetElementValue(e.Element("MaxAnzahlstBsProSendung")));
                    }
                }

                e = eElster.Element("Elster");
                _publicKey = GetElementValue(e.Element("PublicKey"));
                _privateKey = GetElementValue(e.Element("PrivateKey"));

                _testmarker = (e.Attribute("Testmarker").Value.ToLower() == "true") ? true : false;

                // ERIC and Certificate are required inside Elster; a missing one raises a
                // NullReferenceException, which is logged and rethrown.
                _ericdllpath = GetElementValue(e.Element("ERIC").Element("DllPath"));
                _ansprechpartnerName = GetElementValue(e.Element("Ansprechpartner"));
                _ansprechpartnerEmail = GetElementValue(e.Element("AnsprechpartnerEmail"));

                XElement cert = e.Element("Certificate");
                _zertifikatPath = GetElementValue(cert.Element("Path"));
                _zertifikatPIN = GetElementValue(cert.Element("PIN"));
                // Reading the PIN flag requires the PIN element to carry at least one attribute.
                _zertifikatAsk4PIN = (cert.Element("PIN").FirstAttribute.Value.ToLower() == "true") ? true : false;

                // Datenuebermittler is optional; when absent, the previous values remain,
                // initially empty strings and false.
                var infoelement = e.Element("Datenuebermittler");
                if (infoelement != null)
                {
                    _datenuebermittlerName = GetElementValue(infoelement.Element("Name"));
                    _datenuebermittlerOrt = GetElementValue(infoelement.Element("Ort"));
                    _datenuebermittlerPlz = GetElementValue(infoelement.Element("PLZ"));
                    _datenuebermittlerStrasse = GetElementValue(infoelement.Element("Strasse"));
                    _datenuebermittlerTelefon = GetElementValue(infoelement.Element("Telefon"));
                    _datenuebermittlerEmail = GetElementValue(infoelement.Element("Email"));
                    _datenuebermittlerBerater = (infoelement.FirstAttribute.Value.ToLower() == "true") ? true : false;
                }
            }

            catch (Exception ex)
            {
                ErrorLogger.GetErrorLogger().logUnexpectedException(ex);
                throw ex;
            }
        }

        public bool ProxyEnabled
        {
            get { return _proxyEnabled; }
            set { _proxyEnabled = value; }
        }
        public string ProxyAddress
        {
            get { return _proxyAddress; }
            set { _proxyAddress = value; }
        }
        public int ProxyPort
        {
            get { return _proxyPort; }
            set { _proxyPort = value; }
        }
        public string DatabaseServer
        {
            get { return _databaseServer; }
            set { _databaseServer = value; }
        }
        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }
        public string DatabaseUsername
        {
            get { return _databaseUsername; }
            set { _databaseUsername = value; }
        }
        public string DatabasePassword
        {
            get { return lanmevio.system.tools.AESCrypt.Decrypt(_databasePassword); }
            set { _databasePassword = lanmevio.system.tools.AESCrypt.Encrypt(value); }
        }
        public bool Testmarker
        {
            get { return _testmarker; }
            set { _testmarker = value; }
        }
        public string AnsprechpartnerName
        {
            get { return _ansprechpartnerName; }
            set { _ansprechpartnerName = value; }
        }
        public string AnsprechpartnerEmail
        {
            get { return _ansprechpartnerEmail; }
            set { _ansprechpartnerEmail = value; }
        }

        public string ZertifikatPfad
        {
            get { return _zertifikatPath; }
            set { _zertifikatPath = value; }
        }
        public string ZertifikatPIN
        {
            get { return _zertifikatPIN; }
            set { _zertifikatPIN = value; }
        }
        public bool ZertifikatAskUser4Password
        {
            get { return true; }
            set { _zertifikatAsk4PIN = value; }
        }
        /// <summary>
        /// Empty string until the home path has been resolved.
        /// </summary>
        public string BraneZoHomePath
        {
            get { return _homePath ?? ""; }
        }
        public string Logfile
        {
            get { return _logfile; }
            set { _logfile = value; }
        }
        public bool DatenuebermittlerAlsBerater
        {
            get { return _datenuebermittlerBerater; }
            set { _datenuebermittlerBerater = value; }
        }
        public string DatenuebermittlerName
        {
            get { return _datenuebermittlerName; }
            set { _datenuebermittlerName = value; }
        }
        public string DatenuebermittlerStrasse
        {
            get { return _datenuebermittlerStrasse; }
            set { _datenuebermittlerStrasse = value; }
        }
        public string DatenuebermittlerOrt
        {
            get { return _datenuebermittlerOrt; }
            set { _datenuebermittlerOrt = value; }
        }
        public string DatenuebermittlerPLZ
        {
            get { return _datenuebermittlerPlz; }
            set { _datenuebermittlerPlz = value; }
        }
        public string DatenuebermittlerEmail
        {
            get { return _datenuebermittlerEmail; }
            set { _datenuebermittlerEmail = value; }
        }
        public string DatenuebermittlerTelefon
        {
            get { return _datenuebermittlerTelefon; }
            set { _datenuebermittlerTelefon = value; }
        }
        public string PublicKey
        {
            set { _publicKey = value; }
            get { return _publicKey; }
        }
        public string EricDLLPath
        {
            set { _ericdllpath = value; }
            get { return _ericdllpath; }
        }
        /// <summary>
        /// Appends ERIC_DLL_VERSION to the DLL path as a further path segment.
        /// </summary>
        public string EricDLLPathVersion
        {
            get { return _ericdllpath + @"\" + ElsterKonstanten.ERIC_DLL_VERSION; }
        }
        public bool SplitBescheinigungenOhneIdent
        {
            get => _splitBescheinigungenOhneIdent;
            set => _splitBescheinigungenOhneIdent = value;
        }
        public uint MaxAnzahlBescheinigungenProSendung
        {
            get => _maxAnzahlBescheinigungenProSendung;
            set => _maxAnzahlBescheinigungenProSendung = value;
        }

        /// <summary>
        /// Builds the Entity Framework connection string for the main model. The SQL Server part
        /// uses DatabaseServer and DatabaseName, with Windows integrated security when the user
        /// name is blank and otherwise a SQL login with the trimmed user name and the decrypted
        /// password. It is wrapped with the System.Data.SqlClient provider and the Model.Model1
        /// metadata resources. For example, server 'srv', database 'dbMain' and a blank user give
        /// 'Data Source=srv;Initial Catalog=dbMain;Integrated Security=True' as the provider
        /// string.
        /// </summary>
        String DefaultConnectionString()
        {
            System.Data.SqlClient.SqlConnectionStringBuilder sqlBuilder =
                                  new System.Data.SqlClient.SqlConnectionStringBuilder();
            sqlBuilder.DataSource = this.DatabaseServer;
            sqlBuilder.InitialCatalog = this.DatabaseName;
            if (this.DatabaseUsername.Trim() == "")
                sqlBuilder.IntegratedSecurity = true;
            else
            {
                sqlBuilder.IntegratedSecurity = false;
                sqlBuilder.UserID = this.DatabaseUsername.Trim();
                sqlBuilder.Password = this.DatabasePassword;
            }
            string connectionString = sqlBuilder.ToString();

            System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder entityBuilder =
                                  new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();
            entityBuilder.Provider = "System.Data.SqlClient";
            entityBuilder.ProviderConnectionString = connectionString;
            entityBuilder.Metadata = @"res://*/Model.Model1.csdl|res://*/Model.Model1.ssdl|res://*/Model.Model1.msl";
            return entityBuilder.ToString();
        }

        /// <summary>
        /// Uses the default config file if it can be read, and the built-in defaults otherwise.
        /// </summary>
        public static String DefaultAbrechnungConnectionString()
        {
            ElsterConfig cfg = new ElsterConfig();
            try { cfg.readDefaultConfigFile(); } catch { }

            return cfg.AbrechnungConnectionString();
        }

        /// <summary>
        /// Same SQL part as DefaultConnectionString; only the metadata resources differ, naming
        /// Model1 at the assembly root instead of under Model.
        /// </summary>
        string AbrechnungConnectionString()
        {
            System.Data.SqlClient.SqlConnectionStringBuilder sqlBuilder =
                                  new System.Data.SqlClient.SqlConnectionStringBuilder();
            sqlBuilder.DataSource = this.DatabaseServer;
            sqlBuilder.InitialCatalog = this.DatabaseName;
            if (this.DatabaseUsername.Trim() == "")
                sqlBuilder.IntegratedSecurity = true;
            else
            {
                sqlBuilder.IntegratedSecurity = false;
                sqlBuilder.UserID = this.DatabaseUsername.Trim();
                sqlBuilder.Password = this.DatabasePassword;
            }
            string connectionString = sqlBuilder.ToString();

            System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder entityBuilder =
                                  new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();
            entityBuilder.Provider = "System.Data.SqlClient";
            entityBuilder.ProviderConnectionString = connectionString;
            entityBuilder.Metadata = @"res://*/Model1.csdl|res://*/Model1.ssdl|res://*/Model1.msl";
            return entityBuilder.ToString();
        }

        /// <summary>
        /// Opens and closes a connection with the main connection string; any exception from Open
        /// or Close yields false instead of propagating.
        /// </summary>
        public Boolean testDefaultConnectionString()
        {
            using (System.Data.Entity.Core.EntityClient.EntityConnection con = new System.Data.Entity.Core.EntityClient.EntityConnection(DefaultConnectionString()))
            {
                try
                {
                    con.Open();
                    con.Close();
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns a context for the main model without checking the connection; a missing or
        /// unreadable config file falls back silently to the defaults.
        /// </summary>
        public static ElsterGUI.Model.dbMainDevelopBraneZoEntities getDefaultContext()
        {
            ElsterConfig cfg = new ElsterConfig();
            try { cfg.readDefaultConfigFile(); } catch { }

            return new ElsterGUI.Model.dbMainDevelopBraneZoEntities(cfg.DefaultConnectionString());
        }

        /// <summary>
        /// Like getDefaultContext() but opens a test connection first and throws ArgumentException
        /// when it fails; the test runs whatever value testConnection has.
        /// </summary>
        public static ElsterGUI.Model.dbMainDevelopBraneZoEntities getDefaultContext(Boolean testConnection)
        {
            ElsterConfig cfg = new ElsterConfig();
            try { cfg.readDefaultConfigFile(); } catch { }


            if (!cfg.testDefaultConnectionString())
                throw new ArgumentException("Datenbankverbindung konnte nicht aufbebaut werden");

            return new ElsterGUI.Model.dbMainDevelopBraneZoEntities(cfg.DefaultConnectionString());
        }

        /// <summary>
        /// Returns a context for the Abrechnung model built from the default config, falling back
        /// to the defaults when the file cannot be read.
        /// </summary>
        public static lanmevio.system.data.dbMainAbrechnungEntities getAbrechnungContext()
        {
            ElsterConfig cfg = new ElsterConfig();
            try { cfg.readDefaultConfigFile(); } catch { }
            return new lanmevio.system.data.dbMainAbrechnungEntities(cfg.AbrechnungConnectionString());
        }

        /// <summary>
        /// Every call reads the config file again, but only the first call's connection string
        /// creates the cached instance.
        /// </summary>
        public static velvatroSystemTools GetVelvaTroTools()
        {
            ElsterConfig cfg = new ElsterConfig();
            try { cfg.readDefaultConfigFile(); } catch { }
            if (_tools == null)
                _tools = new velvatroSystemTools(cfg.AbrechnungConnectionString());
            return _tools;
        }



        internal string create_hashes()
        {
            string sqlpath = getElsterHomePath() + @"\sql";
            var files = new List<string>(Directory.GetFiles(sqlpath, "*.sql").OrderBy(x => x));

            StringBuilder sb = new StringBuilder("// valid hashes generated " + System.DateTime.Today.ToString("dd.MM.yyyy") + "\n\npublic static string[] valid_hashes = {\n");
            String dlm = ",";

            foreach (var fileName in files)
            {
                var sql = File.ReadAllText(fileName);
                string hash = velvatroSystemTools.GetMD5Hash(sql);
                sb.Append("\""+ hash + "\""+ dlm +"\t// "+fileName.Substring(fileName.LastIndexOf('\\')+1)+"\n");
            }

            sb.Append("};");
            File.WriteAllText(sqlpath + @"\hashes.txt", sb.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Deletes every *.sql file in the install sql folder; Directory.GetFiles throws when that
        /// folder does not exist.
        /// </summary>
        internal void RemoveDBUpdateFiles()
        {
            string sqlpath = getInstallSQLPath() + @"\sql";
            var files = new List<string>(Directory.GetFiles(sqlpath, "*.sql").OrderBy(x => x));
            foreach (var fileName in files)
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
        }

        /// <summary>
        /// Runs each *.ssql script from the install sql folder, in name order, against the main
        /// database if that database exists. A script whose hash is not listed is renamed with
        /// _invalid_hash and skipped. A script that fails is logged and renamed with _failed, and a
        /// successful one is deleted after a 70 ms pause. Returns false only when an exception
        /// escapes the loop, for example while creating the context or listing the folder; script
        /// failures still return true.
        /// </summary>
        internal bool doSqlCommands()
        {
            int count = 0;
            try
            {
                using ElsterGUI.Model.dbMainDevelopBraneZoEntities db = ElsterConfig.getDefaultContext();
                if (db.Database.Exists())
                {
                    string path = ElsterConfig.getInstallSQLPath() + @"\sql";
                    var files = new List<string>(Directory.GetFiles(path, "*.ssql").OrderBy(x => x));
                    foreach (var fileName in files)
                    {
                        String sql = File.ReadAllText(fileName);
                        // Wie in CheckAndUpdateDB läuft nur ein Skript, dessen MD5 in valid_hashes steht.
                        if (!_globals.valid_hashes.Contains(velvatroSystemTools.GetMD5Hash(sql)))
                        {
                            File.Move(fileName, fileName + "_invalid_hash");
                            continue;
                        }
                        try
                        {
                            db.Database.ExecuteSqlCommand(sql);
                            count++;
                            System.Threading.Thread.Sleep(70);
                        }
                        catch (Exception ex)
                        {
                            File.Move(fileName, fileName + "_failed");
                            ErrorLogger.GetErrorLogger().logUnexpectedException(ex, "ElementName=" + ex.StackTrace);

                        }
                        // After a failure the file has already been renamed, so only scripts that
                        // ran successfully are deleted here.
                        if (File.Exists(fileName))
                            File.Delete(fileName);

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Applies the *.sql update scripts from the install sql folder the same way doSqlCommands
        /// handles *.ssql files. It then records PRODUCT_DB_VERSION as the gkBraneZoVersion global
        /// when at least MIN_COUNT_SQL_SCRIPTS scripts succeeded. When the database does not exist,
        /// nothing runs and count stays 0.
        /// </summary>
        internal bool CheckAndUpdateDB()
        {
            int count = 0;
            try
            {
                using ElsterGUI.Model.dbMainDevelopBraneZoEntities db = ElsterConfig.getDefaultContext();
                if (db.Database.Exists())
                {
                    string path = ElsterConfig.getInstallSQLPath() + @"\sql";
                    var files = new List<string>(Directory.GetFiles(path, "*.sql").OrderBy(x => x));
                    foreach (var fileName in files)
                    {
                        String sql = File.ReadAllText(fileName);
                        String hash = velvatroSystemTools.GetMD5Hash(sql);
                        if (_globals.valid_hashes.Contains(hash))
                        {
                            try
                            {
                                db.Database.ExecuteSqlCommand(sql);
                                count++;
                                System.Threading.Thread.Sleep(70);
                            }
                            catch (Exception ex)
                            {
                                File.Move(fileName, fileName + "_failed");
                                ErrorLogger.GetErrorLogger().logUnexpectedException(ex, "ElementName=" + ex.StackTrace);

                            }
                            if (File.Exists(fileName))
                                File.Delete(fileName);
                        }
                        else
                        {
                            // File.Move throws if a file with the target name already exists,
                            // which ends the whole run with false.
                            File.Move(fileName, fileName + "_invalid_hash");
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            // count includes only scripts that ran without error; an exception earlier returns
            // false without touching the stored version.
            if (count >= ElsterKonstanten.MIN_COUNT_SQL_SCRIPTS)
                GetVelvaTroTools().SetGlobalValue(velvatroSystemTools.EnumGlobalKeys.gkBraneZoVersion, ElsterKonstanten.PRODUCT_DB_VERSION);
            return true;
        }


    }
}
