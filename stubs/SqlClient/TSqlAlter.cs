// Part of the stand-in for Microsoft.Data.SqlClient (SQL Server client library): runs ALTER TABLE and
// sp_rename, which SQLite has only in part. Adding a column goes to SQLite as it is; ALTER COLUMN,
// DROP COLUMN, ADD CONSTRAINT, DROP CONSTRAINT and renaming a column rebuild the table from its edited
// definition in the way SQLite's documentation gives for other schema changes: a new table, the rows
// copied, the old table dropped, the new one renamed, its indexes and triggers made again, the foreign
// keys checked (not after WITH NOCHECK), all in one transaction. SQL Server leaves views alone on these
// changes, and so does this. CHECK CONSTRAINT and NOCHECK CONSTRAINT only look for the constraint, since
// SQLite always enforces its foreign keys. An IDENTITY column (INTEGER PRIMARY KEY AUTOINCREMENT here)
// keeps its type and its next value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    internal static class TSqlAlter
    {
        // t: the statement's tokens without blanks.
        internal static void Run(SqliteConnection connection, List<string> t, int timeout)
        {
            if (!Is(t[0], "ALTER"))
            {
                // EXEC sp_rename [@objname =] 'table[.column]', [@newname =] 'name' [, [@objtype =] 'COLUMN']
                List<string> args = Split(t.Skip(2).ToList()).Select(a => a.Last().Trim('\'')).ToList();
                string[] names = args[0].Split('.').Select(Name).ToArray();
                if (args.Count > 2 && Is(args[2], "COLUMN"))
                    Rebuild(connection, names[names.Length - 2], timeout, items => items.Select(item => Is(Name(TSqlBatch.Tokens(item)[0]), names.Last()) ? Quote(args[1]) + item.Substring(TSqlBatch.Tokens(item)[0].Length) : item).ToList(), names.Last(), args[1]);
                else
                    Execute(connection, "ALTER TABLE " + Quote(names.Last()) + " RENAME TO " + Quote(args[1]), timeout);
                return;
            }
            int k = Is(t[3], ".") ? 5 : 3;
            string table = Name(t[k - 1]);
            bool check = !Is(t[k], "WITH") || !Is(t[k + 1], "NOCHECK");
            if (Is(t[k], "WITH"))
                k += 2;
            string action = t[k].ToUpperInvariant(), what = t[k + 1].ToUpperInvariant(), name = Name(t[k + 2]);
            if (action == "ADD" && what != "CONSTRAINT")
                Execute(connection, "ALTER TABLE " + Quote(table) + " ADD " + Join(t.Skip(k + 1)), timeout);
            else if (action == "ADD")
                Rebuild(connection, table, timeout, items => items.Concat(new[] { Join(t.Skip(k + 1)) }).ToList(), check: check);
            else if (action == "DROP" && what == "COLUMN")
                Rebuild(connection, table, timeout, items => items.Where(item => !Is(Name(TSqlBatch.Tokens(item)[0]), name)).ToList(), check: check);
            else if (action == "DROP")
                Rebuild(connection, table, timeout, items => items.Where(item => !Constraint(item, name)).ToList(), check: check);
            else if (action == "ALTER")
                Rebuild(connection, table, timeout, items => items.Select(item => Is(Name(TSqlBatch.Tokens(item)[0]), name) ? Column(TSqlBatch.Tokens(item), t.Skip(k + 3).ToList()) : item).ToList(), check: check);
            else if (!Definition(connection, table, timeout).Any(item => Constraint(item, name)))
                throw new SqlException(4917, "Constraint '" + name + "' does not exist.");
        }

        // A column definition with the type and nullability of ALTER COLUMN: "type [NULL | NOT NULL]".
        private static string Column(List<string> old, List<string> change)
        {
            int end = old.Count > 2 && old[2] == "(" ? old.IndexOf(")") + 1 : 2;
            var rest = old.Skip(end).Where((w, i) => !(Is(w, "NULL") && (i == 0 || !Is(old[end + i - 1], "DEFAULT")) || Is(w, "NOT") && end + i + 1 < old.Count && Is(old[end + i + 1], "NULL"))).ToList();
            bool notNull = change.Count > 1 && Is(change[change.Count - 2], "NOT") && Is(change.Last(), "NULL");
            var type = rest.Any(w => Is(w, "AUTOINCREMENT")) ? old.Skip(1).Take(end - 1) : change.Take(change.Count - (Is(change.Last(), "NULL") ? (notNull ? 2 : 1) : 0));
            return Join(new[] { old[0] }.Concat(type).Concat(notNull ? new[] { "NOT", "NULL" } : new string[0]).Concat(rest));
        }

        // The table made again from the definition items (columns and table constraints) that edit
        // returns; a column renamed from one name to another takes that column's values.
        private static void Rebuild(SqliteConnection c, string table, int timeout, Func<List<string>, List<string>> edit, string from = null, string to = null, bool check = true)
        {
            List<string> items = edit(Definition(c, table, timeout));
            var columns = items.Select(TSqlBatch.Tokens).Where(w => !Regex.IsMatch(w[0], "^(CONSTRAINT|PRIMARY|UNIQUE|CHECK|FOREIGN)$", RegexOptions.IgnoreCase)).Select(w => Name(w[0])).ToList();
            string q = Quote(table), p = "'" + table.Replace("'", "''") + "'";
            Execute(c, "PRAGMA foreign_keys=OFF; PRAGMA legacy_alter_table=ON; BEGIN", timeout);
            try
            {
                var others = new List<string>();
                using (SqliteCommand command = new SqliteCommand("SELECT sql FROM sqlite_master WHERE tbl_name = " + p + " AND type IN ('index','trigger') AND sql IS NOT NULL", c))
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        others.Add(reader.GetString(0));
                bool identity = items.Any(item => TSqlBatch.Tokens(item).Any(w => Is(w, "AUTOINCREMENT")));
                object next = identity ? Scalar(c, "SELECT seq FROM sqlite_sequence WHERE name = " + p, timeout) : null;
                Execute(c, "CREATE TABLE tt_rebuild (" + string.Join(", ", items) + ")", timeout);
                Execute(c, "INSERT INTO tt_rebuild (" + string.Join(", ", columns.Select(Quote)) + ") SELECT "
                    + string.Join(", ", columns.Select(n => Quote(Is(n, to) ? from : n))) + " FROM " + q, timeout);
                Execute(c, "DROP TABLE " + q + "; ALTER TABLE tt_rebuild RENAME TO " + q, timeout);
                foreach (string sql in others)
                    Execute(c, sql, timeout);
                if (next != null)
                    Execute(c, "UPDATE sqlite_sequence SET seq = max(seq, " + Convert.ToInt64(next) + ") WHERE name = " + p, timeout);
                if (check && Scalar(c, "SELECT count(*) FROM pragma_foreign_key_check", timeout) is long n && n > 0)
                    throw new SqlException(547, "The ALTER TABLE statement conflicted with a FOREIGN KEY constraint in table '" + table + "'.");
                Execute(c, "COMMIT", timeout);
            }
            catch
            {
                Execute(c, "ROLLBACK", timeout);
                throw;
            }
            finally
            {
                Execute(c, "PRAGMA foreign_keys=ON; PRAGMA legacy_alter_table=OFF", timeout);
            }
        }

        // The column definitions and table constraints of a table, as written in its CREATE TABLE.
        private static List<string> Definition(SqliteConnection c, string table, int timeout)
        {
            string sql = Scalar(c, "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = '" + table.Replace("'", "''") + "' COLLATE NOCASE", timeout) as string
                ?? throw new SqlException(4902, "Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.");
            List<string> tokens = TSql.Token.Matches(sql).Cast<Match>().Select(m => m.Value).ToList();
            int open = tokens.IndexOf("(");
            return Split(tokens.Skip(open + 1).Take(tokens.LastIndexOf(")") - open - 1).ToList()).Select(item => string.Concat(item).Trim()).ToList();
        }

        private static bool Constraint(string item, string name)
        {
            List<string> w = TSqlBatch.Tokens(item);
            return w.Count > 1 && Is(w[0], "CONSTRAINT") && Is(Name(w[1]), name);
        }

        // The parts of a list at its top-level commas.
        private static List<List<string>> Split(List<string> t)
        {
            var parts = new List<List<string>> { new List<string>() };
            int depth = 0;
            foreach (string w in t)
            {
                depth += w == "(" ? 1 : w == ")" ? -1 : 0;
                if (w == "," && depth == 0) parts.Add(new List<string>());
                else parts.Last().Add(w);
            }
            return parts;
        }

        // Tokens as text, without blanks inside or before parentheses and before commas.
        private static string Join(IEnumerable<string> t) => Regex.Replace(Regex.Replace(string.Join(" ", t), @" ?\( ?", "("), @" ([),])", "$1");

        private static string Name(string name) => name.Trim('[', ']', '"');
        private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
        private static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static void Execute(SqliteConnection c, string sql, int timeout)
        {
            using SqliteCommand command = new SqliteCommand(sql, c) { CommandTimeout = timeout };
            command.ExecuteNonQuery();
        }

        private static object Scalar(SqliteConnection c, string sql, int timeout)
        {
            using SqliteCommand command = new SqliteCommand(sql, c) { CommandTimeout = timeout };
            return command.ExecuteScalar();
        }
    }
}
