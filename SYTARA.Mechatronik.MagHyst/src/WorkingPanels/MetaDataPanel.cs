/*
 * Shows a two-column table of parameter/value metadata for the measurement selected in a tree
 * view, loads it from the Metadata table and writes it back. The constructor loads the known
 * parameter names, subscribes to the tree-view service's selection and insert events, nests the
 * table, add-row button and an HTML browser into the panel, and picks the browser text by the
 * user's language setting. When a measurement node is selected, the table is rebuilt from that
 * node's rows plus one empty row. Editing any cell sets dataChanged. Before the selection changes,
 * pending edits replace the node's stored rows and its data sheet name is cleared.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using Nevron.Chart;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.MagHyst.Properties;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    /// <summary>
    /// Working panel for editing the metadata of a measurement.
    /// </summary>
    public class MetaDataPanel : BaseWorkingPanel
    {
        /// <summary>
        /// Last tree node of one of the four measurement types accepted by either selection
        /// handler; other node types never overwrite it.
        /// </summary>
        BaseTreeNode selectedTreeNode;
        /// <summary>
        /// Set by the TextChanged handler of every row control and cleared only at the end of
        /// WriteDataToDatabase; it decides whether OnBeforeSelectionChanged saves.
        /// </summary>
        bool dataChanged;
        /// <summary>
        /// Rows of distinct parameter names used as dropdown items; stays null until a query
        /// returns at least one row, and an empty result keeps the previous rows.
        /// </summary>
        DataRowCollection dbParameterNames;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button addRowButton;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1;
        private WebBrowser webBrowser1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaDataPanel"/> class.
        /// </summary>
        public MetaDataPanel()
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            dataChanged = false;
            // Names are loaded before any dropdown is built so the first rows get their items.
            get_MetadataParameter();
            this.TabIndex = 10;

            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

            // Without the service the constructor returns before the controls are added to the
            // panel or the browser text is set, so the panel stays empty.
            if (treeViewService == null)
            {
                return;
            }
            treeViewService.OnSelectionChanged += new TreeViewServiceEventHandler(treeViewService_OnSelectionChanged);
            treeViewService.OnBeforeSelectionChanged += new TreeViewServiceEventHandler(treeViewService_OnBeforeSelectionChanged);
            treeViewService.OnInsert += new TreeViewServiceEventHandler(treeViewService_OnInsert);

            panel1.Controls.Add(tableLayoutPanel1);
            panel1.Controls.Add(addRowButton);
            flowLayoutPanel1.Controls.Add(panel1);
            flowLayoutPanel1.Controls.Add(webBrowser1);

            this.Controls.Add(flowLayoutPanel1);

            tableLayoutPanel1.Controls.Clear();
            string layoutString;

            // Any language value other than "de-DE" falls back to the English layout resource.
            UserSettingsStorage settings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
            settings.LoadData();

            if (settings["Language"].ToString() == "de-DE")
            {
                layoutString = Resources.MetaPanel_de;
            }
            else
            {
                layoutString = Resources.MetaPanel_en;
            }

            // Check if command line arguments contain --adminmode
            string[] arguments = Environment.GetCommandLineArgs();
            bool adminMode = false;
            foreach (String argument in arguments)
            {
                if (argument == "--adminmode")
                {
                    adminMode = true;
                    break;
                }
            }

            if (adminMode)
            {
                // Removing every "display: none;" from the HTML makes the elements hidden by that
                // style visible in admin mode.
                webBrowser1.DocumentText = layoutString.Replace( "display: none;", "");
            }
            else
            {
                webBrowser1.DocumentText = layoutString;
            }   

            
        }

        /// <summary>
        /// Builds an empty dropdown for a new row; its items are all known parameter names, and a
        /// null name list gives an empty list.
        /// </summary>
        private ComboBox getMetadataDropdownBox()
        {
            var result = new ComboBox();
            if (dbParameterNames != null)
            {
                foreach (DataRow row in dbParameterNames)
                {
                    result.Items.Add(row[0]);
                }
            }
            result.TextChanged += data_changed;
            result.TextChanged += delegate(object sender, EventArgs eventArgs) { updateDropDownValues(""); };
            return result;
        }
        void updateDropDownValues(string value){
        }

        private ComboBox getMetadataDropdownBox(string value)
        {
            var result = new ComboBox();
            foreach (DataRow row in dbParameterNames)
            {
                result.Items.Add(row[0]);
            }
            // FindStringExact returns -1 for a name not in the list, which leaves nothing
            // selected. The handlers are attached afterwards, so filling a loaded row does not set
            // dataChanged.
            result.SelectedIndex = result.FindStringExact(value);

            result.TextChanged += data_changed;
            result.TextChanged += delegate(object sender, EventArgs eventArgs) { updateDropDownValues(value); };

            return result;
        }

        private TextBox getMetadataTextBox()
        {
            var result = new TextBox();
            // Fixed width of 400 pixels for the value column.
            result.Width = 400;
            result.TextChanged += data_changed;
            return result;
        }

        private TextBox getMetadataTextBox(string value)
        {
            var result = new TextBox();
            result.Width = 400;
            // Text is set before the handler is attached so loading a saved value does not count
            // as an edit.
            result.Text = value;

            result.TextChanged += data_changed;
            return result;
        }


        /// <summary>
        /// Adds the metadata table row.
        /// Used when new node is added and newly filled
        /// </summary>
        void addMetadataTableRow()
        {
            tableLayoutPanel1.Hide();
            // raise the amounts of rows
            this.tableLayoutPanel1.RowCount++;
            this.tableLayoutPanel1.Controls.Add(this.getMetadataDropdownBox(), 0, this.tableLayoutPanel1.RowCount - 1);
            this.tableLayoutPanel1.Controls.Add(this.getMetadataTextBox(), 1, this.tableLayoutPanel1.RowCount - 1);
            tableLayoutPanel1.Show();
        }

        /// <summary>
        /// Adds the metadata table row.
        /// Used when the whole table is created
        /// </summary>
        void addMetadataTableRow(string DropDownValue, string textValue)
        {
            // Same row placement as the parameterless overload but filled with saved values and
            // without hiding the table.
            tableLayoutPanel1.RowCount++;
            this.tableLayoutPanel1.Controls.Add(this.getMetadataDropdownBox(DropDownValue), 0, this.tableLayoutPanel1.RowCount - 1);
            this.tableLayoutPanel1.Controls.Add(this.getMetadataTextBox(textValue), 1, this.tableLayoutPanel1.RowCount - 1);
        }

        void MetaDataPanel_Deactivated(object sender, Nevron.UI.WinForm.Docking.PanelEventArgs e)
        {
            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
        }

        /// <summary>
        /// Inserting a tree node adds one empty row to the current table.
        /// </summary>
        void treeViewService_OnInsert(object sender, TreeNode treeNode)
        {
            this.addMetadataTableRow();
        }

        void treeViewService_OnBeforeSelectionChanged(object sender, TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }
            // Only hysteresis and step-response nodes, plain or database-backed, are handled; any
            // other node returns without saving.
            if (!(treeNode is HysteresisModuleTreeNode) &&
                !(treeNode is StepResponseModuleTreeNode) &&
                !(treeNode is DBHysteresisModuleTreeNode) &&
                !(treeNode is DBStepResponseModuleTreeNode))

            {
                return;
            }
            selectedTreeNode = treeNode as BaseTreeNode;
            // Pending edits are written for the node and its data sheet name is cleared, in that
            // order, before the new node is shown.
            if (dataChanged)
            {
                this.WriteDataToDatabase(selectedTreeNode);
                this.unsetDatasheet();
            }
        }

        void treeViewService_OnSelectionChanged(object sender, TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }
            if (!(treeNode is HysteresisModuleTreeNode) &&
                !(treeNode is StepResponseModuleTreeNode) &&
                !(treeNode is DBHysteresisModuleTreeNode) &&
                !(treeNode is DBStepResponseModuleTreeNode))

            {
                return;
            }
            selectedTreeNode = treeNode as BaseTreeNode;

            // Names are reloaded so parameters saved for other measurements show up in the new
            // dropdowns.
            get_MetadataParameter();

            // Clear Rows
            tableLayoutPanel1.RowCount = 0;
            tableLayoutPanel1.Controls.Clear();

            #region Add rows and fill them with the saved data from Metadata Table

            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);

            string sqlQuery = "SELECT parameter,value FROM Metadata " +
                      "WHERE measurement_guid = @guid " +
                      "ORDER BY parameter ASC";
            SqlDataAdapter sda = new SqlDataAdapter(sqlQuery, connection);
            sda.SelectCommand.Parameters.AddWithValue("@guid", (treeNode as BaseTreeNode).DataBaseGUID.ToString());
            DataSet dSet = new DataSet();
            try
            {
                // Fill opens and closes the connection itself. On a SqlException the table keeps
                // whatever rows were added and still gets the empty row below.
                sda.Fill(dSet);

                string parameter;
                string value;

                foreach (DataRow row in dSet.Tables[0].Rows)
                {
                    // Column 0 is the parameter and column 1 the value, following the SELECT
                    // order.
                    parameter = row.ItemArray[0].ToString(); 
                    value     = row.ItemArray[1].ToString();
                    addMetadataTableRow(parameter, value);       
                }
            }
            catch (SqlException)
            {

            }

            #endregion

            // add empty row:
            this.addMetadataTableRow();
        }


        /// <summary>
        /// Writes the data into the database.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        void WriteDataToDatabase(TreeNode treeNode)
        {
            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);

            string sqlQuery = "";

            connection.Open();
            // All stored rows of the measurement are deleted first, then the current table is
            // inserted, so the table replaces the stored set.
            sqlQuery = "DELETE FROM Metadata WHERE measurement_guid=@guid";

            SqlCommand command = new SqlCommand(sqlQuery, connection);
            command.Parameters.AddWithValue("@guid", (treeNode as BaseTreeNode).DataBaseGUID.ToString());
            command.ExecuteNonQuery();
            
            // fill metadata
            for (int i = 0; i < tableLayoutPanel1.RowCount; ++i)
            {
                if (tableLayoutPanel1.GetControlFromPosition(1, i).Text.ToString() != "")
                {
                    // The INSERT has no column list and depends on the table's column order being
                    // guid, parameter, value.
                    command.CommandText = "INSERT INTO Metadata VALUES (@guid, @parameter, @value)";
                    // The command is reused from the DELETE, so its parameters are cleared before
                    // each insert.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@guid", (treeNode as BaseTreeNode).DataBaseGUID.ToString());
                    command.Parameters.AddWithValue("@parameter", tableLayoutPanel1.GetControlFromPosition(0, i).Text.ToString());
                    command.Parameters.AddWithValue("@value", tableLayoutPanel1.GetControlFromPosition(1, i).Text.ToString());
                    command.ExecuteNonQuery();
                    
                }
            }           


            connection.Close();
            // The flag is reset only after all statements ran; an exception before this line
            // leaves it set.
            dataChanged = false;
        }

        void unsetDatasheet()
        {
            SqlConnection connection = new SqlConnection(DataBase.ConnectionString);

            string sqlQuery = "";

            ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

            if (treeViewService == null)
            {
                return;
            }
            // The table is chosen by the type of the currently selected node; only the two
            // database-backed types are updated, others return before a connection is opened.
            if (treeViewService.Selected is DBStepResponseModuleTreeNode)
            {
                sqlQuery = "UPDATE StepResponseModule SET DataSheetName='' WHERE StepResponseModuleGUID=@guid";
            }
            else if (treeViewService.Selected is DBHysteresisModuleTreeNode)
            {
                sqlQuery = "UPDATE HysteresisModule SET DataSheetName='' WHERE HysteresisModuleGUID=@guid";
            }
            else
            {
                return;
            }

            connection.Open();

            SqlCommand command = new SqlCommand(sqlQuery, connection);
            command.Parameters.AddWithValue("@guid", (treeViewService.Selected as BaseTreeNode).DataBaseGUID.ToString());
            command.ExecuteNonQuery();

            connection.Close();

        }

        void addRowButton_Click(object sender, EventArgs e)
        {
            this.addMetadataTableRow();
        }

        void get_MetadataParameter()
        {
            string connectionString = DataBase.ConnectionString;
            // A null or empty connection string skips the query and leaves dbParameterNames
            // unchanged.
            if ((connectionString != null) && (connectionString != ""))
            {
                SqlConnection connection = new SqlConnection(connectionString);

                string sqlQuery = "SELECT DISTINCT parameter FROM Metadata " +
                          "ORDER BY parameter ASC";
                
                SqlDataAdapter sda = new SqlDataAdapter(sqlQuery, connection);
                DataSet dSet = new DataSet();
                try
                {
                    sda.Fill(dSet);
                    if (dSet.Tables[0].Rows.Count != 0)
                    {
                        dbParameterNames = dSet.Tables[0].Rows;
                    }
                    
                }
                catch (SqlException)
                {

                }
            }
        }

        void data_changed(object sender, EventArgs e)
        {
            dataChanged = true;
        }

        private void WebBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

            // The browser is resized to the rendered body's scroll size plus 30 pixels in height
            // and 10 in width, so its scroll bars are not needed.
            webBrowser1.Size = webBrowser1.Document.Body.ScrollRectangle.Size;
            webBrowser1.Height += 30;
            webBrowser1.Width += 10;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when called from Dispose() and when the designer created
            // it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls and applies their resources. The browser cannot navigate,
        /// accept drops, show its context menu, take shortcuts or scroll, so it only shows the text
        /// set in the constructor. The panel's permissions stop it from docking, floating, hiding,
        /// auto-hiding, maximizing or being dragged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetaDataPanel));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.addRowButton = new Button();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.panel1 = new Panel();
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // addRowButton
            // 
            resources.ApplyResources(this.addRowButton, "addRowButton");
            this.addRowButton.Name = "addRowButton";
            this.addRowButton.UseVisualStyleBackColor = true;
            this.addRowButton.Click += new EventHandler(this.addRowButton_Click);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Url = new Uri("", UriKind.Relative);
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.WebBrowser1_DocumentCompleted);
            // 
            // MetaDataPanel
            // 
            this.Permissions.AllowAutoHide = false;
            this.Permissions.AllowDock = false;
            this.Permissions.AllowDrag = false;
            this.Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
            this.Permissions.AllowFloat = false;
            this.Permissions.AllowHide = false;
            this.Permissions.AllowMaximize = false;
            this.Permissions.Editable = false;
            resources.ApplyResources(this, "$this");
            this.SizeInfo.PrefferedSize = new Size(620, 200);
            this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.Fill;
            this.ResumeLayout(false);
        }
    }
}
