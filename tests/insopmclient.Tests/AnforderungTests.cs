/*
 * Tests the parts of Anforderung, AbrechnungVerfahrensdaten and LanmeVioWebserviceClient.send that
 * finish without opening a database connection.
 */
using System;
using lanmevio.insopm;
using Xunit;

namespace insopmclient.Tests
{
    /// <summary>The parts of 003 that need no database.</summary>
    public class AnforderungTests
    {
        [Theory]
        [InlineData(AnforderungTypEnum.Elster)]
        [InlineData(AnforderungTypEnum.sonstiges)]
        [InlineData(AnforderungTypEnum.Audit)]
        public void Typen_ohne_Datenbank_laden_nichts(AnforderungTypEnum typ)
        {
            // A string that is not a GUID leaves AnforderungGUID at Guid.Empty. For these three
            // types Name, Bemerkung and TemplatePath stay null and Preis stays 0.
            Anforderung a = new Anforderung("keine GUID", typ);

            Assert.Equal(Guid.Empty, a.AnforderungGUID);
            Assert.Equal(typ.ToString(), a.AnforderungTypInternalName());
            Assert.Null(a.Name);
            Assert.Null(a.Bemerkung);
            Assert.Null(a.TemplatePath);
            Assert.Equal(0, a.Preis);
        }

        [Fact]
        public void Ohne_Aktenzeichen_wird_Registrierung_abgerechnet()
        {
            // A null Aktenzeichen gives fixed values: type Registrierung, name "Diverse" and AZ
            // "Ohne".
            AbrechnungVerfahrensdaten d = new AbrechnungVerfahrensdaten(null);

            Assert.Equal(RechnungsTypEnum.Registrierung, d.RechnungsTyp);
            Assert.Equal("Diverse", d.Verfahrensname);
            Assert.Equal("Ohne", d.VerfahrensAZ);
            Assert.Equal(Guid.Empty, d.VerfahrensGUID);
            Assert.Null(d.RechnName);
        }

        [Fact]
        public void Send_verlangt_die_SQL_Datenquelle()
        {
            LanmeVioWebserviceClient client = new LanmeVioWebserviceClient();
            client.Abrechnungsdaten = new AbrechnungVerfahrensdaten(null);
            client.Anforderung = new Anforderung(Guid.NewGuid(), AnforderungTypEnum.Audit);
            // An empty AccountingDataAsList is not enough: without DatasourceAsSQL, send throws
            // before any database work, whereas DatenbankTests sets it and reaches the server.
            client.AccountingDataAsList = new System.Collections.Generic.List<lanmevio.system.tools.velvatroSystemTools.AccountingRecordRAW>();

            ArgumentNullException e = Assert.Throws<ArgumentNullException>(() => client.send());
            Assert.Equal("Datenquelle(SQL)", e.ParamName);
        }
    }
}
