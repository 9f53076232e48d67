/*
 * Hosts a chart in a tool window with a menu bar of four commands: keep the window on top,
 * automatic series colours, hiding curve 0 and showing only the first quadrant. Each command's
 * Checked flag is the state, and the handlers copy it to the form, to the chart and to the
 * command's image. The Load handler restores the colour and curve-0 flags from the user settings
 * store, and the curve-0 handler writes its flag back.
 */
using Nevron.Chart;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.MagHyst
{
	public class CharacteristicToolForm : NForm
	{
		// members
		UserSettingsStorage		userSettings;

		// controls

		private NCommandBarsManager nCommandBarsManager1;
		private NMenuBar nMenuBar1;
		private ChartControl chartControl1;
		private System.Windows.Forms.ImageList imageList1;
		private NCommand nCommandRotateColors;
		private NCommand nCommandHideCurve0;
		private NCommand nCommandQuadrant1;
		public NCommand nCommandForeground;
		private System.ComponentModel.IContainer components;

		public CharacteristicToolForm()
		{
			// The same store is read in the Load handler and rewritten by the curve-0 handler.
			userSettings	= new UserSettingsStorage( "IMG", "MagHyst modular", "maghyst.user.settings");
			InitializeComponent();
			// Print and other child dialogs of the chart would open beneath a top-most form, so
			// top-most is dropped before them and restored afterwards from the toggle.
			this.chartControl1.OnBeforeChildDialog += new ChartControlEventHandler( chartControl1_OnBeforePrintDialog );
			this.chartControl1.OnAfterChildDialog += new ChartControlEventHandler( chartControl1_OnAfterPrintDialog );
			this.chartControl1.BringToFront();
		}

		private void chartControl1_OnAfterPrintDialog( ChartControl sender )
		{
			// Restores whatever the toggle holds, so a window the user had taken off top-most
			// stays that way after the dialog closes.
			TopMostWindow ( nCommandForeground.Checked );
		}

		private void chartControl1_OnBeforePrintDialog( ChartControl sender )
		{
			TopMostWindow( false );
		}

		private void nCommandForeground_Click(object sender, CommandEventArgs e)
		{
			// The flag is flipped first, because TopMostWindow is passed the new value.
			nCommandForeground.Checked = !nCommandForeground.Checked;
			TopMostWindow ( nCommandForeground.Checked );
		}

		private void nCommandRotateColors_Click(object sender, CommandEventArgs e)
		{
			nCommandRotateColors.Checked = !nCommandRotateColors.Checked;
			chartControl1.AutoSeriesColor = nCommandRotateColors.Checked;
			// Images 2 and 3 must match the mapping in the Load handler, or the icon would
			// disagree with the state after a restart.
			if( nCommandRotateColors.Checked )
				nCommandRotateColors.Properties.ImageIndex = 2;
			else
				nCommandRotateColors.Properties.ImageIndex = 3;
		}

		/// <summary>
		/// Keeps the toggle image in step with the window state: image 1 when on top, image 0
		/// otherwise.
		/// </summary>
		private void TopMostWindow( bool topMost )
		{
			if( topMost )
				this.nCommandForeground.Properties.ImageIndex = 1;
			else
				this.nCommandForeground.Properties.ImageIndex = 0;
			base.TopMost = topMost;
		}

		private void CharacteristicToolForm_Load(object sender, System.EventArgs e)
		{
			// Syncs the toggle with TopMost, which the designer sets to true.
			this.nCommandForeground.Checked = this.TopMost;
			// This repeats the image choice in TopMostWindow but leaves TopMost unchanged.
			if( this.nCommandForeground.Checked )
				this.nCommandForeground.Properties.ImageIndex = 1;
			else
				this.nCommandForeground.Properties.ImageIndex = 0;

			// The stored HideCurve0 value is the inverse of the command's checked state. Both keys
			// must exist, because a missing one makes the indexer return null.
			this.nCommandHideCurve0.Checked		= !Convert.ToBoolean( userSettings[ "HideCurve0" ].ToString() );
			// Convert.ToBoolean on a string accepts only "True" or "False", ignoring case and
			// surrounding white space, and throws FormatException on any other text.
			this.nCommandRotateColors.Checked	= Convert.ToBoolean( userSettings[ "AutoColor" ].ToString() );
			// The designer copied Checked into the chart before this setting was read, so the
			// loaded value has to be applied again here.
			this.chartControl1.AutoSeriesColor	= this.nCommandRotateColors.Checked;

			// Checked uses image 2 and unchecked uses image 3.
			if( this.nCommandRotateColors.Checked )
				this.nCommandRotateColors.Properties.ImageIndex = 2;
			else
				this.nCommandRotateColors.Properties.ImageIndex = 3;
		}

		private void chartControl1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void nCommandHideCurve0_Click(object sender, CommandEventArgs e)
		{
			// The state is flipped first and then saved inverted, to match the load handler.
			this.nCommandHideCurve0.Checked = !this.nCommandHideCurve0.Checked;
			// The store is reloaded before the key is set and saved, so the change is applied to
			// its freshly loaded contents.
			userSettings.LoadData();
			userSettings.Add( "HideCurve0", !this.nCommandHideCurve0.Checked );
			userSettings.Save();
			// The chart gets the checked state, not the inverted value that was stored.
			chartControl1.updateHideCurve0Display( this.nCommandHideCurve0.Checked );
		}

		private void nCommandQuadrant1_Click(object sender, CommandEventArgs e)
		{
			// The check mark takes the chart's returned state instead of being toggled here.
			this.nCommandQuadrant1.Checked = this.chartControl1.ShowFirstQuadrantOnly();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				// The container holds the image list and the command bars manager, which were both
				// created with it, so disposing it releases them.
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CharacteristicToolForm));
			this.nCommandBarsManager1 = new Nevron.UI.WinForm.Controls.NCommandBarsManager(this.components);
			this.nMenuBar1 = new Nevron.UI.WinForm.Controls.NMenuBar();
			this.nCommandForeground = new Nevron.UI.WinForm.Controls.NCommand();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.nCommandRotateColors = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCommandHideCurve0 = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCommandQuadrant1 = new Nevron.UI.WinForm.Controls.NCommand();
			this.chartControl1 = new SYTARA.Mechatronik.Controls.ChartControl();
			((System.ComponentModel.ISupportInitialize)(this.nCommandBarsManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// nCommandBarsManager1
			// 
			this.nCommandBarsManager1.AllowCustomize = false;
			this.nCommandBarsManager1.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Default;
			this.nCommandBarsManager1.ParentControl = this;
			this.nCommandBarsManager1.Toolbars.Add(this.nMenuBar1);
			// 
			// nMenuBar1
			// 
			this.nMenuBar1.AllowDelete = false;
			this.nMenuBar1.AllowHide = false;
			this.nMenuBar1.AllowRename = false;
			this.nMenuBar1.AllowReset = false;
			this.nMenuBar1.AutoDropDownDelay = false;
			this.nMenuBar1.BackgroundType = Nevron.UI.WinForm.Controls.BackgroundType.None;
			this.nMenuBar1.CanDock = false;
			this.nMenuBar1.CanDockBottom = false;
			this.nMenuBar1.CanDockLeft = false;
			this.nMenuBar1.CanDockRight = false;
			this.nMenuBar1.CanDockTop = false;
			this.nMenuBar1.CanFloat = false;
			this.nMenuBar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandForeground,
            this.nCommandRotateColors,
            this.nCommandHideCurve0,
            this.nCommandQuadrant1});
			this.nMenuBar1.DefaultCommandStyle = Nevron.UI.WinForm.Controls.CommandStyle.Dropdown;
			this.nMenuBar1.DefaultLocation = new System.Drawing.Point(0, 0);
			this.nMenuBar1.HasPendantCommand = false;
			this.nMenuBar1.ImageList = this.imageList1;
			this.nMenuBar1.MdiEnabled = false;
			this.nMenuBar1.Moveable = false;
			this.nMenuBar1.Name = "nMenuBar1";
			this.nMenuBar1.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Default;
			this.nMenuBar1.PrefferedRowIndex = 0;
			this.nMenuBar1.RowIndex = 0;
			this.nMenuBar1.ShowTooltips = false;
			resources.ApplyResources(this.nMenuBar1, "nMenuBar1");
			// 
			// nCommandForeground
			// 
			this.nCommandForeground.Properties.ImageIndex = 1;
			this.nCommandForeground.Properties.ImageList = this.imageList1;
			this.nCommandForeground.Properties.MenuOptions.DisplayTooltips = true;
			this.nCommandForeground.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Bitmap;
			this.nCommandForeground.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Image;
			this.nCommandForeground.Properties.Text = resources.GetString("resource.Text1");
			this.nCommandForeground.Properties.TooltipText = resources.GetString("resource.TooltipText1");
			this.nCommandForeground.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandForeground_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "UnLock.png");
			this.imageList1.Images.SetKeyName(1, "Lock.png");
			this.imageList1.Images.SetKeyName(2, "color_fix.png");
			this.imageList1.Images.SetKeyName(3, "color_rotate.png");
			// 
			// nCommandRotateColors
			// 
			this.nCommandRotateColors.Properties.ImageIndex = 3;
			this.nCommandRotateColors.Properties.ImageList = this.imageList1;
			this.nCommandRotateColors.Properties.MenuOptions.DisplayTooltips = true;
			this.nCommandRotateColors.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Bitmap;
			this.nCommandRotateColors.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Image;
			this.nCommandRotateColors.Properties.Text = resources.GetString("resource.Text");
			this.nCommandRotateColors.Properties.TooltipHeading = false;
			this.nCommandRotateColors.Properties.TooltipImage = false;
			this.nCommandRotateColors.Properties.TooltipShortcut = false;
			this.nCommandRotateColors.Properties.TooltipText = resources.GetString("resource.TooltipText");
			this.nCommandRotateColors.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandRotateColors_Click);
			// 
			// nCommandHideCurve0
			// 
			this.nCommandHideCurve0.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Bitmap;
			this.nCommandHideCurve0.Properties.Text = resources.GetString("resource.Text2");
			this.nCommandHideCurve0.Properties.TooltipText = resources.GetString("resource.TooltipText2");
			this.nCommandHideCurve0.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandHideCurve0_Click);
			// 
			// nCommandQuadrant1
			// 
			this.nCommandQuadrant1.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Bitmap;
			this.nCommandQuadrant1.Properties.Text = resources.GetString("resource.Text3");
			this.nCommandQuadrant1.Properties.TooltipText = resources.GetString("resource.TooltipText3");
			this.nCommandQuadrant1.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCommandQuadrant1_Click);
			// 
			// chartControl1
			// 
			this.chartControl1.AllowSeriesDrop = true;
			this.chartControl1.AutoSeriesColor = this.nCommandRotateColors.Checked;
			resources.ApplyResources(this.chartControl1, "chartControl1");
			this.chartControl1.BackgroundColorFrom = System.Drawing.Color.WhiteSmoke;
			this.chartControl1.BackgroundColorTo = System.Drawing.Color.White;
			this.chartControl1.EnableDataCursor = false;
			this.chartControl1.HeaderText = "";
			this.chartControl1.LegendPosition = Nevron.Chart.PredefinedLegendStyle.Left;
			this.chartControl1.Name = "chartControl1";
			this.chartControl1.XLabelText = "";
			this.chartControl1.YLabelText = "";

			this.chartControl1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseClick);
			// 
			// CharacteristicToolForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chartControl1);
			this.Name = "CharacteristicToolForm";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.CharacteristicToolForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.nCommandBarsManager1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}


}
