/*
 * Loads the Entity Framework model through ElsterConfig.getDefaultContext and inspects the SQL
 * that LINQ queries translate to, without opening a connection. It checks three things: each DbSet
 * maps to the dbo table or view of the same name, the controller's lookups join over the mapped
 * keys, and the three address navigations of a procedure follow their own foreign key columns.
 */
using System;
using System.Data.Entity;
using System.Linq;
using BraneZo.Elster;
using ElsterGUI.Model;
using Xunit;

namespace ElsterGUI.Tests
{
    /// <summary>
    /// The model Model.Model1 as the program loads it: from its own resources with the connection string
    /// ElsterConfig builds. No server runs here, so the queries are only turned into T-SQL (ToString()).
    /// </summary>
    public class DatabaseModelTests
    {
        [Fact]
        public void EveryDbSetQueriesItsTableOrView()
        {
            dbMainDevelopBraneZoEntities db = ElsterConfig.getDefaultContext();

            // Only properties of type DbSet<T> count; the context's other properties are skipped.
            var sets = typeof(dbMainDevelopBraneZoEntities).GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .ToList();
            // The model has exactly 11 entity sets, so adding or removing one makes this assertion
            // fail.
            Assert.Equal(11, sets.Count);
            foreach (var set in sets)
                Assert.Contains("FROM [dbo].[" + set.Name + "] AS", set.GetValue(db).ToString());
        }

        [Fact]
        public void ControllerQueriesTranslateOverTheMappedKeys()
        {
            dbMainDevelopBraneZoEntities db = ElsterConfig.getDefaultContext();
            Guid personal = Guid.NewGuid(), verfahren = Guid.NewGuid(), protokoll = Guid.NewGuid();

            // The correction lookup of ElsterLStBesch.Verfahren.cs (accepted corrections for one employee).
            var korrektur = from _elster_sent_lstbs in db.txElsterSentLStBs
                            join slog in db.txElsterLogSent on _elster_sent_lstbs.txElsterLogSent_FK equals slog.PK
                            where _elster_sent_lstbs.fehlercode == "2"
                               && _elster_sent_lstbs.refKmID != null
                               && _elster_sent_lstbs.tblPersonal_PK == personal
                               && slog.fkTblVerfahren == verfahren
                               && slog.Testmarker == "000000000"
                            select _elster_sent_lstbs.refKmID;
            // Captured variables become parameters in order of appearance: personal is @p__linq__0
            // and verfahren is @p__linq__1.
            string sql = korrektur.ToString();
            // Extent numbers follow the order in which the tables enter the query, so the sent
            // rows are Extent1 and the log is Extent2.
            Assert.Contains("FROM  [dbo].[txElsterSentLStBs] AS [Extent1]", sql);
            Assert.Contains("INNER JOIN [dbo].[txElsterLogSent] AS [Extent2] ON [Extent1].[txElsterLogSent_FK] = [Extent2].[PK]", sql);
            Assert.Contains("[Extent2].[fkTblVerfahren] = @p__linq__1", sql);

            // The storno lookup of ElsterLStBesch.Storno.cs, and a filing's payout through its navigation.
            Assert.Contains("WHERE [Extent1].[fk_log_storno] = @p__linq__0",
                db.txElsterLogSent.Where(log => log.fk_log_storno == protokoll).ToString());
            // Reading tbl_ausschuettung through the navigation makes EF join the payout table over
            // fkTblAus.
            Assert.Contains("[Extent1].[fkTblAus] = [Extent2].[PK]",
                db.txElsterLogSent.Where(log => log.PK == protokoll).Select(log => log.tbl_ausschuettung.datum).ToString());
        }

        [Fact]
        public void AddressRolesFollowTheForeignKeysInDeclarationOrder()
        {
            dbMainDevelopBraneZoEntities db = ElsterConfig.getDefaultContext();

            // The projection names three address navigations and the salutation. Each gets its own
            // join, numbered Extent2 to Extent5 in the order used.
            string sql = db.tblVerfahren
                .Select(v => new { Schuldner = v.tblAdressen.Name, Verwalter = v.tblAdressen11.Name, Assistenz = v.tblAdressen21.Name, v.tblAdressen.tblAnrede.Briefanrede })
                .ToString();

            // tblAdressen, tblAdressen11 and tblAdressen21 must map to the debtor, administrator
            // and assistant keys. A swapped mapping would show the wrong address under a role.
            Assert.Contains("ON [Extent1].[FKAdrSchuldner] = [Extent2].[PK]", sql);
            Assert.Contains("ON [Extent1].[FKAdrVerwalter] = [Extent3].[PK]", sql);
            Assert.Contains("ON [Extent1].[FKAdrAssistenz] = [Extent4].[PK]", sql);
            Assert.Contains("ON [Extent2].[Anrede] = [Extent5].[Anrede]", sql);
        }
    }
}
