// Stand-in for Microsoft.Data.SqlClient.SqlDataReader (SQL Server client library): reads SQLite results
// with the CLR types SqlClient gives; SQLite's 64-bit integers come back as Int32 (SQL Server int),
// columns declared real (SQL Server's 4-byte float) as Single.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlDataReader : DbDataReader
    {
        private readonly SqliteDataReader reader;
        private readonly SqliteCommand command;

        internal SqlDataReader(SqliteDataReader reader, SqliteCommand command)
        {
            this.reader = reader;
            this.command = command;
        }

        private static object Sql(object value) => value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : value;
        private bool IsReal(int ordinal) => string.Equals(reader.GetDataTypeName(ordinal), "real", StringComparison.OrdinalIgnoreCase);

        public override bool HasRows => reader.HasRows;
        public override bool IsClosed => reader.IsClosed;
        public override int Depth => reader.Depth;
        public override int FieldCount => reader.FieldCount;
        public override int RecordsAffected => reader.RecordsAffected;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override void Close()
        {
            reader.Close();
            command.Dispose();
        }

        public override bool Read() => SqlException.Run(() => reader.Read());
        public override bool NextResult() => SqlException.Run(() => reader.NextResult());
        public override DataTable GetSchemaTable() => reader.GetSchemaTable();
        public override Type GetFieldType(int ordinal) => IsReal(ordinal) ? typeof(float) : reader.GetFieldType(ordinal) == typeof(long) ? typeof(int) : reader.GetFieldType(ordinal);
        public override object GetValue(int ordinal) => IsReal(ordinal) && reader.GetValue(ordinal) is double d ? (float)d : Sql(reader.GetValue(ordinal));

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++) values[i] = GetValue(i);
            return count;
        }

        public override string GetName(int ordinal) => reader.GetName(ordinal);
        public override int GetOrdinal(string name) => reader.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
        /// <summary>
        /// The typed getters convert whatever GetValue gives through Convert, so a value of another
        /// type is converted where SqlClient throws InvalidCastException; on a null column they
        /// throw InvalidCastException, not SqlNullValueException.
        /// </summary>
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        /// <summary>
        /// On a null column this gives an empty string, since Convert.ToString turns DBNull into
        /// one, while SqlClient throws SqlNullValueException.
        /// </summary>
        public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal));
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
    }
}
