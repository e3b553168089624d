using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace Misadex.DataConn
{
    public static class Connection
    {
        /// <summary>
        /// A new, closed connection on each read; the caller disposes it. MISADEX_DB is the
        /// connection string, MISADEX_DB_PROVIDER the invariant name of a provider registered with
        /// DbProviderFactories, or unset for SQL Server.
        /// </summary>
        public static DbConnection DB
        {
            get
            {
                var provider = Environment.GetEnvironmentVariable("MISADEX_DB_PROVIDER");
                DbProviderFactory factory = string.IsNullOrEmpty(provider)
                    ? SqlClientFactory.Instance
                    : DbProviderFactories.GetFactory(provider);
                var conn = factory.CreateConnection();
                conn.ConnectionString = Environment.GetEnvironmentVariable("MISADEX_DB");
                return conn;
            }
        }
    }
}
