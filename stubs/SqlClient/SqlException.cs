// Stand-in for Microsoft.Data.SqlClient.SqlException (SQL Server client library): a failed statement
// or connection, carrying the SQL Server error Number the program's catch blocks test.
using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlException : DbException
    {
        internal SqlException(int number, string message, Exception inner = null) : base(message, inner)
        {
            Number = number;
        }

        public int Number { get; }

        // Runs a SQLite call and turns its failure into the SQL Server error of the same kind.
        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException e)
            {
                string m = e.Message;
                int number = e.ErrorCode switch
                {
                    SQLiteErrorCode.Busy or SQLiteErrorCode.Locked => -2,
                    SQLiteErrorCode.Constraint => m.Contains("FOREIGN KEY") ? 547 : m.Contains("NOT NULL") ? 515 : 2627,
                    SQLiteErrorCode.NotADatabase => 5172,
                    SQLiteErrorCode.CantOpen => 5120,
                    _ => m.Contains("no such table") ? 208 : m.Contains("no such column") ? 207 : m.Contains("syntax error") ? 102 : 50000
                };
                throw new SqlException(number, m, e);
            }
        }
    }
}
