/*
 * Parameter panel and measurement driver for one main hardware module, reached through the
 * communication module passed to the constructor. It turns the panel's values into timing, current
 * and voltage parameter sets written as register blocks through ModbusDataConvert, and it starts
 * measurements, offset runs and degaussing runs. When a run completes, it reads the sampled data
 * back into one chart per channel. The fields dt, t, t2, i_max, u_max, measureChannels and
 * curveNumbers, and the flags checkProbeFlag and degaussingProbeFlag, carry state from the write
 * side to the read side. Offset and degaussing runs overwrite these fields, and SetGuiToParameter
 * restores them from the controls once the run has completed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic ;

using SYTARA.Mechatronik.Interfaces ;
using SYTARA.Mechatronik.Functions ;
using SYTARA.Mechatronik.Controls ;
using System.Drawing;
using RaldeVel.RAM;
using SYTARA.Mechatronik.MagHyst.MM.Properties;

namespace SYTARA.Mechatronik.MagHyst.MM
{

    public partial class ParameterPanelTime : System.Windows.Forms.UserControl, IModule, IParameters, IParametersUserControl
    {
        /// <summary>
        /// Communication module reference passed to the constructor; every hardware access casts it
        /// to ICommunicationModule, so the object must implement that interface.
        /// </summary>
        private object km;
        /// <summary>
        /// Reference values for trackPostMeasurementParameterChanges: a parameter is listed as
        /// changed only while its new value differs from the value stored here under the same name,
        /// and a name missing here is never listed.
        /// </summary>
        public List<KeyValuePair<string, object>> oldParameterList = new List<KeyValuePair<string, object>>();
        private myString LocalText = new myString();

        /// <summary>
        /// Offsets and resistance from the previous run, kept only to print the per-mille change in
        /// admin mode; a zero value means there was no earlier run, which selects the plain
        /// message. old_resistance is also set by the bridge-balancing event.
        /// </summary>
        private double old_offsetI;
        private double old_offsetUout;
        private double old_offsetUprim;
        private double old_offsetUprim_V1;
        private double old_offsetUprim_V256;
        private double old_offsetUsek;
        private double old_resistance;

        /// <summary>
        /// Parameter records of the main module as returned by GetModuleParam. Only element 0 is
        /// used, and null means the module is not present (see HardwareMainModuleFound). paramBM
        /// holds the records for a second module type and is refreshed together with paramHM in
        /// OnModuleChanged.
        /// </summary>
        private SYTARA.Mechatronik.Functions.ModuleParam[] paramHM;
        private SeriesCollection seriesCollection;
        private SeriesAsciiExporter seriesAsciiExporter;
        private SYTARA.Mechatronik.Functions.ModuleParam[] paramBM;

        /// <summary>
        /// The three event backing fields are static, so all instances share one invocation list: a
        /// handler added through any instance receives the events raised by every instance.
        /// </summary>
        private static EventMessageEventHandler onHint;
        public event EventMessageEventHandler OnHint
        {
            add { onHint += value; }
            remove { onHint -= value; }
        }

        private static ErrorEventHandler onError;
        event ErrorEventHandler IModule.OnError
        {
            add { onError += value; }
            remove { onError -= value; }
        }

        private static OnCompleteMeasurementsEventHandler onCompleteMeasurement;
        event OnCompleteMeasurementsEventHandler IModule.OnCompleteMeasurement
        {
            add { onCompleteMeasurement += value; }
            remove { onCompleteMeasurement -= value; }
        }

        /// <summary>
        /// The module cannot be disabled: CanDisable reports false, Enable always throws with a
        /// localized message and IsEnable always reports true.
        /// </summary>
        bool IModule.CanDisable(byte ModulNumber)
        {
            return false;
        }

        void IModule.Enable(byte ModulNumber, bool Value)
        {
            throw new Exception(LocalText.getLocalString("String121"));
        }

        bool IModule.IsEnable(byte ModulNumber)
        {
            return true;
        }

        string IModule.GetVersionSoftwareDLL()
        {
            return "V0.5";
        }

        /// <summary>
        /// Each hardware query fetches the main-module records again before reading element 0, so
        /// the answer follows the latest module list. When the module is missing,
        /// CheckHardwareMainModule raises OnError and an empty string is returned.
        /// </summary>
        string IModule.GetVersionSoftwareDSP(byte ModulNumber)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM) ;
            if (CheckHardwareMainModule)
                return paramHM[0].ModuleVersionSW;
            else
                return "" ;
        }

        string IModule.GetVersionHardware(byte ModulNumber)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM) ;
            if (CheckHardwareMainModule)
                return paramHM[0].ModuleVersionHW;
            else
                return "" ;
        }

        string IModule.GetNameModule(byte ModulNumber)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM) ;
            if (CheckHardwareMainModule)
                return paramHM[0].ModuleName;
            else
                return "" ;
        }

        string IModule.GetDescriptionHardware(byte ModulNumber)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM) ;
            if (CheckHardwareMainModule)
                return paramHM[0].ModuleDescription;
            else
                return "" ;
        }

        string IModule.GetDescriptionSoftware()
        {
            return LocalText.getLocalString("String16") ;
        }

        /// <summary>
        /// Same pattern as the other queries; 0 is returned in place of a serial number when the
        /// module is absent.
        /// </summary>
        uint IModule.GetHardwareSerial(byte ModulNumber)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM) ;
            if (CheckHardwareMainModule)
                return paramHM[0].SerialNumber;
            else
                return 0 ;
        }

        /// <summary>
        /// Runs ParameterCheck with messages enabled, so asking for readiness also posts one
        /// message per invalid field. The result is cached in readyStatus, which
        /// OnMeasurementComplete clears at the start of every completion.
        /// </summary>
        public bool GetReadyStatus(byte ModulNumber)
        {
            readyStatus = ParameterCheck(true);
            return readyStatus;
        }

        /// <summary>
        /// Reports one managed module when the main-module records exist, otherwise zero; in that
        /// case it also raises OnError through CheckHardwareMainModule.
        /// </summary>
        int IModule.GetManagedModuleCount()
        {
            if (CheckHardwareMainModule)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Datenaustausch zur Hardwaresteuerung.
        /// </summary>
        /// 
        private ushort min_dt_us = 1;
        /// <summary>
        /// Hardware timing limits in microseconds. These start values apply until ReadTimeIntervall
        /// replaces them with values read from the device. OnModuleChanged turns them into the
        /// millisecond range of numericUpDown_dt, with the minimum growing by min_dt_perChannel_us
        /// for each active channel.
        /// </summary>
        private ushort min_dt_perChannel_us = (ushort)2;
        private ushort max_dt_us = 1000;

        /// <summary>
        /// One flag per acquisition slot, where a nonzero entry means the slot is sampled. The
        /// order of the set slots (0 to 4, then 8 upward) fixes both the interleaving of samples in
        /// the device data and the order of the charts in chartData. MeasureChannelsCount counts
        /// the set entries.
        /// </summary>
        private byte[] measureChannels = new byte[16];
        /// <summary>
        /// Device list of available channels, filled by ReadAvailableMeasureChannels with the low
        /// byte of each register.
        /// </summary>
        private byte[] availableMeasureChannels = new byte[16];
        private bool readyStatus = false;

        /// <summary>
        /// Number of parameter sets (curves) written for the next run. Callers pass the current
        /// value to WriteOneParameterSet and post-increment it, and ReadMeasurementData reads back
        /// that many curves.
        /// </summary>
        private ushort curveNumbers = 0;
        /// <summary>
        /// checkProbeFlag is 2 while an offset run is in progress; ReadMeasurementData then sums
        /// raw samples into the offset fields instead of evaluating flux. degaussingProbeFlag is 1
        /// for a degaussing run whose data is read, 2 for one whose data is skipped, and 0
        /// otherwise.
        /// </summary>
        private ushort checkProbeFlag = 0;
        private ushort degaussingProbeFlag = 0;

        public CalcFunctionsHM calcFunctions;

        /// <summary>
        /// Sampling step and the two measurement durations, all in seconds, while the panel shows
        /// milliseconds; for example, numericUpDown_dt at 0.1 gives dt 0.0001. t covers the first
        /// part of a run and t2 the second part written by WriteParameters.
        /// </summary>
        private double dt = 0.001;
        private double t = 1;        // Messzeit für ersten Messpunkt
        private double t2 = 1;		 // Messzeit für zweiten Messpunkt
        private decimal coilWindings = 0m;

        /// <summary>
        /// Resultat der Messung des Widerstandes
        /// </summary>
        private double Rmeas;         // Messwert des Widerstandes

        /// <summary>
        /// Sample counts per channel for the first and second part, set in ParameterCheck as t/dt
        /// and t2/dt. WriteParameters reduces them while splitting them into chunks, so they must
        /// be recomputed before each write.
        /// </summary>
        private uint measureDataPoints = 0;
        private uint measureDataPoints2 = 0;
        private double i_max = 0;    // Klemmenstrom in A
        private double u_max = 0;      // Klemmenspannung in V
        /// <summary>
        /// DAC code for the output voltage of the first part. It is derived from u_max through
        /// CalcUOUT_DAC whenever u_max changes.
        /// </summary>
        private ushort u_DAC_C_Value = 0;
        private ushort i_ADC_Value = 0;
        /// <summary>
        /// i_Amp is the current amplification chosen by SetCurrentAmplifierDAC, i_Amp_DAC_A_Value
        /// is the DAC code that selects it, and i_ADC_Value is the ADC reading expected at the
        /// maximum current. The code and the ADC value go into every parameter set.
        /// </summary>
        private double i_Amp;
        private ushort i_Amp_DAC_A_Value = 0;
        /// <summary>
        /// Bridge-balancing DAC code written into each parameter set; offset runs replace it with
        /// the value passed to GetOffset.
        /// </summary>
        private ushort dac_BridgeBalancing = 65535;
        /// <summary>
        /// Pipe-separated list of name:value pairs for parameters changed since their reference in
        /// oldParameterList, or null when nothing differs. Maintained by
        /// trackPostMeasurementParameterChanges.
        /// </summary>
        private string postMeasurementParameterChange = null;
        /// <summary>
        /// Bit mask of the extra channel checkboxes: 0x1 for checkBoxMeasureChannel1, 0x4 for
        /// checkBoxMeasureChannel4 and 0x10000 for checkBoxOffsetChannel1. SetParameterstoGUI
        /// decodes it back into the checkboxes.
        /// </summary>
        private int additionalMeasurementChannels = 0;
        public bool useDiode = false;
        /// <summary>
        /// Diode model values used by FluxVoltage: I_s in amperes (the panel shows nanoamperes), N
        /// without unit, and U_T in volts derived from the panel temperature.
        /// </summary>
        public double I_s = 1.796E-9;			//Diodenparameter Sättigungsstrom (abhängig von Diode und Leitertemperatur)
        public double N  = 1.3742;             //Diodenparameter Emissionskoeffizient (abhängig vom Produkt I*R)
        public double U_T = 0.0249893 ;		//Diodenparameter (abhängig von Diode und Leitertemperatur)
        public int measuringChannels;         // Anzahl der Messkanäle ohne Strom
        public ushort pause_us = 1;     // Zeitdifferenz zwischen 2 Messpunkten
        /// <summary>
        /// seriesUsed switches WriteParameters to building the parameter sets from the lines of
        /// MultiSRMTextBox; seriesName mirrors that text.
        /// </summary>
        public bool seriesUsed = false;
        public string seriesName = "";
        /// <summary>
        /// Set to true by ReadMeasurementData after a normal run (neither offset nor degaussing)
        /// has been read and evaluated; no method of the class resets it.
        /// </summary>
        public bool SRMeasurementComplete;

        /// <summary>
        /// Values read back from the power and energy registers by ReadActPowerAndEnergyValues and
        /// shown in admin mode after a resistance evaluation.
        /// </summary>
        private uint MaxPowerFromDevice, EnergyFromDevice ;
        /// <summary>
        /// Becomes true after the first ReadTimeIntervall, so later module changes keep the timing
        /// limits already read.
        /// </summary>
        private bool readyConnect = false ;
        /// <summary>
        /// Timer whose tick restarts the slave check once and then switches itself off. The offset
        /// and bridge events switch it off directly before restarting the check themselves.
        /// </summary>
        private System.Windows.Forms.Timer timerStopSlaveCheckTimeout = new System.Windows.Forms.Timer() ;

        /// <summary>
        /// One ChartProperties per sampled channel in slot order, followed by the two charts PsiI
        /// appends. It is cleared at the start of each ReadMeasurementData and exposed through
        /// GetChartCount and GetChart.
        /// </summary>
        private List<ChartProperties> chartData = new List<ChartProperties>();

        /// <summary>
        /// Offset of the secondary-voltage channel as first read from the device. An offset run
        /// without checkBoxOffsetChannel1 falls back to this value instead of a measured average.
        /// </summary>
        private ushort calibrationChannel1Offset;
        /// <summary>
        /// Timing log, created only with the --timingLog argument; every use is guarded by
        /// writeTimingLog.
        /// </summary>
        private TimingLog tLog;
        private bool writeTimingLog;

        /// <summary>
        /// Offsets from the last offset run: raw-sample sums during the run and averages after it.
        /// The output-voltage and current offsets also serve as the offsets when converting those
        /// channels.
        /// </summary>
        private double offsetI;
        private double offsetUout;
        private double offsetUsek;
        private double offsetUprim;
        private double offsetUprim_V1;
        private double offsetUprim_V256;
        /// <summary>
        /// Set by GetOffset before an offset run starts and cleared by ReadMeasurementData once the
        /// run's data has been evaluated; GetOffset loops until it is cleared.
        /// </summary>
        private bool waitForOffsetAdjustment;

        public ushort DegaussingProbeFlag
        {
            get { return degaussingProbeFlag; }
        }

        /// <summary>
        /// Per-user settings store; PsiI loads it on every evaluation to read the internal
        /// resistance value.
        /// </summary>
        public UserSettingsStorage userSettings ;
        /// <summary>
        /// Set only in the constructor from --adminmode. It shows extra controls, enables detailed
        /// offset and resistance messages, and allows default offsets to be applied after an offset
        /// error.
        /// </summary>
        private readonly bool adminMode;

        /// <summary>
        /// Builds the controls, then subscribes to the communication module's events; command-line
        /// arguments decide which optional groups become visible.
        /// </summary>
        public ParameterPanelTime( object CommunicationModuleRef )
        {
            InitializeComponent() ;
            SetdefaultBackColor();
            userSettings = new UserSettingsStorage( "ELBERO", "MagHyst modular", "maghyst.user.settings" ) ;

            // These subscriptions are made once. OnModuleChanged fills paramHM, and until it has
            // run, every method guarded by CheckHardwareMainModule returns early.
            km = CommunicationModuleRef;
            (km as ICommunicationModule).OnModuleChanged += new EventMessageEventHandler( OnModuleChanged ) ;
            (km as ICommunicationModule).OnHardwareEvent += new EventMessageEventHandler( OnHardwareEventMessage ) ;
            (km as ICommunicationModule).OnHardwareError += new ErrorEventHandler( OnHardwareErrorMessage ) ;
	        (km as ICommunicationModule).OnMeasurementComplete += new EventHandler(OnMeasurementComplete ) ;
            seriesCollection = new SeriesCollection();
            seriesAsciiExporter = new SeriesAsciiExporter(seriesCollection);
            // The timer created by the field initializer is replaced here before the tick handler
            // is attached, and it starts disabled.
            this.timerStopSlaveCheckTimeout = new System.Windows.Forms.Timer();
            this.timerStopSlaveCheckTimeout.Tick += new EventHandler(this.timerStopSlaveCheckTimeout_Tick);
            this.timerStopSlaveCheckTimeout.Interval = 100;
            this.timerStopSlaveCheckTimeout.Enabled = false;

            // adminModus initialisieren
            var commandLineArgs = Environment.GetCommandLineArgs() ;
            // Defaults before the arguments are parsed: the resistance group is hidden, and the
            // offset checkbox is checked but disabled until channel 1 is measured (see
            // CheckBoxMeasureChannel1_CheckedChanged).
            groupBox_Resistance.Visible = false;
            checkBoxOffsetChannel1.Enabled = false;
            checkBoxOffsetChannel1.Checked = true;

            // Each argument is compared exactly. --adminmode and --rapaAblauf both show the
            // resistance and series groups; only --adminmode also shows the offset checkbox and
            // sets adminMode. --timingLog opens the log.
            foreach (string arg in commandLineArgs)
            {
                if (arg == "--adminmode")
                {
                    groupBox_Resistance.Visible = true;
                    MultiSRMGroupBox.Visible = true;
                    checkBoxOffsetChannel1.Visible = true;
                    adminMode = true;
                }

                if (arg == "--timingLog")
                {
                    writeTimingLog = true;
                    tLog = new TimingLog("_ppt.log");
                }

                if (arg == "--rapaAblauf")
                {
                    groupBox_Resistance.Visible = true;
                    MultiSRMGroupBox.Visible = true;
                }
            }
        }

        /// <summary>
        /// Resets all input backgrounds to the window color. Called after construction, on Load and
        /// at the end of SetParameterstoGUI, so coloring caused by programmatic value changes is
        /// cleared.
        /// </summary>
        private void SetdefaultBackColor()
        {
            this.numericUpDownUmax.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDown_t.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDown_t2.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDown_dt.BackColor = System.Drawing.SystemColors.Window ;
            this.numericUpDownImax.BackColor = System.Drawing.SystemColors.Window;
            this.SaturationCurrentNumericTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.EmissionCoefficientNumericTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.DiodenTemperaturNumericTextBox2.BackColor = System.Drawing.SystemColors.Window;
            this.DiodenListBox.BackColor = System.Drawing.SystemColors.Window;
            this.numericTextBox_Resistance.BackColor = System.Drawing.SystemColors.Window;
            this.numericTextBox_CoilWindings.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Writes one parameter set (one curve) as a single block starting at SET_TIMING_CH0. The
        /// block holds the curve number, a zero word, the amplifier, bridge and output DAC codes, a
        /// fixed second DAC code, the expected current ADC value, a zero word, an enable word of 1,
        /// the 16 slot flags and then the point count. The three overloads differ only in the
        /// second word and the bridge code.
        /// </summary>
        private void WriteOneParameterSet(ushort curveNumber, ushort dac_c_voltage, uint dataPoints)
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Add(curveNumber);
            dataConvert.Add((ushort)0);
            dataConvert.Add(i_Amp_DAC_A_Value);
            dataConvert.Add(dac_BridgeBalancing);
            dataConvert.Add(dac_c_voltage);
            dataConvert.Add((ushort)65535);  // DAC_S2
            dataConvert.Add(i_ADC_Value);
            dataConvert.Add((ushort)0);
            dataConvert.Add((short)1);        // Current_Enable;

            // All 16 slot flags are written in slot order, so every curve of a run carries the
            // same channel set.
            for (int i = 0; i < 16; i++)
            {
                dataConvert.Add((short)measureChannels[i]);
            }

            dataConvert.Add(dataPoints);

            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SET_TIMING_CH0, dataConvert.Data);
        }

        /// <summary>
        /// Overload used for series segments: the second word carries the given channel value
        /// instead of 0. WriteParameters passes 0 for voltage segments and 3 for current segments.
        /// </summary>
        private void WriteOneParameterSet(ushort curveNumber, ushort dac_c_voltage, uint dataPoints, ushort channel)
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Add(curveNumber);
            dataConvert.Add(channel);
            dataConvert.Add(i_Amp_DAC_A_Value);
            dataConvert.Add(dac_BridgeBalancing);
            dataConvert.Add(dac_c_voltage);
            dataConvert.Add((ushort)65535);  // DAC_S2
            dataConvert.Add(i_ADC_Value);
            dataConvert.Add((ushort)0);
            dataConvert.Add((short)1);        // Current_Enable;

            for (int i = 0; i < 16; i++)
            {
                dataConvert.Add((short)measureChannels[i]);
            }

            dataConvert.Add(dataPoints);

            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SET_TIMING_CH0, dataConvert.Data);
        }

        /// <summary>
        /// Overload used by offset runs: the bridge code comes from the argument instead of
        /// dac_BridgeBalancing, so the extra curves can use 65535 and 256 without changing the
        /// field.
        /// </summary>
        private void WriteOneParameterSet(ushort curveNumber, ushort dac_c_voltage, ushort dac_BridgeBalancing_var, uint dataPoints)
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Add(curveNumber);
            dataConvert.Add((ushort)0);
            dataConvert.Add(i_Amp_DAC_A_Value);
            dataConvert.Add(dac_BridgeBalancing_var);
            dataConvert.Add(dac_c_voltage);
            dataConvert.Add((ushort)65535);  // DAC_S2
            dataConvert.Add(i_ADC_Value);
            dataConvert.Add((ushort)0);
            dataConvert.Add((short)1);        // Current_Enable;

            for (int i = 0; i < 16; i++)
            {
                dataConvert.Add((short)measureChannels[i]);
            }

            dataConvert.Add(dataPoints);

            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SET_TIMING_CH0, dataConvert.Data);
        }

        /// <summary>
        /// Transfers a complete run to the device: time step, step mode, current limits and then
        /// one or more parameter sets. ParameterCheck must have run beforehand, because it sets
        /// measureDataPoints, measureDataPoints2 and the amplifier codes used here. Nothing is
        /// written when the main module is missing.
        /// </summary>
        public void WriteParameters()
        {
            if (CheckHardwareMainModule == false)
                return;

            ModbusDataConvert dataConvert = new ModbusDataConvert() ;

            // The step is written in whole microseconds: dt 0.001 s gives 1000, and the cast drops
            // any fraction.
            dataConvert.Add((ushort)(Dt * 1E6));
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.TIME_STEP_us, dataConvert.Data);
            dataConvert.Clear();

            dataConvert.Add((ushort)2);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SEL_STEP_NUMBER, dataConvert.Data);
            dataConvert.Clear();

            // The expected ADC readings at +i_max and −i_max are clamped to 500..65000 before
            // being written as the current limits; for example, a computed 65200 is written as
            // 65000.
            ushort calibrationIMax = calcFunctions.CalcI_ADC(i_Amp_DAC_A_Value, i_max);
            if (calibrationIMax > 65000)
                calibrationIMax = 65000;
            else if (calibrationIMax < 500)
                calibrationIMax = 500;

            dataConvert.Add(calibrationIMax);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_I_MAX_STEP, dataConvert.Data);
            dataConvert.Clear();

            ushort calibrationIMin = calcFunctions.CalcI_ADC(i_Amp_DAC_A_Value, -i_max);
            if (calibrationIMin > 65000)
                calibrationIMin = 65000;
            else if (calibrationIMin < 500)
                calibrationIMin = 500;

            dataConvert.Add(calibrationIMin);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.ADC_I_MIN_STEP, dataConvert.Data);
            dataConvert.Clear();

            // Number of sampled slots. The per-set point limit is 65536 divided by this count:
            // 32768 for two channels and 16384 for four.
            int modulesSetOnMainModule = 0;
            for (int i = 0; i < measureChannels.Length; i++)
            {
                if (measureChannels[i] > 0)
                {
                    modulesSetOnMainModule++;
                }
            }

            uint dataPointsMax = Convert.ToUInt16(Math.Floor((65536.0) / modulesSetOnMainModule));

            // Curve numbering restarts at 0 on every write; ReadMeasurementData later reads back
            // curveNumbers curves.
            curveNumbers = 0;

            //Serie Aktiv --> Openlinie Programmierung
            if (seriesUsed == true)
            {
                foreach (string line in MultiSRMTextBox.Lines)
                {
                    if (line.Trim().Length > 0)
                    {
                        string[] sections = line.Split(new char[] { '+', '@', ';' });
                        try
                        {
                            if (sections.Length == 2 || (sections.Length == 4 && sections[2].ToString() == "R"))
                            {
                                // In the two-token form, the first token goes through CalcUOUT_DAC
                                // and the segment is written with channel word 0.
                                double segment_WinkelSpulstromOption = Convert.ToDouble(sections[0]);
                                // The duration is in milliseconds: "5@20" with Dt 0.0001 s gives
                                // 20 / 1000 / 0.0001 = 200 points, rounded to the nearest whole
                                // point.
                                measureDataPoints = Convert.ToUInt32(Math.Round((Convert.ToDouble(sections[1]) / 1000 / Dt), 0));

                                // Segments longer than the per-set limit are split: 70000 points
                                // with a limit of 32768 become sets of 32768, 32768 and 4464, each
                                // with its own curve number and the same DAC code.
                                while (measureDataPoints > dataPointsMax)
                                {
                                    WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(segment_WinkelSpulstromOption), dataPointsMax, (ushort)0);
                                    measureDataPoints -= dataPointsMax;
                                }
                                WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(segment_WinkelSpulstromOption), measureDataPoints, (ushort)0);
                            }
                            else if (sections.Length == 3 || (sections.Length == 5 && sections[3].ToString() == "R"))
                            {
                                // The option comparison is exact apart from the two accepted cases
                                // of I; any other text, including a number, selects the voltage
                                // form.
                                string option = sections[0].ToString();
                                if (option == "I" || option == "i")
                                {
                                    double segment_SpulstromOption = Convert.ToDouble(sections[1]);
                                    measureDataPoints = Convert.ToUInt32(Math.Round((Convert.ToDouble(sections[2]) / 1000 / Dt), 0));
                                    while (measureDataPoints > dataPointsMax)
                                    {
                                        WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcI_DAC(segment_SpulstromOption), dataPointsMax, (ushort)3);
                                        measureDataPoints = measureDataPoints - dataPointsMax;
                                    }
                                    WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcI_DAC(segment_SpulstromOption), measureDataPoints, (ushort)3);
                                }
                                else
                                {
                                    double segment_OutputVoltage = Convert.ToDouble(sections[1]);
                                    measureDataPoints = Convert.ToUInt32(Math.Round((Convert.ToDouble(sections[2]) / 1000 / Dt), 0));
                                    while (measureDataPoints > dataPointsMax)
                                    {
                                        WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(segment_OutputVoltage), dataPointsMax, (ushort)0);
                                        measureDataPoints = measureDataPoints - dataPointsMax;
                                    }
                                    WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(segment_OutputVoltage), measureDataPoints, (ushort)0);
                                }
                            }
                            else
                            {
                                // Any other token count is routed to the catch below, which
                                // reports the line.
                                throw new Exception();
                            }
                        }
                        catch (Exception)
                        {
                            IMessageService m = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                            if (m != null)
                                m.Add(enumMessageTypes.Error, "Segmentdefinition nicht gültig! Zeile: " + line, "", "");
                        }
                    }
                }
                // A series replaces the normal two-part run entirely, so nothing below is written
                // in series mode.
                return;
            }

            // Modules reporting firmware V1.0 or V1.1 get only the first part; the second part
            // with measureDataPoints2 is not written for them.
            if ((paramHM[0].ModuleVersionSW == "V1.1") ||
                (paramHM[0].ModuleVersionSW == "V1.0"))
            {
                while (measureDataPoints > dataPointsMax)
                {
                    WriteOneParameterSet(this.curveNumbers++, u_DAC_C_Value, dataPointsMax);
                    measureDataPoints = measureDataPoints - dataPointsMax;
                }
                WriteOneParameterSet(this.curveNumbers++, u_DAC_C_Value, measureDataPoints);
                return;
            }

            while (measureDataPoints > dataPointsMax)
            {
                WriteOneParameterSet(this.curveNumbers++, u_DAC_C_Value, dataPointsMax);
                measureDataPoints = measureDataPoints - dataPointsMax;
            }
            WriteOneParameterSet(this.curveNumbers++, u_DAC_C_Value, measureDataPoints);

            // Second part: with the diode option the output is set to CalcUOUT_DAC(0.8), otherwise
            // to CalcUOUT_DAC(0). It runs for t2 worth of points, split the same way as the first
            // part.
            if (diode_checked.Checked == true)
            {
                while (measureDataPoints2 > dataPointsMax)
                {
                    WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(0.8), dataPointsMax);
                    measureDataPoints2 = measureDataPoints2 - dataPointsMax;
                }
                WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(0.8), measureDataPoints2);

            }
            else
            {
                while (measureDataPoints2 > dataPointsMax)
                {
                    WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(0), dataPointsMax);
                    measureDataPoints2 = measureDataPoints2 - dataPointsMax;
                }
                WriteOneParameterSet(this.curveNumbers++, calcFunctions.CalcUOUT_DAC(0), measureDataPoints2);
            }
        }

        /// <summary>
        /// Validates the series text without writing anything, using the same token rules as
        /// WriteParameters. It reports each bad line and returns false if any line failed, and
        /// returns true when no series is used. It overwrites measureDataPoints, so ParameterCheck
        /// must run again before WriteParameters.
        /// </summary>
        public bool MultiSRMValid()
        {
            bool isValid = true;
            if (seriesUsed == true)
            {
                foreach (string line in MultiSRMTextBox.Lines)
                {
                    if (line.Trim().Length > 0)
                    {
                        string[] sections = line.Split(new char[] { '+', '@', ';' });
                        try
                        {
                            if (sections.Length == 2 || (sections.Length == 4 && sections[2].ToString() == "R"))
                            {
                                double segment_WinkelSpulstromOption = Convert.ToDouble(sections[0]);
                                measureDataPoints = Convert.ToUInt32(Math.Round((Convert.ToDouble(sections[1]) / 1000 / Dt), 0));
                            }
                            else if (sections.Length == 3 || (sections.Length == 5 && sections[3].ToString() == "R"))
                            {
                                double segment_Value = Convert.ToDouble(sections[1]);
                                measureDataPoints = Convert.ToUInt32(Math.Round((Convert.ToDouble(sections[2]) / 1000 / Dt), 0));
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                        catch (Exception)
                        {
                            isValid = false;
                            IMessageService m = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                            if (m != null)
                                m.Add(enumMessageTypes.Error, "Segmentdefinition nicht gültig! Zeile: " + line, "", "");
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Restarts the device slave check and disables the timer, so each enabling produces
        /// exactly one restart.
        /// </summary>
        private void timerStopSlaveCheckTimeout_Tick(object sender, EventArgs e)
        {
            (km as ICommunicationModule).StartSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = false;
        }

        /// <summary>
        /// True once module records have been fetched. Unlike CheckHardwareMainModule, reading it
        /// raises no error.
        /// </summary>
        public bool HardwareMainModuleFound
        {
            get { return paramHM != null; }
        }

        /// <summary>
        /// Prüfung ob das Hardwaremodul gefunden wurde, sonst Emittlung des Fehlers
        /// </summary>
        public bool CheckHardwareMainModule
        {
            // Raises OnError with a module-not-found message every time it is read while paramHM
            // is null, so a caller that tests it in several places reports repeatedly.
            get
            {
                if (paramHM == null)
                {
                    SoftwareErrorMessage error = new SoftwareErrorMessage(SoftwareErrorTyp.ErrorModuleNotFound, LocalText.getLocalString("String101"));
                    if (onError != null)
                        onError(this, new ErrorEventArgs(error));
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Abtastzeit, Zeit zwischen 2 Messpunkten
        /// </summary>
        public double Dt
        {
            // Dt and the time properties below hold seconds, not the milliseconds shown in the
            // panel.
            get { return dt ; }
            set { dt = value; }
        }

        public decimal CoilWindings
        {
            get { return coilWindings; }
            set { coilWindings = value; }
        }

        /// <summary>
        /// Messzeit für ersten Messpunkt
        /// </summary>
        public double MeasureTime
        {
            get { return t ; }
            set { t = value; }
        }

        /// <summary>
        /// Messzeit für zweiten Messpunkt
        /// </summary>
        public double MeasureTime2
        {
            get { return t2 ; }
            set { t2 = value; }
        }

        /// <summary>
        /// gemessener Widerstand bestehend aus Klemmenwiderstand 
        /// und ggf. Probenwiderstand 
        /// </summary>
        public double MeasuredResistance
        {
            get { return Rmeas; }
            set { Rmeas = value; }
        }

        /// <summary>
        /// maximaler Strom der Stromquelle
        /// </summary>
        public double I_max
        {
            get { return i_max; }
            set { i_max = value; }
        }

        /// <summary>
        /// maximale Spannung der Spannungsquelle
        /// </summary>
        public double U_max
        {
            get { return u_max; }
            set { u_max = value; }
        }

        public string PostMeasurementParameterChange
        {
            get { return postMeasurementParameterChange; }
            set { postMeasurementParameterChange = value; }
        }

        public int AdditionalMeasurementChannels
        {
            get { return additionalMeasurementChannels; }
            set { additionalMeasurementChannels = value; }
        }

        /// <summary>
        /// Keeps PostMeasurementParameterChange listing every parameter whose current value differs
        /// from its reference, together with that reference value, and sets the project-tree node
        /// to italic while the list is non-empty. Example: with a reference dt of 0.001, setting
        /// 0.002 stores "dt:0.001" and sets italic; setting 0.001 again removes the entry, sets the
        /// property to null and restores the normal style.
        /// </summary>
        private void trackPostMeasurementParameterChanges(string parameter_name, object newValue)
        {
            ITreeViewService tV = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService ;

            // Parameter, die ggf. den Mittelungsfaktor verändern lösen eine cursiv-Schreibweise des betroffenen Messmoduls im Projekt-Baum aus
            // Durch die cursiv-Schreibweise und einen entsprechenden Kommentar im Tooltip wird der Nutzer auf dieses Problem hingewiesen

            bool entryFound = false;
            string newMessage = "";

            List<KeyValuePair<string, object>> presentParameterList = new List<KeyValuePair<string, object>>();
            string[] presentParameterPairs = new string[0];
            if (PostMeasurementParameterChange != null)
                presentParameterPairs = PostMeasurementParameterChange.Split(new char[] { '|' });

            foreach (string pair in presentParameterPairs)
            {
                // Each stored pair is split at ':' into name and value; the values stay strings,
                // so the comparisons below parse them again.
                string[] pair_tmp = pair.Split(new char[] { ':' });
                presentParameterList.Add(new KeyValuePair<string, object>(pair_tmp[0], pair_tmp[1]));
            }

            foreach (KeyValuePair<string, object> item in presentParameterList)
            {
                // Existing entry: values compare as decimals when the stored value parses as one,
                // otherwise as strings. An equal value removes the entry, and an unequal one
                // leaves it with its original reference. The break right after Remove leaves the
                // loop before the enumerator sees the changed list.
                if (item.Key == parameter_name)
                {
                    entryFound = true;
                    decimal oldValue;
                    if (Decimal.TryParse(item.Value.ToString(), out oldValue))
                    {
                        if (Convert.ToDecimal(item.Value) == Convert.ToDecimal(newValue))
                        {
                            presentParameterList.Remove(item);
                            break;
                        }
                    }
                    else
                    {
                        if (item.Value.ToString() == newValue.ToString())
                        {
                            presentParameterList.Remove(item);
                            break;
                        }
                    }
                }
            }

            // New entry: the reference comes from oldParameterList and is added only if it differs
            // from the new value.
            if (!entryFound)
            {
                foreach (KeyValuePair<string, object> item in oldParameterList)
                {
                    if (item.Key == parameter_name)
                    {
                        decimal oldValue;
                        if (Decimal.TryParse(item.Value.ToString(), out oldValue))
                        {
                            if (Convert.ToDecimal(item.Value) != Convert.ToDecimal(newValue))
                                presentParameterList.Add(new KeyValuePair<string, object>(parameter_name, item.Value));
                        }
                        else
                        {
                            if (item.Value.ToString() != newValue.ToString())
                                presentParameterList.Add(new KeyValuePair<string, object>(parameter_name, item.Value));
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, object> item in presentParameterList)
            {
                newMessage += item.Key + ":" + item.Value.ToString() + "|";
            }

            // The trailing '|' is cut off, so "dt:0.001|t:0.05|" is stored as "dt:0.001|t:0.05".
            if (newMessage.Length > 0)
            {
                tV.SetNodeItalic();
                PostMeasurementParameterChange = newMessage.Substring(0, newMessage.Length - 1);
            }
            else
            {
                tV.SetNodeNormal();
                PostMeasurementParameterChange = null;
            }
        }

        /// <summary>
        /// Reads 36 registers of calibration data and copies the 16-bit offsets and
        /// single-precision factors into calcFunctions.Offset at the positions given by
        /// OffsetAddressHM. It needs both paramHM and calcFunctions, which is why OnModuleChanged
        /// creates calcFunctions first.
        /// </summary>
        private void ReadOffset()
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.OFFSET_ADC_UOUT, (ushort)36);

            calcFunctions.Offset.Offset_ADC_UOUT = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_UOut);
            calcFunctions.Offset.Offset_ADC_USEK = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_USek);

            // Only the first value read after construction becomes the fallback offset for the
            // secondary channel; later reads never replace it, because the field is then nonzero.
            if (calibrationChannel1Offset == 0)
                calibrationChannel1Offset = calcFunctions.Offset.Offset_ADC_USEK;

            calcFunctions.Offset.Offset_ADC_UPRIM_V1 = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_Uprim_V1);
            calcFunctions.Offset.Offset_ADC_UPRIM_V256 = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_Uprim_V256);
            calcFunctions.Offset.Offset_ADC_I_V1 = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_I_V1);
            calcFunctions.Offset.Offset_ADC_I_V256 = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_I_V256);
            calcFunctions.Offset.Offset_ADC_HALL = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_Hall);
            calcFunctions.Offset.Offset_ADC_IN1 = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_U_IN1);
            calcFunctions.Offset.Offset_ADC_GND = dataConvert.ToUInt16((ushort)OffsetAddressHM.ADC_U_GND);
            calcFunctions.Offset.Offset_RK_UOUT = dataConvert.ToUInt16((ushort)OffsetAddressHM.RK_UOut);
            calcFunctions.Offset.Offset_RK_USEK = dataConvert.ToUInt16((ushort)OffsetAddressHM.RK_USek);
            calcFunctions.Offset.Offset_RK_UPRIM_V1 = dataConvert.ToUInt16((ushort)OffsetAddressHM.RK_Uprim_V1);
            calcFunctions.Offset.Offset_RK_UPRIM_V256 = dataConvert.ToUInt16((ushort)OffsetAddressHM.RK_Uprim_V256);
            calcFunctions.Offset.Offset_RK_I = dataConvert.ToUInt16((ushort)OffsetAddressHM.RK_I);
            calcFunctions.Offset.Factor_ADC_UOUT = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_UOut);
            calcFunctions.Offset.Factor_ADC_USEK = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_USek);
            calcFunctions.Offset.Factor_ADC_UPRIM = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_Uprim);
            calcFunctions.Offset.Factor_ADC_I = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_I);
            calcFunctions.Offset.Factor_ADC_HALL = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_Hall);
            calcFunctions.Offset.Factor_ADC_IN1 = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_U_IN1);
            calcFunctions.Offset.Factor_ADC_GND = dataConvert.ToSingle((ushort)OffsetAddressHM.F_ADC_U_GND);
            calcFunctions.Offset.Factor_RK_UOUT = dataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_UOut);
            calcFunctions.Offset.Factor_RK_USEK = dataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_USek);
            calcFunctions.Offset.Factor_RK_UPRIM = dataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_Uprim);
            calcFunctions.Offset.Factor_RK_I = dataConvert.ToSingle((ushort)OffsetAddressHM.F_RK_I);


            // Implausible calibration data posts a warning. Only in admin mode are the offsets
            // replaced by defaults; otherwise the values just read stay in use.
            if (calcFunctions.Offset.OffsetError())
            {
                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService ;
                if (messageService != null) messageService.Add(enumMessageTypes.Warning, LocalText.getLocalString("String102"), "", DateTime.Now.ToString());
                if (adminMode)
                {
                    calcFunctions.Offset.SetDefaultOffset();
                }
            }
        }

        /// <summary>
        /// Copies the device list of available channels; each register is truncated to its low
        /// byte.
        /// </summary>
        private void ReadAvailableMeasureChannels()
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.AVAILABLE_MEASURE_CHANNEL, (ushort)16);

            for (ushort i = 0; i < dataConvert.Data.Length; i++)
                this.availableMeasureChannels[i] = (byte)dataConvert.ToUInt16(i);
        }

        /// <summary>
        /// Reads the minimum step, the per-channel step increment and the maximum step, one
        /// register each, all in microseconds. readyConnect then prevents these reads on later
        /// module changes.
        /// </summary>
        private void ReadTimeIntervall()
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.MIN_DT, (ushort)1);
            min_dt_us = dataConvert.ToUInt16((ushort)0);
            dataConvert.Clear();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.MIN_DT_PER_CHANNEL, (ushort)1);
            min_dt_perChannel_us = dataConvert.ToUInt16((ushort)0);
            dataConvert.Clear();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.MAX_DT, (ushort)1);
            max_dt_us = dataConvert.ToUInt16((ushort)0);
            dataConvert.Clear();
            if (!readyConnect)
                readyConnect = true ;

        }

        /// <summary>
        /// Enables or disables the time, current/voltage and diode groups; the channel, resistance
        /// and series groups are not affected.
        /// </summary>
        public void ReadOnly(bool value)
        {
            groupBox_t.Enabled = !value;
            groupBoxIU.Enabled = !value;
            diodenBox1.Enabled = !value;
        }

        /// <summary>
        /// Runs whenever the communication module reports a changed module list. With a main module
        /// present, it creates calcFunctions once, reloads the offsets, reads the timing limits on
        /// the first call and resets the channel set. It then derives control ranges and presets
        /// from the hardware and recomputes dt, t and t2. Without a main module the panel becomes
        /// read-only.
        /// </summary>
        private void OnModuleChanged(object sender, EventMessageEventArgs e)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM) ;
            paramBM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.BM_IGSPS) ;

            if (HardwareMainModuleFound)
            {
                ReadOnly(false);

                if (calcFunctions == null)
                {
                    calcFunctions = new CalcFunctionsHM(paramHM[0]);
                }
                ReadOffset();

                if (!readyConnect)
                    ReadTimeIntervall();

                ReadAvailableMeasureChannels();

                // Default channel set is slots 0 and 3 only; comboBoxMeasuringChannel_Validating
                // adds slots 1 and 4 again from the checkboxes.
                measureChannels[0] = 1;
                measureChannels[1] = 0;
                measureChannels[2] = 0;
                measureChannels[3] = 1;
                measureChannels[4] = 0;
                measureChannels[5] = 0;
                measureChannels[6] = 0;
                measureChannels[7] = 0;
                measureChannels[8] = 0;
                measureChannels[9] = 0;
                measureChannels[10] = 0;
                measureChannels[11] = 0;
                measureChannels[12] = 0;
                measureChannels[13] = 0;
                measureChannels[14] = 0;
                measureChannels[15] = 0;

                // The voltage range comes from the DAC end codes (0 gives the maximum, 65535 the
                // minimum). It is rounded to the control's three decimal places by scaling,
                // rounding and scaling back: 15.6789 becomes 15678.9, then 15679, then 15.679.
                // decimal.Round rounds halves to even, so 15678.5 becomes 15678.
                numericUpDownUmax.Maximum = (decimal)calcFunctions.CalcDAC_UOUT(0);
                numericUpDownUmax.Minimum = (decimal)calcFunctions.CalcDAC_UOUT(65535);
                numericUpDownUmax.Maximum = numericUpDownUmax.Maximum * (decimal)Math.Pow(10, numericUpDownUmax.DecimalPlaces);
                numericUpDownUmax.Maximum = decimal.Round(numericUpDownUmax.Maximum);
                numericUpDownUmax.Maximum = numericUpDownUmax.Maximum / (decimal)Math.Pow(10, numericUpDownUmax.DecimalPlaces);
                numericUpDownUmax.Minimum = numericUpDownUmax.Minimum * (decimal)Math.Pow(10, numericUpDownUmax.DecimalPlaces);
                numericUpDownUmax.Minimum = decimal.Round(numericUpDownUmax.Minimum);
                numericUpDownUmax.Minimum = numericUpDownUmax.Minimum / (decimal)Math.Pow(10, numericUpDownUmax.DecimalPlaces);

                numericUpDownImax.Maximum = (decimal)calcFunctions.I_max_RM1;
                numericUpDownImax.Minimum = 0;

                // With the start limits (1 µs base, 2 µs per channel, 1000 µs maximum) and two
                // channels, the range is 0.005 to 1 ms.
                numericUpDown_dt.Maximum = (decimal)(Max_dt_us / 1000.0);
                numericUpDown_dt.Minimum = (decimal)(Min_dt_us / 1000.0 + Min_dt_perChannel_us / 1000.0 * MeasureChannelsCount) ;

                // Start values for current and voltage are chosen by exact match on the module
                // description string; an unknown description keeps the current control values.
                if (paramHM[0].ModuleDescription == "U=24V, I=10A")
                {
                    numericUpDownImax.Value = new decimal(5);
                    numericUpDownUmax.Value = new decimal(10);
                }
                else if (paramHM[0].ModuleDescription == "U=5V, I=1A")
                {
                    numericUpDownImax.Value = new decimal(12, 0, 0, false, 1);
                    numericUpDownUmax.Value = new decimal(5);
                }
                else if (paramHM[0].ModuleDescription == "U=100V, I=1A")
                {
                    numericUpDownImax.Value = new decimal(5, 0, 0, false, 1);
                    numericUpDownUmax.Value = new decimal(50);
                }
                else if (paramHM[0].ModuleDescription == "U=80V, I=2A")
                {
                    numericUpDownImax.Value = new decimal(2);
                    numericUpDownUmax.Value = new decimal(80);
                }
                else if (paramHM[0].ModuleDescription == "U=12V, I=15A")
                {
                    numericUpDownImax.Value = new decimal(15);
                    numericUpDownUmax.Value = new decimal(12);
                }
                else if (paramHM[0].ModuleDescription == "U=24V, I=15A")
                {
                    numericUpDownImax.Value = new decimal(15);
                    numericUpDownUmax.Value = new decimal(12);
                }
                else if (paramHM[0].ModuleDescription == "U=150V, I=1A")
                {
                    numericUpDownImax.Value = 1;
                    numericUpDownUmax.Value = new decimal(150);
                }
                else if (paramHM[0].ModuleDescription == "U=30V, I=0.1A")
                {
                    numericUpDownImax.Value = new decimal(1, 0, 0, false, 1);
                    numericUpDownUmax.Value = 28;
                }
                else if (paramHM[0].ModuleDescription == "U=24V, I=1A")
                {
                    numericUpDownImax.Value = 1;
                    numericUpDownUmax.Value = 10;
                }
                else if (paramHM[0].ModuleDescription == "U=48V, I=3A")
                {
                    numericUpDownImax.Value = 3;
                    numericUpDownUmax.Value = 50;
                }

                // The fields and the output DAC code follow the final control values, whichever
                // preset branch ran.
                i_max = (double)numericUpDownImax.Value;
                u_max = (double)numericUpDownUmax.Value;
                u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(u_max);

                // Called with null arguments, which the handler ignores; it recomputes dt, t and
                // t2 and reruns the parameter check.
                NumericUpDown_dt_ValueChanged(null, null);
            }
            else
                ReadOnly(true);
        }

        /// <summary>
        /// Forwards hardware errors only for this module's serial number, and only when the device
        /// status register reads 2. Known error codes get a localized debug text before OnError is
        /// raised; unknown codes pass through with their text unchanged.
        /// </summary>
        private void OnHardwareErrorMessage(object sender, ErrorEventArgs e)
        {
            if (!HardwareMainModuleFound)
                return;

            if (e != null && (e.Error as HardwareErrorMessage).SerialNumber == paramHM[0].SerialNumber)
            {
                ModbusDataConvert dataConvert = new ModbusDataConvert();
                dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MEASUREMENT_READY, (ushort)1);
                ushort fmm_mode = dataConvert.ToUInt16((ushort)0);

                if (fmm_mode == 2)
                {
                    switch (e.Error.Typ)
                    {
                        case (int)ErrorMessageHM.GE_CURRENT_CHECK: e.Error.DebugText = LocalText.getLocalString("String55"); break;
                        case (int)ErrorMessageHM.GE_MAX_CURRENT_TO_HIGH: e.Error.DebugText = LocalText.getLocalString("String56"); break;
                        case (int)ErrorMessageHM.GE_MIN_CURRENT_TO_HIGH: e.Error.DebugText = LocalText.getLocalString("String57"); break;
                        case (int)ErrorMessageHM.GE_MEASUREMENT_TOO_LONG: e.Error.DebugText = LocalText.getLocalString("String58"); break;
                        case (int)ErrorMessageHM.GE_OFFSET_U: e.Error.DebugText = LocalText.getLocalString("String59"); break;
                        case (int)ErrorMessageHM.GE_SEK_VOLTAGE_TO_HIGH: e.Error.DebugText = LocalText.getLocalString("String60"); break;
                        case (int)ErrorMessageHM.GE_WRITE_FLASH: e.Error.DebugText = LocalText.getLocalString("String61"); break;
                        case (int)ErrorMessageHM.GE_MIN_CURRENT_NOT_REACHED: e.Error.DebugText = LocalText.getLocalString("String62"); break;
                        case (int)ErrorMessageHM.GE_MAX_CURRENT_NOT_REACHED: e.Error.DebugText = LocalText.getLocalString("String63"); break;
                        case (int)ErrorMessageHM.GE_TIMER: e.Error.DebugText = LocalText.getLocalString("String64"); break;
                        case (int)ErrorMessageHM.GE_SRAM: e.Error.DebugText = LocalText.getLocalString("String65"); break;
                        case (int)ErrorMessageHM.GE_TEMPERATURE_TOO_HIGH: e.Error.DebugText = LocalText.getLocalString("String66"); break;
                        case (int)ErrorMessageHM.GE_POWER_LIMIT: e.Error.DebugText = LocalText.getLocalString("String214"); break;
                        case (int)ErrorMessageHM.GE_ENERGY_LIMIT: e.Error.DebugText = LocalText.getLocalString("String215"); break;
                    }
                    if (onError != null)
                        onError(this, e);
                }
            }
        }

        /// <summary>
        /// Handles device events for this module. Each offset-ready event stops the timer, reloads
        /// the offsets, restarts the slave check and forwards the event as a hint with a localized
        /// text. The bridge-balancing event records the resistance control value as old_resistance
        /// and restarts the slave check, without reading offsets or forwarding a hint.
        /// </summary>
        private void OnHardwareEventMessage(object sender, EventMessageEventArgs e)
        {
            if (!CheckHardwareMainModule)
            {
                return;
            }

            if (e.Message.SerialNumber == paramHM[0].SerialNumber)
            {
                switch ((EventMessageHM)e.Message.Typ)
                {
                    case EventMessageHM.E_OFFSET_ADC_READY: e.Message.GeneralText = LocalText.getLocalString("String9");
                        timerStopSlaveCheckTimeout.Enabled = false;
                        ReadOffset();
                        (km as ICommunicationModule).StartSlaveCheck();
                        if (onHint != null)
                            onHint(this, e);
                        break;
                    case EventMessageHM.E_OFFSET_ADC_S2_READY: e.Message.GeneralText = LocalText.getLocalString("String10");
                        timerStopSlaveCheckTimeout.Enabled = false;
                        ReadOffset();
                        (km as ICommunicationModule).StartSlaveCheck();
                        if (onHint != null)
                            onHint(this, e);
                        break;
                    case EventMessageHM.E_OFFSET_U_READY: e.Message.GeneralText = LocalText.getLocalString("String9");
                        timerStopSlaveCheckTimeout.Enabled = false;
                        ReadOffset();
                        (km as ICommunicationModule).StartSlaveCheck();
                        if (onHint != null)
                            onHint(this, e);
                        break;
                    case EventMessageHM.E_OFFSET_DAC_C_S2_READY: e.Message.GeneralText = LocalText.getLocalString("String12");
                        timerStopSlaveCheckTimeout.Enabled = false;
                        ReadOffset();
                        (km as ICommunicationModule).StartSlaveCheck();
                        if (onHint != null)
                            onHint(this, e);
                        break;
                    case EventMessageHM.E_OFFSET_I_READY: e.Message.GeneralText = LocalText.getLocalString("String13");
                        timerStopSlaveCheckTimeout.Enabled = false;
                        ReadOffset();
                        (km as ICommunicationModule).StartSlaveCheck();
                        if (onHint != null)
                            onHint(this, e);
                        break;
                    case EventMessageHM.E_BRIDGE_BALANCING: e.Message.GeneralText = LocalText.getLocalString("String14");
                        old_resistance = Convert.ToDouble(numericTextBox_Resistance.Value);
                        timerStopSlaveCheckTimeout.Enabled = false;
                        (km as ICommunicationModule).StartSlaveCheck();
                        break;
                }
            }
        }

        /// <summary>
        /// Completion handler for every run started here. Data is read unless a degaussing run was
        /// started without transfer, in which case only a hint is posted. Afterwards the user's
        /// values are restored from the controls, the output relay is opened if it is closed, the
        /// waiting bar ends and both run flags are reset.
        /// </summary>
        private void OnMeasurementComplete(object sender, EventArgs e)
        {
            readyStatus = false;
            if (!CheckHardwareMainModule)
                return;

	        if ( degaussingProbeFlag != 2 )
	            ReadMeasurementData();
	        else
	        {
		        EventMessageEventArgs m = new EventMessageEventArgs( new EventMessage( EventTyp.EVENT, (int)paramHM[0].ModuleTypeNumber, paramHM[0].SerialNumber ) ) ;
                m.Message.GeneralText = LocalText.getLocalString("String103");
                if (onHint != null)
			        onHint(this, m);
	        }

	        // Offset and degaussing runs overwrite dt, t, i_max, u_max and the channel set, so
	        // they are restored here; this requires calcFunctions, because SetGuiToParameter calls
	        // CalcUOUT_DAC.
	        SetGuiToParameter();
            
            // The main module is looked up by name, and a missing instance skips the relay step.
            MainModule mainModule = ObjectFactory.CreateInstance(typeof(MainModule), "MainModule") as MainModule;
            if (mainModule != null)
                if (mainModule.Relais_closed == true)
		            mainModule.DisconnectOutput();

            IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService ;
            if (statusbarService != null)
	            statusbarService.WaitingBarEndWaiting();

	        degaussingProbeFlag = (ushort)0;
	        checkProbeFlag = 0;
        }

        /// <summary>
        /// Reads all curves of the finished run, but only when the status register equals 2. For
        /// each curve it selects the curve, reads its point count, fetches points × channels
        /// interleaved samples and distributes them into one chart per channel. Normal runs are
        /// then evaluated by PsiI, and offset runs turn their sums into new offsets; OnHint is
        /// raised at the end.
        /// </summary>
        public void ReadMeasurementData()
        {
            if (writeTimingLog)
                tLog.AddEntry("Anfang ReadMeasurementData");
            if (km == null)
                return;
            if (paramHM == null)
                return;

            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.MEASUREMENT_READY, (ushort)1);
            ushort fmm_mode = dataConvert.ToUInt16((ushort)0);
            if (fmm_mode != 2)
                return;

            IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService ;
            IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService ;

            chartData.Clear();

            // counter walks the flat sample list of the current curve. measureCounter counts
            // points across all curves, so the time axis continues from one curve into the next.
            ushort counter = 0;
            int measureCounter = 0;
            for (ushort i = 0; i < MeasureChannelsCount; i++)
            {
                chartData.Add(new ChartProperties());
                chartData[i].Data = new System.Collections.ArrayList(curveNumbers);
            }

            // An offset run sums raw samples into these fields, so they start from zero. During
            // the run, the same fields also act as offsets in the conversions below.
            if (checkProbeFlag == 2)
            {
                offsetUout = 0;
                offsetI = 0;
                offsetUsek = 0;
                offsetUprim_V1 = 0;
                offsetUprim_V256 = 0;
                offsetUprim = 0 ;
            }

            // Daten
            for (int iCurve = 0; iCurve < curveNumbers; iCurve++)
            {
                // At most 51 curves (indices 0 to 50) are read; reaching index 51 posts a warning
                // and stops.
                if (iCurve > 50)
                {
                    messageService.Add(enumMessageTypes.Warning, LocalText.getLocalString("String217"), "", "");
                    break ;
                }
                if (statusbarService != null)
                {
                    statusbarService.ProgressBarText(LocalText.getLocalString("String104") + ": " + (iCurve+1).ToString() + "/" + this.curveNumbers.ToString());
                }
                // Writing the curve index to TRANSFER_CHANNEL selects which curve the following
                // reads return.
                dataConvert.Clear();
                dataConvert.Add(iCurve);
                (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                    (ushort)MemoryAddressHM.TRANSFER_CHANNEL, dataConvert.Data);

                dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                    (ushort)MemoryAddressHM.STEP_NUMBER_LOW, (ushort)2);
                uint datapoints = dataConvert.ToUInt32((ushort)0) ;

                // Samples are interleaved per point, so two channels with 500 points give 1000
                // values. A product of zero means the device reports no data and ends the loop.
                uint measure = datapoints * MeasureChannelsCount;
                if (measure == 0)
                    break;

                List<ushort> data = ReadMeasurementDataBlock(measure);
                if (data == null)
                    break;
                // Every channel gets one point array per curve. Only for the first curve are chart
                // labels set: the channel flags are scanned onward from the last slot found to
                // find the slot belonging to this chart.
                for (ushort iChannel = 0; iChannel < MeasureChannelsCount; iChannel++)
                {
                    chartData[iChannel].Data.Add(new PointF[datapoints]);
                    if (iCurve == 0)
                    {
                        for (ushort i = counter; i < 16; i++)
                            if (measureChannels[i] > 0)
                            {
                                counter = i;
                                break;
                            }
                        AddChartProperties(chartData[iChannel], counter);

                        counter++;
                    }
                }
                // counter is reset before the sample walk of this curve.
                counter = 0;
                
                // Within one point the samples appear in slot order 0, 1, 2, 3, 4, then 8 to 14.
                // Each enabled slot consumes one sample and one chart index, so this order must
                // match the device's interleaving.
                for (int i = 0; i < datapoints; i++)
                {
                    int addChart = 0;

                    if (measureChannels[0] > 0)
                    {
                        // The very first point of a run is replaced by a value at time 0 computed
                        // from the offset instead of its sample. The sample is still consumed, so
                        // the walk stays aligned.
                        if (i == 0 && iCurve==0)
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = 0;
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_UOUT((ushort)offsetUout, offsetUout);
                        }
                        else
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = (float)(measureCounter * Dt);
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_UOUT(data[counter], offsetUout);
                        }

                        // During an offset run the raw sample is summed for averaging after the
                        // loop.
                        if (checkProbeFlag == 2)
                            offsetUout += data[counter];

                        counter++;
                        addChart++;
                    }

                    // Slot 1 uses the secondary-voltage conversion; its first point is the offset
                    // voltage multiplied by 1015.6/1000.
                    if (measureChannels[1] > 0)
                    {
                        if (i == 0 && iCurve == 0)
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = 0;
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_Voltage(calcFunctions.Offset.Offset_ADC_USEK, calcFunctions.Offset.Offset_ADC_USEK)*1015.6f/1000;
                        }
                        else
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = (float)(measureCounter * Dt);
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_USEK(data[counter]);
                        }
                        if (checkProbeFlag == 2)
                            offsetUsek += data[counter];

                        counter++;
                        addChart++;
                    }

                    if (measureChannels[2] > 0)
                    {
                        if (i == 0 && iCurve == 0)
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = 0;
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_UPRIM(dac_BridgeBalancing,dac_BridgeBalancing);
                        }
                        else
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = (float)(measureCounter * Dt);
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_UPRIM(data[counter], dac_BridgeBalancing);
                        }
                        // Offset runs write one curve per bridge setting (see
                        // StartOffsetAdjustmentDtUoutCurrentUgk), so the curve index tells which
                        // primary offset a sample belongs to: curve 0 uses the default bridge
                        // code, and curves 1 and 2 use the two extra codes.
                        if (checkProbeFlag == 2)
                        {
                            switch (iCurve)  // bei 2 Messungen fließt der I_Ampl-Strom (entsprechend dem Shuntwiderstand, der an Uprim führt) = BridgeBalancing
                            {
                                case 0:
                                    offsetUprim += data[counter];
                                    break;
                                case 1:
                                    offsetUprim_V1 += data[counter];
                                    break;
                                case 2:
                                    offsetUprim_V256 += data[counter];
                                    break;
                            }

                        }

                        counter++;
                        addChart++;
                    }

                    if (measureChannels[3] > 0)
                    {
                        if (i == 0 && iCurve == 0)
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = 0;
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_I(i_Amp_DAC_A_Value, (ushort)offsetI, offsetI);
                        }
                        else
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = (float)(measureCounter * Dt);
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_I(i_Amp_DAC_A_Value, data[counter], offsetI);
                        }

                        if (checkProbeFlag == 2)
                            offsetI += data[counter];

                        counter++;
                        addChart++;
                    }

                    if (measureChannels[4] > 0)
                    {
                        if (i == 0 && iCurve == 0)
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = 0;
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)(calcFunctions.CalcADC_HallVoltage(calcFunctions.Offset.Offset_ADC_HALL));
                        }
                        else
                        {
                            (chartData[addChart].Data[iCurve] as PointF[])[i].X = (float)(measureCounter * Dt);
                            (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)(calcFunctions.CalcADC_HallVoltage(data[counter]));
                        }

                        counter++;
                        addChart++;
                    }

                    // Slots 8 to 14 are converted against the ground offset; slot 15 is not part
                    // of this loop.
                    for (int j = 8; j < 15; j++)
                    {
                        if (measureChannels[j] > 0)
                        {
                            if (i == 0 && iCurve == 0)
                            {
                                (chartData[addChart].Data[iCurve] as PointF[])[i].X = 0;
                                (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_Voltage(calcFunctions.Offset.Offset_ADC_GND, calcFunctions.Offset.Offset_ADC_GND);
                            }
                            else
                            {
                                (chartData[addChart].Data[iCurve] as PointF[])[i].X = (float)(measureCounter * Dt);
                                (chartData[addChart].Data[iCurve] as PointF[])[i].Y = (float)calcFunctions.CalcADC_Voltage(data[counter], calcFunctions.Offset.Offset_ADC_GND);
                            }

                            counter++;
                            addChart++;
                        }
                    }
                    measureCounter++;
                }

                if (statusbarService != null)
                {
                    // The progress bar is set to 100 after the first curve.
                    if (iCurve == 0 || iCurve > 50 || iCurve == curveNumbers)
                        statusbarService.ProgressBarValue(100);
                }
            }
            //Berechnung Flussdichte
	        if (checkProbeFlag == (ushort)0 && degaussingProbeFlag == (ushort)0)
		        PsiI();

	        // Flux and resistance are evaluated only for normal runs. The hint text then
	        // distinguishes offset runs, transferred degaussing runs and normal runs; a normal run
	        // also sets SRMeasurementComplete.
	        EventMessageEventArgs m = new EventMessageEventArgs( new EventMessage( EventTyp.EVENT, (int)paramHM[0].ModuleTypeNumber, paramHM[0].SerialNumber ) ) ;
	        if (checkProbeFlag == 2)
                m.Message.GeneralText = LocalText.getLocalString("String106");
	        if (degaussingProbeFlag == 1)
                m.Message.GeneralText = LocalText.getLocalString("String67");
	        if (checkProbeFlag == (ushort)0 && degaussingProbeFlag == (ushort)0)
	        {
		        SRMeasurementComplete = true;
		        m.Message.GeneralText = "Measurement data ready";
	        }
            // Cleared here so the flag no longer marks the run; OnMeasurementComplete clears it
            // again afterwards.
            degaussingProbeFlag = (ushort)0;

            if (checkProbeFlag == 2)
            {
                // Sums become averages. The output-voltage and current sums cover all curves, so
                // 200 points and 3 curves divide by 600. Each primary sum covers a single curve
                // and is divided by the point count only.
                offsetUout = offsetUout / (measureDataPoints * curveNumbers);
                offsetI = offsetI / (measureDataPoints * curveNumbers);
                if (checkBoxOffsetChannel1.Checked)
                {
                    offsetUsek = offsetUsek / (measureDataPoints * curveNumbers);
                }
                else
                {
                    // Without checkBoxOffsetChannel1 the secondary offset falls back to the value
                    // from the first offset read.
                    offsetUsek = calibrationChannel1Offset;
                }
                calcFunctions.Offset.Offset_ADC_USEK = (ushort)offsetUsek;

                offsetUprim = offsetUprim / measureDataPoints;          // Anzahl Messkurven jeweils = 1
                offsetUprim_V1 = offsetUprim_V1 / measureDataPoints;          // Anzahl Messkurven jeweils = 1
                offsetUprim_V256 = offsetUprim_V256 / measureDataPoints;          // Anzahl Messkurven jeweils = 1

                // The primary offsets are stored and written to the device only when both averages
                // are nonzero after truncation to 16 bits; this needs the two extra curves in the
                // run.
                if((ushort)offsetUprim_V1 != 0 && (ushort)offsetUprim_V256 != 0)
                {
                    calcFunctions.Offset.Offset_ADC_UPRIM_V1 = (ushort)offsetUprim_V1;
                    calcFunctions.Offset.Offset_ADC_UPRIM_V256 = (ushort)offsetUprim_V256;
                    WritePrimaryOffsets((ushort)offsetUprim_V1, (ushort)offsetUprim_V256);
                }

                // Every offset run ends by writing the power and energy limit registers.
                WritePowerAndEnergyLimits();

                // Clearing waitForOffsetAdjustment just below releases the wait loop in GetOffset.
                if (writeTimingLog)
                    tLog.AddEntry("vor waitForOffsetAdjustment = false");
                // Wartezeit abbrechen, da Offsetmessung beendet
                waitForOffsetAdjustment = false;

                //anzeige der Messergebnisse im Meldungsfenster
                if (messageService != null)
                {
                    if (adminMode)
                    {
                        string messageText;
                        // The first admin report (when any earlier offset is zero) shows absolute
                        // values. Later reports also show the change in per mille, ((new / old) −
                        // 1) × 1000; for example, 32032 after 32000 gives 1.0. Without primary
                        // offsets, the secondary offset fills their three places.
                        if (old_offsetI == 0 || old_offsetUprim == 0 || old_offsetUout == 0)
                        {
                            if (offsetUprim != 0)
                                messageText = string.Format(LocalText.getLocalString("String107"), offsetUout.ToString("0.##"), offsetI.ToString("0.##"), offsetUprim.ToString("0.##"), offsetUprim_V1.ToString("0.##"), offsetUprim_V256.ToString("0.##"));
                            else
                                messageText = string.Format(LocalText.getLocalString("String107"), offsetUout.ToString("0.##"), offsetI.ToString("0.##"), offsetUsek.ToString("0.##"), offsetUsek.ToString("0.##"), offsetUsek.ToString("0.##"));

                            messageService.Add(enumMessageTypes.Information, messageText, "", "");

                            old_offsetI = offsetI;
                            old_offsetUout = offsetUout;
                            old_offsetUsek = offsetUsek;
                            old_offsetUprim = offsetUprim;
                            old_offsetUprim_V1 = offsetUprim_V1;
                            old_offsetUprim_V256 = offsetUprim_V256;
                        }
                        else
                        {
                            double t_offsetI = ((offsetI / old_offsetI) - 1) * 1000;
                            double t_offsetUsek = ((offsetUsek / old_offsetUsek) - 1) * 1000;
                            double t_offsetUprim = ((offsetUprim / old_offsetUprim) - 1) * 1000;
                            double t_offsetUprim_V1 = ((offsetUprim_V1 / old_offsetUprim_V1) - 1) * 1000;
                            double t_offsetUprim_V256 = ((offsetUprim_V256 / old_offsetUprim_V256) - 1) * 1000;
                            double t_offsetUout = ((offsetUout / old_offsetUout) - 1) * 1000;

                            if ((ushort)offsetUprim != 0)
                                messageText = string.Format(LocalText.getLocalString("String107"), offsetUout.ToString("0.##"), offsetI.ToString("0.##"), offsetUprim.ToString("0.##"), offsetUprim_V1.ToString("0.##"), offsetUprim_V256.ToString("0.##"))
                                    + " \r\n" + string.Format(LocalText.getLocalString("String108"), t_offsetUout.ToString("0.###"), t_offsetI.ToString("0.###"), t_offsetUprim.ToString("0.###"), t_offsetUprim_V1.ToString("0.###"), t_offsetUprim_V256.ToString("0.###"));
                            else
                                messageText = string.Format(LocalText.getLocalString("String107"), offsetUout.ToString("0.##"), offsetI.ToString("0.##"), offsetUsek.ToString("0.##"), offsetUsek.ToString("0.##"), offsetUsek.ToString("0.##"))
                                    + " \r\n" + string.Format(LocalText.getLocalString("String108"), t_offsetUout.ToString("0.###"), t_offsetI.ToString("0.###"), t_offsetUsek.ToString("0.###"), t_offsetUsek.ToString("0.###"), t_offsetUsek.ToString("0.###"));

                            messageService.Add(enumMessageTypes.Information, messageText, "", "");

                            old_offsetUout = offsetUout;
                            old_offsetI = offsetI;
                            old_offsetUsek = offsetUsek;
                            old_offsetUprim = offsetUprim;
                            old_offsetUprim_V1 = offsetUprim_V1;
                            old_offsetUprim_V256 = offsetUprim_V256;
                        }
                    }
                    else //kein Adminmodus --> nur minimale Meldung
                    {
                        // Outside admin mode the primary offsets are always shown, even when they
                        // are zero.
                        string messageText = string.Format(LocalText.getLocalString("String107"), offsetUout.ToString("0.##"), offsetI.ToString("0.##"), offsetUprim.ToString("0.##"), offsetUprim_V1.ToString("0.##"), offsetUprim_V256.ToString("0.##"));
                        messageService.Add(enumMessageTypes.Information, messageText, "", "");
                    }

                }

            }

            //OnHint aufrufen am ende, da sonst die PSIi-Messung noch nicht berechnet misst OnCompleteMeasurement
	        if (onHint != null)
		        onHint(this, m);
            if (writeTimingLog)
                tLog.AddEntry("Ende ReadMeasurementData");
        }

        /// <summary>
        /// Fills the title, axis names, units, series name and color for the chart of one slot from
        /// localized strings. Slots 8 to 15 get a numbered title, with slot 8 as number 1. Slots 5
        /// to 7 leave the properties untouched.
        /// </summary>
        private void AddChartProperties(ChartProperties chartProperty, int measureChannelNumber)
        {
            if (measureChannelNumber == 0)
            {
                chartProperty.ChartTitle = LocalText.getLocalString("String68");
                chartProperty.NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
                chartProperty.NameUnitMathY = new string[] { LocalText.getLocalString("String70") };
                chartProperty.NameUnitX = new string[] { LocalText.getLocalString("String71") };
                chartProperty.NameUnitY = new string[] { LocalText.getLocalString("String72") };
                chartProperty.NameX = new string[] { LocalText.getLocalString("String73") };
                chartProperty.NameY = new string[] { LocalText.getLocalString("String74") };
                chartProperty.NameXMath = new string[] { LocalText.getLocalString("String75") };
                chartProperty.NameYMath = new string[] { LocalText.getLocalString("String76") };
                chartProperty.SeriesNameMath = new string[] { LocalText.getLocalString("String68") };
                chartProperty.SeriesName = new string[] { LocalText.getLocalString("String77") };
                chartProperty.SeriesColor = new Color[1];
                chartProperty.SeriesColor[0] = Color.Green;
                chartProperty.ChartType = "Time";

            }
            else if (measureChannelNumber == 3)
            {
                chartProperty.ChartTitle = LocalText.getLocalString("String78");
                chartProperty.NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
                chartProperty.NameUnitMathY = new string[] { LocalText.getLocalString("String79") };
                chartProperty.NameUnitX = new string[] { LocalText.getLocalString("String71") };
                chartProperty.NameUnitY = new string[] { LocalText.getLocalString("String80") };
                chartProperty.NameX = new string[] { LocalText.getLocalString("String77") };
                chartProperty.NameY = new string[] { LocalText.getLocalString("String81") };
                chartProperty.NameXMath = new string[] { LocalText.getLocalString("String75") };
                chartProperty.NameYMath = new string[] { LocalText.getLocalString("String82") };
                chartProperty.SeriesNameMath = new string[] { LocalText.getLocalString("String78") };
                chartProperty.SeriesName = new string[] { LocalText.getLocalString("String78") };
                chartProperty.SeriesColor = new Color[1];
                chartProperty.SeriesColor[0] = Color.Red;
                chartProperty.ChartType = "Time";
            }
            else if (measureChannelNumber == 1)
            {
                chartProperty.ChartTitle = LocalText.getLocalString("String83");
                chartProperty.NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
                chartProperty.NameUnitMathY = new string[] { LocalText.getLocalString("String70") };
                chartProperty.NameUnitX = new string[] { LocalText.getLocalString("String71") };
                chartProperty.NameUnitY = new string[] { LocalText.getLocalString("String72") };
                chartProperty.NameX = new string[] { LocalText.getLocalString("String73") };
                chartProperty.NameY = new string[] { LocalText.getLocalString("String74") };
                chartProperty.NameXMath = new string[] { LocalText.getLocalString("String75") };
                chartProperty.NameYMath = new string[] { LocalText.getLocalString("String76") };
                chartProperty.SeriesNameMath = new string[] { LocalText.getLocalString("String68") };
                chartProperty.SeriesName = new string[] { LocalText.getLocalString("String84") };
                chartProperty.SeriesColor = new Color[1];
                chartProperty.SeriesColor[0] = Color.Lime;
                chartProperty.ChartType = "Time";
            }
            else if (measureChannelNumber == 2)
            {
                chartProperty.ChartTitle = LocalText.getLocalString("String85");
                chartProperty.NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
                chartProperty.NameUnitMathY = new string[] { LocalText.getLocalString("String70") };
                chartProperty.NameUnitX = new string[] { LocalText.getLocalString("String71") };
                chartProperty.NameUnitY = new string[] { LocalText.getLocalString("String72") };
                chartProperty.NameX = new string[] { LocalText.getLocalString("String73") };
                chartProperty.NameY = new string[] { LocalText.getLocalString("String74") };
                chartProperty.NameXMath = new string[] { LocalText.getLocalString("String75") };
                chartProperty.NameYMath = new string[] { LocalText.getLocalString("String76") };
                chartProperty.SeriesNameMath = new string[] { LocalText.getLocalString("String68") };
                chartProperty.SeriesName = new string[] { LocalText.getLocalString("String84") };
                chartProperty.SeriesColor = new Color[1];
                chartProperty.SeriesColor[0] = Color.Lime;
                chartProperty.ChartType = "Time";
            }
            // Add Channel HallVoltage
            else if (measureChannelNumber == 4)
            {
                // The slot 4 chart gets three entries in each Y property, while the X properties
                // keep one.
                chartProperty.ChartTitle = LocalText.getLocalString("String225");
                chartProperty.NameUnitMathY = new string[] { LocalText.getLocalString("String70"), LocalText.getLocalString("String70"), LocalText.getLocalString("String70") };
                chartProperty.NameUnitY = new string[] { LocalText.getLocalString("String72"), LocalText.getLocalString("String72"), LocalText.getLocalString("String72") };
                chartProperty.NameY = new string[] { LocalText.getLocalString("String74"), LocalText.getLocalString("String74"), LocalText.getLocalString("String74") };
                chartProperty.NameYMath = new string[] { LocalText.getLocalString("String76"), LocalText.getLocalString("String76"), LocalText.getLocalString("String76") };
                chartProperty.SeriesNameMath = new string[] { LocalText.getLocalString("String225"), LocalText.getLocalString("String225"), LocalText.getLocalString("String225") };

                chartProperty.NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
                chartProperty.NameUnitX = new string[] { LocalText.getLocalString("String71") };
                chartProperty.NameX = new string[] { LocalText.getLocalString("String73") };
                chartProperty.NameXMath = new string[] { LocalText.getLocalString("String75") };

                chartProperty.SeriesName = new string[] { LocalText.getLocalString("String77") };

                chartProperty.SeriesColor = new Color[1];
                chartProperty.SeriesColor[0] = Color.Lime;
                chartProperty.ChartType = "Time";
            }

            else if (measureChannelNumber >= 8 && measureChannelNumber < 16)
            {

                chartProperty.ChartTitle = LocalText.getLocalString("String84") + " " + (measureChannelNumber - 7).ToString();
                chartProperty.NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
                chartProperty.NameUnitMathY = new string[] { LocalText.getLocalString("String70") };
                chartProperty.NameUnitX = new string[] { LocalText.getLocalString("String71") };
                chartProperty.NameUnitY = new string[] { LocalText.getLocalString("String72") };
                chartProperty.NameX = new string[] { LocalText.getLocalString("String73") };
                chartProperty.NameY = new string[] { LocalText.getLocalString("String74") };
                chartProperty.NameXMath = new string[] { LocalText.getLocalString("String75") };
                chartProperty.NameYMath = new string[] { LocalText.getLocalString("String76") };
                chartProperty.SeriesNameMath = new string[] { LocalText.getLocalString("String68") };
                chartProperty.SeriesName = new string[] { LocalText.getLocalString("String84") + " " + (measureChannelNumber - 7).ToString() };
                chartProperty.SeriesColor = new Color[1];
                chartProperty.SeriesColor[0] = Color.Lime;
                chartProperty.ChartType = "Time";
            }
        }

        /// <summary>
        /// Reads blocksize 16-bit samples in chunks of 20000 registers, starting at the device read
        /// address. After each full chunk the read address register is advanced by 20000 so the
        /// next chunk continues there, and the remainder is read last. With 45000 samples, progress
        /// runs 0–44 and 44–88 percent, then 88–99 for the remaining 5000. A failed read returns
        /// null.
        /// </summary>
        public List<ushort> ReadMeasurementDataBlock(uint blocksize)
        {
            const uint modbusRounds = 20000 ;
            List<ushort> readData = new List<ushort>((int)blocksize + 1);
            ModbusDataConvert dataConvert = new ModbusDataConvert() ;

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.READ_ADDRESS_LOW, (ushort)2);
            uint startAddress = dataConvert.ToUInt32((ushort)0);

            for (ushort i = 0; i < blocksize / modbusRounds; i++)      // Restzahl im letzten if wird mit Pause ausgelesen da Daten in FRAM kalt geschrieben werden
            {
                dataConvert.Data = (km as ICommunicationModule).ReadMultipleDataBlocksIncAddress(paramHM[0].SerialNumber,
                    (ushort)MemoryAddressHM.ADC_DATA0, (ushort)modbusRounds, (ushort)(100.0 / blocksize * i * modbusRounds), (ushort)(100.0 / blocksize * (i + 1) * modbusRounds));
                
                if (dataConvert.Data == null)
                    return null;
                readData.AddRange(dataConvert.Data);

                dataConvert.Clear();
                dataConvert.Add((uint)(startAddress + (i + 1) * modbusRounds));
                (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                    (ushort)MemoryAddressHM.READ_ADDRESS_LOW, dataConvert.Data);
            }
            // There is no remainder read when blocksize is a multiple of 20000, because the count
            // then already matches.
            if (blocksize != readData.Count)
            {
                dataConvert.Data = (km as ICommunicationModule).ReadMultipleDataBlocksIncAddress(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_DATA0,
                    (ushort)(blocksize % modbusRounds), (ushort)(100.0 / blocksize * Math.Truncate(blocksize / 20000.0) * modbusRounds), (ushort)99);
                if (dataConvert.Data == null)
                    return null;

                readData.AddRange(dataConvert.Data);
            }

            return readData;
        }

        /// <summary>
        /// Shared by the dt, t and t2 boxes. Any change converts all three from milliseconds to
        /// seconds, tracks each against its reference, and lets ParameterCheck recompute ranges and
        /// point counts.
        /// </summary>
        private void NumericUpDown_dt_ValueChanged(object sender, EventArgs e)
        {
            dt = (double)numericUpDown_dt.Value / 1000.0;
            t = (double)numericUpDown_t.Value / 1000.0;
            t2 = (double)numericUpDown_t2.Value / 1000.0;
            if (!numericUpDown_t.IsRangeError)
                this.numericUpDown_t.BackColor = System.Drawing.SystemColors.Window;
            if (!numericUpDown_t2.IsRangeError)
                this.numericUpDown_t2.BackColor = System.Drawing.SystemColors.Window;
            trackPostMeasurementParameterChanges("dt", dt);
            trackPostMeasurementParameterChanges("t", t);
            trackPostMeasurementParameterChanges("t2", t2);
            ParameterCheck(false);
        }

        /// <summary>
        /// Converts the panel temperature in degrees Celsius to volts: 20 gives (20 + 273.15) ×
        /// 8.6173E-5 ≈ 0.02526 V.
        /// </summary>
        private void DiodenTemperaturNumericTextBox2_ValueChanged(object sender, EventArgs e)
        {
            U_T = ((double)DiodenTemperaturNumericTextBox2.Value + 273.15) * 8.6173E-5;//Spannungsäquivalent der Temperatur [kg*m²/s³*A] == [V]
            trackPostMeasurementParameterChanges("u_t", U_T);
        }

        /// <summary>
        /// Sättigungsstrom, diodenabhängig und temperaturabhängig
        /// </summary>
        private void SaturationCurrentNumericTextBox_ValueChanged(object sender, EventArgs e)
        {

            // The panel value is in nanoamperes: 1.796 gives 1.796E-9 A, the start value of I_s.
            I_s = (double)SaturationCurrentNumericTextBox.Value * 1E-9;//Sättigungsstrom, diodenabhängig und temperaturabhängig
            trackPostMeasurementParameterChanges("i_S", I_s);
        }

        /// <summary>
        /// Emissionskoeffizient, diodenabhängig und vom Produkt Rs*I abhängig.
        /// </summary>
        private void EmissionCoefficientNumericTextBox_ValueChanged(object sender, EventArgs e)
        {
            N = (double)EmissionCoefficientNumericTextBox.Value;//Emissionskoeffizient,diodenabhängig und vom Produkt Rs*I abhängig.
            trackPostMeasurementParameterChanges("N", N);
        }

        /// <summary>
        /// Diodenindividuelle Parameter (N,Us) sind in der DiodenListBox abgelegt.
        /// </summary>
        private void DiodenListBox_ValueChanged(object sender, EventArgs e)
        {
            // Sets both diode boxes from a fixed table by list index. Indices 0 to 6 have their
            // own pairs; any other index, including −1 for no selection, uses the fallback pair.
            switch (DiodenListBox.SelectedIndex)
            {
                case 0:// B250C5000R2B;
                    SaturationCurrentNumericTextBox.Value = 1.796m;
                    EmissionCoefficientNumericTextBox.Value = 1.3742m;
                    break;
                case 1:// GBPC3506;
                    SaturationCurrentNumericTextBox.Value = 400000;
                    EmissionCoefficientNumericTextBox.Value = 2.1m;
                    break;
                case 2:// 1N4007;
                    SaturationCurrentNumericTextBox.Value = 783m;
                    EmissionCoefficientNumericTextBox.Value = 751.0e-3m;
                    break;
                case 3:// KBPC3510;
                    SaturationCurrentNumericTextBox.Value = 119.966e+6m;
                    EmissionCoefficientNumericTextBox.Value = 1.7518m;
                    break;
                case 4:// B160C3300R2B2;
                    SaturationCurrentNumericTextBox.Value = 0.0769m;
                    EmissionCoefficientNumericTextBox.Value = 1.45m;
                    break;
                case 5:// B80C5000R2B2;
                    SaturationCurrentNumericTextBox.Value = 2.52m;
                    EmissionCoefficientNumericTextBox.Value = 1.7520m;
                    break;
                case 6:// B80C4000T2H2				
                    SaturationCurrentNumericTextBox.Value = 31.7e+3m;
                    EmissionCoefficientNumericTextBox.Value = 1.3730m;
                    break;
                default:// Standardwerte für Diode aus Datenblatt
                    SaturationCurrentNumericTextBox.Value = 10.0e-3m;
                    EmissionCoefficientNumericTextBox.Value = 1.5m;
                    break;
            }
            // The two handlers are called directly, so I_s and N follow the new box values whether
            // or not their TextChanged handlers are attached.
            SaturationCurrentNumericTextBox_ValueChanged(null, null);
            EmissionCoefficientNumericTextBox_ValueChanged(null, null);
        }

        /// <summary>
        /// Updates i_max and reruns the check, which also recomputes the amplifier code and its
        /// label; the background is then set by hand according to IsError.
        /// </summary>
        private void numericUpDownImax_ValueChanged(object sender, EventArgs e)
        {
            i_max = (double)numericUpDownImax.Value;
            trackPostMeasurementParameterChanges("i_max", i_max);
            ParameterCheck(false);

            if (numericUpDownImax.IsError == false)
                this.numericUpDownImax.BackColor = System.Drawing.SystemColors.Window ;
            else
                this.numericUpDownImax.BackColor = System.Drawing.Color.LightSalmon;
        }

        /// <summary>
        /// Recomputes the output DAC code, using a fixed code while calcFunctions does not exist
        /// yet. A value below the control minimum is put back to the minimum afterwards.
        /// </summary>
        private void NumericUpDownUmax_ValueChanged(object sender, EventArgs e)
        {
            u_max = (double)numericUpDownUmax.Value;
            trackPostMeasurementParameterChanges("u_max", u_max);
            if (calcFunctions != null)
                u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(U_max);
            else
                u_DAC_C_Value = 32767;
            ParameterCheck(false);

            if (numericUpDownUmax.Value < numericUpDownUmax.Minimum)
            {
                numericUpDownUmax.Value = numericUpDownUmax.Minimum;
                this.numericUpDownUmax.BackColor = System.Drawing.SystemColors.Window;
            }
        }

        /// <summary>
        /// Validates all timing and limit inputs and derives the dependent values. With at least
        /// one channel, it bounds t and t2 so their sum fits in 2^18 − 1 steps shared by the
        /// channels. It then checks every box, optionally posts one message per range error,
        /// computes the point counts and sets the current amplifier. It returns true only when
        /// there are no errors, and false when there is no message service.
        /// </summary>
        public bool ParameterCheck(bool createErrorMessage)
        {
            bool error = false;
            IMessageService iM = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            if (iM == null)
                return false;

            if (MeasureChannelsCount > 0)
            {
                if (Dt > 0)
                {
                    // maxTime is in ms: Dt 0.0001 s with two channels gives 0.1 × 262143 / 2 ≈
                    // 13107 ms. Each of t and t2 may use that minus the other, and each needs at
                    // least two steps, 0.2 ms here.
                    double maxTime = (Dt * 1000 * ((double)(1 << 18) - 1.0)) / MeasureChannelsCount;
                    numericUpDown_t.Maximum = (decimal)(maxTime - (double)numericUpDown_t2.Value);
                    numericUpDown_t.Minimum = (decimal)(2 * Dt * 1000);
                    numericUpDown_t2.Maximum = (decimal)(maxTime - (double)numericUpDown_t.Value);
                    numericUpDown_t2.Minimum = (decimal)(2 * Dt * 1000);
                }
            }
            else
            {
                error = true;
            }

            // Applies the checkbox-based dt minimum before the error checks below read the dt box.
            CheckSamplingTime();
            
            if (numericUpDown_dt.IsError == true)
                error = true;
            if (numericUpDown_t.IsError == true)
                error = true;
            if (numericUpDown_t2.IsError == true)
                error = true;
            if (numericUpDownImax.IsError == true)
                error = true;
            if (numericUpDownUmax.IsError == true)
                error = true;

            if (createErrorMessage)
            {
                if (numericUpDown_dt.IsRangeMaxError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String109"), numericUpDown_dt.Maximum.ToString()), "", "");
                }

                if (numericUpDown_dt.IsRangeMinError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String110"), numericUpDown_dt.Minimum.ToString()), "", "");
                }

                if (numericUpDown_t.IsRangeMaxError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String111"), numericUpDown_t.Maximum.ToString()), "", "");
                }

                if (numericUpDown_t.IsRangeMinError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String112"), numericUpDown_t.Minimum.ToString()), "", "");
                }

                if (numericUpDown_t2.IsRangeMaxError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String111"), numericUpDown_t2.Maximum.ToString()), "", "");
                }

                if (numericUpDown_t2.IsRangeMinError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String113"), numericUpDown_t2.Minimum.ToString()), "", "");
                }

                if (numericUpDownImax.IsRangeMinError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String114"), numericUpDownImax.Minimum.ToString()), "", "");
                }

                if (numericUpDownImax.IsRangeMaxError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String115"), numericUpDownImax.Maximum.ToString()), "", "");
                }

                if (numericUpDownUmax.IsRangeMinError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String116"), numericUpDownUmax.Minimum.ToString()), "", "");
                }

                if (numericUpDownUmax.IsRangeMaxError == true)
                {
                    iM.Add(enumMessageTypes.Error, string.Format(LocalText.getLocalString("String117"), numericUpDownUmax.Maximum.ToString()), "", "");
                }

                if (MeasureChannelsCount <= 0)
                {
                    iM.Add(enumMessageTypes.Error, LocalText.getLocalString("String118"), "", "");
                }
            }

            // Truncating division: t 0.05 s with Dt 0.0001 s gives 500 points. Both parts together
            // must stay below 262144 divided by the channel count, so below 131072 with two
            // channels.
            measureDataPoints = (uint)(MeasureTime / Dt);
            measureDataPoints2 = (uint)(MeasureTime2 / Dt);
            if ((measureDataPoints + measureDataPoints2) >= (uint)(262144.0 / MeasureChannelsCount))
            {
                error = true;
                if (createErrorMessage)
                    iM.Add(enumMessageTypes.Error, LocalText.getLocalString("String119"), "", "");
            }

            // The amplifier is set only from a valid current, and the label shows the resulting
            // amplification with up to three decimals.
            if (numericUpDownImax.IsError == false)
            {
                SetCurrentAmplifierDAC(I_max);
                labelIAmp.Text = i_Amp.ToString(LocalText.getLocalString("String120") + " 0.###");
            }
            else
                labelIAmp.Text = LocalText.getLocalString("String120");

            if (error == false)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Sets the dt minimum in milliseconds from how many of the two extra channel checkboxes
        /// are checked: none gives 0.033, one gives 0.035 and both give 0.14. Because
        /// ParameterCheck calls this, it replaces the hardware-based minimum whenever the check
        /// runs. A dt below the minimum shows a message in minDtErrorText.
        /// </summary>
        private void CheckSamplingTime()
        {
            int channel = 0;
            if (checkBoxMeasureChannel1.Checked)
                channel++;
            if (checkBoxMeasureChannel4.Checked)
                channel++;
            
            switch (channel)
            {
                case 0:
                    numericUpDown_dt.Minimum = (decimal)0.033;
                    break;
                case 1:
                    numericUpDown_dt.Minimum = (decimal)0.035;
                    break;
                case 2:
                    numericUpDown_dt.Minimum = (decimal)0.14;
                    break;
                default:
                    numericUpDown_dt.Minimum = (decimal)0.2;
                    break;
            }

            if (numericUpDown_dt.Value < numericUpDown_dt.Minimum)
            {
                minDtErrorText.Text = string.Format(LocalText.getLocalString("String226"), numericUpDown_dt.Minimum.ToString());
            }
            else
            {
                minDtErrorText.Text = "";
            }

            this.numericUpDown_dt.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// Chooses the current amplifier setting for the largest current magnitude. CalcDAC_A_Value
        /// starts from a fixed code, and the result is limited to the code for amplification 256
        /// when it would exceed 256. The method stores the amplification and the ADC value expected
        /// at that current, and returns the chosen code; without calcFunctions it returns 65535 and
        /// changes no field.
        /// </summary>
        public ushort SetCurrentAmplifierDAC(double MaxCurrentValue)
        {
            ushort dac = 58981;
            double maxCurrentValue = Math.Abs(MaxCurrentValue);

            if (calcFunctions != null)
            {
                this.i_Amp_DAC_A_Value = calcFunctions.CalcDAC_A_Value(maxCurrentValue, dac);
                if (calcFunctions.CalcCurrentAmp(this.i_Amp_DAC_A_Value) > 256)
                {
                    this.i_Amp_DAC_A_Value = calcFunctions.CalcDAC_A_Value(256);
                }
                i_Amp = calcFunctions.CalcCurrentAmp(this.i_Amp_DAC_A_Value);
                this.i_ADC_Value = calcFunctions.CalcI_ADC(i_Amp_DAC_A_Value, maxCurrentValue);
                return this.i_Amp_DAC_A_Value;
            }
            else
                return (ushort)65535;
        }

        /// <summary>
        /// Number of set slots; 0 makes ParameterCheck report an error.
        /// </summary>
        public ushort MeasureChannelsCount
        {
            get
            {
                ushort c = 0;

                for (int i = 0; i < 16; i++)
                {
                    if (measureChannels[i] > 0)
                        c++;
                }
                return c;
            }
        }

        public ushort Max_dt_us
        {
            get 
            {
                return max_dt_us; 
            }
        }

        public ushort Min_dt_us
        {
            get
            {
                return min_dt_us;
            }
        }

        public ushort Min_dt_perChannel_us
        {
            get
            {
                return this.min_dt_perChannel_us;
            }
        }

        public ushort GetChartCount()
        {
            return (ushort)chartData.Count;
        }

        /// <summary>
        /// Returns null for an index past the end of chartData.
        /// </summary>
        public ChartProperties GetChart(ushort ChartNumber)
        {
            if (ChartNumber >= chartData.Count)
                return null;
            return chartData[ChartNumber];
        }

        /// <summary>
        /// The GUID and GetParameters members always throw with a localized message.
        /// </summary>
        string IParameters.GUID()
        {
            throw new Exception(LocalText.getLocalString("String61"));
        }

        void IParameters.ShowParameters(bool ReadOnly)
        {
            if (!HardwareMainModuleFound)
            {
                ReadOnly = true;
            }
        }

        object IParameters.GetParameters()
        {
            throw new System.Exception(LocalText.getLocalString("String61"));
        }

        /// <summary>
        /// Refreshes the module records, writes the stored field values into the controls and
        /// returns this control.
        /// </summary>
        public System.Windows.Forms.UserControl GetParametersDialog(bool ReadOnly)
        {
            paramHM = (km as ICommunicationModule).GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);

            if (!HardwareMainModuleFound)
            {
                ReadOnly = true;
            }
            SetParameterstoGUI();
            return this;
        }

        string IParametersUserControl.GUID()
        {
            throw new System.Exception(LocalText.getLocalString("String61"));
        }

        private void ParameterPanelTime_Load(object sender, EventArgs e)
        {
            ReadOnly(false);

            //for design view
            SetdefaultBackColor();
        }

        /// <summary>
        /// Copies the two extra channel checkboxes into slots 1 and 4, updates the bit mask and
        /// sets the dt minimum from the hardware limits. It then reruns the check, whose
        /// CheckSamplingTime call sets the dt minimum again from the checkboxes. SetGuiToParameter
        /// calls it with null arguments.
        /// </summary>
        public void comboBoxMeasuringChannel_Validating(object sender, CancelEventArgs e)
        {
            if (checkBoxMeasureChannel1.Checked)
                measureChannels[1] = 1;
            else
                measureChannels[1] = 0;
            if (checkBoxMeasureChannel4.Checked)
                measureChannels[4] = 1;
            else
                measureChannels[4] = 0;

            CalcAdditionalMeasurementChannel();

            numericUpDown_dt.Minimum = (decimal)(Min_dt_us / 1000.0 + Min_dt_perChannel_us / 1000.0 * MeasureChannelsCount) ;
            ParameterCheck(false);
        }

        /// <summary>
        /// Example: both measure checkboxes plus the offset checkbox give 1 + 4 + 65536 = 65541.
        /// </summary>
        private void CalcAdditionalMeasurementChannel()
        {
            int value = 0;

            if (checkBoxMeasureChannel1.Checked == true)
                value += 0x0001;
            if (checkBoxMeasureChannel4.Checked == true)
                value += 0x0004;
            if (checkBoxOffsetChannel1.Checked == true)
                value += 65536;

            additionalMeasurementChannels = value;
        }

        /// <summary>
        /// Loads dac_BridgeBalancing from the device's CALIB_MAX register.
        /// </summary>
        private void ReadBridgeBalancing()
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)MemoryAddressHM.CALIB_MAX, (ushort)1);
            dac_BridgeBalancing = dataConvert.ToUInt16((ushort)0);
            dataConvert.Clear();
        }

        /// <summary>
        /// Starts an offset run and blocks until ReadMeasurementData has evaluated it, pumping
        /// window messages so the completion event can still be delivered. It does nothing without
        /// module records, or when the hardware version string equals "V2." as a whole string.
        /// </summary>
        public void GetOffset(double dt_Offset, bool uPrimActive, bool uSekActive, ushort dac_A_Iamp, ushort dac_B_Bridge)
        {
            if (paramHM != null)
            {
                if (string.Compare(paramHM[0].ModuleVersionHW, "V2.") == 0)
                    return;

                waitForOffsetAdjustment = true;

                if (writeTimingLog)
                {
                    tLog.AddEntry("vor StartOffsetAdjustmentDtUoutCurrentUgk");
                }

                StartOffsetAdjustmentDtUoutCurrentUgk(dt_Offset, uSekActive, uPrimActive, dac_A_Iamp, dac_B_Bridge);

                if (writeTimingLog)
                {
                    tLog.AddEntry("nach StartOffsetAdjustmentDtUoutCurrentUgk");
                }

                // The loop ends only after waitForOffsetAdjustment is cleared, which happens in
                // ReadMeasurementData for an offset run.
                while (waitForOffsetAdjustment)
                {
                    System.Windows.Forms.Application.DoEvents();
                }

                if (writeTimingLog)
                {
                    tLog.AddEntry("nach Application-DoEvents-Schleife");
                }
            }
        }

        /// <summary>
        /// Runs an offset run with the current dt, without the primary channel, and with the
        /// secondary channel as set by checkBoxOffsetChannel1. Slot 2 is cleared afterwards because
        /// the restore done on completion updates only slots 1 and 4.
        /// </summary>
        public void GetOffset()
        {
            GetOffset(dt, false, checkBoxOffsetChannel1.Checked, this.i_Amp_DAC_A_Value, dac_BridgeBalancing);
            this.measureChannels[2] = 0;
        }

        /// <summary>
        /// Writes the two primary offsets to device registers 1016 and 1017, one word each.
        /// </summary>
        public void WritePrimaryOffsets(ushort offsetV1, ushort offsetV256)
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Add(offsetV1);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                (ushort)1016, dataConvert.Data);
            dataConvert.Clear();

            dataConvert.Add(offsetV256);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                (ushort)1017, dataConvert.Data);
            dataConvert.Clear();
        }

        /// <summary>
        /// Writes two words of 255 to each of registers 1022 and 1024; ReadActPowerAndEnergyValues
        /// reads the same registers as 32-bit values.
        /// </summary>
        public void WritePowerAndEnergyLimits()
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert();
            // set limits to max power and transmitted Energy
            dataConvert.Add((ushort)255);
            dataConvert.Add((ushort)255);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                (ushort)1022, dataConvert.Data);
            dataConvert.Clear();

            dataConvert.Add((ushort)255);
            dataConvert.Add((ushort)255);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
                (ushort)1024, dataConvert.Data);
            dataConvert.Clear();
        }

        /// <summary>
        /// Reads two registers each from 1022 and 1024 as one 32-bit value; PsiI calls it in admin
        /// mode to report the values.
        /// </summary>
        public void ReadActPowerAndEnergyValues()
        {
            ModbusDataConvert dataConvert = new ModbusDataConvert() ;

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)1022, (ushort)2);
            MaxPowerFromDevice = dataConvert.ToUInt32((ushort)0);
            dataConvert.Clear();

            dataConvert.Data = (km as ICommunicationModule).ReadDataBlock(paramHM[0].SerialNumber,
                (ushort)1024, (ushort)2);
            EnergyFromDevice = dataConvert.ToUInt32((ushort)0);
            dataConvert.Clear();
        }

        /// <summary>
        /// Prepares and starts an offset run. The run lasts 20 ms at the given step, with the
        /// output at the calibrated rest code and the current limits fixed at 500 and 65000. It
        /// writes one curve, plus two more with bridge codes 65535 and 256 when the primary channel
        /// is active. The output relay is opened before the start, and completion arrives in
        /// OnMeasurementComplete.
        /// </summary>
        public void StartOffsetAdjustmentDtUoutCurrentUgk(double dt_Offset, bool uSekActive, bool uPrimActive, ushort dac_A_Iamp, ushort dac_B_Bridge)
		{
            if (!CheckHardwareMainModule)
                return ;

			checkProbeFlag = 2;	
			u_DAC_C_Value = calcFunctions.Offset.Offset_RK_UOUT;
			dt = dt_Offset;
			t = 0.02;

			// The point count is t/dt + 1, clamped to 40..1250: dt 0.0001 s gives 201, and dt
			// 0.001 s gives 21, which is raised to 40.
			measureDataPoints = (uint)(t / dt + 1);
			if (measureDataPoints < 40) measureDataPoints = 40;
			if (measureDataPoints > 1250) measureDataPoints = 1250;
			
			// The channel set is rebuilt from scratch: slots 0 and 3 always, slots 1 and 2 only on
			// request.
			for (int i = 0; i < measureChannels.Length; i++)
				measureChannels[i] = 0;

			measureChannels[0] = 1;
			if (uSekActive)
				measureChannels[1] = 1;
			if (uPrimActive)
				measureChannels[2] = 1;
			measureChannels[3] = 1;
			i_Amp_DAC_A_Value = dac_A_Iamp;
			dac_BridgeBalancing = dac_B_Bridge;

			ModbusDataConvert dataConvert = new ModbusDataConvert() ;

			dataConvert.Add((ushort)(Dt * 1E6));
			(km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,
				(ushort)MemoryAddressHM.TIME_STEP_us, dataConvert.Data);
			dataConvert.Clear();

			dataConvert.Add((ushort)2);
			(km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SEL_STEP_NUMBER, dataConvert.Data);
			dataConvert.Clear();

			ushort calibrationIMax = 65000 ;	//measurement at 0 current impossible
			dataConvert.Add(calibrationIMax);
			(km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,(ushort)MemoryAddressHM.ADC_I_MAX_STEP, dataConvert.Data);
			dataConvert.Clear();

			ushort calibrationIMin = 500 ;	//measurement at 0 current impossible
			dataConvert.Add(calibrationIMin);
			(km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber,(ushort)MemoryAddressHM.ADC_I_MIN_STEP, dataConvert.Data);
			dataConvert.Clear();

			curveNumbers = 0;
			// Curve 0 uses the offset rest code with dac_BridgeBalancing; curves 1 and 2 feed
			// offsetUprim_V1 and offsetUprim_V256 in ReadMeasurementData.
			WriteOneParameterSet(this.curveNumbers++, calcFunctions.Offset.Offset_RK_UOUT, this.measureDataPoints);
            if (uPrimActive)
            {
                WriteOneParameterSet(this.curveNumbers++, calcFunctions.Offset.Offset_RK_UOUT, 65535, measureDataPoints);
                WriteOneParameterSet(this.curveNumbers++, calcFunctions.Offset.Offset_RK_UOUT, 256, measureDataPoints);
            }

            IStatusbarService iss = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            if (iss != null)
                iss.WaitingBarBeginWaiting(LocalText.getLocalString("String132"));

		    MainModule mainModule = ObjectFactory.CreateInstance(typeof(MainModule), "MainModule") as MainModule;
		    if (mainModule.Relais_closed == true)
			    mainModule.DisconnectOutput();
            (km as ICommunicationModule).StopSlaveCheck() ;
			(km as ICommunicationModule).StartMeasurement();
        }

        /// <summary>
        /// Passes out the last measured offsets, leaving each caller value unchanged where the
        /// stored offset is zero.
        /// </summary>
        public void ReadOffsetDtUoutCurrentUgk(ref double offsetUout_, ref double offsetI_, ref double offsetUprim_, ref double offsetUsek_)
        {
            offsetUout_ = (offsetUout != 0) ? offsetUout : offsetUout_;
            offsetI_ = (offsetI != 0) ? offsetI : offsetI_;
            offsetUprim_ = (offsetUprim != 0) ? offsetUprim : offsetUprim_;
            offsetUsek_ = (offsetUsek != 0) ? offsetUsek : offsetUsek_;
        }

        /// <summary>
        /// Copies every control value back into the fields, converting milliseconds to seconds and
        /// the diode values as their handlers do. It then re-derives slots 1 and 4 and reruns the
        /// check. Used after each run to undo the overrides made by offset and degaussing runs.
        /// </summary>
        private void SetGuiToParameter()
        {
            i_max = (double)numericUpDownImax.Value;
            u_max = (double)numericUpDownUmax.Value;
            u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(U_max);
            dt = (double)numericUpDown_dt.Value / 1000.0;
            t = (double)numericUpDown_t.Value / 1000.0;
            t2 = (double)numericUpDown_t2.Value / 1000.0;
            CoilWindings = this.numericTextBox_CoilWindings.Value;

            useDiode = diode_checked.Checked;
            I_s = (double)SaturationCurrentNumericTextBox.Value * 1e-9;//Sättigungsstrom, diodenabhängig und temperaturabhängig
            N = (double)EmissionCoefficientNumericTextBox.Value;//Emissionskoeffizient,diodenabhängig und vom Produkt Rs*I abhängig.
            U_T = ((double)DiodenTemperaturNumericTextBox2.Value + 273.15) * 8.6173E-5;//Spannungsäquivalent der Temperatur

            comboBoxMeasuringChannel_Validating(null, null);
            ParameterCheck(false);
        }

        /// <summary>
        /// Writes the stored fields into the controls with the change handlers detached, so these
        /// writes neither track changes nor run ParameterCheck; the handlers are attached again at
        /// the end. The series checkbox, series text and diode checkbox keep their handlers, so
        /// assigning them still runs those handlers.
        /// </summary>
        private void SetParameterstoGUI()
        {
            numericUpDownUmax.TextChanged -= new EventHandler(NumericUpDownUmax_ValueChanged);
            numericUpDownImax.TextChanged -= new EventHandler(numericUpDownImax_ValueChanged);
            numericUpDown_dt.TextChanged -= new EventHandler(NumericUpDown_dt_ValueChanged);
            numericUpDown_t.TextChanged -= new EventHandler(NumericUpDown_dt_ValueChanged);
            numericUpDown_t2.TextChanged -= new EventHandler(NumericUpDown_dt_ValueChanged);
            numericTextBox_CoilWindings.TextChanged -= new EventHandler(NumericTextBox_CoilWindings_TextChanged);
            checkBoxMeasureChannel1.CheckedChanged -= new EventHandler(CheckBoxMeasureChannel1_CheckedChanged);
            checkBoxMeasureChannel4.CheckedChanged -= new EventHandler(CheckBoxMeasureChannel4_CheckedChanged);
            checkBoxOffsetChannel1.CheckedChanged -= new EventHandler(CheckBoxOffsetChannel1_CheckedChanged);
            SaturationCurrentNumericTextBox.TextChanged -= new EventHandler(SaturationCurrentNumericTextBox_ValueChanged );
            EmissionCoefficientNumericTextBox.TextChanged -= new EventHandler(EmissionCoefficientNumericTextBox_ValueChanged );
            DiodenTemperaturNumericTextBox2.TextChanged -= new EventHandler(DiodenTemperaturNumericTextBox2_ValueChanged );


            numericUpDownImax.Value = (decimal)i_max;
            numericUpDownUmax.Value = (decimal)u_max;
            if (calcFunctions != null)
                u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(U_max);
            else
                u_DAC_C_Value = 32768;
            // Seconds back to milliseconds: dt 0.0001 s shows as 0.1.
            numericUpDown_dt.Value = (decimal)(dt * 1000);
            numericUpDown_t.Value = (decimal)(t * 1000);
            numericUpDown_t2.Value = (decimal)(t2 * 1000);

            diode_checked.Checked = useDiode;
            SaturationCurrentNumericTextBox.Value = (decimal)(I_s / 1E-9);//Sättigungsstrom, diodenabhängig und temperaturabhängig
            EmissionCoefficientNumericTextBox.Value = (decimal)N;//Emissionskoeffizient,diodenabhängig und vom Produkt Rs*I abhängig.
            // Inverse of the temperature handler: the start U_T of 0.0249893 V gives about 289.99
            // K, shown as about 16.84.
            DiodenTemperaturNumericTextBox2.Value = ((decimal)U_T / (decimal)8.6173E-5) - 273.15m;//Leitertemperatur //Spannungsäquivalent der Temperatur

            multiSRMCheckbox.Checked = seriesUsed;
            MultiSRMTextBox.Text = seriesName;

            numericTextBox_CoilWindings.Value = CoilWindings;

            // Decodes the bit mask built by CalcAdditionalMeasurementChannel.
            checkBoxMeasureChannel1.Checked = (this.additionalMeasurementChannels & 0x00000001) != 0;
            checkBoxMeasureChannel4.Checked = (this.additionalMeasurementChannels & 0x00000004) != 0;
            checkBoxOffsetChannel1.Checked = (this.additionalMeasurementChannels & 0x00010000) != 0;

            numericUpDownUmax.TextChanged += new EventHandler(NumericUpDownUmax_ValueChanged);
            numericUpDownImax.TextChanged += new EventHandler(numericUpDownImax_ValueChanged);
            numericUpDown_dt.TextChanged += new EventHandler(NumericUpDown_dt_ValueChanged);
            numericUpDown_t.TextChanged += new EventHandler(NumericUpDown_dt_ValueChanged);
            numericUpDown_t2.TextChanged += new EventHandler(NumericUpDown_dt_ValueChanged);
            numericTextBox_CoilWindings.TextChanged += new EventHandler(NumericTextBox_CoilWindings_TextChanged);
            SaturationCurrentNumericTextBox.TextChanged += new EventHandler(SaturationCurrentNumericTextBox_ValueChanged);
            EmissionCoefficientNumericTextBox.TextChanged += new EventHandler(EmissionCoefficientNumericTextBox_ValueChanged);
            DiodenTemperaturNumericTextBox2.TextChanged += new EventHandler(DiodenTemperaturNumericTextBox2_ValueChanged);
            checkBoxMeasureChannel1.CheckedChanged += new EventHandler(CheckBoxMeasureChannel1_CheckedChanged);
            checkBoxMeasureChannel4.CheckedChanged += new EventHandler(CheckBoxMeasureChannel4_CheckedChanged);
            checkBoxOffsetChannel1.CheckedChanged += new EventHandler(CheckBoxOffsetChannel1_CheckedChanged);

            SetdefaultBackColor();
        }

        /// <summary>
        /// Runs a degaussing sequence of 40 alternating voltage steps, each of time/samplingTime
        /// points, followed by one point at the calibrated rest code. transferData selects whether
        /// the data is read afterwards (flag 1) or only a hint is posted (flag 2). The method
        /// overwrites u_max, i_max, dt, t and the channel set, which are restored on completion.
        /// </summary>
        public void Degaussing(double voltage, double voltageOffset, double decayFactor, double maxCurrent, double time, double samplingTime, bool transferData)
        {
            if (!CheckHardwareMainModule)
                return ;

            if (transferData)
                degaussingProbeFlag = 1;
            else
                degaussingProbeFlag = 2 ;

            this.i_max = maxCurrent;
            this.u_max = voltage;
            u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(U_max);
            this.i_Amp_DAC_A_Value = SetCurrentAmplifierDAC(maxCurrent);
            Dt = samplingTime;
            MeasureTime = time;

            for (int i = 0; i < measureChannels.Length; i++)
                measureChannels[i] = 0;

            measureChannels[0] = 1;
            measureChannels[3] = 1;

            ModbusDataConvert dataConvert = new ModbusDataConvert();

            dataConvert.Add((ushort)(Dt * 1E6));
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.TIME_STEP_us, dataConvert.Data);
            dataConvert.Clear();

            dataConvert.Add((ushort)2);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SEL_STEP_NUMBER, dataConvert.Data);
            dataConvert.Clear();

            // The upper limit comes from calcFunctions.test(i_max) and the lower one from
            // CalcI_ADC at −i_max, both clamped to 500..65000.
            ushort calibrationIMax = this.calcFunctions.test(i_max);
            if (calibrationIMax > 65000)
                calibrationIMax = 65000;
            else if (calibrationIMax < 500)
                calibrationIMax = 500;

            dataConvert.Add(calibrationIMax);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_I_MAX_STEP, dataConvert.Data);
            dataConvert.Clear();

            ushort calibrationIMin = this.calcFunctions.CalcI_ADC(i_Amp_DAC_A_Value, -i_max);
            if (calibrationIMin > 65000)
                calibrationIMin = 65000;
            else if (calibrationIMin < 500)
                calibrationIMin = 500;

            dataConvert.Add(calibrationIMin);
            (km as ICommunicationModule).WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_I_MIN_STEP, dataConvert.Data);
            dataConvert.Clear();

            curveNumbers = 0;

            bool isPositiveVoltage = true;
            u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(U_max);
            ushort dac_minusU = calcFunctions.CalcUOUT_DAC(-U_max);
            // The amplitude shrinks by decayFactor after each negative step. With U_max 10, offset
            // 0 and decay 0.8 the steps are +10, −10, +8, −8, +6.4, −6.4 and so on, for 20 pairs.
            // Each step's point count is t/dt truncated to 16 bits.
            for (int i = 40; i > 0; i--)
            {
                if (isPositiveVoltage)
                {
                    u_DAC_C_Value = calcFunctions.CalcUOUT_DAC(U_max + voltageOffset);
                    WriteOneParameterSet(this.curveNumbers++, u_DAC_C_Value, (ushort)(t / dt));
                }
                else
                {
                    dac_minusU = calcFunctions.CalcUOUT_DAC(-U_max + voltageOffset);
                                        
                    WriteOneParameterSet(this.curveNumbers++, dac_minusU, (ushort)(t / dt));
                    u_max *= decayFactor;
                }
                isPositiveVoltage = !isPositiveVoltage;
            }
            WriteOneParameterSet(this.curveNumbers++, calcFunctions.Offset.Offset_RK_UOUT, (uint)1);

            IStatusbarService iss = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
            if (iss != null)
                iss.WaitingBarBeginWaiting(LocalText.getLocalString("String133"));

            // The output is connected before the start; the offset run opens the relay instead.
            MainModule mainModule = ObjectFactory.CreateInstance(typeof(MainModule), "MainModule") as MainModule;
            mainModule.ConnectOutput();

            (km as ICommunicationModule).StopSlaveCheck() ;
            (km as ICommunicationModule).StartMeasurement();
        }

        /// <summary>
        /// Diode voltage N·U_T·ln(I/I_s). With the start values and 1 A, ln(1/1.796E-9) ≈ 20.14 and
        /// the result is about 0.69 V. A negative current gives NaN, which is returned as 0.
        /// </summary>
        public double FluxVoltage(double current)//Flussdichte
        {
            double d = N * U_T * Math.Log(current / I_s);
            if (Double.IsNaN(d))
                return 0;
            else
                return d;
        }

        /// <summary>
        /// Evaluates a normal run and needs both slot 0 (voltage) and slot 3 (current). It
        /// estimates the resistance from the end of the first curve, then appends two charts: the
        /// voltage minus the resistive (and diode) drop over time, and the running time integral of
        /// that voltage against current.
        /// </summary>
        public void PsiI()
        {
            int chartIndexOutputVoltage = ChartDataIndexForOutputVoltage();
            int chartIndexForCurrent = ChartDataIndexForCurrent();
            if (chartIndexForCurrent == -1)
                return;
            if (chartIndexOutputVoltage == -1)
                return;
            IMessageService iM = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
            int counter = chartData[chartIndexOutputVoltage].Data.Count;
            // The resistance box value is used as the number of trailing points to average, so the
            // first curve must have more points than that.
            if (chartData[chartIndexOutputVoltage].Data.Count == 0 || (chartData[chartIndexOutputVoltage].Data[0] as PointF[]).Length - 1 < (int)numericTextBox_Resistance.Value)
            {
                iM.Add(enumMessageTypes.Information, LocalText.getLocalString("String134"), "", "");
                return;
            }

            chartData.Add(new ChartProperties());
            int addChart = chartData.Count - 1;
            chartData[addChart].Data = new System.Collections.ArrayList(counter);
            chartData[addChart].ChartTitle = LocalText.getLocalString("String45") + "c";
            chartData[addChart].NameUnitMathX = new string[] { LocalText.getLocalString("String69") };
            chartData[addChart].NameUnitMathY = new string[] { LocalText.getLocalString("String70") };
            chartData[addChart].NameUnitX = new string[] { LocalText.getLocalString("String71") };
            chartData[addChart].NameUnitY = new string[] { LocalText.getLocalString("String72") };
            chartData[addChart].NameX = new string[] { LocalText.getLocalString("String77") };
            chartData[addChart].NameY = new string[] { LocalText.getLocalString("String74") };
            chartData[addChart].NameXMath = new string[] { LocalText.getLocalString("String75") };
            chartData[addChart].NameYMath = new string[] { LocalText.getLocalString("String76") };
            chartData[addChart].SeriesNameMath = new string[] { LocalText.getLocalString("String68") };
            chartData[addChart].SeriesName = new string[] { LocalText.getLocalString("String77") };
            chartData[addChart].SeriesColor = new Color[1];
            chartData[addChart].SeriesColor[0] = chartData[0].SeriesColor[0];
            chartData[addChart].ChartType = "Time";

            double mean_voltage = 0;
            double mean_current = 0;
            double max_current = 0;
            double min_current = 0;

            int y = 0, z = 0, dataCounter = 0;
            double resistance, max_deviation, voltageOffset, voltage, lastVoltage, sum;

            // Averages the points from length − N to length − 2, which is N − 1 points: with 500
            // points and N of 10, indices 490 to 498. The current minimum and maximum restart
            // whenever the minimum is exactly zero.
            for (z = (chartData[chartIndexOutputVoltage].Data[0] as PointF[]).Length - (int)numericTextBox_Resistance.Value; z < (chartData[chartIndexOutputVoltage].Data[0] as PointF[]).Length - 1; z++)
            {
                mean_voltage += (chartData[chartIndexOutputVoltage].Data[0] as PointF[])[z].Y;
                mean_current += (chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y;

                if (min_current == 0)
                {
                    max_current = (chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y;
                    min_current = (chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y;
                }

                if ((chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y < min_current)
                    min_current = (chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y;
                if ((chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y > max_current)
                    max_current = (chartData[chartIndexForCurrent].Data[0] as PointF[])[z].Y;

                dataCounter++;
            }
            mean_voltage = mean_voltage / dataCounter;
            mean_current = mean_current / dataCounter;

            resistance = mean_voltage/mean_current;
            // Spread of the current in percent of its mean, reported as a warning above 0.15 and
            // as information otherwise.
            max_deviation = (max_current - min_current) *100/mean_current ;
            if (max_deviation > 0.15d)
    		    iM.Add(enumMessageTypes.Warning, String.Format(LocalText.getLocalString("String216"), max_deviation.ToString("0.##")), "", "");
            else
                iM.Add(enumMessageTypes.Information, String.Format(LocalText.getLocalString("String216"), max_deviation.ToString("0.##")), "", "");

            voltage = 0;
            // With the diode option, the diode voltage at the mean current is removed before
            // dividing.
            if (diode_checked.Checked == true)
                resistance = (mean_voltage - FluxVoltage(mean_current)) / mean_current;

            // The offset term and the stored internal resistance divided by 1000 are subtracted to
            // give Rmeas; the settings are reloaded on every evaluation.
            voltageOffset = (2.0*calcFunctions.VRefp2_5/(calcFunctions.Offset.Factor_ADC_I*(float)calcFunctions.ADC_Res));
            userSettings.LoadData();
            Rmeas = resistance - voltageOffset - Convert.ToDouble(userSettings["InternalResistance"].ToString()) / 1000 ;

            if (iM != null)
            {
                // Values outside 0..500000 only post a warning; Rmeas is still used below.
                if (Rmeas < 0 || Rmeas > 500000)
                    iM.Add(enumMessageTypes.Warning, LocalText.getLocalString("String124"), "", "");
                else
                {
                    if (adminMode)
                    {
                        if (old_resistance == 0)
                        {
                            iM.Add(enumMessageTypes.Information, LocalText.getLocalString("String125") + ": " + Rmeas.ToString("0.####") + " Ohm "
                            , "", "");
                            old_resistance = Rmeas;
                        }
                        else
                        {
                            // Relative change in per mille: 10.01 after 10.00 gives 1.0.
                            double t_resistance = ((Rmeas / old_resistance) - 1) * 1000;
                            iM.Add(enumMessageTypes.Information, LocalText.getLocalString("String125") + ": " + Rmeas.ToString("0.####") + " Ohm "
                                + string.Format(LocalText.getLocalString("String126"), t_resistance.ToString("0.###")), "", "");
                            old_resistance = Rmeas;
                        }

                        ReadActPowerAndEnergyValues();
                        iM.Add(enumMessageTypes.Information, string.Format("Pmax:{0}, Wout:{1}", MaxPowerFromDevice.ToString(), EnergyFromDevice.ToString()), "", "");
                    }
                    else
                    {
                        iM.Add(enumMessageTypes.Information, LocalText.getLocalString("String125") + ": " + Rmeas.ToString("0.####") + " Ohm", "", "");
                        old_resistance = Rmeas;
                    }

                }
            }
            // The exporter receives the resistance with five decimals.
            seriesAsciiExporter.widerstandTB = Rmeas.ToString("0.#####");

            // Per sample, the new value is the measured voltage minus current × resistance, and
            // with the diode option also minus FluxVoltage of that current; X keeps the time from
            // the current chart.
            for (int i = 0; i < counter; i++)
            {
                int datapoints = (chartData[chartIndexOutputVoltage].Data[i] as PointF[]).Length;
                chartData[addChart].Data.Add(new PointF[datapoints]);
                for (y = 0; y < datapoints; y++)
                {

                    if (diode_checked.Checked == true)
                    {
                        voltage = (chartData[chartIndexOutputVoltage].Data[i] as PointF[])[y].Y
                            - (chartData[chartIndexForCurrent].Data[i] as PointF[])[y].Y * resistance
                            - FluxVoltage((chartData[chartIndexForCurrent].Data[i] as PointF[])[y].Y);
                    }
                    else
                    {
                        voltage = (chartData[chartIndexOutputVoltage].Data[i] as PointF[])[y].Y
                            - (chartData[chartIndexForCurrent].Data[i] as PointF[])[y].Y * resistance;
                    }

                    (chartData[addChart].Data[i] as PointF[])[y].X = (chartData[chartIndexForCurrent].Data[i] as PointF[])[y].X;
                    (chartData[addChart].Data[i] as PointF[])[y].Y = (float)voltage;
                }
            }

            chartData.Add(new ChartProperties());
            int addChartHist = chartData.Count - 1;
            chartData[addChartHist].Data = new System.Collections.ArrayList(counter);
            chartData[addChartHist].ChartTitle = LocalText.getLocalString("String91");
            chartData[addChartHist].NameUnitMathX = new string[] { LocalText.getLocalString("String79") };
            chartData[addChartHist].NameUnitMathY = new string[] { LocalText.getLocalString("String92") };
            chartData[addChartHist].NameUnitX = new string[] { LocalText.getLocalString("String80") };
            chartData[addChartHist].NameUnitY = new string[] { LocalText.getLocalString("String93") };
            chartData[addChartHist].NameX = new string[] { LocalText.getLocalString("String81") };
            chartData[addChartHist].NameY = new string[] { LocalText.getLocalString("String94") };
            chartData[addChartHist].NameXMath = new string[] { LocalText.getLocalString("String95") };
            chartData[addChartHist].NameYMath = new string[] { LocalText.getLocalString("String96") };
            chartData[addChartHist].SeriesNameMath = new string[] { LocalText.getLocalString("String91") };
            chartData[addChartHist].SeriesName = new string[] { LocalText.getLocalString("String77") };
            chartData[addChartHist].SeriesColor = new Color[1];
            chartData[addChartHist].SeriesColor[0] = chartData[0].SeriesColor[0];
            chartData[addChartHist].ChartType = "Hysteresis";
            // sum and lastVoltage are not reset between curves, so the integral runs over the
            // whole run. It uses the trapezoid rule with the fixed step dt: voltages 0.2 and then
            // 0.4 with dt 0.001 add 0.0001 and then 0.0003. The diode case subtracts a fixed 0.7
            // here instead of FluxVoltage.
            sum = 0;
            lastVoltage = 0;
            for (int i = 0; i < counter; i++)
            {
                int datapoints = (chartData[chartIndexOutputVoltage].Data[i] as PointF[]).Length;
                chartData[addChartHist].Data.Add(new PointF[datapoints]);
                for (y = 0; y < datapoints; y++)
                {
                    if (diode_checked.Checked == true)
                    {
                        voltage = (chartData[chartIndexOutputVoltage].Data[i] as PointF[])[y].Y
                            - (chartData[chartIndexForCurrent].Data[i] as PointF[])[y].Y * resistance
                            - 0.7;
                    }
                    else
                    {
                        voltage = (chartData[chartIndexOutputVoltage].Data[i] as PointF[])[y].Y
                            - (chartData[chartIndexForCurrent].Data[i] as PointF[])[y].Y * resistance;
                    }

                    sum += ((voltage + lastVoltage) / 2.0) * dt;
                    lastVoltage = voltage;
                    (chartData[addChartHist].Data[i] as PointF[])[y].X = (chartData[chartIndexForCurrent].Data[i] as PointF[])[y].Y;
                    (chartData[addChartHist].Data[i] as PointF[])[y].Y = (float)sum;
                }
                
            }
        }

        /// <summary>
        /// Charts are created in slot order, so the current chart's index is the number of set
        /// slots among 0 to 2; slots 0, 1 and 3 give index 2. Returns −1 when slot 3 is not set.
        /// </summary>
        private int ChartDataIndexForCurrent()
        {
            int chartIndexForCurrent = 0;
            //angeschlossene Sensoren detekieren
            if ( measureChannels[3] == 0 ) 
                return -1;
            for (int i = 0; i < 3; i++)
            {
                if (measureChannels[i] > 0)
                    chartIndexForCurrent++;
            }
            return chartIndexForCurrent;
        }

        /// <summary>
        /// The output voltage is always chart 0 when slot 0 is set.
        /// </summary>
        private int ChartDataIndexForOutputVoltage()
        {
            if (measureChannels[0] > 0)
                return 0;
            else
                return -1;
        }

        private void Diode_checked_CheckedChanged(object sender, EventArgs e)
        {
            useDiode = diode_checked.Checked;
        }

        /// <summary>
        /// Clears the error background only when the value lies strictly inside the range; a value
        /// exactly at a limit keeps its current color.
        /// </summary>
        private void NumericTextBox_Resistance_TextChanged(object sender, EventArgs e)
        {
            if (numericTextBox_Resistance.Value < numericTextBox_Resistance.Maximum && numericTextBox_Resistance.Value > numericTextBox_Resistance.Minimum)
                this.numericTextBox_Resistance.BackColor = System.Drawing.SystemColors.Window ;
        }

        private void GroupBoxIU_Enter(object sender, EventArgs e)
        {
        }

        private void ComboBoxMeasuringChannel_CloseDrop(object sender, EventArgs e)
        {
            ParameterCheck(false);
        }

        /// <summary>
        /// Toggles series mode. Unchecking clears the series text, which triggers its own change
        /// tracking, and the tree icon switches between two fixed indices.
        /// </summary>
        private void MultiSRMCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            seriesUsed = multiSRMCheckbox.Checked;
            if (multiSRMCheckbox.Checked == false)
                MultiSRMTextBox.Text = "";
            trackPostMeasurementParameterChanges("multi_check", seriesUsed);

            ITreeViewService tV = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService ;
            tV.SetSRMIcon(seriesUsed == true ? 14 : 13);       // Icon MagHyst MM with and without series
        }

        private void MultiSRMTextBox_TextChanged(object sender, EventArgs e)
        {
            seriesName = MultiSRMTextBox.Text;
            trackPostMeasurementParameterChanges("multi", seriesName);
        }

        /// <summary>
        /// The offset checkbox follows channel 1 and is enabled only with it, and the change this
        /// raises is tracked too. measureChannels is not updated here;
        /// comboBoxMeasuringChannel_Validating does that.
        /// </summary>
        private void CheckBoxMeasureChannel1_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxOffsetChannel1.Checked = this.checkBoxMeasureChannel1.Checked;
            this.checkBoxOffsetChannel1.Enabled = this.checkBoxMeasureChannel1.Checked;

            CheckSamplingTime();
            CalcAdditionalMeasurementChannel();
            trackPostMeasurementParameterChanges("addChannels", additionalMeasurementChannels);

        }

        private void CheckBoxMeasureChannel4_CheckedChanged(object sender, EventArgs e)
        {
            CheckSamplingTime();
            CalcAdditionalMeasurementChannel();
            trackPostMeasurementParameterChanges("addChannels", additionalMeasurementChannels);
        }

        private void CheckBoxOffsetChannel1_CheckedChanged(object sender, EventArgs e)
        {
            CalcAdditionalMeasurementChannel();
            trackPostMeasurementParameterChanges("addChannels", additionalMeasurementChannels);
        }

        /// <summary>
        /// Keeps CoilWindings in step with its box and tracks the change against its reference.
        /// </summary>
        private void NumericTextBox_CoilWindings_TextChanged(object sender, EventArgs e)
        {
            CoilWindings = this.numericTextBox_CoilWindings.Value;
            trackPostMeasurementParameterChanges("coilWindings", CoilWindings);
        }
    }
}
