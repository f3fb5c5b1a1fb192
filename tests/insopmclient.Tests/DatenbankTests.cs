/*
 * Drives the database paths until the connection attempt fails. No server listens on the port, so
 * each path must get far enough to try to connect. xunit creates a new instance for every test, so
 * the constructor installs the connection before each one.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;
using lanmevio.insopm;
using lanmevio.system.tools;
using Xunit;

namespace insopmclient.Tests
{
    /// <summary>
    /// The database paths of 003, up to the server: no SQL Server runs here, so each path must get
    /// as far as opening the connection (the model loaded and the query translated) and fail there.
    /// </summary>
    public class DatenbankTests
    {
        public DatenbankTests()
        {
            SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder();
            // "host,port" is the SqlClient form for an explicit port. FreierPort supplies a port
            // that nothing listens on at that moment.
            sql.DataSource = "localhost," + InsopmServer.FreierPort();
            sql.InitialCatalog = "dbMain";
            sql.UserID = "test";
            sql.Password = "test";
            // A one-second timeout makes the failed connect come back quickly.
            sql.ConnectTimeout = 1;
            EntityConnectionStringBuilder e = new EntityConnectionStringBuilder();
            e.Provider = "System.Data.SqlClient";
            e.ProviderConnectionString = sql.ToString();
            e.Metadata = "res://*/Model1.csdl|res://*/Model1.ssdl|res://*/Model1.msl";
            // Sets the connection that GetVelvaTroTools and berechnung use.
            new velvatroSystemTools(e.ToString());
        }

        private static void ErreichtServer(Action a)
        {
            Exception e = Record.Exception(a);
            // The loop walks the InnerException chain, because an SqlException may arrive wrapped,
            // for example inside an entity exception. Any other failure leaves e null and the type
            // check fails.
            while (e != null && !(e is SqlException))
                e = e.InnerException;
            Assert.IsType<SqlException>(e);
        }

        [Theory]
        [InlineData(AnforderungTypEnum.Print)]
        [InlineData(AnforderungTypEnum.Export)]
        [InlineData(AnforderungTypEnum.Word)]
        public void Anforderung_liest_Bericht_oder_Datenquelle(AnforderungTypEnum typ)
        {
            ErreichtServer(() => new Anforderung(Guid.NewGuid(), typ, Guid.NewGuid().ToString()));
        }

        [Fact]
        public void Verfahren_wird_aus_der_Datenbank_geladen()
        {
            ErreichtServer(() => new AbrechnungVerfahrensdaten("IN 1/24"));
        }

        [Fact]
        public void Senden_XML_und_Speichern_gehen_zur_Datenbank()
        {
            LanmeVioWebserviceClient client = new LanmeVioWebserviceClient();
            client.Abrechnungsdaten = new AbrechnungVerfahrensdaten(null);
            client.Anforderung = new Anforderung(Guid.NewGuid(), AnforderungTypEnum.Audit);
            // With DatasourceAsSQL set, send gets past the argument check that AnforderungTests
            // hits and goes on to the database.
            client.DatasourceAsSQL = "SELECT PK AS pk, APIN AS apin, NULL AS apin2 FROM txKlient";

            ErreichtServer(() => client.send());
            ErreichtServer(() => client.getXML());
            ErreichtServer(() => client.saveLocalData());
        }
    }
}
