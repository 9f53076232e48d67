/*
 * Defines a locked, non-dockable characteristic panel that only accepts DBCharacteristicTreeNode
 * tree nodes. InitializeComponent builds a chart beside a comment box, a data-sheet checkbox, an
 * axis-reset button, coordinate, center and close checkboxes and a color button, and wires each
 * control's Validated, Click or CheckedChanged event to its handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Nevron.UI.WinForm.Docking;
using RaldeVel.RAM;
using Nevron.UI.WinForm.Controls;
using Nevron.Chart.WinForm;
using Nevron.Chart;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Functions;
using Npgsql;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
	/// <summary>
	/// Characteristic panel for curves stored in the database.
	/// </summary>
	public class DBCharacteristicPanel : CharacteristicPanel
	{
		#region "Deklarationen"

		/// <summary>
		/// Stays null here, because InitializeComponent never assigns it, so Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Series colors are not assigned automatically, series cannot be dropped in, and the data
		/// cursor starts off.
		/// </summary>
		private SYTARA.Mechatronik.Controls.ChartControl chartControl1;
		private Nevron.UI.WinForm.Controls.NCheckBox partOfDataSheetCheckBox;
		private Nevron.UI.WinForm.Controls.NTextBox commentTextBox;
		private System.Windows.Forms.Label commentLabel;
		private Nevron.UI.WinForm.Controls.NButton resetAxisButton;
		private Nevron.UI.WinForm.Controls.NCheckBox showCoordinatesCheckBox;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Button colorButton;
		private Nevron.UI.WinForm.Controls.NCheckBox centerCheckBox;
		private Nevron.UI.WinForm.Controls.NCheckBox closeCheckBox;
		private System.Windows.Forms.Label colorLabel;

		#endregion

		#region "Procedures"

		protected override void setTabIndex()
		{
			// Tab index 5, where the database help panel sets 2 in its constructor.
			TabIndex = 5;
		}

		protected override bool MatchingTreeNode(TreeNode node)
		{
			// Only DBCharacteristicTreeNode and types derived from it match, since is also accepts
			// subclasses.
			return node is DBCharacteristicTreeNode;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on explicit disposal, not on the finalizer
			// path.
			if (disposing)
			{
				if (components != null)
				{
					// Designer components are released before the base panel disposes itself.
					components.Dispose();
				}
			}
			// Runs in both paths, after this panel's own cleanup.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBCharacteristicPanel));
			this.chartControl1 = new SYTARA.Mechatronik.Controls.ChartControl();
			this.partOfDataSheetCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
			this.commentTextBox = new Nevron.UI.WinForm.Controls.NTextBox();
			this.commentLabel = new System.Windows.Forms.Label();
			this.resetAxisButton = new Nevron.UI.WinForm.Controls.NButton();
			this.showCoordinatesCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.colorButton = new System.Windows.Forms.Button();
			this.centerCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
			this.closeCheckBox = new Nevron.UI.WinForm.Controls.NCheckBox();
			this.colorLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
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
			this.chartControl1.LegendPosition = Nevron.Chart.PredefinedLegendStyle.LegendOnRight;
			resources.ApplyResources(this.chartControl1, "chartControl1");
			this.chartControl1.Name = "chartControl1";
			this.chartControl1.XLabelText = "xLabel";
			this.chartControl1.YLabelText = "yLabel";
			// 
			// partOfDataSheetCheckBox
			// 
			resources.ApplyResources(this.partOfDataSheetCheckBox, "partOfDataSheetCheckBox");
			this.partOfDataSheetCheckBox.ButtonProperties.BorderOffset = 2;
			this.partOfDataSheetCheckBox.Name = "partOfDataSheetCheckBox";
			this.partOfDataSheetCheckBox.Validated += new System.EventHandler(this.PartOfDataSheetCheckBox_Validated);
			// 
			// commentTextBox
			// 
			resources.ApplyResources(this.commentTextBox, "commentTextBox");
			this.commentTextBox.Name = "commentTextBox";
			this.commentTextBox.Validated += new System.EventHandler(this.CommentTextBox_Validated);
			// 
			// commentLabel
			// 
			resources.ApplyResources(this.commentLabel, "commentLabel");
			this.commentLabel.Name = "commentLabel";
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
			// colorLabel
			// 
			resources.ApplyResources(this.colorLabel, "colorLabel");
			this.colorLabel.Name = "colorLabel";
			// 
			// DBCharacteristicPanel
			// 
			this.Controls.Add(this.showCoordinatesCheckBox);
			this.Controls.Add(this.colorButton);
			this.Controls.Add(this.resetAxisButton);
			this.Controls.Add(this.partOfDataSheetCheckBox);
			this.Controls.Add(this.commentTextBox);
			this.Controls.Add(this.commentLabel);
			this.Controls.Add(this.chartControl1);
			this.Controls.Add(this.centerCheckBox);
			this.Controls.Add(this.closeCheckBox);
			this.Controls.Add(this.colorLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "Kennlinienpanel";
			this.Permissions.AllowAutoHide = false;
			this.Permissions.AllowDock = false;
			this.Permissions.AllowDrag = false;
			this.Permissions.AllowedDockAreas = ((Nevron.UI.WinForm.Docking.DockAreaMask)(0));
			this.Permissions.AllowFloat = false;
			this.Permissions.AllowHide = false;
			this.Permissions.AllowMaximize = false;
			this.Permissions.Editable = false;
			this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
			this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.UseMinSize;
			this.SizeChanged += new System.EventHandler(this.CharacteristicPanel_SizeChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
