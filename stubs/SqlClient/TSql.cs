// Part of the stand-in for Microsoft.Data.SqlClient (SQL Server client library): rewrites the T-SQL idioms
// of the program's statements into SQLite's dialect, token by token, outside string literals:
// dbo. / [dbo]. prefixes, N'..' literals, ISNULL, GETDATE(), 'TRUE'/'FALSE' compared with bit columns,
// OUTPUT INSERTED.x (RETURNING), SELECT TOP n (LIMIT), UPDATE TOP n / UPDATE alias .. FROM (rows chosen
// by rowid), DATEDIFF(SECOND,..), FORMAT(date,'yyyy-MM-dd'), OBJECT_ID(..), CHECKPOINT, CLUSTERED and
// NONCLUSTERED, DROP INDEX x ON t, table variables, EXEC sp_spaceused, and the catalog views sys.*
// (sys.foreign_keys from the named constraints in the tables' definitions), syscolumns, sysobjects and
// INFORMATION_SCHEMA.TABLES/COLUMNS, which are answered from SQLite's own catalog.
// Anything else is passed on unchanged, so SQLite reports what it cannot run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Data.SqlClient
{
    internal static class TSql
    {
        internal static readonly Regex Token = new Regex(@"'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|/\*.*?\*/|[@#]{0,2}\w+|\s+|.", RegexOptions.Singleline);

        // SQL Server type name of a SQLite column p (from pragma_table_info).
        private const string DataType = "(CASE WHEN lower(p.type) = 'integer' THEN 'int' WHEN instr(p.type, '(') > 0 THEN lower(substr(p.type, 1, instr(p.type, '(') - 1)) ELSE lower(p.type) END)";
        private const string Columns = " FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table','view')";
        private const string Objects = "CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' ELSE 'TR' END";
        private const string ForeignKeys = "WITH RECURSIVE k(t, s, d) AS (SELECT name, sql, 0 FROM sqlite_master WHERE type = 'table' UNION ALL"
            + " SELECT t, ltrim(substr(s, instr(upper(s), 'CONSTRAINT ') + 11)), 1 FROM k WHERE instr(upper(s), 'CONSTRAINT ') > 0)"
            + " SELECT lower(n) AS object_id, n COLLATE NOCASE AS name, lower(t) AS parent_object_id FROM (SELECT t, trim(substr(s, 1, instr(s, ' ') - 1), '[]\"') AS n,"
            + " upper(ltrim(substr(s, instr(s, ' ')))) AS r FROM k WHERE d = 1) WHERE r LIKE 'FOREIGN%'";

        /// <summary>
        /// Names carry COLLATE NOCASE, so name = 'Orders' matches a table created as orders, as
        /// under SQL Server's default case-insensitive collation; object_id and id hold the
        /// lowercase name, which is text where SQL Server has an int.
        /// </summary>
        private static readonly Dictionary<string, string> Catalog = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["sys.tables"] = "SELECT lower(name) AS object_id, name COLLATE NOCASE AS name, 'U' AS type FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'",
            ["sys.views"] = "SELECT lower(name) AS object_id, name COLLATE NOCASE AS name, 'V' AS type FROM sqlite_master WHERE type = 'view'",
            ["sys.triggers"] = "SELECT lower(name) AS object_id, name COLLATE NOCASE AS name, lower(tbl_name) AS parent_id FROM sqlite_master WHERE type = 'trigger'",
            ["sys.indexes"] = "SELECT lower(tbl_name) AS object_id, name COLLATE NOCASE AS name FROM sqlite_master WHERE type = 'index'",
            ["sys.objects"] = "SELECT lower(name) AS object_id, name COLLATE NOCASE AS name, " + Objects + " AS type, lower(tbl_name) AS parent_object_id FROM sqlite_master WHERE type IN ('table','view','trigger') AND name NOT LIKE 'sqlite%'",
            ["sys.foreign_keys"] = ForeignKeys,
            ["sys.columns"] = "SELECT lower(m.name) AS object_id, p.name COLLATE NOCASE AS name, p.cid + 1 AS column_id" + Columns,
            ["sysobjects"] = "SELECT lower(name) AS id, name COLLATE NOCASE AS name, " + Objects + " AS xtype FROM sqlite_master WHERE type IN ('table','view','trigger') AND name NOT LIKE 'sqlite%'",
            ["syscolumns"] = "SELECT lower(m.name) AS id, p.name COLLATE NOCASE AS name, p.cid + 1 AS colid, CASE " + DataType
                + " WHEN 'uniqueidentifier' THEN 36 WHEN 'tinyint' THEN 48 WHEN 'smallint' THEN 52 WHEN 'int' THEN 56 WHEN 'real' THEN 59 WHEN 'datetime' THEN 61"
                + " WHEN 'float' THEN 62 WHEN 'bit' THEN 104 WHEN 'bigint' THEN 127 WHEN 'text' THEN 35 WHEN 'ntext' THEN 99 WHEN 'varchar' THEN 167"
                + " WHEN 'nvarchar' THEN 231 WHEN 'char' THEN 175 WHEN 'nchar' THEN 239 END AS xtype" + Columns,
            ["INFORMATION_SCHEMA.TABLES"] = "SELECT 'dbo' AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, CASE type WHEN 'table' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%'",
            ["INFORMATION_SCHEMA.COLUMNS"] = "SELECT 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, "
                + DataType + " AS DATA_TYPE, CASE p.\"notnull\" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE" + Columns,
        };

        private static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>
        {
            ["yyyy"] = "%Y", ["MM"] = "%m", ["dd"] = "%d", ["HH"] = "%H", ["mm"] = "%M", ["ss"] = "%S"
        };

        internal static string Rewrite(string sql)
        {
            List<string> t = Token.Matches(sql ?? "").Cast<Match>().Select(m => m.Value).ToList();
            var tableVariables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Pass 1: single tokens and fixed token runs.
            for (int i = 0; i < t.Count; i++)
            {
                string w = t[i];
                int n = Next(t, i), n2 = Next(t, n);
                if (Is(w, "N") && i + 1 < t.Count && t[i + 1].StartsWith("'"))
                {
                    t[i] = "";
                }
                else if ((Is(w, "dbo") || Is(w, "[dbo]")) && i + 1 < t.Count && t[i + 1] == ".")
                {
                    t[i] = t[i + 1] = "";
                }
                else if (Is(w, "ISNULL"))
                {
                    t[i] = "IFNULL";
                }
                else if (Is(w, "GETDATE") && Is(At(t, n), "(") && Is(At(t, n2), ")"))
                {
                    // Gives local time as text with whole seconds, where GETDATE gives a datetime
                    // with fractions of a second.
                    t[i] = "datetime('now','localtime')";
                    Blank(t, i + 1, n2);
                }
                else if ((Is(w, "'TRUE'") || Is(w, "'FALSE'")) && (At(t, Previous(t, i)) == "=" || At(t, Previous(t, i)) == ">"))
                {
                    t[i] = Is(w, "'TRUE'") ? "1" : "0";
                }
                else if ((Is(w, "sys") || Is(w, "INFORMATION_SCHEMA")) && At(t, i + 1) == "." && Catalog.TryGetValue(w + "." + At(t, i + 2), out string view))
                {
                    t[i] = "(" + view + ")";
                    t[i + 1] = t[i + 2] = "";
                }
                else if ((Is(w, "syscolumns") || Is(w, "sysobjects")) && At(t, Previous(t, i)) != ".")
                {
                    t[i] = "(" + Catalog[w] + ")";
                }
                else if (Is(w, "CLUSTERED") || Is(w, "NONCLUSTERED"))
                {
                    t[i] = "";
                }
                else if (Is(w, "DECLARE") && At(t, n).StartsWith("@") && Is(At(t, n2), "TABLE"))
                {
                    string name = "tv_" + t[n].TrimStart('@');
                    tableVariables.Add(t[n]);
                    // The variable becomes a temp table tv_name, dropped first so each run starts
                    // empty; unlike a SQL Server table variable, it outlives the batch until the
                    // next DECLARE or until the connection closes.
                    t[i] = "DROP TABLE IF EXISTS temp." + name + "; CREATE TEMP TABLE " + name;
                    Blank(t, i + 1, n2);
                }
                else if (tableVariables.Contains(w))
                {
                    t[i] = "temp.tv_" + w.TrimStart('@');
                }
            }
            // Pass 2: constructs spanning an argument list or a whole statement.
            for (int i = 0; i < t.Count; i++)
            {
                string w = t[i];
                int n = Next(t, i);
                if ((Is(w, "OBJECT_ID") || Is(w, "DATEDIFF") || Is(w, "FORMAT")) && At(t, n) == "(")
                {
                    List<string> args = Arguments(t, n, out int close);
                    if (Is(w, "OBJECT_ID"))
                    {
                        // Gives the object's lowercase name, or null if none matches, instead of
                        // an int; any second argument, the object type, is ignored.
                        t[i] = "(SELECT object_id FROM (SELECT lower(name) AS object_id FROM sqlite_master WHERE type IN ('table','view','trigger') UNION ALL SELECT object_id FROM ("
                            + ForeignKeys + ")) WHERE object_id = lower(replace(replace(replace(" + args[0] + ", 'dbo.', ''), '[', ''), ']', '')))";
                        Blank(t, i + 1, close);
                    }
                    else if (Is(w, "FORMAT") && args.Count == 2 && args[1].Trim().StartsWith("'"))
                    {
                        string pattern = Regex.Replace(args[1].Trim(), "yyyy|MM|dd|HH|mm|ss", m => DateParts[m.Value]);
                        // FORMAT(d, 'yyyy-MM-dd') becomes strftime('%Y-%m-%d', d); a call with a
                        // culture argument stays unchanged, and letters outside DateParts stay
                        // literal.
                        t[i] = "strftime(" + pattern + ", " + args[0] + ")";
                        Blank(t, i + 1, close);
                    }
                    else if (Is(w, "DATEDIFF") && args.Count == 3 && Regex.IsMatch(args[0].Trim(), "^(SECOND|ss|s)$", RegexOptions.IgnoreCase))
                    {
                        // Other date parts fail the test above and pass on unchanged;
                        // DATEDIFF(SECOND, a, b) gives b's Unix seconds minus a's.
                        t[i] = "(CAST(strftime('%s', " + args[2] + ") AS INTEGER) - CAST(strftime('%s', " + args[1] + ") AS INTEGER))";
                        Blank(t, i + 1, close);
                    }
                }
                else if (Is(w, "OUTPUT") && Is(At(t, n), "INSERTED"))
                {
                    var returning = new List<string>();
                    int j = i, lastColumn = i;
                    while (Is(At(t, Next(t, j)), "INSERTED") && At(t, Next(t, Next(t, j))) == ".")
                    {
                        lastColumn = Next(t, Next(t, Next(t, j)));
                        returning.Add(t[lastColumn]);
                        j = Next(t, lastColumn);
                        if (At(t, j) != ",") break;
                    }
                    Blank(t, i, lastColumn);
                    // INSERT INTO t (a) OUTPUT INSERTED.id VALUES (1) becomes INSERT INTO t (a)
                    // VALUES (1) RETURNING id, with the clause placed before the ';' or ')' that
                    // ends the statement.
                    t.Insert(End(t, i), " RETURNING " + string.Join(", ", returning));
                }
                else if (Is(w, "TOP") && (Is(At(t, Previous(t, i)), "SELECT") || Is(At(t, Previous(t, i)), "DISTINCT")))
                {
                    int last = At(t, n) == "(" ? Next(t, Next(t, n)) : n;
                    string count = At(t, n) == "(" ? At(t, Next(t, n)) : At(t, n);
                    Blank(t, i, last);
                    // SELECT TOP (5) a FROM t becomes SELECT a FROM t LIMIT 5; inside a subquery,
                    // the LIMIT goes before its closing parenthesis.
                    t.Insert(End(t, i), " LIMIT " + count);
                }
                else if (Is(w, "UPDATE") && (Previous(t, i) < 0 || At(t, Previous(t, i)) == ";") && Update(t, i, End(t, i)) is string update)
                {
                    Blank(t, i, End(t, i) - 1);
                    t[i] = update;
                }
                else if (Is(w, "DROP") && Is(At(t, n), "INDEX") && Is(At(t, Next(t, Next(t, n))), "ON"))
                {
                    Blank(t, Next(t, Next(t, n)), Next(t, Next(t, Next(t, n))));
                }
                else if (Is(w, "CHECKPOINT") && (Previous(t, i) < 0 || At(t, Previous(t, i)) == ";") && (n >= t.Count || At(t, n) == ";"))
                {
                    // A CHECKPOINT standing alone is dropped, so SQLite is given nothing to run,
                    // where SQL Server writes changed pages to disk.
                    t[i] = "";
                }
                else if ((Is(w, "EXEC") || Is(w, "EXECUTE")) && Is(At(t, n), "sp_spaceused"))
                {
                    int end = End(t, i);
                    string table = t.Skip(n).Take(end - n).FirstOrDefault(s => s.StartsWith("'"));
                    Blank(t, i, end - 1);
                    t[i] = SpaceUsed(table == null ? null : Regex.Replace(table.Trim('\''), @"^(\[?dbo\]?\.)|[\[\]]", ""));
                }
            }
            return string.Concat(t);
        }

        // A statement UPDATE [TOP (n)] target SET .. [FROM ..] [WHERE ..] (tokens start to end): the target's rows
        // that the FROM and WHERE select, at most n of them, by rowid; the target is a table or an alias
        // in the FROM. Null for an UPDATE without TOP and FROM, which SQLite runs as it is.
        private static string Update(List<string> t, int start, int end)
        {
            List<int> ix = Enumerable.Range(start + 1, end - start - 1).Where(k => !Blank(t[k])).ToList();
            List<string> w = ix.Select(k => t[k]).ToList();
            int top = Is(At(w, 0), "TOP") ? (w[1] == "(" ? 4 : 2) : 0, set = top + 1, from = w.Count, where = w.Count;
            for (int k = set, depth = 0; k < w.Count; k++)
            {
                depth += w[k] == "(" ? 1 : w[k] == ")" ? -1 : 0;
                if (depth == 0 && Is(w[k], "FROM") && from == w.Count) from = k;
                if (depth == 0 && Is(w[k], "WHERE")) where = k;
            }
            if (top == 0 && from == w.Count)
                return null;
            string target = w[top];
            int alias = w.FindIndex(from, x => Is(x, target));
            string table = alias > from + 1 ? w[Is(w[alias - 1], "AS") ? alias - 2 : alias - 1] : target;
            for (int k = set + 1; k < Math.Min(from, where); k++)
                if (Is(w[k], target) && At(w, k + 1) == ".")
                    t[ix[k]] = t[ix[k + 1]] = "";
            string Words(int a, int b) => a < w.Count ? string.Concat(t.Skip(ix[a]).Take((b < w.Count ? ix[b] : end) - ix[a])) : "";
            // UPDATE TOP (3) t SET x = 1 WHERE y = 2 gives top 4, target t and no FROM, so the
            // result is UPDATE t AS t SET x = 1 WHERE rowid IN (SELECT t.rowid FROM t AS t WHERE y
            // = 2 LIMIT 3).
            return "UPDATE " + table + " AS " + target + " SET " + Words(set + 1, Math.Min(from, where)) + " WHERE rowid IN (SELECT " + target + ".rowid FROM "
                + (from < w.Count ? Words(from + 1, w.Count) : table + " AS " + target + " " + Words(where, w.Count)) + (top > 0 ? " LIMIT " + w[top / 2] : "") + ")";
        }

        // sp_spaceused for one table (name, rows, reserved, data, index_size, unused) or, without a
        // name, for the database (database_name, database_size, unallocated space, reserved, data,
        // index_size, unused), from the page statistics of the file.
        private static string SpaceUsed(string table)
        {
            const string index = "name IN (SELECT name FROM sqlite_master WHERE type = 'index')";
            if (table != null)
            {
                string literal = "'" + table.Replace("'", "''") + "'";
                return "SELECT " + literal + " AS name, (SELECT COUNT(*) FROM \"" + table.Replace("\"", "\"\"") + "\") AS \"rows\", r / 1024 || ' KB' AS reserved, d / 1024 || ' KB' AS data, (r - d) / 1024 || ' KB' AS index_size, u / 1024 || ' KB' AS unused"
                    + " FROM (SELECT IFNULL(SUM(pgsize), 0) AS r, IFNULL(SUM(CASE WHEN name = " + literal + " THEN pgsize END), 0) AS d, IFNULL(SUM(unused), 0) AS u"
                    + " FROM dbstat WHERE name IN (SELECT name FROM sqlite_master WHERE tbl_name = " + literal + "))";
            }
            return "SELECT (SELECT file FROM pragma_database_list WHERE name = 'main') AS database_name, printf('%.2f MB', c.page_count * s.page_size / 1048576.0) AS database_size,"
                + " printf('%.2f MB', f.freelist_count * s.page_size / 1048576.0) AS \"unallocated space\", (c.page_count - f.freelist_count) * s.page_size / 1024 || ' KB' AS reserved,"
                + " d / 1024 || ' KB' AS data, i / 1024 || ' KB' AS index_size, u / 1024 || ' KB' AS unused"
                + " FROM pragma_page_count c, pragma_page_size s, pragma_freelist_count f, (SELECT IFNULL(SUM(CASE WHEN " + index + " THEN 0 ELSE pgsize END), 0) AS d,"
                + " IFNULL(SUM(CASE WHEN " + index + " THEN pgsize END), 0) AS i, IFNULL(SUM(unused), 0) AS u FROM dbstat)";
        }

        private static bool Is(string token, string text) => string.Equals(token, text, StringComparison.OrdinalIgnoreCase);
        private static string At(List<string> t, int i) => i >= 0 && i < t.Count ? t[i] : "";
        private static bool Blank(string token) => token.Trim() == "" || token.StartsWith("--") || token.StartsWith("/*");

        private static void Blank(List<string> t, int from, int to)
        {
            for (int i = from; i <= to && i < t.Count; i++) t[i] = "";
        }

        private static int Next(List<string> t, int i)
        {
            do i++; while (i < t.Count && Blank(t[i]));
            return i;
        }

        private static int Previous(List<string> t, int i)
        {
            do i--; while (i >= 0 && Blank(t[i]));
            return i;
        }

        // End of the statement or subquery holding token i: the index of the closing ')' or ';', or the end.
        private static int End(List<string> t, int i)
        {
            for (int depth = 0; i < t.Count; i++)
            {
                if (t[i] == "(") depth++;
                else if (t[i] == ")" && depth-- == 0) return i;
                else if (t[i] == ";" && depth == 0) return i;
            }
            return t.Count;
        }

        // The comma-separated arguments of the parenthesis opened at token open.
        private static List<string> Arguments(List<string> t, int open, out int close)
        {
            var args = new List<string> { "" };
            int depth = 0;
            for (close = open + 1; close < t.Count; close++)
            {
                if (t[close] == "(") depth++;
                else if (t[close] == ")" && depth-- == 0) break;
                if (t[close] == "," && depth == 0) args.Add("");
                else args[args.Count - 1] += t[close];
            }
            return args;
        }
    }
}
