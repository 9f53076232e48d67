// Stand-in for Microsoft.Data.SqlClient.SqlConnection (SQL Server client library). A project file
// (AttachDbFilename=<file>) is opened as a SQLite database; a remote string (Server=..;Database=<name>;..)
// opens <name>.mdf in the folder named by the environment variable MAGHYST_SQL_DIR. GUIDs are stored as
// text, foreign keys are enforced. An attached file gets its log file <name>_log.ldf beside it when that
// is missing, as SQL Server makes a new log for a file attached without one; SQLite keeps its journal
// itself, so that file stays empty.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlConnection : DbConnection
    {
        private string connectionString = "";
        internal SqliteConnection Inner;

        public SqlConnection() { }

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                Keys(value);
                connectionString = value ?? "";
            }
        }

        public override string Database => Keys(connectionString).TryGetValue("database", out string name) ? name : "";
        public override string DataSource => Keys(connectionString).TryGetValue("attachdbfilename", out string file) ? file : "";
        public override string ServerVersion => SqliteConnection.SQLiteVersion;
        public override ConnectionState State => Inner == null ? ConnectionState.Closed : Inner.State;

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            string path = FilePath();
            Inner = new SqliteConnection("Data Source=" + path + ";BinaryGUID=False;FailIfMissing=True");
            try
            {
                SqlException.Run(() =>
                {
                    Inner.Open();
                    // Reading the catalog makes a file that is no SQLite database (a SQL Server .mdf) fail here.
                    using var pragma = Inner.CreateCommand();
                    pragma.CommandText = "PRAGMA foreign_keys=ON; SELECT count(*) FROM sqlite_master;";
                    return pragma.ExecuteScalar();
                });
            }
            catch
            {
                Close();
                throw;
            }
        }

        public override void Close()
        {
            Inner?.Dispose();
            Inner = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);

        protected override DbCommand CreateDbCommand() => new SqlCommand { Connection = this };

        // The database file this connection string names.
        private string FilePath()
        {
            if (connectionString.Trim() == "") throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            var keys = Keys(connectionString);
            if (keys.TryGetValue("attachdbfilename", out string file))
            {
                if (!File.Exists(file)) throw new SqlException(15350, "An attempt to attach an auto-named database for file " + file + " failed.");
                string log = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), Path.GetFileNameWithoutExtension(file) + "_log.ldf");
                if (!File.Exists(log)) File.Create(log).Dispose();
                return file;
            }
            string dir = Environment.GetEnvironmentVariable("MAGHYST_SQL_DIR");
            if (string.IsNullOrEmpty(dir) || !keys.ContainsKey("server")) throw new SqlException(53, "A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server was not found or was not accessible (MAGHYST_SQL_DIR not set).");
            keys.TryGetValue("database", out string name);
            string path = Path.Combine(dir, (name ?? "") + ".mdf");
            if (!File.Exists(path)) throw new SqlException(4060, "Cannot open database \"" + name + "\" requested by the login. The login failed.");
            return path;
        }

        // key=value pairs, keys lower case without blanks, values without surrounding quotes.
        private static System.Collections.Generic.Dictionary<string, string> Keys(string text)
        {
            var keys = new System.Collections.Generic.Dictionary<string, string>();
            int index = 0;
            foreach (string part in (text ?? "").Split(';'))
            {
                if (part.Trim() != "")
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0) throw new ArgumentException("Format of the initialization string does not conform to specification starting at index " + index + ".");
                    keys[part.Substring(0, eq).Replace(" ", "").ToLowerInvariant()] = part.Substring(eq + 1).Trim().Trim('\'', '"');
                }
                index += part.Length + 1;
            }
            return keys;
        }
    }
}
