// A stand-in for SQL Server, for machines that have none: it hands the library's T-SQL to SQLite
// (Microsoft.Data.Sqlite) and bridges only what the two do differently and the library's SQL needs.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Stubs
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() => new StandInConnection();
    }

    public class StandInConnection : SqliteConnection
    {
        public override SqliteCommand CreateCommand() => new StandInCommand { Connection = this };

        /// <summary>
        /// An empty database gets the ERP tables with sample rows (nav.sql) and the ledger table
        /// (ReportGeneratorLedger.sql), both from the output folder.
        /// </summary>
        public override void Open()
        {
            base.Open();
            using (var cmd = CreateCommand())
            {
                cmd.CommandText = "select count(*) from sqlite_master";
                if ((long)cmd.ExecuteScalar() != 0)
                    return;
                foreach (var file in new[] { "nav.sql", "ReportGeneratorLedger.sql" })
                {
                    cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file));
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }

    public class StandInCommand : SqliteCommand
    {
        /// <summary>
        /// Rewrites the T-SQL that SQLite reads otherwise, and names each parameter as the SQL text
        /// does, since SQL Server matches parameter names ignoring case.
        /// </summary>
        public override SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            var sql = Regex.Replace(CommandText, @"\[dbo\]\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bisnull\(", "ifnull(", RegexOptions.IgnoreCase);
            CommandText = Regex.Replace(sql, @"\bas\s+money\)", "as real)", RegexOptions.IgnoreCase);
            foreach (SqliteParameter p in Parameters)
            {
                var name = Regex.Match(CommandText, "[@:$]" + Regex.Escape(p.ParameterName.TrimStart('@', ':', '$')) + @"\b", RegexOptions.IgnoreCase);
                if (name.Success)
                    p.ParameterName = name.Value;
            }
            return base.ExecuteReader(behavior);
        }
    }
}
