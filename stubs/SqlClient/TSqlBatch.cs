// Part of the stand-in for Microsoft.Data.SqlClient (SQL Server client library): runs a T-SQL batch
// that uses local variables and control flow, which SQLite has not, statement by statement:
// DECLARE @v type, SET @v = expression, WHILE condition BEGIN .. END, IF condition .. [ELSE ..],
// BEGIN .. END blocks, SELECT name = expression, .. INTO #temp FROM .. (a temporary table) and
// DROP TABLE #temp. The variables are kept here and passed to each statement as parameters;
// ALTER TABLE and sp_rename go to TSqlAlter; every other statement is rewritten by TSql.Rewrite
// and run as it is.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    internal static class TSqlBatch
    {
        private sealed class Statement
        {
            public string Kind = "";                          // DECLARE, SET, WHILE, IF, BLOCK or SQL
            public List<string> Tokens = new List<string>();  // SET: the expression; WHILE, IF: the condition; SQL: the statement
            public string Variable;
            public List<Statement> Body = new List<Statement>();
            public List<Statement> Else = new List<Statement>();
        }

        private static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "DECLARE", "SET", "WHILE", "IF", "ELSE", "BEGIN", "END", "SELECT", "INSERT", "UPDATE", "DELETE", "DROP", "ALTER", "CREATE", "EXEC"
        };

        // A batch with a scalar variable, a loop, an IF, ALTER TABLE or sp_rename; table variables alone
        // are left to TSql.Rewrite.
        internal static bool Applies(string sql)
        {
            List<string> t = Tokens(sql);
            for (int i = 0; i < t.Count; i++)
            {
                if (Is(t[i], "WHILE") || Is(t[i], "IF") || Is(t[i], "ALTER") || Is(t[i], "sp_rename")) return true;
                if (Is(t[i], "DECLARE") && i + 2 < t.Count && t[i + 1].StartsWith("@") && !Is(t[i + 2], "TABLE")) return true;
            }
            return false;
        }

        // Runs the batch and returns the rows changed, as SqlCommand.ExecuteNonQuery counts them.
        internal static int Run(SqliteConnection connection, string sql, SqlParameterCollection parameters, int timeout)
        {
            var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (SqlParameter parameter in parameters) variables[parameter.ParameterName] = parameter.Value;
            List<string> t = Tokens(sql);
            int position = 0;
            List<Statement> batch = Parse(t, ref position, false);
            long before = Scalar(connection, "SELECT total_changes()", null, timeout) is long l ? l : 0;
            Execute(connection, batch, variables, timeout);
            return (int)((long)Scalar(connection, "SELECT total_changes()", null, timeout) - before);
        }

        internal static List<string> Tokens(string sql) =>
            TSql.Token.Matches(sql ?? "").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value)
                .Where(s => s.Trim() != "" && !s.StartsWith("--") && !s.StartsWith("/*")).ToList();

        private static bool Is(string token, string text) => string.Equals(token, text, StringComparison.OrdinalIgnoreCase);

        // Statements up to the end of the tokens or, inside a block, up to its END.
        private static List<Statement> Parse(List<string> t, ref int i, bool block)
        {
            var statements = new List<Statement>();
            while (i < t.Count)
            {
                if (t[i] == ";") { i++; continue; }
                if (Is(t[i], "END") && block) { i++; break; }
                statements.Add(ParseOne(t, ref i));
            }
            return statements;
        }

        private static Statement ParseOne(List<string> t, ref int i)
        {
            var s = new Statement();
            if (Is(t[i], "BEGIN"))
            {
                i++;
                s.Kind = "BLOCK";
                s.Body = Parse(t, ref i, true);
                return s;
            }
            if (Is(t[i], "WHILE") || Is(t[i], "IF"))
            {
                s.Kind = t[i].ToUpperInvariant();
                i++;
                int depth = 0;
                while (i < t.Count && !(depth == 0 && (Is(t[i], "BEGIN") || (Starters.Contains(t[i]) && !Is(t[i], "SELECT")))))
                {
                    depth += t[i] == "(" ? 1 : t[i] == ")" ? -1 : 0;
                    s.Tokens.Add(t[i++]);
                }
                s.Body.Add(ParseOne(t, ref i));
                int next = i;
                while (next < t.Count && t[next] == ";") next++;
                if (s.Kind == "IF" && next < t.Count && Is(t[next], "ELSE"))
                {
                    i = next + 1;
                    s.Else.Add(ParseOne(t, ref i));
                }
                return s;
            }
            if (Is(t[i], "DECLARE"))
            {
                s.Kind = "DECLARE";
                for (i++; i < t.Count && t[i] != ";" && !(Starters.Contains(t[i]) && !Is(t[i - 1], ",")); i++)
                    if (t[i].StartsWith("@")) s.Tokens.Add(t[i]);
                return s;
            }
            if (Is(t[i], "SET") && i + 1 < t.Count && t[i + 1].StartsWith("@"))
            {
                s.Kind = "SET";
                s.Variable = t[i + 1];
                i += 3;   // SET @v =
                return Rest(t, ref i, s);
            }
            s.Kind = "SQL";
            s.Tokens.Add(t[i++]);
            return Rest(t, ref i, s);
        }

        // The rest of a statement: up to ';' or the next statement keyword outside parentheses. A
        // SELECT continues an INSERT or a UNION, DELETE or UPDATE an ON, the ALTER or DROP after ALTER
        // TABLE name an ALTER TABLE; CASE .. END is part of the statement.
        private static Statement Rest(List<string> t, ref int i, Statement s)
        {
            int depth = 0, cases = 0;
            for (; i < t.Count; i++)
            {
                string w = t[i];
                if (depth == 0 && cases == 0 && (w == ";" || (Starters.Contains(w) && s.Tokens.Count > 0
                    && !(Is(w, "SELECT") && (Is(s.Tokens[0], "INSERT") || Is(s.Tokens.Last(), "UNION") || Is(s.Tokens.Last(), "ALL")))
                    && !(Is(w, "SET") && Is(s.Tokens[0], "UPDATE") && !(i + 1 < t.Count && t[i + 1].StartsWith("@")))
                    && !Is(s.Tokens.Last(), "ON")
                    && !((Is(w, "ALTER") || Is(w, "DROP")) && Is(s.Tokens[0], "ALTER") && s.Tokens.Count(k => Is(k, "ALTER") || Is(k, "DROP") || Is(k, "ADD")) == 1))))
                    break;
                if (w == "(") depth++;
                else if (w == ")") depth--;
                else if (Is(w, "CASE")) cases++;
                else if (Is(w, "END") && cases > 0) cases--;
                s.Tokens.Add(w);
            }
            return s;
        }

        private static void Execute(SqliteConnection connection, List<Statement> statements, Dictionary<string, object> variables, int timeout)
        {
            foreach (Statement s in statements)
            {
                switch (s.Kind)
                {
                    case "DECLARE":
                        foreach (string name in s.Tokens) variables[name] = null;
                        break;
                    case "SET":
                        variables[s.Variable] = Scalar(connection, "SELECT " + Text(s.Tokens), variables, timeout);
                        break;
                    case "BLOCK":
                        Execute(connection, s.Body, variables, timeout);
                        break;
                    case "WHILE":
                        while (True(connection, s.Tokens, variables, timeout))
                            Execute(connection, s.Body, variables, timeout);
                        break;
                    case "IF":
                        Execute(connection, True(connection, s.Tokens, variables, timeout) ? s.Body : s.Else, variables, timeout);
                        break;
                    default:
                        if (Is(s.Tokens[0], "ALTER") || s.Tokens.Any(w => Is(w, "sp_rename")))
                            TSqlAlter.Run(connection, s.Tokens, timeout);
                        else
                            Scalar(connection, Sql(s.Tokens), variables, timeout);
                        break;
                }
            }
        }

        private static bool True(SqliteConnection connection, List<string> condition, Dictionary<string, object> variables, int timeout) =>
            Convert.ToInt64(Scalar(connection, "SELECT CASE WHEN " + Text(condition) + " THEN 1 ELSE 0 END", variables, timeout)) == 1;

        // A statement in SQLite's terms: SELECT .. INTO #t FROM .. becomes CREATE TEMP TABLE .. AS
        // SELECT .., "name = expression" items become "expression AS name".
        private static string Sql(List<string> tokens)
        {
            List<string> t = tokens.ToList();
            int into = Is(t[0], "SELECT") ? t.FindIndex(w => Is(w, "INTO")) : -1;
            if (into > 0 && into + 1 < t.Count && t[into + 1].StartsWith("#"))
            {
                string table = t[into + 1];
                t.RemoveRange(into, 2);
                var items = new List<List<string>> { new List<string>() };
                int end = t.FindIndex(w => Is(w, "FROM")), depth = 0;
                for (int k = 1; k < end; k++)
                {
                    depth += t[k] == "(" ? 1 : t[k] == ")" ? -1 : 0;
                    if (t[k] == "," && depth == 0) items.Add(new List<string>());
                    else items.Last().Add(t[k]);
                }
                var list = items.Select(item => item.Count > 2 && item[1] == "=" ? Text(item.Skip(2)) + " AS " + item[0] : Text(item));
                return "DROP TABLE IF EXISTS " + Temp(table) + "; CREATE TEMP TABLE " + Temp(table) + " AS SELECT " + string.Join(", ", list) + " " + Text(t.Skip(end));
            }
            return Text(t);
        }

        private static string Temp(string name) => "temp.tt_" + name.TrimStart('#');

        // The tokens as text again: variables in one spelling, #temp names as temporary tables, no
        // blank around "." or between N and its literal (TSql.Rewrite looks for those) nor inside <=, >=, !=, <>.
        private static string Text(IEnumerable<string> tokens)
        {
            string text = "", previous = "";
            foreach (string w in tokens)
            {
                bool join = w == "." || previous == "." || (Is(previous, "N") && w.StartsWith("'")) || ((previous == "<" || previous == ">" || previous == "!") && (w == "=" || w == ">"));
                text += (text == "" || join ? "" : " ") + (w.StartsWith("#") ? Temp(w) : w.StartsWith("@") ? w.ToLowerInvariant() : w);
                previous = w;
            }
            return text;
        }

        private static object Scalar(SqliteConnection connection, string sql, Dictionary<string, object> variables, int timeout)
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = TSql.Rewrite(sql);
            command.CommandTimeout = timeout;
            if (variables != null)
                foreach (var v in variables)
                    if (command.CommandText.IndexOf(v.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                        command.Parameters.AddWithValue("@" + v.Key.TrimStart('@').ToLowerInvariant(), v.Value is Guid g ? g.ToString() : v.Value ?? DBNull.Value);
            object result = command.ExecuteScalar();
            return result is DBNull ? null : result;
        }
    }
}
