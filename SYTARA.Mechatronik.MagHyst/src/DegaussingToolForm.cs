/*
 * Runs a degaussing cycle on the shared step-response module and charts the measured curves when
 * it ends. The constructor takes that module from the main form. It subscribes to the module's
 * hint event and to the communication module's change event, and the closing handler removes both.
 * Hardware changes narrow the input ranges. Each input's TextChanged handler disables Start on
 * invalid text or lets CheckParameter enable it again. Start passes the inputs to the module and
 * pumps the message loop until its probe flag clears; the hint handler redraws the chart and
 * enables Start again, and degaussingRunning stops edits during a run from re-enabling Start.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst.MM;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
	public class DegaussingToolForm : NForm
	{
		/// <summary>
		/// Step-response module taken from the main form. It supplies the hardware limits, performs
		/// the degaussing and holds the charts shown after a run.
		/// </summary>
		private ParameterPanelTime ppt;
		private System.ComponentModel.IContainer components;
		private SplitContainer splitContainer1;
		private SYTARA.Mechatronik.Controls.NumericTextBox numericUpDown_t;
		private Label label1;
		private CheckBox checkBoxData;
		private Button buttonStart;
		private SYTARA.Mechatronik.Controls.NumericTextBox numericUpDownUmax;
		private SYTARA.Mechatronik.Controls.NumericTextBox numericUpDownImax;
		private Label labelImin;
		private Label labelImax;

		private SYTARA.Mechatronik.Controls.ChartControl degaussingChartControl;
		private SYTARA.Mechatronik.Controls.NumericTextBox numericUpDown_dt;
		private Label label_dt;
		private SYTARA.Mechatronik.Controls.NumericTextBox offsetVoltage;
		private Label label2;
		private SYTARA.Mechatronik.Controls.NumericTextBox decayFactor;
		private Label label3;
		private LinkLabel HowToLinkLabel;
		private LinkLabel linkLabel1;
		private readonly myString LocalText = new myString();
		/// <summary>
		/// Set when Start is pressed and cleared when the wait loop ends or any hint arrives.
		/// CheckParameter will not enable Start while it is true.
		/// </summary>
		private bool degaussingRunning;

		public DegaussingToolForm()
		{
			InitializeComponent();

			// The main form comes from the object factory, and everything below runs only if the
			// factory returns a MainForm instance.
			MainForm _MainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;

			if (_MainForm != null)
			{
				ppt = _MainForm.stepResponseModule;
				_MainForm.communicationModule.OnModuleChanged += new EventMessageEventHandler(OnModuleChanged);
				_MainForm.stepResponseModule.OnHint += new EventMessageEventHandler (OnMeasurementComplete);
				// Called once directly so the input limits match the current hardware before any
				// change event arrives.
				OnModuleChanged(null, null);

				// The axis labels are built from localized pieces. The Y label lists two
				// quantities on two lines, each with its own symbol and unit key.
				degaussingChartControl.XLabelText = LocalText.getLocalString("String25") + " in " + LocalText.getLocalString("String26");
				degaussingChartControl.YLabelText = LocalText.getLocalString("String27") + " (" + LocalText.getLocalString("String331") + ") in " + LocalText.getLocalString("String28") + "\n"
													+ LocalText.getLocalString("String18") + " (" + LocalText.getLocalString("String332") + ") in " + LocalText.getLocalString("String19");
			}
		}

		/// <summary>
		/// Narrows the input limits to what the attached hardware reports. When no main module is
		/// found, the limits set in InitializeComponent stay unchanged.
		/// </summary>
		private void OnModuleChanged(object sender, EventMessageEventArgs e)
		{
		  if (ppt.HardwareMainModuleFound)
		  {
			// DAC code 0 gives the Umax upper bound and code 0xFFFF gives the lower bound, so the
			// code order is the reverse of the voltage order.
			numericUpDownUmax.Maximum = (decimal) ppt.calcFunctions.CalcDAC_UOUT((ushort)0);
			numericUpDownUmax.Minimum = (decimal) ppt.calcFunctions.CalcDAC_UOUT((ushort)0xFFFF);

			// Imax is limited to zero through the module's current ceiling, replacing the designer
			// range of -10 to 10. A value above the new ceiling is clamped down here, while a
			// value below zero is left unchanged.
			numericUpDownImax.Maximum = (decimal) ppt.calcFunctions.I_max_RM1;
			numericUpDownImax.Minimum = (decimal) 0;

			if (numericUpDownImax.Value > numericUpDownImax.Maximum)
			   numericUpDownImax.Value = numericUpDownImax.Maximum;

			// The duration upper bound 0x3FFFF (262143) replaces the designer limit of 2000.
			numericUpDown_t.Maximum = (decimal) (0x3FFFF);
			numericUpDown_t.Minimum = (decimal) (1);
		  }		  
		}

		/// <summary>
		/// Handles every hint from the step-response module. Only a hint whose text equals the
		/// localized String46 rebuilds the chart, but any hint ends the running state and enables
		/// Start.
		/// </summary>
		private void OnMeasurementComplete(object sender, EventMessageEventArgs e)
		{
			if (e.Message.GeneralText == LocalText.getLocalString("String46"))
			{
				degaussingChartControl.SeriesCollection.Clear();
				degaussingChartControl.AutoSeriesColor = true;

				// One chart series is built for each chart the module holds. All sub-series of
				// that chart are appended into it in order, so they end up in one continuous X/Y
				// list. Axis labels use only the first name and unit entry.
				int n_ch = ppt.GetChartCount();

				for (ushort k = 0; k < n_ch; k++)
				{
					ChartProperties cp = ppt.GetChart(k);

					SYTARA.Mechatronik.Controls.Series series = new SYTARA.Mechatronik.Controls.Series();
					series.XLabel = cp.NameX[0] + ", " + cp.NameUnitMathX[0];
					series.YLabel = cp.NameY[0] + ", " + cp.NameUnitMathY[0];

					for (ushort j = 0; j < ((SYTARA.Mechatronik.Interfaces.IGraph)cp).GetSeriesCount(); j++)
					{
						PointF[] datapoints = ((SYTARA.Mechatronik.Interfaces.IGraph)cp).GetData(j);

						foreach (PointF p in datapoints)
						{
							series.X.Add(p.X);
							series.Y.Add(p.Y);
						}
					}

					// UseOrigin keeps zero on the Y scale. It is set again for each chart, with
					// the same effect each time.
					degaussingChartControl.SeriesCollection.Add(series);
					((Nevron.Chart.NStandardScaleConfigurator)degaussingChartControl.YScale).UseOrigin = true;
				}
			}

			            
            // This runs for any hint, matching or not, so every hint from the module ends the
            // running state here.
            degaussingRunning = false;
            buttonStart.Text = LocalText.getLocalString("String45");
			buttonStart.Enabled = true;
		}

		/// <summary>
		/// Runs one degaussing cycle synchronously on the UI thread. It locks the other start
		/// buttons, passes the inputs to the module and spins on DoEvents until the module clears
		/// its probe flag. It then restores those buttons and the status bar.
		/// </summary>
		private void ButtonStart_Click(object sender, EventArgs e)
		{
			// start observer
			IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
			MainForm _MainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
			if (statusbarService != null) 
				statusbarService.SetAmpelBusy();
			_MainForm.QSMStartButtonStatus = false;
			_MainForm.SRMStartButtonStatus = false;

			degaussingRunning = true;
			buttonStart.Text = LocalText.getLocalString("String47");
			buttonStart.Enabled = false;

			uint n_samp;
			// Sample count estimate: t divided by dt, times 41 and 4. With the defaults t = 1000
			// and dt = 4 this gives 250 * 164 = 41000. With t = 2000 and dt = 0.04 it gives 50000
			// * 164 = 8200000.
			n_samp = (uint)(numericUpDown_t.Value/numericUpDown_dt.Value * 41 * 4);

			// At 262144 (0x40000) samples or more, data recording is switched off and the run
			// proceeds without it.
			if (n_samp >= 262144)
				checkBoxData.Checked = false;

			// Lets the disabled button, its new text and the possibly cleared checkbox repaint
			// before the long calls below.
			Application.DoEvents();

			// The amplifier DAC is set from Imax on every run, whether or not data is recorded.
			ppt.SetCurrentAmplifierDAC((double) numericUpDownImax.Value);

			// Recording first needs the sampling step, the current limit, a parameter check and an
			// offset measurement, in that order, before the run starts.
			if (checkBoxData.Checked)
			{
				ppt.Dt = (double) numericUpDown_dt.Value /1000;
				ppt.I_max = (double) numericUpDownImax.Value;
				ppt.ParameterCheck(false);
				ppt.GetOffset();
			}

			// dt, t and the offset are divided by 1000 before they reach the module, while Umax,
			// the decay factor and Imax pass through as entered.
			ppt.Degaussing((double) numericUpDownUmax.Value, (double) offsetVoltage.Value/1000, (double) decayFactor.Value, (double) numericUpDownImax.Value, (double) numericUpDown_t.Value/1000, (double) numericUpDown_dt.Value/1000, checkBoxData.Checked);

			// This loop keeps the UI alive while waiting. OnMeasurementComplete can run from
			// inside it, and that handler is where Start is enabled again.
			while (ppt.DegaussingProbeFlag != 0)
				Application.DoEvents();
			// Only the flag is cleared here. Start stays disabled until a hint arrives or an input
			// edit reaches CheckParameter.
			degaussingRunning = false;

			// stop observer
			_MainForm.QSMStartButtonStatus = true;
			_MainForm.SRMStartButtonStatus = true;
			if (statusbarService != null) 
			{
				statusbarService.ProgressBarValue(0);
				statusbarService.SetAmpelReady();
			}
		}

		/// <summary>
		/// Removes both subscriptions made in the constructor. A new delegate for the same method
		/// and target compares equal, so each -= matches the original += .
		/// </summary>
		private void DegaussingToolForm_FormClosing(object sender, FormClosingEventArgs e)
		{
		  MainForm _MainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;

		  if (_MainForm != null)
		  {
			  _MainForm.communicationModule.OnModuleChanged -= new EventMessageEventHandler(OnModuleChanged);
			  _MainForm.stepResponseModule.OnHint -= new EventMessageEventHandler (OnMeasurementComplete);
			}
		}

		/// <summary>
		/// Every TextChanged handler follows this pattern: valid text resets the box colour and
		/// leaves the decision to CheckParameter, and invalid text disables Start at once.
		/// </summary>
		private void NumericUpDown_t_TextChanged(object sender, EventArgs e)
		{
			if(numericUpDown_t.IsError == false)
			{
			  numericUpDown_t.BackColor = SystemColors.Window;
			  CheckParameter();
			}
			else
				buttonStart.Enabled = false;
		}

		private void NumericUpDown_dt_TextChanged(object sender, EventArgs e)
		{
			if(numericUpDown_dt.IsError == false)
			{
				numericUpDown_dt.BackColor = SystemColors.Window;
				CheckParameter();
			}
			else
				buttonStart.Enabled = false;
		}

		private void NumericUpDownImax_TextChanged(object sender, EventArgs e)
		{
			if(numericUpDownImax.IsError == false)
			{
				numericUpDownImax.BackColor = SystemColors.Window;
				CheckParameter();
			}
			else
				buttonStart.Enabled = false;
		}

		/// <summary>
		/// Only ever enables Start, and only when all six inputs are valid and no run is going on.
		/// Disabling is left to the individual handlers.
		/// </summary>
		private void CheckParameter()
		{
			// All six boxes are checked, not just the edited one, so Start stays off while any
			// other box is still in error.
			if (numericUpDownImax.IsError == false
				&& numericUpDown_dt.IsError == false
				&& numericUpDown_t.IsError == false
				&& numericUpDownUmax.IsError == false
				&& offsetVoltage.IsError == false
				&& decayFactor.IsError == false
				&& !degaussingRunning)
			{
				buttonStart.Enabled = true;
			}
		}

		private void OffsetVoltage_TextChanged(object sender, EventArgs e)
		{
			if (offsetVoltage.IsError == false)
			{
				offsetVoltage.BackColor = SystemColors.Window;
				CheckParameter();
			}
			else 
				buttonStart.Enabled = false;
		}

		private void NumericUpDownUmax_TextChanged(object sender, EventArgs e)
		{
			if(numericUpDownUmax.IsError == false)
			{
				numericUpDownUmax.BackColor = SystemColors.Window;
				CheckParameter();
			}
			else
				buttonStart.Enabled = false;
		}

		private void DecayFactor_TextChanged(object sender, EventArgs e)
		{
			if(decayFactor.IsError == false)
			{
				decayFactor.BackColor = SystemColors.Window;
				CheckParameter();
			}
			else
				buttonStart.Enabled = false;
		}

		/// <summary>
		/// Opens the how-to PDF that matches the stored language setting from the application
		/// folder.
		/// </summary>
		private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UserSettingsStorage settings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
			string filename = "";
			// Only the two listed language codes select a file. Any other value leaves filename
			// empty, and the start path alone is passed to Process.Start.
			switch (settings["Language"].ToString())
			{
				case "de-DE":
					filename = "/HowTo_Richtig_Messen.pdf";
					break;
				case "en-US":
					filename = "/HowTo_Measure_Correctly.pdf";
					break;
			}

			try
			{
				// Any exception from opening the file, such as a missing PDF, is caught and
				// reported as an error message with the file name appended.
				Process.Start(Application.StartupPath + filename);
			}
			catch (Exception)
			{
				IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
				if (messageService != null)
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String318") + filename, "", "");
			}
		}

		/// <summary>
		/// The designer container is disposed only on explicit disposal; the base form then
		/// releases its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout code. Localized sizes, positions and texts come from the resource file
		/// through ApplyResources, and the properties set here cover the rest.
		/// </summary>
		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SYTARA.Mechatronik.MagHyst.DegaussingToolForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.decayFactor = new SYTARA.Mechatronik.Controls.NumericTextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.offsetVoltage = new SYTARA.Mechatronik.Controls.NumericTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.numericUpDown_dt = new SYTARA.Mechatronik.Controls.NumericTextBox();
			this.label_dt = new System.Windows.Forms.Label();
			this.numericUpDown_t = new SYTARA.Mechatronik.Controls.NumericTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBoxData = new System.Windows.Forms.CheckBox();
			this.buttonStart = new System.Windows.Forms.Button();
			this.numericUpDownUmax = new SYTARA.Mechatronik.Controls.NumericTextBox();
			this.numericUpDownImax = new SYTARA.Mechatronik.Controls.NumericTextBox();
			this.labelImin = new System.Windows.Forms.Label();
			this.labelImax = new System.Windows.Forms.Label();
			this.degaussingChartControl = new SYTARA.Mechatronik.Controls.ChartControl();
			this.HowToLinkLabel = new System.Windows.Forms.LinkLabel();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			// Panel1 holds the inputs and keeps its width when the form is resized, so only the
			// chart panel grows.
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
			this.splitContainer1.Panel1.Controls.Add(this.HowToLinkLabel);
			this.splitContainer1.Panel1.Controls.Add(this.decayFactor);
			this.splitContainer1.Panel1.Controls.Add(this.label3);
			this.splitContainer1.Panel1.Controls.Add(this.offsetVoltage);
			this.splitContainer1.Panel1.Controls.Add(this.label2);
			this.splitContainer1.Panel1.Controls.Add(this.numericUpDown_dt);
			this.splitContainer1.Panel1.Controls.Add(this.label_dt);
			this.splitContainer1.Panel1.Controls.Add(this.numericUpDown_t);
			this.splitContainer1.Panel1.Controls.Add(this.label1);
			this.splitContainer1.Panel1.Controls.Add(this.checkBoxData);
			this.splitContainer1.Panel1.Controls.Add(this.buttonStart);
			this.splitContainer1.Panel1.Controls.Add(this.numericUpDownUmax);
			this.splitContainer1.Panel1.Controls.Add(this.numericUpDownImax);
			this.splitContainer1.Panel1.Controls.Add(this.labelImin);
			this.splitContainer1.Panel1.Controls.Add(this.labelImax);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.degaussingChartControl);
			// 
			// decayFactor
			// 
			this.decayFactor.AllowEmptyText = true;
			this.decayFactor.AllowNegativeTextValue = true;
			this.decayFactor.AllowTextValueGreaterMaximum = true;
			this.decayFactor.AllowTextValueLessMinimum = true;
			this.decayFactor.AllowWrongChars = false;
			this.decayFactor.AllowWrongDigits = false;
			this.decayFactor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.decayFactor.DecimalPlaces = 2;
			this.decayFactor.DecimalPlacesShow = false;
			this.decayFactor.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.decayFactor.ErrorBackColor = System.Drawing.Color.LightSalmon;
			this.decayFactor.ErrorForeColor = System.Drawing.SystemColors.WindowText;
			this.decayFactor.ErrorRangeBackColor = System.Drawing.Color.Yellow;
			this.decayFactor.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
			this.decayFactor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			resources.ApplyResources(this.decayFactor, "decayFactor");
			this.decayFactor.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.decayFactor.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.decayFactor.Name = "decayFactor";
			// Decimal from bits: the flags value 131072 sets scale 2, so 75 means 0.75. With the
			// range 0 to 1 above, the decay factor starts at 0.75.
			this.decayFactor.Value = new decimal(new int[] {
            75,
            0,
            0,
            131072});
			this.decayFactor.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
			this.decayFactor.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
			this.decayFactor.TextChanged += new System.EventHandler(this.DecayFactor_TextChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// offsetVoltage
			// 
			this.offsetVoltage.AllowEmptyText = true;
			this.offsetVoltage.AllowNegativeTextValue = true;
			this.offsetVoltage.AllowTextValueGreaterMaximum = true;
			this.offsetVoltage.AllowTextValueLessMinimum = true;
			this.offsetVoltage.AllowWrongChars = false;
			this.offsetVoltage.AllowWrongDigits = false;
			this.offsetVoltage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.offsetVoltage.DecimalPlaces = 3;
			this.offsetVoltage.DecimalPlacesShow = false;
			this.offsetVoltage.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.offsetVoltage.ErrorBackColor = System.Drawing.Color.LightSalmon;
			this.offsetVoltage.ErrorForeColor = System.Drawing.SystemColors.WindowText;
			this.offsetVoltage.ErrorRangeBackColor = System.Drawing.Color.Yellow;
			this.offsetVoltage.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
			this.offsetVoltage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			resources.ApplyResources(this.offsetVoltage, "offsetVoltage");
			this.offsetVoltage.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// The flags value -2147483648 sets only the sign bit, so this minimum is -1000, giving
			// an offset range of -1000 to 1000 that starts at 0.
			this.offsetVoltage.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
			this.offsetVoltage.Name = "offsetVoltage";
			this.offsetVoltage.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.offsetVoltage.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
			this.offsetVoltage.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
			this.offsetVoltage.TextChanged += new System.EventHandler(this.OffsetVoltage_TextChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// numericUpDown_dt
			// 
			this.numericUpDown_dt.AllowEmptyText = true;
			this.numericUpDown_dt.AllowNegativeTextValue = true;
			this.numericUpDown_dt.AllowTextValueGreaterMaximum = true;
			this.numericUpDown_dt.AllowTextValueLessMinimum = true;
			this.numericUpDown_dt.AllowWrongChars = false;
			this.numericUpDown_dt.AllowWrongDigits = false;
			this.numericUpDown_dt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.numericUpDown_dt.DecimalPlaces = 2;
			this.numericUpDown_dt.DecimalPlacesShow = false;
			this.numericUpDown_dt.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_dt.ErrorBackColor = System.Drawing.Color.LightSalmon;
			this.numericUpDown_dt.ErrorForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDown_dt.ErrorRangeBackColor = System.Drawing.Color.Yellow;
			this.numericUpDown_dt.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDown_dt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			resources.ApplyResources(this.numericUpDown_dt, "numericUpDown_dt");
			this.numericUpDown_dt.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
			// Scale 2 again makes the dt minimum 0.04, so dt runs from 0.04 to 4 and starts at 4.
			this.numericUpDown_dt.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            131072});
			this.numericUpDown_dt.Name = "numericUpDown_dt";
			this.numericUpDown_dt.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			this.numericUpDown_dt.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
			this.numericUpDown_dt.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
			this.numericUpDown_dt.TextChanged += new System.EventHandler(this.NumericUpDown_dt_TextChanged);
			// 
			// label_dt
			// 
			resources.ApplyResources(this.label_dt, "label_dt");
			this.label_dt.Name = "label_dt";
			// 
			// numericUpDown_t
			// 
			this.numericUpDown_t.AllowEmptyText = true;
			this.numericUpDown_t.AllowNegativeTextValue = true;
			this.numericUpDown_t.AllowTextValueGreaterMaximum = true;
			this.numericUpDown_t.AllowTextValueLessMinimum = true;
			this.numericUpDown_t.AllowWrongChars = false;
			this.numericUpDown_t.AllowWrongDigits = false;
			this.numericUpDown_t.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.numericUpDown_t.DecimalPlaces = 2;
			this.numericUpDown_t.DecimalPlacesShow = false;
			this.numericUpDown_t.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_t.ErrorBackColor = System.Drawing.Color.LightSalmon;
			this.numericUpDown_t.ErrorForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDown_t.ErrorRangeBackColor = System.Drawing.Color.Yellow;
			this.numericUpDown_t.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDown_t.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			resources.ApplyResources(this.numericUpDown_t, "numericUpDown_t");
			// t is limited to 1 through 2000 here and starts at 1000. OnModuleChanged raises the
			// maximum once a hardware main module is found.
			this.numericUpDown_t.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
			this.numericUpDown_t.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_t.Name = "numericUpDown_t";
			this.numericUpDown_t.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDown_t.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
			this.numericUpDown_t.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
			this.numericUpDown_t.TextChanged += new System.EventHandler(this.NumericUpDown_t_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// checkBoxData
			// 
			resources.ApplyResources(this.checkBoxData, "checkBoxData");
			this.checkBoxData.Name = "checkBoxData";
			this.checkBoxData.UseVisualStyleBackColor = true;
			// 
			// buttonStart
			// 
			resources.ApplyResources(this.buttonStart, "buttonStart");
			this.buttonStart.Name = "buttonStart";
			this.buttonStart.UseVisualStyleBackColor = true;
			this.buttonStart.Click += new System.EventHandler(this.ButtonStart_Click);
			// 
			// numericUpDownUmax
			// 
			this.numericUpDownUmax.AllowEmptyText = true;
			this.numericUpDownUmax.AllowNegativeTextValue = true;
			this.numericUpDownUmax.AllowTextValueGreaterMaximum = true;
			this.numericUpDownUmax.AllowTextValueLessMinimum = true;
			this.numericUpDownUmax.AllowWrongChars = false;
			this.numericUpDownUmax.AllowWrongDigits = false;
			this.numericUpDownUmax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.numericUpDownUmax.DecimalPlaces = 3;
			this.numericUpDownUmax.DecimalPlacesShow = false;
			this.numericUpDownUmax.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownUmax.ErrorBackColor = System.Drawing.Color.LightSalmon;
			this.numericUpDownUmax.ErrorForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDownUmax.ErrorRangeBackColor = System.Drawing.Color.Yellow;
			this.numericUpDownUmax.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDownUmax.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			resources.ApplyResources(this.numericUpDownUmax, "numericUpDownUmax");
			this.numericUpDownUmax.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
			// The sign bit makes this -24, so Umax ranges from -24 to 24 and starts at 2 until
			// OnModuleChanged applies the DAC limits.
			this.numericUpDownUmax.Minimum = new decimal(new int[] {
            24,
            0,
            0,
            -2147483648});
			this.numericUpDownUmax.Name = "numericUpDownUmax";
			this.numericUpDownUmax.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numericUpDownUmax.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
			this.numericUpDownUmax.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.MinMaxValue;
			this.numericUpDownUmax.TextChanged += new System.EventHandler(this.NumericUpDownUmax_TextChanged);
			// 
			// numericUpDownImax
			// 
			this.numericUpDownImax.AllowEmptyText = true;
			this.numericUpDownImax.AllowNegativeTextValue = true;
			this.numericUpDownImax.AllowTextValueGreaterMaximum = true;
			this.numericUpDownImax.AllowTextValueLessMinimum = true;
			this.numericUpDownImax.AllowWrongChars = false;
			this.numericUpDownImax.AllowWrongDigits = false;
			this.numericUpDownImax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this.numericUpDownImax.DecimalPlaces = 4;
			this.numericUpDownImax.DecimalPlacesShow = false;
			this.numericUpDownImax.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownImax.ErrorBackColor = System.Drawing.Color.LightSalmon;
			this.numericUpDownImax.ErrorForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDownImax.ErrorRangeBackColor = System.Drawing.Color.Yellow;
			this.numericUpDownImax.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
			this.numericUpDownImax.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			resources.ApplyResources(this.numericUpDownImax, "numericUpDownImax");
			this.numericUpDownImax.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownImax.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
			this.numericUpDownImax.Name = "numericUpDownImax";
			this.numericUpDownImax.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// Imax alone uses LastValue for conversion errors and DisplayedValue for range errors,
			// where the other boxes use DefaultValue or MinMaxValue.
			this.numericUpDownImax.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.LastValue;
			this.numericUpDownImax.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
			this.numericUpDownImax.TextChanged += new System.EventHandler(this.NumericUpDownImax_TextChanged);
			// 
			// labelImin
			// 
			resources.ApplyResources(this.labelImin, "labelImin");
			this.labelImin.Name = "labelImin";
			// 
			// labelImax
			// 
			resources.ApplyResources(this.labelImax, "labelImax");
			this.labelImax.Name = "labelImax";
			// 
			// degaussingChartControl
			// 
			this.degaussingChartControl.AllowSeriesDrop = false;
			// Off here, but OnMeasurementComplete turns it on before it adds series.
			this.degaussingChartControl.AutoSeriesColor = false;
			resources.ApplyResources(this.degaussingChartControl, "degaussingChartControl");
			this.degaussingChartControl.BackgroundColorFrom = System.Drawing.Color.WhiteSmoke;
			this.degaussingChartControl.BackgroundColorTo = System.Drawing.Color.White;
			this.degaussingChartControl.EnableDataCursor = false;
			this.degaussingChartControl.HeaderText = "";
			this.degaussingChartControl.LegendPosition = Nevron.Chart.PredefinedLegendStyle.Right;
			this.degaussingChartControl.Name = "degaussingChartControl";
			this.degaussingChartControl.TabStop = false;
			// Plain axis texts; the constructor replaces both with localized labels when the main
			// form is available.
			this.degaussingChartControl.XLabelText = "Time";
			this.degaussingChartControl.YLabelText = "Voltage and Current";
			// 
			// HowToLinkLabel
			// 
			resources.ApplyResources(this.HowToLinkLabel, "HowToLinkLabel");
			this.HowToLinkLabel.Name = "HowToLinkLabel";
			this.HowToLinkLabel.TabStop = true;
			this.HowToLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel1_LinkClicked);
			// 
			// linkLabel1
			// 
			resources.ApplyResources(this.linkLabel1, "linkLabel1");
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabStop = true;
			// Both link labels share one click handler.
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel1_LinkClicked);
			// 
			// DegaussingToolForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "DegaussingToolForm";
			// Hooks the closing handler that undoes the constructor's event subscriptions.
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DegaussingToolForm_FormClosing);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
