// Stand-in for Microsoft.Data.SqlClient.SqlBulkCopy (SQL Server client library): writes the rows of a
// DataTable into the destination table or view by column position, in one transaction. SQLite always
// runs the destination's triggers, so FireTriggers needs no handling.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    [Flags]
    public enum SqlBulkCopyOptions
    {
        Default = 0,
        KeepIdentity = 1,
        CheckConstraints = 2,
        TableLock = 4,
        KeepNulls = 8,
        FireTriggers = 16,
        UseInternalTransaction = 32
    }

    public sealed class SqlBulkCopy : IDisposable
    {
        private readonly SqlConnection connection;
        private readonly bool ownConnection;

        /// <summary>
        /// A null connection is not rejected here but fails later in WriteToServer with a
        /// NullReferenceException, whereas SqlClient throws ArgumentNullException at construction.
        /// </summary>
        public SqlBulkCopy(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// copyOptions is ignored; SqlClient applies it, so that without KeepIdentity the server
        /// assigns identity values, while this stub inserts the source values by position into the
        /// first destination columns.
        /// </summary>
        public SqlBulkCopy(string connectionString, SqlBulkCopyOptions copyOptions)
        {
            connection = new SqlConnection(connectionString);
            ownConnection = true;
        }

        public string DestinationTableName { get; set; }

        public void WriteToServer(DataTable table)
        {
            if (connection.State != ConnectionState.Open)
            {
                if (!ownConnection) throw new InvalidOperationException("WriteToServer requires an open and available Connection.");
                connection.Open();
            }
            string destination = TSql.Rewrite(DestinationTableName).Trim().Trim('[', ']');
            var columns = new List<string>();
            using (SqliteCommand info = connection.Inner.CreateCommand())
            {
                info.CommandText = "SELECT name FROM pragma_table_info(@table) ORDER BY cid";
                info.Parameters.AddWithValue("@table", destination);
                using SqliteDataReader reader = info.ExecuteReader();
                while (reader.Read()) columns.Add(reader.GetString(0));
            }
            if (columns.Count == 0) throw new InvalidOperationException("Cannot access destination table '" + DestinationTableName + "'.");
            if (table.Columns.Count > columns.Count) throw new InvalidOperationException("The given ColumnMapping does not match up with any column in the source or destination.");
            int count = table.Columns.Count;
            SqlException.Run(() =>
            {
                using SqliteTransaction transaction = connection.Inner.BeginTransaction();
                using SqliteCommand insert = connection.Inner.CreateCommand();
                insert.CommandText = "INSERT INTO [" + destination + "] (" + string.Join(",", columns.Take(count).Select(c => "[" + c + "]"))
                    + ") VALUES (" + string.Join(",", Enumerable.Range(0, count).Select(i => "@p" + i)) + ")";
                insert.Transaction = transaction;
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    insert.Parameters.Clear();
                    for (int i = 0; i < count; i++) insert.Parameters.AddWithValue("@p" + i, row[i]);
                    insert.ExecuteNonQuery();
                }
                transaction.Commit();
                return 0;
            });
        }

        public void Close()
        {
            if (ownConnection) connection.Close();
        }

        void IDisposable.Dispose() => Close();
    }
}
