/*
 * Runs the step-response measurement from a single start/stop button and keeps the step-response
 * module's parameters and results in the SQL database in step with the tree view. The constructor
 * subscribes to the tree-view service's events. Selecting a live step-response node loads its
 * StepResponseModule row into mainForm.stepResponseModule, and leaving or renaming it writes the
 * values back. Copy, paste, export, delete, insert and make-permanent requests are passed on to
 * DataBase helpers. A click on the button starts a run for the node selected at that moment, held
 * in selectedNode; when the module raises OnHint, every finished chart becomes a Characteristic
 * row under that node and its points are bulk-copied into the Charts table. startMeasurement
 * together with the button's Enabled state decides whether a click starts or stops a run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.MagHyst.WorkingPanels;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
  /// <summary>
  /// Panel holding the start/stop button; InitializeComponent turns off docking, floating, hiding
  /// and dragging, so it stays at its fixed place with a preferred size of 620 by 200.
  /// </summary>
  public class StepResponseModulePanel : BaseWorkingPanel
  {
    /// <summary>
    /// Shared settings object taken from mainForm; the export and completion handlers call LoadData
    /// before reading it, so they see settings changed elsewhere.
    /// </summary>
    private readonly Mechatronik.Functions.UserSettingsStorage userSettings;
    /// <summary>
    /// True while a run has been requested; the click handler uses it to choose between starting
    /// and stopping, and the completion handler resets it to false.
    /// </summary>
    private bool startMeasurement;
    /// <summary>
    /// Node that was selected when the run started; the completion handler stores the charts under
    /// this node, not under whatever is selected when the data arrives.
    /// </summary>
    private TreeNode selectedNode;

    private System.ComponentModel.IContainer components;
    private Nevron.UI.WinForm.Controls.NButton startMeasuringButton;

    /// <summary>
    /// Gives outside code access to the button's Enabled flag; the click handler only acts while
    /// the button is enabled, so setting this to false blocks both starting and stopping.
    /// </summary>
    public bool StartMeasurementButtonStatus
    {
      get { return startMeasuringButton.Enabled; }
      set { startMeasuringButton.Enabled = value; }
    }

    private readonly myString LocalText = new myString();
    /// <summary>
    /// Resolved through the object factory during field initialisation, before the constructor body
    /// runs; the constructor reads mainForm.userSettings without a null check, so MainForm must
    /// already be registered.
    /// </summary>
    private MainForm mainForm = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;

    public StepResponseModulePanel()
    {
      userSettings = mainForm.userSettings;

      InitializeComponent();
      TabIndex = 3;

      // If the factory returns no tree-view service, none of the handlers below are attached and
      // the panel never reacts to tree actions.
      SYTARA.Mechatronik.Interfaces.ITreeViewService treeViewService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(SYTARA.Mechatronik.Interfaces.ITreeViewService), "TreeViewService") as SYTARA.Mechatronik.Interfaces.ITreeViewService;
      if (treeViewService != null)
      {
        treeViewService.OnInsert += TreeViewService_OnInsert;
        treeViewService.OnRename += TreeViewService_OnRename;
        treeViewService.OnWriteToDataBase += TreeViewService_OnWriteToDataBase;
        treeViewService.OnDelete += TreeViewService_OnDelete;
        treeViewService.OnSelectionChanged += TreeViewService_OnSelectionChanged;
        treeViewService.OnBeforeSelectionChanged += TreeViewService_OnBeforeSelectionChanged;
        treeViewService.OnCopy += TreeViewService_OnCopy;
        treeViewService.OnPaste += TreeViewService_OnPaste;
        treeViewService.OnExportData += TreeViewService_OnExportData;
        treeViewService.OnCopyParameters += TreeViewService_OnCopyParameters;
        treeViewService.OnPasteParameters += TreeViewService_OnPasteParameters;
        treeViewService.OnExportXML += TreeViewService_OnExportXML;
      }
    }

    /// <summary>
    /// Pastes copied parameters onto treeNode, but only when the clipboard object came from a live
    /// or a database step-response node. A missing clipboard format shows a localized message; a
    /// null object or null source node returns without a message.
    /// </summary>
    private void TreeViewService_OnPasteParameters(Object sender, TreeNode treeNode)
    {
      IDataObject iData = Clipboard.GetDataObject();
      String format = typeof(ParameterClipboardObject).FullName;
      if (iData.GetDataPresent(format) == false)
      {
        MessageBox.Show(LocalText.getLocalString("String35"));
        return;
      }
      ParameterClipboardObject source = Clipboard.GetData(format) as ParameterClipboardObject;
      if (source == null || source.SourceTreeNode == null)
      {
        return;
      }
      // Both node kinds are accepted because parameters can come from a saved measurement as well
      // as from a live one.
      if (source.SourceTreeNode is StepResponseModuleTreeNode ||
          source.SourceTreeNode is DBStepResponseModuleTreeNode)
      {
        DataBase.PasteParameterFromClipboard(treeNode, "StepResponseModule");
      }
    }

    /// <summary>
    /// Before copying, the node's ChangeDate is stamped and the module's current values are written
    /// to its row, so the clipboard receives what the dialog shows and not an older database state.
    /// </summary>
    private void TreeViewService_OnCopyParameters(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;
      if (dataSource == null || !(dataSource is StepResponseModuleTreeNode))
      {
        return;
      }
      dataSource.ChangeDate = DateTime.Now;
      WriteDataToDatabase(dataSource);
      DataBase.CopyParametersFromDatabaseToClipboard(dataSource, "StepResponseModule");
    }

    /// <summary>
    /// Exports only when the tree service's current selection is a live step-response node; the
    /// node passed in is the one that gets exported.
    /// </summary>
    private void TreeViewService_OnExportData(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;

      Mechatronik.Interfaces.ITreeViewService treeViewService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.ITreeViewService), "TreeViewService") as Mechatronik.Interfaces.ITreeViewService;
      if (!(treeViewService.Selected is StepResponseModuleTreeNode)) return;

      userSettings.LoadData();
      // The format setting values "multicolumn" and "se" both select true for ExportASCIIData;
      // every other value selects false.
      if (userSettings["AsciiFormatSelect"].ToString() == "multicolumn" || userSettings["AsciiFormatSelect"].ToString() == "se")
      {
        DataBase.ExportASCIIData(dataSource, true);
      }
      else
      {
        DataBase.ExportASCIIData(dataSource, false);
      }
    }

    /// <summary>
    /// Same gate as the ASCII export: nothing happens unless the current selection is a live
    /// step-response node.
    /// </summary>
    private void TreeViewService_OnExportXML(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;

      Mechatronik.Interfaces.ITreeViewService treeViewService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.ITreeViewService), "TreeViewService") as Mechatronik.Interfaces.ITreeViewService;
      if (!(treeViewService.Selected is StepResponseModuleTreeNode)) return;

      DataBase.ExportXMLData(dataSource);
    }

    /// <summary>
    /// Pastes a copied measurement onto treeNode. Unlike the parameter paste, only live
    /// StepResponseModuleTreeNode sources are accepted here.
    /// </summary>
    private void TreeViewService_OnPaste(Object sender, TreeNode treeNode)
    {
      IDataObject iData = Clipboard.GetDataObject();
      String format = typeof(MeasuringClipboardObject).FullName;
      if (iData.GetDataPresent(format) == false)
      {
        MessageBox.Show(LocalText.getLocalString("String36"));
        return;
      }
      MeasuringClipboardObject source = Clipboard.GetData(format) as MeasuringClipboardObject;
      if (source.SourceTreeNode == null)
      {
        return;
      }
      if (source.SourceTreeNode is StepResponseModuleTreeNode)
      {
        DataBase.PasteMeasuringFromClipboard(treeNode, "StepResponseModule");
      }
    }

    /// <summary>
    /// Copies the measurement of a live step-response node to the clipboard through the database;
    /// other node types are ignored.
    /// </summary>
    private void TreeViewService_OnCopy(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;
      if (dataSource == null)
      {
        return;
      }
      if (dataSource is StepResponseModuleTreeNode)
      {
        DataBase.CopyMeasuringFromDatabaseToClipboard(dataSource, "StepResponseModule");
      }
    }

    /// <summary>
    /// Runs before the tree moves its selection away, so changes made in the parameter dialog for
    /// the node being left are written to its row before the next node's values replace them in the
    /// module.
    /// </summary>
    private void TreeViewService_OnBeforeSelectionChanged(Object sender, TreeNode treeNode)
    {
      if (treeNode == null || !(treeNode is StepResponseModuleTreeNode))
      {
        return;
      }
      WriteDataToDatabase(treeNode);
    }

    /// <summary>
    /// Loads the newly selected node's parameters into mainForm.stepResponseModule and attaches the
    /// parameter dialog and completion handler to this panel.
    /// </summary>
    private void TreeViewService_OnSelectionChanged(Object sender, TreeNode treeNode)
    {
      if (treeNode == null || !(treeNode is StepResponseModuleTreeNode))
      {
        return;
      }
      //Parameter aus der Datenbank lesen und anzeigen

      //Mit der Datenbank verbinden
      SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
      // The GUID goes in as a query parameter; only the first returned row is used.
      SqlCommand command = new SqlCommand("SELECT * FROM StepResponseModule WHERE [StepResponseModule].[StepResponseModuleGUID]=@id ORDER BY [StepResponseModule].[Display] ASC", connection);
      SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
      dataAdapter.SelectCommand.Parameters.AddWithValue("@id", ((BaseTreeNode)treeNode).DataBaseGUID);
      DataSet dataSet = new DataSet();

      // Fill opens and closes the connection itself when it starts closed.
      dataAdapter.Fill(dataSet);
      // Values are only taken over when a row exists and SamplingInterval is filled; otherwise the
      // module keeps the previous node's values and the old-parameter snapshot is not renewed, but
      // the dialog and handler below are still set up.
      if (mainForm != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0]["SamplingInterval"].ToString() != "")
      {
        // Numbers are read with the invariant culture and rounded to 8 decimal places, so a stored
        // 0.000012345678901 becomes 0.00001235.
        mainForm.stepResponseModule.Dt = Math.Round(Convert.ToDouble(dataSet.Tables[0].Rows[0]["SamplingInterval"], NumberFormatInfo.InvariantInfo), 8);
        mainForm.stepResponseModule.MeasureTime = Math.Round(Convert.ToDouble(dataSet.Tables[0].Rows[0]["MeasureTime"], NumberFormatInfo.InvariantInfo), 8);
        // MeasureTime2 falls back to MeasureTime when the column is null, so older rows without it
        // get both times equal.
        if (dataSet.Tables[0].Rows[0]["MeasureTime2"] != null && !(dataSet.Tables[0].Rows[0]["MeasureTime2"] is DBNull))
        {
          mainForm.stepResponseModule.MeasureTime2 = Math.Round(Convert.ToDouble(dataSet.Tables[0].Rows[0]["MeasureTime2"], NumberFormatInfo.InvariantInfo), 8);
        }
        else
        {
          mainForm.stepResponseModule.MeasureTime2 = mainForm.stepResponseModule.MeasureTime;
        }
        mainForm.stepResponseModule.U_max = Math.Round(Convert.ToDouble(dataSet.Tables[0].Rows[0]["Voltage"], NumberFormatInfo.InvariantInfo), 8);
        mainForm.stepResponseModule.I_max = Math.Round(Convert.ToDouble(dataSet.Tables[0].Rows[0]["MaxCurrent"], NumberFormatInfo.InvariantInfo), 8);
        mainForm.stepResponseModule.MeasuredResistance = Convert.ToDouble(dataSet.Tables[0].Rows[0]["MeasuredResistance"], NumberFormatInfo.InvariantInfo);
        mainForm.stepResponseModule.seriesName = dataSet.Tables[0].Rows[0]["SeriesName"].ToString();
        mainForm.stepResponseModule.seriesUsed = Convert.ToBoolean(dataSet.Tables[0].Rows[0]["SeriesUsed"], NumberFormatInfo.InvariantInfo);
        mainForm.stepResponseModule.AdditionalMeasurementChannels = Convert.ToInt32(dataSet.Tables[0].Rows[0]["additionalMeasurementChannels"], NumberFormatInfo.InvariantInfo);
        // An empty CoilWindings cell gives 0.
        mainForm.stepResponseModule.CoilWindings = (dataSet.Tables[0].Rows[0]["CoilWindings"].ToString() == "") ? 0m : Convert.ToDecimal(dataSet.Tables[0].Rows[0]["CoilWindings"].ToString());
        // An empty DiodenBlock cell, which includes DBNull since its ToString is empty, takes the
        // fixed defaults in the else branch instead of reading the diode columns.
        if (dataSet.Tables[0].Rows[0]["DiodenBlock"].ToString() != "")
        {
          mainForm.stepResponseModule.useDiode = Convert.ToBoolean(dataSet.Tables[0].Rows[0]["DiodenBlock"], NumberFormatInfo.InvariantInfo);
          mainForm.stepResponseModule.I_s = Convert.ToDouble(dataSet.Tables[0].Rows[0]["SaturationCurrent"], NumberFormatInfo.InvariantInfo);
          mainForm.stepResponseModule.N = Convert.ToDouble(dataSet.Tables[0].Rows[0]["EmissionCoefficient"], NumberFormatInfo.InvariantInfo);
          mainForm.stepResponseModule.U_T = Convert.ToDouble(dataSet.Tables[0].Rows[0]["DiodenTemperatur"], NumberFormatInfo.InvariantInfo);
          // pause_us is stored in the SeriesNumber column; WriteDataToDatabase writes it back
          // there as an int. Convert.ToUInt16 throws if the stored number lies outside 0 to 65535.
          mainForm.stepResponseModule.pause_us = Convert.ToUInt16(dataSet.Tables[0].Rows[0]["SeriesNumber"], NumberFormatInfo.InvariantInfo);
        }
        else
        {
          mainForm.stepResponseModule.useDiode = false;
          mainForm.stepResponseModule.I_s = 1.796e-09;
          mainForm.stepResponseModule.N = 1.374;
          mainForm.stepResponseModule.U_T = 0.0249893;
          mainForm.stepResponseModule.pause_us = 1;
        }
        // Keeps the values just loaded as the comparison base for later parameter changes.
        SaveOldParameterList();
      }
      connection.Close();
      if (mainForm != null)
      {
        // Places the module's parameter dialog inside this panel.
        mainForm.stepResponseModule.GetParametersDialog(false).Parent = this;
        // Removing first keeps a single subscription however often a node is selected; removing a
        // handler that is not attached does nothing.
        mainForm.stepResponseModule.OnHint -= StepResponsePanel_OnMeasurementComplete;
        mainForm.stepResponseModule.OnHint += StepResponsePanel_OnMeasurementComplete;
      }
    }

    /// <summary>
    /// Rebuilds oldParameterList from the module's current values under 14 fixed keys. Clearing
    /// first stops repeated calls from piling up entries. It is called after a node is loaded and
    /// again just before a run starts.
    /// </summary>
    private void SaveOldParameterList()
    {
      mainForm.stepResponseModule.oldParameterList.Clear();
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("dt", mainForm.stepResponseModule.Dt));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("t", mainForm.stepResponseModule.MeasureTime));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("t2", mainForm.stepResponseModule.MeasureTime2));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("u_max", mainForm.stepResponseModule.U_max));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("i_max", mainForm.stepResponseModule.I_max));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("resPoints", mainForm.stepResponseModule.MeasuredResistance));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("multi", mainForm.stepResponseModule.seriesName));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("multi_check", mainForm.stepResponseModule.seriesUsed));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("diode", mainForm.stepResponseModule.useDiode));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("i_S", mainForm.stepResponseModule.I_s));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("N", mainForm.stepResponseModule.N));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("u_t", mainForm.stepResponseModule.U_T));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("pause_us", mainForm.stepResponseModule.pause_us));
      mainForm.stepResponseModule.oldParameterList.Add(new KeyValuePair<string, object>("addChannels", mainForm.stepResponseModule.AdditionalMeasurementChannels));
    }

    /// <summary>
    /// Deletes the StepResponseModule and CommonInfo rows that share the node's GUID, then one row
    /// for each direct child, using the table and key column each child names. Deeper descendants
    /// are not visited.
    /// </summary>
    private void TreeViewService_OnDelete(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;
      if (dataSource == null)
      {
        return;
      }
      if (dataSource is StepResponseModuleTreeNode || dataSource is DBStepResponseModuleTreeNode)
      {
        Cursor.Current = Cursors.WaitCursor;
        DataBase.Delete("DELETE FROM StepResponseModule WHERE [StepResponseModule].[StepResponseModuleGUID] = '" + dataSource.DataBaseGUID.ToString() + "'");
        DataBase.Delete("DELETE FROM CommonInfo WHERE [CommonInfo].[CommonInfoGUID] = '" + dataSource.DataBaseGUID.ToString() + "'");
        foreach (BaseTreeNode node in dataSource.Nodes)
        {
          DataBase.Delete("DELETE FROM " + node.DataBaseTable + " WHERE [" + node.DataBaseTable + "].[" + node.GuidName + "] = '" + node.DataBaseGUID.ToString() + "'");
        }
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Turns a live step-response node into a permanent database entry. The currently selected
    /// node's parameters are saved first. IsPermanent is then set on its StepResponseModule,
    /// CommonInfo and Characteristic rows, on every child's row and on the Charts rows of
    /// characteristic children. A DBStepResponseModuleTreeNode copy is added under the database
    /// branch, and the live node is removed.
    /// </summary>
    public void TreeViewService_OnWriteToDataBase(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;
      if (dataSource == null)
      {
        return;
      }
      if (dataSource is StepResponseModuleTreeNode)
      {
        Mechatronik.Interfaces.ITreeViewService treeViewService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.ITreeViewService), "TreeViewService") as Mechatronik.Interfaces.ITreeViewService;

        if (treeViewService != null)
        {
          // Saves the dialog values for whatever node is selected; the called handler ignores
          // anything that is not a live step-response node.
          TreeViewService_OnBeforeSelectionChanged(treeViewService, treeViewService.Selected);
          // Each Update is set up by its own ClearArrays/AddValue sequence, so it carries only the
          // IsPermanent value for its own table.
          DataBase.ClearArrays();
          DataBase.AddValue("StepResponseModule", "IsPermanent", true);
          DataBase.Update("StepResponseModule", "StepResponseModuleGUID", dataSource.DataBaseGUID);
          DataBase.ClearArrays();
          DataBase.AddValue("CommonInfo", "IsPermanent", true);
          DataBase.Update("CommonInfo", "CommonInfoGUID", dataSource.DataBaseGUID);
          DataBase.ClearArrays();
          DataBase.AddValue("Characteristic", "IsPermanent", true);
          DataBase.Update("Characteristic", "CharacteristicGUID", dataSource.DataBaseGUID);
          foreach (BaseTreeNode node in dataSource.Nodes)
          {
            DataBase.ClearArrays();
            DataBase.AddValue(node.DataBaseTable, "IsPermanent", true);
            DataBase.Update(node.DataBaseTable, node.GuidName, node.DataBaseGUID);
            if (node is CharacteristicTreeNode)
            {
              DataBase.ClearArrays();
              DataBase.AddValue("Charts", "IsPermanent", true);
              // Chart points are keyed by the characteristic's own GUID, which is why the child's
              // DataBaseGUID serves as ChartsGUID here.
              DataBase.Update("Charts", "ChartsGUID", node.DataBaseGUID);
            }
          }

          // The new node takes over the live node's GUID and Version, so it points at the same
          // rows that were just marked permanent.
          DBStepResponseModuleTreeNode tempTreeNode = new DBStepResponseModuleTreeNode(dataSource.Text, dataSource.DataBaseGUID);
          tempTreeNode.Version = dataSource.Version;

          CopyTreeNodeProperties(dataSource, tempTreeNode);

          // With ShowAllMeasurements set to "1", the project name is appended, giving for example
          // "Coil A (Project 1)".
          if (userSettings["ShowAllMeasurements"].ToString() == "1")
          {
            tempTreeNode.Text = tempTreeNode.Text + " (" + DataBase.GetProjectNameForID(userSettings["ProjectID"].ToString()) + ")";
          }
          // Only characteristic children are carried over, each as a DBCharacteristicTreeNode with
          // the same GUID and text; other child types are not copied.
          foreach (BaseTreeNode node in dataSource.Nodes)
          {
            if (node.CurrentType == SYTARA.Mechatronik.Interfaces.enumTreeNodeTypes.CharacteristicTreeNode)
            {
              BaseTreeNode charTreeNode = new DBCharacteristicTreeNode(node.Text, node.DataBaseGUID);
              CopyTreeNodeProperties(node, charTreeNode);
              tempTreeNode.Nodes.Add(charTreeNode);
            }
          }
          // Measurements changed after they were taken are shown in italics, using the sender tree
          // view's font.
          if (DataBase.IsPostMeasurementModified(tempTreeNode.DataBaseGUID))
          {
            tempTreeNode.NodeFont = new Font((sender as TreeView).Font, FontStyle.Italic);
          }
          ((treeViewService.RefDataBaseTreeNode as TreeNode).Nodes).Add(tempTreeNode);
          // The live node is removed only after its database copy has been attached.
          dataSource.Remove();
        }
      }
    }
    /// <summary>
    /// Copies only the display text; any other property of the old node is not transferred.
    /// </summary>
    private void CopyTreeNodeProperties(BaseTreeNode oldTreeNode, BaseTreeNode newTreeNode)
    {
      newTreeNode.Text = oldTreeNode.Text;
    }

    /// <summary>
    /// A live node is renamed by writing all of its parameters, Display included; a database node
    /// has only its Display column updated, so its stored parameters stay as they were.
    /// </summary>
    private void TreeViewService_OnRename(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;
      if (dataSource == null)
      {
        return;
      }
      if (dataSource is StepResponseModuleTreeNode)
      {
        WriteDataToDatabase(treeNode);
      }
      else if (dataSource is DBStepResponseModuleTreeNode)
      {
        DataBase.ClearArrays();
        DataBase.AddValue("StepResponseModule", "Display", treeNode.Text);
        DataBase.Update("StepResponseModule", "StepResponseModuleGUID", dataSource.DataBaseGUID);
      }
    }

    /// <summary>
    /// Creates the StepResponseModule row for a newly inserted live node, holding only its GUID and
    /// display text; the parameter columns are filled later by WriteDataToDatabase.
    /// </summary>
    private void TreeViewService_OnInsert(Object sender, TreeNode treeNode)
    {
      BaseTreeNode dataSource = treeNode as BaseTreeNode;
      if (dataSource == null)
      {
        return;
      }
      if (dataSource is StepResponseModuleTreeNode)
      {
        //Parameter in die Datenbank schreiben
        DataBase.ClearArrays();
        DataBase.AddTreeNodeReleatedItems("StepResponseModule");
        DataBase.AddValue("StepResponseModule", "StepResponseModuleGUID", ((BaseTreeNode)treeNode).DataBaseGUID);
        DataBase.AddValue("StepResponseModule", "Display", ((BaseTreeNode)treeNode).Text);
        DataBase.Insert("StepResponseModule");
      }
    }

    #region Event Handlers

    /// <summary>
    /// Starts a run when none is active and stops it otherwise. Nothing happens if MultiSRMValid
    /// fails or the button is disabled.
    /// </summary>
    public void StartMeasuringButton_Click(object sender, EventArgs e)
    {
      if (!mainForm.stepResponseModule.MultiSRMValid())
      {
        return;
      }

      Cursor.Current = Cursors.WaitCursor;

      Mechatronik.Interfaces.IMessageService messageService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.IMessageService), "MessageService") as Mechatronik.Interfaces.IMessageService;
      if (messageService != null)
      {
        messageService.Add(Mechatronik.Interfaces.enumMessageTypes.Everything, LocalText.getLocalString("String362"), "", "", "bold");
      }

      SYTARA.Mechatronik.Interfaces.IStatusbarService statusbarService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.IStatusbarService), "IStatusbarService") as Mechatronik.Interfaces.IStatusbarService;
      if (statusbarService != null)
      {
        statusbarService.SetAmpelBusy();
      }

      Mechatronik.Interfaces.ITreeViewService treeViewService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.ITreeViewService), "TreeViewService") as Mechatronik.Interfaces.ITreeViewService;

      // The node is captured here because the completion handler later stores the results under
      // it, even if the selection has moved.
      selectedNode = treeViewService.Selected;
      if (mainForm != null && mainForm.communicationModule != null && mainForm.stepResponseModule != null)
      {
        mainForm.stepResponseModule.comboBoxMeasuringChannel_Validating(null, null);

        // Start path. The old-parameter snapshot is taken, node styling is reset, and
        // PostMeasurementParameterChange is cleared so the new data starts unmodified.
        if (startMeasurement == false && startMeasuringButton.Enabled == true)
        {
          SaveOldParameterList();
          treeViewService.SetNodeNormal();
          mainForm.stepResponseModule.PostMeasurementParameterChange = null;
          startMeasurement = true;
          // The button stays disabled while the hardware is prepared and is re-enabled on both the
          // ready and not-ready branches below.
          startMeasuringButton.Enabled = false;
          // Preparation only continues when the module reports ready. The order is offset, output
          // connection, parameter upload, stopping the slave check and then starting the
          // measurement.
          if (mainForm.stepResponseModule.GetReadyStatus(0))
          {
            if (statusbarService != null) statusbarService.WaitingBarBeginWaiting(LocalText.getLocalString("String37"));
            startMeasurement = true;
            startMeasuringButton.Text = LocalText.getLocalString("String38");
            mainForm.stepResponseModule.GetOffset();

            mainForm.mainModule.ConnectOutput();

            if (statusbarService != null) statusbarService.WaitingBarBeginWaiting(LocalText.getLocalString("String363"));

            mainForm.stepResponseModule.WriteParameters();
            mainForm.communicationModule.StopSlaveCheck();
            startMeasuringButton.Enabled = true;
            startMeasuringButton.Text = LocalText.getLocalString("String37");
            // Attached before StartMeasurement so the first read event already reaches
            // OnReadMeasurement.
            mainForm.mainModule.ReadMeasurement += OnReadMeasurement;
            mainForm.communicationModule.StartMeasurement();
          }
          else
          {
            startMeasuringButton.Enabled = true;
            startMeasuringButton.Text = LocalText.getLocalString("String37");
          }
        }
        else if (startMeasuringButton.Enabled == true)
        {
          startMeasurement = false;
          startMeasuringButton.Text = LocalText.getLocalString("String44");
          mainForm.communicationModule.StopMeasurement();
          mainForm.communicationModule.StartSlaveCheck();
          mainForm.mainModule.DisconnectOutput();
        }
      }
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Disconnects the output when a read event arrives while a live step-response node is
    /// selected; with any other selection the output stays connected.
    /// </summary>
    private void OnReadMeasurement(object sender, EventArgs e)
    {
      Mechatronik.Interfaces.ITreeViewService treeViewService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.ITreeViewService), "TreeViewService") as Mechatronik.Interfaces.ITreeViewService;

      if (treeViewService == null || !(treeViewService.Selected is StepResponseModuleTreeNode)) return;
      mainForm.mainModule.DisconnectOutput();
    }

    /// <summary>
    /// OnHint target. It wraps a fixed "Measurement data ready" message of type Message, which the
    /// guard in the private overload requires, and passes it on.
    /// </summary>
    public void StepResponsePanel_OnMeasurementComplete()
    {
      EventMessage eventMessage = new EventMessage(EventTyp.Message, 0, 0);
      eventMessage.GeneralText = "Measurement data ready";
      EventMessageEventArgs eventArgs = new EventMessageEventArgs(eventMessage);
      StepResponsePanel_OnMeasurementComplete(null, eventArgs);
    }

    /// <summary>
    /// Stores a finished measurement under selectedNode. The node's old Characteristic rows and
    /// child nodes are removed, so a new run replaces earlier results. Its parameters are saved
    /// with a fresh ChangeDate, and each chart gets a new Characteristic row, child node and
    /// bulk-copied points.
    /// </summary>
    private void StepResponsePanel_OnMeasurementComplete(Object sender, EventMessageEventArgs e)
    {
      if (e.Message.GeneralText != "Measurement data ready" || e.Message.Typ != EventTyp.Message || !(selectedNode is StepResponseModuleTreeNode))
      {
        return;
      }
      if (mainForm == null)
      {
        return;
      }
      startMeasurement = false;

      SYTARA.Mechatronik.Interfaces.IStatusbarService statusbarService =
        RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.IStatusbarService), "IStatusbarService") as Mechatronik.Interfaces.IStatusbarService;
      if (statusbarService != null)
      {
        // Progress starts at 5; the chart loop moves it up to 95 and the end sets 100.
        statusbarService.ProgressBarValue(5);
        statusbarService.ProgressBarText(LocalText.getLocalString("String39"));
      }
      int charCount = mainForm.stepResponseModule.GetChartCount();
      int charPoints = 0;
      Cursor.Current = Cursors.WaitCursor;
      DataBase.Delete("DELETE FROM Characteristic WHERE [Characteristic].[ModuleGUID] = '" + ((BaseTreeNode)selectedNode).DataBaseGUID.ToString() + "'");
      ((BaseTreeNode)selectedNode).Nodes.Clear();

      Color chartColor = System.Drawing.Color.Red;
      // Chart colour comes from the node's CommonInfo row; if reading or converting fails, the
      // exception is written to the console and the colour stays red.
      try
      {
        chartColor = System.Drawing.ColorTranslator.FromWin32(
          Convert.ToInt32(
          DataBase.ReadCell("CommonInfo", ((BaseTreeNode)selectedNode).DataBaseGUID, "Color").ToString()));
      }
      catch (Exception ex)
      {
        System.Console.Write(ex.ToString());
      }
      ((BaseTreeNode)selectedNode).ChangeDate = DateTime.Now;
      WriteDataToDatabase(selectedNode);
      Stopwatch watch;
      watch = new Stopwatch();
      watch.Start();
      // Charts are taken in index order, and the first one with an empty title ends the whole
      // handler. The idle state is restored there, but the auto-export and the summary message are
      // skipped.
      for (ushort i = 0; i < charCount; i++)
      {
        Mechatronik.Controls.ChartProperties currentChart = mainForm.stepResponseModule.GetChart(i);

        if (currentChart.ChartTitle == "")
        {
          watch.Stop();
          Cursor.Current = Cursors.Default;
          mainForm.communicationModule.OnMeasurementComplete -= OnReadMeasurement;
          startMeasurement = false;
          startMeasuringButton.Text = LocalText.getLocalString("String44");
          if (statusbarService != null)
          {
            statusbarService.ProgressBarValue(100);
            statusbarService.SetAmpelReady();
          }
          return;
        }

        // Anzahl Punkte feststellen

        for (ushort j = 0; j < ((SYTARA.Mechatronik.Interfaces.IGraph)currentChart).GetSeriesCount(); j++)
        {
          PointF[] currentSeries = ((SYTARA.Mechatronik.Interfaces.IGraph)currentChart).GetData(j);
          // Series with 0x10000 (65536) or more points are left out of the point count used in the
          // summary message; they are still stored.
          if (currentSeries.Length < 0x10000)
          {
            charPoints += currentSeries.Length;
          }
        }
        if (statusbarService != null)
        {
          // Integer arithmetic: with 4 charts the bar shows 23, 47, 71 and 95.
          statusbarService.ProgressBarValue((i + 1) * 95 / charCount);
          if (currentChart != null)
            statusbarService.ProgressBarText(LocalText.getLocalString("String40") + " " + currentChart.ChartTitle + " (" + (i + 1).ToString() + "/" + charCount.ToString() + ") ");
        }
        // A fresh GUID links the tree node, the Characteristic row and every Charts row of this
        // chart.
        Guid charGuid = Guid.NewGuid();

        CharacteristicTreeNode charDataTreeNode = new CharacteristicTreeNode(currentChart.ChartTitle);
        charDataTreeNode.DataBaseGUID = charGuid;
        selectedNode.Nodes.Add(charDataTreeNode);
        //Charts in die Datenbank schreiben
        DataBase.ClearArrays();
        DataBase.AddTreeNodeReleatedItems("Characteristic");
        DataBase.AddValue("Characteristic", "ModuleGUID", ((BaseTreeNode)selectedNode).DataBaseGUID);
        DataBase.AddValue("Characteristic", "CharacteristicGUID", charGuid);
        DataBase.AddValue("Characteristic", "Display", currentChart.ChartTitle);
        DataBase.AddValue("Characteristic", "Title", currentChart.ChartTitle);
        // Axis titles read "name, unit" from the first entries; a missing unit array leaves "name,
        // ", and a missing name array leaves an empty string.
        DataBase.AddValue("Characteristic", "TitleX", currentChart.NameX == null ? "" : currentChart.NameX[0] + ", " + (currentChart.NameUnitMathX == null ? "" : currentChart.NameUnitMathX[0]));
        DataBase.AddValue("Characteristic", "TitleY", currentChart.NameY == null ? "" : currentChart.NameY[0] + ", " + (currentChart.NameUnitMathY == null ? "" : currentChart.NameUnitMathY[0]));
        DataBase.AddValue("Characteristic", "SeriesCount", (int)((SYTARA.Mechatronik.Interfaces.IGraph)currentChart).GetSeriesCount());
        DataBase.AddValue("Characteristic", "Color", System.Drawing.ColorTranslator.ToWin32(chartColor));
        DataBase.AddValue("Characteristic", "LegendStyle", 3);
        if (currentChart.Data != null && currentChart.Data.Count > 0)
        {
          // Number of averaging points is 0.003 times the length of the last data series, so 5000
          // points give 15; nothing is written when Data is null or empty.
          DataBase.AddValue("Characteristic", "coAveragePoints", ((PointF[])currentChart.Data[currentChart.Data.Count - 1])
            .Length * 0.003);
        }
        DataBase.AddValue("Characteristic", "coGraphAdjustNK", false);
        DataBase.AddValue("Characteristic", "coDataReduction", false);
        // Reduction tolerance is taken from series 0 only.
        DataBase.AddValue("Characteristic", "coDataReductionTol", Calc_tolerance(((SYTARA.Mechatronik.Interfaces.IGraph)currentChart).GetData(0)));
        DataBase.AddValue("Characteristic", "coChartType", currentChart.ChartType);
        DataBase.AddValue("Characteristic", "coGraphAdjust", false);
        DataBase.AddValue("Characteristic", "coAverage", false);
        DataBase.AddValue("Characteristic", "coPeak", false);

        // Only the Psi(i) chart can be centred. minX and maxX start at 0, so the range found
        // always includes zero.
        if (currentChart.ChartTitle == "Psi(i)")
        {
          float minX = 0;
          float maxX = 0;
          if (currentChart.Data != null && currentChart.Data.Count > 0)
          {
            for (int j = 0; j < currentChart.Data.Count; j++)
            {
              PointF[] points = (PointF[])currentChart.Data[j];
              foreach (PointF p in points)
              {
                if (p.X < minX) minX = p.X;
                if (p.X > maxX) maxX = p.X;
              }
            }
          }
          // In "auto" mode the chart is centred when the X range is nearly symmetric: -2.01 and
          // 2.03 sum to 0.02, below 0.05, so coCenter is true. A range of exactly 0 to 0 gives
          // false.
          if (userSettings["defaultCentering"].ToString() == "auto")
          {
            if (minX != 0 || maxX != 0)
            {
              if (Math.Abs(minX + maxX) < 0.05)
              {
                DataBase.AddValue("Characteristic", "coCenter", true);
              }
              else
              {
                DataBase.AddValue("Characteristic", "coCenter", false);
              }
            }
            else
            {
              DataBase.AddValue("Characteristic", "coCenter", false);
            }
          }
          else if (userSettings["defaultCentering"].ToString() == "on" && (currentChart.Data.Count > 2))
          {
            DataBase.AddValue("Characteristic", "coCenter", true);
          }
          else
          {
            DataBase.AddValue("Characteristic", "coCenter", false);
          }
        }
        else
        {
          DataBase.AddValue("Characteristic", "coCenter", false);
        }
        // Only B(H) and Psi(i) are marked as part of the data sheet.
        if ((currentChart.ChartTitle == "B(H)") || (currentChart.ChartTitle == "Psi(i)"))
        {
          DataBase.AddValue("Characteristic", "PartOfDataSheet", true);
        }
        else
        {
          DataBase.AddValue("Characteristic", "PartOfDataSheet", false);
        }

        // The Characteristic row is inserted before its points are bulk-copied.
        DataBase.Insert("Characteristic");

        BulkCopyDataSeriesToDB(currentChart, charGuid);
      }
      userSettings.LoadData();
      // Auto-export runs only when ExportDataAutoSave parses as true; Convert.ToBoolean on a
      // string accepts "True" or "False" and throws on anything else.
      if (Convert.ToBoolean(userSettings["ExportDataAutoSave"].ToString()))
      {
        DataBase.ExportASCIIData(selectedNode as BaseTreeNode, false);
      }
      watch.Stop();
      Mechatronik.Interfaces.IMessageService messageService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.IMessageService), "MessageService") as Mechatronik.Interfaces.IMessageService;

      // The charCount check keeps the average, charPoints / charCount, from dividing by zero; 3
      // charts with 3000 counted points report 1000, with the elapsed time in seconds to two
      // decimals.
      if (messageService != null && charCount > 0)
        messageService.Add(Mechatronik.Interfaces.enumMessageTypes.Everything,
          String.Format(LocalText.getLocalString("String42"), charCount, charPoints / charCount) + " (" + (watch.ElapsedMilliseconds / 1000.0).ToString("0.00") + " sec)", "", "");
      Cursor.Current = Cursors.Default;

      // Restores the idle state: startMeasurement false, the button label set back, progress at
      // 100 and the status light on ready.
      mainForm.communicationModule.OnMeasurementComplete -= OnReadMeasurement;
      startMeasurement = false;
      startMeasuringButton.Text = LocalText.getLocalString("String44");
      if (statusbarService != null)
      {
        statusbarService.ProgressBarValue(100);
        statusbarService.SetAmpelReady();
      }
    }

    /// <summary>
    /// Returns the smaller coordinate of the last point, for example 0.5 for (0.5, 2.0); when X
    /// equals Y the X branch gives the same value. A null or empty array gives 1.
    /// </summary>
    private double Calc_tolerance(PointF[] nk)
    {
      double rough_tol = 1;
      if (nk != null && nk.Length > 0)
      {
        if (nk[nk.Length - 1].X > nk[nk.Length - 1].Y)
        {
          rough_tol = (double)nk[nk.Length - 1].Y / 1;
        }
        else
        {
          rough_tol = (double)nk[nk.Length - 1].X / 1;
        }
      }
      return rough_tol;
    }

    /// <summary>
    /// Writes every non-NaN point of every series as one Charts row in a single bulk copy. An error
    /// with number 220 is reported as ignorable and any other SqlException as an exception; other
    /// exception types are not caught.
    /// </summary>
    private void BulkCopyDataSeriesToDB(Mechatronik.Interfaces.IGraph sourceSeries, Guid characteristicGUID)
    {
      //Mit der Datenbank verbinden
      SqlConnection connection = new SqlConnection(DataBase.ConnectionString);
      // A freshly generated GUID as filter makes Fill return an empty table that still carries the
      // Charts column layout, which the added rows and the bulk copy then use.
      SqlCommand command = new SqlCommand("SELECT * FROM Charts WHERE [Charts].[ChartsGUID]=@id", connection);
      SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
      dataAdapter.SelectCommand.Parameters.AddWithValue("@id", Guid.NewGuid());
      DataSet dataSet = new DataSet();

      //fill the DataSet
      dataAdapter.Fill(dataSet);

      try
      {
        // pos runs on across all series and is not reset per series. Series 0 with points a, NaN,
        // b and series 1 with c give positions 0, 1 and 2, because a NaN point takes no position.
        int pos = 0;
        for (Int32 y = 0; y < sourceSeries.GetSeriesCount(); y++)
        {
          PointF[] series = sourceSeries.GetData(((UInt16)y));
          foreach (PointF p in series)
          {
            if (float.IsNaN(p.Y) == false)
            {
              // The value order must match the column order returned by SELECT * on Charts:
              // characteristic GUID, series index, position, false, X, Y.
              dataSet.Tables[0].Rows.Add(new object[] { characteristicGUID, y, pos, false, p.X, p.Y });
              pos++;
            }
          }
        }
        using (SqlConnection destinationConnection =
        new SqlConnection(DataBase.ConnectionString))
        {
          // The bulk copy opens its own connection from the connection string; FireTriggers makes
          // the table's insert triggers run for the copied rows.
          using (SqlBulkCopy bulkCopy =
              new SqlBulkCopy(DataBase.ConnectionString,
              SqlBulkCopyOptions.FireTriggers))
          {
            destinationConnection.Open();
            bulkCopy.DestinationTableName = "dbo.Charts";
            bulkCopy.WriteToServer(dataSet.Tables[0]);
          }
        }
      }
      catch (SqlException ex)
      {
        Mechatronik.Interfaces.IMessageService messageService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(Mechatronik.Interfaces.IMessageService), "MessageService") as Mechatronik.Interfaces.IMessageService;

        if (messageService != null)
        {
          if (ex.Number == 220)
          {
            messageService.Add(Mechatronik.Interfaces.enumMessageTypes.IgnorableException, LocalText.getLocalString("String43"), "", "");
          }
          else
          {
            messageService.Add(Mechatronik.Interfaces.enumMessageTypes.Exception, ex.Message, "", "");
          }
        }
      }
      // Closing the connection after Fill has already closed it has no further effect.
      connection.Close();
    }
    #endregion

    #region Helper Methods
    #region Feel Settings

    /// <summary>
    /// Keeps the start button at the panel's bottom edge: x is Location.X plus 30, y is the panel
    /// height minus 50, and the width is the panel width minus 60, so a 620-pixel panel gives a
    /// 560-pixel button.
    /// </summary>
    private void StepResponseModulePanel_SizeChanged(object sender, EventArgs e)
    {
      if (mainForm != null && mainForm.stepResponseModule != null)
      {
        Point location = mainForm.stepResponseModule.GetParametersDialog(false).Location;
        Size size = mainForm.stepResponseModule.GetParametersDialog(false).Size;

        startMeasuringButton.Location = new Point(Location.X + 30, this.Size.Height - 50);
        startMeasuringButton.Size = new Size(Width - 60, startMeasuringButton.Size.Height);
      }
    }
    #endregion


    /// <summary>
    /// Writes the module's current parameter values to the row of treeNode. Nothing is written when
    /// mainForm or its communication module is null. The slave check is restarted first.
    /// </summary>
    private void WriteDataToDatabase(TreeNode treeNode)
    {
      if (mainForm != null && mainForm.communicationModule != null)
      {
        mainForm.communicationModule.StartSlaveCheck();
        //Parameter in die Datenbank schreiben
        DataBase.ClearArrays();

        DataBase.AddValue("StepResponseModule", "Display", ((BaseTreeNode)treeNode).Text);
        DataBase.AddValue("StepResponseModule", "ChangeDate", ((BaseTreeNode)treeNode).ChangeDate);
        DataBase.AddValue("StepResponseModule", "SamplingInterval", mainForm.stepResponseModule.Dt);
        DataBase.AddValue("StepResponseModule", "MeasureTime", mainForm.stepResponseModule.MeasureTime);
        DataBase.AddValue("StepResponseModule", "MeasureTime2", mainForm.stepResponseModule.MeasureTime2);
        DataBase.AddValue("StepResponseModule", "Voltage", mainForm.stepResponseModule.U_max);
        DataBase.AddValue("StepResponseModule", "MaxCurrent", mainForm.stepResponseModule.I_max);
        DataBase.AddValue("StepResponseModule", "MeasuredResistance", mainForm.stepResponseModule.MeasuredResistance);
        DataBase.AddValue("StepResponseModule", "DiodenBlock", mainForm.stepResponseModule.useDiode);
        DataBase.AddValue("StepResponseModule", "SaturationCurrent", mainForm.stepResponseModule.I_s);
        DataBase.AddValue("StepResponseModule", "EmissionCoefficient", mainForm.stepResponseModule.N);
        DataBase.AddValue("StepResponseModule", "DiodenTemperatur", mainForm.stepResponseModule.U_T);
        DataBase.AddValue("StepResponseModule", "SeriesName", mainForm.stepResponseModule.seriesName);
        DataBase.AddValue("StepResponseModule", "SeriesNumber", (int)mainForm.stepResponseModule.pause_us);
        DataBase.AddValue("StepResponseModule", "CoilWindings", mainForm.stepResponseModule.CoilWindings);
        DataBase.AddValue("StepResponseModule", "SeriesUsed", mainForm.stepResponseModule.seriesUsed);
        DataBase.AddValue("StepResponseModule", "MeasuringChannel", mainForm.stepResponseModule.measuringChannels);
        DataBase.AddValue("StepResponseModule", "additionalMeasurementChannels", mainForm.stepResponseModule.AdditionalMeasurementChannels);

        // A node without children has no measurement yet, so its post-measurement change field is
        // stored as null instead of the module's current value.
        if (((BaseTreeNode)treeNode).Nodes.Count > 0) // if data are not measured yet then postMeasurementParameterChange have to stay null
        {
          DataBase.AddValue("StepResponseModule", "postMeasurementParameterChange", mainForm.stepResponseModule.PostMeasurementParameterChange);
        }
        else
        {
          DataBase.AddValue("StepResponseModule", "postMeasurementParameterChange", (string)null);
        }
        DataBase.Update("StepResponseModule", "StepResponseModuleGUID", ((BaseTreeNode)treeNode).DataBaseGUID);
      }
    }
    #endregion

    #region Token: Designer generated code

    /// <summary>
    /// Disposes designer components before the base panel.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the button from the resources, wires its Click and the panel's SizeChanged handler,
    /// and locks the panel against docking, floating, hiding, dragging and editing.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(
        typeof(StepResponseModulePanel));
      this.startMeasuringButton = new Nevron.UI.WinForm.Controls.NButton();
      this.SuspendLayout();
      // 
      // startMeasuringButton
      // 
      resources.ApplyResources(this.startMeasuringButton, "startMeasuringButton");
      this.startMeasuringButton.Name = "startMeasuringButton";
      this.startMeasuringButton.Click += new System.EventHandler(this.StartMeasuringButton_Click);
      // 
      // StepResponseModulePanel
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.startMeasuringButton);
      this.Permissions.AllowAutoHide = false;
      this.Permissions.AllowDock = false;
      this.Permissions.AllowDrag = false;
      this.Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
      this.Permissions.AllowFloat = false;
      this.Permissions.AllowHide = false;
      this.Permissions.AllowMaximize = false;
      this.Permissions.Editable = false;
      this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
      this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.PrefferedSize;
      this.SizeChanged += new System.EventHandler(this.StepResponseModulePanel_SizeChanged);
      this.ResumeLayout(false);
    }
    #endregion

  }
}
