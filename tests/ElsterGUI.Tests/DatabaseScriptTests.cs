using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraneZo.Helper;
using ElsterGUI.Model;
using lanmevio.system.tools;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace ElsterGUI.Tests
{
    /// <summary>
    /// The update scripts in 001_ElsterGUI/sql that ElsterConfig.CheckAndUpdateDB runs: each file is one batch,
    /// run only when its hash is listed, and the views and procedures give the columns their classes read.
    /// </summary>
    public class DatabaseScriptTests
    {
        private static string SqlFolder()
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "001_ElsterGUI", "sql")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(dir, "001_ElsterGUI", "sql");
        }

        private static string[] Scripts() => Directory.GetFiles(SqlFolder(), "*.sql").OrderBy(x => x).ToArray();

        private static TSqlScript Parse(string file)
        {
            IList<ParseError> errors;
            TSqlFragment script;
            using (var reader = new StringReader(File.ReadAllText(file)))
                script = new TSql160Parser(true).Parse(reader, out errors);
            Assert.True(errors.Count == 0, Path.GetFileName(file) + ": " + string.Join("; ", errors.Select(e => e.Line + ":" + e.Column + " " + e.Message)));
            return (TSqlScript)script;
        }

        [Fact]
        public void EveryScriptHashIsValidAndTheCountReachesTheDatabaseVersion()
        {
            string[] scripts = Scripts();

            foreach (string file in scripts)
                Assert.Contains(velvatroSystemTools.GetMD5Hash(File.ReadAllText(file)), _globals.valid_hashes);
            Assert.Equal(scripts.Length, _globals.valid_hashes.Length);
            Assert.Equal(ElsterKonstanten.MIN_COUNT_SQL_SCRIPTS, scripts.Length);
        }

        [Fact]
        public void EveryScriptParsesAsOneBatchThatSqlServerAccepts()
        {
            foreach (string file in Scripts())
            {
                TSqlScript script = Parse(file);
                // ExecuteSqlCommand sends the file as one batch (no GO), and a view or procedure must be alone in it.
                Assert.Single(script.Batches);
                var statements = script.Batches[0].Statements;
                if (statements.Any(s => s is CreateOrAlterViewStatement || s is CreateOrAlterProcedureStatement))
                    Assert.Single(statements);
            }
        }

        [Theory]
        [InlineData("010_vefSchuldner.sql", "vefSchuldner")]
        [InlineData("011_vwxElsterSendungen.sql", "vwxElsterSendungen")]
        [InlineData("012_vwxElsterGesendet.sql", "vwxElsterGesendet")]
        [InlineData("013_vwxElsterErledigt.sql", "vwxElsterErledigt")]
        [InlineData("020_spxElsterLSTBs.sql", "spxElsterLStBsProxy")]
        [InlineData("021_spxElsterLSTBsVerfahren.sql", "spxElsterLSTBVerfahrenProxy")]
        [InlineData("022_spxElsterLSTBsStorno.sql", "spxElsterLSTBsStornoProxy")]
        [InlineData("023_spxElsterAnmeldungen.sql", "spxElsterAnmeldungenProxy")]
        public void ViewOrProcedureReturnsExactlyTheColumnsOfItsClass(string file, string rowClass)
        {
            // Two of the proxies are internal to the program, so the class is taken by name.
            Type rowType = typeof(vefSchuldner).Assembly.GetType("ElsterGUI.Model." + rowClass, true);
            TSqlScript script = Parse(Path.Combine(SqlFolder(), file));
            // The outermost SELECT of the view or procedure gives the columns; EF maps them by name.
            var visitor = new OuterSelect();
            script.Accept(visitor);
            var columns = visitor.Select.SelectElements.Cast<SelectScalarExpression>()
                .Select(e => e.ColumnName?.Value ?? ((ColumnReferenceExpression)e.Expression).MultiPartIdentifier.Identifiers.Last().Value)
                .OrderBy(c => c, StringComparer.Ordinal);

            Assert.Equal(rowType.GetProperties().Select(p => p.Name).OrderBy(c => c, StringComparer.Ordinal), columns);
        }

        private class OuterSelect : TSqlFragmentVisitor
        {
            public QuerySpecification Select;
            public override void Visit(ViewStatementBody node) { Select = Select ?? (QuerySpecification)node.SelectStatement.QueryExpression; }
            public override void Visit(SelectStatement node) { Select = Select ?? node.QueryExpression as QuerySpecification; }
        }
    }
}
