// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Management.Common.ServerConnection and
// Microsoft.SqlServer.Management.Smo.Server/Database): shrinking a database is SQLite's VACUUM on the
// connection's file.
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
    public sealed class ServerConnection
    {
        public ServerConnection(SqlConnection sqlConnection)
        {
            SqlConnectionObject = sqlConnection;
        }

        public SqlConnection SqlConnectionObject { get; }

        // Runs one statement, opening the connection for it when it is closed.
        internal object Execute(string sql)
        {
            bool open = SqlConnectionObject.State == ConnectionState.Open;
            if (!open) SqlConnectionObject.Open();
            try
            {
                using SqlCommand command = new SqlCommand(sql, SqlConnectionObject) { CommandTimeout = 0 };
                return command.ExecuteScalar();
            }
            finally
            {
                if (!open) SqlConnectionObject.Close();
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;

    public enum ShrinkMethod
    {
        Default,
        NoTruncate,
        TruncateOnly,
        EmptyFile
    }

    public class FailedOperationException : Exception
    {
        public FailedOperationException(string message, Exception innerException) : base(message, innerException) { }
    }

    public sealed class Server
    {
        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
        }

        public ServerConnection ConnectionContext { get; }

        // Major version of the SQLite library behind the connection.
        public int VersionMajor => int.Parse(ConnectionContext.Execute("SELECT sqlite_version()").ToString().Split('.')[0]);
    }

    public sealed class Database
    {
        private readonly Server server;

        public Database(Server server, string name)
        {
            this.server = server;
            Name = name;
        }

        public string Name { get; }

        // VACUUM rebuilds the file without its free pages; the target free space does not apply.
        public void Shrink(int percentFreeSpace, ShrinkMethod shrinkMethod) => Run("VACUUM", "Shrink");

        // SQLite keeps no space-usage counters that could go stale.
        public void RecalculateSpaceUsage() { }

        // Writes a write-ahead log back into the file and empties it (no effect in rollback-journal mode).
        public void TruncateLog() => Run("PRAGMA wal_checkpoint(TRUNCATE)", "TruncateLog");

        private void Run(string sql, string operation)
        {
            try
            {
                server.ConnectionContext.Execute(sql);
            }
            catch (SqlException e)
            {
                throw new FailedOperationException(operation + " failed for Database '" + Name + "'.", e);
            }
        }
    }
}
