/*
 * Shows one stored characteristic curve on a chart and keeps its per-characteristic settings
 * (comment, datasheet flag, color, legend style and the close, center and filter options) in step
 * with the database. Tree view service events drive the panel: a selection change reads the
 * Characteristic row, fills the controls, loads the series through CharacteristicManipulation and
 * draws them as one merged series. Control events write single columns back with the ClearArrays,
 * AddValue, Update sequence keyed by the selected node's DataBaseGUID, and most of them also blank
 * the parent module's DataSheetName. The close, center and filter boxes reload the chart by
 * calling the selection handler again. Almost every handler first asks MatchingTreeNode, which
 * subclasses can override, whether the node belongs to this panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using SYTARA.Mechatronik.MagHyst;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.Controls;
using Nevron.UI.WinForm.Controls;
using Nevron.Chart;
using RaldeVel.RAM;

/***********************************************************************************/
namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    /// <summary>
    /// Working panel for characteristic nodes; derived panels change which nodes it serves through
    /// MatchingTreeNode and setTabIndex.
    /// </summary>
    public class CharacteristicPanel : BaseWorkingPanel
    {
        #region members
        /// <summary>
        /// Taken from ObjectFactory in the constructor; the control handlers read its Selected node
        /// to find the record they write to.
        /// </summary>
        private ITreeViewService treeViewService;
        private Nevron.UI.WinForm.Controls.NWaitingBar nWaitingBar1;
        private Nevron.UI.WinForm.Controls.NCheckBox filterCheckBox;
        private Label colorLabel;
        private Nevron.UI.WinForm.Controls.NCheckBox centerCheckBox;
        private Nevron.UI.WinForm.Controls.NCheckBox closeCheckBox;
        private System.Windows.Forms.Button colorButton;
        private System.Windows.Forms.ColorDialog colorDialog;
        private ChartControl chartControl1;
        private Nevron.UI.WinForm.Controls.NCheckBox showCoordinatesCheckBox;
        private Nevron.UI.WinForm.Controls.NButton resetAxisButton;
        private Label commentLabel;
        private NTextBox commentTextBox;
        private NCheckBox partOfDataSheetCheckBox;
        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private IContainer components = null;
        #endregion

        #region constructors
        /// <summary>
        /// CharacteristicPanel
        /// </summary>
        public CharacteristicPanel()
        {
            InitializeComponent();
            // Virtual call made during construction, so an override runs before the subclass
            // constructor body.
            setTabIndex();

            this.BackColor = Color.WhiteSmoke;

            // If the service lookup fails, the constructor returns here, and none of the tree,
            // command bar or legend handlers are attached.
            treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            if (treeViewService == null)
                return;
            treeViewService.OnSelectionChanged += new TreeViewServiceEventHandler(TreeViewService_OnSelectionChanged);
            treeViewService.OnBeforeSelectionChanged += new TreeViewServiceEventHandler(TreeViewService_OnBeforeSelectionChanged);
            treeViewService.OnPrint += new TreeViewServiceEventHandler(TreeViewService_OnPrint);
            treeViewService.OnPrintPreview += new TreeViewServiceEventHandler(TreeViewService_OnPrintPreview);
            treeViewService.OnPageSetup += new TreeViewServiceEventHandler(TreeViewService_OnPageSetup);
            treeViewService.OnExportData += new TreeViewServiceEventHandler(treeViewService_OnExportData);
            treeViewService.OnExportXML += new TreeViewServiceEventHandler(treeViewService_OnExportXML);
            treeViewService.OnDelete += new TreeViewServiceEventHandler(TreeViewService_OnDelete);

            // The main form is resolved the same way; a failed lookup also skips attaching the
            // legend handler below.
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            if (mainForm == null)
                return;
            mainForm.CommandBarsManager.CommandClicked += new Nevron.UI.WinForm.Controls.CommandEventHandler(CommandBarsManager_CommandClicked);
            // Attached only after both lookups succeed; OnSelectionChanged detaches it briefly
            // while it restores a stored legend style.
            this.chartControl1.LegendPositionChanged += new LegendPositionChangedEvent(this.ChartControl1_LegendPositionChanged);
        }

        /***********************************************************************************/

        private void TreeViewService_OnDelete(object sender, TreeNode treeNode)
        {
            BaseTreeNode baseTreeNode = treeNode as BaseTreeNode;
            if (baseTreeNode == null)
                return;
            // Accepts both the plain and the DB characteristic node, unlike MatchingTreeNode,
            // which accepts only the plain one.
            if (baseTreeNode is CharacteristicTreeNode || baseTreeNode is DBCharacteristicTreeNode)
            {
                Cursor.Current = Cursors.WaitCursor;

                // Both deletes use the same node GUID, once as CharacteristicGUID in
                // Characteristic2 and once as ChartsGUID in Charts, with the GUID placed inside
                // the SQL text.
                DataBase.Delete("DELETE FROM Characteristic2 WHERE CharacteristicGUID = '" + baseTreeNode.DataBaseGUID.ToString() + "'");
                DataBase.Delete("DELETE FROM Charts WHERE [Charts].[ChartsGUID] = '" + baseTreeNode.DataBaseGUID.ToString() + "'");

                Cursor.Current = Cursors.Default;
            }
        }

        /***********************************************************************************/
        protected virtual void setTabIndex()
        {
            // Tab position for this panel; subclasses override it.
            TabIndex = 6;
        }

        /***********************************************************************************/
        private void treeViewService_OnExportData(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;

            // ASCII export runs only when the parent is a step response or hysteresis module
            // (plain or DB); both branches make the same call, and any other parent exports
            // nothing.
            if (treeNode.Parent is StepResponseModuleTreeNode || treeNode.Parent is DBStepResponseModuleTreeNode)
                DataBase.ExportASCIIData(treeNode as BaseTreeNode, true);
            else if (treeNode.Parent is HysteresisModuleTreeNode || treeNode.Parent is DBHysteresisModuleTreeNode)
                DataBase.ExportASCIIData(treeNode as BaseTreeNode, true);
        }

        /***********************************************************************************/
        private void treeViewService_OnExportXML(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;

            DataBase.ExportXMLData(treeNode as BaseTreeNode);
        }

        /***********************************************************************************/
        private void CommandBarsManager_CommandClicked(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // Reacts to every command of the main form's command bar, not to one particular
            // command, and then saves the comment and datasheet flag of the selected node.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;
            // Same ClearArrays, AddValue, Update sequence that every writer in this panel uses,
            // with the key column and GUID passed to Update.
            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "PartOfDataSheet", partOfDataSheetCheckBox.Checked);
            DataBase.AddValue("Characteristic", "Comment", commentTextBox.Text);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
        }

        /***********************************************************************************/
        private void TreeViewService_OnPrint(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;
            // Print, page setup and preview act on the chart control only.
            chartControl1.ShowPrintDialog();
        }

        /***********************************************************************************/
        private void TreeViewService_OnPageSetup(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;
            chartControl1.ShowPageSetupDialog();
        }

        /***********************************************************************************/
        private void TreeViewService_OnPrintPreview(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;
            chartControl1.ShowPrintPreviewDialog();
        }

        /***********************************************************************************/
        private void TreeViewService_OnColorChanged(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;

            DataBase.ClearArrays();
            // Stored as a Win32 color integer with blue in the high byte; pure red (255, 0, 0)
            // becomes 255. OnSelectionChanged reads it back with FromWin32.
            DataBase.AddValue("CommonInfo", "Color", ColorTranslator.ToWin32(this.colorButton.BackColor));
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeNode as BaseTreeNode).DataBaseGUID);
        }


        /***********************************************************************************/
        /** 
         * TreeViewService functions
         */

        private void TreeViewService_OnBeforeSelectionChanged(object sender, TreeNode treeNode)
        {
            // Saves the comment and flag under the node being left, before OnSelectionChanged
            // refills the controls for the new node.
            if (!MatchingTreeNode(treeNode))
                return;

            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "PartOfDataSheet", partOfDataSheetCheckBox.Checked);
            DataBase.AddValue("Characteristic", "Comment", commentTextBox.Text);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeNode as BaseTreeNode).DataBaseGUID);
        }

        /***********************************************************************************/
        private void TreeViewService_OnSelectionChanged(object sender, TreeNode treeNode)
        {
            if (!MatchingTreeNode(treeNode))
                return;

            // Row of the Characteristic table for this node; a null row leaves the controls at
            // their previous values.
            DataRow row = DataBase.ReadRow("Characteristic", (treeNode as BaseTreeNode).DataBaseGUID);

            // Suspend events from the available controls.
            commentTextBox.Validated -= new System.EventHandler(this.CommentTextBox_Validated);
            partOfDataSheetCheckBox.Validated -= new System.EventHandler(this.PartOfDataSheetCheckBox_Validated);
            closeCheckBox.CheckedChanged -= new System.EventHandler(this.CloseCheckBox_CheckedChanged);
            centerCheckBox.CheckedChanged -= new System.EventHandler(this.CenterCheckBox_CheckedChanged);
            filterCheckBox.CheckedChanged -= new System.EventHandler(this.FilterCheckBox_CheckedChanged);

            // The handlers were detached above because setting these controls from the row would
            // otherwise save the same values back. For the close, center and filter boxes it would
            // also reload the panel from inside this load.
            if (row != null)
            {
                // Comment and PartOfDataSheet are converted without a DBNull check, while the
                // three option columns fall back to false when DBNull.
                commentTextBox.Text = (row["Comment"]).ToString();
                partOfDataSheetCheckBox.Checked = Convert.ToBoolean(row["PartOfDataSheet"]);
                centerCheckBox.Checked = (row["coCenter"] != System.DBNull.Value ? Convert.ToBoolean(row["coCenter"]) : false);
                closeCheckBox.Checked = (row["coGraphAdjust"] != System.DBNull.Value ? Convert.ToBoolean(row["coGraphAdjust"]) : false);
                filterCheckBox.Checked = (row["coFilter"] != System.DBNull.Value ? Convert.ToBoolean(row["coFilter"]) : false);
            }
            // Enable the events again.
            commentTextBox.Validated += new System.EventHandler(this.CommentTextBox_Validated);
            partOfDataSheetCheckBox.Validated += new System.EventHandler(this.PartOfDataSheetCheckBox_Validated);
            closeCheckBox.CheckedChanged += new System.EventHandler(this.CloseCheckBox_CheckedChanged);
            centerCheckBox.CheckedChanged += new System.EventHandler(this.CenterCheckBox_CheckedChanged);
            filterCheckBox.CheckedChanged += new System.EventHandler(this.FilterCheckBox_CheckedChanged);
            
            // Filter option is shown only for a node whose text is exactly "B(H)".
            if (treeNode.Text == "B(H)")
            {
                filterCheckBox.Visible = true;
            }
            else
            {
                filterCheckBox.Visible = false;
            }
            
            // Builds the series from the node and the row just read; the reload from the option
            // boxes goes through here, so it sees their newly saved values.
            CharacteristicManipulation characteristicManipulation = new CharacteristicManipulation(treeNode, row);
          
            SeriesCollection seriesCollection;
            characteristicManipulation.LoadCalcCharacteristicFromDatabase(out seriesCollection);

            // Cleared before the check below, so when no series come back the chart stays empty
            // and legend, title and color are left as they were.
            chartControl1.SeriesCollection.Clear();

            if (seriesCollection != null && seriesCollection.Count > 0)
            {
                Series mergedSeries;
                List<double> xMergedSeries = new List<double>();
                List<double> yMergedSeries = new List<double>();

                // The first series is reused as the container: its X and Y are replaced by the
                // points of all series in order. Two series of 3 and 4 points give one series of
                // 7.
                mergedSeries = seriesCollection[0];
                
                    for (int i = 0; i < seriesCollection.Count; i++)
                {
                    xMergedSeries.AddRange(seriesCollection[i].X);
                    yMergedSeries.AddRange(seriesCollection[i].Y);
                }

                // For a hysteresis chart under a hysteresis module, the first point of the second
                // series is appended at the end. With series A,B and C,D the result is A,B,C,D,C.
                // This requires a second series with at least one point.
                if (row["coChartType"].ToString() == "Hysteresis")
                {
                    if(treeNode.Parent is HysteresisModuleTreeNode || treeNode.Parent is DBHysteresisModuleTreeNode)
                    { 
                        xMergedSeries.Add(seriesCollection[1].X[0]);
                        yMergedSeries.Add(seriesCollection[1].Y[0]);
                    }
                }

                mergedSeries.X = xMergedSeries;
                mergedSeries.Y = yMergedSeries;

                chartControl1.SeriesCollection.Add(mergedSeries);
                // An empty LegendStyle uses the same enum value 3 that the designer sets.
                if (row["LegendStyle"].ToString() == "")
                {
                    chartControl1.LegendPosition = (PredefinedLegendStyle)3;
                }
                else
                {
                    // Parses the stored enum name. The handler is detached while the position is
                    // set, so loading does not save it back or clear the datasheet path.
                    PredefinedLegendStyle legendStyle = (PredefinedLegendStyle)Enum.Parse(typeof(PredefinedLegendStyle), row["LegendStyle"].ToString());
                    chartControl1.LegendPositionChanged -= new LegendPositionChangedEvent(this.ChartControl1_LegendPositionChanged);
                    chartControl1.LegendPosition = legendStyle;
                    chartControl1.LegendPositionChanged += new LegendPositionChangedEvent(this.ChartControl1_LegendPositionChanged);
                }
                // Legend is hidden after every load, whatever position was restored.
                chartControl1.Legend.Visible = false;

                chartControl1.HeaderText = seriesCollection.Title;
                // With no stored color, black is shown. The dialog is kept equal to the button, so
                // ColorButton_Click starts from the color on display.
                if (row["Color"] is DBNull)
                {
                    colorButton.BackColor = Color.Black;
                    colorDialog.Color = Color.Black;
                }
                else
                {
                    colorButton.BackColor = ColorTranslator.FromWin32(Convert.ToInt32(row["Color"]));
                    colorDialog.Color = colorButton.BackColor;

                }
            }
        }

        /***********************************************************************************/
        protected void CharacteristicPanel_SizeChanged(object sender, System.EventArgs e)
        {
            // Layout is done only while a matching node is selected.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            chartControl1.Location = new Point(10, 10);
            // Chart keeps a 10 px margin and leaves 50 px at the bottom for the control row. An
            // 800 x 600 panel gives a 780 x 540 chart at (10, 10) and the row at y = 565.
            chartControl1.Size = new Size(Size.Width - 20, Size.Height - 60);

            // Coordinates box and reset button sit at the top right inside the chart area, placed
            // right to left.
            showCoordinatesCheckBox.Location = new Point(Size.Width - showCoordinatesCheckBox.Size.Width - 60, 36);
            resetAxisButton.Location = new Point(showCoordinatesCheckBox.Location.X - resetAxisButton.Size.Width - 10, 33);
            
            // Bottom row runs left to right, each control placed after the previous one's width
            // plus a gap, so a resized or hidden control still takes its width.
            centerCheckBox.Location = new Point(10, Size.Height - 35);
            closeCheckBox.Location = new Point(centerCheckBox.Location.X + centerCheckBox.Size.Width + 10, Size.Height - 35);
            partOfDataSheetCheckBox.Location = new Point(closeCheckBox.Location.X + closeCheckBox.Size.Width + 10, Size.Height - 35);
            filterCheckBox.Location = new Point(partOfDataSheetCheckBox.Location.X + partOfDataSheetCheckBox.Size.Width + 10, Size.Height - 35);
            colorLabel.Location = new Point(filterCheckBox.Location.X + filterCheckBox.Size.Width + 30, Size.Height - 35);
            colorButton.Location = new Point(colorLabel.Location.X + colorLabel.Size.Width + 3, Size.Height - 36);
            commentLabel.Location = new Point(colorButton.Location.X + colorButton.Size.Width + 15, Size.Height - 35);
            commentTextBox.Location = new Point(commentLabel.Location.X + commentLabel.Size.Width + 10, Size.Height - 35);
            // Comment box stretches to 10 px before the panel's right edge.
            commentTextBox.Size = new Size(Size.Width - commentTextBox.Location.X - 10, commentTextBox.Size.Height);
        }

        /***********************************************************************************/
        protected void PartOfDataSheetCheckBox_Validated(object sender, System.EventArgs e)
        {
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            DataBase.ClearArrays();
            // Saves only the flag, then blanks the module's datasheet name.
            DataBase.AddValue("Characteristic", "partOfDataSheet", partOfDataSheetCheckBox.Checked);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
            // Clear the datasheet path.
            ClearDatasheetPath();
        }

        /***********************************************************************************/
        protected void CommentTextBox_Validated(object sender, System.EventArgs e)
        {
            // Runs when the comment box loses focus after validation; OnSelectionChanged detaches
            // it while it fills the box.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "Comment", commentTextBox.Text);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
            // Clear the datasheet path.
            ClearDatasheetPath();
        }

        /***********************************************************************************/
        private void ClearDatasheetPath()
        {
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            DataBase.ClearArrays();
            // Only DB module parents have their DataSheetName blanked; plain module parents and
            // other parents are left untouched.
            if (treeViewService.Selected.Parent is DBStepResponseModuleTreeNode)
            {
                DataBase.AddValue("StepResponseModule", "DataSheetName", "");
                DataBase.Update("StepResponseModule", "StepResponseModuleGUID", (treeViewService.Selected.Parent as BaseTreeNode).DataBaseGUID);
            }
            else if (treeViewService.Selected.Parent is DBHysteresisModuleTreeNode)
            {
                DataBase.AddValue("HysteresisModule", "DataSheetName", "");
                DataBase.Update("HysteresisModule", "HysteresisModuleGUID", (treeViewService.Selected.Parent as BaseTreeNode).DataBaseGUID);
            }
        }

        /***********************************************************************************/
        private void ChartControl1_LegendPositionChanged(object sender, PredefinedLegendStyle legendStyle)
        {
            // Fires when the user moves the legend; restores during loading are kept out by
            // detaching this handler.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            // Store the current legend style.
            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "LegendStyle", legendStyle.ToString());
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
            // Clear the datasheet path.
            ClearDatasheetPath();
        }

        /***********************************************************************************/
        protected void ResetAxisButton_Click(object sender, System.EventArgs e)
        {
            if (!MatchingTreeNode(treeViewService.Selected))
                return;
            // View-only action; nothing is stored.
            this.chartControl1.ResetAxis(); 
        }

        /***********************************************************************************/
        protected void ShowCoordinatesCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!MatchingTreeNode(treeViewService.Selected))
                return;
            // Data cursor state is not saved and stays as it is across selections.
            chartControl1.EnableDataCursor = showCoordinatesCheckBox.Checked;
        }

        /***********************************************************************************/
        protected void ColorButton_Click(object sender, System.EventArgs e)
        {
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            // The loop and the save below run whether or not the dialog was confirmed, using the
            // dialog's current color for every series.
            if (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.colorButton.BackColor = this.colorDialog.Color;
            }
            for (int seriesIndex = 0; seriesIndex < this.chartControl1.SeriesCollection.Count; seriesIndex++)
            {
                this.chartControl1.SeriesCollection[seriesIndex].Color = colorDialog.Color;
            }
            chartControl1.Update();

            // Calls the color handler directly, as it is not attached to any tree event, to store
            // the button color for the selected node.
            TreeViewService_OnColorChanged(null, treeViewService.Selected);
        }
        /***********************************************************************************/
        protected void CloseCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Saves coGraphAdjust, blanks the datasheet name and reloads the chart. The reload
            // detaches this handler while it sets the box, so it does not call itself again.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "coGraphAdjust", closeCheckBox.Checked);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
            // Clear the datasheet path.
            ClearDatasheetPath();
            // Load the panel again.
            TreeViewService_OnSelectionChanged(sender, treeViewService.Selected);
        }

        /***********************************************************************************/
        protected void CenterCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Same save and reload sequence as the close box, for the coCenter column.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "coCenter", centerCheckBox.Checked);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
            // Clear the datasheet path.
            ClearDatasheetPath();
            // Load the panel again.
            TreeViewService_OnSelectionChanged(sender, treeViewService.Selected);
        }
        /***********************************************************************************/
        private void FilterCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Same save and reload sequence for coFilter; the box is visible only for "B(H)"
            // nodes.
            if (!MatchingTreeNode(treeViewService.Selected))
                return;

            DataBase.ClearArrays();
            DataBase.AddValue("Characteristic", "coFilter", filterCheckBox.Checked);
            DataBase.Update("Characteristic", "CharacteristicGUID", (treeViewService.Selected as BaseTreeNode).DataBaseGUID);
            // Clear the datasheet path.
            ClearDatasheetPath();
            // Load the panel again.
            TreeViewService_OnSelectionChanged(sender, treeViewService.Selected);
        }
        #endregion

        /***********************************************************************************/
        #region protected
        /**
         * Checks if the TreeNode was added by this panel.
         */
        protected virtual bool MatchingTreeNode(TreeNode node)
        {
            // Only the plain CharacteristicTreeNode matches here, so DB characteristic nodes are
            // ignored unless a subclass overrides this.
            return node is CharacteristicTreeNode;
        }

        /***********************************************************************************/
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only when called from Dispose(), not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Forms generated
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CharacteristicPanel));
            this.commentLabel = new System.Windows.Forms.Label();
            this.commentTextBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.partOfDataSheetCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.resetAxisButton = new Nevron.UI.WinForm.Controls.NButton();
            this.showCoordinatesCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.colorButton = new System.Windows.Forms.Button();
            this.chartControl1 = new SYTARA.Mechatronik.Controls.ChartControl();
            this.centerCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.closeCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.filterCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.colorLabel = new System.Windows.Forms.Label();
            this.nWaitingBar1 = new Nevron.UI.WinForm.Controls.NWaitingBar();
            this.SuspendLayout();
            // 
            // commentLabel
            // 
            resources.ApplyResources(this.commentLabel, "commentLabel");
            this.commentLabel.Name = "commentLabel";
            // 
            // commentTextBox
            // 
            resources.ApplyResources(this.commentTextBox, "commentTextBox");
            this.commentTextBox.Name = "commentTextBox";
            this.commentTextBox.Validated += new System.EventHandler(this.CommentTextBox_Validated);
            // 
            // partOfDataSheetCheckBox
            // 
            resources.ApplyResources(this.partOfDataSheetCheckBox, "partOfDataSheetCheckBox");
            this.partOfDataSheetCheckBox.ButtonProperties.BorderOffset = 2;
            this.partOfDataSheetCheckBox.Name = "partOfDataSheetCheckBox";
            this.partOfDataSheetCheckBox.Validated += new System.EventHandler(this.PartOfDataSheetCheckBox_Validated);
            // 
            // resetAxisButton
            // 
            resources.ApplyResources(this.resetAxisButton, "resetAxisButton");
            this.resetAxisButton.Name = "resetAxisButton";
            this.resetAxisButton.Click += new System.EventHandler(this.ResetAxisButton_Click);
            // 
            // showCoordinatesCheckBox
            // 
            resources.ApplyResources(this.showCoordinatesCheckBox, "showCoordinatesCheckBox");
            this.showCoordinatesCheckBox.ButtonProperties.BorderOffset = 2;
            this.showCoordinatesCheckBox.Name = "showCoordinatesCheckBox";
            this.showCoordinatesCheckBox.CheckedChanged += new System.EventHandler(this.ShowCoordinatesCheckBox_CheckedChanged);
            // 
            // colorButton
            // 
            resources.ApplyResources(this.colorButton, "colorButton");
            this.colorButton.Name = "colorButton";
            this.colorButton.UseVisualStyleBackColor = false;
            this.colorButton.Click += new System.EventHandler(this.ColorButton_Click);
            // 
            // chartControl1
            // 
            this.chartControl1.AllowSeriesDrop = false;
            this.chartControl1.AutoSeriesColor = false;
            this.chartControl1.BackgroundColorFrom = System.Drawing.Color.WhiteSmoke;
            this.chartControl1.BackgroundColorTo = System.Drawing.Color.White;
            this.chartControl1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.chartControl1.EnableDataCursor = false;
            this.chartControl1.HeaderText = "Kennlinie";
            this.chartControl1.LegendPosition = ((Nevron.Chart.PredefinedLegendStyle)(3));
            resources.ApplyResources(this.chartControl1, "chartControl1");
            this.chartControl1.Name = "chartControl1";
            this.chartControl1.XLabelText = "xLabel";
            this.chartControl1.YLabelText = "yLabel";
            // 
            // centerCheckBox
            // 
            resources.ApplyResources(this.centerCheckBox, "centerCheckBox");
            this.centerCheckBox.ButtonProperties.BorderOffset = 2;
            this.centerCheckBox.Name = "centerCheckBox";
            this.centerCheckBox.CheckedChanged += new System.EventHandler(this.CenterCheckBox_CheckedChanged);
            // 
            // closeCheckBox
            // 
            resources.ApplyResources(this.closeCheckBox, "closeCheckBox");
            this.closeCheckBox.ButtonProperties.BorderOffset = 2;
            this.closeCheckBox.Name = "closeCheckBox";
            this.closeCheckBox.CheckedChanged += new System.EventHandler(this.CloseCheckBox_CheckedChanged);
            // 
            // filterCheckBox
            // 
            this.filterCheckBox.ButtonProperties.BorderOffset = 2;
            resources.ApplyResources(this.filterCheckBox, "filterCheckBox");
            this.filterCheckBox.Name = "filterCheckBox";
            this.filterCheckBox.CheckedChanged += new System.EventHandler(this.FilterCheckBox_CheckedChanged);
            // 
            // colorLabel
            // 
            resources.ApplyResources(this.colorLabel, "colorLabel");
            this.colorLabel.Name = "colorLabel";
            // 
            // nWaitingBar1
            // 
            resources.ApplyResources(this.nWaitingBar1, "nWaitingBar1");
            this.nWaitingBar1.Name = "nWaitingBar1";
            // 
            // CharacteristicPanel
            // 
            this.Controls.Add(this.partOfDataSheetCheckBox);
            this.Controls.Add(this.colorButton);
            this.Controls.Add(this.commentTextBox);
            this.Controls.Add(this.commentLabel);
            this.Controls.Add(this.showCoordinatesCheckBox);
            this.Controls.Add(this.resetAxisButton);
            this.Controls.Add(this.chartControl1);
            this.Controls.Add(this.centerCheckBox);
            this.Controls.Add(this.closeCheckBox);
            this.Controls.Add(this.filterCheckBox);
            this.Controls.Add(this.colorLabel);
            resources.ApplyResources(this, "$this");
            this.FloatingSize = new System.Drawing.Size(800, 800);
            this.Permissions.AllowAutoHide = false;
            this.Permissions.AllowDock = false;
            this.Permissions.AllowDrag = false;
            this.Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
            this.Permissions.AllowFloat = false;
            this.Permissions.AllowHide = false;
            this.Permissions.AllowMaximize = false;
            this.Permissions.Editable = false;
            this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
            this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.RegisterWidthFirst;
            this.SizeChanged += new System.EventHandler(this.CharacteristicPanel_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
