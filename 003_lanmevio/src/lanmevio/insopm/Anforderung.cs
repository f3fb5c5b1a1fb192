/*
 * Builds a request of a given type from its GUID and fills name, remark and price by looking up
 * the matching export data section, report or report data source through the shared
 * velvatroSystemTools instance. Both constructors pass into init, so every instance runs the same
 * lookup when it is created. Only Menge can be changed afterwards. The creation time is taken when
 * the object is built.
 */
using System;
using lanmevio.system.tools;
using lanmevio.system.data;

namespace lanmevio.insopm
{
    public class Anforderung
    {
        private Guid _anforderungGUID;
        private AnforderungTypEnum _anforderungtyp;
        private string _bemerkung;
        private string _name;
        /// <summary>
        /// Set when the object is constructed, so Erstellt and ErstelltAsString give the moment of
        /// construction.
        /// </summary>
        private DateTime _erstellt = DateTime.Now;
        private double _preis;
        private int _menge;
        /// <summary>
        /// Stays null unless the request is of type Word and a pkReport was passed.
        /// </summary>
        private string _templatePath;


        public int Menge
        {
            get { return _menge; }
            set { _menge = value; }
        }

        public string TemplatePath
        {
            get { return _templatePath; }
        }

    #region Properties

        /// <summary>
        /// The "G" format gives the enum member's name, so Export yields "Export".
        /// </summary>
        public string AnforderungTypInternalName()
        {
            return _anforderungtyp.ToString("G");
        }

        public double Preis
        {
            get { return _preis; }
        }

        /// <summary>
        /// Reportname(QueryName, Datasectionname) routingName
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Beschreibung Report(QueryBeschreibung, Datasectionbeschr)
        /// </summary>
        public string Bemerkung
        {
            get { return _bemerkung; }
        }

        public AnforderungTypEnum AnforderungTyp
        {
            get { return this._anforderungtyp; }
        }

        public Guid AnforderungGUID
        {
            get { return this._anforderungGUID; }
        }

        public string ErstelltAsString
        {
            // Day.month.year with a 24-hour clock and seconds, independent of the creation time's
            // own culture settings.
            get { return this._erstellt.ToString("dd.MM.yyyy HH:mm:ss"); }
        }

        public DateTime Erstellt
        {
            get { return this._erstellt; }
        }
    #endregion Properties
        /// <summary>
        /// If the string does not parse, TryParse leaves Guid.Empty and init still runs its lookup
        /// with that empty GUID.
        /// </summary>
        public Anforderung(string anforderungguid, AnforderungTypEnum anforderungtyp, string pkReport = null)
        {
            Guid anforderungGuid = Guid.Empty;
            Guid.TryParse(anforderungguid, out anforderungGuid);
            this.init(anforderungGuid, anforderungtyp, pkReport);
        }

        public Anforderung(Guid anforderungguid, AnforderungTypEnum anforderungtyp, string pkReport = null)
        {
            this.init(anforderungguid, anforderungtyp, pkReport);
        }

        /// <summary>
        /// The GUID and type are stored first because the lookups below read _anforderungGUID.
        /// </summary>
        private void init(Guid anforderungguid, AnforderungTypEnum anforderungtyp, string pkReport = null)
        {
            this._anforderungGUID = anforderungguid;
            this._anforderungtyp = anforderungtyp;
            txReport report = null;
            switch (anforderungtyp)
            {
                // Audit, Elster, sonstiges and any other value leave name and remark null and
                // price 0.
                case AnforderungTypEnum.Audit:
                    break;
                case AnforderungTypEnum.Elster:
                    break;
                case AnforderungTypEnum.Export:
                    var exportDataSection = velvatroSystemTools.GetVelvaTroTools().GetExportDataSectionByRequest(this._anforderungGUID);
                    this._name = exportDataSection.DataQuery;
                    this._bemerkung = exportDataSection.Beschreibung;
                    this._preis = exportDataSection.Price;
                    break;
                case AnforderungTypEnum.Print:
                   report = velvatroSystemTools.GetVelvaTroTools().GetReportByRequest(this._anforderungGUID);
                    this._name = report.Bericht;
                    this._bemerkung = report.Beschreibung;
                    this._preis = report.Price;
                    break;
                case AnforderungTypEnum.Word:
                    // Name comes from the data source's query and remark from its data source
                    // name.
                    var qryDatenquelle = velvatroSystemTools.GetVelvaTroTools().GetReportDatasourceByRequest(this._anforderungGUID);
                    this._name = qryDatenquelle.Query;
                    this._bemerkung = qryDatenquelle.Datenquelle;

                    // When pkReport is given, an unparseable value becomes Guid.Empty, and a
                    // report that is not found gives an empty template path rather than null.
                    if (pkReport != null)
                    {
                        Guid pkReportGuid = Guid.Empty;
                        Guid.TryParse(pkReport, out pkReportGuid);
                        report = velvatroSystemTools.GetVelvaTroTools().GetReportByPK(pkReportGuid);
                        _templatePath = null == report ? "" : report.Bericht;
                    }
                    // The price comes from the data source, not from the template report.
                    this._preis = qryDatenquelle.Price;
                    break;
                case AnforderungTypEnum.sonstiges:
                    break;
                default:
                    break;
            }
        }
    }
}
