// Stand-in for Microsoft.Data.SqlClient.SqlCommand, SqlParameter and SqlParameterCollection (SQL Server
// client library): the T-SQL text is rewritten for SQLite (TSql.Rewrite) and run on the connection's file;
// a batch with variables and loops is run statement by statement (TSqlBatch).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlCommand : DbCommand
    {
        public SqlCommand() { }

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        /// <summary>
        /// CommandType is stored but never read, so StoredProcedure still runs the text as SQL,
        /// unlike SqlClient, which calls the procedure by name.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public new SqlConnection Connection { get; set; }
        public new SqlParameterCollection Parameters { get; } = new SqlParameterCollection();
        protected override DbConnection DbConnection { get => Connection; set => Connection = (SqlConnection)value; }
        protected override DbParameterCollection DbParameterCollection => Parameters;
        /// <summary>
        /// The transaction is kept but never passed to SQLite, and unlike SqlClient nothing checks
        /// it against the connection's.
        /// </summary>
        protected override DbTransaction DbTransaction { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>
        /// Cancel and Prepare do nothing here, while SqlClient cancels a running command and
        /// prepares one on the server.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new SqlParameter();

        // Rows changed by the statement and by the triggers it fires, as SQL Server counts them.
        public override int ExecuteNonQuery()
        {
            if (TSqlBatch.Applies(CommandText))
            {
                Sqlite().Dispose();
                return SqlException.Run(() => TSqlBatch.Run(Connection.Inner, CommandText, Parameters, CommandTimeout == 0 ? 86400 : CommandTimeout));
            }
            using SqliteCommand command = Sqlite();
            return SqlException.Run(() =>
            {
                long before = TotalChanges();
                command.ExecuteNonQuery();
                // A statement that changes no rows, such as CREATE or SELECT, gives 0 here, where
                // SqlClient gives -1.
                return (int)(TotalChanges() - before);
            });
        }

        public override object ExecuteScalar()
        {
            using SqlDataReader reader = ExecuteReader();
            return reader.Read() ? reader.GetValue(0) : null;
        }

        public new SqlDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public new SqlDataReader ExecuteReader(CommandBehavior behavior)
        {
            SqliteCommand command = Sqlite();
            try
            {
                return SqlException.Run(() => new SqlDataReader(command.ExecuteReader(behavior), command));
            }
            catch
            {
                command.Dispose();
                throw;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);

        private SqliteCommand Sqlite()
        {
            if (Connection == null || Connection.State != ConnectionState.Open) throw new InvalidOperationException("The command requires an open and available Connection.");
            SqliteCommand command = Connection.Inner.CreateCommand();
            command.CommandText = TSql.Rewrite(CommandText);
            // A timeout of 0 becomes one day here, while in SqlClient 0 means wait without limit.
            command.CommandTimeout = CommandTimeout == 0 ? 86400 : CommandTimeout;
            foreach (SqlParameter parameter in Parameters)
            {
                // Only name and value reach SQLite: DbType, Size and Direction are dropped, so
                // output parameters never get a value back.
                command.Parameters.AddWithValue(parameter.ParameterName, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        private long TotalChanges()
        {
            using SqliteCommand command = Connection.Inner.CreateCommand();
            command.CommandText = "SELECT total_changes()";
            return (long)command.ExecuteScalar();
        }
    }

    public sealed class SqlParameter : DbParameter
    {
        public SqlParameter() { }

        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public sealed class SqlParameterCollection : DbParameterCollection
    {
        private readonly List<SqlParameter> items = new List<SqlParameter>();

        public SqlParameter Add(SqlParameter value)
        {
            items.Add(value);
            return value;
        }

        public SqlParameter AddWithValue(string parameterName, object value) => Add(new SqlParameter(parameterName, value));

        public override int Add(object value)
        {
            items.Add((SqlParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains(value as SqlParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override int Count => items.Count;
        public override object SyncRoot => ((ICollection)items).SyncRoot;
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
        public override int IndexOf(object value) => items.IndexOf(value as SqlParameter);
        public override int IndexOf(string parameterName) => items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => items.Insert(index, (SqlParameter)value);
        public override void Remove(object value) => items.Remove((SqlParameter)value);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
        protected override void SetParameter(int index, DbParameter value) => items[index] = (SqlParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = (SqlParameter)value;
    }
}
