/*
 * Handles project management and data exchange for the measurement database on SQL Server. It
 * copies a measurement row, with its CommonInfo and Metadata rows, to the clipboard and pastes it
 * back as a new measurement. It creates, renames, lists and deletes Projects rows, and moves
 * measurements between projects. It also exports measurements to .mml XML or gzip-compressed .mmlz
 * files and imports them back. Nearly every method reads the shared static ConnectionString and
 * the userSettings store, whose ProjectID entry names the open project; many reload settings
 * first. Each method creates its own SqlConnection for a single call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.TreeNodes;

namespace SYTARA.Mechatronik.MagHyst
{
    internal partial class DataBase
	{
		/// <summary>
		/// Carries the identifying and descriptive properties of a clipboard node over to the node
		/// that will be shown. The original MakeDate is kept, while ChangeDate is stamped with the
		/// current time. The paste path overwrites Text and DataBaseGUID right after this call.
		/// </summary>
		private static void CopyTreeNodeProperties(BaseTreeNode oldTreeNode, BaseTreeNode newTreeNode)
		{
			newTreeNode.MakeDate = oldTreeNode.MakeDate;
			newTreeNode.ChangeDate = DateTime.Now;
			newTreeNode.HTMLFileName = oldTreeNode.HTMLFileName;
			newTreeNode.Text = oldTreeNode.Text;
			newTreeNode.DataBaseGUID = oldTreeNode.DataBaseGUID;
			newTreeNode.GuidName = oldTreeNode.GuidName;
			newTreeNode.SqlQuery = oldTreeNode.SqlQuery;
			newTreeNode.OrderObject = oldTreeNode.OrderObject;
		}

		public static void CopyParametersFromDatabaseToClipboard(BaseTreeNode selectedTreeNode, string table)
		{
			Cursor.Current = Cursors.WaitCursor;
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			
			// Selects the row whose key column is named after the table, so table T matches column
			// [T].[TGUID] against the node's DataBaseGUID.
			string selectCommand = "SELECT * FROM " + table + " WHERE [" + table + "].[" + table + "GUID] = '" + selectedTreeNode.DataBaseGUID.ToString() + "'";
			SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(selectCommand, sqlConnection);
			DataSet dataSet = new DataSet();
			sqlDataAdapter.Fill(dataSet);
			// Exactly one row is required. Zero or several rows show a localized message and abort
			// without touching the clipboard.
			if (dataSet.Tables[0].Rows.Count != 1)
			{
				MessageBox.Show(LocalText.getLocalString("String105"));
				return;
			}
			DataRow dataRow = dataSet.Tables[0].Rows[0];
			// CommonInfo is keyed by the same GUID and must also yield exactly one row. Metadata,
			// read next, may be empty.
			string selectCommand2 = "SELECT * FROM CommonInfo WHERE [CommonInfo].[CommonInfoGUID] = '" + dataRow[table + "GUID"]?.ToString() + "'";
			SqlDataAdapter sqlDataAdapter2 = new SqlDataAdapter(selectCommand2, sqlConnection);
			DataSet dataSet2 = new DataSet();
			sqlDataAdapter2.Fill(dataSet2);
			if (dataSet2.Tables[0].Rows.Count != 1)
			{
				MessageBox.Show(LocalText.getLocalString("String106"));
				return;
			}
			string selectCommand3 = "SELECT * FROM Metadata WHERE [Metadata].[measurement_guid] = '" + dataRow[table + "GUID"]?.ToString() + "'";
			SqlDataAdapter sqlDataAdapter3 = new SqlDataAdapter(selectCommand3, sqlConnection);
			DataSet dataSet3 = new DataSet();
			sqlDataAdapter3.Fill(dataSet3);
			// A clone of the node, rather than the selected node itself, travels in the clipboard
			// object along with the three DataSets.
			BaseTreeNode treenode = selectedTreeNode.Clone() as BaseTreeNode;
			ParameterClipboardObject parameterClipboardObject = new ParameterClipboardObject(treenode, dataSet, dataSet2, dataSet3);
			IDataObject dataObject = new DataObject();
			// The format is registered under the type's full name. PasteParameterFromClipboard
			// looks the object up by that same key.
			DataFormats.Format format = DataFormats.GetFormat(typeof(ParameterClipboardObject).FullName);
			dataObject.SetData(format.Name, autoConvert: true, parameterClipboardObject);
			Clipboard.Clear();
			// copy: true asks Windows to keep the data on the clipboard after the application
			// exits, which requires the object to be serializable.
			Clipboard.SetDataObject(dataObject, copy: true);
			sqlConnection.Close();
			Cursor.Current = Cursors.Default;
		}

		public static void PasteParameterFromClipboard(TreeNode treeNode, string table)
		{
			Cursor.Current = Cursors.WaitCursor;
			string format = typeof(ParameterClipboardObject).FullName;
			// If the clipboard holds nothing, or something other than a ParameterClipboardObject,
			// the paste silently does nothing.
			if (!(Clipboard.GetData(format) is ParameterClipboardObject parameterClipboardObject))
			{
				return;
			}
			IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			userSettings.LoadData();
			// When ShowAllMeasurements is "1", the node text is taken from column index 11 of the
			// copied row instead of the clipboard node's own text.
			if (userSettings["ShowAllMeasurements"].ToString() == "1")
			{
				parameterClipboardObject.SourceTreeNode.Text = parameterClipboardObject.ModuleDataSet.Tables[0].Rows[0].ItemArray[11].ToString();
			}
			// A fresh GUID makes the pasted row a new record. That one GUID is then used for the
			// row key, the new tree node and every copied Metadata row.
			parameterClipboardObject.SourceTreeNode.DataBaseGUID = Guid.NewGuid();
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
			// The whole table is loaded so that NewRow has the table's schema and
			// SqlCommandBuilder can derive the INSERT from this SelectCommand.
			sqlDataAdapter.SelectCommand = new SqlCommand("SELECT * FROM " + table, sqlConnection);
			DataSet dataSet = new DataSet();
			sqlDataAdapter.Fill(dataSet, table);
			DataTable dataTable = dataSet.Tables[table];
			if (parameterClipboardObject.ModuleDataSet.Tables[0].Rows.Count != 1)
			{
				return;
			}
			DataRow dataRow = dataTable.NewRow();
			// Copying ItemArray requires the clipboard row to have the same columns, in the same
			// order, as the target table. Key, display name, project and data sheet name are
			// overwritten afterwards.
			dataRow.ItemArray = parameterClipboardObject.ModuleDataSet.Tables[0].Rows[0].ItemArray;
			dataRow[table + "GUID"] = parameterClipboardObject.SourceTreeNode.DataBaseGUID;
			dataRow["Display"] = GetAutoName(parameterClipboardObject.SourceTreeNode.Text);
			dataRow["Project_ID"] = userSettings["ProjectID"].ToString();
			dataRow["DataSheetName"] = "";
			BaseTreeNode baseTreeNode = null;
			// Only a measurements node accepts the paste, and only the hysteresis and
			// step-response module types map to a node class. Any other combination leaves
			// baseTreeNode null and ends in a warning before anything is written.
			if ((treeNode as BaseTreeNode).CurrentType == enumTreeNodeTypes.TypeMeasurements)
			{
				switch (parameterClipboardObject.SourceTreeNode.CurrentType)
				{
				case enumTreeNodeTypes.TypeHysteresisModuleStaticMagnetization:
				case enumTreeNodeTypes.TypeHysteresisModuleMHPath:
					baseTreeNode = new HysteresisModuleTreeNode();
					break;
				case enumTreeNodeTypes.TypeStepResponseModuleChangeOfMagnetization:
				case enumTreeNodeTypes.TypeStepResponseModuleTimeStep:
					baseTreeNode = new StepResponseModuleTreeNode();
					break;
				}
				dataRow["IsPermanent"] = false;
			}
			if (baseTreeNode == null)
			{
				messageService?.Add(enumMessageTypes.MessageTypeWarning, LocalText.getLocalString("String383"), "", "");
				return;
			}
			CopyTreeNodeProperties(parameterClipboardObject.SourceTreeNode, baseTreeNode);
			baseTreeNode.Text = dataRow["Display"].ToString();
			baseTreeNode.DataBaseGUID = parameterClipboardObject.SourceTreeNode.DataBaseGUID;
			dataTable.Rows.Add(dataRow);
			SqlCommandBuilder sqlCommandBuilder = new SqlCommandBuilder(sqlDataAdapter);
			// Update returns the number of rows written. The node joins the tree only when exactly
			// one row was inserted.
			if (sqlDataAdapter.Update(dataSet, table) == 1)
			{
				treeNode.Nodes.Add(baseTreeNode);
			}
			// Metadata is also loaded in full, so the second command builder can generate its
			// INSERT.
			SqlDataAdapter sqlDataAdapter2 = new SqlDataAdapter();
			sqlDataAdapter2.SelectCommand = new SqlCommand("SELECT * FROM Metadata", sqlConnection);
			DataSet dataSet2 = new DataSet();
			sqlDataAdapter2.Fill(dataSet2, "Metadata");
			DataTable dataTable2 = dataSet2.Tables["Metadata"];
			// Without metadata rows the method returns here, before the new node is selected and
			// before the cursor is reset.
			if (parameterClipboardObject.MetaDataSet.Tables[0].Rows.Count == 0)
			{
				return;
			}
			for (int i = 0; i < parameterClipboardObject.MetaDataSet.Tables[0].Rows.Count; i++)
			{
				DataRow dataRow2 = dataTable2.NewRow();
				// Each copied Metadata row is re-pointed at the new measurement GUID, both in the
				// clipboard row and in the row added to the table.
				parameterClipboardObject.MetaDataSet.Tables[0].Rows[i]["measurement_guid"] = parameterClipboardObject.SourceTreeNode.DataBaseGUID;
				dataRow2.ItemArray = parameterClipboardObject.MetaDataSet.Tables[0].Rows[i].ItemArray;
				dataRow2["measurement_guid"] = parameterClipboardObject.SourceTreeNode.DataBaseGUID;
				dataTable2.Rows.Add(dataRow2);
			}
			SqlCommandBuilder sqlCommandBuilder2 = new SqlCommandBuilder(sqlDataAdapter2);
			sqlDataAdapter2.Update(dataSet2, "Metadata");
			treeNode.TreeView.SelectedNode = baseTreeNode;
			Cursor.Current = Cursors.Default;
		}

		public static void ExportASCIIData(BaseTreeNode selectedTreeNode, bool showFileDialog)
		{
			Cursor.Current = Cursors.WaitCursor;
			// With no node selected nothing is exported, and the wait cursor stays set.
			if (selectedTreeNode != null)
			{
				ASCIIDataExport aSCIIDataExport = new ASCIIDataExport(selectedTreeNode, showFileDialog);
				aSCIIDataExport.Export();
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Refreshes ConnectionString from settings and then checks that the stored ProjectID still
		/// names a Projects row. Connection failures and any other unexpected errors are swallowed
		/// by the outer catch.
		/// </summary>
		internal static void CheckProjectExistence()
		{
			GetCurrentConnectionString();
			if (ConnectionString == "")
			{
				return;
			}
			userSettings.LoadData();
			IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlCommand sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			try
			{
				sqlCommand.Connection.Open();
				sqlCommand.CommandText = "SELECT projectName FROM dbo.Projects WHERE id=@id";
				sqlCommand.Parameters.AddWithValue("@id", userSettings["ProjectID"].ToString());
				try
				{
					// ExecuteScalar returns null when no project has this id. The ToString call
					// then raises the NullReferenceException handled below; the text itself is not
					// used.
					string text = sqlCommand.ExecuteScalar().ToString();
				}
				catch (NullReferenceException)
				{
					// A missing project resets the setting to project 1, saves it and reports an
					// error.
					userSettings.Add("ProjectID", "1");
					userSettings.Save();
					messageService.Add(enumMessageTypes.MessageTypeError, LocalText.getLocalString("String224"), "", "");
				}
				catch (SqlException)
				{
					// After a SqlException, the same command is reused to read DBVersion from
					// MagHystInfo. A version below 1906 raises a warning, and a failure to read or
					// convert the version is ignored.
					sqlCommand.CommandText = "SELECT Value FROM dbo.MagHystInfo WHERE Parameter='DBVersion'";
					try
					{
						short num = Convert.ToInt16(sqlCommand.ExecuteScalar());
						if (num < 1906)
						{
							messageService.Add(enumMessageTypes.MessageTypeWarning, "Datenbankversion kleiner als 1906. Contoso kontaktieren.", "", "");
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
			// These calls run after both try blocks on every path. Closing a connection that never
			// opened does not throw.
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
		}

		/// <summary>
		/// Fills databaseArray, keyed by project id, with every Projects row in ascending id order.
		/// When filterOpenProject is set, the open project is left out. Ids must fit in a short and
		/// be unique, otherwise Convert.ToInt16 or Dictionary.Add throws.
		/// </summary>
		public static void ReadProjects(Dictionary<short, DataRow> databaseArray, bool filterOpenProject)
		{
			if (ConnectionString == "")
			{
				return;
			}
			string selectCommand;
			if (filterOpenProject)
			{
				selectCommand = "SELECT * FROM Projects WHERE id != @id ORDER BY id ASC";
			}
			else
			{
				selectCommand = "SELECT * FROM Projects ORDER BY id ASC";
			}
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(selectCommand, sqlConnection);
			if (filterOpenProject)
			{
				sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@id", userSettings["ProjectID"].ToString());
			}
			DataSet dataSet = new DataSet();
			try
			{
				sqlDataAdapter.Fill(dataSet);
			}
			catch (SqlException)
			{
			}
			// A swallowed SqlException leaves the DataSet without tables. In that case
			// databaseArray keeps its previous contents instead of being cleared.
			if (dataSet.Tables.Count > 0)
			{
				short num = 1;
				databaseArray.Clear();
				foreach (DataRow row in dataSet.Tables[0].Rows)
				{
					databaseArray.Add(Convert.ToInt16(row["id"].ToString()), row);
					num++;
				}
			}
			sqlConnection.Close();
		}

		internal static int AddProject(string projectName)
		{
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlCommand sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			// OUTPUT INSERTED.ID returns the new identity value in the same round trip. The cast
			// to int below requires that column to be an int.
			sqlCommand.CommandText = "INSERT INTO Projects(projectName) output INSERTED.ID VALUES(@value)";
			sqlCommand.Parameters.AddWithValue("@value", projectName);
			sqlCommand.Connection.Open();
			int result = (int)sqlCommand.ExecuteScalar();
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
			return result;
		}

		/// <summary>
		/// Returns an empty string when no connection is configured or when any exception occurs.
		/// When no project matches, ExecuteScalar gives null, and the cast yields a null string.
		/// </summary>
		internal static string GetCurrentProjectName()
		{
			GetCurrentConnectionString();
			if (ConnectionString == "")
			{
				return "";
			}
			SqlConnection sqlConnection;
			SqlCommand sqlCommand;
			string result = "";
			sqlConnection = new SqlConnection(ConnectionString);
			sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			sqlCommand.CommandText = "SELECT projectName FROM Projects WHERE id=@id";
			sqlCommand.Parameters.AddWithValue("@id", userSettings["ProjectID"].ToString());
			try
			{
				sqlCommand.Connection.Open();
				result = (string)sqlCommand.ExecuteScalar();
			}
			catch (Exception)
			{
			}
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
			return result;
		}

		/// <summary>
		/// Unlike GetCurrentProjectName, this method lets database errors propagate. It returns
		/// null when no project has the given id.
		/// </summary>
		public static string GetProjectNameForID(string id)
		{
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlCommand sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			sqlCommand.CommandText = "SELECT projectName FROM Projects WHERE id=@id";
			sqlCommand.Parameters.AddWithValue("@id", id);
			sqlCommand.Connection.Open();
			string result = (string)sqlCommand.ExecuteScalar();
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
			return result;
		}

		internal static void Rename(string newName)
		{
			// Settings are reloaded so the UPDATE targets the ProjectID saved most recently.
			userSettings.LoadData();
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlCommand sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			sqlCommand.CommandText = "UPDATE Projects SET projectName=@value WHERE id=@id";
			sqlCommand.Parameters.AddWithValue("@value", newName);
			sqlCommand.Parameters.AddWithValue("@id", userSettings["ProjectID"].ToString());
			sqlCommand.Connection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
		}

		internal static void DeleteProject(string projectId)
		{
			userSettings.LoadData();
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlCommand sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			sqlCommand.CommandText = "DELETE FROM Projects WHERE id=@id";
			sqlCommand.Parameters.AddWithValue("@id", userSettings["ProjectID"].ToString());
			sqlCommand.Connection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
		}

		/// <summary>
		/// Only the Measurements row whose ModuleGUID equals guid is changed. The export queries
		/// reach Characteristic2, Metadata and Charts2 through Measurements, so those rows follow
		/// the new project without further updates.
		/// </summary>
		internal static void MoveToProject(string guid, int newProjectID)
		{
			SqlConnection sqlConnection = new SqlConnection(ConnectionString);
			SqlCommand sqlCommand = new SqlCommand();
			sqlCommand.Connection = sqlConnection;
			sqlCommand.CommandText = "UPDATE Measurements SET project_ID=@project WHERE [ModuleGUID]=@id";
			sqlCommand.Parameters.AddWithValue("@project", newProjectID);
			sqlCommand.Parameters.AddWithValue("@id", guid);
			sqlCommand.Connection.Open();
			sqlCommand.ExecuteNonQuery();
			sqlCommand.Connection.Close();
			sqlCommand.Dispose();
			sqlConnection.Dispose();
		}

		/// <summary>
		/// Builds ConnectionString from the settings block of the current connection id, using the
		/// keys DB&lt;id&gt;Server, DB&lt;id&gt;Database, DB&lt;id&gt;Username and
		/// DB&lt;id&gt;Password; id 2, for example, reads DB2Server. Each value is wrapped in
		/// single quotes, and the password passes through DatabaseManager.getDecodedPassword. An
		/// empty id clears ConnectionString, which the other methods treat as not configured.
		/// </summary>
		private static void GetCurrentRemoteConnectionString()
		{
			DatabaseManager databaseManager = new DatabaseManager();
			userSettings.LoadData();
			string text = userSettings["currentDBConnectionID"].ToString();
			if (text != "")
			{
				ConnectionString = "" + "Server='" + userSettings["DB" + text + "Server"].ToString() + "'" + ";" + "Database='" + userSettings["DB" + text + "Database"].ToString() + "'" + ";" + "User Id='" + userSettings["DB" + text + "Username"].ToString() + "'" + ";" + "Password='" + databaseManager.getDecodedPassword(userSettings["DB" + text + "Password"].ToString()) + "'" + ";";
			}
			else
			{
				ConnectionString = "";
			}
		}

		internal static void ExportXMLData(BaseTreeNode selectedTreeNode)
		{
			ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			// Any selection other than the database root exports the passed node's measurement
			// alone. With the root selected, either every measurement or only the open project's
			// measurements are exported, depending on ShowAllMeasurements.
			if (!(treeViewService.Selected is DataBaseTreeNode))
			{
				ExportSingleXMLData(selectedTreeNode.DataBaseGUID.ToString());
			}
			else
			{
				userSettings.LoadData();
				if (userSettings["ShowAllMeasurements"].ToString() == "1")
				{
					ExportXMLData("all");
				}
				else
				{
					ExportXMLData(userSettings["ProjectID"].ToString());
				}
			}
		}
		
		/// <summary>
		/// The string "all" is a special value meaning no project filter; any other value is
		/// treated as a project id.
		/// </summary>
		internal static void ExportXMLData(string projectID)
		{
			ExportMultiXMLData(projectID);
		}

		private static void ExportMultiXMLData(string projectID)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = LocalText.getLocalString("String271") + " (*.mml)|*.mml|" + LocalText.getLocalString("String297") + " (*.mmlz)|*.mmlz";
			saveFileDialog.Title = LocalText.getLocalString("String272");
			saveFileDialog.OverwritePrompt = true;
			// FilterIndex is 1-based, so 2 makes .mmlz the default choice here.
			saveFileDialog.FilterIndex = 2;
			saveFileDialog.FileName = projectID == "all" ? "" : GetProjectNameForID(projectID);
			saveFileDialog.ShowDialog();
			if (saveFileDialog.FileName != "")
			{
				SqlConnection sqlConnection = new SqlConnection(ConnectionString);
				string selectCommand;
				if (projectID == "all")
				{
					selectCommand = "SELECT * FROM MagHystInfo; " + "SELECT * FROM Measurements; " + "SELECT * FROM Characteristic2; " + "SELECT * FROM Metadata; " + "SELECT * FROM Charts2; " ;
				}
				else
				{
					// Charts2 rows are reached through Characteristic2.CharacteristicID, and the
					// other tables through the project's ModuleGUIDs.
					selectCommand = "SELECT * FROM MagHystInfo; " + "SELECT * FROM Measurements WHERE Project_ID IN (@id); " + "SELECT * FROM Characteristic2 WHERE ModuleGUID IN (SELECT ModuleGUID FROM Measurements WHERE Project_ID IN (@id)); " + "SELECT * FROM Metadata WHERE measurement_guid IN (SELECT ModuleGUID FROM Measurements WHERE Project_ID IN (@id)); " + "SELECT * FROM Charts2 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE ModuleGUID IN (SELECT ModuleGUID FROM Measurements WHERE Project_ID IN (@id))); ";
				}
				SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(selectCommand, sqlConnection);
				if (projectID != "all")
				{
					sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@id", projectID ?? "");
				}
				// The result sets arrive as Table, Table1, and so on, in the order of the SELECT
				// statements. These mappings rename them, so the XML carries the real table names;
				// reordering the statements would require reordering the mappings.
				sqlDataAdapter.TableMappings.Add("Table", "MagHystInfo");
				sqlDataAdapter.TableMappings.Add("Table1", "Measurements");
				sqlDataAdapter.TableMappings.Add("Table2", "Characteristic2");
				sqlDataAdapter.TableMappings.Add("Table3", "Metadata");
				sqlDataAdapter.TableMappings.Add("Table4", "Charts2");
				DataSet dataSet = new DataSet();
				sqlDataAdapter.Fill(dataSet);
				// The .mml branch uses WriteXml's default mode, which writes no inline schema. The
				// .mmlz branch embeds the schema, so column types are inferred only when an .mml
				// file is read back.
				if (saveFileDialog.FileName.EndsWith(".mml"))
				{
					dataSet.WriteXml(saveFileDialog.FileName);
				}
				else if (saveFileDialog.FileName.EndsWith(".mmlz"))
				{
					using (FileStream stream = File.Create(saveFileDialog.FileName))
					{
						// The GZipStream is disposed before the FileStream, so the gzip trailer is
						// written before the file is closed.
						using (GZipStream s = new GZipStream(stream, CompressionMode.Compress))
						{
							dataSet.WriteXml(s, XmlWriteMode.WriteSchema);
						}
					}
				}
				sqlConnection.Dispose();
				IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				messageService?.Add(enumMessageTypes.MessageTypeInfo, LocalText.getLocalString("String355"), "", "");
			}
		}

		internal static void ExportSingleXMLData(string measurementGUID)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = LocalText.getLocalString("String271") + " (*.mml)|*.mml|" + LocalText.getLocalString("String297") + " (*.mmlz)|*.mmlz";
			saveFileDialog.Title = LocalText.getLocalString("String272");
			saveFileDialog.OverwritePrompt = true;
			// Here .mml is the default choice. The five-table layout matches ExportMultiXMLData,
			// so files from both methods share one format on import.
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.ShowDialog();
			if (saveFileDialog.FileName != "")
			{
				SqlConnection sqlConnection = new SqlConnection(ConnectionString);
				string selectCommand = "SELECT * FROM MagHystInfo; " + "SELECT * FROM Measurements WHERE ModuleGUID=@guid; " + "SELECT * FROM Characteristic2 WHERE ModuleGUID=@guid; " + "SELECT * FROM Metadata WHERE measurement_guid=@guid; " + "SELECT * FROM Charts2 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE ModuleGUID=@guid)";
				SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(selectCommand, sqlConnection);
				sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@guid", measurementGUID ?? "");
				sqlDataAdapter.TableMappings.Add("Table", "MagHystInfo");
				sqlDataAdapter.TableMappings.Add("Table1", "Measurements");
				sqlDataAdapter.TableMappings.Add("Table2", "Characteristic2");
				sqlDataAdapter.TableMappings.Add("Table3", "Metadata");
				sqlDataAdapter.TableMappings.Add("Table4", "Charts2");
				DataSet dataSet = new DataSet();
				sqlDataAdapter.Fill(dataSet);
				if (saveFileDialog.FileName.EndsWith(".mml"))
				{
					dataSet.WriteXml(saveFileDialog.FileName);
				}
				else if (saveFileDialog.FileName.EndsWith(".mmlz"))
				{
					using (FileStream stream = File.Create(saveFileDialog.FileName))
					{
						using (GZipStream s = new GZipStream(stream, CompressionMode.Compress))
						{
							dataSet.WriteXml(s, XmlWriteMode.WriteSchema);
						}
					}
				}
				sqlConnection.Dispose();
				IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				messageService?.Add(enumMessageTypes.MessageTypeInfo, LocalText.getLocalString("String355"), "", "");
			}
		}

		internal static void ImportMeasurement(int projectID)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = LocalText.getLocalString("String271") + "|*.mml;*.mmlz";
			openFileDialog.ValidateNames = false;
			openFileDialog.DefaultExt = "mmlz";
			openFileDialog.FilterIndex = 2;
			openFileDialog.Multiselect = false;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				DataSet dataSet = new DataSet();
				if (Path.GetExtension(openFileDialog.FileName) == ".mml")
				{
					dataSet.ReadXml(openFileDialog.FileName);
				}
				else if (Path.GetExtension(openFileDialog.FileName) == ".mmlz")
				{
					// The whole file is decompressed into memory. The position is reset afterwards
					// because CopyTo leaves it at the end.
					MemoryStream memoryStream = new MemoryStream();
					using (FileStream stream = File.OpenRead(openFileDialog.FileName))
					{
						using (GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress))
						{
							gZipStream.CopyTo(memoryStream);
						}
					}
					memoryStream.Position = 0L;
					dataSet.ReadXml(memoryStream);
					memoryStream.Dispose();
				}
				// A file with any other extension leaves the DataSet empty, and it is still passed
				// on.
				ProcessImportData(dataSet, projectID);
			}
		}

		/// <summary>
		/// The stream must hold uncompressed DataSet XML. It is rewound first, and the target
		/// project is the open project from settings, which must parse as an int.
		/// </summary>
		internal static void ImportMeasurement(MemoryStream dataStream)
		{
			DataSet dataSet = new DataSet();
			dataStream.Position = 0L;
			dataSet.ReadXml(dataStream);
			ProcessImportData(dataSet, int.Parse(userSettings["ProjectID"].ToString()));
		}

	}
}
