/*
 * Database maintenance and transfer helpers for the measurement store, each opening its own
 * SqlConnection from the shared ConnectionString and closing it when done. CheckExtendDB compares
 * the highest characteristic ID with a limit kept in MagHystInfo and asks the main form at most
 * about once a day to extend the database. Other routines read coil windings, rescale the Psi
 * chart axis, delete orphaned rows, and shrink a local database file through SMO.
 * CopyMeasuringFromDatabaseToClipboard puts one measurement with its characteristics, common info,
 * metadata and chart tables on the clipboard. PasteMeasuringFromClipboard reads it back and writes
 * it under fresh GUIDs, rebuilding the tree nodes to match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

using System.Globalization;

using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Interfaces;


namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// im Projekt ist die Datenbankenanbindung gekapselt.
    /// </summary>
    partial class DataBase
    {
        /// <summary>
        /// Erweiterung einer Datenbank falls nötig.
        /// </summary>
        /// <param name="MySqlCommand">Datenbankverbindung</param>
        private static void CheckExtendDB(SqlCommand MySqlCommand)
        {
            // The defaults stand when a query fails: "0" means the user was never asked, and 16
            // gives the same limit as an empty MagHystInfo.
            string DBExtendAsk = "0";
            int CharacteristicID = 0;
            int DBLimit = 16;
            try
            {
                // All three queries reuse the caller's command and its open connection, so
                // CheckExtendDB must be called while that connection is open. ISNULL keeps an
                // empty table from yielding DBNull.
                MySqlCommand.CommandText = "SELECT ISNULL(MAX(CharacteristicID),0) FROM dbo.Characteristic2";
                CharacteristicID = Convert.ToInt32(MySqlCommand.ExecuteScalar());
                MySqlCommand.CommandText = "SELECT ISNULL(MAX([Value]),16) FROM dbo.MagHystInfo WHERE Parameter='DBLimit'";
                DBLimit = Convert.ToInt32(MySqlCommand.ExecuteScalar());
                MySqlCommand.CommandText = "SELECT ISNULL(MAX([Value]),0) FROM dbo.MagHystInfo WHERE Parameter='DBExtendAsk'";
                // The value is stored as text and read back as a date. If any query throws, the
                // values read before the failure stay and the rest keep their defaults.
                DBExtendAsk = MySqlCommand.ExecuteScalar().ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("Kein Datumseintrag für DBExtendAsk gefunden.");
                Console.WriteLine(e.Message);
            }

            // The stored date is parsed with the en-US culture so that it does not depend on the
            // machine's regional settings. When nothing is stored, now is used, which makes diff
            // zero.
            DateTime lastUpdate = DBExtendAsk != "0" ? DateTime.Parse(DBExtendAsk, new System.Globalization.CultureInfo("en-US", false)) : System.DateTime.Now;
            // The limit sits 1000 below 2^(DBLimit-1). With the default DBLimit 16 this is 32768 -
            // 1000 = 31768, so the prompt appears once CharacteristicID reaches 31769.
            int iExtendLimit = (int)Math.Pow(2, DBLimit - 1) - 1000;
            TimeSpan diff = DateTime.Now - lastUpdate;
            // diff.Days is above zero only after at least 24 hours, so the question repeats at
            // most once a day, or right away when no date was ever stored.
            if (diff.Days > 0 || DBExtendAsk == "0")
            {
                if (CharacteristicID > iExtendLimit)
                {
                    // The running main form is obtained through ObjectFactory, and it shows the
                    // extension dialog.
                    MainForm myMainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
                    myMainForm.AskForExtend();
                }
            }
        }

        /// <summary>
        /// Windungswerte der Spule zur DB Composite GUID erhalten, falls vorhanden.
        /// </summary>
        /// <param name="measurementGUID">ComositeGUID der Messung</param>
        /// <returns>Windungswerte der Spule bei erfolgreicher Abfrage, sonst 0</returns>
        internal static uint GetCoilWindingValue(Guid measurementGUID)
        {
            // Zero is the result for no connection, no row, a NULL column, and any failed query.
            uint coilWindings = 0;
            // Refreshes ConnectionString first. An empty string means no database is configured.
            GetCurrentConnectionString();
            if (ConnectionString == "")
            {
                return coilWindings;
            }

            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            SqlCommand mySqlCommand = new SqlCommand() { Connection = sqlConnection };
            // The GUID goes in as a string parameter, and both queries below use it because
            // parameters stay on the command when CommandText changes.
            mySqlCommand.Parameters.AddWithValue("@measurementGUID", measurementGUID.ToString());
            try
            {
                mySqlCommand.Connection.Open();
                mySqlCommand.CommandText = "SELECT CoilWindings FROM dbo.Measurements WHERE ModuleGUID=@measurementGUID";
                // A missing row makes ExecuteScalar return null, so ToString throws. DBNull turns
                // into an empty string that Convert rejects. In both cases the catch leaves
                // coilWindings at 0.
                coilWindings = Convert.ToUInt32(mySqlCommand.ExecuteScalar().ToString());
            }
            catch (Exception) { }

            // The Metadata table is the fallback and is asked only when Measurements gave no
            // non-zero count, e.g. the column holds NULL or 0.
            if (coilWindings == 0)
            {
                try
                {
                    // This runs on the same connection. If Open failed above, this query throws
                    // too and is swallowed.
                    mySqlCommand.CommandText = "SELECT value FROM dbo.Metadata WHERE measurement_guid=@measurementGUID AND parameter='coilWindings'";
                    coilWindings = Convert.ToUInt32(mySqlCommand.ExecuteScalar().ToString());
                }
                catch (Exception) { }
            }
            // Close is allowed on a connection that never opened, so this cleanup runs whether the
            // queries succeeded or not.
            mySqlCommand.Connection.Close();
            mySqlCommand.Dispose();
            sqlConnection.Dispose();
            return coilWindings;
        }

        /// <summary>
        /// korrigiert die Messwerte - Verschiebung der Daten für Common Feld PsiI und PsiU in der Datenbank
        /// </summary>
        /// <returns>false, wenn keine Verbindung angegeben ist, sonst true</returns>
        public static bool ConvertPsiItoPsiU()
        {
            // Uses ConnectionString as it stands. Unlike GetCoilWindingValue, it does not refresh
            // it first.
            if (ConnectionString == "")
            {
                return false;
            }
            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            SqlCommand mySqlCommand = new SqlCommand();
            mySqlCommand.Connection = sqlConnection;
            // There is no try block here, so a failed Open or batch throws to the caller.
            mySqlCommand.Connection.Open();

            // The batch numbers every measurement into #Messungen and walks them one by one. For
            // each, it multiplies the Charts2 xValue of its Psi(i) characteristic by the measured
            // resistance (e.g. 0.5 × 10 = 5) and renames Display and Title to Psi(U). With no
            // measurements, both bounds are NULL and the loop does not run. If a measurement has
            // no Psi(i) characteristic, @Psi is NULL and no chart rows change. If it has two, the
            // scalar subquery raises an error.
            mySqlCommand.CommandText = @"SELECT RowNum = ROW_NUMBER() OVER(ORDER BY ModuleGUID),*
                                        INTO #Messungen
                                        FROM Measurements;
                                        DECLARE @MaxRownum INT;
                                        SET @MaxRownum = (SELECT MAX(RowNum) FROM #Messungen) 
                                        DECLARE @Iter INT;
                                        SET @Iter = (SELECT MIN(RowNum) FROM #Messungen)
                                        DECLARE @Res REAL; DECLARE @ID uniqueidentifier DECLARE @Psi INT;
                                        WHILE @Iter <= @MaxRownum
                                        BEGIN
                                          SET @Res = (SELECT MeasuredResistance FROM #Messungen WHERE RowNum = @Iter)
                                          SET @ID = (SELECT ModuleGUID FROM #Messungen WHERE RowNum = @Iter)
                                          SET @psi = (SELECT CharacteristicID FROM Characteristic2 WHERE Display='Psi(i)' and ModuleGUID=@ID)
                                          UPDATE Charts2 set xValue=xValue*@Res WHERE id=@Psi
                                          UPDATE Characteristic2 SET Display='Psi(U)' WHERE Display='Psi(i)' and ModuleGUID=@ID
                                          UPDATE Characteristic2 SET Title='Psi(U)' WHERE Title='Psi(i)' and ModuleGUID=@ID
                                          SET @Iter = @Iter + 1
                                        END
                                        DROP TABLE #Messungen";
            // The whole loop runs as one server-side batch, so all measurements are converted in a
            // single round trip.
            mySqlCommand.ExecuteNonQuery();

            mySqlCommand.Connection.Close();
            mySqlCommand.Dispose();
            sqlConnection.Dispose();

            return true;
        }

        /// <summary>
        /// korrigiert die Messwerte - Verschiebung der Daten für Common Feld PsiU und PsiI in der Datenbank
        /// </summary>
        /// <returns>false, wenn keine Verbindung angegeben ist, sonst true</returns>
        public static bool ConvertPsiUtoPsiI()
        {
            // This is the inverse of ConvertPsiItoPsiU. Running one after the other restores the
            // values, up to REAL rounding.
            if (ConnectionString == "")
            {
                return false;
            }
            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            SqlCommand mySqlCommand = new SqlCommand();
            mySqlCommand.Connection = sqlConnection;
            mySqlCommand.Connection.Open();

            // Same walk as in ConvertPsiItoPsiU, but it divides the Psi(U) xValue by the
            // resistance (5 / 10 = 0.5) and renames back to Psi(i). A stored resistance of zero
            // makes the division raise an error in the batch.
            mySqlCommand.CommandText = @"SELECT RowNum = ROW_NUMBER() OVER(ORDER BY ModuleGUID),*
                                        INTO #Messungen
                                        FROM Measurements;
                                        DECLARE @MaxRownum INT;
                                        SET @MaxRownum = (SELECT MAX(RowNum) FROM #Messungen) 
                                        DECLARE @Iter INT;
                                        SET @Iter = (SELECT MIN(RowNum) FROM #Messungen)
                                        DECLARE @Res REAL; DECLARE @ID uniqueidentifier DECLARE @Psi INT;
                                        WHILE @Iter <= @MaxRownum
                                        BEGIN
                                          SET @Res = (SELECT MeasuredResistance FROM #Messungen WHERE RowNum = @Iter)
                                          SET @ID = (SELECT ModuleGUID FROM #Messungen WHERE RowNum = @Iter)
                                          SET @psi = (SELECT CharacteristicID FROM Characteristic2 WHERE Display='Psi(U)' and ModuleGUID=@ID)
                                          UPDATE Charts2 set xValue=xValue/@Res WHERE id=@Psi
                                          UPDATE Characteristic2 SET Display='Psi(i)' WHERE Display='Psi(U)' and ModuleGUID=@ID
                                          UPDATE Characteristic2 SET Title='Psi(i)' WHERE Title='Psi(U)' and ModuleGUID=@ID
                                          SET @Iter = @Iter + 1
                                        END
                                        DROP TABLE #Messungen";
            // Exceptions from the batch reach the caller, and the temporary table goes away with
            // the session.
            mySqlCommand.ExecuteNonQuery();

            mySqlCommand.Connection.Close();
            mySqlCommand.Dispose();
            sqlConnection.Dispose();

            return true;
        }

        /// <summary>
        /// Datenbank wird komprimiert = freigegebener Speicherplatz wird nutzbar für Serverbetrieb.
        /// </summary>
        public static void Shrink(bool statusOutput = true)
        {
            // Runs only for a connection that IsRemoteConnection does not report as remote,
            // because it reads and measures the .mdf and .ldf files on the local disk.
            if (!IsRemoteConnection())
            {
                Cursor.Current = Cursors.WaitCursor;
                SqlConnection sqlConnection = new SqlConnection(ConnectionString);
                // SMO is wrapped around the ADO.NET connection so that Server and Database objects
                // can run the shrink.
                Microsoft.SqlServer.Management.Common.ServerConnection sqlSmoConnection = new Microsoft.SqlServer.Management.Common.ServerConnection(sqlConnection);
                Microsoft.SqlServer.Management.Smo.Server server = new Microsoft.SqlServer.Management.Smo.Server(sqlSmoConnection);
                IMessageService myMessageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

                string databaseFilePath = GetDatabaseFilePathFromConnectionString();
                // The log path is built by removing the last four characters (the extension) and
                // adding "_log.ldf". For example, C:\db\Mag.mdf becomes C:\db\Mag_log.ldf.
                string logFilePath = databaseFilePath.Substring(0, databaseFilePath.Length - 4) + "_log.ldf";
                // Both files must exist. Otherwise an error message is posted and nothing is
                // shrunk.
                if (!File.Exists(databaseFilePath) || !File.Exists(logFilePath))
                {
                    if (myMessageService != null)
                    {
                        myMessageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String83"), "E8569", "DataBase");
                    }
                    return;
                }

                if (statusOutput && myMessageService != null)
                {
                    myMessageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String84"), "M4589", "DataBase");
                }
                // Pumps the message loop so that the start message can be drawn before the long
                // shrink blocks the UI thread.
                Application.DoEvents();

                // Sizes stay 0 if they could not be read. They are only used for the before/after
                // report.
                double dbOldFileLength = 0;
                double dbOldLogFileLength = 0;
                try
                {
                    FileInfo dbFileInfo = new FileInfo(databaseFilePath);
                    FileInfo dbLogFileInfo = new FileInfo(logFilePath);

                    dbOldFileLength = dbFileInfo.Length / bytesInMegabytes;
                    dbOldLogFileLength = dbLogFileInfo.Length / bytesInMegabytes;
                }
                catch (SqlException exception)
                {
                    if (myMessageService != null)
                    {
                        myMessageService.Add(enumMessageTypes.Info, exception.ToString(), "SQL", "DataBase");
                    }
                }

                // The database object is named by the file path, which matches an attached file
                // whose database name is its path.
                Microsoft.SqlServer.Management.Smo.Database database = new Microsoft.SqlServer.Management.Smo.Database(server, databaseFilePath);
                try
                {
                    // Shrinks the files and leaves 1 percent free space, then recalculates the
                    // space figures SMO reports.
                    database.Shrink(1, Microsoft.SqlServer.Management.Smo.ShrinkMethod.Default);
                    database.RecalculateSpaceUsage();

                    // The log is truncated separately only on servers whose major version is below
                    // 10.
                    if (server.VersionMajor < 10)
                    {
                        database.TruncateLog();
                    }

                    // File sizes are read again after the shrink to report old versus new size in
                    // MB with two decimals.
                    double dbNewFileLength = 0;
                    double dbNewLogFileLength = 0;
                    try
                    {
                        FileInfo dbFileInfo = new FileInfo(databaseFilePath);
                        FileInfo dbLogFileInfo = new FileInfo(logFilePath);

                        dbNewFileLength = dbFileInfo.Length / bytesInMegabytes;
                        dbNewLogFileLength = dbLogFileInfo.Length / bytesInMegabytes;
                    }
                    catch (SqlException exception)
                    {
                        if (myMessageService != null)
                        {
                            myMessageService.Add(enumMessageTypes.Info, exception.ToString(), "SQL", "DataBase");
                        }
                    }

                    if (myMessageService != null && statusOutput)
                    {
                        // statusOutput only turns off these progress and result messages. Errors
                        // are still posted.
                        myMessageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String85") + " (" + dbOldFileLength.ToString("0.00") + " MB -> " + dbNewFileLength.ToString("0.00") + " MB).", "M4589", "DataBase");
                        myMessageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String86") + " (" + dbOldLogFileLength.ToString("0.00") + " MB -> " + dbNewLogFileLength.ToString("0.00") + " MB).", "M7489", "DataBase");
                    }
                }
                catch (Microsoft.SqlServer.Management.Smo.FailedOperationException exception)
                {
                    if (myMessageService != null)
                    {
                        myMessageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String88") + " (" + exception.HResult.ToString() + ")", "SQL", "DataBase");
                    }
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Der Pfad der Datenbankdatei vollständig extrahiert aus dem Verbindungsstring (C:\Users\...\...mdf).
        /// </summary>
        /// <returns>Vollständiger Pfad zur Datenbankdatei.</returns>
        public static string GetDatabaseFilePathFromConnectionString()
        {

            // Assumes the file path is the second ';'-separated entry. For "Data
            // Source=.;AttachDbFilename=C:\db\Mag.mdf;Integrated Security=True" this gives
            // "AttachDbFilename=C:\db\Mag.mdf" and then "C:\db\Mag.mdf".
            string[] uebergabe = ConnectionString.Split(new char[] { ';' });
            if (uebergabe.Length > 1)
            {
                string[] uebergabe2 = uebergabe[1].Split(new char[] { '=' });
                if (uebergabe2.Length > 1)
                {
                    // Only the text between the first and second '=' is returned, trimmed of
                    // surrounding blanks.
                    return uebergabe2[1].Trim();
                }
                else
                {
                    // An empty string signals that no path could be found, both when the segment
                    // has no '=' and when the string has no ';'.
                    return "";
                }
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Leerer Datenbankeinträge mit dem Wert Null in AttachedFilePath und UserID werden repariert, indem die Qualifier der DB vom aktuellen Benutzer neu gesetzt werden.
        /// </summary>
        public static void RepairTable()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (ConnectionString == "")
            {
                return;
            }
            IMessageService myMessageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            // A CommandTimeout of 0 removes the time limit, because the deletes below may scan
            // large tables.
            SqlCommand mySqlCommand = new SqlCommand() { Connection = sqlConnection, CommandTimeout = 0 };

            mySqlCommand.Connection.Open();
            if (mySqlCommand.Connection.State != ConnectionState.Open)
            {
                if (myMessageService != null)
                {
                    myMessageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String123"), "", "");
                }
                mySqlCommand.Dispose();
                sqlConnection.Dispose();
                return;
            }

            // Deletes characteristics whose measurement no longer exists.
            mySqlCommand.CommandText = "DELETE FROM Characteristic2 WHERE ModuleGUID NOT IN (SELECT ModuleGUID FROM Measurements);";
            mySqlCommand.ExecuteNonQuery();

            // Deletes metadata rows whose measurement no longer exists.
            mySqlCommand.CommandText = "DELETE FROM Metadata WHERE measurement_guid NOT IN (SELECT ModuleGUID FROM Measurements);";
            mySqlCommand.ExecuteNonQuery();

            // This must run after the Characteristic2 delete, so that chart rows orphaned by that
            // delete are removed in the same pass.
            mySqlCommand.CommandText = "DELETE FROM Charts2 WHERE id NOT IN (SELECT CharacteristicID FROM Characteristic2);";
            mySqlCommand.ExecuteNonQuery();

            mySqlCommand.Connection
                .Close();
            mySqlCommand.Dispose();
            sqlConnection.Dispose();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Datenbankdatei wird von der SQL-Server Instanz gelöst aber nicht entfernt.
        /// </summary>
        public static void DetachDataBase()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (ConnectionString == "")
            {
                return;
            }

            try
            {
                // Only builds and closes a connection object. A malformed connection string makes
                // the constructor throw ArgumentException, which is ignored.
                SqlConnection sqlConnection = new SqlConnection(ConnectionString);
                sqlConnection.Close();
            }
            catch (ArgumentException)
            {
            }

            IMessageService myMessageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            if (myMessageService != null)
            {
                // String103 is added only for a local connection, and String104 is added in both
                // cases.
                if (!IsRemoteConnection())
                {
                    myMessageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String103"), "", "");
                }
                myMessageService.Add(enumMessageTypes.Info, LocalText.getLocalString("String104"), "", "");
            }
            Cursor.Current = Cursors.Default;
        }


    /// <summary>
    /// Erstellt aus den gegebenen Parametern ClipBoardobjekte und übergibt sie an die Zwischenablage.
    /// </summary>
    /// <param name="selectedTreeNode">TreeNode der ausgewählten Messung</param>
    /// <param name="table">Tabelle in der die Messung in der Datenbank abgespeichert ist.</param>
    public static void CopyMeasuringFromDatabaseToClipboard(SYTARA.Mechatronik.MagHyst.TreeNodes.BaseTreeNode selectedTreeNode, string table)
        {
            // The Fill calls open and close cn as needed, since it is passed to them closed.
            Cursor.Current = Cursors.WaitCursor;
            SqlConnection cn = new SqlConnection(ConnectionString);

            // Doubling ']' keeps the table name inside the [ ] quoting. The key column is expected
            // to be named after the table with "GUID" appended, e.g. Measurements →
            // MeasurementsGUID.
            string quotedTable = table.Replace("]", "]]");
            string command = "SELECT * FROM [" + quotedTable + @"] WHERE [" + quotedTable + "].[" + quotedTable + @"GUID] = @guid";
            SqlDataAdapter modulDataAdapter = new SqlDataAdapter(command, cn);
            modulDataAdapter.SelectCommand.Parameters.AddWithValue("@guid", selectedTreeNode.DataBaseGUID.ToString());
            DataSet modulDataSet = new DataSet();
            modulDataAdapter.Fill(modulDataSet);
            // Exactly one measurement row must match. Otherwise the user is told, and nothing is
            // put on the clipboard.
            if (modulDataSet.Tables[0].Rows.Count != 1)
            {
                MessageBox.Show(LocalText.getLocalString("String105"));
                return;
            }
            DataRow oldMessungRow = modulDataSet.Tables[0].Rows[0];

            string commandMerkmal = "SELECT * FROM Characteristic WHERE [Characteristic].[ModuleGUID] = @guid";
            SqlDataAdapter dataAdapterMerkmal = new SqlDataAdapter(commandMerkmal, cn);
            // Characteristics, CommonInfo and Metadata are all looked up by the measurement's own
            // GUID.
            dataAdapterMerkmal.SelectCommand.Parameters.AddWithValue("@guid", oldMessungRow[table + "GUID"].ToString());
            DataSet dataSetMerkmal = new DataSet();
            dataAdapterMerkmal.Fill(dataSetMerkmal);

            string commandCommonInfo = "SELECT * FROM CommonInfo WHERE [CommonInfo].[CommonInfoGUID] = @guid";
            SqlDataAdapter dataAdapterCommonInfo = new SqlDataAdapter(commandCommonInfo, cn);
            dataAdapterCommonInfo.SelectCommand.Parameters.AddWithValue("@guid", oldMessungRow[table + "GUID"].ToString());
            DataSet dataSetCommonInfo = new DataSet();
            dataAdapterCommonInfo.Fill(dataSetCommonInfo);
            // Exactly one CommonInfo row is required as well.
            if (dataSetCommonInfo.Tables[0].Rows.Count != 1)
            {
                MessageBox.Show(LocalText.getLocalString("String106"));
                return;
            }

            string commandMetadata = "SELECT * FROM Metadata WHERE [Metadata].[measurement_guid] = @guid";
            SqlDataAdapter dataAdapterMetadata = new SqlDataAdapter(commandMetadata, cn);
            dataAdapterMetadata.SelectCommand.Parameters.AddWithValue("@guid", oldMessungRow[table + "GUID"].ToString());
            DataSet dataSetMetadata = new DataSet();
            dataAdapterMetadata.Fill(dataSetMetadata);

            int iNoOfRows = 0;

            List<DataTable> ChartsTable = null;
            ChartsTable = new List<DataTable>(8);
            // Each characteristic gets its own chart DataTable, ordered by SeriesID. A
            // characteristic with no chart rows aborts the whole copy.
            foreach (DataRow characteristicRow in dataSetMerkmal.Tables[0].Rows)
            {
                string commandCharts = "SELECT * FROM Charts WHERE [Charts].[ChartsGUID] = @guid ORDER BY [Charts].[SeriesID] ASC";
                SqlDataAdapter dataAdapterCharts = new SqlDataAdapter(commandCharts, cn);
                dataAdapterCharts.SelectCommand.Parameters.AddWithValue("@guid", characteristicRow["CharacteristicGUID"].ToString());
                DataSet dataSetCharts = new DataSet();
                dataAdapterCharts.Fill(dataSetCharts);

                if (dataSetCharts.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(LocalText.getLocalString("String107"));
                    return;
                }
                // Counts all chart rows for the final message.
                iNoOfRows += dataSetCharts.Tables[0].Rows.Count;
                ChartsTable.Add(dataSetCharts.Tables[0]);
            }

            // The root node is cloned, but the child nodes go into the list as they are.
            SYTARA.Mechatronik.MagHyst.TreeNodes.BaseTreeNode rootTreeNode = selectedTreeNode.Clone() as SYTARA.Mechatronik.MagHyst.TreeNodes.BaseTreeNode;
            List<SYTARA.Mechatronik.MagHyst.TreeNodes.BaseTreeNode> childTreeNodes = null;
            childTreeNodes = new List<SYTARA.Mechatronik.MagHyst.TreeNodes.BaseTreeNode>(8);
            foreach (SYTARA.Mechatronik.MagHyst.TreeNodes.BaseTreeNode treenode in selectedTreeNode.Nodes)
            {
                childTreeNodes.Add(treenode);
            }

            //Objekt zur Übergabe der kopierten Daten erstellen
            IDataObject dataObj = new DataObject();
            // The same DataObject carries two formats under the full type names, so a paste can
            // ask for either the whole measurement or only its parameters.
            MeasuringClipboardObject measuringClipboardObject = new MeasuringClipboardObject(rootTreeNode, childTreeNodes, modulDataSet, dataSetMerkmal, dataSetCommonInfo, ChartsTable, dataSetMetadata);
            DataFormats.Format myformat = DataFormats.GetFormat(typeof(MeasuringClipboardObject).FullName);
            dataObj.SetData(myformat.Name, true, measuringClipboardObject);
            //Deep-Copy-Parameter-Daten erstellen und in das ClipBoardObjekt schreiben
            ParameterClipboardObject parameterClipboardObject = new ParameterClipboardObject(rootTreeNode, modulDataSet, dataSetCommonInfo, dataSetMetadata);
            DataFormats.Format myformat2 = DataFormats.GetFormat(typeof(ParameterClipboardObject).FullName);
            dataObj.SetData(myformat2.Name, true, parameterClipboardObject);
            Clipboard.Clear();
            // Passing true asks that the data stay on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObj, true);

            cn.Close();

            IMessageService myMessageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            if (myMessageService != null)
            {
                myMessageService.Add(enumMessageTypes.Info, iNoOfRows.ToString() + " " + LocalText.getLocalString("String108"), "", "");
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// In die DB wird eine Gruppe mit den Daten aus ClipBoardObjekten geschrieben.
        /// </summary>
        /// <param name="treeNode">TreeNode der Gruppe wo kopiert werden soll.</param>
        /// <param name="table">Tabelle wo reinkopiert werden soll.</param>
        public static void PasteMeasuringFromClipboard(System.Windows.Forms.TreeNode treeNode, string table)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Vorlage-Messung aus der Zwischenablage wird ins neue Projekt eingefügt.
            String CbFormat = typeof(MeasuringClipboardObject).FullName;
            int iNoOfRows = 0;

            // When the clipboard holds no measurement in this format, nothing happens.
            MeasuringClipboardObject measuringClipboardObject = Clipboard.GetData(CbFormat) as MeasuringClipboardObject;
            if (measuringClipboardObject == null)
            {
                return;
            }

            IMessageService myMessageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

            // Neue GUID erzeugen
            Guid newModulGUID = Guid.NewGuid();
            // The GUID is also written into the clipboard's source node, so the clipboard object
            // is changed by pasting.
            measuringClipboardObject.SourceTreeNode.DataBaseGUID = newModulGUID;

            SqlConnection cn = new SqlConnection(ConnectionString);
            SqlDataAdapter asAdapter = new SqlDataAdapter();

            // Loads the whole target table so that NewRow has its schema and SqlCommandBuilder can
            // derive the INSERT for Update.
            asAdapter.SelectCommand = new SqlCommand("SELECT * FROM [" + table.Replace("]", "]]") + "]", cn);
            DataSet asDataSet = new DataSet();
            asAdapter.Fill(asDataSet, table);
            DataTable asTable = asDataSet.Tables[table];

            if (measuringClipboardObject.ModuleDataSet.Tables[0].Rows.Count != 1)
            {
                return;
            }

            DataRow measureRow = asTable.NewRow();
            // The row is first copied column by column from the clipboard, and then the key, name,
            // data-sheet name and project are replaced for the new copy.
            measureRow.ItemArray = measuringClipboardObject.ModuleDataSet.Tables[0].Rows[0].ItemArray;
            measureRow[table + "GUID"] = newModulGUID;
            measureRow["Display"] = GetAutoName(measuringClipboardObject.SourceTreeNode.Text);
            measureRow["DataSheetName"] = "";
            measureRow["Project_ID"] = userSettings["ProjectID"].ToString();


            BaseTreeNode measuringTreeNode = null;

            //Prüfen ob enweder eine temporäre (neue und akt. DB verbundene) oder DBTreeNode angelegt werden soll
            if ((treeNode as BaseTreeNode).CurrentType == enumTreeNodeTypes.NewGroup)
            {
                switch (measuringClipboardObject.SourceTreeNode.CurrentType)
                {
                    case enumTreeNodeTypes.NewMeasurementByM:
                    case enumTreeNodeTypes.NewMeasurementByB:
                        measuringTreeNode = new HysteresisModuleTreeNode(measureRow["Display"].ToString(), newModulGUID);
                        break;
                    case enumTreeNodeTypes.NewStepResponseMeasurement:
                    case enumTreeNodeTypes.NewStepResponseMeasurementSimulated:
                        measuringTreeNode = new StepResponseModuleTreeNode(measureRow["Display"].ToString(), newModulGUID);
                        break;
                }
                measureRow["IsPermanent"] = false;
            }
            else
            {
                switch (measuringClipboardObject.SourceTreeNode.CurrentType)
                {
                    case enumTreeNodeTypes.NewMeasurementByM:
                    case enumTreeNodeTypes.NewMeasurementByB:
                        measuringTreeNode = new DBHysteresisModuleTreeNode(measureRow["Display"].ToString(), newModulGUID);
                        break;
                    case enumTreeNodeTypes.NewStepResponseMeasurement:
                    case enumTreeNodeTypes.NewStepResponseMeasurementSimulated:
                        measuringTreeNode = new DBStepResponseModuleTreeNode(measureRow["Display"].ToString(), newModulGUID);
                        break;
                }
                measureRow["IsPermanent"] = true;
            }

            // Only hysteresis and step-response source types get a node. Any other type posts
            // String383 and stops before anything is written to the database.
            if (measuringTreeNode == null)
            {
                if (myMessageService != null)
                {
                    myMessageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String383"), "", "");
                }
                return;
            }

            CopyTreeNodeProperties(measuringClipboardObject.SourceTreeNode, measuringTreeNode);
            // Setting the GUID and the name after the property copy ensures the stored values win
            // over anything the copy sets.
            measuringTreeNode.DataBaseGUID = newModulGUID;
            measuringTreeNode.Text = measureRow["Display"].ToString();

            // The node is added to the tree before the row is saved. If the Update below throws,
            // the tree already shows it.
            treeNode.Nodes.Add(measuringTreeNode);

            asTable.Rows.Add(measureRow);
            SqlCommandBuilder myCommandBuilder = new SqlCommandBuilder(asAdapter);
            // Writes the new measurement row through the command built from asAdapter.
            asAdapter.Update(asDataSet, table);

            // Metadatentabelle erzeugen
            SqlDataAdapter mdAdapter = new SqlDataAdapter();
            mdAdapter.SelectCommand = new SqlCommand("SELECT * FROM Metadata", cn);
            DataSet mdDataSet = new DataSet();
            mdAdapter.Fill(mdDataSet, "Metadata");
            DataTable mdTable = mdDataSet.Tables["Metadata"];

            // Metadata is saved only when the clipboard holds rows for it.
            if (measuringClipboardObject.MetaDataSet.Tables[0].Rows.Count == 0)
            {
                //nothing to copy
            }
            else
            {
                for (int i = 0; i < measuringClipboardObject.MetaDataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow clipBoardMetadataRow = mdTable.NewRow();
                    // The GUID is set both in the clipboard row and in the new row, so the copied
                    // item array and the final row agree.
                    measuringClipboardObject.MetaDataSet.Tables[0].Rows[i]["measurement_guid"] = newModulGUID;
                    clipBoardMetadataRow.ItemArray = measuringClipboardObject.MetaDataSet.Tables[0].Rows[i].ItemArray;
                    clipBoardMetadataRow["measurement_guid"] = newModulGUID;


                    mdTable.Rows.Add(clipBoardMetadataRow);
                }

                SqlCommandBuilder MyCommandBuilder2 = new SqlCommandBuilder(mdAdapter);
                mdAdapter.Update(mdDataSet, "Metadata");
            }

            // Merkmal-Daten Resultset anlegen
            SqlDataAdapter asAdapter2 = new SqlDataAdapter();
            asAdapter2.SelectCommand = new SqlCommand("SELECT * FROM Characteristic", cn);
            DataSet asDataSet2 = new DataSet();
            asAdapter2.Fill(asDataSet2, "Characteristic");
            DataTable asTable2 = asDataSet2.Tables["Characteristic"];

            // Maps each old characteristic GUID to its new one, and is used for tree nodes and
            // chart rows. A repeated old GUID would make Add throw.
            Dictionary<Guid, Guid> newGuids = new Dictionary<Guid, Guid>();

            for (int i = 0; i < measuringClipboardObject.CharacteristicDataSet.Tables[0].Rows.Count; i++)
            {
                //CharacteristicGUID aufheben und in neue neu erzeugte (für woanders) umspeichern.
                Guid newCharGuid = Guid.NewGuid();
                newGuids.Add(new Guid(measuringClipboardObject.CharacteristicDataSet.Tables[0].Rows[i]["CharacteristicGUID"].ToString()), newCharGuid);

                DataRow mRow = asTable2.NewRow();
                mRow.ItemArray = measuringClipboardObject.CharacteristicDataSet.Tables[0].Rows[i].ItemArray;

                mRow["ModuleGUID"] = newModulGUID;
                mRow["CharacteristicGUID"] = newCharGuid;
                mRow["IsPermanent"] = measureRow["IsPermanent"];

                asTable2.Rows.Add(mRow);
            }

            // Only child nodes whose DataBaseGUID matches a copied characteristic get a new node.
            foreach (BaseTreeNode node in measuringClipboardObject.ChildTreeNodes)
            {
                if (newGuids.ContainsKey(node.DataBaseGUID))
                {
                    BaseTreeNode characteristicTreeNode = null;
                    // A characteristic node can only be built under a NewGroup or PreviousGroup
                    // target. Any other type posts String383 and returns, and by then the
                    // measurement and metadata rows are already saved.
                    switch ((treeNode as BaseTreeNode).CurrentType)
                    {
                        case enumTreeNodeTypes.NewGroup:
                            characteristicTreeNode = new CharacteristicTreeNode(node.Text);
                            break;
                        case enumTreeNodeTypes.PreviousGroup:
                            characteristicTreeNode = new DBCharacteristicTreeNode(node.Text);
                            break;
                    }
                    if (characteristicTreeNode == null)
                    {
                        if (myMessageService == null)
                        {
                            return;
                        }

                        myMessageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String383"), "", "");
                        return;
                    }
                    CopyTreeNodeProperties(node, characteristicTreeNode);
                    characteristicTreeNode.DataBaseGUID = newGuids[node.DataBaseGUID];
                    measuringTreeNode.Nodes.Add(characteristicTreeNode);
                }
            }
            SqlCommandBuilder myCommandBuilder2 = new SqlCommandBuilder(asAdapter2);
            // All characteristic rows are inserted at once, after the tree nodes are built.
            asAdapter2.Update(asDataSet2, "Characteristic");

            // Chart-Daten Resultset anlegen
            for (int iChart = 0; iChart < measuringClipboardObject.ChartsTable.Count; iChart++)
            {
                // The first column of a chart row holds the old characteristic GUID, so any row of
                // the table gives the key. The copy step made sure each table has at least one
                // row.
                DataRow selectedRow = measuringClipboardObject.ChartsTable[iChart].Rows[0];

                Guid alteCharGuid = new Guid(selectedRow[0].ToString());
                Guid neueCharGuid = newGuids[alteCharGuid];

                // Queries the new GUID, which normally matches nothing, to get an empty table with
                // the Charts schema to fill.
                string commandCharts = "SELECT * FROM Charts WHERE [Charts].[ChartsGUID] = @guid";
                SqlDataAdapter daAsChart = new SqlDataAdapter(commandCharts, cn);
                daAsChart.SelectCommand.Parameters.AddWithValue("@guid", neueCharGuid.ToString());
                DataSet dsAsChart = new DataSet();
                daAsChart.Fill(dsAsChart);

                iNoOfRows += measuringClipboardObject.ChartsTable[iChart].Rows.Count;

                // Zeilen anlegen
                for (int i = 0; i < measuringClipboardObject.ChartsTable[iChart].Rows.Count; i++)
                {
                    DataRow mRow = measuringClipboardObject.ChartsTable[iChart].Rows[i];
                    // Columns are placed by position: new GUID, column 1, column 2 minus column 1
                    // × 65536, the target's IsPermanent, then columns 4 and 5. For example, with
                    // column 1 = 3 and column 2 = 196618, the third value is 196618 - 196608 = 10.
                    dsAsChart.Tables[0].Rows.Add(new object[] { neueCharGuid, mRow[1], Convert.ToInt32(mRow[2]) - Convert.ToInt32(mRow[1])*65536, measureRow["IsPermanent"],mRow[4],mRow[5]});
                }

                using (SqlConnection sCN = new SqlConnection(ConnectionString))
                {
                    // SqlBulkCopy opens its own connection from the string. With no column
                    // mappings it matches columns by position, so the order above must match
                    // dbo.Charts. FireTriggers lets insert triggers run.
                    using (SqlBulkCopy copy = new SqlBulkCopy(ConnectionString, SqlBulkCopyOptions.FireTriggers))
                    {
                        sCN.Open();
                        copy.DestinationTableName = "dbo.Charts";
                        // One bulk write is made per characteristic's chart table.
                        copy.WriteToServer(dsAsChart.Tables[0]);
                    }
                }
            }

            cn.Close();

            // Neue angelegte TreeNode auswählen
            treeNode.TreeView.SelectedNode = measuringTreeNode;

            if (myMessageService != null)
            {
                myMessageService.Add(enumMessageTypes.Info, iNoOfRows.ToString() + " " + LocalText.getLocalString("String109"), "", "");
            }
            Cursor.Current = Cursors.Default;
        }
    }
}
