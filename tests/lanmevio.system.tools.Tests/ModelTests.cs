/*
 * Builds an Entity Framework context over the model embedded in the data assembly and checks that
 * LINQ queries turn into SQL text with the expected tables, columns and predicates. Each test
 * calls Context() for a fresh context that a using block disposes. Calling ToString on an
 * IQueryable returns its generated SQL. The assertions are substring checks, so they depend on how
 * the SQL Server provider formats its output. The last test uses change tracking instead: adding a
 * header through the non-generic Set also marks its attached detail as Added.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using lanmevio.system.data;
using Xunit;

namespace lanmevio.system.tools.Tests
{
    /// <summary>
    /// No SQL Server runs here: the model loads from the embedded resources, and each query that
    /// velvatroSystemTools forms is turned into SQL without a connection.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Returns a new, undisposed context on each call. The provider connection string is only
        /// used when a query runs or SaveChanges is called, and these tests do neither, so
        /// localhost is never contacted.
        /// </summary>
        static dbMainAbrechnungEntities Context()
        {
            // The same form that velvatroSystemTools and ElsterConfig build.
            EntityConnectionStringBuilder eBld = new EntityConnectionStringBuilder();
            eBld.Provider = "System.Data.SqlClient";
            eBld.ProviderConnectionString = "Data Source=localhost;Initial Catalog=dbMain;Integrated Security=True";
            eBld.Metadata = "res://*/Model1.csdl|res://*/Model1.ssdl|res://*/Model1.msl";
            return new dbMainAbrechnungEntities(eBld.ToString());
        }

        [Fact]
        public void Model_LoadsFromEmbeddedResources()
        {
            using (var db = Context())
            {
                // ToString on a whole DbSet yields its plain SELECT. The FROM clause confirms that
                // each entity set maps to that table in the dbo schema.
                Assert.Contains("FROM [dbo].[txAbrechnung]", db.txAbrechnung.ToString());
                Assert.Contains("FROM [dbo].[txAbrechnungDetail]", db.txAbrechnungDetail.ToString());
                Assert.Contains("FROM [dbo].[txReport]", db.txReport.ToString());
                Assert.Contains("FROM [dbo].[txReportDatasource]", db.txReportDatasource.ToString());
                Assert.Contains("FROM [dbo].[tbl_ExportDataSections]", db.tbl_ExportDataSections.ToString());
                Assert.Contains("FROM [dbo].[tblVerfahren]", db.tblVerfahren.ToString());
                Assert.Contains("FROM [dbo].[txGlobal]", db.txGlobal.ToString());
                Assert.Contains("FROM [dbo].[sys_UpdateProtocol]", db.sys_UpdateProtocol.ToString());
            }
        }

        [Fact]
        public void GetGlobalValue_QueriesGKey()
        {
            var key = velvatroSystemTools.EnumGlobalKeys.gkWSServiceRemoteHost;
            using (var db = Context())
            {
                // The enum is cast to int inside the predicate. The captured value becomes a SQL
                // parameter, so the check stops at "[gKey] =" rather than naming the number.
                // gValue appears because the whole row is selected.
                string sql = db.txGlobal.Where(globalValues => globalValues.gKey == (int)key).ToString();

                Assert.Contains("[dbo].[txGlobal]", sql);
                Assert.Contains("[gKey] =", sql);
                Assert.Contains("[gValue]", sql);
            }
        }

        [Fact]
        public void Berechnung_WithoutMorefields_JoinsDetailsOfTheRequest()
        {
            Guid pkAnforderung = Guid.NewGuid(), pk = Guid.NewGuid();
            using (var dbp = Context())
            {
                // Joins each header to its details on PK = FKtxAbrechnung, then filters on both
                // the request key and the record key. The captured Guids become parameters, which
                // is why each assertion ends at "=".
                string sql = (from n in dbp.txAbrechnung
                              join nd in dbp.txAbrechnungDetail on n.PK equals nd.FKtxAbrechnung
                              where n.pkanforderung == pkAnforderung && nd.pkrecord == pk
                              select nd).ToString();

                Assert.Contains("[dbo].[txAbrechnung]", sql);
                Assert.Contains("[dbo].[txAbrechnungDetail]", sql);
                Assert.Contains("[FKtxAbrechnung]", sql);
                Assert.Contains("[pkanforderung] =", sql);
                Assert.Contains("[pkrecord] =", sql);
            }
        }

        [Fact]
        public void Berechnung_RidFirst_LooksForDetailsWithoutMorefields()
        {
            Guid pkAnforderung = Guid.NewGuid(), pk = Guid.NewGuid();
            using (var dbp = Context())
            {
                // Comparing morefields to a null constant is translated as IS NULL, not as "=
                // NULL", which would match no rows in SQL.
                string sql = (from nd in dbp.txAbrechnungDetail
                              join n in dbp.txAbrechnung on nd.FKtxAbrechnung equals n.PK
                              where n.pkanforderung == pkAnforderung && nd.pkrecord == pk && nd.morefields == null
                              select nd).ToString();

                Assert.Contains("[morefields] IS NULL", sql);
                Assert.Contains("[pkrecord] =", sql);
            }
        }

        [Fact]
        public void Berechnung_RidLater_ComparesThePartBeforeRid()
        {
            Guid pkAnforderung = Guid.NewGuid(), pk = Guid.NewGuid();
            string morefields = "A12, RID:x";
            // For "A12, RID:x", IndexOf gives 5, and Substring(0, 5 - 2) yields "A12", dropping
            // the ", " before RID. If "RID:" were absent or started before index 2, the length
            // would be negative and Substring would throw.
            int ptrRid = morefields.IndexOf("RID:");
            using (var dbp = Context())
            {
                string sql = (from n in dbp.txAbrechnung
                              join nd in dbp.txAbrechnungDetail on n.PK equals nd.FKtxAbrechnung
                              where n.pkanforderung == pkAnforderung && nd.pkrecord == pk && nd.morefields == morefields.Substring(0, ptrRid - 2)
                              select nd).ToString();

                Assert.Contains("[morefields] =", sql);
                Assert.Contains("[pkanforderung] =", sql);
            }
        }

        [Fact]
        public void Berechnung_Standard_ComparesMorefields()
        {
            Guid pkAnforderung = Guid.NewGuid(), pk = Guid.NewGuid();
            string morefields = "A12";
            using (var dbp = Context())
            {
                string sql = (from n in dbp.txAbrechnung
                              join nd in dbp.txAbrechnungDetail on n.PK equals nd.FKtxAbrechnung
                              where n.pkanforderung == pkAnforderung && nd.pkrecord == pk && nd.morefields == morefields
                              select nd).ToString();

                Assert.Contains("[morefields] =", sql);
            }
        }

        [Fact]
        public void GetVerfahren_QueriesByAZAndID_AndLoadsAddressesLazily()
        {
            string aktenzeichen = "IN 12/24";
            long verfahrenID = 7;
            using (var db = Context())
            {
                Assert.Contains("[AZ] =", db.tblVerfahren.Where(v => v.AZ == aktenzeichen).ToString());
                // The long variable forces the IDVerfahren column to be cast to bigint in the
                // comparison, so the model type of that column is narrower than long.
                Assert.Contains("CAST( [Extent1].[IDVerfahren] AS bigint) =", db.tblVerfahren.Where(v => v.IDVerfahren == verfahrenID).ToString());

                // GetVerfahren uses no Include: the caller reaches the addresses through lazy-loading proxies.
                Assert.NotEqual(typeof(tblVerfahren), db.tblVerfahren.Create().GetType());
                // Projecting through navigation properties makes the query join tblAdressen twice,
                // once by FKAdrSchuldner and once by FKAdrVerwalter, and then join txLandeskuerzel
                // for the debtor's country.
                string nav = db.tblVerfahren.Select(v => new { s = v.tblAdressenSchuldner.txLandeskuerzel.Postalisch, v.tblAdressenVerwalter.Straße }).ToString();
                Assert.Contains("[dbo].[tblAdressen]", nav);
                Assert.Contains("[FKAdrSchuldner]", nav);
                Assert.Contains("[FKAdrVerwalter]", nav);
                Assert.Contains("[dbo].[txLandeskuerzel]", nav);
            }
        }

        [Fact]
        public void ReportLookups_QueryByRequestAndPK()
        {
            Guid request = Guid.NewGuid(), pkGuid = Guid.NewGuid();
            string pk = pkGuid.ToString();
            using (var db = Context())
            {
                Assert.Contains("[Anforderung] =", db.txReport.Where(reports => reports.Anforderung == request).ToString());
                // Calling ToString on the Guid column inside the query becomes a conversion of
                // [pk] in SQL, so only the column name is asserted. The next line compares the
                // Guid directly.
                Assert.Contains("[pk]", db.txReport.Where(reports => reports.pk.ToString() == pk).ToString());
                Assert.Contains("[pk] =", db.txReport.Where(reports => reports.pk == pkGuid).ToString());
                Assert.Contains("[dbo].[txReportDatasource]", db.txReportDatasource.Where(ds => ds.Anforderung == request).ToString());
                Assert.Contains("[dbo].[tbl_ExportDataSections]", db.tbl_ExportDataSections.Where(ds => ds.Anforderung == request).ToString());
            }
        }

        [Fact]
        public void AddObject_SavesDetailsWithTheirHeader()
        {
            // getAccountingData fills txAbrechnungDetail; addObjectToDatabase adds the header by its runtime type.
            txAbrechnung abrechnung = new txAbrechnung();
            // The detail's foreign key is left unset. The relationship comes only from its place
            // in the header's collection.
            txAbrechnungDetail detail = new txAbrechnungDetail { pkrecord = Guid.NewGuid(), berechnung = 1 };
            abrechnung.txAbrechnungDetail.Add(detail);
            using (var db = Context())
            {
                // Adding the header brings in every new entity reachable from it, so the detail is
                // marked Added without its own Add call. SaveChanges is never called here.
                db.Set(abrechnung.GetType()).Add(abrechnung);

                Assert.Equal(EntityState.Added, db.Entry(detail).State);
            }
        }
    }
}
