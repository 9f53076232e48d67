/*
 * Edits the settings of a measurement in a Windows Forms user control and keeps them in a shared
 * Parameters object. Four radio buttons choose the connection; MeasurementObjectChanged then
 * rebuilds the layout, the MOGraph bits and the list of measured channels, and
 * SetDefaultValues_OnMeasurementObjectChanged fills in defaults. Each input box's TextChanged
 * handler does three things: it records the old value with TrackPostMeasurementParameterChanges,
 * writes the new value into parameter, and usually reruns ParameterCheck, which colours boxes and
 * may post messages. Bridge balancing is started on the main module hm, and its result returns
 * through OnHintEvent. SetParametersToGUI loads a stored parameter set back into the boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.Controls;
using System.Linq;
using System.Collections.Generic;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst.MM
{
    /// <summary>
    /// Summary for ParameterPanel.
    /// </summary>
    [MainClass]
    public class ParameterPanel : System.Windows.Forms.UserControl
    {
        #region Variables
        #region readonly
        /// <summary>
        /// Supplies the localised "StringNN" texts used throughout the panel.
        /// </summary>
        private readonly myString LocalText = new myString();
        /// <summary>
        /// The DAC limit for bridge balancing. Values below it get the warning colour, and values
        /// below 80 % of it the error colour.
        /// </summary>
        private readonly int limit = 1024;
        /// <summary>
        /// Channel indices to measure. The list may hold duplicates, so it is counted with
        /// Distinct.
        /// </summary>
        private readonly List<int> measureChannels;
        /// <summary>
        /// Stays "keine" until a module with this name is found.
        /// </summary>
        private string powermoduleDescription = "keine";
        /// <summary>
        /// Filled by SetModuleDescriptions from the module named "Mainmodule", in the same way that
        /// powermoduleDescription is filled from "Powermodule".
        /// </summary>
        private string mainmoduleDescription = "keine";
        #endregion readonly


        /// <summary>
        /// Persistent key-value settings. This panel writes winding counts and Hall and stray-field
        /// coefficients per adapter with Add and Save, and rereads the file with LoadData before it
        /// reads the DisableParameterCheck key.
        /// </summary>
        public UserSettingsStorage userSettings;
        /// <summary>
        /// Same shade as the designer's ErrorBackColor of the numeric boxes, so error colours set
        /// from code look like those the boxes set themselves.
        /// </summary>
        private readonly Color errorColor = System.Drawing.Color.LightSalmon;
        /// <summary>
        /// Same shade as the boxes' ErrorRangeBackColor. ParameterCheck compares BackColor against
        /// this field, so the I_min and I_max warnings must be set with exactly this value.
        /// </summary>
        private readonly Color warningColor = System.Drawing.Color.Yellow;
        /// <summary>
        /// Set in ParameterCheck for the primary connection only. The first refers to I_min and the
        /// second to I_max, and the bridge button is enabled only when both are true.
        /// </summary>
        private bool Resistance_measure_on_1, Resistance_measure_on_2;
        /// <summary>
        /// Reference Ri and DAC, used only in admin mode to report changes between bridge results.
        /// 0 means none yet.
        /// </summary>
        private double old_resistance;
        /// <summary>
        /// The DAC value that belongs to old_resistance. Its difference to the next bridge result
        /// is reported in digits.
        /// </summary>
        private int old_dac;
        /// <summary>
        /// Created on the first focus of the bridge current box. ReadOffset writes into its Offset,
        /// so that call can only follow the creation.
        /// </summary>
        private CalcFunctionsHM calcFunctions;

        /// <summary>
        /// Shared parameter set. Every input handler writes its value here, and CheckParameters,
        /// CalcExactValues and the Ri and DAC conversions read it back.
        /// </summary>
        public Parameters parameter;
        /// <summary>
        /// Main module. It supplies the firmware version, the bridge DAC value and the bridge
        /// balancing call, and it raises the hint that returns the result.
        /// </summary>
        public MainModule hm;
        /// <summary>
        /// Kommunikationsmodul für HystModular (enthält z.B. die Port-Informationen).
        /// </summary>
        public ICommunicationModule km;

        /// <summary>
        /// Passed to seriesAsciiExporter, which is built over this same collection in the
        /// constructor.
        /// </summary>
        private SeriesCollection seriesCollection;
        /// <summary>
        /// Its widerstandTB receives the Ri text whenever the bridge value is loaded, edited by
        /// hand or returned by the module.
        /// </summary>
        private SeriesAsciiExporter seriesAsciiExporter;
        /// <summary>
        /// Becomes true only through the "--adminmode" switch. It shows the offset and sample
        /// boxes, enables hand editing of Ri and turns on the Ri change reports.
        /// </summary>
        private readonly bool adminmode = false;
        /// <summary>
        /// 0 until CalcIMaxLimit finds a known power module.
        /// </summary>
        private double imax_limit = 0;
        /// <summary>
        /// Set after the first ParameterCheck, so the module list is read only once.
        /// </summary>
        private bool moduleRead = false;

        //--------------------------------------------------------------------
        #endregion Variables

        #region GUI Statics
        private System.ComponentModel.IContainer components;
        private Label label_Bridge;
        private Label label_dt;
        private Button button_dPsi_dt;
        private Label label_dPsi_dt;
        private GroupBox groupBoxI;
        private Label labelIAmp;
        private Label labelImin;
        private Label labelImax;
        private GroupBox groupBoxGeom;
        private PictureBox pictureBoxMag;
        private PictureBox pictureBoxLin;
        private Label labelH;
        private Label labelDI;
        private Label labelDA;
        private PictureBox pictureBoxTor;
        private GroupBox groupBoxWind;
        private Label labelWS;
        private Label labelWP;
        private GroupBox groupBoxGraph;
        private GroupBox groupBoxConnect;
        private RadioButton radioButtonAMess;
        private RadioButton radioButtonASek;
        private RadioButton radioButtonAPrim;
        private NumericTextBox numericUpDownWP;
        private NumericTextBox numericUpDownWS;
        private NumericTextBox numericUpDown_dPsi_dt;
        private NumericTextBox numericUpDownH;
        private NumericTextBox numericUpDownDI;
        private NumericTextBox numericUpDownDA;
        private Label label_BridgeDAC;
        private NumericTextBox CLinHallCoeff;
        private Label labelCHall;
        private CheckBox alwaysBridgeBalancingCheckBox;
        private Label labelMeas;
        private ColorDialog colorDialog1;
        private RadioButton radioButtonAMess2;
        private PictureBox pictureBoxSheet;
        private CheckBox customRefCurrentCheckBox;
        private Label label_i;
        private Label label_t;
        private Label label_timeout;
        public Button button_Bridge;
        public GroupBox groupBox_Bridge;
        private NumericTextBox bridgeCurrentTextBox;
        private NumericTextBox bridgeTimeTextBox;
        private NumericTextBox bridgeSamples2TextBox;
        private NumericTextBox bridgeSamples1TextBox;
        private NumericTextBox timeOutTextBox;
        /// <summary>
        /// Shows Ri in ohms. Its TextChanged handler converts the value back into a DAC value on
        /// hm, and 1000000 marks a bridge result whose DAC was 0.
        /// </summary>
        public NumericTextBox numericUpDown_Bridge;
        /// <summary>
        /// SetParametersToGUI gives this box and the I_min box the same symmetric range,
        /// ±I_max_RM1.
        /// </summary>
        public NumericTextBox numericUpDownImax;
        public NumericTextBox numericUpDownImin;
        private Label labelStrayFieldCoeff;
        private NumericTextBox StrayFieldCoeff;
        private NumericTextBox numericUpDown_dt;
        private CheckBox polarizedCheckbox;
        private NumericTextBox numericNominalVoltage;
        private NumericTextBox numericCoilWinding;
        private CheckBox checkBoxMeasureChannel1;
        private CheckBox checkBoxMeasureChannel4;
        private GroupBox groupBoxChannels;
        private CheckBox checkBoxOffsetChannel1;
        private CheckBox checkBoxOffsetChannel4;
        /// <summary>
        /// Shows the String226 hint from CheckSamplingTime while dt is below its minimum, and is
        /// empty otherwise.
        /// </summary>
        private Label minDtErrorText;
        #endregion GUI Statics

        /// <summary>
        /// Initialisierung
        /// </summary>
        /// <param name="param"></param>
        /// <param name="HM"></param>
        /// <param name="KM"></param>
        public ParameterPanel(Parameters param, MainModule HM, ICommunicationModule KM)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Every measurement box starts with the window colour before any check has run.
            SetdefaultBackColors();

            // Reads the switches from the process command line. "--adminmode" enables extra
            // controls, and "--reslimit=N" replaces the DAC limit.
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                // Only the exact argument "--adminmode" matches. The readonly field may be
                // assigned here because this is the constructor.
                if (arg == "--adminmode") this.adminmode = true;

                // Limit to check balance with DAC-Value
                // Default = 1024
                if ((arg.Length >= 11) && (arg.Substring(0, 11) == "--reslimit="))
                {
                    // A non-numeric value after "--reslimit=" makes Convert.ToInt32 throw, so the
                    // panel cannot be constructed.
                    limit = Convert.ToInt32(arg.Substring(11));
                }
            }

            // Stores windings, Hall and stray-field coefficients between sessions.
            userSettings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");

            // Starts empty. MeasurementObjectChanged fills it when a connection button is checked,
            // and the channel 1 and channel 4 boxes add or remove entries afterwards.
            measureChannels = new List<int>();

            // parameter must be set before the check box is ticked further down, because the
            // handler that this triggers writes parameter.customBridgeCurrentEnabled.
            this.parameter = param;
            this.hm = HM;
            this.km = KM;
            // The exporter works on this collection. Only its widerstandTB field is used in this
            // panel.
            seriesCollection = new SeriesCollection();
            seriesAsciiExporter = new SeriesAsciiExporter(seriesCollection);
            // hm must be assigned before this, because checking the box runs
            // CustomRefCurrentCheckBox_CheckedChanged, which reads hm.ParamHM.
            if (this.hm != null)
            {
                ((IModule)this.hm).OnHint += new EventMessageEventHandler(this.OnHintEvent);
                // The designer leaves this box unchecked, so this assignment is a real change and
                // shows the inputs for a custom reference current.
                customRefCurrentCheckBox.Checked = true;
                //ckeckboxChanged event is called
            }
            // Added after the designer's MeasurementObjectChanged subscription, so on each radio
            // change the layout is switched first and the defaults are applied afterwards.
            this.radioButtonAMess2.CheckedChanged += new EventHandler(SetDefaultValues_OnMeasurementObjectChanged);
            // All four buttons share the same handler. DeactivateRadioButtonChange_Defaults and
            // ActivateRadioButtonChangeDefaults detach and attach it again.
            this.radioButtonAMess.CheckedChanged += new EventHandler(SetDefaultValues_OnMeasurementObjectChanged);
            this.radioButtonAPrim.CheckedChanged += new EventHandler(SetDefaultValues_OnMeasurementObjectChanged);
            this.radioButtonASek.CheckedChanged += new EventHandler(SetDefaultValues_OnMeasurementObjectChanged);
        }

        #region init parameter control
        /// <summary>
        /// Setzen von Default-Werten beim Ändern des Messobjektes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetDefaultValues_OnMeasurementObjectChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the button being cleared as well as the one being checked.
            // Returning for the cleared one applies the defaults once per switch.
            if (!(sender as RadioButton).Checked) { return; }//only once

            //I_prim auf 1 ändern für dE
            if (radioButtonAPrim.Checked)//dE
            {
                // Each Text assignment fires the box's TextChanged handler, so every default is
                // also pushed into parameter and recorded as a post-measurement change. The I_max
                // handler also mirrors I_min to −I_max.
                this.numericUpDownImax.Text = "2";
                // This line runs after I_max, whose handler has already written −2 here, so it
                // writes the same value again.
                this.numericUpDownImin.Text = "-2";
                // The literal is built with the separator CurrentLanguageDecimalSeprator returns,
                // so the box parses it as 0.3 in either language.
                this.numericUpDown_dPsi_dt.Text = ("0" + CurrentLanguageDecimalSeprator() + "3");
                // 0.2 ms sampling time. The dt handler divides by 1000 and stores 0.0002 s.
                this.numericUpDown_dt.Text = "0" + CurrentLanguageDecimalSeprator() + "2";
                // Timeout of 5 for the primary connection. The other connections use 8, 15 and 20.
                this.timeOutTextBox.Text = "5";
            }
            //I on 4 for Ring
            else if (radioButtonASek.Checked)
            {
                // Ring windings come from the stored user settings. They are read here, but no
                // handler in this panel writes them.
                this.numericUpDownWP.Text = userSettings["WprimRing"].ToString();
                // The secondary turns come from the same settings file, under the ring key.
                this.numericUpDownWS.Text = userSettings["WsecRing"].ToString();
                // Ring geometry in millimetres: outer diameter 50, inner 40 and height 10. The
                // geometry handlers store these as 0.05, 0.04 and 0.01 m.
                this.numericUpDownDA.Text = "50";
                this.numericUpDownDI.Text = "40";
                this.numericUpDownH.Text = "10";
                // The I_max handler has already set I_min to −2 by the time the next line writes
                // it.
                this.numericUpDownImax.Text = "2";
                this.numericUpDownImin.Text = "-2";
                // dPsi/dt of 0.1, one third of the primary default.
                this.numericUpDown_dPsi_dt.Text = "0" + CurrentLanguageDecimalSeprator() + "1";
                this.numericUpDown_dt.Text = "0" + CurrentLanguageDecimalSeprator() + "2";
                this.timeOutTextBox.Text = "8";
            }
            //I on 2 & 4 for Lin
            else if (radioButtonAMess.Checked)
            {
                // The linear adapter's windings and Hall coefficient are restored from the
                // settings that the WP, WS and Hall handlers saved while this adapter was
                // selected.
                this.numericUpDownWP.Text = userSettings["WprimLinMA"].ToString();
                this.numericUpDownWS.Text = userSettings["WsecLinMA"].ToString();
                this.CLinHallCoeff.Text = userSettings["HallCoefficientLinMA"].ToString();
                this.numericUpDownDA.Text = "10";
                // An inner diameter of 0 is used here. The linear adapter layout hides the height
                // box.
                this.numericUpDownDI.Text = "0";
                // 6.5 A, built with the culture's separator, so de-DE gets "6,5".
                this.numericUpDownImax.Text = "6" + CurrentLanguageDecimalSeprator() + "5";
                this.numericUpDownImin.Text = "-6" + CurrentLanguageDecimalSeprator() + "5";
                this.numericUpDown_dPsi_dt.Text = "0" + CurrentLanguageDecimalSeprator() + "01";
                // 4 ms, which equals the designer's Maximum of the dt box.
                this.numericUpDown_dt.Text = "4";
                this.timeOutTextBox.Text = "15";
            }
            else if (radioButtonAMess2.Checked) //I on 2 & 4 for Sheet
            {
                // The sheet adapter reads its own settings keys, kept apart from those of the
                // linear adapter.
                this.numericUpDownWP.Text = userSettings["WprimSheetMA"].ToString(); ;
                this.numericUpDownWS.Text = userSettings["WsecSheetMA"].ToString();
                this.CLinHallCoeff.Text = userSettings["HallCoefficientSheetMA"].ToString();
                // Only the sheet adapter restores the stray-field coefficient.
                // StrayFieldCoeff_TextChanged saves it only while this button is checked.
                this.StrayFieldCoeff.Text = userSettings["StrayFieldCoefficient"].ToString();
                this.numericUpDownDA.Text = "30";
                this.numericUpDownDI.Text = "1";
                // 6 A here, against 6.5 A for the linear adapter.
                this.numericUpDownImax.Text = "6";
                this.numericUpDownImin.Text = "-6";
                this.numericUpDown_dPsi_dt.Text = "0" + CurrentLanguageDecimalSeprator() + "1";
                // 1 ms sampling and the longest of the four timeouts, 20.
                this.numericUpDown_dt.Text = "1";
                this.timeOutTextBox.Text = "20";
            }
        }

        /// <summary>
        /// Deactivate panel
        /// </summary>
        /// <param name="value"></param>
        public void ReadOnly(bool value)
        {
            //panel measure
            this.groupBoxGraph.Enabled = !value;
            //panel winding
            this.groupBoxWind.Enabled = !value;
            //panel connect
            this.groupBoxConnect.Enabled = !value;

            // The current group is locked together with the measurement groups.
            this.groupBoxI.Enabled = !value;

            // Only the label is switched here. The dt box sits in groupBoxGraph and follows that
            // group.
            this.label_dt.Enabled = !value;

            // The bridge group is switched along with the rest, so a read-only panel offers no
            // balancing.
            this.groupBox_Bridge.Enabled = !value;
        }

        /// <summary>
        /// Geometry boxes are reset separately so a geometry check does not clear the measurement
        /// colours.
        /// </summary>
        private void SetDefaultGeometryBackColors()
        {
            //geometry
            this.numericUpDownDA.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownDI.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownH.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Resets the measurement, winding, bridge and timeout boxes. Geometry and dt are not
        /// touched, because GeometryCheck and CheckSamplingTime set those colours.
        /// </summary>
        private void SetdefaultBackColors()
        {
            //measure
            this.numericUpDownImin.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownWP.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownWS.BackColor = System.Drawing.SystemColors.Window;
            this.CLinHallCoeff.BackColor = System.Drawing.SystemColors.Window;
            this.StrayFieldCoeff.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownImax.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDown_dPsi_dt.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDown_Bridge.BackColor = System.Drawing.SystemColors.Window;
            this.bridgeCurrentTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.bridgeTimeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.bridgeSamples1TextBox.BackColor = System.Drawing.SystemColors.Window;
            this.bridgeSamples2TextBox.BackColor = System.Drawing.SystemColors.Window;
            this.timeOutTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.numericCoilWinding.BackColor = System.Drawing.SystemColors.Window;
            this.numericNominalVoltage.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Calculates the current limit from the connected power module.
        /// </summary>
        private void CalcIMaxLimit()
        {
            // Refreshes the module descriptions from the communication module before the switch
            // below reads them.
            SetModuleDescriptions();

            // Only these exact description texts are recognised. With no power module found, the
            // description stays "keine" and the default branch runs.
            switch (powermoduleDescription)
            {
                case "U=21V, I=10A @ P=80W":
                    // An empty or invalid dPsi/dt box and an empty bridge box count as 0 in the
                    // formulas below.
                    double min_dpsidt = 0, I_Bridge = 0;
                    // An empty box, or one in error, skips the conversion and leaves 0.
                    if (this.numericUpDown_dPsi_dt.Text != "" && !this.numericUpDown_dPsi_dt.IsError) { min_dpsidt = Convert.ToDouble(this.numericUpDown_dPsi_dt.Value); }
                    // Unlike dPsi/dt, the bridge box is checked only for being empty, not for an
                    // error state.
                    if (this.numericUpDown_Bridge.Text != "") { I_Bridge = Convert.ToDouble(this.numericUpDown_Bridge.Value); }
                    // Example: dPsi/dt 0.3 and bridge value 1 give (24 − 0.3) / (1 + 1.7142857) =
                    // 23.7 / 2.7143 ≈ 8.73.
                    this.imax_limit = (24 - min_dpsidt) / (I_Bridge + 1.7142857142857142);
                    break;

                // Same form as the 21 V case, with a higher voltage constant and a larger offset
                // in the divisor.
                case "U=24V, I=10A @ P=80W":
                    double min_dpsidt2 = 0, I_Bridge2 = 0;
                    if (this.numericUpDown_dPsi_dt.Text != "" && !this.numericUpDown_dPsi_dt.IsError) { min_dpsidt2 = Convert.ToDouble(this.numericUpDown_dPsi_dt.Value); }
                    if (this.numericUpDown_Bridge.Text != "") { I_Bridge2 = Convert.ToDouble(this.numericUpDown_Bridge.Value); }
                    // Example: dPsi/dt 0.3 and bridge value 1 give (27 − 0.3) / 2.9285714 ≈ 9.12.
                    this.imax_limit = (27 - min_dpsidt2) / (I_Bridge2 + 1.9285714285714286);
                    break;

                case "U=24V, I=15A @ P=300W":
                    // With a bridge value of 0 none of the three branches below runs, so
                    // imax_limit keeps its starting 0, because this method runs once per panel.
                    double min_dpsidt3 = 0, I_Bridge3 = 0;
                    if (this.numericUpDown_dPsi_dt.Text != "" && !this.numericUpDown_dPsi_dt.IsError) { min_dpsidt3 = Convert.ToDouble(this.numericUpDown_dPsi_dt.Value); }
                    if (this.numericUpDown_Bridge.Text != "") { I_Bridge3 = Convert.ToDouble(this.numericUpDown_Bridge.Value); }

                    // Three bands of the bridge value pick the formula: above 4.7, above 1.8, and
                    // any other non-zero value. Example with dPsi/dt 0.3: a value of 5 gives 26.1
                    // / 5 = 5.22, and a value of 3 gives (3.51 + 20.9 − 0.3) / 3 ≈ 8.04.
                    if (I_Bridge3 > 4.7)
                    {
                        this.imax_limit = (26.4 - min_dpsidt3) / I_Bridge3;
                    }
                    else if (I_Bridge3 > 1.8)
                    {
                        this.imax_limit = (1.170 * I_Bridge3 + 20.9 - min_dpsidt3) / I_Bridge3;
                    }
                    else if (I_Bridge3 != 0)
                    {
                        this.imax_limit = (6.660 * I_Bridge3 + 11 - min_dpsidt3) / I_Bridge3;
                    }
                    // Caps the result at 12.5. Example: bridge value 1 and dPsi/dt 0.3 give 6.66 +
                    // 11 − 0.3 = 17.36, which becomes 12.5.
                    if (this.imax_limit > 12.5 && this.imax_limit > 0) this.imax_limit = 12.5;

                    // This module type also produces a flashing warning, but only in admin mode.
                    if (adminmode)
                    {
                        // The service is looked up by name. A null result just skips the message.
                        IMessageService message = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                        if (message != null)
                        {
                            message.Add(enumMessageTypes.Warning, "Powermodul neu flashen, 24V in 32 V ändern!!", "", "");
                        }
                    }
                    break;

                // This description gets no flashing warning, even in admin mode.
                case "U=32V, I=15A @ P=300W":
                    double min_dpsidt4 = 0, I_Bridge4 = 0;
                    if (this.numericUpDown_dPsi_dt.Text != "" && !this.numericUpDown_dPsi_dt.IsError) { min_dpsidt4 = Convert.ToDouble(this.numericUpDown_dPsi_dt.Value); }
                    if (this.numericUpDown_Bridge.Text != "") { I_Bridge4 = Convert.ToDouble(this.numericUpDown_Bridge.Value); }

                    // Same bands and formulas as the 24 V / 300 W case.
                    if (I_Bridge4 > 4.7)
                    {
                        this.imax_limit = (26.4 - min_dpsidt4) / I_Bridge4;
                    }
                    else if (I_Bridge4 > 1.8)
                    {
                        this.imax_limit = (1.170 * I_Bridge4 + 20.9 - min_dpsidt4) / I_Bridge4;
                    }
                    else if (I_Bridge4 != 0)
                    {
                        this.imax_limit = (6.660 * I_Bridge4 + 11 - min_dpsidt4) / I_Bridge4;
                    }
                    if (this.imax_limit > 12.5 && this.imax_limit > 0) this.imax_limit = 12.5;
                    break;

                // The cap of 15 set further down is higher than the 12.5 used for the two other
                // 300 W descriptions.
                case "U=26V, I=15A @ P=300W":

                    double min_dpsidt5 = 0, I_Bridge5 = 0;
                    if (this.numericUpDown_dPsi_dt.Text != "" && !this.numericUpDown_dPsi_dt.IsError) { min_dpsidt5 = Convert.ToDouble(this.numericUpDown_dPsi_dt.Value); }
                    if (this.numericUpDown_Bridge.Text != "") { I_Bridge5 = Convert.ToDouble(this.numericUpDown_Bridge.Value); }

                    // This module uses bands above 4 and above 2. Example with dPsi/dt 0.3 and
                    // bridge value 3: (17 + 3 − 0.3) / 3 ≈ 6.57.
                    if (I_Bridge5 > 4)
                    {
                        // Example: bridge value 5 and dPsi/dt 0.3 give 20.7 / 5 = 4.14.
                        this.imax_limit = (21 - min_dpsidt5) / I_Bridge5;
                    }
                    else if (I_Bridge5 > 2)
                    {
                        this.imax_limit = (17 + I_Bridge5 - min_dpsidt5) / I_Bridge5;
                    }
                    else if (I_Bridge5 != 0)
                    {
                        // Example: bridge value 1.5 and dPsi/dt 0 give (13.5 + 4.125) / 1.5 =
                        // 11.75, which is below the cap.
                        this.imax_limit = (13.5 + 2.75 * I_Bridge5 - min_dpsidt5) / I_Bridge5;
                    }
                    // Caps the result at 15. Example: bridge value 1 gives 13.5 + 2.75 − 0.3 =
                    // 15.95, which becomes 15.
                    if (this.imax_limit > 15) this.imax_limit = 15;
                    break;

                // For an unknown module imax_limit stays 0, so in primary mode any positive I_max
                // is later marked with the warning colour. The warning is skipped when
                // DisableParameterCheck is set.
                default://unexpected powermodul description
                    // Rereads the stored settings before DisableParameterCheck is read.
                    this.userSettings.LoadData();
                    // The setting is converted with Convert.ToBoolean. When it is true, an unknown
                    // module goes unreported.
                    if (!Convert.ToBoolean(this.userSettings["DisableParameterCheck"]))
                    {
                        IMessageService message = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                        if (message != null)
                        {
                            message.Add(enumMessageTypes.Warning, LocalText.getLocalString("String18"), "", "");
                        }
                    }
                    break;
            }
        }




        /// <summary>
        /// Looks only at the first entry of each module's parameter array and skips modules that
        /// return null. If several modules match, the last one wins. km must be set before the
        /// first call.
        /// </summary>
        private void SetModuleDescriptions()
        {
            // GetModuleCount is called again on every pass, and the ushort index is passed
            // straight to GetModuleParam.
            for (ushort moduleIndex = 0; moduleIndex < this.km.GetModuleCount(); moduleIndex++)
            {
                ModuleParam[] modData = this.km.GetModuleParam(moduleIndex);

                if (modData != null)
                {
                    // Module names are compared exactly, including case.
                    if (modData[0].ModuleName == "Powermodule") { powermoduleDescription = modData[0].ModuleDescription; }
                    else if (modData[0].ModuleName == "Mainmodule") { mainmoduleDescription = modData[0].ModuleDescription; }
                }
            }
        }

        /// <summary>
        /// check parameter panel and sets color (according to error messages)
        /// </summary>
        /// <param name="createErrorMessage"></param>
        public bool ParameterCheck(bool createErrorMessage)
        {
            // The current limit is computed only once per panel instance, on the first check.
            // Later edits of dPsi/dt or the bridge value do not recompute imax_limit.
            if (!moduleRead)
            {
                CalcIMaxLimit();
                moduleRead = true;
            }

            //backcolor
            SetdefaultBackColors();

            // The result is a set of ParameterError flags, which the code below tests one by one
            // with bit masks.
            ParameterError parameterErrors = parameter.CheckParameters();

            if (createErrorMessage)
            {
                // Messages are posted only on request. The input handlers pass false, and
                // OnHintEvent passes true.
                ParameterErrorMessage(parameterErrors);
            }

            // Runs after CheckParameters, so the error flags refer to the values as entered rather
            // than the exact recalculated ones.
            parameter.CalcExactValues();

            // Primär-Stromeinstellung muss für Berechnungen immer aufgerufen werden
            if (radioButtonAPrim.Checked)
            {
                // Any exception in this block is swallowed, so a failed settings load or
                // conversion just skips these colours and the button state.
                try
                {
                    // Rereads the stored settings, so the DisableParameterCheck switch can turn
                    // off all the colour checks in this block.
                    this.userSettings.LoadData();
                    if (!Convert.ToBoolean(this.userSettings["DisableParameterCheck"]))
                    {
                        // May be null. Each use below checks it first.
                        IMessageService message = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

                        // I Amplify Check
                        if (Convert.ToDouble(this.numericUpDownImax.Value) > this.imax_limit) this.numericUpDownImax.BackColor = warningColor;
                        // Example: with imax_limit 8.73, an I_max of 9 and an I_min of −9 both
                        // exceed the limit, so both boxes turn yellow.
                        if (Convert.ToDouble(this.numericUpDownImin.Value) < -this.imax_limit) this.numericUpDownImin.BackColor = warningColor;
                        // dPsi/dt is marked together with I_min/I_max because the limit depends on
                        // it.
                        if (this.numericUpDownImin.BackColor == warningColor || this.numericUpDownImax.BackColor == warningColor)
                        {
                            this.numericUpDown_dPsi_dt.BackColor = warningColor;
                            if (message != null)
                            {
                                // String19 is added on each check that finds a warning. The else
                                // branch removes every copy once the currents are back in range.
                                message.Add(enumMessageTypes.Warning, LocalText.getLocalString("String19"), "", "");
                            }
                        }
                        else
                        {
                            // Delete Former Message
                            if (message != null)
                            {
                                int count = message.Count();
                                // After a delete the following messages move down one index. The
                                // l-- and count-- re-examine the same index, so adjacent
                                // duplicates are all removed.
                                for (short l = 0; l < count; l++)
                                {
                                    // Compares each stored message with the current localised
                                    // String19 text.
                                    if (message.Inhalt(l) == LocalText.getLocalString("String19"))
                                    {
                                        message.Delete(l);
                                        l--;
                                        count--;
                                    }
                                }
                            }
                        }

                        // Bereich errechnen, in dem eine Ri-Messung sinnvoll ist
                        Resistance_measure_on_1 = true;
                        // A range error on I_min or I_max disables resistance measurement only
                        // while the custom reference current is off. With a custom current the
                        // boxes are still coloured, but the button stays usable.
                        if ((int)(parameterErrors & (ParameterError.minImin)) != 0 || (int)(parameterErrors & (ParameterError.maxImin)) != 0)
                        {
                            // Range errors from CheckParameters also use the warning colour, the
                            // same colour as the imax_limit check above.
                            this.numericUpDownImin.BackColor = warningColor;
                            if (this.customRefCurrentCheckBox.Checked == false)
                                Resistance_measure_on_1 = false;
                        }
                        Resistance_measure_on_2 = true;
                        if ((int)(parameterErrors & (ParameterError.minImax)) != 0 || (int)(parameterErrors & (ParameterError.maxImax)) != 0)
                        {
                            this.numericUpDownImax.BackColor = this.warningColor;
                            if (this.customRefCurrentCheckBox.Checked == false)
                                Resistance_measure_on_2 = false;
                        }
                        // The button state is set only in this primary branch. For the other
                        // connections, MeasurementObjectChanged has already disabled it.
                        if (Resistance_measure_on_1 && Resistance_measure_on_2)
                        { // Button aktivieren falls Stromsctärke ok ist
                            button_Bridge.Enabled = true;
                        }
                        else
                            //  Button deaktivieren falls Stromsctärke nicht ok ist
                            button_Bridge.Enabled = false;

                    }
                }
                catch { }
            }

            // The error colour replaces any warning colour that the imax_limit check set on this
            // box.
            if (((int)(parameterErrors & ParameterError.min_dPsi_dt) != 0) || ((int)(parameterErrors & ParameterError.max_dPsi_dt) != 0))
                this.numericUpDown_dPsi_dt.BackColor = this.errorColor;

            // Range errors of the bridge value itself. The DAC test below can overwrite this
            // colour.
            if (((int)(parameterErrors & ParameterError.min_bridge) != 0) || ((int)(parameterErrors & ParameterError.max_bridge) != 0))
                this.numericUpDown_Bridge.BackColor = this.errorColor;

            // The DAC value is parsed from its text, so a value outside 0..65535 throws here.
            ushort bridgeDac = Convert.ToUInt16(hm.BridgeBalancing.ToString());
            // Compares the DAC against limit (1024 unless --reslimit is given). With 1024, values
            // up to 819 (below 819.2) get the error colour and 820..1023 the warning colour. This
            // overrides the colour set just above.
            if (bridgeDac < limit)
            {
                if (bridgeDac < limit * 0.8)
                    numericUpDown_Bridge.BackColor = errorColor;
                else
                    numericUpDown_Bridge.BackColor = warningColor;

            }

            // Only a value above the maximum is marked. A delay below the minimum keeps its
            // colour.
            if (bridgeTimeTextBox.IsRangeMaxError)
            {
                bridgeTimeTextBox.BackColor = errorColor;
            }

            // Error if Min or Max Imp > Mssl Max
            if (this.numericUpDownImin.Maximum < this.numericUpDownImax.Value)
            {
                // SetParametersToGUI gives both boxes the same Maximum, so the I_min box's limit
                // also serves as the I_max limit.
                this.numericUpDownImax.Value = this.numericUpDownImax.Maximum;
                // The recursion stops because the clamped value no longer exceeds the maximum on
                // the next pass.
                ParameterCheck(false);
            }
            // The same clamp, applied to I_min.
            if (this.numericUpDownImin.Maximum < this.numericUpDownImin.Value)
            {
                this.numericUpDownImin.Value = this.numericUpDownImin.Maximum;
                ParameterCheck(false);
            }

            // I_Amplify
            labelIAmp.Text = parameter.CurrentAmplify.ToString(LocalText.getLocalString("String49") + " 0.###");

            // Appends the main module's current DAC value to the localised String48 text.
            label_BridgeDAC.Text = LocalText.getLocalString("String48") + hm.BridgeBalancing.ToString();

            // Pumps pending window messages so the new colours paint at once. Queued input
            // handlers may run before this method returns.
            System.Windows.Forms.Application.DoEvents();

            // Only errors reported by CheckParameters make this false. The warning colours set
            // here do not affect the result.
            return parameterErrors == ParameterError.noError;
        }

        /// <summary>
        /// check Geometry parameter panel and sets color (according to error messages)
        /// </summary>
        /// <param name="createErrorMessage"></param>
        private bool GeometryCheck(bool createErrorMessage)
        {
            //backcolor
            SetDefaultGeometryBackColors();

            // Runs the full parameter check, but only the geometry flags decide the colours here.
            ParameterError parameterErrors = parameter.CheckParameters();

            if (createErrorMessage)
            {
                ParameterErrorMessage(parameterErrors);
            }

            // Geometry errors are shown only for connections that show geometry. The primary
            // connection hides these boxes.
            if (this.radioButtonAMess.Checked || this.radioButtonASek.Checked || this.radioButtonAMess2.Checked)
            {
                // DI larger than DA marks both diameter boxes.
                if (((int)(parameterErrors & ParameterError.minDA) != 0) || ((int)(parameterErrors & ParameterError.DI_larger_DA) != 0))
                    this.numericUpDownDA.BackColor = this.errorColor;

                if (((int)(parameterErrors & ParameterError.minDI) != 0) || ((int)(parameterErrors & ParameterError.DI_larger_DA) != 0))
                    this.numericUpDownDI.BackColor = this.errorColor;

                if (((int)(parameterErrors & ParameterError.minH) != 0))
                    this.numericUpDownH.BackColor = this.errorColor;

            }
            // Outside admin mode, a linear adapter diameter outside 8..10 mm is marked with the
            // warning colour. A value inside that range resets the box, including any error colour
            // set above.
            if (radioButtonAMess.Checked && !adminmode)
            {
                // Example: 12 mm gets the warning colour, and 9 mm gets the window colour.
                if (this.numericUpDownDA.Value < (decimal)8 || this.numericUpDownDA.Value > (decimal)10)
                {
                    this.numericUpDownDA.BackColor = this.warningColor;
                }
                else
                    this.numericUpDownDA.BackColor = System.Drawing.SystemColors.Window;
            }

            // Returns the overall parameter result, not only the geometry part.
            return parameterErrors == ParameterError.noError;
        }

        /// <summary>
        /// Sets the dt minimum from the channel count and writes or clears the hint. It is called
        /// by the dt handler, the channel handlers and MeasurementObjectChanged.
        /// </summary>
        private void CheckSamplingTime()
        {
            // Counts distinct indices because measureChannels can hold the same channel twice.
            // Example: 0, 1, 3 and 1 again count as 3, giving a 0.04 ms minimum. Adding channel 4
            // makes 4 channels and 0.16 ms. Five or more give 0.2 ms.
            int channels = measureChannels.Distinct().ToList().Count;
            if (channels <= 3)
            {
                numericUpDown_dt.Minimum = 0.04M;
            }
            else if (channels == 4)
            {
                numericUpDown_dt.Minimum = 0.16M;
            }
            else
            {
                numericUpDown_dt.Minimum = 0.2M;
            }

            // A too-small dt only produces the text hint. The value itself is left unchanged.
            if (numericUpDown_dt.Value < numericUpDown_dt.Minimum)
            {
                // Formats String226 with the minimum, for example 0.16 when four channels are
                // measured.
                minDtErrorText.Text = string.Format(LocalText.getLocalString("String226"), numericUpDown_dt.Minimum.ToString());
            }
            else
            {
                // An empty hint means dt is at or above the minimum.
                minDtErrorText.Text = "";
            }

            // dt always keeps the normal background. Its problems are shown through
            // minDtErrorText.
            this.numericUpDown_dt.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Createerror message
        /// </summary>
        /// <param name="error"></param>
        private void ParameterErrorMessage(ParameterError error)
        {
            // Each error flag adds its own message. Without a message service nothing is reported.
            IMessageService message = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

            if (message == null)
            {
                return;
            }

            if ((error & ParameterError.minH) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String20"), "", "");
            }
            if ((error & ParameterError.minDA) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String21"), "", "");
            }
            if ((error & ParameterError.minDI) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String22"), "", "");
            }
            if ((error & ParameterError.DI_larger_DA) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String23"), "", "");
            }
            if ((error & ParameterError.minA_FE) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String24"), "", "");
            }
            if ((error & ParameterError.minL_FE) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String25"), "", "");
            }
            if ((error & ParameterError.minWP) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String26"), "", "");
            }
            if ((error & ParameterError.minWS) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String27"), "", "");
            }
            if ((error & ParameterError.max_dPsi_dt) != 0)
            {
                // The maximum is read from the parameter and inserted into String28.
                message.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String28"), parameter.GetMax_dPsi_dt().ToString()), "", "");
            }
            if ((error & ParameterError.min_dPsi_dt) != 0)
            {
                message.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String29"), parameter.GetMin_dPsi_dt().ToString()), "", "");
            }
            if ((error & ParameterError.max_dt) != 0)
            {
                // Max_dt_us is in microseconds, so dividing by 1000 gives milliseconds. The format
                // prints up to eight decimals without trailing zeros, so 4000 µs shows as 4.
                message.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String30"), ((parameter.Max_dt_us / 1000).ToString("0.########"))), "", "");
            }
            if ((error & ParameterError.min_dt) != 0)
            {
                // Shows the same minimum as ComboBoxMeasuringChannel_Validating, in ms, with the
                // current channel count.
                message.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String31"), (parameter.Min_dt_us / 1000.0 + parameter.Min_dt_perChannel_us / 1000.0 * parameter.MeasureChannelsCount).ToString("0.########")), "", "");
            }
            if ((error & ParameterError.maxImax) != 0)
            {
                // The upper current limit comes from I_max_RM1 in the parameter's calculation
                // functions.
                message.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String32"), parameter.calcFunctions.I_max_RM1.ToString()), "", "");
            }
            if ((error & ParameterError.maxImin) != 0)
            {
                // The lower limit is the negated I_max_RM1, the same symmetric range that the
                // current boxes get.
                message.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String33"), (-parameter.calcFunctions.I_max_RM1).ToString()), "", "");
            }
            if ((error & ParameterError.minImax) != 0)
            {
                // No limit value is inserted for a too-small I_max.
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String34"), "", "");
            }
            if ((error & ParameterError.min_bridge) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String35"), "", "");
            }
            if ((error & ParameterError.max_bridge) != 0)
            {
                message.Add(enumMessageTypes.Error, LocalText.getLocalString("String36"), "", "");
            }
        }

        /// <summary>
        /// Labels a Normale Messobjekte
        /// </summary>
        public void SetNormalLabels()
        {
            // Restores the standard diameter and height captions. The primary branch of
            // MeasurementObjectChanged replaces the DA and DI captions with its own.
            labelDA.Text = LocalText.getLocalString("String37");
            labelDI.Text = LocalText.getLocalString("String38");
            labelH.Text = LocalText.getLocalString("String39");

            // Both caption sets use the same group caption, String219.
            this.groupBoxGeom.Text = LocalText.getLocalString("String219");
        }

        /// <summary>
        /// Labels a Probentraeger
        /// </summary>
        public void SetSheetAdapterLabels()
        {
            // Sheet adapter captions String40 to String42 for the same three boxes.
            labelDA.Text = LocalText.getLocalString("String40");
            labelDI.Text = LocalText.getLocalString("String41");
            labelH.Text = LocalText.getLocalString("String42");

            this.groupBoxGeom.Text = LocalText.getLocalString("String219");
        }

        /// <summary>
        /// Set parameter in GUI
        /// </summary>
        public void SetParametersToGUI()
        {
            //Object
            switch (parameter.MOConnection)
            {
                // Checking the button runs MeasurementObjectChanged, and the defaults handler if
                // it is attached, before the loops below. The stored values written afterwards
                // therefore win over those defaults.
                case MessobjectConnection.Primary:
                    this.radioButtonAPrim.Checked = true;
                    break;

                case MessobjectConnection.Secondary:
                    this.radioButtonASek.Checked = true;
                    break;

                case MessobjectConnection.Adapter:
                    this.radioButtonAMess.Checked = true;
                    break;

                case MessobjectConnection.AdapterSheet:
                    this.radioButtonAMess2.Checked = true;
                    break;
            }

            // Coil windings, nominal voltage and the polarized flag belong only to the primary
            // connection.
            if (this.parameter.MOConnection == MessobjectConnection.Primary)
            {
                // The handler is detached so that restoring the box does not write MagneticLength
                // back or run a check. −1 marks the polarized case, as in
                // PolarizedCheckbox_CheckedChanged.
                this.polarizedCheckbox.CheckedChanged -= PolarizedCheckbox_CheckedChanged;
                this.polarizedCheckbox.Checked = this.parameter.MagneticLength == -1;
                this.polarizedCheckbox.CheckedChanged += PolarizedCheckbox_CheckedChanged;

                // These boxes are visible only in the primary layout that the switch above has
                // set.
                this.numericCoilWinding.Value = this.parameter.CoilWindings;
                this.numericNominalVoltage.Value = parameter.NominalVoltageValue;
            }
            //winding
            numericUpDownWP.Value = this.parameter.WindingPrimary;
            // The windings are written for every connection, even when the winding group is
            // hidden.
            numericUpDownWS.Value = this.parameter.WindingSecondary;

            //geometrie
            numericUpDownH.Value = Normalize(this.parameter.HeightValue * 1000);
            // Metres to millimetres: 0.05 m × 1000 gives 50.000, which Normalize turns into 50.
            numericUpDownDA.Value = Normalize(this.parameter.ExternalDiameterValue * 1000);
            numericUpDownDI.Value = Normalize(this.parameter.InternalDiameterValue * 1000);

            //measure
            numericUpDownImin.Value = this.parameter.CurrentMinimumValue;
            // I_min is written before I_max. If the I_max handler runs, it resets I_min to −I_max.
            numericUpDownImax.Value = this.parameter.CurrentMaximumValue;
            numericUpDown_dPsi_dt.Value = this.parameter.Magnetic_dPsi_dtValue;
            // Seconds to milliseconds: 0.0002 s becomes 0.2.
            numericUpDown_dt.Value = Normalize(this.parameter.SamplingTimeValue * 1000);
            try
            {
                // A calculated −1 is shown as 1000000. Any exception shows 0.
                numericUpDown_Bridge.Value = Decimal.Round((decimal)parameter.CalcRiByDAC_bridge_balancing(hm.BridgeBalancing), 6);

                // A −1 from the calculation becomes 1000000, the same marker that OnHintEvent
                // uses.
                if (numericUpDown_Bridge.Value == -1)
                    numericUpDown_Bridge.Value = 1000000;

            }
            catch (Exception)
            {
                numericUpDown_Bridge.Value = 0;
            }
            //service

            label_BridgeDAC.Text = LocalText.getLocalString("String48") + " " + parameter.BridgeBalancing;
            // Feedback switch 0 is shown as "V", and any other value as "A".
            label_i.Text = this.parameter.bridgeBalancingFeedbackSwitch == 0 ? "V" : "A";
            // The reference current, delay, sample counts, automatic balancing and timeout are
            // taken straight from the parameter.
            bridgeCurrentTextBox.Value = parameter.customBridgeCurrentValue;
            bridgeTimeTextBox.Value = parameter.bridgeBalancingDelay;
            // When the state changes, this runs CustomRefCurrentCheckBox_CheckedChanged, which
            // decides which bridge inputs are enabled.
            this.customRefCurrentCheckBox.Checked = parameter.customBridgeCurrentEnabled;
            bridgeSamples1TextBox.Value = parameter.bridgeBalancingSamples1;
            bridgeSamples2TextBox.Value = parameter.bridgeBalancingSamples2;
            // A state change here runs the automatic balancing handler, which also sets
            // hm.bridgeManual.
            alwaysBridgeBalancingCheckBox.Checked = parameter.autoBridgeBalanceEnabled;
            timeOutTextBox.Value = parameter.measurementTimeout;
            // The exporter receives the text as shown, not the decimal value.
            seriesAsciiExporter.widerstandTB = numericUpDown_Bridge.Text.ToString();
            CLinHallCoeff.Value = parameter.HallCoefficientValue;
            StrayFieldCoeff.Value = parameter.StrayFieldCoefficientValue;
            // Only the primary connection keeps the bridge group usable.
            if (!this.radioButtonAPrim.Checked)
            {
                this.groupBox_Bridge.Enabled = false;
            }

            //calculation results
            this.numericUpDownImax.Maximum = (decimal)parameter.calcFunctions.I_max_RM1;
            // The limits become ±I_max_RM1 from the current calculation. Example: I_max_RM1 = 10
            // gives a range of −10 to 10.
            this.numericUpDownImax.Minimum = -this.numericUpDownImax.Maximum;
            this.numericUpDownImin.Maximum = (decimal)parameter.calcFunctions.I_max_RM1;
            this.numericUpDownImin.Minimum = -this.numericUpDownImin.Maximum;


            // Bits: 1 = channel 1, 4 = channel 4, 65536 = auto offset channel 1, 131072 = auto
            // offset channel 4. The handlers are detached so that restoring does not alter
            // measureChannels, AdditionalMeasurementChannels or the change tracking. When the
            // value is 0, the boxes keep the state MeasurementObjectChanged gave them.
            if (parameter.AdditionalMeasurementChannels > 0)
            {
                this.checkBoxMeasureChannel1.CheckedChanged -= CheckBoxMeasureChannel1_CheckedChanged;
                this.checkBoxMeasureChannel4.CheckedChanged -= CheckBoxMeasureChannel4_CheckedChanged;
                this.checkBoxOffsetChannel1.CheckedChanged -= checkBoxOffsetChannel1_CheckedChanged;
                this.checkBoxOffsetChannel4.CheckedChanged -= CheckBoxOffsetChannel4_CheckedChanged;

                checkBoxMeasureChannel1.Checked = (parameter.AdditionalMeasurementChannels & 1) != 0;
                checkBoxMeasureChannel4.Checked = (parameter.AdditionalMeasurementChannels & 4) != 0;
                checkBoxOffsetChannel1.Checked = (parameter.AdditionalMeasurementChannels & 65536) != 0;
                checkBoxOffsetChannel4.Checked = (parameter.AdditionalMeasurementChannels & 131072) != 0;

                this.checkBoxMeasureChannel1.CheckedChanged += CheckBoxMeasureChannel1_CheckedChanged;
                this.checkBoxMeasureChannel4.CheckedChanged += CheckBoxMeasureChannel4_CheckedChanged;
                this.checkBoxOffsetChannel1.CheckedChanged += checkBoxOffsetChannel1_CheckedChanged;
                this.checkBoxOffsetChannel4.CheckedChanged += CheckBoxOffsetChannel4_CheckedChanged;
            }
            //Check
            this.ParameterCheck(false);
            // Both checks run without messages. ParameterCheck also refreshes labelIAmp and the
            // DAC label.
            this.GeometryCheck(false);
        }

        /// <summary>
        /// Normalisert decimal values
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private decimal Normalize(decimal value)
        {
            // Dividing by one with 28 trailing zeros gives the smallest scale that still holds the
            // value exactly, which strips trailing zeros. Example: 50.000 becomes 50.
            return value / 1.0000000000000000000000000000m;
        }

        /// <summary>
        /// Messobjekt hat sich geändert.
        /// </summary>
        private void MeasurementObjectChanged(object sender, System.EventArgs e)
        {
            // Runs once per switch. It ignores the CheckedChanged of the button being cleared.
            if (!(sender as System.Windows.Forms.RadioButton).Checked) { return; }//only once
            // The offset boxes are shown only in admin mode, and each is enabled only while its
            // channel box is checked.
            if (this.adminmode)
            {
                this.checkBoxOffsetChannel1.Visible = true;
                this.checkBoxOffsetChannel4.Visible = true;

                this.checkBoxOffsetChannel1.Enabled = this.checkBoxMeasureChannel1.Checked;
                this.checkBoxOffsetChannel4.Enabled = this.checkBoxMeasureChannel4.Checked;
            }
            // The WS box and its label are enabled first, and the primary branch disables them
            // again.
            this.numericUpDownWS.Enabled = true;
            this.labelWS.Enabled = true;
            // At this point only the primary connection enables the bridge button.
            this.button_Bridge.Enabled = (radioButtonAPrim.Checked == true);
            //setting default values on a defined setup
            if (radioButtonAPrim.Checked)
            {
                SetNormalLabels();
                // MOGraph bits are set and cleared individually, so bits outside these four keep
                // their current state.
                parameter.MOConnection = MessobjectConnection.Primary;
                // Each connection sets its own MessobjectConnection and MessobjectTyp. Primary
                // uses Magnet.
                parameter.MOTyp = MessobjectTyp.Magnet;
                parameter.MOGraph |= MessobjectGraph.Psi_I;
                parameter.MOGraph = parameter.MOGraph & ~MessobjectGraph.Phi_Theta;
                parameter.MOGraph = parameter.MOGraph & ~MessobjectGraph.B_H;
                parameter.MOGraph = parameter.MOGraph & ~MessobjectGraph.P_Hprim;

                //implicit setting default values
                this.parameter.HallCoefficientValue = 1M;
                // The secondary winding box is locked for primary, and the winding group is hidden
                // further down as well.
                numericUpDownWS.Enabled = false;
                labelWS.Enabled = false;
                // Primary uses String50 for the dPsi/dt caption. The other three connections use
                // String53.
                label_dPsi_dt.Text = LocalText.getLocalString("String50");
                label_dt.Text = LocalText.getLocalString("String51");
                labelImax.Text = LocalText.getLocalString("String52");
                // Channel 4 gets caption String225 here and for the secondary connection. The
                // adapters use String46.
                checkBoxMeasureChannel4.Text = LocalText.getLocalString("String225");


                // Automatic bridge balancing is forced on only for the primary connection. The
                // other connections force it off and lock the box.
                this.alwaysBridgeBalancingCheckBox.Checked = true;
                this.alwaysBridgeBalancingCheckBox.Enabled = true;
                // Averaging is off for primary and secondary, and on for both adapters.
                this.parameter.co_Average_Enable = false;
                this.groupBox_Bridge.Enabled = true;
                groupBoxGeom.Visible = true;
                // The Hall coefficient inputs belong to the adapters only.
                this.CLinHallCoeff.Visible = false;
                this.labelCHall.Visible = false;
                // The geometry group stays visible for primary, but the dimension boxes are hidden
                // and the coil winding and nominal voltage boxes are shown.
                this.numericUpDownH.Visible = false;
                this.numericUpDownDI.Visible = false;
                this.numericUpDownDA.Visible = false;
                this.numericNominalVoltage.Visible = true;
                this.numericCoilWinding.Visible = true;
                labelH.Visible = false;
                labelDI.Visible = true;
                labelDA.Visible = true;
                // The captions String218, String220 and String221 are used only for primary.
                groupBoxGeom.Text = LocalText.getLocalString("String218");
                labelDA.Text = LocalText.getLocalString("String220");
                labelDI.Text = LocalText.getLocalString("String221");
                this.polarizedCheckbox.Visible = true;
                this.StrayFieldCoeff.Visible = false;
                this.labelStrayFieldCoeff.Visible = false;
                // With the winding group hidden, the winding boxes cannot be edited in this
                // layout.
                groupBoxWind.Visible = false;
                // Every connection gives DA the same wide range. Only primary also sets the coil
                // winding and voltage ranges.
                this.numericUpDownDA.Minimum = 0;
                this.numericUpDownDA.Maximum = new decimal(1000000);
                this.numericCoilWinding.Minimum = 0;
                this.numericCoilWinding.Maximum = new decimal(10000000);
                this.numericNominalVoltage.Minimum = 0;
                this.numericNominalVoltage.Maximum = new decimal(10000000);
                // Both channel boxes and their group are shown for primary, whatever the admin
                // mode.
                this.checkBoxMeasureChannel1.Visible = true;
                this.checkBoxMeasureChannel4.Visible = true;
                this.groupBoxChannels.Visible = true;
                // Primary measures channels 0, 2 and 3. Other connections use 1 instead of 2 and
                // may add 4.
                this.measureChannels.Clear();
                this.measureChannels.Add(0); //Uind
                this.measureChannels.Add(2); //U prim
                this.measureChannels.Add(3); //I prim
                // These assignments run the channel handlers when the state changes. They update
                // measureChannels, the offset boxes and AdditionalMeasurementChannels.
                this.checkBoxMeasureChannel1.Checked = false;
                // Both extra channels start unchecked for primary, so the list keeps only 0, 2 and
                // 3, and the dt minimum is 0.04 ms.
                this.checkBoxMeasureChannel4.Checked = false;
                // No sample picture is shown for primary.
                this.pictureBoxLin.Visible = false;
                this.pictureBoxMag.Visible = false;
                this.pictureBoxSheet.Visible = false;
                this.pictureBoxTor.Visible = false;
                // The automatic dPsi/dt button is disabled for primary.
                this.button_dPsi_dt.Enabled = false;
            }
            else if (radioButtonASek.Checked)
            {
                SetNormalLabels();
                parameter.MOConnection = MessobjectConnection.Secondary;
                // Secondary uses the toroidal sample type.
                parameter.MOTyp = MessobjectTyp.Toroidal;
                parameter.MOGraph |= MessobjectGraph.Psi_I;
                // Secondary and both adapters add the Phi_Theta and B_H graphs to Psi_I. All four
                // connections clear P_Hprim.
                parameter.MOGraph |= MessobjectGraph.Phi_Theta;
                parameter.MOGraph |= MessobjectGraph.B_H;
                parameter.MOGraph = parameter.MOGraph & ~MessobjectGraph.P_Hprim;

                //implicitly setting default values
                this.parameter.HallCoefficientValue = 1M;
                label_dPsi_dt.Text = LocalText.getLocalString("String53");
                label_dt.Text = LocalText.getLocalString("String51");
                labelImax.Text = LocalText.getLocalString("String52");
                checkBoxMeasureChannel4.Text = LocalText.getLocalString("String225");

                // Automatic balancing is switched off and locked. On a state change, its handler
                // sets hm.bridgeManual to true.
                this.alwaysBridgeBalancingCheckBox.Checked = false;
                this.alwaysBridgeBalancingCheckBox.Enabled = false;
                this.parameter.co_Average_Enable = false;
                this.groupBox_Bridge.Enabled = false;
                groupBoxGeom.Visible = true;
                this.numericUpDownH.Visible = true;
                this.labelH.Visible = true;
                this.CLinHallCoeff.Visible = false;
                this.labelCHall.Visible = false;
                this.numericUpDownH.Visible = true;
                this.numericUpDownDI.Visible = true;
                this.numericUpDownDA.Visible = true;
                this.numericNominalVoltage.Visible = false;
                this.numericCoilWinding.Visible = false;
                labelDI.Visible = true;
                labelDA.Visible = true;
                this.polarizedCheckbox.Visible = false;
                this.StrayFieldCoeff.Visible = false;
                this.labelStrayFieldCoeff.Visible = false;
                // Winding caption String223 is used for the ring. The adapters use String224.
                groupBoxWind.Text = LocalText.getLocalString("String223");
                groupBoxWind.Visible = true;

                this.numericUpDownDA.Minimum = 0;
                this.numericUpDownDA.Maximum = new decimal(1000000);
                // Outside admin mode channel 1 is hidden, but it is still checked further down.
                if (!this.adminmode)
                {
                    this.checkBoxMeasureChannel1.Visible = false;
                }
                this.checkBoxMeasureChannel4.Visible = true;
                this.groupBoxChannels.Visible = true;
                this.measureChannels.Clear();
                this.measureChannels.Add(0); //Uind
                this.measureChannels.Add(1); //U prim
                this.measureChannels.Add(3); //I prim
                // Checking channel 1 adds index 1 again to a list that already holds it. The
                // duplicate is why CheckSamplingTime counts distinct channels.
                this.checkBoxMeasureChannel1.Checked = true;
                // Channel 4 stays off for secondary, so the distinct channels are 0, 1 and 3, and
                // the dt minimum is 0.04 ms.
                this.checkBoxMeasureChannel4.Checked = false;
                this.pictureBoxLin.Visible = false;
                this.pictureBoxMag.Visible = false;
                this.pictureBoxSheet.Visible = false;
                // Only the ring picture is shown for secondary.
                this.pictureBoxTor.Visible = true;
                // Secondary is the only connection that enables the automatic dPsi/dt button.
                this.button_dPsi_dt.Enabled = true;
            }
            else if (radioButtonAMess.Checked)
            {
                SetNormalLabels();
                parameter.MOConnection = MessobjectConnection.Adapter;
                // The linear adapter uses MessobjectTyp.Linear.
                parameter.MOTyp = MessobjectTyp.Linear;
                parameter.MOGraph |= MessobjectGraph.Psi_I;
                parameter.MOGraph |= MessobjectGraph.Phi_Theta;
                parameter.MOGraph |= MessobjectGraph.B_H;
                parameter.MOGraph = parameter.MOGraph & ~MessobjectGraph.P_Hprim;

                label_dPsi_dt.Text = LocalText.getLocalString("String53");
                label_dt.Text = LocalText.getLocalString("String51");
                labelImax.Text = LocalText.getLocalString("String52");
                // Channel 4 gets caption String46 for both adapters.
                checkBoxMeasureChannel4.Text = LocalText.getLocalString("String46");


                this.alwaysBridgeBalancingCheckBox.Checked = false;
                this.alwaysBridgeBalancingCheckBox.Enabled = false;
                this.parameter.co_Average_Enable = true;
                this.groupBox_Bridge.Enabled = false;
                groupBoxGeom.Visible = true;
                // The linear adapter hides the height box but shows the Hall coefficient.
                this.numericUpDownH.Visible = false;
                this.labelH.Visible = false;
                this.CLinHallCoeff.Visible = true;
                this.labelCHall.Visible = true;
                this.numericUpDownDI.Visible = true;
                this.numericUpDownDA.Visible = true;
                this.numericNominalVoltage.Visible = false;
                this.numericCoilWinding.Visible = false;
                labelDI.Visible = true;
                labelDA.Visible = true;
                this.polarizedCheckbox.Visible = false;
                this.StrayFieldCoeff.Visible = false;
                this.labelStrayFieldCoeff.Visible = false;
                groupBoxWind.Text = LocalText.getLocalString("String224");
                groupBoxWind.Visible = true;

                this.numericUpDownDA.Minimum = 0;
                this.numericUpDownDA.Maximum = new decimal(1000000);
                // Outside admin mode both channel boxes are hidden. Their group is hidden in every
                // mode.
                if (!this.adminmode)
                {
                    this.checkBoxMeasureChannel1.Visible = false;
                    this.checkBoxMeasureChannel4.Visible = false;
                }
                this.groupBoxChannels.Visible = false;
                this.measureChannels.Clear();
                this.measureChannels.Add(0); //Uind
                this.measureChannels.Add(1); //U prim
                this.measureChannels.Add(3); //I prim
                // The adapters also measure channel 4. That gives four distinct channels and a dt
                // minimum of 0.16 ms.
                this.measureChannels.Add(4); //U1
                // If these boxes were already checked, no event fires. The list then stays exactly
                // as set above.
                this.checkBoxMeasureChannel1.Checked = true;
                this.checkBoxMeasureChannel4.Checked = true;
                // Only the linear picture is shown.
                this.pictureBoxLin.Visible = true;
                this.pictureBoxMag.Visible = false;
                this.pictureBoxSheet.Visible = false;
                this.pictureBoxTor.Visible = false;
                this.button_dPsi_dt.Enabled = false;
            }
            else if (this.radioButtonAMess2.Checked)
            {
                // Sheet captions replace the standard diameter and height captions.
                SetSheetAdapterLabels();
                parameter.MOConnection = MessobjectConnection.AdapterSheet;
                parameter.MOTyp = MessobjectTyp.Sheet;
                parameter.MOGraph |= MessobjectGraph.Psi_I;
                parameter.MOGraph |= MessobjectGraph.Phi_Theta;
                parameter.MOGraph |= MessobjectGraph.B_H;
                parameter.MOGraph = parameter.MOGraph & ~MessobjectGraph.P_Hprim;

                label_dPsi_dt.Text = LocalText.getLocalString("String53");
                label_dt.Text = LocalText.getLocalString("String51");
                labelImax.Text = LocalText.getLocalString("String52");
                checkBoxMeasureChannel4.Text = LocalText.getLocalString("String46");
                this.alwaysBridgeBalancingCheckBox.Checked = false;
                this.alwaysBridgeBalancingCheckBox.Enabled = false;
                this.parameter.co_Average_Enable = true;
                this.groupBox_Bridge.Enabled = false;
                groupBoxGeom.Visible = true;
                this.numericUpDownH.Visible = false;
                this.labelH.Visible = false;
                this.CLinHallCoeff.Visible = true;
                this.labelCHall.Visible = true;
                this.numericUpDownDI.Visible = true;
                this.numericUpDownDA.Visible = true;
                this.numericNominalVoltage.Visible = false;
                this.numericCoilWinding.Visible = false;
                labelDI.Visible = true;
                labelDA.Visible = true;
                this.polarizedCheckbox.Visible = false;
                // The stray-field coefficient is shown only for the sheet adapter.
                this.StrayFieldCoeff.Visible = true;
                this.labelStrayFieldCoeff.Visible = true;
                groupBoxWind.Text = LocalText.getLocalString("String224");
                groupBoxWind.Visible = true;

                this.numericUpDownDA.Minimum = 0;
                this.numericUpDownDA.Maximum = new decimal(1000000);
                this.groupBoxChannels.Visible = false;
                if (!this.adminmode)
                {
                    this.checkBoxMeasureChannel1.Visible = false;
                    this.checkBoxMeasureChannel4.Visible = false;
                }
                this.measureChannels.Clear();
                this.measureChannels.Add(0); //Uind
                this.measureChannels.Add(1); //U prim
                this.measureChannels.Add(3); //I prim
                this.measureChannels.Add(4); //U1
                this.checkBoxMeasureChannel1.Checked = true;
                this.checkBoxMeasureChannel4.Checked = true;
                this.pictureBoxLin.Visible = false;
                this.pictureBoxMag.Visible = false;
                // Only the sheet picture is shown.
                this.pictureBoxSheet.Visible = true;
                this.pictureBoxTor.Visible = false;
                this.button_dPsi_dt.Enabled = false;
            }
            // CheckPanel
            this.ParameterCheck(false);
            //validate sampling time
            this.CheckSamplingTime();
        }
        #endregion init parameter control

        #region GUI event methods
        //--------------------------------------------------------------------
        #region Windungszahl Uprim/Usek
        private void NumericUpDownWP_ValueChanged(object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("WP", parameter.WindingPrimary, numericUpDownWP.Value);
            // The box allows no decimal places, and the cast to uint keeps the whole number.
            parameter.WindingPrimary = (uint)(numericUpDownWP.Value);
            // Windings are saved only for the two adapters.
            if (this.radioButtonAMess.Checked) { this.userSettings.Add("WprimLinMA", numericUpDownWP.Value); }
            else if (this.radioButtonAMess2.Checked) { this.userSettings.Add("WprimSheetMA", numericUpDownWP.Value); }
            // Save runs on every change, even when no key was added.
            userSettings.Save();

            // Only the box's own error state sets its colour here. ParameterCheck is not run.
            if (!numericUpDownWP.IsError)
            {
                numericUpDownWP.BackColor = SystemColors.Window;
            }
            else
            {
                numericUpDownWP.BackColor = errorColor;
            }
        }

        /// <summary>
        /// Same storage rule as for the primary windings.
        /// </summary>
        private void NumericUpDownWS_ValueChanged(object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("WS", parameter.WindingSecondary, numericUpDownWS.Value);
            parameter.WindingSecondary = (uint)(numericUpDownWS.Value);
            if (this.radioButtonAMess.Checked) { this.userSettings.Add("WsecLinMA", numericUpDownWS.Value); }
            else if (this.radioButtonAMess2.Checked) { this.userSettings.Add("WsecSheetMA", numericUpDownWS.Value); }
            userSettings.Save();

            if (!numericUpDownWS.IsError)
            {
                numericUpDownWS.BackColor = SystemColors.Window;
            }
            else
            {
                numericUpDownWS.BackColor = errorColor;
            }
        }
        #endregion Windungszahl

        #region Geometry
        private void NumericUpDownDA_ValueChanged(object sender, System.EventArgs e)
        {
            // The box is in millimetres and the parameter in metres. Example: 50 mm is stored as
            // 0.05.
            this.TrackPostMeasurementParameterChanges("da", parameter.ExternalDiameterValue, numericUpDownDA.Value);
            // Normalize keeps the stored decimal free of trailing zeros after the division.
            parameter.ExternalDiameterValue = Normalize(this.numericUpDownDA.Value / (decimal)1000.0);
            // Only geometry colours are refreshed here. ParameterCheck is not run.
            GeometryCheck(false);
        }

        private void NumericUpDownDI_ValueChanged(object sender, System.EventArgs e)
        {
            // The inner diameter follows the same millimetre-to-metre path as the outer one.
            this.TrackPostMeasurementParameterChanges("di", parameter.InternalDiameterValue, numericUpDownDI.Value);
            parameter.InternalDiameterValue = Normalize(this.numericUpDownDI.Value / (decimal)1000.0);
            GeometryCheck(false);
        }

        private void NumericUpDownH_ValueChanged(object sender, System.EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("h", parameter.HeightValue, numericUpDownH.Value);
            parameter.HeightValue = Normalize(this.numericUpDownH.Value / (decimal)1000.0);
            GeometryCheck(false);
        }

        #endregion Geometry

        #region Measure
        private void NumericUpDown_dPsi_dt_ValueChanged(object sender, EventArgs e)
        {
            // dPsi/dt goes into the parameter without any conversion.
            this.TrackPostMeasurementParameterChanges("Uind", parameter.Magnetic_dPsi_dtValue, numericUpDown_dPsi_dt.Value);
            parameter.Magnetic_dPsi_dtValue = this.numericUpDown_dPsi_dt.Value;
            ParameterCheck(false);
        }

        /// <summary>
        /// A direct I_min edit is recorded on its own and does not change I_max.
        /// </summary>
        private void NumericUpDownImin_ValueChanged(object sender, System.EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("I_min", parameter.CurrentMinimumValue, numericUpDownImin.Value);
            parameter.CurrentMinimumValue = this.numericUpDownImin.Value;
            ParameterCheck(false);
        }

        /// <summary>
        /// I_max drives a symmetric range. I_min is forced to −I_max, and both changes are recorded
        /// before the parameter is updated.
        /// </summary>
        private void NumericUpDownImax_ValueChanged(object sender, EventArgs e)
        {
            // The I_min entry records −I_max as its new value, which matches what is written
            // below.
            this.TrackPostMeasurementParameterChanges("I_max", parameter.CurrentMaximumValue, numericUpDownImax.Value);
            this.TrackPostMeasurementParameterChanges("I_min", parameter.CurrentMinimumValue, -numericUpDownImax.Value);

            parameter.CurrentMaximumValue = this.numericUpDownImax.Value;
            // Writing the I_min box may run NumericUpDownImin_ValueChanged, which stores and
            // checks the same value again.
            this.numericUpDownImin.Value = this.numericUpDownImax.Value * -1;
            parameter.CurrentMinimumValue = this.numericUpDownImin.Value;
            ParameterCheck(false);
        }

        /// <summary>
        /// ParameterCheck runs with the calculated value before the box shows it. Writing the box
        /// then runs its TextChanged handler again.
        /// </summary>
        private void Button_dPsi_dt_Click(object sender, System.EventArgs e)
        {
            // The calculated value is a double and is cast to decimal.
            parameter.Magnetic_dPsi_dtValue = (decimal)parameter.CalcAuto_dPsi_dt();
            ParameterCheck(false);
            this.numericUpDown_dPsi_dt.Value = parameter.Magnetic_dPsi_dtValue;
        }

        /// <summary>
        /// The sampling-time check runs first so the hint reflects the new value. The box is in ms
        /// and the parameter in seconds, so 0.2 becomes 0.0002.
        /// </summary>
        private void NumericUpDown_dt_ValueChanged(object sender, EventArgs e)
        {
            CheckSamplingTime();
            this.TrackPostMeasurementParameterChanges("dt", parameter.SamplingTimeValue, numericUpDown_dt.Value);
            parameter.SamplingTimeValue = this.numericUpDown_dt.Value / (decimal)1000;
        }
        #endregion Measure

        #region service button events

        private void Label_i_Click(object sender, EventArgs e)
        {
            // "V1.8" splits on 'V', 'v' and '.' into "1" and "8". A part that fails to parse
            // counts as 0.
            var version = hm.ParamHM.ModuleVersionSW.Split(new char[] { 'V', 'v', '.' }, StringSplitOptions.RemoveEmptyEntries);
            // A missing or unparsable major part leaves 0, which fails the firmware test below.
            Byte.TryParse(version[0], out byte firmware_version_major);
            // A version without a minor part passes the empty string, so the minor number stays 0.
            Byte.TryParse(version.Length > 1 ? version[1] : "", out byte firmware_version_minor);
            // The click toggles between feedback switch 0 ("V") and 3 ("A"), but only when this
            // firmware check passes. Otherwise it does nothing.
            if (firmware_version_major > 1 || (firmware_version_major == 1 && firmware_version_minor >= 8))
            {
                if (label_i.Text == "A")
                {
                    this.label_i.Text = "V";
                    // Switch value 0 goes with the "V" caption.
                    parameter.bridgeBalancingFeedbackSwitch = 0;
                }
                else
                {
                    this.label_i.Text = "A";
                    // Switch value 3 goes with the "A" caption.
                    parameter.bridgeBalancingFeedbackSwitch = 3;
                }
            }
        }

        private void Button_Bridge_Click(object sender, EventArgs e)
        {
            // The cursor is set back to the default in OnHintEvent, after the result has arrived.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // The status bar is looked up by the name "IStatusbarService". A null result skips
            // every status update.
            IStatusbarService statusbar = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            if (statusbar != null)
            {
                statusbar.SetAmpelBusy();
            }
            if (statusbar != null)
            {
                // Starts a waiting bar with the text String227.
                statusbar.WaitingBarBeginWaiting(LocalText.getLocalString("String227"));
            }

            // The bridge group is locked while the balancing call runs and unlocked straight after
            // it.
            this.groupBox_Bridge.Enabled = false;

            // A current of 0 skips the balancing call further down.
            double current = 0;
            if (this.customRefCurrentCheckBox.Checked)
            {
                // The custom current is taken as entered and is also stored in the parameter.
                current = (double)bridgeCurrentTextBox.Value;
                parameter.customBridgeCurrentValue = bridgeCurrentTextBox.Value;

                var version = hm.ParamHM.ModuleVersionSW.Split(new char[] { 'V', 'v', '.' }, StringSplitOptions.RemoveEmptyEntries);
                Byte firmware_version_major = 0;
                Byte firmware_version_minor = 0;
                if (version.Length > 0)
                {
                    Byte.TryParse(version[0], out firmware_version_major);
                    if (version.Length > 1) Byte.TryParse(version[1], out firmware_version_minor);
                }

                // Delay and sample counts are taken from the boxes only for firmware 1.8 or newer.
                // Older versions keep the stored values.
                if (firmware_version_major > 1 || (firmware_version_major == 1 && firmware_version_minor >= 8))
                {
                    // Each cast to ushort keeps the whole number of its box.
                    parameter.bridgeBalancingDelay = (ushort)bridgeTimeTextBox.Value;
                    parameter.bridgeBalancingSamples1 = (ushort)bridgeSamples1TextBox.Value;
                    parameter.bridgeBalancingSamples2 = (ushort)bridgeSamples2TextBox.Value;
                }

            }
            else
            {
                // half amplitude
                current = parameter.CurrentMaximum * 0.5;

                // maximum 2A for internal reference, because otherwise the Ri could change
                if (current > 2)
                {
                    // Example: I_max 6 A gives 3 A, which becomes 2 A. I_max 1 A gives 0.5 A,
                    // which stays.
                    current = 2;
                }

                // The box is updated only for a positive current, so it keeps its last value
                // otherwise.
                if (current > 0)
                {
                    // Rounded to four decimals before it is shown.
                    bridgeCurrentTextBox.Value = (decimal)Math.Round(current, 4);
                }
            }

            // Balancing is skipped when no current is set or no measuring resistor is known. Its
            // result arrives through OnHint type 103, which updates the Ri box and restores the
            // cursor.
            if (current != 0 && parameter.MeasureResistor != 0)
            {
                hm.CalcBridgeBalancing(current);
            }

            this.groupBox_Bridge.Enabled = true;

            if (statusbar != null)
            {
                // Once the call has returned, the status goes back to ready and the progress bar
                // to 0.
                statusbar.SetAmpelReady();
            }

            if (statusbar != null)
            {
                statusbar.ProgressBarValue(0);
            }
        }

        /// <summary>
        /// Balances the bridge with the current settings, then resets the parameter, but not the
        /// boxes, to the initial values.
        /// </summary>
        public void CheckResistance()
        {
            // Passing null for sender and arguments works because Button_Bridge_Click reads
            // neither.
            this.Button_Bridge_Click(null, null);
            this.SetInitialParameters();
        }

        /// <summary>
        /// Statische Initialisierung von lokalen Variabeln.
        /// Dabei werden Strom, Sampling-Time, Anstiegszeit und Genauigkeit auf Anfangs-Werte gesetzt.
        /// </summary>
        public void SetInitialParameters()
        {
            parameter.CurrentMaximumValue = 1M;
            parameter.CurrentMinimumValue = -1M;
            double sampling_time = 1;//ms

            double IncreaseTime = 1;//ms

            // 1 ms is stored in seconds as 0.001.
            parameter.SamplingTime = Math.Round(sampling_time / 1000, 8);
            parameter.Magnetic_dPsi_dt = IncreaseTime;
        }
        #endregion service button events


        /// <summary>
        /// Eventhandler für Event "OnHint".
        /// Die Eventliste kann der Dokumentation des IModul-Interface entnommen werden.
        /// </summary>
        private void OnHintEvent(object sender, EventMessageEventArgs e)
        {
            // Only hint type 103 is handled here. It brings the bridge result back to this panel.
            if ((int)e.Message.Typ == (int)EventMessageHM.E_BRIDGE_BALANCING)
            {
                IMessageService message = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;


                // Nothing is updated while the main module hardware check fails.
                if (!hm.CheckHardwareMainModule) { return; }

                // A DAC value of 0 has no Ri, so −1 is written as a marker and handled below.
                try
                {
                    // newly clculted Ri from DAC result
                    if (hm.BridgeBalancing != 0)
                        numericUpDown_Bridge.Value = Decimal.Round((decimal)parameter.CalcRiByDAC_bridge_balancing(hm.BridgeBalancing), 6);
                    else
                        numericUpDown_Bridge.Value = (decimal)-1;
                }

                catch (Exception x)
                {
                    message.Add(enumMessageTypes.Error, x.Message, "", "");
                }

                // The −1 marker becomes 1000000, and the box text is then cleared, so the Ri box
                // appears empty.
                if (numericUpDown_Bridge.Value == -1)
                {
                    numericUpDown_Bridge.Value = 1000000;
                    // Assigning the text runs the Ri box's TextChanged handler too.
                    numericUpDown_Bridge.Text = "";
                }
                // Only admin mode keeps the previous Ri and DAC, to report the change in per
                // mille. Example: 2.0 Ω to 2.01 Ω gives (2.01 / 2.0 − 1) × 1000 = 5.
                if (adminmode)
                {
                    // The first result only sets the reference, because no previous Ri exists yet.
                    if (old_resistance != 0)
                    {
                        //Message resistance change
                        double ohm_change_time_1000 = ((Convert.ToDouble(numericUpDown_Bridge.Value) / old_resistance) - 1) * 1000;
                        if (message != null)
                        {
                            string string_ri_change = string.Format(LocalText.getLocalString("String54"), ohm_change_time_1000.ToString("0.###"));
                            // The DAC difference is appended only when a previous DAC exists.
                            if (old_dac != 0)
                            {
                                // Example: 512 to 515 appends " (3 digits)", and 512 to 513
                                // appends " (1 digit)".
                                if (Math.Abs(hm.BridgeBalancing - old_dac) != 1)
                                    string_ri_change += " (" + Math.Abs(hm.BridgeBalancing - old_dac) + " digits)";
                                else
                                    string_ri_change += " (" + Math.Abs(hm.BridgeBalancing - old_dac) + " digit)";
                            }
                            // The change report is posted as an info message.
                            message.Add(enumMessageTypes.Info, string_ri_change, "", "");
                        }
                    }
                    // The shown value is stored as the reference. When the box was cleared, this
                    // is the 1000000 marker.
                    old_resistance = Convert.ToDouble(numericUpDown_Bridge.Value);
                    old_dac = hm.BridgeBalancing;
                }

                // Label setzen
                label_BridgeDAC.Text = "DAC: " + hm.BridgeBalancing;

                // SeriesAsciiExporter zur richtigen Speicherung von Ri
                seriesAsciiExporter.widerstandTB = numericUpDown_Bridge.Value.ToString();
                // The caption is reset only for the primary connection, and only when the message
                // service exists.
                if (message != null)
                {
                    if (this.radioButtonAPrim.Checked)
                        this.labelImax.Text = LocalText.getLocalString("String52");
                }

                // Runs with messages enabled, so the new bridge state is reported to the user.
                ParameterCheck(true);
                // Restores the cursor that Button_Bridge_Click set to waiting.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                // Re-enables the bridge group once the result has been processed.
                this.groupBox_Bridge.Enabled = true;

            }
        }

        /// <summary>
        /// in GUI NumericBox value is changed next upper Ri
        /// </summary>
        public void NumericUpDown_Bridge_ValueChanged(object sender, EventArgs e)
        {
            // A hand-entered Ri is converted back to a DAC value and written to the main module.
            hm.BridgeBalancing = parameter.CalcDAC_bridge_balancingByRi((double)numericUpDown_Bridge.Value);
            // The check now colours the bridge box from the new DAC value.
            ParameterCheck(false);

            // SeriesAsciiExporter zur richtigen Speicherung von Ri
            seriesAsciiExporter.widerstandTB = numericUpDown_Bridge.Text.ToString();
        }

        #endregion GUI event methods

        private void ParameterPanel_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                // Fills the parent but leaves 60 pixels of its height free.
                this.Size = new Size(this.Parent.Size.Width, this.Parent.Size.Height - 60);
            }
        }

        /// <summary>
        /// Neuberechnung der Messobjekteinstellungen
        /// </summary>
        public void ComboBoxMeasuringChannel_Validating(object sender, CancelEventArgs e)
        {
            // Only channels 0..15 marked available (1) are rewritten from measureChannels. The
            // others keep their current entry.
            for (int i = 0; i < 16; i++)
            {
                if (parameter.AvailableMeasureChannels[i] == 1)
                {
                    if (this.measureChannels.Contains(i))
                    {
                        parameter.MeasureChannels[i] = 1;
                    }
                    else
                    {
                        parameter.MeasureChannels[i] = 0;
                    }
                }
            }
            // Channels 1 and 4 follow the check boxes, overriding whatever measureChannels said
            // about them.
            if (this.checkBoxMeasureChannel1.Checked)
            {
                parameter.MeasureChannels[1] = 1;
            }
            else
            {
                parameter.MeasureChannels[1] = 0;
            }

            if (this.checkBoxMeasureChannel4.Checked)
            {
                parameter.MeasureChannels[4] = 1;
            }
            else
            {
                parameter.MeasureChannels[4] = 0;
            }
            // Minimum dt in ms is the base time plus a per-channel time times the channel count.
            // Example: 20 µs + 10 µs × 3 = 0.05 ms. This replaces the stepped minimum from
            // CheckSamplingTime until that runs again.
            numericUpDown_dt.Minimum = (decimal)((parameter.Min_dt_us / 1000.0) + ((parameter.Min_dt_perChannel_us / 1000.0) * parameter.MeasureChannelsCount));
        }

        private void NumericTextBoxCLin_ValueChanged(object sender, EventArgs e)
        {
           
            this.TrackPostMeasurementParameterChanges("hall", parameter.HallCoefficientValue, CLinHallCoeff.Value);
            parameter.HallCoefficientValue = this.CLinHallCoeff.Value;
            // The check runs before saving, so the value is saved even when it is in error.
            ParameterCheck(false);
            // The Hall coefficient is stored per adapter type. Other connections do not save it.
            if (this.radioButtonAMess.Checked) { this.userSettings.Add("HallCoefficientLinMA", CLinHallCoeff.Value); }
            else if (this.radioButtonAMess2.Checked) { this.userSettings.Add("HallCoefficientSheetMA", CLinHallCoeff.Value); }
            // Save runs even when neither adapter is selected.
            this.userSettings.Save();
        }

        public void AlwaysBridgeBalancingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // bridgeManual is always the inverse of automatic balancing.
            this.hm.bridgeManual = !(this.alwaysBridgeBalancingCheckBox.Checked);
            // The parameter keeps the same state as the box.
            this.parameter.autoBridgeBalanceEnabled = this.alwaysBridgeBalancingCheckBox.Checked;
        }

        public void CustomRefCurrentCheckBox_CheckedChanged(Object sender, EventArgs e)
        {
            // The sample boxes start hidden and are shown again only in admin mode with a custom
            // current.
            this.bridgeSamples1TextBox.Visible = false;
            this.bridgeSamples2TextBox.Visible = false;
            this.bridgeSamples1TextBox.Enabled = false;
            this.bridgeSamples2TextBox.Enabled = false;
            if (this.customRefCurrentCheckBox.Checked)
            {
                // Inside this branch the box is checked, so these assignments enable the inputs.
                this.bridgeCurrentTextBox.Enabled = this.customRefCurrentCheckBox.Checked;
                var version = hm.ParamHM.ModuleVersionSW.Split(new char[] { 'V', 'v', '.' }, StringSplitOptions.RemoveEmptyEntries);
                Byte firmware_version_major = 0;
                Byte firmware_version_minor = 0;
                if (version.Length > 0)
                {
                    Byte.TryParse(version[0], out firmware_version_major);
                    if (version.Length > 1) Byte.TryParse(version[1], out firmware_version_minor);
                }
                // Delay input is enabled only when this firmware check passes.
                if (firmware_version_major > 1 || (firmware_version_major == 1 && firmware_version_minor >= 8))
                {
                    // The delay box and its caption follow the current box, which is enabled at
                    // this point.
                    this.bridgeTimeTextBox.Enabled = this.bridgeCurrentTextBox.Enabled;
                    this.label_t.Enabled = this.bridgeCurrentTextBox.Enabled;
                }
                if (this.adminmode)
                {
                    this.bridgeSamples1TextBox.Visible = this.customRefCurrentCheckBox.Checked;
                    this.bridgeSamples1TextBox.Enabled = this.customRefCurrentCheckBox.Checked;

                    this.bridgeSamples2TextBox.Visible = this.customRefCurrentCheckBox.Checked;
                    this.bridgeSamples2TextBox.Enabled = this.customRefCurrentCheckBox.Checked;

                }
                // Choosing a custom current enables the bridge button.
                this.button_Bridge.Enabled = this.customRefCurrentCheckBox.Checked;
            }
            else
            {

                // Here the box is unchecked, so every custom-current input is disabled and the
                // sample boxes are hidden.
                this.bridgeCurrentTextBox.Enabled = this.customRefCurrentCheckBox.Checked;
                this.bridgeTimeTextBox.Enabled = this.customRefCurrentCheckBox.Checked;
                this.label_t.Enabled = this.customRefCurrentCheckBox.Checked;
                this.bridgeSamples1TextBox.Visible = this.customRefCurrentCheckBox.Checked;
                this.bridgeSamples1TextBox.Enabled = this.customRefCurrentCheckBox.Checked;

                this.bridgeSamples2TextBox.Visible = this.customRefCurrentCheckBox.Checked;
                this.bridgeSamples2TextBox.Enabled = this.customRefCurrentCheckBox.Checked;
            }
            // The DAC and amplification labels follow the visibility of the sample box, so they
            // appear only in admin mode with a custom current.
            this.label_BridgeDAC.Visible = this.bridgeSamples1TextBox.Visible;
            this.labelIAmp.Visible = this.bridgeSamples1TextBox.Visible;
            // The choice is kept in the parameter, and SetParametersToGUI restores it.
            this.parameter.customBridgeCurrentEnabled = this.customRefCurrentCheckBox.Checked;
            if (this.customRefCurrentCheckBox.Checked)
            {
                // The unit caption is the ohm sign in both states. Only whether label_i and
                // label_t are enabled differs.
                label_Bridge.Text = "Ω";
                label_i.Enabled = true;
                label_t.Enabled = true;
            }
            else
            {
                label_Bridge.Text = "Ω";
                label_i.Enabled = false;
                label_t.Enabled = false;
            }
        }

        /// <summary>
        /// Every change of the reference current is tracked and rechecked.
        /// </summary>
        public void BridgeCurrentTextBox_TextChanged(Object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("bb_U", parameter.customBridgeCurrentValue, bridgeCurrentTextBox.Value);
            parameter.customBridgeCurrentValue = bridgeCurrentTextBox.Value;
            ParameterCheck(false);
        }

        private void TimeOutTextBox_TextChanged(Object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("timeout", parameter.measurementTimeout, timeOutTextBox.Value);
            parameter.measurementTimeout = timeOutTextBox.Value;
            // An error in the timeout box is shown in the warning colour, while the winding boxes
            // use the error colour.
            if (!timeOutTextBox.IsError)
            {
                timeOutTextBox.BackColor = SystemColors.Window;
            }
            else
            {
                timeOutTextBox.BackColor = this.warningColor;
            }
            ParameterCheck(false);
        }

        private void BridgeTimeTextBox_TextChanged(Object sender, EventArgs e)
        {
            // The stored delay is cast to decimal for the tracker.
            this.TrackPostMeasurementParameterChanges("bb_t", (decimal)parameter.bridgeBalancingDelay, bridgeTimeTextBox.Value);
            // The cast to UInt16 keeps the whole number.
            parameter.bridgeBalancingDelay = (UInt16)bridgeTimeTextBox.Value;
            ParameterCheck(false);
        }

        private void BridgeSamples1TextBox_TextChanged(Object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("bb_sample1", (decimal)parameter.bridgeBalancingSamples1, bridgeSamples1TextBox.Value);
            parameter.bridgeBalancingSamples1 = (UInt16)bridgeSamples1TextBox.Value;
            ParameterCheck(false);
        }

        private void BridgeSamples2TextBox_TextChanged(Object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("bb_sample2", (decimal)parameter.bridgeBalancingSamples2, bridgeSamples2TextBox.Value);
            parameter.bridgeBalancingSamples2 = (UInt16)bridgeSamples2TextBox.Value;
            ParameterCheck(false);
        }
        /// <summary>
        /// With this firmware check passing, feedback starts as voltage ("V", switch 0) whatever
        /// was loaded before.
        /// </summary>
        private void ParameterPanel_Load(object sender, EventArgs e)
        {
            if (this.adminmode)
            {
                // The Ri box is enabled from code only in admin mode.
                this.numericUpDown_Bridge.Enabled = true;
            }
            // Same version parsing as in Button_Bridge_Click: a missing or unparsable part counts
            // as 0.
            var version = hm.ParamHM.ModuleVersionSW.Split(new char[] { 'V', 'v', '.' }, StringSplitOptions.RemoveEmptyEntries);
            Byte firmware_version_major = 0;
            Byte firmware_version_minor = 0;
            if (version.Length > 0)
            {
                Byte.TryParse(version[0], out firmware_version_major);
                if (version.Length > 1) Byte.TryParse(version[1], out firmware_version_minor);
            }
            // Example: "V2.0" and "V1.8" pass. "V1.7" leaves the label and the switch unchanged.
            if (firmware_version_major > 1 || (firmware_version_major == 1 && firmware_version_minor >= 8))
            {
                label_i.Text = "V";
                parameter.bridgeBalancingFeedbackSwitch = 0;
            }
        }


        /// <summary>
        /// The stray-field coefficient is stored only for the sheet adapter.
        /// </summary>
        private void StrayFieldCoeff_TextChanged(object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("stray", parameter.StrayFieldCoefficientValue, StrayFieldCoeff.Value);
            parameter.StrayFieldCoefficientValue = StrayFieldCoeff.Value;
            ParameterCheck(false);
            if (this.radioButtonAMess2.Checked) { this.userSettings.Add("StrayFieldCoefficient", StrayFieldCoeff.Value); }
            this.userSettings.Save();
        }

        private void ComboBoxMeasuringChannel_CloseDrop(object sender, EventArgs e)
        {
            // Closing the channel drop-down rechecks the panel.
            ParameterCheck(false);
        }
        /// <summary>
        /// MagneticLength −1 marks a polarized sample, and 0 marks a normal one.
        /// </summary>
        private void PolarizedCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.polarizedCheckbox.Checked)
            {
                parameter.MagneticLength = -1;
            }
            else
            {
                parameter.MagneticLength = 0;
            }
            ParameterCheck(false);
        }

        /// <summary>
        /// Coil windings and nominal voltage update the parameter without running a check.
        /// </summary>
        private void NumericCoilWinding_ValueChanged(object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("coil_windings", parameter.CoilWindings, numericCoilWinding.Value);
            // The cast to uint keeps the whole number, and the box allows no decimals.
            this.parameter.CoilWindings = (uint)this.numericCoilWinding.Value;
        }

        private void NumericNominalVoltage_ValueChanged(object sender, EventArgs e)
        {
            this.TrackPostMeasurementParameterChanges("U_nom", parameter.NominalVoltageValue, numericNominalVoltage.Value);
            this.parameter.NominalVoltageValue = this.numericNominalVoltage.Value;
        }

        /// <summary>
        /// Keeps parameter.PostMeasurementParameterChange as "name:old|name:old", with one entry
        /// per parameter that holds its value from before the first change. Later changes of the
        /// same parameter keep that first value, and changing back to it removes the entry.
        /// Example: I_max 2 → 3 stores "I_max:2", 3 → 4 leaves it as is, and 4 → 2 removes it. The
        /// tracker must be called before the parameter is overwritten, because oldValue is read
        /// from the parameter.
        /// </summary>
        private void TrackPostMeasurementParameterChanges(String parameter_name, Decimal oldValue, Decimal newValue)
        {
            // The tree view service marks the node italic while changes are recorded, and normal
            // once none remain.
            ITreeViewService treeview = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;
            Boolean name_found = false;
            string newPostMeasurementParameterChange = "";

            List<KeyValuePair<string, decimal>> parameter_list = new List<KeyValuePair<String, decimal>>();
            // Stays empty while nothing is recorded, so the parsing loop does nothing.
            string[] items = new String[0];
            if (this.parameter.PostMeasurementParameterChange != null)
            {
                // Values are written with decimal.ToString and read back with Convert.ToDecimal,
                // both under the current culture. ':' and '|' never occur in a decimal's text, so
                // splitting on them stays unambiguous.
                items = this.parameter.PostMeasurementParameterChange.Split(new Char[] { '|' });
            }
            foreach (string item in items)
            {
                // Each item has the form "name:value". parts[0] is the name, and parts[1] is the
                // value.
                string[] parts = item.Split(new Char[] { ':' });
                parameter_list.Add(new KeyValuePair<String, decimal>(parts[0], Convert.ToDecimal(parts[1])));
            }

            foreach (KeyValuePair<string, decimal> entry in parameter_list)
            {
                if (entry.Key == parameter_name)
                {
                    name_found = true;
                    // The value is back at the recorded first value, so the entry is dropped.
                    if (entry.Value == newValue)
                    {
                        // Removing from the list inside the foreach is allowed only because the
                        // break leaves the loop right after.
                        parameter_list.Remove(entry);
                        break;
                    }
                }
            }

            // A parameter seen for the first time records its value from before this change, not
            // the new one.
            if (!name_found)
            {
                parameter_list.Add(new KeyValuePair<String, decimal>(parameter_name, oldValue));
            }

            foreach (KeyValuePair<string, decimal> entry in parameter_list)
            {
                // Example: entries I_max:2 and dt:1 build "I_max:2|dt:1|", and the last '|' is
                // then cut.
                newPostMeasurementParameterChange += entry.Key + ":" + entry.Value.ToString() + "|";
            }

            // An empty list means every tracked value is back to its original. The string then
            // becomes null and the tree node loses its italic style.
            if (newPostMeasurementParameterChange.Length > 0)
            {
                treeview.SetNodeItalic();
                // Drops the trailing '|' added by the loop above.
                this.parameter.PostMeasurementParameterChange = newPostMeasurementParameterChange.Substring(0, newPostMeasurementParameterChange.Length - 1);
            }
            else
            {
                treeview.SetNodeNormal();
                this.parameter.PostMeasurementParameterChange = null;
            }
        }
        /// <summary>
        /// Fills calcFunctions.Offset from a single block read. BridgeCurrentTextBox_Enter creates
        /// calcFunctions right before it calls this.
        /// </summary>
        private void ReadOffset()
        {
            // Reads 36 registers from address 1001. Fourteen 16-bit offsets occupy indices 0..13,
            // and eleven floats of two registers each occupy 14..35.
            ModbusDataConvert modbusDataConvert = new ModbusDataConvert();
            modbusDataConvert.Data = km.ReadDataBlock((UInt16)hm.ParamHM.SerialNumber, (ushort)MemoryAddressHM.OFFSET_ADC_UOUT, 36);
            // Each field is read by its register index within the same block, and OffsetAddressHM
            // supplies those indices.
            calcFunctions.Offset.Offset_ADC_UOUT = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_UOut);
            calcFunctions.Offset.Offset_ADC_USEK = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_USek);
            calcFunctions.Offset.Offset_ADC_UPRIM_V1 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_Uprim_V1);
            calcFunctions.Offset.Offset_ADC_UPRIM_V256 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_Uprim_V256);
            calcFunctions.Offset.Offset_ADC_I_V1 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_I_V1);
            calcFunctions.Offset.Offset_ADC_I_V256 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_I_V256);
            calcFunctions.Offset.Offset_ADC_HALL = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_Hall);
            calcFunctions.Offset.Offset_ADC_IN1 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_U_IN1);
            calcFunctions.Offset.Offset_ADC_GND = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_U_GND);
            calcFunctions.Offset.Offset_RK_UOUT = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.RK_UOut);
            calcFunctions.Offset.Offset_RK_USEK = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.RK_USek);
            calcFunctions.Offset.Offset_RK_UPRIM_V1 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.RK_Uprim_V1);
            calcFunctions.Offset.Offset_RK_UPRIM_V256 = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.RK_Uprim_V256);
            calcFunctions.Offset.Offset_RK_I = modbusDataConvert.ToUInt16((ushort)OffsetAddressHM.RK_I);
            calcFunctions.Offset.Factor_ADC_UOUT = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_UOut);
            calcFunctions.Offset.Factor_ADC_USEK = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_USek);
            calcFunctions.Offset.Factor_ADC_UPRIM = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_Uprim);
            calcFunctions.Offset.Factor_ADC_I = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_I);
            calcFunctions.Offset.Factor_ADC_HALL = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_Hall);
            calcFunctions.Offset.Factor_ADC_IN1 = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_U_IN1);
            calcFunctions.Offset.Factor_ADC_GND = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_U_GND);
            calcFunctions.Offset.Factor_RK_UOUT = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_UOut);
            calcFunctions.Offset.Factor_RK_USEK = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_USek);
            calcFunctions.Offset.Factor_RK_UPRIM = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_Uprim);
            calcFunctions.Offset.Factor_RK_I = modbusDataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_I);

            // Implausible offsets only raise a warning. Defaults replace them in admin mode only.
            if (calcFunctions.Offset.OffsetError())
            {
                IMessageService message = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (message != null)
                {
                    // The warning carries the current time in its last argument.
                    message.Add(enumMessageTypes.Warning, LocalText.getLocalString("String102"), "", System.DateTime.Now.ToString());
                }
                if (adminmode)
                {
                    // In admin mode the defaults replace the values just read. Otherwise the read
                    // values stay.
                    calcFunctions.Offset.SetDefaultOffset();
                }
            }
        }

        private void BridgeCurrentTextBox_Enter(object sender, EventArgs e)
        {
            // The designer starts AllowTextValueGreaterMaximum as true, and clearing it here makes
            // this block run only on the first focus. The device range is read then.
            if (this.bridgeCurrentTextBox.AllowTextValueGreaterMaximum == true)
            {
                this.bridgeCurrentTextBox.AllowTextValueGreaterMaximum = false;
                this.bridgeCurrentTextBox.AllowTextValueLessMinimum = false;

                // The first creation of calcFunctions, built from the main module's parameters.
                calcFunctions = new CalcFunctionsHM(hm.ParamHM);
                // The offsets must be read before CalcDAC_UOUT, which uses them. Example: if it
                // returns 23.7, the allowed range becomes −23..23.
                ReadOffset();
                bridgeCurrentTextBox.Maximum = Math.Floor((decimal)calcFunctions.CalcDAC_UOUT(0));
                bridgeCurrentTextBox.Minimum = -bridgeCurrentTextBox.Maximum;

            }
        }
        /// <summary>
        /// While detached, checking a connection button changes the layout but applies no defaults,
        /// so loaded values survive.
        /// </summary>
        public void DeactivateRadioButtonChange_Defaults()
        {
            this.radioButtonAMess2.CheckedChanged -= SetDefaultValues_OnMeasurementObjectChanged;
            this.radioButtonAMess.CheckedChanged -= SetDefaultValues_OnMeasurementObjectChanged;
            this.radioButtonAPrim.CheckedChanged -= SetDefaultValues_OnMeasurementObjectChanged;
            this.radioButtonASek.CheckedChanged -= SetDefaultValues_OnMeasurementObjectChanged;
        }

        /// <summary>
        /// Each call adds one more subscription without checking. Calling it twice without a
        /// Deactivate makes the defaults run twice per change.
        /// </summary>
        public void ActivateRadioButtonChangeDefaults()
        {
            this.radioButtonAMess2.CheckedChanged += SetDefaultValues_OnMeasurementObjectChanged;
            this.radioButtonAMess.CheckedChanged += SetDefaultValues_OnMeasurementObjectChanged;
            this.radioButtonAPrim.CheckedChanged += SetDefaultValues_OnMeasurementObjectChanged;
            this.radioButtonASek.CheckedChanged += SetDefaultValues_OnMeasurementObjectChanged;

        }

        /// <summary>
        /// Unchecking channel 4 forces its auto offset on, while the offset box is disabled.
        /// </summary>
        private void CheckBoxMeasureChannel4_CheckedChanged(object sender, EventArgs e)
        {
            // The offset box for channel 4 is usable only while channel 4 is measured.
            this.checkBoxOffsetChannel4.Enabled = this.checkBoxMeasureChannel4.Checked;
            if (this.checkBoxMeasureChannel4.Checked)
            {
                // Add does not check for an existing 4, so the list can hold it twice, which is
                // why CheckSamplingTime counts distinct values.
                this.measureChannels.Add(4);
            }
            else
            {
                // Remove takes out only one occurrence.
                this.measureChannels.Remove(4);
                this.checkBoxOffsetChannel4.Checked = true;
            }
            // The mask is rebuilt after the list and the offset box have changed.
            CalcAdditionalMeasurementChannel();
            // The dt minimum follows the new channel count.
            this.CheckSamplingTime();
        }
        /// <summary>
        /// Checking channel 1 also turns on its auto offset, and unchecking turns it off.
        /// </summary>
        private void CheckBoxMeasureChannel1_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxOffsetChannel1.Enabled = this.checkBoxMeasureChannel1.Checked;
            if (this.checkBoxMeasureChannel1.Checked)
            {
                this.measureChannels.Add(1);
                // When its state changes, setting this box runs
                // checkBoxOffsetChannel1_CheckedChanged, which also clears offsetUsek.
                this.checkBoxOffsetChannel1.Checked = true;
            }
            else
            {
                this.measureChannels.Remove(1);
                this.checkBoxOffsetChannel1.Checked = false;
            }
            CalcAdditionalMeasurementChannel();
            this.CheckSamplingTime();
        }
        /// <summary>
        /// The offset handlers recalculate the bit mask themselves, so a change coming from a
        /// channel box runs the calculation twice with the same result.
        /// </summary>
        private void CheckBoxOffsetChannel4_CheckedChanged(object sender, EventArgs e)
        {
            this.parameter.AutoOffsetCh4 = this.checkBoxOffsetChannel4.Checked;
            CalcAdditionalMeasurementChannel();
        }

        private void checkBoxOffsetChannel1_CheckedChanged(object sender, EventArgs e)
        {
            this.parameter.AutoOffsetCh1 = this.checkBoxOffsetChannel1.Checked;
            // Changing the auto offset for channel 1 discards the stored secondary offset.
            this.parameter.offsetUsek = 0;
            CalcAdditionalMeasurementChannel();
        }

        /// <summary>
        /// Example: channel 1 with its auto offset gives 1 | 65536 = 65537. Channel 4 with its auto
        /// offset gives 4 | 131072 = 131076.
        /// </summary>
        private void CalcAdditionalMeasurementChannel()
        {
            int value = 0;
            if (this.checkBoxMeasureChannel1.Checked)
            {
                value |= 1;
            }
            if (this.checkBoxMeasureChannel4.Checked)
            {
                value |= 4;
            }
            if (this.checkBoxOffsetChannel1.Checked)
            {
                value |= 65536;
            }
            if (this.checkBoxOffsetChannel4.Checked)
            {
                value |= 131072;
            }

            this.TrackPostMeasurementParameterChanges("addChannels", (decimal)this.parameter.AdditionalMeasurementChannels, (decimal)value);
            this.parameter.AdditionalMeasurementChannels = value;
        }

        /// <summary>
        /// Only the exact culture "de-DE" gets a comma. Every other culture, including other comma
        /// cultures, gets '.'.
        /// </summary>
        private string CurrentLanguageDecimalSeprator()
        {
            // Example: "de-DE" gives "," and "de-AT" gives ".".
            if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE") return ",";
            else return ".";
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's components are released only when disposing is true.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterPanel));
            this.groupBox_Bridge = new System.Windows.Forms.GroupBox();
            this.bridgeSamples2TextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.bridgeSamples1TextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.label_t = new System.Windows.Forms.Label();
            this.bridgeTimeTextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.button_Bridge = new System.Windows.Forms.Button();
            this.bridgeCurrentTextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.customRefCurrentCheckBox = new System.Windows.Forms.CheckBox();
            this.alwaysBridgeBalancingCheckBox = new System.Windows.Forms.CheckBox();
            this.numericUpDown_Bridge = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.label_i = new System.Windows.Forms.Label();
            this.label_Bridge = new System.Windows.Forms.Label();
            this.label_BridgeDAC = new System.Windows.Forms.Label();
            this.label_timeout = new System.Windows.Forms.Label();
            this.label_dt = new System.Windows.Forms.Label();
            this.button_dPsi_dt = new System.Windows.Forms.Button();
            this.label_dPsi_dt = new System.Windows.Forms.Label();
            this.groupBoxI = new System.Windows.Forms.GroupBox();
            this.numericUpDownImin = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericUpDown_dPsi_dt = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericUpDownImax = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.labelIAmp = new System.Windows.Forms.Label();
            this.labelImin = new System.Windows.Forms.Label();
            this.labelImax = new System.Windows.Forms.Label();
            this.groupBoxGeom = new System.Windows.Forms.GroupBox();
            this.numericCoilWinding = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericNominalVoltage = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.pictureBoxSheet = new System.Windows.Forms.PictureBox();
            this.numericUpDownH = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericUpDownDI = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericUpDownDA = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.pictureBoxMag = new System.Windows.Forms.PictureBox();
            this.pictureBoxLin = new System.Windows.Forms.PictureBox();
            this.labelH = new System.Windows.Forms.Label();
            this.labelDI = new System.Windows.Forms.Label();
            this.labelDA = new System.Windows.Forms.Label();
            this.pictureBoxTor = new System.Windows.Forms.PictureBox();
            this.polarizedCheckbox = new System.Windows.Forms.CheckBox();
            this.labelCHall = new System.Windows.Forms.Label();
            this.groupBoxWind = new System.Windows.Forms.GroupBox();
            this.numericUpDownWS = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.labelStrayFieldCoeff = new System.Windows.Forms.Label();
            this.StrayFieldCoeff = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericUpDownWP = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.labelWS = new System.Windows.Forms.Label();
            this.labelWP = new System.Windows.Forms.Label();
            this.CLinHallCoeff = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.groupBoxGraph = new System.Windows.Forms.GroupBox();
            this.timeOutTextBox = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.numericUpDown_dt = new SYTARA.Mechatronik.Controls.NumericTextBox();
            this.checkBoxMeasureChannel1 = new System.Windows.Forms.CheckBox();
            this.checkBoxMeasureChannel4 = new System.Windows.Forms.CheckBox();
            this.groupBoxConnect = new System.Windows.Forms.GroupBox();
            this.radioButtonAMess2 = new System.Windows.Forms.RadioButton();
            this.radioButtonAMess = new System.Windows.Forms.RadioButton();
            this.radioButtonASek = new System.Windows.Forms.RadioButton();
            this.radioButtonAPrim = new System.Windows.Forms.RadioButton();
            this.labelMeas = new System.Windows.Forms.Label();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.groupBoxChannels = new System.Windows.Forms.GroupBox();
            this.checkBoxOffsetChannel1 = new System.Windows.Forms.CheckBox();
            this.checkBoxOffsetChannel4 = new System.Windows.Forms.CheckBox();
            this.minDtErrorText = new System.Windows.Forms.Label();
            this.groupBox_Bridge.SuspendLayout();
            this.groupBoxI.SuspendLayout();
            this.groupBoxGeom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSheet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTor)).BeginInit();
            this.groupBoxWind.SuspendLayout();
            this.groupBoxGraph.SuspendLayout();
            this.groupBoxConnect.SuspendLayout();
            this.groupBoxChannels.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Bridge
            // 
            this.groupBox_Bridge.Controls.Add(this.bridgeSamples2TextBox);
            this.groupBox_Bridge.Controls.Add(this.bridgeSamples1TextBox);
            this.groupBox_Bridge.Controls.Add(this.label_t);
            this.groupBox_Bridge.Controls.Add(this.bridgeTimeTextBox);
            this.groupBox_Bridge.Controls.Add(this.button_Bridge);
            this.groupBox_Bridge.Controls.Add(this.bridgeCurrentTextBox);
            this.groupBox_Bridge.Controls.Add(this.customRefCurrentCheckBox);
            this.groupBox_Bridge.Controls.Add(this.alwaysBridgeBalancingCheckBox);
            this.groupBox_Bridge.Controls.Add(this.numericUpDown_Bridge);
            this.groupBox_Bridge.Controls.Add(this.label_i);
            this.groupBox_Bridge.Controls.Add(this.label_Bridge);
            resources.ApplyResources(this.groupBox_Bridge, "groupBox_Bridge");
            this.groupBox_Bridge.Name = "groupBox_Bridge";
            this.groupBox_Bridge.TabStop = false;
            // 
            // bridgeSamples2TextBox
            // 
            resources.ApplyResources(this.bridgeSamples2TextBox, "bridgeSamples2TextBox");
            this.bridgeSamples2TextBox.AllowEmptyText = true;
            this.bridgeSamples2TextBox.AllowNegativeTextValue = true;
            this.bridgeSamples2TextBox.AllowTextValueGreaterMaximum = true;
            this.bridgeSamples2TextBox.AllowTextValueLessMinimum = true;
            this.bridgeSamples2TextBox.AllowWrongChars = false;
            this.bridgeSamples2TextBox.AllowWrongDigits = false;
            this.bridgeSamples2TextBox.DecimalPlaces = ((uint)(6u));
            this.bridgeSamples2TextBox.DecimalPlacesShow = false;
            this.bridgeSamples2TextBox.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.bridgeSamples2TextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.bridgeSamples2TextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeSamples2TextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.bridgeSamples2TextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeSamples2TextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeSamples2TextBox.Maximum = new decimal(new int[] {
                2000,
                0,
                0,
                0});
            this.bridgeSamples2TextBox.Minimum = new decimal(new int[] {
                2,
                0,
                0,
                0});
            this.bridgeSamples2TextBox.Name = "bridgeSamples2TextBox";
            this.bridgeSamples2TextBox.Value = new decimal(new int[] {
                50,
                0,
                0,
                0});
            this.bridgeSamples2TextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.bridgeSamples2TextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.bridgeSamples2TextBox.TextChanged += new System.EventHandler(this.BridgeSamples2TextBox_TextChanged);
            // 
            // bridgeSamples1TextBox
            // 
            resources.ApplyResources(this.bridgeSamples1TextBox, "bridgeSamples1TextBox");
            this.bridgeSamples1TextBox.AllowEmptyText = true;
            this.bridgeSamples1TextBox.AllowNegativeTextValue = true;
            this.bridgeSamples1TextBox.AllowTextValueGreaterMaximum = true;
            this.bridgeSamples1TextBox.AllowTextValueLessMinimum = true;
            this.bridgeSamples1TextBox.AllowWrongChars = false;
            this.bridgeSamples1TextBox.AllowWrongDigits = false;
            this.bridgeSamples1TextBox.DecimalPlaces = ((uint)(6u));
            this.bridgeSamples1TextBox.DecimalPlacesShow = false;
            this.bridgeSamples1TextBox.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.bridgeSamples1TextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.bridgeSamples1TextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeSamples1TextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.bridgeSamples1TextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeSamples1TextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeSamples1TextBox.Maximum = new decimal(new int[] {
                2000,
                0,
                0,
                0});
            this.bridgeSamples1TextBox.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.bridgeSamples1TextBox.Name = "bridgeSamples1TextBox";
            this.bridgeSamples1TextBox.Value = new decimal(new int[] {
                50,
                0,
                0,
                0});
            this.bridgeSamples1TextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.bridgeSamples1TextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.bridgeSamples1TextBox.TextChanged += new System.EventHandler(this.BridgeSamples1TextBox_TextChanged);
            // 
            // label_t
            // 
            resources.ApplyResources(this.label_t, "label_t");
            this.label_t.Name = "label_t";
            // 
            // bridgeTimeTextBox
            // 
            resources.ApplyResources(this.bridgeTimeTextBox, "bridgeTimeTextBox");
            this.bridgeTimeTextBox.AllowEmptyText = false;
            this.bridgeTimeTextBox.AllowNegativeTextValue = false;
            this.bridgeTimeTextBox.AllowTextValueGreaterMaximum = true;
            this.bridgeTimeTextBox.AllowTextValueLessMinimum = true;
            this.bridgeTimeTextBox.AllowWrongChars = false;
            this.bridgeTimeTextBox.AllowWrongDigits = false;
            this.bridgeTimeTextBox.DecimalPlaces = ((uint)(0u));
            this.bridgeTimeTextBox.DecimalPlacesShow = false;
            this.bridgeTimeTextBox.DefaultValue = new decimal(new int[] {
                250,
                0,
                0,
                0});
            this.bridgeTimeTextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.bridgeTimeTextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeTimeTextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.bridgeTimeTextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeTimeTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeTimeTextBox.Maximum = new decimal(new int[] {
                65535,
                0,
                0,
                0});
            this.bridgeTimeTextBox.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.bridgeTimeTextBox.Name = "bridgeTimeTextBox";
            this.bridgeTimeTextBox.Value = new decimal(new int[] {
                250,
                0,
                0,
                0});
            this.bridgeTimeTextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.bridgeTimeTextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.bridgeTimeTextBox.TextChanged += new System.EventHandler(this.BridgeTimeTextBox_TextChanged);
            // 
            // button_Bridge
            // 
            resources.ApplyResources(this.button_Bridge, "button_Bridge");
            this.button_Bridge.Name = "button_Bridge";
            this.button_Bridge.UseVisualStyleBackColor = true;
            this.button_Bridge.Click += new System.EventHandler(this.Button_Bridge_Click);
            // 
            // bridgeCurrentTextBox
            // 
            resources.ApplyResources(this.bridgeCurrentTextBox, "bridgeCurrentTextBox");
            this.bridgeCurrentTextBox.AllowEmptyText = true;
            this.bridgeCurrentTextBox.AllowNegativeTextValue = true;
            this.bridgeCurrentTextBox.AllowTextValueGreaterMaximum = true;
            this.bridgeCurrentTextBox.AllowTextValueLessMinimum = true;
            this.bridgeCurrentTextBox.AllowWrongChars = false;
            this.bridgeCurrentTextBox.AllowWrongDigits = false;
            this.bridgeCurrentTextBox.DecimalPlaces = ((uint)(2u));
            this.bridgeCurrentTextBox.DecimalPlacesShow = false;
            this.bridgeCurrentTextBox.DefaultValue = new decimal(new int[] {
                3,
                0,
                0,
                0});
            this.bridgeCurrentTextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.bridgeCurrentTextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeCurrentTextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.bridgeCurrentTextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeCurrentTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.bridgeCurrentTextBox.Maximum = new decimal(new int[] {
                150,
                0,
                0,
                0});
            this.bridgeCurrentTextBox.Minimum = new decimal(new int[] {
                24,
                0,
                0,
                -2147483648});
            this.bridgeCurrentTextBox.Name = "bridgeCurrentTextBox";
            this.bridgeCurrentTextBox.Value = new decimal(new int[] {
                3,
                0,
                0,
                0});
            this.bridgeCurrentTextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.bridgeCurrentTextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.bridgeCurrentTextBox.TextChanged += new System.EventHandler(this.BridgeCurrentTextBox_TextChanged);
            this.bridgeCurrentTextBox.Enter += new System.EventHandler(this.BridgeCurrentTextBox_Enter);
            // 
            // customRefCurrentCheckBox
            // 
            resources.ApplyResources(this.customRefCurrentCheckBox, "customRefCurrentCheckBox");
            this.customRefCurrentCheckBox.Name = "customRefCurrentCheckBox";
            this.customRefCurrentCheckBox.UseVisualStyleBackColor = true;
            this.customRefCurrentCheckBox.CheckedChanged += new System.EventHandler(this.CustomRefCurrentCheckBox_CheckedChanged);
            // 
            // alwaysBridgeBalancingCheckBox
            // 
            resources.ApplyResources(this.alwaysBridgeBalancingCheckBox, "alwaysBridgeBalancingCheckBox");
            this.alwaysBridgeBalancingCheckBox.Checked = true;
            this.alwaysBridgeBalancingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.alwaysBridgeBalancingCheckBox.Name = "alwaysBridgeBalancingCheckBox";
            this.alwaysBridgeBalancingCheckBox.UseVisualStyleBackColor = true;
            this.alwaysBridgeBalancingCheckBox.CheckedChanged += new System.EventHandler(this.AlwaysBridgeBalancingCheckBox_CheckedChanged);
            // 
            // numericUpDown_Bridge
            // 
            this.numericUpDown_Bridge.AllowEmptyText = true;
            this.numericUpDown_Bridge.AllowNegativeTextValue = true;
            this.numericUpDown_Bridge.AllowTextValueGreaterMaximum = true;
            this.numericUpDown_Bridge.AllowTextValueLessMinimum = true;
            this.numericUpDown_Bridge.AllowWrongChars = false;
            this.numericUpDown_Bridge.AllowWrongDigits = false;
            this.numericUpDown_Bridge.DecimalPlaces = ((uint)(6u));
            this.numericUpDown_Bridge.DecimalPlacesShow = false;
            this.numericUpDown_Bridge.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDown_Bridge.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDown_Bridge.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_Bridge.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDown_Bridge.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDown_Bridge, "numericUpDown_Bridge");
            this.numericUpDown_Bridge.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_Bridge.Maximum = new decimal(new int[] {
                276447232,
                23283,
                0,
                0});
            this.numericUpDown_Bridge.Minimum = new decimal(new int[] {
                276447232,
                23283,
                0,
                -2147483648});
            this.numericUpDown_Bridge.Name = "numericUpDown_Bridge";
            this.numericUpDown_Bridge.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDown_Bridge.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDown_Bridge.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DefaultValue;
            this.numericUpDown_Bridge.TextChanged += new System.EventHandler(this.NumericUpDown_Bridge_ValueChanged);
            // 
            // label_i
            // 
            resources.ApplyResources(this.label_i, "label_i");
            this.label_i.Name = "label_i";
            this.label_i.Click += new System.EventHandler(this.Label_i_Click);
            // 
            // label_Bridge
            // 
            resources.ApplyResources(this.label_Bridge, "label_Bridge");
            this.label_Bridge.Name = "label_Bridge";
            // 
            // label_BridgeDAC
            // 
            this.label_BridgeDAC.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.label_BridgeDAC.AutoEllipsis = true;
            resources.ApplyResources(this.label_BridgeDAC, "label_BridgeDAC");
            this.label_BridgeDAC.Name = "label_BridgeDAC";
            // 
            // label_timeout
            // 
            resources.ApplyResources(this.label_timeout, "label_timeout");
            this.label_timeout.Name = "label_timeout";
            // 
            // label_dt
            // 
            resources.ApplyResources(this.label_dt, "label_dt");
            this.label_dt.Name = "label_dt";
            // 
            // button_dPsi_dt
            // 
            resources.ApplyResources(this.button_dPsi_dt, "button_dPsi_dt");
            this.button_dPsi_dt.Name = "button_dPsi_dt";
            this.button_dPsi_dt.TabStop = false;
            this.button_dPsi_dt.UseVisualStyleBackColor = true;
            this.button_dPsi_dt.Click += new System.EventHandler(this.Button_dPsi_dt_Click);
            // 
            // label_dPsi_dt
            // 
            resources.ApplyResources(this.label_dPsi_dt, "label_dPsi_dt");
            this.label_dPsi_dt.Name = "label_dPsi_dt";
            // 
            // groupBoxI
            // 
            resources.ApplyResources(this.groupBoxI, "groupBoxI");
            this.groupBoxI.Controls.Add(this.numericUpDownImin);
            this.groupBoxI.Controls.Add(this.button_dPsi_dt);
            this.groupBoxI.Controls.Add(this.numericUpDown_dPsi_dt);
            this.groupBoxI.Controls.Add(this.numericUpDownImax);
            this.groupBoxI.Controls.Add(this.labelIAmp);
            this.groupBoxI.Controls.Add(this.label_dPsi_dt);
            this.groupBoxI.Controls.Add(this.labelImin);
            this.groupBoxI.Controls.Add(this.labelImax);
            this.groupBoxI.Name = "groupBoxI";
            this.groupBoxI.TabStop = false;
            // 
            // numericUpDownImin
            // 
            this.numericUpDownImin.AllowEmptyText = true;
            this.numericUpDownImin.AllowNegativeTextValue = true;
            this.numericUpDownImin.AllowTextValueGreaterMaximum = true;
            this.numericUpDownImin.AllowTextValueLessMinimum = false;
            this.numericUpDownImin.AllowWrongChars = false;
            this.numericUpDownImin.AllowWrongDigits = false;
            this.numericUpDownImin.DecimalPlaces = ((uint)(4u));
            this.numericUpDownImin.DecimalPlacesShow = false;
            this.numericUpDownImin.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownImin.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownImin.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownImin.ErrorRangeBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownImin.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownImin, "numericUpDownImin");
            this.numericUpDownImin.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownImin.Maximum = new decimal(new int[] {
                276447232,
                23283,
                0,
                0});
            this.numericUpDownImin.Minimum = new decimal(new int[] {
                276447232,
                23283,
                0,
                -2147483648});
            this.numericUpDownImin.Name = "numericUpDownImin";
            this.numericUpDownImin.Value = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDownImin.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownImin.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownImin.TextChanged += new System.EventHandler(this.NumericUpDownImin_ValueChanged);
            // 
            // numericUpDown_dPsi_dt
            // 
            this.numericUpDown_dPsi_dt.AllowEmptyText = true;
            this.numericUpDown_dPsi_dt.AllowNegativeTextValue = true;
            this.numericUpDown_dPsi_dt.AllowTextValueGreaterMaximum = false;
            this.numericUpDown_dPsi_dt.AllowTextValueLessMinimum = true;
            this.numericUpDown_dPsi_dt.AllowWrongChars = false;
            this.numericUpDown_dPsi_dt.AllowWrongDigits = false;
            this.numericUpDown_dPsi_dt.DecimalPlaces = ((uint)(4u));
            this.numericUpDown_dPsi_dt.DecimalPlacesShow = false;
            this.numericUpDown_dPsi_dt.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDown_dPsi_dt.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDown_dPsi_dt.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_dPsi_dt.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDown_dPsi_dt.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDown_dPsi_dt, "numericUpDown_dPsi_dt");
            this.numericUpDown_dPsi_dt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_dPsi_dt.Maximum = new decimal(new int[] {
                100,
                0,
                0,
                0});
            this.numericUpDown_dPsi_dt.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDown_dPsi_dt.Name = "numericUpDown_dPsi_dt";
            this.numericUpDown_dPsi_dt.Value = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDown_dPsi_dt.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDown_dPsi_dt.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDown_dPsi_dt.TextChanged += new System.EventHandler(this.NumericUpDown_dPsi_dt_ValueChanged);
            // 
            // numericUpDownImax
            // 
            this.numericUpDownImax.AllowEmptyText = true;
            this.numericUpDownImax.AllowNegativeTextValue = true;
            this.numericUpDownImax.AllowTextValueGreaterMaximum = true;
            this.numericUpDownImax.AllowTextValueLessMinimum = false;
            this.numericUpDownImax.AllowWrongChars = false;
            this.numericUpDownImax.AllowWrongDigits = false;
            this.numericUpDownImax.DecimalPlaces = ((uint)(4u));
            this.numericUpDownImax.DecimalPlacesShow = false;
            this.numericUpDownImax.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownImax.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownImax.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownImax.ErrorRangeBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownImax.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownImax, "numericUpDownImax");
            this.numericUpDownImax.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownImax.Maximum = new decimal(new int[] {
                276447232,
                23283,
                0,
                0});
            this.numericUpDownImax.Minimum = new decimal(new int[] {
                276447232,
                23283,
                0,
                -2147483648});
            this.numericUpDownImax.Name = "numericUpDownImax";
            this.numericUpDownImax.Value = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDownImax.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownImax.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownImax.TextChanged += new System.EventHandler(this.NumericUpDownImax_ValueChanged);
            // 
            // labelIAmp
            // 
            resources.ApplyResources(this.labelIAmp, "labelIAmp");
            this.labelIAmp.Name = "labelIAmp";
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
            // groupBoxGeom
            // 
            this.groupBoxGeom.Controls.Add(this.numericCoilWinding);
            this.groupBoxGeom.Controls.Add(this.numericNominalVoltage);
            this.groupBoxGeom.Controls.Add(this.pictureBoxSheet);
            this.groupBoxGeom.Controls.Add(this.numericUpDownH);
            this.groupBoxGeom.Controls.Add(this.numericUpDownDI);
            this.groupBoxGeom.Controls.Add(this.numericUpDownDA);
            this.groupBoxGeom.Controls.Add(this.pictureBoxMag);
            this.groupBoxGeom.Controls.Add(this.pictureBoxLin);
            this.groupBoxGeom.Controls.Add(this.labelH);
            this.groupBoxGeom.Controls.Add(this.labelDI);
            this.groupBoxGeom.Controls.Add(this.labelDA);
            this.groupBoxGeom.Controls.Add(this.pictureBoxTor);
            this.groupBoxGeom.Controls.Add(this.polarizedCheckbox);
            resources.ApplyResources(this.groupBoxGeom, "groupBoxGeom");
            this.groupBoxGeom.Name = "groupBoxGeom";
            this.groupBoxGeom.TabStop = false;
            // 
            // numericCoilWinding
            // 
            this.numericCoilWinding.AllowEmptyText = true;
            this.numericCoilWinding.AllowNegativeTextValue = false;
            this.numericCoilWinding.AllowTextValueGreaterMaximum = false;
            this.numericCoilWinding.AllowTextValueLessMinimum = false;
            this.numericCoilWinding.AllowWrongChars = false;
            this.numericCoilWinding.AllowWrongDigits = false;
            this.numericCoilWinding.DecimalPlaces = ((uint)(0u));
            this.numericCoilWinding.DecimalPlacesShow = false;
            this.numericCoilWinding.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericCoilWinding.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericCoilWinding.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericCoilWinding.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericCoilWinding.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericCoilWinding, "numericCoilWinding");
            this.numericCoilWinding.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericCoilWinding.Maximum = new decimal(new int[] {
                10000,
                0,
                0,
                0});
            this.numericCoilWinding.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericCoilWinding.Name = "numericCoilWinding";
            this.numericCoilWinding.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericCoilWinding.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericCoilWinding.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericCoilWinding.TextChanged += new System.EventHandler(this.NumericCoilWinding_ValueChanged);
            // 
            // numericNominalVoltage
            // 
            this.numericNominalVoltage.AllowEmptyText = true;
            this.numericNominalVoltage.AllowNegativeTextValue = false;
            this.numericNominalVoltage.AllowTextValueGreaterMaximum = false;
            this.numericNominalVoltage.AllowTextValueLessMinimum = false;
            this.numericNominalVoltage.AllowWrongChars = false;
            this.numericNominalVoltage.AllowWrongDigits = false;
            this.numericNominalVoltage.DecimalPlaces = ((uint)(3u));
            this.numericNominalVoltage.DecimalPlacesShow = false;
            this.numericNominalVoltage.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericNominalVoltage.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericNominalVoltage.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericNominalVoltage.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericNominalVoltage.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericNominalVoltage, "numericNominalVoltage");
            this.numericNominalVoltage.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericNominalVoltage.Maximum = new decimal(new int[] {
                10000,
                0,
                0,
                0});
            this.numericNominalVoltage.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericNominalVoltage.Name = "numericNominalVoltage";
            this.numericNominalVoltage.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericNominalVoltage.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.LastValue;
            this.numericNominalVoltage.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericNominalVoltage.TextChanged += new System.EventHandler(this.NumericNominalVoltage_ValueChanged);
            // 
            // pictureBoxSheet
            // 
            resources.ApplyResources(this.pictureBoxSheet, "pictureBoxSheet");
            this.pictureBoxSheet.Image = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.Blech2;
            this.pictureBoxSheet.InitialImage = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.Blech2;
            this.pictureBoxSheet.Name = "pictureBoxSheet";
            this.pictureBoxSheet.TabStop = false;
            // 
            // numericUpDownH
            // 
            this.numericUpDownH.AllowEmptyText = true;
            this.numericUpDownH.AllowNegativeTextValue = false;
            this.numericUpDownH.AllowTextValueGreaterMaximum = false;
            this.numericUpDownH.AllowTextValueLessMinimum = false;
            this.numericUpDownH.AllowWrongChars = false;
            this.numericUpDownH.AllowWrongDigits = false;
            this.numericUpDownH.DecimalPlaces = ((uint)(3u));
            this.numericUpDownH.DecimalPlacesShow = false;
            this.numericUpDownH.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownH.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownH.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownH.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownH.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownH, "numericUpDownH");
            this.numericUpDownH.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownH.Maximum = new decimal(new int[] {
                10000,
                0,
                0,
                0});
            this.numericUpDownH.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDownH.Name = "numericUpDownH";
            this.numericUpDownH.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownH.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownH.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownH.TextChanged += new System.EventHandler(this.NumericUpDownH_ValueChanged);
            // 
            // numericUpDownDI
            // 
            this.numericUpDownDI.AllowEmptyText = true;
            this.numericUpDownDI.AllowNegativeTextValue = false;
            this.numericUpDownDI.AllowTextValueGreaterMaximum = false;
            this.numericUpDownDI.AllowTextValueLessMinimum = false;
            this.numericUpDownDI.AllowWrongChars = false;
            this.numericUpDownDI.AllowWrongDigits = false;
            this.numericUpDownDI.DecimalPlaces = ((uint)(3u));
            this.numericUpDownDI.DecimalPlacesShow = false;
            this.numericUpDownDI.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownDI.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownDI.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownDI.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownDI.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownDI, "numericUpDownDI");
            this.numericUpDownDI.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownDI.Maximum = new decimal(new int[] {
                10000,
                0,
                0,
                0});
            this.numericUpDownDI.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDownDI.Name = "numericUpDownDI";
            this.numericUpDownDI.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownDI.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownDI.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownDI.TextChanged += new System.EventHandler(this.NumericUpDownDI_ValueChanged);
            // 
            // numericUpDownDA
            // 
            this.numericUpDownDA.AllowEmptyText = true;
            this.numericUpDownDA.AllowNegativeTextValue = false;
            this.numericUpDownDA.AllowTextValueGreaterMaximum = false;
            this.numericUpDownDA.AllowTextValueLessMinimum = false;
            this.numericUpDownDA.AllowWrongChars = false;
            this.numericUpDownDA.AllowWrongDigits = false;
            this.numericUpDownDA.DecimalPlaces = ((uint)(3u));
            this.numericUpDownDA.DecimalPlacesShow = false;
            this.numericUpDownDA.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownDA.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownDA.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownDA.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownDA.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownDA, "numericUpDownDA");
            this.numericUpDownDA.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownDA.Maximum = new decimal(new int[] {
                10000,
                0,
                0,
                0});
            this.numericUpDownDA.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.numericUpDownDA.Name = "numericUpDownDA";
            this.numericUpDownDA.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownDA.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.LastValue;
            this.numericUpDownDA.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownDA.TextChanged += new System.EventHandler(this.NumericUpDownDA_ValueChanged);
            // 
            // pictureBoxMag
            // 
            resources.ApplyResources(this.pictureBoxMag, "pictureBoxMag");
            this.pictureBoxMag.Name = "pictureBoxMag";
            this.pictureBoxMag.TabStop = false;
            // 
            // pictureBoxLin
            // 
            resources.ApplyResources(this.pictureBoxLin, "pictureBoxLin");
            this.pictureBoxLin.Image = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.Stab2;
            this.pictureBoxLin.InitialImage = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.Stab2;
            this.pictureBoxLin.Name = "pictureBoxLin";
            this.pictureBoxLin.TabStop = false;
            // 
            // labelH
            // 
            resources.ApplyResources(this.labelH, "labelH");
            this.labelH.Name = "labelH";
            // 
            // labelDI
            // 
            resources.ApplyResources(this.labelDI, "labelDI");
            this.labelDI.Name = "labelDI";
            // 
            // labelDA
            // 
            resources.ApplyResources(this.labelDA, "labelDA");
            this.labelDA.Name = "labelDA";
            // 
            // pictureBoxTor
            // 
            resources.ApplyResources(this.pictureBoxTor, "pictureBoxTor");
            this.pictureBoxTor.Image = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.Ring2;
            this.pictureBoxTor.InitialImage = global::SYTARA.Mechatronik.MagHyst.MM.Properties.Resources.Ring2;
            this.pictureBoxTor.Name = "pictureBoxTor";
            this.pictureBoxTor.TabStop = false;
            // 
            // polarizedCheckbox
            // 
            resources.ApplyResources(this.polarizedCheckbox, "polarizedCheckbox");
            this.polarizedCheckbox.Name = "polarizedCheckbox";
            this.polarizedCheckbox.UseVisualStyleBackColor = true;
            this.polarizedCheckbox.CheckedChanged += new System.EventHandler(this.PolarizedCheckbox_CheckedChanged);
            // 
            // labelCHall
            // 
            resources.ApplyResources(this.labelCHall, "labelCHall");
            this.labelCHall.Name = "labelCHall";
            // 
            // groupBoxWind
            // 
            this.groupBoxWind.Controls.Add(this.numericUpDownWS);
            this.groupBoxWind.Controls.Add(this.labelStrayFieldCoeff);
            this.groupBoxWind.Controls.Add(this.StrayFieldCoeff);
            this.groupBoxWind.Controls.Add(this.numericUpDownWP);
            this.groupBoxWind.Controls.Add(this.labelWS);
            this.groupBoxWind.Controls.Add(this.labelWP);
            this.groupBoxWind.Controls.Add(this.labelCHall);
            this.groupBoxWind.Controls.Add(this.CLinHallCoeff);
            resources.ApplyResources(this.groupBoxWind, "groupBoxWind");
            this.groupBoxWind.Name = "groupBoxWind";
            this.groupBoxWind.TabStop = false;
            // 
            // numericUpDownWS
            // 
            this.numericUpDownWS.AllowEmptyText = true;
            this.numericUpDownWS.AllowNegativeTextValue = true;
            this.numericUpDownWS.AllowTextValueGreaterMaximum = false;
            this.numericUpDownWS.AllowTextValueLessMinimum = false;
            this.numericUpDownWS.AllowWrongChars = false;
            this.numericUpDownWS.AllowWrongDigits = false;
            this.numericUpDownWS.DecimalPlaces = ((uint)(0u));
            this.numericUpDownWS.DecimalPlacesShow = false;
            this.numericUpDownWS.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownWS.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownWS.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownWS.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownWS.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownWS, "numericUpDownWS");
            this.numericUpDownWS.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownWS.Maximum = new decimal(new int[] {
                1000000,
                0,
                0,
                0});
            this.numericUpDownWS.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownWS.Name = "numericUpDownWS";
            this.numericUpDownWS.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownWS.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownWS.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownWS.TextChanged += new System.EventHandler(this.NumericUpDownWS_ValueChanged);
            // 
            // labelStrayFieldCoeff
            // 
            resources.ApplyResources(this.labelStrayFieldCoeff, "labelStrayFieldCoeff");
            this.labelStrayFieldCoeff.Name = "labelStrayFieldCoeff";
            // 
            // StrayFieldCoeff
            // 
            this.StrayFieldCoeff.AllowEmptyText = true;
            this.StrayFieldCoeff.AllowNegativeTextValue = false;
            this.StrayFieldCoeff.AllowTextValueGreaterMaximum = false;
            this.StrayFieldCoeff.AllowTextValueLessMinimum = false;
            this.StrayFieldCoeff.AllowWrongChars = false;
            this.StrayFieldCoeff.AllowWrongDigits = false;
            this.StrayFieldCoeff.DecimalPlaces = ((uint)(8u));
            this.StrayFieldCoeff.DecimalPlacesShow = false;
            this.StrayFieldCoeff.DefaultValue = new decimal(new int[] {
                220,
                0,
                0,
                0});
            this.StrayFieldCoeff.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.StrayFieldCoeff.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.StrayFieldCoeff.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.StrayFieldCoeff.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.StrayFieldCoeff, "StrayFieldCoeff");
            this.StrayFieldCoeff.ForeColor = System.Drawing.SystemColors.WindowText;
            this.StrayFieldCoeff.Maximum = new decimal(new int[] {
                10000,
                0,
                0,
                0});
            this.StrayFieldCoeff.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.StrayFieldCoeff.Name = "StrayFieldCoeff";
            this.StrayFieldCoeff.Value = new decimal(new int[] {
                2200,
                0,
                0,
                65536});
            this.StrayFieldCoeff.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.StrayFieldCoeff.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.StrayFieldCoeff.TextChanged += new System.EventHandler(this.StrayFieldCoeff_TextChanged);
            // 
            // numericUpDownWP
            // 
            this.numericUpDownWP.AllowEmptyText = true;
            this.numericUpDownWP.AllowNegativeTextValue = true;
            this.numericUpDownWP.AllowTextValueGreaterMaximum = false;
            this.numericUpDownWP.AllowTextValueLessMinimum = false;
            this.numericUpDownWP.AllowWrongChars = false;
            this.numericUpDownWP.AllowWrongDigits = false;
            this.numericUpDownWP.DecimalPlaces = ((uint)(0u));
            this.numericUpDownWP.DecimalPlacesShow = false;
            this.numericUpDownWP.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownWP.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.numericUpDownWP.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownWP.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.numericUpDownWP.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.numericUpDownWP, "numericUpDownWP");
            this.numericUpDownWP.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDownWP.Maximum = new decimal(new int[] {
                1000000,
                0,
                0,
                0});
            this.numericUpDownWP.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownWP.Name = "numericUpDownWP";
            this.numericUpDownWP.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDownWP.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDownWP.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDownWP.TextChanged += new System.EventHandler(this.NumericUpDownWP_ValueChanged);
            // 
            // labelWS
            // 
            resources.ApplyResources(this.labelWS, "labelWS");
            this.labelWS.Name = "labelWS";
            // 
            // labelWP
            // 
            resources.ApplyResources(this.labelWP, "labelWP");
            this.labelWP.Name = "labelWP";
            // 
            // CLinHallCoeff
            // 
            this.CLinHallCoeff.AllowEmptyText = true;
            this.CLinHallCoeff.AllowNegativeTextValue = false;
            this.CLinHallCoeff.AllowTextValueGreaterMaximum = false;
            this.CLinHallCoeff.AllowTextValueLessMinimum = false;
            this.CLinHallCoeff.AllowWrongChars = false;
            this.CLinHallCoeff.AllowWrongDigits = false;
            this.CLinHallCoeff.DecimalPlaces = ((uint)(6u));
            this.CLinHallCoeff.DecimalPlacesShow = false;
            this.CLinHallCoeff.DefaultValue = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.CLinHallCoeff.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.CLinHallCoeff.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.CLinHallCoeff.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.CLinHallCoeff.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.CLinHallCoeff, "CLinHallCoeff");
            this.CLinHallCoeff.ForeColor = System.Drawing.SystemColors.WindowText;
            this.CLinHallCoeff.Maximum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.CLinHallCoeff.Minimum = new decimal(new int[] {
                0,
                0,
                0,
                0});
            this.CLinHallCoeff.Name = "CLinHallCoeff";
            this.CLinHallCoeff.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.CLinHallCoeff.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.CLinHallCoeff.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.CLinHallCoeff.TextChanged += new System.EventHandler(this.NumericTextBoxCLin_ValueChanged);
            // 
            // groupBoxGraph
            // 
            this.groupBoxGraph.Controls.Add(this.minDtErrorText);
            this.groupBoxGraph.Controls.Add(this.timeOutTextBox);
            this.groupBoxGraph.Controls.Add(this.label_timeout);
            this.groupBoxGraph.Controls.Add(this.numericUpDown_dt);
            this.groupBoxGraph.Controls.Add(this.label_dt);
            resources.ApplyResources(this.groupBoxGraph, "groupBoxGraph");
            this.groupBoxGraph.Name = "groupBoxGraph";
            this.groupBoxGraph.TabStop = false;
            // 
            // timeOutTextBox
            // 
            this.timeOutTextBox.AllowEmptyText = true;
            this.timeOutTextBox.AllowNegativeTextValue = false;
            this.timeOutTextBox.AllowTextValueGreaterMaximum = false;
            this.timeOutTextBox.AllowTextValueLessMinimum = true;
            this.timeOutTextBox.AllowWrongChars = false;
            this.timeOutTextBox.AllowWrongDigits = false;
            this.timeOutTextBox.DecimalPlaces = ((uint)(4u));
            this.timeOutTextBox.DecimalPlacesShow = false;
            this.timeOutTextBox.DefaultValue = new decimal(new int[] {
                15,
                0,
                0,
                0});
            this.timeOutTextBox.ErrorBackColor = System.Drawing.Color.LightSalmon;
            this.timeOutTextBox.ErrorForeColor = System.Drawing.SystemColors.WindowText;
            this.timeOutTextBox.ErrorRangeBackColor = System.Drawing.Color.Yellow;
            this.timeOutTextBox.ErrorRangeForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.timeOutTextBox, "timeOutTextBox");
            this.timeOutTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.timeOutTextBox.Maximum = new decimal(new int[] {
                600,
                0,
                0,
                0});
            this.timeOutTextBox.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                131072});
            this.timeOutTextBox.Name = "timeOutTextBox";
            this.timeOutTextBox.Value = new decimal(new int[] {
                15,
                0,
                0,
                0});
            this.timeOutTextBox.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.timeOutTextBox.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.timeOutTextBox.TextChanged += new System.EventHandler(this.TimeOutTextBox_TextChanged);
            // 
            // numericUpDown_dt
            // 
            this.numericUpDown_dt.AllowEmptyText = true;
            this.numericUpDown_dt.AllowNegativeTextValue = false;
            this.numericUpDown_dt.AllowTextValueGreaterMaximum = false;
            this.numericUpDown_dt.AllowTextValueLessMinimum = true;
            this.numericUpDown_dt.AllowWrongChars = false;
            this.numericUpDown_dt.AllowWrongDigits = false;
            this.numericUpDown_dt.DecimalPlaces = ((uint)(3u));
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
            resources.ApplyResources(this.numericUpDown_dt, "numericUpDown_dt");
            this.numericUpDown_dt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numericUpDown_dt.Maximum = new decimal(new int[] {
                4,
                0,
                0,
                0});
            this.numericUpDown_dt.Minimum = new decimal(new int[] {
                16,
                0,
                0,
                131072});
            this.numericUpDown_dt.Name = "numericUpDown_dt";
            this.numericUpDown_dt.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.numericUpDown_dt.ValueByConvertError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByConvertError.DefaultValue;
            this.numericUpDown_dt.ValueByRangeError = SYTARA.Mechatronik.Controls.NumericTextBox.ReturnValueByRangeError.DisplayedValue;
            this.numericUpDown_dt.TextChanged += new System.EventHandler(this.NumericUpDown_dt_ValueChanged);
            // 
            // checkBoxMeasureChannel1
            // 
            resources.ApplyResources(this.checkBoxMeasureChannel1, "checkBoxMeasureChannel1");
            this.checkBoxMeasureChannel1.Name = "checkBoxMeasureChannel1";
            this.checkBoxMeasureChannel1.UseVisualStyleBackColor = true;
            this.checkBoxMeasureChannel1.CheckedChanged += new System.EventHandler(this.CheckBoxMeasureChannel1_CheckedChanged);
            // 
            // checkBoxMeasureChannel4
            // 
            resources.ApplyResources(this.checkBoxMeasureChannel4, "checkBoxMeasureChannel4");
            this.checkBoxMeasureChannel4.Name = "checkBoxMeasureChannel4";
            this.checkBoxMeasureChannel4.UseVisualStyleBackColor = true;
            this.checkBoxMeasureChannel4.CheckedChanged += new System.EventHandler(this.CheckBoxMeasureChannel4_CheckedChanged);
            // 
            // groupBoxConnect
            // 
            this.groupBoxConnect.Controls.Add(this.radioButtonAMess2);
            this.groupBoxConnect.Controls.Add(this.radioButtonAMess);
            this.groupBoxConnect.Controls.Add(this.radioButtonASek);
            this.groupBoxConnect.Controls.Add(this.radioButtonAPrim);
            resources.ApplyResources(this.groupBoxConnect, "groupBoxConnect");
            this.groupBoxConnect.Name = "groupBoxConnect";
            this.groupBoxConnect.TabStop = false;
            // 
            // radioButtonAMess2
            // 
            resources.ApplyResources(this.radioButtonAMess2, "radioButtonAMess2");
            this.radioButtonAMess2.Name = "radioButtonAMess2";
            this.radioButtonAMess2.UseVisualStyleBackColor = true;
            this.radioButtonAMess2.CheckedChanged += new System.EventHandler(this.MeasurementObjectChanged);
            // 
            // radioButtonAMess
            // 
            resources.ApplyResources(this.radioButtonAMess, "radioButtonAMess");
            this.radioButtonAMess.Name = "radioButtonAMess";
            this.radioButtonAMess.UseVisualStyleBackColor = true;
            this.radioButtonAMess.CheckedChanged += new System.EventHandler(this.MeasurementObjectChanged);
            // 
            // radioButtonASek
            // 
            resources.ApplyResources(this.radioButtonASek, "radioButtonASek");
            this.radioButtonASek.Name = "radioButtonASek";
            this.radioButtonASek.UseVisualStyleBackColor = true;
            this.radioButtonASek.CheckedChanged += new System.EventHandler(this.MeasurementObjectChanged);
            // 
            // radioButtonAPrim
            // 
            resources.ApplyResources(this.radioButtonAPrim, "radioButtonAPrim");
            this.radioButtonAPrim.Name = "radioButtonAPrim";
            this.radioButtonAPrim.UseVisualStyleBackColor = true;
            this.radioButtonAPrim.CheckedChanged += new System.EventHandler(this.MeasurementObjectChanged);
            // 
            // labelMeas
            // 
            resources.ApplyResources(this.labelMeas, "labelMeas");
            this.labelMeas.Name = "labelMeas";
            // 
            // groupBoxChannels
            // 
            this.groupBoxChannels.Controls.Add(this.checkBoxOffsetChannel1);
            this.groupBoxChannels.Controls.Add(this.checkBoxOffsetChannel4);
            this.groupBoxChannels.Controls.Add(this.checkBoxMeasureChannel1);
            this.groupBoxChannels.Controls.Add(this.checkBoxMeasureChannel4);
            resources.ApplyResources(this.groupBoxChannels, "groupBoxChannels");
            this.groupBoxChannels.Name = "groupBoxChannels";
            this.groupBoxChannels.TabStop = false;
            // 
            // checkBoxOffsetChannel1
            // 
            resources.ApplyResources(this.checkBoxOffsetChannel1, "checkBoxOffsetChannel1");
            this.checkBoxOffsetChannel1.Name = "checkBoxOffsetChannel1";
            this.checkBoxOffsetChannel1.UseVisualStyleBackColor = true;
            this.checkBoxOffsetChannel1.CheckedChanged += new System.EventHandler(this.checkBoxOffsetChannel1_CheckedChanged);
            // 
            // checkBoxOffsetChannel4
            // 
            resources.ApplyResources(this.checkBoxOffsetChannel4, "checkBoxOffsetChannel4");
            this.checkBoxOffsetChannel4.Checked = true;
            this.checkBoxOffsetChannel4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOffsetChannel4.Name = "checkBoxOffsetChannel4";
            this.checkBoxOffsetChannel4.UseVisualStyleBackColor = true;
            this.checkBoxOffsetChannel4.CheckedChanged += new System.EventHandler(this.CheckBoxOffsetChannel4_CheckedChanged);
            // 
            // minDtErrorText
            // 
            resources.ApplyResources(this.minDtErrorText, "minDtErrorText");
            this.minDtErrorText.Name = "minDtErrorText";
            // 
            // ParameterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxChannels);
            this.Controls.Add(this.groupBoxGeom);
            this.Controls.Add(this.groupBoxWind);
            this.Controls.Add(this.label_BridgeDAC);
            this.Controls.Add(this.groupBoxConnect);
            this.Controls.Add(this.labelMeas);
            this.Controls.Add(this.groupBox_Bridge);
            this.Controls.Add(this.groupBoxI);
            this.Controls.Add(this.groupBoxGraph);
            this.Name = "ParameterPanel";
            this.Load += new System.EventHandler(this.ParameterPanel_Load);
            this.ParentChanged += new System.EventHandler(this.ParameterPanel_ParentChanged);
            this.groupBox_Bridge.ResumeLayout(false);
            this.groupBox_Bridge.PerformLayout();
            this.groupBoxI.ResumeLayout(false);
            this.groupBoxI.PerformLayout();
            this.groupBoxGeom.ResumeLayout(false);
            this.groupBoxGeom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSheet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTor)).EndInit();
            this.groupBoxWind.ResumeLayout(false);
            this.groupBoxWind.PerformLayout();
            this.groupBoxGraph.ResumeLayout(false);
            this.groupBoxGraph.PerformLayout();
            this.groupBoxConnect.ResumeLayout(false);
            this.groupBoxConnect.PerformLayout();
            this.groupBoxChannels.ResumeLayout(false);
            this.groupBoxChannels.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code
    }
}
