/*
 * Ties one hysteresis-measurement tree node type to its database rows, to a shared measurement
 * parameter set, and to one start/stop button. Tree events from the tree view service arrive here:
 * leaving a live node writes the current parameters to its row, and selecting one reads the row
 * back into the parameters. Insert, rename, delete, copy/paste, export and the "make permanent"
 * conversion into a database node are handled here too. A button click runs offset reading, output
 * connection and parameter writing before the measurement is started. The completion handler then
 * replaces the node's stored curves, points and measure time with the new results. The panel
 * shares the main form's main module, communication module and Parameters object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SYTARA.Mechatronik.Interfaces;
using RaldeVel.RAM;
using SYTARA.Mechatronik.MagHyst.MM;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Controls;
using Nevron.UI.WinForm.Controls;


namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    /// <summary>
    /// Zusammenfassung für HysteresisModulePanel.
    /// </summary>
	public class HysteresisModulePanel : BaseWorkingPanel
	{
		#region Private Variablen

        /// <summary>
        /// Taken from the main form in the constructor; handlers call LoadData before reading
        /// values so they see the latest stored settings.
        /// </summary>
        readonly UserSettingsStorage userSettings;
        /// <summary>
        /// Reassigned from ObjectFactory in the click handler and in WriteDataToDatabase, so it
        /// tracks whatever instance the factory returns at that moment.
        /// </summary>
        MainForm mainForm;
		private NButton startMeasuringButton;
		/// <summary>
		/// True from a started measurement until a stop click, a failed start or the completion
		/// handler; together with the button's Enabled state it chooses between the start and stop
		/// branches of the click handler.
		/// </summary>
		private bool startMeasurement;
		/// <summary>
		/// The tree node selected when the button was clicked; the completion handler stores
		/// results under this node even if the user has selected another node since.
		/// </summary>
		TreeNode selectedNode;
        /// <summary>
        /// Set just before the parameters are written for a measurement; the next completion
        /// notification clears it instead of disconnecting the output, so that one notification
        /// leaves the output connected.
        /// </summary>
        bool skipRelais_Disconnect = false;
        readonly myString LocalText = new myString();
        bool createTimingLog = false;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Public Eigenschaften
        /// <summary>
        /// Lets other code suppress or re-enable the single skipped output disconnect described on
        /// the field.
        /// </summary>
        public bool SkipRelais_Disconnect
        {
            get { return skipRelais_Disconnect; }
            set { skipRelais_Disconnect = value; }
        }
        /// <summary>
        /// Reads and writes the start button's Enabled flag directly; the click handler returns
        /// early when the button is disabled.
        /// </summary>
        public bool StartMeasurementButtonStatus
        {
            get { return startMeasuringButton.Enabled; }
            set { startMeasuringButton.Enabled = value; }
        }
        #endregion
		
		#region Konstruktor

        /// <summary>
        /// Needs the main form from ObjectFactory before anything else, because userSettings is
        /// read from it; a null result would throw on the next line.
        /// </summary>
        public HysteresisModulePanel()
        {
            // Fetched by type and name from the factory, the same way the handlers fetch it later.
            mainForm = ObjectFactory.CreateInstance(typeof(SYTARA.Mechatronik.MagHyst.MainForm), "MainForm") as SYTARA.Mechatronik.MagHyst.MainForm;
            this.userSettings = mainForm.userSettings;
 

			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			this.TabIndex=3;

			// Twelve tree events are wired here. The handlers filter by node type, so the same
			// service events can be shared with panels for other node types. Without the service
			// the panel shows but reacts to no tree changes.
			ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
			if (tvs != null)
			{
				tvs.OnInsert += new TreeViewServiceEventHandler(TreeViewService_OnInsert);
				tvs.OnRename += new TreeViewServiceEventHandler(TreeViewService_OnRename);
				tvs.OnWriteToDataBase += new TreeViewServiceEventHandler(TreeViewService_OnWriteToDataBase);
				tvs.OnDelete += new TreeViewServiceEventHandler(TreeViewService_OnDelete);
				tvs.OnSelectionChanged += new TreeViewServiceEventHandler(TreeViewService_OnSelectionChanged);
				tvs.OnBeforeSelectionChanged += new TreeViewServiceEventHandler(TreeViewService_OnBeforeSelectionChanged);
				tvs.OnCopy += new TreeViewServiceEventHandler(TreeViewService_OnCopy);
				tvs.OnPaste += new TreeViewServiceEventHandler(TreeViewService_OnPaste);
				tvs.OnExportData += new TreeViewServiceEventHandler(TreeViewService_OnExportData);
				tvs.OnCopyParameters += new TreeViewServiceEventHandler(TreeViewService_OnCopyParameters);
				tvs.OnPasteParameters += new TreeViewServiceEventHandler(TreeViewService_OnPasteParameters);
                tvs.OnExportXML += new TreeViewServiceEventHandler(TreeViewService_OnExportXML);
 			}


		}

        //Ereignisbehandlung, wenn Messung abgeschlossen ist
        private void OnReadMeasurement(object sender, EventArgs e)
        {
            // Wired to the main module's ReadMeasurement on a successful start; it acts only while
            // a live hysteresis node is selected in the tree.
            ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (tvs == null || !(tvs.Selected is HysteresisModuleTreeNode))
                return;
            // While a form named DegaussingToolForm is open the button keeps its state; otherwise
            // it is disabled until the completion handler enables it again.
            Form f = Application.OpenForms["DegaussingToolForm"];
            if (f == null)
            {
                startMeasuringButton.Enabled = false;
            }
            // Disconnects the output after each read, whatever the button did.
            mainForm.mainModule.DisconnectOutput();
        }
		#endregion
		
		#region Public Methods
		#region TreeViewService
        /// <summary>
        /// Pastes parameters only if the clipboard holds data under the full type name of
        /// ParameterClipboardObject; otherwise the user sees a localized message.
        /// </summary>
        private void TreeViewService_OnPasteParameters(object sender, TreeNode treeNode)
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            string clipboardFormatName = typeof(ParameterClipboardObject).FullName;
            // Unlike the measurement paste, the source may be either a live node or a database
            // node, since both keep the same HysteresisModule columns.
            if (!dataObject.GetDataPresent(clipboardFormatName))
            {
                    MessageBox.Show(LocalText.getLocalString("String35"));
                    return;
            }

            ParameterClipboardObject clipboardObject = Clipboard.GetData(clipboardFormatName) as ParameterClipboardObject;
            if (clipboardObject == null || clipboardObject.SourceTreeNode == null)
                return;

            if (clipboardObject.SourceTreeNode is HysteresisModuleTreeNode || clipboardObject.SourceTreeNode is DBHysteresisModuleTreeNode)
            {
                // The target node is passed unchecked; DataBase decides how the stored parameters
                // land on it.
                DataBase.PasteParameterFromClipboard(treeNode, "HysteresisModule");
            }
        }

        /// <summary>
        /// Only live nodes can copy parameters here; database nodes return early.
        /// </summary>
        private void TreeViewService_OnCopyParameters(object sender, TreeNode treeNode)
        {
            BaseTreeNode btn = treeNode as BaseTreeNode;
            if (btn == null || !(btn is HysteresisModuleTreeNode))
                return;
            (treeNode as BaseTreeNode).ChangeDate = DateTime.Now;
            // The current parameters and a fresh ChangeDate are written first, so the clipboard
            // copy, which is taken from the database, holds the values shown right now and not the
            // last saved ones.
            WriteDataToDatabase(btn);
            DataBase.CopyParametersFromDatabaseToClipboard(btn, "HysteresisModule");
        }

        /// <summary>
        /// The guard tests the tree's current selection, but the export runs on the node passed in
        /// by the event.
        /// </summary>
        private void TreeViewService_OnExportData(object sender, TreeNode treeNode)
        {
            BaseTreeNode btn = treeNode as BaseTreeNode;
            ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (tvs == null || !(tvs.Selected is HysteresisModuleTreeNode))
                return;
            userSettings.LoadData();
            // Example: AsciiFormatSelect "multicolumn" or "se" passes true to the export; any
            // other value, such as an empty string, passes false.
            if (userSettings["AsciiFormatSelect"].ToString() == "multicolumn" || userSettings["AsciiFormatSelect"].ToString() == "se")
                DataBase.ExportASCIIData(btn, true);
            else
                DataBase.ExportASCIIData(btn, false);
        }

        /// <summary>
        /// Same selection guard as the ASCII export; the XML export has no format option.
        /// </summary>
        private void TreeViewService_OnExportXML(object sender, TreeNode treeNode)
        {
            BaseTreeNode btn = treeNode as BaseTreeNode;
            ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (tvs == null || !(tvs.Selected is HysteresisModuleTreeNode))
                return;
            DataBase.ExportXMLData(btn);
        }

        /// <summary>
        /// Pastes measurement data only when the clipboard holds a MeasuringClipboardObject; the
        /// target node is passed unchecked.
        /// </summary>
        private void TreeViewService_OnPaste(object sender, TreeNode treeNode)
        {
            // Check for valid data
            IDataObject dataObject = Clipboard.GetDataObject();
            string clipboardFormatName = typeof(MeasuringClipboardObject).FullName;
            if (!dataObject.GetDataPresent(clipboardFormatName))
            {
                MessageBox.Show(LocalText.getLocalString("String36"));
                return;
            }
            // Get source node and therewith the type of column's row to retrieve all data to paste.
            MeasuringClipboardObject clipboardObject = Clipboard.GetData(clipboardFormatName) as MeasuringClipboardObject;
            if (clipboardObject.SourceTreeNode == null)
                return;

            // Only measurements copied from a live hysteresis node are accepted; any other source
            // is silently ignored.
            if (clipboardObject.SourceTreeNode is HysteresisModuleTreeNode)
            {
                DataBase.PasteMeasuringFromClipboard(treeNode, "HysteresisModule");
            }
        }

        /// <summary>
        /// Copies the node's measurement rows from the database into the clipboard, for live
        /// hysteresis nodes only.
        /// </summary>
        private void TreeViewService_OnCopy(object sender, TreeNode treeNode)
        {
            // exit on cast error
            BaseTreeNode btn = treeNode as BaseTreeNode;
            if (btn == null)
                return;
            if (btn is HysteresisModuleTreeNode)
            {
                DataBase.CopyMeasuringFromDatabaseToClipboard(btn, "HysteresisModule");
            }
        }

		/// <summary>
		/// Runs before the tree moves away from a live node, so that edits made in the parameter
		/// dialog are saved into that node's row before the next node's values overwrite the shared
		/// Parameters object.
		/// </summary>
		private void TreeViewService_OnBeforeSelectionChanged(object sender, TreeNode treeNode)
		{
			if (treeNode == null || !(treeNode is HysteresisModuleTreeNode))
				return;
			WriteDataToDatabase(treeNode);
		}
		/// <summary>
		/// Counterpart of the before-selection handler: loads the newly selected node's stored
		/// parameters into the shared Parameters object and binds the parameter dialog to this
		/// panel.
		/// </summary>
		private void TreeViewService_OnSelectionChanged(object sender, TreeNode treeNode)
		{
            if (treeNode != null)
                if (treeNode is HysteresisModuleTreeNode)
				{
                    // Opened and closed by the adapter's Fill; the explicit Close and Dispose
                    // below release it afterwards.
                    SqlConnection DB = new SqlConnection(DataBase.ConnectionString);
					//
					// Create a DataAdapter that allows to read in the data
					//
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM HysteresisModule WHERE [HysteresisModule].[HysteresisModuleGUID]=@id ORDER BY [HysteresisModule].[Display] ASC", DB);
                    SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);
					//Parameters
					myAdapter.SelectCommand.Parameters.AddWithValue("@id",((BaseTreeNode)treeNode).DataBaseGUID);

					//fill DataSet
					DataSet MyDataSet = new DataSet();
					// The query filters on one GUID, so at most the first row is used.
					myAdapter.Fill(MyDataSet);
					Parameters p = (mainForm.mainModule.GetParameters() as Parameters);
					// A row with an empty SamplingInterval counts as having no stored parameters.
					// Then the Parameters object keeps its current values, for example those of a
					// node that was just inserted.
					if (p != null && MyDataSet.Tables[0].Rows.Count > 0 && MyDataSet.Tables[0].Rows[0]["SamplingInterval"].ToString()!="")
					{
						// Hier sollen die Gerätedaten (Zuletzt gespeicherte Parameter) wieder ins Gerät geschrieben werden
						p.ExternalDiameterValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["OuterDiameter"], NumberFormatInfo.InvariantInfo);
						p.InternalDiameterValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["InnerDiameter"], NumberFormatInfo.InvariantInfo);
						p.HeightValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["HeightOrLength"], NumberFormatInfo.InvariantInfo);
						p.MagneticLength = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["IronTrackLength"], NumberFormatInfo.InvariantInfo);
						p.MagneticArea = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["IronCrossSectionArea"], NumberFormatInfo.InvariantInfo);
						p.WindingPrimary = Convert.ToUInt32(MyDataSet.Tables[0].Rows[0]["PrimaryWindingCount"], NumberFormatInfo.InvariantInfo);
						p.WindingSecondary = Convert.ToUInt32(MyDataSet.Tables[0].Rows[0]["SecondaryWindingCount"], NumberFormatInfo.InvariantInfo);
						p.Magnetic_dPsi_dtValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["InductiveVoltage"], NumberFormatInfo.InvariantInfo);
						p.CurrentMinimumValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["MinMeasuringCurrent"], NumberFormatInfo.InvariantInfo);
						p.CurrentMaximumValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["MaxMeasuringCurrent"], NumberFormatInfo.InvariantInfo);

                        // The columns up to SamplingInterval and the four Chose columns are
                        // converted unconditionally, so an empty value there throws. The optional
                        // columns below are tested for empty text first.
                        p.AdditionalMeasurementChannels         = Convert.ToInt32(MyDataSet.Tables[0].Rows[0]["additionalMeasurementChannels"], NumberFormatInfo.InvariantInfo);
                        // The seven material results fall back to 0 when empty. The later optional
                        // columns, except BridgeBalancing, are left unchanged when empty, so they
                        // keep the previous node's value.
                        if (MyDataSet.Tables[0].Rows[0]["RemanenceFluxDensity"].ToString() != "")
                            p.RemanenceFluxDensity = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["RemanenceFluxDensity"], NumberFormatInfo.InvariantInfo);
                        else
                            p.RemanenceFluxDensity = 0;
                        if (MyDataSet.Tables[0].Rows[0]["CoerciveFieldStrength"].ToString() != "")
                            p.CoerciveFieldStrength = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["CoerciveFieldStrength"], NumberFormatInfo.InvariantInfo);
                        else
                            p.CoerciveFieldStrength = 0;
                        if (MyDataSet.Tables[0].Rows[0]["MaxRelativePermeability"].ToString() != "")
                            p.MaxRelativePermeability = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["MaxRelativePermeability"], NumberFormatInfo.InvariantInfo);
                        else
                            p.MaxRelativePermeability = 0;
                        if (MyDataSet.Tables[0].Rows[0]["FieldStrengthMyMax"].ToString() != "")
                            p.FieldStrengthMyMax = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["FieldStrengthMyMax"], NumberFormatInfo.InvariantInfo);
                        else
                            p.FieldStrengthMyMax = 0;
                        if (MyDataSet.Tables[0].Rows[0]["MaxFieldStrength"].ToString() != "")
                            p.MaxFieldStrength = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["MaxFieldStrength"], NumberFormatInfo.InvariantInfo);
                        else
                            p.MaxFieldStrength = 0;
                        if (MyDataSet.Tables[0].Rows[0]["MaxFluxDensity"].ToString() != "")
                            p.MaxFluxDensity = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["MaxFluxDensity"], NumberFormatInfo.InvariantInfo);
                        else
                            p.MaxFluxDensity = 0;
                        if (MyDataSet.Tables[0].Rows[0]["MaxMagneticPolarisation"].ToString() != "")
                            p.MaxMagneticPolarisation = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["MaxMagneticPolarisation"], NumberFormatInfo.InvariantInfo);
                        else
                            p.MaxMagneticPolarisation = 0;

                        p.SamplingTimeValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["SamplingInterval"], NumberFormatInfo.InvariantInfo);
						p.MeasureResistor = Convert.ToDouble(MyDataSet.Tables[0].Rows[0]["InternalResistance"], NumberFormatInfo.InvariantInfo);
						// WriteDataToDatabase stores these enums as their int value; Enum.Parse
						// accepts that numeric text, so a stored "2" comes back as the member
						// whose value is 2.
						p.MOConnection = (MessobjectConnection)Enum.Parse(typeof(MessobjectConnection), MyDataSet.Tables[0].Rows[0]["ChoseConnection"].ToString());
						p.MeasureResistorSelection = (MeasureResistorSelection)Enum.Parse(typeof(MeasureResistorSelection), MyDataSet.Tables[0].Rows[0]["ChoseResistance"].ToString());
						p.MOTyp = (MessobjectTyp)Enum.Parse(typeof(MessobjectTyp), MyDataSet.Tables[0].Rows[0]["ChoseGeometry"].ToString());
						p.MOGraph = (MessobjectGraph)Enum.Parse(typeof(MessobjectGraph), MyDataSet.Tables[0].Rows[0]["ChoseCharacteristic"].ToString());
						// An empty BridgeBalancing column falls back to 0xffff, not to 0.
						if (MyDataSet.Tables[0].Rows[0]["BridgeBalancing"].ToString() != "")
							p.BridgeBalancing = Convert.ToUInt16(MyDataSet.Tables[0].Rows[0]["BridgeBalancing"], NumberFormatInfo.InvariantInfo);
						else
							p.BridgeBalancing = 0xffff;
						if (MyDataSet.Tables[0].Rows[0]["HallCoefficient"].ToString() != "")
							p.HallCoefficientValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["HallCoefficient"], NumberFormatInfo.InvariantInfo);
						if (MyDataSet.Tables[0].Rows[0]["StrayFieldCoefficient"].ToString() != "")
							p.StrayFieldCoefficientValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["StrayFieldCoefficient"], NumberFormatInfo.InvariantInfo);

                        if (MyDataSet.Tables[0].Rows[0]["CustomBridgeCurrentEnabled"].ToString() != "")
							p.customBridgeCurrentEnabled = Convert.ToBoolean(MyDataSet.Tables[0].Rows[0]["CustomBridgeCurrentEnabled"]);
                        if (MyDataSet.Tables[0].Rows[0]["CustomBridgeBalanceCurrent"].ToString() != "")
							p.customBridgeCurrentValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["CustomBridgeBalanceCurrent"], NumberFormatInfo.InvariantInfo);
                        if (MyDataSet.Tables[0].Rows[0]["BridgeBalancingFeedbackSwitch"].ToString() != "")
							p.bridgeBalancingFeedbackSwitch = Convert.ToUInt16(MyDataSet.Tables[0].Rows[0]["BridgeBalancingFeedbackSwitch"]);
                        if (MyDataSet.Tables[0].Rows[0]["BridgeBalancingDelay"].ToString() != "")
							p.bridgeBalancingDelay = Convert.ToUInt16(MyDataSet.Tables[0].Rows[0]["BridgeBalancingDelay"], NumberFormatInfo.InvariantInfo);
                        if (MyDataSet.Tables[0].Rows[0]["BridgeBalancingSamples1"].ToString() != "")
							p.bridgeBalancingSamples1 = Convert.ToUInt16(MyDataSet.Tables[0].Rows[0]["BridgeBalancingSamples1"], NumberFormatInfo.InvariantInfo);
                        if (MyDataSet.Tables[0].Rows[0]["BridgeBalancingSamples2"].ToString() != "")
							p.bridgeBalancingSamples2 = Convert.ToUInt16(MyDataSet.Tables[0].Rows[0]["BridgeBalancingSamples2"], NumberFormatInfo.InvariantInfo);
                        if (MyDataSet.Tables[0].Rows[0]["MeasurementTimeout"].ToString() != "")
                            p.measurementTimeout = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["MeasurementTimeout"], NumberFormatInfo.InvariantInfo);
                        if (MyDataSet.Tables[0].Rows[0]["CoilWindings"].ToString() != "")
                            p.CoilWindings = Convert.ToUInt32(MyDataSet.Tables[0].Rows[0]["CoilWindings"], NumberFormatInfo.InvariantInfo);
                        if (MyDataSet.Tables[0].Rows[0]["NominalVoltage"].ToString() != "")
                            p.NominalVoltageValue = Convert.ToDecimal(MyDataSet.Tables[0].Rows[0]["NominalVoltage"], NumberFormatInfo.InvariantInfo);

                    }
					// Releases the connection and the data objects before the dialog is rebound.
					DB.Close();
					DB.Dispose();
					MyDataSet.Dispose();
					myAdapter.Dispose();
					// The shared parameter dialog is moved onto this panel. OnHint is removed
					// before it is added, so repeated selections leave exactly one subscription of
					// the completion handler.
					if (mainForm != null)
					{
						(mainForm.mainModule as IParametersUserControl).GetParametersDialog(false).Parent = this;
                        (mainForm.mainModule as IModule).OnHint -= HysteresisModulePanel_OnMeasurementComplete;
						(mainForm.mainModule as IModule).OnHint += HysteresisModulePanel_OnMeasurementComplete;
					}
                    // Checks the parameters once they have been loaded; skipped when the main
                    // module returned no Parameters.
                    p?.CheckParameters();
                }
		}
        /// <summary>
        /// Removes a live or database hysteresis node's rows: its module row, its CommonInfo row,
        /// and for every child the row in the child's own table and its chart points.
        /// </summary>
        private void TreeViewService_OnDelete(object sender, TreeNode treeNode)
        {
            // exit on cast error
            BaseTreeNode btn = treeNode as BaseTreeNode;
            if (btn == null)
                return;

            if (btn is HysteresisModuleTreeNode || btn is DBHysteresisModuleTreeNode)
            {
                Cursor.Current = Cursors.WaitCursor;
                // Both the module row and the CommonInfo row are keyed by the node's GUID.
                DataBase.Delete("DELETE FROM HysteresisModule WHERE [HysteresisModule].[HysteresisModuleGUID] = '" + btn.DataBaseGUID.ToString() + "'");
                DataBase.Delete("DELETE FROM CommonInfo WHERE [CommonInfo].[CommonInfoGUID] = '" + btn.DataBaseGUID.ToString() + "'");
				// Charts von Kennlinien löschen
                foreach (BaseTreeNode n in btn.Nodes)
                {
                    // Each child names its own table and GUID column, so the delete works for any
                    // child type; its points in Charts share the child's GUID.
                    DataBase.Delete("DELETE FROM " + n.DataBaseTable + " WHERE [" + n.DataBaseTable + "].[" + n.GuidName + "] = '" + n.DataBaseGUID.ToString() + "'");
                    DataBase.Delete("DELETE FROM Charts WHERE [Charts].[ChartsGUID] = '" + n.DataBaseGUID.ToString() + "'");
                }
                Cursor.Current = Cursors.Default;
            }
        }

		/// <summary>
		/// Turns a live node into a permanent database node: its rows are flagged IsPermanent, and
		/// the tree node is swapped for a database node with the same GUID.
		/// </summary>
		public void TreeViewService_OnWriteToDataBase(object sender, TreeNode treeNode)
		{
            BaseTreeNode btn = treeNode as BaseTreeNode;
            if (btn == null)
                return;
            if (btn is HysteresisModuleTreeNode)
			{
                ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
				if (tvs != null)
				{
					// Saves the currently selected node's parameters first, so the flagged row
					// holds the current values.
					TreeViewService_OnBeforeSelectionChanged(tvs, tvs.Selected);
					DataBase.ClearArrays();
					// Each table gets its own ClearArrays, AddValue, Update batch, so values from
					// one table's update are not carried into the next.
					DataBase.AddValue("HysteresisModule","IsPermanent",true);
					DataBase.Update("HysteresisModule","HysteresisModuleGUID",btn.DataBaseGUID);

					DataBase.ClearArrays();
					DataBase.AddValue("CommonInfo","IsPermanent",true);
					DataBase.Update("CommonInfo", "CommonInfoGUID", btn.DataBaseGUID);


					DataBase.ClearArrays();  
					DataBase.AddValue("Characteristic","IsPermanent",true);
					// This update looks up Characteristic rows by the module's own GUID; the
					// per-child loop below flags the curve rows by their own GUIDs.
					DataBase.Update("Characteristic","CharacteristicGUID",btn.DataBaseGUID);
                
                    // Every child gets IsPermanent in its own table; curve children also get their
                    // point rows in Charts flagged.
                    foreach (BaseTreeNode b in btn.Nodes)
					{
						DataBase.ClearArrays();
                        DataBase.AddValue(b.DataBaseTable, "IsPermanent", true);
                        DataBase.Update(b.DataBaseTable, b.GuidName, b.DataBaseGUID);

						if (b is CharacteristicTreeNode)
						{
							DataBase.ClearArrays();
							DataBase.AddValue("Charts","IsPermanent",true);
							DataBase.Update("Charts","ChartsGUID",b.DataBaseGUID);

						}
					}
					//KnotenTyp von Geraetedaten in DB-Geraetedaten aendern
					DBHysteresisModuleTreeNode node = new DBHysteresisModuleTreeNode(btn.Text, btn.DataBaseGUID);
					node.Version = btn.Version;
					CopyTreeNodeProperties(btn, node);

                    // With ShowAllMeasurements set to "1" the project name is appended. Example:
                    // "Ring A" becomes "Ring A (" + project name + ")", so nodes from different
                    // projects can be told apart.
                    if (userSettings["ShowAllMeasurements"].ToString() == "1")
                    {
                        node.Text = node.Text + " (" + DataBase.GetProjectNameForID(userSettings["ProjectID"].ToString()) + ")";
                    }
					
                    // Kennlinien in DB erstellen
					foreach (BaseTreeNode b in btn.Nodes)
					{
						// Only curve children are carried over as database curves.
						if (b.CurrentType == enumTreeNodeTypes.CharacteristicTreeNode) // Charakteristik
						{
							BaseTreeNode dbChar = new DBCharacteristicTreeNode(b.Text, b.DataBaseGUID);
							CopyTreeNodeProperties(b, dbChar);
							node.Nodes.Add(dbChar);
						}
					}
                    // Nodes whose parameters changed after the measurement are shown in italics;
                    // the font is based on the sending TreeView's font.
                    if (DataBase.IsPostMeasurementModified(node.DataBaseGUID))
                    {
                        node.NodeFont = new Font((sender as TreeView).Font, FontStyle.Italic);
                    }

					(tvs.RefDataBaseTreeNode as TreeNode).Nodes.Add(node);
                    // The database node is added under the tree's database root before the live
                    // node is removed; both share the GUID, so no rows move.
                    btn.Remove();
				}
			}
		}

		/// <summary>
		/// Only the text is copied; the GUID is set through the new node's constructor.
		/// </summary>
		private void CopyTreeNodeProperties(BaseTreeNode oldTreeNode, BaseTreeNode newTreeNode)
		{
			newTreeNode.Text = oldTreeNode.Text;
		}
		/// <summary>
		/// A live node is renamed by a full parameter write, which includes Display from the node
		/// text. A database node only has its Display column updated, so its stored parameters stay
		/// untouched.
		/// </summary>
		private void TreeViewService_OnRename(object sender, TreeNode treeNode)
		{
            BaseTreeNode btn = treeNode as BaseTreeNode;
            if (btn == null)
				return;

            if (btn is HysteresisModuleTreeNode)
            {
                WriteDataToDatabase(treeNode);
            }
            else if (btn is DBHysteresisModuleTreeNode)
            {
                DataBase.ClearArrays();
                DataBase.AddValue("HysteresisModule", "Display", treeNode.Text);
                DataBase.Update("HysteresisModule", "HysteresisModuleGUID", btn.DataBaseGUID);
            }
        }
        /// <summary>
        /// Creates the module row for a new live node, with its GUID and display text; parameters
        /// are filled in later by WriteDataToDatabase.
        /// </summary>
        private void TreeViewService_OnInsert(object sender, TreeNode treeNode)
		{
			BaseTreeNode btn = treeNode as BaseTreeNode;
			if (btn == null)
				return;

			if (btn is HysteresisModuleTreeNode)
			{
				DataBase.ClearArrays();
				DataBase.AddTreeNodeReleatedItems("HysteresisModule");
				DataBase.AddValue("HysteresisModule","HysteresisModuleGUID",((BaseTreeNode)treeNode).DataBaseGUID);
				DataBase.AddValue("HysteresisModule","Display",((BaseTreeNode)treeNode).Text);
				DataBase.Insert("HysteresisModule");
			}
		}		
		#endregion
		#region Events
		/// <summary>
		/// One button both starts and stops. startMeasurement and the button's Enabled state decide
		/// which branch runs.
		/// </summary>
		public void StartMeasuringButton_Click(object sender, EventArgs e)
		{
            // Clicks on a disabled button are ignored, which covers clicks that arrive while a
            // start is still running.
            if (!(sender as Control).Enabled)
                return;
            
            Cursor.Current = Cursors.WaitCursor;
           
            // When writeTimingLog is set, each step below adds an entry to the main form's timing
            // log, marking how long each phase of the start takes.
            mainForm = ObjectFactory.CreateInstance(typeof(SYTARA.Mechatronik.MagHyst.MainForm), "MainForm") as SYTARA.Mechatronik.MagHyst.MainForm;
            if(mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("QSM gestartet");

            IStatusbarService sbs = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            if (sbs != null)
                sbs.SetAmpelBusy();

            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Ampel rot gesetzt");

			IMessageService ms = ObjectFactory.CreateInstance(typeof(IMessageService),"MessageService") as IMessageService;
			if (ms != null)
				ms.Add(enumMessageTypes.normal,LocalText.getLocalString("String362"),"","","bold");

            
            ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (tvs != null)
				selectedNode = tvs.Selected;

			// The parameter dialog is validated first, so the measuring channel selection is
			// checked before the device is configured.
			if (mainForm != null && mainForm.communicationModule != null && mainForm.mainModule != null)
			{
                UserControl uc = (mainForm.mainModule as IParametersUserControl).GetParametersDialog(false);

                (uc as ParameterPanel).ComboBoxMeasuringChannel_Validating(null, null);
                
                

                // Start branch. The flag and the disabled button block a second start until the
                // steps below finish and the button is enabled again.
                if (!this.startMeasurement && this.startMeasuringButton.Enabled)
				{
					this.startMeasurement = true;
                    this.startMeasuringButton.Enabled = false;
					//muss hier aktiviert sein, wenn nebenbei andere geräte ausgewählt werden können. 

                    if (mainForm.mainModule.GetReadyStatus(0))
                    {
                        // Runs only if the main module reports ready for index 0; otherwise the
                        // branch further down enables the button again.
                        IStatusbarService sb = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
                        if (sb != null)
                            sb.WaitingBarBeginWaiting(LocalText.getLocalString("String38"));
                        if(mainForm.writeTimingLog)
                            mainForm.tlog.AddEntry("Offsetwerte holen Beginn");
						// Offsets are read before the output is connected and the parameters are
						// written.
						mainForm.mainModule.GetOffset();
                        if (mainForm.writeTimingLog)
                            mainForm.tlog.AddEntry("Offsetwerte holen Ende");

                        mainForm.mainModule.ConnectOutput();

                        if (mainForm.writeTimingLog)
                            mainForm.tlog.AddEntry("Relais einschalten");
                        
                        // Set before WriteParameters so that the next completion notification, if
                        // it comes during or after the write, does not disconnect the output that
                        // was just connected.
                        SkipRelais_Disconnect = true;


                        if (mainForm.writeTimingLog)
                            mainForm.tlog.AddEntry("Beginn Brückenabgleich");
                        
                        // Its result decides whether the measurement starts or the start is rolled
                        // back.
                        bool ok = mainForm.mainModule.WriteParameters();

                        if (mainForm.writeTimingLog)
                            mainForm.tlog.AddEntry("Ende Brückenabgleich");

                        // Slave checking stays off while the measurement runs; the stop branch, the
                        // failed-start branch below and WriteDataToDatabase start it again.
                        mainForm.communicationModule.StopSlaveCheck();
                        // Enabled again in both outcomes; on success it now acts as the stop
                        // button, since startMeasurement stays true.
                        this.startMeasuringButton.Enabled = true;

                        if (ok)
                        {
                            if (mainForm.writeTimingLog)
                                mainForm.tlog.AddEntry("Beginn der QSM");
                                
                            this.startMeasuringButton.Text = LocalText.getLocalString("String37");
                            // Removed and added again so that repeated starts leave one
                            // ReadMeasurement subscription.
                            mainForm.mainModule.ReadMeasurement -= OnReadMeasurement;
                            mainForm.mainModule.ReadMeasurement += OnReadMeasurement;
                            mainForm.communicationModule.StartMeasurement();
                            
                            if (mainForm.writeTimingLog)
                                mainForm.tlog.AddEntry("Ende der QSM");
                        }
                        else
                        {
                            // Failed start: progress is reset, slave checking restarts, the output
                            // is disconnected and both flags are cleared, leaving the panel in the
                            // same state as before the click.
                            if (sb != null)
                                sb.ProgressBarValue(0);
                            mainForm.communicationModule.StartSlaveCheck();
                            mainForm.mainModule.DisconnectOutput();
                            SkipRelais_Disconnect = false;
                            this.startMeasurement = false;
                        }
                    }
                    else
                    {
                        // When not ready, the button is enabled again with the measuring text, but
                        // startMeasurement stays true, so the next click takes the stop branch.
                        this.startMeasuringButton.Enabled = true;
                        this.startMeasuringButton.Text = LocalText.getLocalString("String37");
                    }

					Cursor.Current = Cursors.Default;

				}
                else if (this.startMeasuringButton.Enabled)
				{
					// Stop branch: stops the measurement, restarts slave checking, disconnects the
					// output and resets the button to its start text.
					mainForm.communicationModule.StopMeasurement();
					mainForm.communicationModule.StartSlaveCheck();
                    mainForm.mainModule.DisconnectOutput();
					this.startMeasurement = false;
					this.startMeasuringButton.Text = LocalText.getLocalString("String44");
					Cursor.Current = Cursors.Default;
				}
			}
		}

        /// <summary>
        /// Entry point wired to the main module's OnHint; it wraps a Notification message so the
        /// shared handler below runs its full save path.
        /// </summary>
        public void HysteresisModulePanel_OnMeasurementComplete()
        {
            SYTARA.Mechatronik.Functions.EventMessage eventMessage = new SYTARA.Mechatronik.Functions.EventMessage(EventTyp.Notification, 0, 0);
            EventMessageEventArgs e = new EventMessageEventArgs(eventMessage);

            HysteresisModulePanel_OnMeasurementComplete(null, e);
        }
		/// <summary>
		/// Stores the results of a finished measurement under the node captured at click time: it
		/// replaces the old curves and points, writes the parameters and measure time, and can
		/// export ASCII automatically.
		/// </summary>
		private void HysteresisModulePanel_OnMeasurementComplete(object sender, EventMessageEventArgs e)
		{
            userSettings.LoadData();

            // Consumes the flag set by the start click: the first notification after a start keeps
            // the output connected, and later ones disconnect it.
            if (SkipRelais_Disconnect)
            {
                SkipRelais_Disconnect = false;
            }
            else
            {
                mainForm.mainModule.DisconnectOutput();
            }

            // Anything other than a Notification stops here, after the relay handling above has
            // already run.
            if (e.Message.Typ != EventTyp.Notification || mainForm == null)
				return;

			Cursor.Current = Cursors.Default;

			this.startMeasurement = false;
			// The button stays disabled while results are saved and is enabled again at the end.
			this.startMeasuringButton.Enabled = false;

            ITreeViewService tvs = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            // Results are stored only when the node captured at click time is a live hysteresis
            // node.
            if (tvs == null || !(selectedNode is HysteresisModuleTreeNode))
                return;

            IStatusbarService sb = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            if (sb != null)
			{
				sb.ProgressBarValue(5);
				sb.ProgressBarText(LocalText.getLocalString("String39"));
			}
            // Read once here; both the per-chart options and the measure time below depend on it.
            Parameters p = mainForm.mainModule.GetParameters() as Parameters;
			// Messergebnis holen
            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Anzahl Kennlinien lesen");
            // Drives the curve loop; with 0 charts nothing is stored and the summary message is
            // not shown.
            int chartCount = mainForm.mainModule.GetChartCount();

			int valueCount=0;

            Cursor.Current = Cursors.WaitCursor;
            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Beginn Löschen vorhandener Daten in Datenbank");
            
            // Old curve rows are deleted by module GUID and the child nodes are cleared, so the
            // loop can rebuild both from scratch.
            DataBase.Delete("DELETE FROM Characteristic WHERE [Characteristic].[ModuleGUID] = '" + ((BaseTreeNode)selectedNode).DataBaseGUID.ToString() + "'");
            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Löschen vorhandener Daten in Datenbank abgeschlossen");
            selectedNode.Nodes.Clear();
            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Kennlinienknoten aus Baum gelöscht");

            // Red is the fallback when the node's CommonInfo color cannot be read or converted;
            // the exception is only written to the console.
            Color color = Color.Red;
			try
			{
				color = ColorTranslator.FromWin32(Convert.ToInt32(DataBase.ReadCell("CommonInfo", ((BaseTreeNode)selectedNode).DataBaseGUID, "Color").ToString()));
			}
			catch (Exception ex)
			{
                Console.Write(ex.ToString());
			}
            ((BaseTreeNode)selectedNode).ChangeDate = DateTime.Now;
            tvs.SetNodeNormal();
            // Cleared so that the node counts as unmodified after a fresh measurement.
            p.PostMeasurementParameterChange = null;
            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Beginn Knoten-Daten in Datenbank schreiben");
            // Since the child nodes were just cleared, this write stores null for
            // postMeasurementParameterChange.
            WriteDataToDatabase(selectedNode);
            if (mainForm.writeTimingLog)
                mainForm.tlog.AddEntry("Ende Knoten-Daten in Datenbank schreiben");

            // Times only the curve loop and the automatic export; the elapsed seconds are shown in
            // the final message.
            Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();
            for (UInt16 i = 0; i < chartCount; i++)
			{
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Beginn Kennlinie " + i.ToString() + " holen");
                ChartProperties chart = mainForm.mainModule.GetChart(i);
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Ende Kennlinie " + i.ToString() + " holen");

				// Adds up the points of every series. Series longer than UInt16.MaxValue points
				// are left out of the count.
				for (UInt16 j = 0; j < ((IGraph)chart).GetSeriesCount(); j++)
				{
					PointF[] data = ((IGraph)chart).GetData(j);
					if (data.Length <= UInt16.MaxValue)
						valueCount += data.Length;
				}
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Punkte der Kennlinie ermittelt");
                if (sb != null)
				{
					// Maps the charts onto 5 to 95 percent. Example with 4 charts: 23, 47, 71, 95
					// after integer division.
					sb.ProgressBarValue((i + 1) * 95 / chartCount);
					if (chart != null)
						sb.ProgressBarText(LocalText.getLocalString("String40") + " " + chart.ChartTitle + " (" + (i + 1).ToString() + "/" + chartCount.ToString() + ") ");
				}
				// A new GUID per curve links the tree node, the Characteristic row and its point
				// rows in Charts.
				Guid chartGUID = Guid.NewGuid();
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Knoten für " + i.ToString() + " erstellen");
                // Added under the captured node, not under the current tree selection.
                CharacteristicTreeNode characteristicTreeNode = new CharacteristicTreeNode(chart.ChartTitle)
				{
					DataBaseGUID = chartGUID
				};
				((BaseTreeNode)selectedNode).Nodes.Add(characteristicTreeNode);

				DataBase.ClearArrays();
				DataBase.AddTreeNodeReleatedItems("Characteristic");
				DataBase.AddValue("Characteristic","ModuleGUID" ,((BaseTreeNode)selectedNode).DataBaseGUID);
				DataBase.AddValue("Characteristic","CharacteristicGUID" ,chartGUID);
				DataBase.AddValue("Characteristic","Display" ,chart.ChartTitle);
				DataBase.AddValue("Characteristic","Title" ,chart.ChartTitle);
				// Axis titles combine the first name and unit entry, for example "H, A/m" if those
				// are the chart's values.
				DataBase.AddValue("Characteristic","TitleX" ,chart.NameX[0] + ", " + chart.NameUnitMathX[0]);
				DataBase.AddValue("Characteristic","TitleY" ,chart.NameY[0] + ", " + chart.NameUnitMathY[0]);
				DataBase.AddValue("Characteristic","SeriesCount" ,(int)((IGraph)chart).GetSeriesCount());
				DataBase.AddValue("Characteristic","Color" ,ColorTranslator.ToWin32(color));
				DataBase.AddValue("Characteristic","LegendStyle" ,3);
                // coAveragePoints is 0.3 percent of the last series' point count. Example: 2000
                // points give 6.0. With no series the column is not set.
                if (chart.Data != null && chart.Data.Count > 0)
                {
                    DataBase.AddValue("Characteristic", "coAveragePoints", (double)((PointF[])chart.Data[(chart.Data.Count - 1)]).Length * 0.003);
                }
				DataBase.AddValue("Characteristic","coGraphAdjustNK" ,false);
				DataBase.AddValue("Characteristic","coDataReduction" ,false);
				DataBase.AddValue("Characteristic","coDataReductionTol" ,"0");
				DataBase.AddValue("Characteristic","coChartType" ,chart.ChartType);

                // With defaultClosing "on" every curve gets coGraphAdjust. Otherwise only "B(H)"
                // and "Psi(i)" get it, and only when the connection is not Feedback2.
                if (userSettings["defaultClosing"].ToString() == "on")
                {
                    DataBase.AddValue("Characteristic", "coGraphAdjust", true);
                }
                else
                {
                    if (p.MOConnection != MessobjectConnection.Feedback2 &&
                        (chart.ChartTitle == "B(H)" || chart.ChartTitle == "Psi(i)"))
                        DataBase.AddValue("Characteristic", "coGraphAdjust", true);
                    else
                        DataBase.AddValue("Characteristic", "coGraphAdjust", false);
                }

				DataBase.AddValue("Characteristic","coAverage" ,false);
				DataBase.AddValue("Characteristic","coPeak" ,false);
                // defaultCentering "auto" centers "B(H)" always. It centers "Psi(i)" only if
                // MagneticLength is not -1 and the current range is symmetric: min -2 and max 2
                // sum to 0, so it is centered, while min -1 and max 2 sum to 1, over 0.05, so it
                // is not. "on" centers every curve; any other value centers none.
                if (userSettings["defaultCentering"].ToString() == "auto")
                {
                    if (chart.ChartTitle == "B(H)")
                    {
                        DataBase.AddValue("Characteristic", "coCenter", true);
                    }
                    else if (chart.ChartTitle == "Psi(i)")
                    {
                        if (p.MagneticLength == -1)
                        {
                            DataBase.AddValue("Characteristic", "coCenter", false);
                        }
                        else
                        {
                            if (Math.Abs(p.CurrentMinimum + p.CurrentMaximum) > 0.05)
                                DataBase.AddValue("Characteristic", "coCenter", false);
                            else
                                DataBase.AddValue("Characteristic", "coCenter", true);
                        }
                    }
                    else
                    {
                        DataBase.AddValue("Characteristic", "coCenter", false);
                    }
                }
                else if (userSettings["defaultCentering"].ToString() == "on")
                {
                    DataBase.AddValue("Characteristic", "coCenter", true);
                }
                else
                {
                    DataBase.AddValue("Characteristic", "coCenter", false);
                }

				DataBase.AddValue("Characteristic","coFilter" ,false);
				DataBase.AddValue("Characteristic","coFilterType" ,0);
				// "B(H)" is always part of the data sheet; "Psi(i)" is only part of it when the
				// connection is Feedback2.
				if (chart.ChartTitle == "B(H)" || (chart.ChartTitle == "Psi(i)" && p.MOConnection == MessobjectConnection.Feedback2))
				{
					DataBase.AddValue("Characteristic","PartOfDataSheet",true);
				}
				else
				{
					DataBase.AddValue("Characteristic","PartOfDataSheet",false);
				}
				DataBase.Insert("Characteristic");

                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Knoten-Daten in Datenbank für Kennlinie " + i.ToString() + " gespeichert");

                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Beginn Messdaten in DB speichern für Kennlinie " + i.ToString());
                // Points are written after the Characteristic row has been inserted, under the
                // same GUID.
                BulkCopyDataSeriesToDB(chart, chartGUID);
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Ende Messdaten in DB speichern für Kennlinie " + i.ToString());

				// Save Valuecount in Database
				if (i == 0)
				{
					// Runs only for the first chart, so valueCount then holds only that chart's
					// points. Example: 1000 points at a SamplingTimeValue of 0.001 store 1.000.
					DataBase.ClearArrays();
                    DataBase.AddValue("HysteresisModule", "MeasureTime", (decimal)valueCount * p.SamplingTimeValue);
                    DataBase.Update("HysteresisModule", "HysteresisModuleGUID", ((BaseTreeNode)selectedNode).DataBaseGUID);
				}
			}
            userSettings.LoadData();
            // Settings are reloaded and ExportDataAutoSave is read as text through
            // Convert.ToBoolean, which accepts "True" or "False" in any case and throws on other
            // text.
            if (Convert.ToBoolean(userSettings["ExportDataAutoSave"].ToString()))
            {
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Beginn automatischer ASCII-Export");
                DataBase.ExportASCIIData(selectedNode as BaseTreeNode, false);
                if (mainForm.writeTimingLog)
                    mainForm.tlog.AddEntry("Ende automatischer ASCII-Export");
            }

			stopWatch.Stop();

			IMessageService mss = ObjectFactory.CreateInstance(typeof(IMessageService),"MessageService") as IMessageService;
			// Also prevents division by zero in the average points per curve. Example: 3000 points
			// over 4 charts report 750.
			if (mss != null && chartCount > 0)
            {
                mss.Add(enumMessageTypes.normal, string.Format(this.LocalText.getLocalString("String42"), chartCount, valueCount / chartCount) + " (" + (stopWatch.ElapsedMilliseconds / 1000d).ToString("0.00") + " sec)", "", "");
            }
			Cursor.Current = Cursors.Default;

            mainForm.communicationModule.OnMeasurementComplete -= OnReadMeasurement;
			// Leaves the panel ready for the next start: flag cleared, button enabled with its
			// start text.
			this.startMeasurement = false;
			this.startMeasuringButton.Enabled = true;
			this.startMeasuringButton.Text = LocalText.getLocalString("String44");

			if (sb != null)
			{
				// Sets the status bar to 100 percent and shows the ready state.
				sb.ProgressBarValue(100);
				sb.SetAmpelReady();
			}			
		}


        /// <summary>
        /// Writes every point of every series of a curve into Charts in one bulk copy; rows are
        /// keyed by curve GUID, series index and a running point index.
        /// </summary>
        private void BulkCopyDataSeriesToDB(IGraph sourceSeries, Guid characteristicGUID)
        {
            SqlConnection DB = new SqlConnection(DataBase.ConnectionString);
            SqlCommand myCommand = new SqlCommand("SELECT * FROM Charts WHERE [Charts].[ChartsGUID]=@id", DB);
			SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);

            // A freshly generated GUID matches no row, so Fill yields an empty table with the
            // Charts columns to fill.
            myAdapter.SelectCommand.Parameters.AddWithValue("@id", Guid.NewGuid());
            DataSet myDataSet = new DataSet();
            myAdapter.Fill(myDataSet);

            try
            {
                for(UInt16 i = 0; i < sourceSeries.GetSeriesCount(); i++)
                {
                    // The point index starts at -32768 for each series. Example: three points get
                    // -32768, -32767 and -32766.
                    Int32 j = -32768;
                    PointF[] data = sourceSeries.GetData(i);
                    foreach (PointF item in data)
                    {
                        // The values follow the Charts column order: GUID, series index, point
                        // index, false, X, Y. A change to the table's columns must be matched
                        // here.
                        myDataSet.Tables[0].Rows.Add(new object[] { characteristicGUID, i, j, false, item.X, item.Y });
                        j++;
                    }
                }
                using (SqlConnection destinationConnection =
                       new SqlConnection(DataBase.ConnectionString))
                {
                    // FireTriggers makes the server run the insert triggers on Charts for the
                    // copied rows.
                    using (SqlBulkCopy bulkCopy =
                               new SqlBulkCopy(
                                   DataBase.ConnectionString,
                                   SqlBulkCopyOptions.FireTriggers))
                    {
                        destinationConnection.Open();

						bulkCopy.DestinationTableName = "dbo.Charts";
                        bulkCopy.WriteToServer(myDataSet.Tables[0]);
                        
                    }
                }
                DB.Close();
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught and reported to the message service; other
                // exceptions reach the completion handler.
                IMessageService ms = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (ms != null)
                    if (ex.Number == 220) // Überlaufprobelem, Wert an Stelle x
                        ms.Add(enumMessageTypes.warning, LocalText.getLocalString("String43"), "", "");
                    else
						ms.Add(enumMessageTypes.error, ex.Message, "", "");
            }

        }
		/// <summary>
		/// Keeps the button 10 pixels in from the left and 50 pixels above the bottom, 20 pixels
		/// narrower than the panel; it does nothing until the main module exists.
		/// </summary>
		private void HysteresisModulePanel_SizeChanged(object sender, EventArgs e)
		{
			MainForm mainForm = ObjectFactory.CreateInstance(typeof(SYTARA.Mechatronik.MagHyst.MainForm), "MainForm") as SYTARA.Mechatronik.MagHyst.MainForm;
			if (mainForm != null && mainForm.mainModule != null)
			{
				this.startMeasuringButton.Location = new Point(this.Location.X + 10, this.Size.Height - 50);
				this.startMeasuringButton.Size = new Size(this.Width - 20, this.startMeasuringButton.Size.Height);
			}
		}
		#endregion
        
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Writes every parameter of the shared Parameters object into the node's HysteresisModule
        /// row in one update. The column list mirrors the columns read in the selection handler, so
        /// both must change together.
        /// </summary>
        private void WriteDataToDatabase(TreeNode treeNode)
		{
			mainForm = ObjectFactory.CreateInstance(typeof(SYTARA.Mechatronik.MagHyst.MainForm), "MainForm") as SYTARA.Mechatronik.MagHyst.MainForm;
			if (mainForm != null && mainForm.communicationModule != null)
			{
				// Slave checking starts again on every save, which also ends the pause set at
				// measurement start.
				mainForm.communicationModule.StartSlaveCheck();
				Parameters p = mainForm.mainModule.GetParameters() as Parameters;
				if (p != null)
				{
					DataBase.ClearArrays();
					DataBase.AddValue("HysteresisModule", "Display", (treeNode as BaseTreeNode).Text);
					DataBase.AddValue("HysteresisModule", "ChangeDate", (treeNode as BaseTreeNode).ChangeDate);
					DataBase.AddValue("HysteresisModule", "OuterDiameter", p.ExternalDiameterValue);
					DataBase.AddValue("HysteresisModule", "InnerDiameter", p.InternalDiameterValue);
					DataBase.AddValue("HysteresisModule", "HeightOrLength", p.HeightValue);
					DataBase.AddValue("HysteresisModule", "IronTrackLength", p.MagneticLength);
					DataBase.AddValue("HysteresisModule", "IronCrossSectionArea", p.MagneticArea);
					DataBase.AddValue("HysteresisModule", "PrimaryWindingCount", (int)p.WindingPrimary);
					DataBase.AddValue("HysteresisModule", "SecondaryWindingCount", (int)p.WindingSecondary);
					DataBase.AddValue("HysteresisModule", "InductiveVoltage", p.Magnetic_dPsi_dtValue);
					DataBase.AddValue("HysteresisModule", "MinMeasuringCurrent", p.CurrentMinimumValue);
					DataBase.AddValue("HysteresisModule", "MaxMeasuringCurrent", p.CurrentMaximumValue);
					
                    DataBase.AddValue("HysteresisModule", "RemanenceFluxDensity", p.RemanenceFluxDensity);
                    DataBase.AddValue("HysteresisModule", "CoerciveFieldStrength", p.CoerciveFieldStrength);
                    DataBase.AddValue("HysteresisModule", "MaxRelativePermeability", p.MaxRelativePermeability);
                    DataBase.AddValue("HysteresisModule", "FieldStrengthMyMax", p.FieldStrengthMyMax);
                    DataBase.AddValue("HysteresisModule", "MaxFieldStrength", p.MaxFieldStrength);
                    DataBase.AddValue("HysteresisModule", "MaxFluxDensity", p.MaxFluxDensity);
                    DataBase.AddValue("HysteresisModule", "MaxMagneticPolarisation", p.MaxMagneticPolarisation);

                    DataBase.AddValue("HysteresisModule", "SamplingInterval", p.SamplingTimeValue);
					DataBase.AddValue("HysteresisModule", "InternalResistance", p.MeasureResistor);
					// Enums are stored as ints; the selection handler parses that number back with
					// Enum.Parse.
					DataBase.AddValue("HysteresisModule", "ChoseConnection", (int)p.MOConnection);
					DataBase.AddValue("HysteresisModule", "ChoseResistance", (int)p.MeasureResistorSelection);
					DataBase.AddValue("HysteresisModule", "ChoseGeometry", (int)p.MOTyp);
					DataBase.AddValue("HysteresisModule", "ChoseCharacteristic", (int)p.MOGraph);
					DataBase.AddValue("HysteresisModule", "BridgeBalancing", p.BridgeBalancing);
					// The stored resistance is calculated from the current BridgeBalancing value
					// at save time.
					DataBase.AddValue("HysteresisModule", "MeasuredResistance", p.CalcRiByDAC_bridge_balancing(p.BridgeBalancing));
					DataBase.AddValue("HysteresisModule", "HallCoefficient", p.HallCoefficientValue);
					DataBase.AddValue("HysteresisModule", "StrayFieldCoefficient", p.StrayFieldCoefficientValue);
                    
                    DataBase.AddValue("HysteresisModule", "CustomBridgeCurrentEnabled", p.customBridgeCurrentEnabled);
                    DataBase.AddValue("HysteresisModule", "CustomBridgeBalanceCurrent", p.customBridgeCurrentValue);
                    DataBase.AddValue("HysteresisModule", "BridgeBalancingFeedbackSwitch", p.bridgeBalancingFeedbackSwitch);
                    DataBase.AddValue("HysteresisModule", "BridgeBalancingDelay", p.bridgeBalancingDelay);
                    DataBase.AddValue("HysteresisModule", "BridgeBalancingSamples1", p.bridgeBalancingSamples1);
                    DataBase.AddValue("HysteresisModule", "BridgeBalancingSamples2", p.bridgeBalancingSamples2);

                    DataBase.AddValue("HysteresisModule", "MeasurementTimeout", p.measurementTimeout);
                                        
                    DataBase.AddValue("HysteresisModule", "CoilWindings", (int)p.CoilWindings);
                    DataBase.AddValue("HysteresisModule", "NominalVoltage", p.NominalVoltageValue);

                    DataBase.AddValue("HysteresisModule", "additionalMeasurementChannels", p.AdditionalMeasurementChannels);

					// A post-measurement change text is kept only while the node has curve
					// children; without measurements the column is set to null.
					if ((treeNode as BaseTreeNode).Nodes.Count > 0)
					{
						DataBase.AddValue("HysteresisModule", "postMeasurementParameterChange", p.PostMeasurementParameterChange);
					}
					else
					{
						DataBase.AddValue("HysteresisModule", "postMeasurementParameterChange", (string)null);
					}

                    // Update is keyed by the node's GUID; if there is no row with that GUID,
                    // nothing is stored.
                    DataBase.Update("HysteresisModule", "HysteresisModuleGUID", (treeNode as BaseTreeNode).DataBaseGUID);
				}
			}
		}
		#endregion

		#region Designer

		/// <summary>
		/// Disposes designer components only on an explicit dispose, then the base panel.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Creates the button, wires its click to the start/stop handler, locks every docking
		/// permission so the panel cannot be moved, floated or hidden, and hooks SizeChanged for
		/// the button layout.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(HysteresisModulePanel));
            this.startMeasuringButton = new Nevron.UI.WinForm.Controls.NButton();
            this.SuspendLayout();
            // 
            // startMeasuringButton
            // 
            resources.ApplyResources(this.startMeasuringButton, "startMeasuringButton");
            this.startMeasuringButton.Name = "startMeasuringButton";
            this.startMeasuringButton.UseVisualStyleBackColor = true;
            this.startMeasuringButton.Click += new System.EventHandler(this.StartMeasuringButton_Click);
            // 
            // HysteresisModulePanel
            // 
            this.Controls.Add(this.startMeasuringButton);
            this.Permissions.AllowAutoHide = false;
            this.Permissions.AllowDock = false;
            this.Permissions.AllowDrag = false;
            this.Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
            this.Permissions.AllowFloat = false;
            this.Permissions.AllowHide = false;
            this.Permissions.AllowMaximize = false;
            this.Permissions.Editable = false;
            resources.ApplyResources(this, "$this");
            this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
            this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.FillRestAndStretch;
            this.SizeChanged += new System.EventHandler(this.HysteresisModulePanel_SizeChanged);
            this.ResumeLayout(false);

		}

		#endregion Designer
	}

}
