/*
 * Wraps the application's SQL Server access in static helpers: it reads tables or single rows into
 * DataRow objects, inserts and updates rows, deletes, marks rows permanent, adjusts columns, reads
 * the schema version and generates automatic names for new nodes. Writes follow a fixed order:
 * ClearArrays empties two shared static lists, AddValue and AddTreeNodeReleatedItems append column
 * names and matching SqlParameters, and Insert or Update turns them into one parameterized
 * statement. The dictionary readers first call GetCurrentConnectionString, which reloads the user
 * settings and caches the connection string in a static property that the other methods then
 * reuse. Pattern naming reads its settings and, in project-wide mode, the display names of
 * existing measurements from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.Data.SqlClient;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using System.Text.RegularExpressions;
using System.Globalization;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
    internal partial class DataBase
    {
        #region Variables

        // Aktuelle Version der Datenbank
        private static readonly int indented_DB_Version = 2212;

        /// <summary>
        ///        Aktive Datenbank Version
        /// </summary>
        public static int DBVersion { get; set; }
        /// <summary>
        /// Parallel lists filled by the AddValue overloads: entry i of parameterCollection holds a
        /// column name and entry i of valueCollection holds the SqlParameter named "@" plus that
        /// name. Being static, they are shared by every caller until ClearArrays empties them.
        /// </summary>
        private static readonly ArrayList valueCollection = new ArrayList();
        private static readonly ArrayList parameterCollection = new ArrayList();

        /// <summary> Anzahl Bytes je Megabyte </summary>
        public static readonly double bytesInMegabytes = 1048576.0;

        //PC Path
        public static string ConnectionString { get; set; }
        public static string DefaultProjectName { get; set; }

        /// <summary>
        /// Settings store used by the naming and connection helpers; it is taken from the main form
        /// in the static constructor and replaced with a freshly loaded instance on every
        /// IsRemoteConnection call.
        /// </summary>
        private static UserSettingsStorage userSettings;
        /// <summary>
        /// Resolves the localized message keys used by GetDBVersion and GetErrorTextForNumber.
        /// </summary>
        private static readonly myString LocalText = new myString();
        private static bool finalShrink = false;
        #endregion

        /// <summary>
        /// Runs once, before the first use of any static member, so a MainForm instance must be
        /// obtainable from ObjectFactory at that point; its settings object becomes the initial
        /// userSettings.
        /// </summary>
        static DataBase()
        {
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            userSettings = mainForm.userSettings;
        }

        /// <summary>
        /// Reloads the settings on each call and uses pattern naming only when UseNamingPattern
        /// exists, parses as true and the stored pattern is valid; otherwise the name is derived by
        /// incrementing the last number in sourceName.
        /// </summary>
        public static string GetAutoName(string sourceName)
        {
            //Personalisierte Benennung
            userSettings.LoadData();
            if (userSettings.Contains("UseNamingPattern") && Convert.ToBoolean(userSettings["UseNamingPattern"].ToString()) && userSettings.NamingPatternIsValid(null))
            {
                return GetNodeNameFromPattern(sourceName);
            }
            else
            {
                return GetNodeNameFromSource(sourceName);
            }
        }

        /// <summary>
        /// Increments the last number in sourceName and keeps the text around it. Example: "Probe
        /// 12" gives "Probe 13"; with a comma as the current decimal separator, "Step 1,5" gives
        /// "Step 2,5". A name without any number gets "_001" appended, and the words "aktiv" or
        /// "active" map to "001".
        /// </summary>
        private static string GetNodeNameFromSource(string sourceName)
        {
            string autoName = "";
            if (sourceName == "aktiv" || sourceName == "active")
            {
                return "001";
            }
            //Whitelist von dezimalen Kommazahlen und Zahlenfolgen, die durch Komma getrennt werden.
            Match match = Regex.Match(sourceName, @"(-?\d+(\" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + @"\d+)?)", RegexOptions.RightToLeft);
            // The decimal separator is escaped with a backslash so it matches literally, and
            // RightToLeft makes the found match the last number in the string, including an
            // optional minus sign.
            if (match.Success)
            {
                // Parsing uses the current culture, the same culture whose separator the regex
                // uses.
                if (decimal.TryParse(match.Value, out var result))
                {
                    // LastIndexOf finds the same occurrence that the right-to-left match found, so
                    // the text before and after it is kept; for "a1b1" the second "1" is replaced,
                    // giving "a1b2".
                    int matchStart = sourceName.LastIndexOf(match.Value);
                    int matchEnd = matchStart + match.Value.Length;
                    autoName += sourceName.Substring(0, matchStart);
                    // Adding one to a negative value counts toward zero, e.g. "x-2" becomes "x"
                    // plus "-1", which is "x-1".
                    autoName += (result + decimal.One).ToString();
                    autoName += ((sourceName.Length > matchEnd) ? sourceName.Substring(matchEnd) : "");
                }
                else
                {
                    return sourceName + "_001";
                }
            }
            else
            {
                return sourceName + "_001";
            }
            return autoName;
        }

        /// <summary>
        /// Builds the next name from the autoNamingPattern setting. Each unescaped [ ... ] block is
        /// a placeholder filled from the extracted start, step and format arrays, which are indexed
        /// by position. If a reference name matches the pattern, each placeholder gets that name's
        /// number plus the step; otherwise it gets the start value. Example: with start 1, step 1
        /// and format "000", pattern "Probe_[001]" yields "Probe_001" without a reference and
        /// "Probe_005" when the reference is "Probe_004".
        /// </summary>
        private static string GetNodeNameFromPattern(string sourceName)
        {
            // Becomes true once a matching name has supplied the numbers, which switches the
            // placeholders from the start value to the number plus the step.
            bool sourceSet = false;
            string renameText = "";

            userSettings.ExtractAutoNamingParameters(out decimal[] namingParameters, out decimal[] namingParametersStepAmount, out string[] namingParametersFormatting);
            //Aus Benennungsschablone Regex-Schablone erstellen  
            var namingPatternAsRegex = userSettings.ConvertNamingPatternInRegex();

            // Prüfen ob sich ein vorhandener Knoten auf das Schema bezieht und den ersten auto. Name auf dieser Basis bestimmen
            if (Convert.ToBoolean(userSettings["projectWideNaming"].ToString()))
            {
                // In project-wide mode sourceName is ignored; the numbers come from all
                // measurements of the configured project instead.
                Dictionary<Guid, DataRow> measurements = new Dictionary<Guid, DataRow>();
                ReadMeasurementsToDictionary(measurements, userSettings["ProjectID"].ToString());
                foreach (DataRow measurement in measurements.Values)
                {
                    // Only display names that match the pattern contribute. Their numbers are read
                    // by position, so a matching name must not contain more numbers than the
                    // parameter arrays have entries.
                    if (System.Text.RegularExpressions.Regex.Match(measurement["Display"].ToString(), namingPatternAsRegex).Success)
                    {
                        sourceSet = true;

                        MatchCollection match_ = Regex.Matches(measurement["Display"].ToString(), @"(-?\d+(\" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + @"\d+)?)");
                        for (int i = 0; i < match_.Count; i++)
                        {
                            decimal parameterValueFromSource = Convert.ToDecimal(match_[i].Value);
                            // For a positive step the largest number is kept, starting from the
                            // configured start value; for zero or negative steps the smallest is
                            // kept. Adding the step later therefore moves past every existing
                            // name. Example: names "P_3" and "P_7" with step 1 keep 7 and produce
                            // 8.
                            if (namingParametersStepAmount[i] > 0)
                            {
                                if (namingParameters[i] < parameterValueFromSource) //Namensteil beginnend aufsteigend "001, 002"
                                {
                                    namingParameters[i] = parameterValueFromSource;
                                }
                            }
                            else if (namingParameters[i] > parameterValueFromSource) //Namensteil beginnend absteigend "snow_flow -1" snow_flow_0, snow_flow-1, snow_flow_-2
                            {
                                namingParameters[i] = parameterValueFromSource;
                            }
                        }
                    }
                }
            }
            else
            {
                //Aktives Namensschemata ermitteln
                if (System.Text.RegularExpressions.Regex.Match(sourceName, namingPatternAsRegex).Success)
                {
                    // Outside project-wide mode only sourceName counts: when it matches, its
                    // numbers replace the start values one by one.
                    sourceSet = true;
                    MatchCollection match_ = Regex.Matches(sourceName, @"(-?\d+(\" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + @"\d+)?)");
                    for (int i = 0; i < match_.Count; i++)
                    {
                        namingParameters[i] = Convert.ToDecimal(match_[i].Value);
                    }
                }
            }

            // Auto Rename String
            int counter = 0;
            // State for the pattern scan: backslashFlag marks that the previous character was a
            // backslash, leftCameoFlag that the scan is inside a placeholder, and isNumberFlag
            // that it is inside a literal digit run. counter is the current slot in the parameter
            // arrays.
            bool backslashFlag = false;
            bool leftCameoFlag = false;
            bool isNumberFlag = false;
            string autoNamePattern = userSettings["autoNamingPattern"].ToString();
            for (int i = 0; i < autoNamePattern.Length; i++)
            {
                char c = autoNamePattern[i];
                if (c == '[')
                {
                    if (backslashFlag)
                    {
                        renameText += "[";
                    }
                    else
                    {
                        // An unescaped [ opens a placeholder and writes its value at once; the
                        // characters up to the matching ] are skipped because leftCameoFlag is
                        // set.
                        leftCameoFlag = true;
                        if (sourceSet)
                        {
                            // Example: value 4 with step 1 and format "000" writes "005".
                            renameText += (namingParameters[counter] + namingParametersStepAmount[counter]).ToString(namingParametersFormatting[counter]);
                        }
                        else
                        {
                            renameText += namingParameters[counter].ToString(namingParametersFormatting[counter]);
                        }
                    }
                }
                else
                {
                    if (c == ']')
                    {
                        if (backslashFlag)
                        {
                            renameText += "]";
                        }
                        else
                        {
                            // Closing a placeholder moves counter to the next parameter slot.
                            counter++;
                            leftCameoFlag = false; //rechte Klammer setzt Klammerflag zurück
                        }
                    }
                    else
                    {
                        // Outside placeholders every character except a backslash is copied. A
                        // backslash is dropped and only makes a following [ or ] literal.
                        if (!leftCameoFlag && !(c == '\\'))
                        {
                            // A literal digit run also takes a parameter slot, which keeps counter
                            // aligned with the positional numbers the regex extracted from
                            // reference names. Example: in "T1_[01]" the literal 1 takes slot 0,
                            // so the placeholder uses slot 1.
                            if (Regex.IsMatch(c.ToString(), "[0-9]") && !isNumberFlag)
                            {
                                counter++;
                                isNumberFlag = true;
                            }
                            // A decimal separator inside a digit run does not end the run, so
                            // "2.5" counts as one number; any other non-digit resets isNumberFlag.
                            if (!isNumberFlag || !(c.ToString() == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                            {
                                if (Regex.IsMatch(c.ToString(), "[^0-9]"))
                                {
                                    isNumberFlag = false;
                                }
                            }
                            renameText += c.ToString();
                        }
                    }
                }
                // Set after every character, so an escape affects only the character directly
                // after the backslash.
                backslashFlag = (c == '\\');
            }
            return renameText;
        }

        // -----------
        /// <summary>
        ///   Read DataBase
        ///   ---------------
        /// </summary>
        // -----------
        public static void ReadDBTableToDictionary(string tableName, Dictionary<Guid, DataRow> databaseArray, bool customSorting = false)
        {
            // Refreshes the connection string first; an empty string ends the read and leaves the
            // dictionary untouched.
            GetCurrentConnectionString();
            if (ConnectionString == "")
            {
                return;
            }
            string sortCondition = " ORDER BY" + "[" + tableName + "]" + ".[Display] ";
            if (customSorting && tableName == "Characteristic")
            {
                // Custom order for Characteristic: the CASE maps 'B(H)' to '1' and 'Psi(i)' to
                // '2', which puts them ahead of names starting with letters, while all other rows
                // sort by their own Display value.
                sortCondition = " ORDER BY (CASE Display WHEN 'B(H)' THEN '1' WHEN 'Psi(i)' THEN '2' ELSE Display END)";
            }
            // Only rows with IsPermanent set are read, so rows written by Insert stay invisible
            // here until SetPermanent runs for the table.
            string query = "SELECT * FROM " + tableName + " WHERE " + "[" + tableName + "]" + ".[IsPermanent] = 'TRUE' " + sortCondition + " ASC";
            SqlConnection con = new SqlConnection(ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter(query, con);
            DataSet resultAdapter = new DataSet();
            try
            {
                // Fill opens and closes the connection itself. A SqlException is swallowed, which
                // leaves the DataSet without tables, so nothing is added.
                adapter.Fill(resultAdapter);
            }
            catch (SqlException) { }

            if (resultAdapter.Tables.Count > 0)
            {
                foreach (DataRow dr in resultAdapter.Tables[0].Rows)
                {
                    // Rows are keyed by the column named after the table plus "GUID", e.g.
                    // CharacteristicGUID for table Characteristic. Dictionary.Add throws if a key
                    // is already present, including keys the caller put in beforehand.
                    databaseArray.Add(new Guid(dr[tableName + "GUID"].ToString()), dr);
                }
            }
            con.Close();
        }
        // -----------
        /// <summary>
        /// ist Remoteverbindung: Datenbankadresse braucht kein \\ vorhanden sein 
        /// </summary>
        // -----------
        public static bool IsRemoteConnection()
        {
            // Replaces the shared userSettings with a freshly loaded instance on each call, so
            // later settings reads in this class see the stored state; useRemoteSQL must parse as
            // a boolean.
            userSettings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
            userSettings.LoadData();
            return Convert.ToBoolean(userSettings["useRemoteSQL"].ToString());
        }

        // -----------
        /// <summary>
        ///   Get the current connection string
        ///   ------------------------------------
        /// </summary>
        // -----------
        public static void GetCurrentConnectionString()
        {
            //wenn Remote Verbindung genutzt wird
            if (IsRemoteConnection())
            {
                // Remote connections use a separately built string and skip the local setting
                // entirely.
                GetCurrentRemoteConnectionString();
                return;
            }
            // The local string is read from the settings only when none is cached, so a value
            // already in ConnectionString is kept even if the setting changes later.
            if (ConnectionString == "" || ConnectionString == null)
            {
                ConnectionString = userSettings["ConnectionString"].ToString();
            }
        }

        // -----------
        /// <summary>
        ///   Read DataBase
        ///   ---------------
        /// </summary>
        // -----------
        public static void ReadDBTableToDictionary(string tableName, Dictionary<Guid, DataRow> databaseArray, string Project_ID)
        {
            GetCurrentConnectionString();
            if (ConnectionString == "")
            {
                return;
            }
            // Same as the overload above, but restricted to one project and always ordered by
            // Display; the project id is bound as a parameter, and null is sent as an empty
            // string.
            string query = "SELECT * FROM " + tableName + " WHERE " + "[" + tableName + "]" + ".[IsPermanent] = 'TRUE' AND Project_ID=@Project_ID" + " ORDER BY " + "[" + tableName + "]" + ".[Display] ASC";
            SqlConnection con = new SqlConnection(ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter(query, con);
            adapter.SelectCommand.Parameters.AddWithValue("@Project_ID", Project_ID ?? "");
            DataSet resultAdapter = new DataSet();
            try
            {
                adapter.Fill(resultAdapter);
            }
            catch (SqlException) { }

            if (resultAdapter.Tables.Count > 0)
            {
                foreach (DataRow dr in resultAdapter.Tables[0].Rows)
                {
                    databaseArray.Add(new Guid(dr[tableName + "GUID"].ToString()), dr);
                }
            }

            con.Close();
        }

        // -----------
        /// <summary>
        ///   Read DataBase
        ///   ---------------
        /// </summary>
        // -----------
        public static void ReadMeasurementsToDictionary(Dictionary<Guid, DataRow> databaseArray, string Project_ID)
        {
            GetCurrentConnectionString();
            if (ConnectionString == "")
            {
                return;
            }
            // Reads every measurement of a project regardless of IsPermanent, keyed by ModuleGUID
            // rather than a table-named GUID column; GetNodeNameFromPattern uses this to scan
            // existing display names.
            string query = "SELECT * FROM " + "measurements" + " WHERE Project_ID=@Project_ID" + " ORDER BY " + "Display" + " ASC";
            SqlConnection con = new SqlConnection(ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter(query, con);
            adapter.SelectCommand.Parameters.AddWithValue("@Project_ID", Project_ID ?? "");
            DataSet resultAdapter = new DataSet();
            try
            {
                adapter.Fill(resultAdapter);
            }
            catch (SqlException) { }

            if (resultAdapter.Tables.Count > 0)
            {
                foreach (DataRow dr in resultAdapter.Tables[0].Rows)
                {
                    databaseArray.Add(new Guid(dr["ModuleGUID"].ToString()), dr);
                }
            }

            con.Close();
        }
        // -----------
        /// <summary>
        ///   Read a row from the database
        ///   ----------------------------
        /// </summary>
        // -----------
        public static DataRow ReadRow(string tableName, Guid rowGuid)
        {
            // Uses the cached ConnectionString without refreshing it, so
            // GetCurrentConnectionString must have run before. The GUID is written into the filter
            // as text, and errors from Fill are not caught here. Returns the first matching row,
            // or null if none matches.
            string selectCommand = "SELECT * FROM " + tableName + " WHERE (" + "[" + tableName + "].[" + tableName + "GUID] = '" + rowGuid.ToString() + "')";
            SqlConnection con = new SqlConnection(ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter(selectCommand, con);
            DataSet resultAdapter = new DataSet();
            adapter.Fill(resultAdapter);

            if (resultAdapter.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            else
            {
                con.Close();
                return resultAdapter.Tables[0].Rows[0];
            }
        }
        // -----------
        /// <summary>
        ///   Read a row from the database
        ///   ----------------------------
        /// </summary>
        // -----------
        public static DataRowCollection ReadRows(string tableName, string column, string value)
        {
            // The column name is placed into the statement as written, while value is bound as
            // @value, with null sent as an empty string; when nothing matches, an empty collection
            // is returned.
            string selectCommand = "SELECT * FROM " + tableName + " WHERE " + column + " = @value";
            SqlConnection con = new SqlConnection(ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter(selectCommand, con);
            adapter.SelectCommand.Parameters.AddWithValue("@value", value ?? "");

            DataSet resultAdapter = new DataSet();
            adapter.Fill(resultAdapter);
            con.Close();
            return resultAdapter.Tables[0].Rows;
        }
        // -----------
        /// <summary>
        ///   Read a cell from the database
        ///   -----------------------------
        /// </summary>
        // -----------
        public static object ReadCell(string tableName, Guid rowGuid, string columnName)
        {
            // There is no null check: if no row has that GUID, indexing the null result throws, so
            // callers should only ask for rows that exist.
            return ReadRow(tableName, rowGuid)[columnName];
        }
        // -----------
        /// <summary>
        ///   Write a  row into the database
        ///
        ///   The method uses three class variables.
        ///   - tableInsertParameterCollection
        ///			An ArrayList with the DataBase-TableNames of the column, the value should be written to
        ///			The ArrayList will be filled by calling 'AddValue' method
        ///   - tableInsertValueCollection
        ///			The values, which should be written to the column in the same order as tableInsertParameterCollection is filled
        ///			The ArrayList will be filled by calling 'AddValue' method
        ///   - The GUID of the created row will always be the same as the parent node in the treeview (therefor we need treeViewNode)
        ///
        ///   -----------------------------
        /// </summary>
        // -----------
        public static void ClearArrays()
        {
            // Call this before collecting values for a new Insert or Update, because both lists
            // are static and otherwise still hold the previous statement's columns and parameters.
            DataBase.valueCollection.Clear();
            DataBase.parameterCollection.Clear();
        }
        // -----------
        /// <summary>
        ///   Add automatically added values to the insert array
        ///		These values should alwys be added:
        ///			- makeDate, changeDate, IsPermanent
        ///   -----------------------------
        /// </summary>
        // -----------
        public static void AddTreeNodeReleatedItems(string databaseTable)
        {
            ComputerProperties myCompProperties = ObjectFactory.CreateInstance(typeof(ComputerProperties), "ComputerProperties") as ComputerProperties;

            // New rows start with both timestamps set to the local time and IsPermanent false;
            // they become visible to the IsPermanent-filtered readers only after SetPermanent.
            DataBase.AddValue(databaseTable, "MakeDate", DateTime.Now);
            DataBase.AddValue(databaseTable, "ChangeDate", DateTime.Now);
            DataBase.AddValue(databaseTable, "IsPermanent", false);
            // Characteristic and CommonInfo rows get no Project_ID. For all other tables the
            // settings are reloaded, and ProjectID must parse as an int, otherwise int.Parse
            // throws.
            if (databaseTable != "Characteristic" && databaseTable != "CommonInfo")
            {
                userSettings.LoadData();
                DataBase.AddValue(databaseTable, "Project_ID", int.Parse(userSettings["ProjectID"].ToString()));
            }
        }
        // -----------
        /// <summary>
        ///   These methods are needed to write values into the database
        ///   Use any of these method to add a value to the valueList
        ///   Finally call:
        ///   int menge = DataBase.Insert("CommonInfo");
        ///   -----------------------------
        /// </summary>
        // -----------
        public static void AddValue(string tableName, string valueName, string value)
        {
            // tableName is not used. The column name goes to parameterCollection and a parameter
            // named "@" plus the column goes to valueCollection at the same index; a null string
            // is stored as DBNull so the column is set to SQL NULL.
            DataBase.parameterCollection.Add(valueName ?? "");
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, (object)value ?? System.DBNull.Value));
        }
        // ----------
        public static void AddValue(string tableName, string valueName, bool value)
        {
            DataBase.parameterCollection.Add(valueName ?? "");
            // Same pairing as the string overload; the parameter's SQL type is inferred from the
            // value's .NET type.
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, value));
        }
        // ----------
        public static void AddValue(string tableName, string valueName, int value)
        {
            DataBase.parameterCollection.Add(valueName ?? "");
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, value));
        }
        // ----------
        public static void AddValue(string tableName, string valueName, double value)
        {
            DataBase.parameterCollection.Add(valueName ?? "");
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, value));
        }
        // ----------
        public static void AddValue(string tableName, string valueName, decimal value)
        {
            DataBase.parameterCollection.Add(valueName ?? "");
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, value));
        }
        // -----------
        public static void AddValue(string tableName, string valueName, Guid value)
        {
            DataBase.parameterCollection.Add(valueName ?? "");
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, value));
        }
        // -----------
        public static void AddValue(string tableName, string valueName, DateTime value)
        {
            DataBase.parameterCollection.Add(valueName ?? "");
            DataBase.valueCollection.Add(new SqlParameter("@" + valueName, value));
        }
        // -----------
        /// <summary>
        ///   Update row into the database
        ///   ----------------------------
        /// </summary>
        // -----------
        public static int Update(string tableName, string conditionName, Guid conditionValue)
        {
            // Builds one statement from the collected names. Example: columns A and B with
            // condition ModuleGUID give UPDATE [dbo].[T] SET [A] = @A, [B] = @B WHERE (ModuleGUID
            // = @ModuleGUID).
            SqlConnection con = new SqlConnection(ConnectionString);
            string sql = "UPDATE [dbo].[" + tableName + "] SET ";
            for (int i = 0; i < DataBase.parameterCollection.Count; i++)
            {
                sql += "[" + DataBase.parameterCollection[i]?.ToString() + "] = @" + DataBase.parameterCollection[i]?.ToString();

                if (i < (DataBase.parameterCollection.Count - 1))
                {
                    sql += ", ";
                }
            }
            sql += " WHERE (" + conditionName + " = @" + conditionName + ")";
            // The condition value is appended to the shared valueCollection so that one loop binds
            // all parameters; it remains there until ClearArrays runs.
            DataBase.valueCollection.Add(new SqlParameter("@" + conditionName, conditionValue));
            SqlCommand comm = new SqlCommand(sql, con);

            foreach (SqlParameter parameter in DataBase.valueCollection)
            {
                comm.Parameters.Add(parameter);
            }

            // Returns the number of affected rows; any exception is written to the console and
            // reported as 0.
            try
            {
                con.Open();
                int result = comm.ExecuteNonQuery();
                con.Close();
                return result;
            }
            catch (System.Exception exeption)
            {
                Console.WriteLine(exeption.Message.ToString());
                return 0;
            }
        }
        // -----------
        /// <summary>
        ///   Insert a row into the database
        ///   ------------------------------
        /// </summary>
        // -----------
        public static int Insert(string tableName)
        {
            SqlConnection con = new SqlConnection(ConnectionString);
            // With columns A and B the statement becomes INSERT INTO [dbo].[T] ([A], [B] ) VALUES
            // (@A, @B ). The closing texts are added only at the last element, so with no
            // collected values the statement stays incomplete, execution fails and 0 is returned.
            string sql = "INSERT INTO [dbo].[" + tableName + "] (";
            for (int i = 0; i < DataBase.parameterCollection.Count; i++)
            {
                sql += "[" + (DataBase.parameterCollection[i] as string) + "]";
                if (i < DataBase.parameterCollection.Count - 1)
                {
                    sql += ", ";
                }
                else
                {
                    sql += " ) VALUES (";
                }
            }
            for (int i = 0; i < DataBase.parameterCollection.Count; i++)
            {
                sql += "@" + DataBase.parameterCollection[i]?.ToString();

                if (i < (DataBase.parameterCollection.Count - 1))
                {
                    sql += ", ";
                }
                else
                {
                    sql += " )";
                }
            }
            SqlCommand comm = new SqlCommand(sql, con);
            comm.CommandType = System.Data.CommandType.Text;

            //each value is identified by name and corresponding value
            try
            {
                // Binding failures are only logged; the command is still executed with whatever
                // parameters were added.
                foreach (SqlParameter parameter in DataBase.valueCollection)
                {
                    comm.Parameters.Add(parameter);
                }
            }
            catch (System.Exception exeption)
            {
                Console.WriteLine(exeption.Message);
            }
            int result = 0;
            // Open is outside the try, so connection errors reach the caller, while execution
            // errors are logged and give 0.
            con.Open();
            try
            {
                result = comm.ExecuteNonQuery();
            }
            catch (System.Exception exeption)
            {
                Console.WriteLine(exeption.Message);
                return result;
            }
            con.Close();
            return result;
        }

        //----------
        public static int Delete(string query)
        {
            // Runs the given statement text as it is and returns the affected row count. Only
            // timeout and SQL errors are logged, but every failure yields 0, and the finally block
            // closes the connection in all cases.
            int result = 0;
            if (ConnectionString == "")
            {
                return 0;
            }

            SqlConnection con = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand comm = new SqlCommand(query, con);
                comm.CommandType = System.Data.CommandType.Text;

                con.Open();
                result = comm.ExecuteNonQuery();
            }
            catch (Exception exeption)
            {
                if (exeption is System.TimeoutException || exeption is SqlException)
                {
                    Console.WriteLine(exeption.Message);
                }
            }
            finally
            {
                con.Close();
            }
            return result;
        }

        public static void SetPermanent(string tableName)
        {
            // Sets IsPermanent to 1 on every row of the table, which makes all rows written by
            // Insert visible to the IsPermanent-filtered readers.
            if (ConnectionString == "")
            {
                return;
            }

            SqlConnection con = new SqlConnection(ConnectionString);
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = con;

            // Open is outside the try, so connection errors reach the caller; only execution
            // errors are logged.
            sqlCommand.Connection.Open();
            sqlCommand.CommandText = "UPDATE " + tableName + " SET IsPermanent = 1;";

            try
            {
                //Execute
                sqlCommand.ExecuteNonQuery();
            }
            catch (SqlException exeption)
            {
                Console.WriteLine(exeption.Message);
            }
            sqlCommand.Connection.Close();
        }

        /// <summary>
        /// Adds the column when sys.columns has no entry for it in that table, and otherwise
        /// changes it to the given type. Example: ("Measurements", "Note", "nvarchar(255)") adds or
        /// retypes Note. Any error is written to the console and not rethrown.
        /// </summary>
        public static void CheckColumn(string tableName, string columnName, string columnDataType)
        {
            try
            {
                if (ConnectionString == "")
                {
                    return;
                }
                //Test for the column, if does not exist: create; if data type is not correct: change
                string sql =
                "IF NOT EXISTS(SELECT * FROM sys.columns " +
                "WHERE [name] = N'" + columnName + "' AND [object_id] = OBJECT_ID(N'" + tableName + "')) " +
                "BEGIN " +
                " ALTER TABLE " + tableName + " ADD " + columnName + " " + columnDataType + " " +
                "END " +
                "ELSE " +
                " BEGIN " +
                " ALTER TABLE " + tableName + " ALTER COLUMN " + columnName + " " + columnDataType + " " +
                "END";

                SqlCommand comm = new SqlCommand(sql, new SqlConnection(ConnectionString));
                comm.Connection.Open();
                comm.ExecuteNonQuery();
                comm.Connection.Close();
            }
            catch (Exception exeption)
            {

                System.Console.WriteLine(exeption.Message);
            }
        }


        /// <summary>
        ///   Reads the integer representation of the DataBase version from the 'DBVersion' entry of the Database
        ///   ---------------
        /// </summary>
        // -----------
        public static int GetDBVersion()
        {
            // Reads the Value of the DBVersion row from the info table, stores it in DBVersion and
            // returns it. If the connection cannot be opened, a localized message is posted
            // through the message service when one exists, and 0 is returned with DBVersion
            // unchanged.
            IMessageService MS = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            SqlConnection connection = new SqlConnection(ConnectionString);
            SqlCommand command = new SqlCommand()
            {
                Connection = connection,
                CommandText = "SELECT Value FROM dbo.MagHystInfo WHERE Parameter='DBVersion'" // DBVersion-Eintrag suchen
            };

            try
            {
                command.Connection.Open();
            }
            catch (SqlException e)
            {
                if (MS != null)
                {
                    MS.Add(enumMessageTypes.Error, GetErrorTextForNumber(e), "", "");
                }
                return 0;
            }

            // Second guard, for a connection that opened without an exception but is not in the
            // Open state; this path also disposes the command and the connection.
            if (command.Connection.State != System.Data.ConnectionState.Open)
            {
                if (MS != null)
                {
                    MS.Add(enumMessageTypes.Error, LocalText.getLocalString("String123"), "", "");
                }

                command.Dispose();
                connection.Dispose();

                return 0;
            }

            // Convert.ToInt16 needs the stored value to fit in -32768 to 32767; when no row
            // matches, ExecuteScalar returns null, which Convert turns into 0.
            DBVersion = Convert.ToInt16(command.ExecuteScalar()); //Parameterwert lesen und als DBVersion verwenden;
            command.Connection.Close();
            return DBVersion;// Alles erfolgreich
        }
        /// <summary>
        /// Look up SQL Server Client Exception to provide
        /// customized message
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static string GetErrorTextForNumber(SqlException e)
        {
            // Maps the SqlException number to a localized text. Number 4064 passes the server's
            // own message through, and any unlisted number gets a generic localized prefix
            // followed by the exception message.
            string str;
            switch (e.Number)
            {
                case 53:
                    {
                        str = LocalText.getLocalString("String116");
                        break;
                    }
                case 67:
                    {
                        str = LocalText.getLocalString("String117");
                        break;
                    }
                case 948:
                    {
                        str = LocalText.getLocalString("String118");
                        break;
                    }
                case 4060:
                    {
                        str = LocalText.getLocalString("String119");
                        break;
                    }
                case 4064:
                    {
                        str = e.Message;
                        break;
                    }
                case 10060:
                    {
                        str = LocalText.getLocalString("String120");
                        break;
                    }
                case 18456:
                    {
                        str = LocalText.getLocalString("String121");
                        break;
                    }
                default:
                    {
                        str = LocalText.getLocalString("String122") + " => " + e.Message;
                        break;
                    }
            }
            return str;
        }
    }
}
