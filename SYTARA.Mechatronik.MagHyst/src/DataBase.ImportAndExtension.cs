/*
 * Imports a measurement data set into SQL Server and reads and maintains measurement, chart and
 * setting data there. ProcessImportData gives each imported measurement and characteristic a new
 * GUID and writes the tables in a set order: measurements, metadata or common info,
 * characteristics, then chart points. Each table is written by bulk copy into a DataTable whose
 * columns GetColumnsOfDBTable reads from the server, so values line up with the server column
 * order. The remaining methods each open their own connection per call. The extension methods work
 * as a sequence: CanExtend, CreateTempExtendTable, repeated ExtendTransferCharts calls whose
 * progress the count methods report, and finally FinalizeExtension.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Xml.Serialization;
using System.Windows.Forms;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst
{
    internal partial class DataBase
    {
        /// <summary>
        /// Rejects data whose DBVersion is newer than the local database. Each Dictionary.Add
        /// throws on a duplicate source GUID or ID, and each map lookup throws KeyNotFoundException
        /// when a row points at a measurement or characteristic that was not imported. Only
        /// OutOfMemoryException is caught here, so other errors leave the method early.
        /// </summary>
        private static void ProcessImportData(DataSet importData, int projectID)
        {
            IMessageService messageService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            // Stays 0 when the set has no MagHystInfo table or no DBVersion row, so version-less
            // data passes the check and the Update…Import calls get version 0.
            int dbVersion = 0;
            if (importData.Tables["MagHystInfo"] != null)
            {
                foreach (DataRow row in importData.Tables["MagHystInfo"].Rows)
                {
                    if (row["Parameter"].ToString() == "DBVersion")
                    {
                        dbVersion = int.Parse(row["Value"].ToString());
                    }
                }
            }
            if (dbVersion > DataBase.GetDBVersion())
            {
                // The warning text is filled with the version found in the import and nothing is
                // written.
                messageService.Add(enumMessageTypes.Warning, string.Format(LocalText.getLocalString("String340"), dbVersion.ToString()), "", "");
                return;
            }
            // The current culture's decimal separator is saved here, set to "." for the import,
            // and put back once the import block has run.
            string decimalseperator = Convert.ToString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            // Maps each source GUID to the new GUID it gets in this database. Measurement GUIDs
            // and characteristic GUIDs share this one map, so characteristic rows can look up
            // their parent measurement here.
            Dictionary<Guid, Guid> map_m_guids = new Dictionary<Guid, Guid>();
            // Maps each characteristic's CharacteristicID in the import to the CharacteristicID
            // the database stores for its new GUID. Chart rows are re-keyed with this map.
            Dictionary<int, int> map_c_ids = new Dictionary<int, int>();
            try
            {
                //Measurements
                for (int i = 0; i < importData.Tables["Measurements"].Rows.Count; i++)
                {
                    // A fresh GUID per measurement lets the same data be imported more than once
                    // without key collisions. The new value replaces ModuleGUID in the source row
                    // on the next line.
                    map_m_guids.Add(Guid.Parse(importData.Tables["Measurements"].Rows[i]["ModuleGUID"].ToString()), Guid.NewGuid());
                    importData.Tables["Measurements"].Rows[i]["ModuleGUID"] = Guid.Parse(map_m_guids[Guid.Parse(importData.Tables["Measurements"].Rows[i]["ModuleGUID"].ToString())].ToString());
                    // Every imported measurement is attached to the target project and marked
                    // permanent.
                    importData.Tables["Measurements"].Rows[i]["Project_ID"] = projectID;
                    importData.Tables["Measurements"].Rows[i]["isPermanent"] = true;
                }
                var measurements = new DataTable();
                // The column order comes from the server because BulkCopyToTable sets no column
                // mappings. ImportRow then places values by column name, and source columns the
                // server table lacks are dropped.
                GetColumnsOfDBTable(measurements, "measurements");
                foreach (DataRow row in importData.Tables["Measurements"].Rows)
                {
                    measurements.ImportRow(row);
                }
                // Measurements import updates
                UpdateMeasurementImport(dbVersion, ref measurements);
                // update table
                DataBase.BulkCopyToTable("Measurements", measurements);
                // Metadata
                var datatable = new DataTable();
                // Filled only when the import has no Metadata table but does have CommonInfo.
                var commodatatable = new DataTable();

                // Metadata takes priority over CommonInfo. When both tables are present,
                // CommonInfo is ignored.
                if (importData.Tables["Metadata"] != null)
                {
                    for (int i = 0; i < importData.Tables["Metadata"].Rows.Count; i++)
                    {
                        // Re-keys each metadata row to its measurement's new GUID. A row whose
                        // GUID is not in the import throws here.
                        importData.Tables["Metadata"].Rows[i]["measurement_guid"] = map_m_guids[Guid.Parse(importData.Tables["Metadata"].Rows[i]["measurement_guid"].ToString())];
                    }

                    DataBase.GetColumnsOfDBTable(datatable, "Metadata");
                    foreach (DataRow row in importData.Tables["Metadata"].Rows)
                    {
                        datatable.ImportRow(row);
                    }
                }
                else
                {
                    if (importData.Tables["CommonInfo"] != null)
                    {
                        for (int i = 0; i < importData.Tables["CommonInfo"].Rows.Count; i++)
                        {
                            // CommonInfoGUID holds a measurement GUID, so it is re-keyed through
                            // the measurement map.
                            importData.Tables["CommonInfo"].Rows[i]["CommonInfoGUID"] = map_m_guids[Guid.Parse(importData.Tables["CommonInfo"].Rows[i]["CommonInfoGUID"].ToString())];
                        }
                        GetColumnsOfDBTable(commodatatable, "commonInfo");
                        foreach (DataRow row in importData.Tables["CommonInfo"].Rows)
                        {
                            commodatatable.ImportRow(row);
                        }
                        // The CommonInfo view's insert trigger files each value under Metadata.
                        DataBase.BulkCopyToTable("CommonInfo", commodatatable);
                    }
                }

                // Metadata import updates
                UpdateMetaDataImport(dbVersion, ref datatable);
                // update table
                DataBase.BulkCopyToTable("Metadata", datatable);
                //Characteristic2
                for (int i = 0; i < importData.Tables["Characteristic2"].Rows.Count; i++)
                {
                    // Adds the characteristic's own new GUID to the shared map. The next line
                    // re-keys ModuleGUID through the measurement entries added above.
                    map_m_guids.Add(Guid.Parse(importData.Tables["Characteristic2"].Rows[i]["CharacteristicGUID"].ToString()), Guid.NewGuid());
                    importData.Tables["Characteristic2"].Rows[i]["ModuleGUID"] = map_m_guids[Guid.Parse(importData.Tables["Characteristic2"].Rows[i]["ModuleGUID"].ToString())];
                    importData.Tables["Characteristic2"].Rows[i]["CharacteristicGUID"] = map_m_guids[Guid.Parse(importData.Tables["Characteristic2"].Rows[i]["CharacteristicGUID"].ToString())];
                    importData.Tables["Characteristic2"].Rows[i]["isPermanent"] = true;
                }
                // A fresh table replaces the metadata one so that the characteristic schema starts
                // empty.
                datatable = new DataTable();
                DataBase.GetColumnsOfDBTable(datatable, "characteristic2");
                foreach (DataRow zeile in importData.Tables["Characteristic2"].Rows)
                {
                    datatable.ImportRow(zeile);
                    // The ID from the import is cleared before copying. The ID the database stores
                    // is read back further down through the new GUID.
                    datatable.Rows[datatable.Rows.Count - 1]["CharacteristicID"] = System.DBNull.Value;
                    // Older exports may lack the filter columns. Their values are then set to
                    // false and 0 rather than left null.
                    if (!zeile.Table.Columns.Contains("coFilter")) datatable.Rows[datatable.Rows.Count - 1]["coFilter"] = false;
                    if (!zeile.Table.Columns.Contains("coFilterType")) datatable.Rows[datatable.Rows.Count - 1]["coFilterType"] = 0;
                }
                // Characteristics2 import updates
                UpdateCharacteristics2Import(dbVersion, ref datatable);
                // update table
                DataBase.BulkCopyToTable("Characteristic2", datatable);
                // The source rows still hold the old CharacteristicID but already carry the new
                // GUID from above, so each old ID pairs with the ID now in the database. For
                // example, old ID 7 becomes whatever ID the new GUID's row received.
                foreach (DataRow zeile in importData.Tables["Characteristic2"].Rows)
                {
                    map_c_ids.Add(Convert.ToInt32(zeile["CharacteristicID"].ToString()), DataBase.GetCharacteristicIDForGUID(zeile["CharacteristicGUID"].ToString()));
                }
                var datatable_c_new = new DataTable();
                DataBase.GetColumnsOfDBTable(datatable_c_new, "charts2");
                foreach (DataRow zeile in importData.Tables["Charts2"].Rows)
                {
                    datatable_c_new.ImportRow(zeile);
                    // Re-keys each chart point from the old characteristic ID to the new one. A
                    // point whose id has no imported characteristic throws KeyNotFoundException.
                    datatable_c_new.Rows[datatable_c_new.Rows.Count - 1]["id"] = map_c_ids[Convert.ToInt32(zeile["id"])];
                    // Paketweise hochladen
                    if (datatable_c_new.Rows.Count > 500000)
                    {
                        // Charts2 import updates
                        UpdateCharts2Import(dbVersion, ref datatable_c_new);
                        // update table
                        DataBase.BulkCopyToTable("Charts2", datatable_c_new);
                        // Clear drops the rows but keeps the columns for the next batch. For
                        // 1,200,000 points, batches are written after 500,001 and 1,000,002 rows,
                        // and the last 199,998 rows go in the final copy below.
                        datatable_c_new.Clear();
                    }
                }
                // Charts2 import updates
                UpdateCharts2Import(dbVersion, ref datatable_c_new);
                // update table
                DataBase.BulkCopyToTable("Charts2", datatable_c_new);
            }
            catch (System.OutOfMemoryException)
            {
                // Reports the memory shortage. Tables already bulk-copied stay in the database.
                messageService.Add(enumMessageTypes.Warning, LocalText.getLocalString("String315"), "", "");
            }
            finally
            {
                // The import set is disposed whether the import succeeded or failed, so callers
                // must not use it afterwards.
                importData.Dispose();
            }
            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = decimalseperator;
            // Puts the cursor back to the default after a long import.
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Adds one column to the given DataTable for each column of the named server table, in
        /// colid order, with a CLR type chosen from the xtype code. The DataTable gets no columns
        /// when the connection string is empty, when the table does not exist, or when the query
        /// fails.
        /// </summary>
        private static void GetColumnsOfDBTable(System.Data.DataTable table, string tableName)
        {
            if (ConnectionString == "") return;
            string myQuery = "SELECT name,xtype FROM syscolumns WHERE id=OBJECT_ID(@tableName) ORDER BY colid ASC";
            SqlConnection myConnection = new SqlConnection(ConnectionString);
            SqlDataAdapter adapter = new SqlDataAdapter(myQuery, myConnection);
            adapter.SelectCommand.Parameters.AddWithValue("@tableName", tableName);
            DataSet dset = new DataSet();
            try
            {
                adapter.Fill(dset);
            }
            catch (SqlException exception)
            {
                // A failed query leaves dset without tables, so nothing is added below.
                exception = null;
            }
            if (dset.Tables.Count > 0)
            {
                foreach (DataRow zeile in dset.Tables[0].Rows)
                {
                    // The xtype code chooses the column type, for example "56" becomes Int32 and
                    // "231" becomes String. Codes "52" and "56" both map to Int32.
                    switch (zeile.ItemArray[1].ToString())
                    {
                        case "36":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Guid"));
                            break;
                        case "48":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Int16"));
                            break;
                        case "52":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Int32"));
                            break;
                        case "56":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Int32"));
                            break;
                        case "59":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Single"));
                            break;
                        case "61":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.DateTime"));
                            break;
                        case "62":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Double"));
                            break;
                        case "104":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.Boolean"));
                            break;
                        case "35":
                        case "231":
                            table.Columns.Add(zeile.ItemArray[0].ToString(), System.Type.GetType("System.String"));
                            break;
                        // An unlisted code shows a message and leaves that column out of the
                        // schema, which shifts later columns for an ordinal bulk copy.
                        default:
                            MessageBox.Show("Datentyp " + zeile.ItemArray[1].ToString() + " ohne Typzuordnung in Database->GetColumnsOfDBTable()");
                            break;
                    }
                }

            }
            myConnection.Close();
        }

        /// <summary>
        /// Looks up the ID the database stores for a characteristic GUID.
        /// </summary>
        private static int GetCharacteristicIDForGUID(string CharacteristicGUID)
        {
            int returnValue = 0;
            using SqlConnection connection = new(ConnectionString);
            using SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "SELECT CharacteristicID FROM Characteristic2 WHERE CharacteristicGUID=@id"
            };
            command.Parameters.AddWithValue("@id", CharacteristicGUID);
            command.Connection.Open();
            // When no row matches, ExecuteScalar returns null, which Convert.ToInt32 turns into 0.
            returnValue = Convert.ToInt32(command.ExecuteScalar());
            command.Connection.Close();
            return returnValue;
        }

        /// <summary>
        /// Writes every row of data to the server table. SqlBulkCopy matches columns by position
        /// here because no mappings are set, so data must follow the server column order.
        /// </summary>
        private static void BulkCopyToTable(string table, DataTable data)
        {
            SqlConnection connection = new(ConnectionString);
            connection.Open();
            using (SqlBulkCopy bulkCopy = new(connection))
            {
                bulkCopy.DestinationTableName = table;

                try
                {
                    bulkCopy.WriteToServer(data);
                }
                catch (Exception ex)
                {
                    // A failed copy shows only a message. The caller is not told, and the import
                    // continues with the next table.
                    MessageBox.Show(ex.Message);
                }
            }
            connection.Close();
        }

        /// <summary>
        /// Returns the project's creation time as whole seconds since 1970-01-01, as text.
        /// </summary>
        internal static string GetProjectCreateTime(short projectId)
        {
            string returnValue = "0";
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection
            };
            try
            {
                // For example, a project created on 1970-01-02 at 00:00:00 gives "86400". A
                // missing project makes the subquery NULL, and the null result turns into an empty
                // string.
                command.CommandText = "select DATEDIFF(SECOND, '1970-01-01', (select created_at FROM Projects where id=@id))";
                command.Parameters.AddWithValue("@id", projectId);
                connection.Open();
                // Any error leaves "0" as the result.
                returnValue = command.ExecuteScalar().ToString();
            }
            catch (Exception ex)
            {
                ex = null;
            }
            connection.Close();
            return returnValue;
        }

        /// <summary>
        /// Counts the characteristics that belong to a measurement. The result is 0 when there is
        /// no connection string or the query fails.
        /// </summary>
        internal static int GetCharacteristicsCountForMeasurementGUID(string measurementGUID)
        {
            if (ConnectionString == "") return 0;
            int returnValue = 0;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection
            };
            try
            {
                command.CommandText = "SELECT COUNT(*) FROM characteristic2 WHERE ModuleGUID=@guid";
                command.Parameters.AddWithValue("@guid", measurementGUID);
                connection.Open();
                returnValue = Convert.ToInt16(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                ex = null;
            }
            connection.Close();
            return returnValue;
        }
        /// <summary>
        /// Segment k counts series 0 to k-1 of I(t). Segment 0 leaves the IN list empty, the SQL
        /// fails, and 0 is returned.
        /// </summary>
        internal static int GetCurveStartPoint(string measurementGUID, int segment)
        {
            // For segment 3, the list is "0,1,2", so the count covers the points of series 0, 1
            // and 2, which is where segment 3 starts.
            string startPoint = string.Join(",", System.Linq.Enumerable.Range(0, segment));
            int returnValue = 0;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection
            };
            try
            {
                // The "=" subquery expects exactly one I(t) characteristic per measurement. No
                // match gives a count of 0, and several matches raise an error that also ends in
                // 0.
                command.CommandText = "SELECT COUNT(1) AS curvePoint_1 FROM Charts WHERE ChartsGUID=(SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@guid AND Display='I(t)') AND SeriesID IN (" + startPoint + ")";
                command.Parameters.AddWithValue("@guid", measurementGUID);
                connection.Open();
                returnValue = Convert.ToInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                ex = null;
            }
            connection.Close();
            return returnValue;
        }
        /// <summary>
        /// Returns the largest absolute yValue of the curve named by filter, divided by konverter.
        /// </summary>
        internal static double GetScale(string measurementGUID, int konverter, string filter)
        {
            double returnValue = 0.0;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection
            };
            try
            {
                command.CommandText = "SELECT MAX(ABS(yValue)) FROM Charts WHERE ChartsGUID=(SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@guid AND Display=@filter)";
                command.Parameters.AddWithValue("@guid", measurementGUID);
                command.Parameters.AddWithValue("@filter", filter);
                connection.Open();
                returnValue = Convert.ToDouble(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                ex = null;
            }
            connection.Close();
            // The division is done in floating point, so 2.5 with konverter 1000 gives 0.0025. A
            // konverter of 0 gives infinity or NaN instead of an exception.
            return returnValue / konverter;
        }
        /// <summary>
        /// Returns the y values of one curve in Counter order as the first table of the set.
        /// </summary>
        public static DataSet GetYValues(string measurementGUID, string filter)
        {
            SqlConnection myConnection = new(ConnectionString);
            SqlDataAdapter adapter = new("SELECT yValue FROM Charts WHERE ChartsGUID=(SELECT CharacteristicGUID FROM Characteristic WHERE ModuleGUID=@guid AND Display=@filter) ORDER BY Counter ASC", myConnection);
            adapter.SelectCommand.Parameters.AddWithValue("@guid", measurementGUID);
            adapter.SelectCommand.Parameters.AddWithValue("@filter", filter);
            DataSet myDS = new();
            try
            {
                // Fill opens and closes the connection itself. On SqlException a message is shown
                // and the empty set is returned.
                adapter.Fill(myDS);
            }
            catch (SqlException exception)
            {
                MessageBox.Show("Fehler" + exception.Message);
            }
            myConnection.Close();
            return myDS;
        }
        /// <summary>
        /// Reads the psi_u_mod setting. The first call on a database without the row creates it
        /// with '0' and returns false, and any error also returns false.
        /// </summary>
        public static bool CheckPsiUMod()
        {
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection
            };
            try
            {
                command.Connection.Open();
                command.CommandText = "SELECT count(*) FROM dbo.MagHystInfo WHERE Parameter='psi_u_mod'";
                if (Convert.ToInt16(command.ExecuteScalar()) == 0)
                {
                    command.CommandText = "INSERT INTO dbo.MagHystInfo(Parameter,Value) VALUES ('psi_u_mod','0')";
                    command.ExecuteScalar();
                    return false;
                }
                else
                {
                    command.CommandText = "SELECT Value FROM dbo.MagHystInfo WHERE Parameter='psi_u_mod'";
                    // Any nonzero value counts as true.
                    int i = Convert.ToInt16(command.ExecuteScalar());
                    return Convert.ToBoolean(i);
                }
            }
            catch (Exception exception)
            {
                exception = null;
                return false;
            }
        }
        /// <summary>
        /// True when the measurement has a value in postMeasurementParameterChange. An empty
        /// connection string gives false.
        /// </summary>
        internal static bool IsPostMeasurementModified(Guid dataBaseGUID)
        {
            if (ConnectionString == "")
            {
                return false;
            }
            using SqlConnection connection = new(ConnectionString);
            using SqlCommand command = new()
            {
                Connection = connection
            };
            command.Connection.Open();
            command.CommandText = "SELECT postMeasurementParameterChange FROM Measurements WHERE ModuleGUID='" + dataBaseGUID.ToString() + "'";
            return command.ExecuteScalar() != DBNull.Value;
        }

        /// <summary>
        /// Flips psi_u_mod between '0' and '1'. ABS(Value-1) turns 0 into 1 and 1 into 0. Errors
        /// are dropped without notice.
        /// </summary>
        public static void SetPsiUMod()
        {
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection
            };
            try
            {
                command.Connection.Open();
                command.CommandText = "UPDATE dbo.MagHystInfo SET Value=ABS(Value-1) WHERE Parameter='psi_u_mod'";
                command.ExecuteScalar();
            }
            catch (Exception exception)
            {
                exception = null;
            }
        }

        /// <summary>
        /// True only when the stored DBLimit is 16 or NULL. FinalizeExtension sets it to '32', so
        /// after a finished extension this returns false.
        /// </summary>
        internal static bool CanExtend()
        {
            // Refreshes ConnectionString before the empty check.
            GetCurrentConnectionString();
            if (ConnectionString == "")
                return false;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "SELECT ISNULL(Value,16) FROM dbo.MagHystInfo WHERE Parameter='DBLimit'"
            };
            try
            {
                command.Connection.Open();
                // When there is no DBLimit row, the null scalar becomes 0 and the result is false.
                return Convert.ToInt32(command.ExecuteScalar()) == 16;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Fehler beim Ermitteln der Größe des ID-Feldes für die Charts.ID-Spalte");
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                command.Connection.Close();
                command.Dispose();
                connection.Dispose();
            }
            return false;
        }
        /// <summary>
        /// Counts the chart points whose id has already been copied to newID, which is the progress
        /// of ExtendTransferCharts. The count is 0 on error or without a connection string.
        /// </summary>
        internal static uint GetPointsCountTransfered()
        {
            if (ConnectionString == "") return 0;
            uint returnValue = 0;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "SELECT COUNT(*) FROM Charts2 WHERE newID IS NOT NULL",
                CommandTimeout = 300
            };
            try
            {
                command.Connection.Open();
                returnValue = Convert.ToUInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Fehler beim Zählen der bereits übernommenen Charts2.ID-Werte");
                System.Console.WriteLine(ex.Message);
            }
            connection.Close();
            command.Dispose();
            connection.Dispose();
            return returnValue;
        }
        /// <summary>
        /// Counts the chart points still waiting for ExtendTransferCharts. Starts at -1 so that a
        /// failed count stays distinguishable from 0.
        /// </summary>
        internal static int GetPointsToTransfer()
        {
            if (ConnectionString == "") return 0;
            int returnValue = -1;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "SELECT COUNT(*) FROM Charts2 WHERE newID IS NULL",
                CommandTimeout = 300
            };
            try
            {
                command.Connection.Open();
                returnValue = Convert.ToInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Fehler beim Zählen der noch nicht übernommenen Charts2.ID-Werte");
                System.Console.WriteLine(ex.Message);
            }
            connection.Close();
            command.Dispose();
            connection.Dispose();
            return returnValue;
        }
        /// <summary>
        /// Prepares the extension by giving Charts2 a newID column and an index on it. Returns
        /// false when the index cannot be created, for example when it already exists.
        /// </summary>
        public static bool CreateTempExtendTable()
        {
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection,
                CommandTimeout = 0
            };
            // CheckColumn is asked for a newID INT column. It runs before the connection is
            // opened.
            DataBase.CheckColumn("Charts2", "newID", "INT");
            try
            {
                command.Connection.Open();
                // The "newID IS NULL" filters in the counters and in ExtendTransferCharts work on
                // this column. A timeout of 0 lets the statement run without a time limit.
                command.CommandText = "CREATE INDEX Index_Charts2newID ON Charts2(newID ASC);";
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                System.Console.WriteLine("Fehler beim Erweitern der Charts2-Tabelle mit dem newID-Index");
                return false;
            }
            finally
            {
                command.Connection.Close();
                command.Dispose();
                connection.Dispose();
            }
            return true;
        }
        /// <summary>
        /// Reads the row count of Charts2 from sp_spaceused rather than scanning the table with
        /// COUNT.
        /// </summary>
        internal static uint GetPointsCount()
        {
            if (ConnectionString == "") return 0;
            uint returnValue = 0;
            SqlConnection connection = new(ConnectionString);
            // sp_spaceused returns one row of six columns for a table. The second column, the row
            // count, is typed int so that it converts to uint.
            SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "Declare @tablevar table(col1 varchar(50),col2 int,col3 varchar(50),col4 varchar(50),col5 varchar(50),col6 varchar(50));insert into @tablevar(col1,col2,col3,col4,col5,col6) exec sp_spaceused N'dbo.Charts2';select col2 from @tablevar;"
            };
            try
            {
                command.Connection.Open();
                returnValue = Convert.ToUInt32(command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Fehler beim Abholen der Zeilenanzeil der Charts2-Tabelle");
                System.Console.WriteLine(ex.Message);
            }
            connection.Close();
            command.Dispose();
            connection.Dispose();
            return returnValue;
        }
        /// <summary>
        /// Returns the database size as the text sp_spaceused reports. The result is "0" on error
        /// or without a connection string.
        /// </summary>
        internal static string GetDataBaseSize()
        {
            string returnValue = "0";
            if (ConnectionString == "") return returnValue;
            SqlConnection connection = new(ConnectionString);
            // With @oneresultset=1, sp_spaceused returns seven columns in a single row, and the
            // second one holds the database size.
            SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "Declare @tablevar table(col1 varchar(50),col2 varchar(50),col3 varchar(50),col4 varchar(50),col5 varchar(50),col6 varchar(50),col7 varchar(50));insert into @tablevar(col1,col2,col3,col4,col5,col6,col7) exec sp_spaceused @oneresultset=1;select col2 from @tablevar;"
            };
            try
            {
                command.Connection.Open();
                returnValue = command.ExecuteScalar().ToString();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Fehler beim Abholen der Datenbankgröße");
                System.Console.WriteLine(ex.Message);
            }
            connection.Close();
            command.Dispose();
            connection.Dispose();
            return returnValue;
        }
        /// <summary>
        /// Copies id into newID for at most topCount points not yet copied and returns how many
        /// rows changed. A result of 0 means nothing is left to copy, and -1 means there is no
        /// connection string or an SQL error occurred.
        /// </summary>
        internal static int ExtendTransferCharts(int topCount)
        {
            if (ConnectionString == "") return -1;
            int rows;
            SqlConnection connection = new(ConnectionString);
            // CHECKPOINT after each batch writes changed pages to disk before the next call, which
            // splits a large copy into smaller steps.
            SqlCommand command = new()
            {
                Connection = connection,
                CommandText = "UPDATE TOP(" + topCount.ToString() + ") t SET t.newID=t.id FROM Charts2 t WHERE t.newID IS NULL;CHECKPOINT;"
            };
            try
            {
                command.Connection.Open();
                rows = command.ExecuteNonQuery();
            }
            catch (SqlException)
            {
                // The method returns here without closing the connection.
                return -1;
            }
            connection.Close();
            command.Dispose();
            connection.Dispose();
            return rows;
        }
        /// <summary>
        /// Completes the extension after all ids have been copied to newID. It rebuilds the keys
        /// and indexes of Characteristic2 and Charts2 on INT columns and marks DBLimit as '32'. The
        /// first SqlException skips the remaining steps and returns false, and the database keeps
        /// the steps already done.
        /// </summary>
        internal static bool FinalizeExtension()
        {
            bool myreturn = true;
            SqlConnection connection = new(ConnectionString);
            SqlCommand command = new()
            {
                Connection = connection,
                CommandTimeout = 0
            };
            try
            {
                command.Connection.Open();
                // The foreign key from Charts2 to Characteristic2 is dropped first, because SQL
                // Server does not allow altering or dropping columns that a constraint uses.
                command.CommandText = "IF EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id=OBJECT_ID('Charts2_Characteristic2_FK') AND parent_object_id=OBJECT_ID('Charts2')) " +
                    "BEGIN " +
                    "ALTER TABLE Charts2 DROP CONSTRAINT Charts2_Characteristic2_FK; " +
                    "END";
                command.ExecuteNonQuery();
                command.CommandText = "IF EXISTS(SELECT * FROM sys.indexes WHERE name='Index_Characteristic2' AND object_id=OBJECT_ID('Characteristic2')) " +
                    "BEGIN " +
                    "DROP INDEX Index_Characteristic2 ON Characteristic2; " +
                    "END";
                command.ExecuteNonQuery();
                // The unique index on CharacteristicID is dropped just above for the same reason
                // and is recreated right after the type change.
                command.CommandText = "ALTER TABLE Characteristic2 ALTER COLUMN CharacteristicID INT;";
                command.ExecuteNonQuery();
                command.CommandText = "CREATE UNIQUE NONCLUSTERED INDEX Index_Characteristic2 ON Characteristic2(CharacteristicID ASC);";
                command.ExecuteNonQuery();

                command.CommandText = "IF EXISTS(SELECT * FROM sys.indexes WHERE name='Index_Charts2newID' AND object_id=OBJECT_ID('Charts2')) " +
                    "BEGIN " +
                    "DROP INDEX Index_Charts2newID ON Charts2; " +
                    "END";
                command.ExecuteNonQuery();
                command.CommandText = "IF EXISTS(SELECT * FROM sys.indexes WHERE name='Index_Charts2' AND object_id=OBJECT_ID('Charts2')) " +
                    "BEGIN " +
                    "DROP INDEX Index_Charts2 ON Charts2; " +
                    "END";
                command.ExecuteNonQuery();
                // Both indexes on Charts2 must be gone before the old id column can be dropped.
                command.CommandText = "ALTER TABLE Charts2 DROP COLUMN id;";
                command.ExecuteNonQuery();
                // Renaming newID to id keeps the column name that queries use.
                command.CommandText = "EXEC sp_rename @objname = N'dbo.[Charts2].newID', @newname = 'id', @objtype = 'COLUMN';";
                command.ExecuteNonQuery();
                // NOT NULL can be set only if every point received a newID, which requires the
                // transfer loop to have finished.
                command.CommandText = "ALTER TABLE Charts2 ALTER COLUMN id INT NOT NULL;";
                command.ExecuteNonQuery();
                // The key is rebuilt with ON DELETE CASCADE, so deleting a characteristic removes
                // its chart points.
                command.CommandText = "ALTER TABLE Charts2 WITH CHECK ADD CONSTRAINT Charts2_Characteristic2_FK FOREIGN KEY(id) REFERENCES Characteristic2(CharacteristicID) ON DELETE CASCADE;";
                command.ExecuteNonQuery();
                command.CommandText = "ALTER TABLE Charts2 CHECK CONSTRAINT Charts2_Characteristic2_FK;";
                command.ExecuteNonQuery();
                // Shrink runs before the clustered index is built on the new id column. It runs
                // once more after the connection is closed.
                Shrink(false);
                command.CommandText = "CREATE CLUSTERED INDEX Index_Charts2 ON Charts2(id ASC);";
                command.ExecuteNonQuery();
                // Marks the extension as done, so CanExtend returns false from now on.
                command.CommandText = "UPDATE MagHystInfo SET[Value] = '32' WHERE Parameter = 'DBLimit';";
                command.ExecuteNonQuery();
            }
            catch (SqlException exception)
            {
                System.Console.WriteLine("Fehler beim Abschließen der Datenbankerweiterung");
                System.Console.WriteLine(exception.Message);
                myreturn = false;
            }
            connection.Close();
            command.Dispose();
            connection.Dispose();
            Shrink(false);
            return myreturn;
        }
    }
}
