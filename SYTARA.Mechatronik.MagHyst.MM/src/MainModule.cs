/*
 * Runs one hysteresis-measurement main module through the communication module passed to the
 * constructor. When the module set changes, it loads the module's offsets, timing limits and
 * channel list into the shared Parameters object, and it writes measurement settings back as
 * register blocks. A run starts with WriteParameters (optional bridge balancing, current limits,
 * three curve parameter sets). When the hardware signals completion, OnMeasurementComplete reads
 * the three curves in chunks and sets the completion flag. Calibration starts pause the slave
 * check and arm a 100 ms timer that restarts it; the matching hardware ready event disarms the
 * timer, rereads the result and restarts the check itself. Most hardware accesses index the first
 * entry of paramHM, so that list must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SYTARA.Mechatronik.Interfaces;
using System.Threading;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Controls;
using RaldeVel.RAM;


namespace SYTARA.Mechatronik.MagHyst.MM
{
    public class MainModule : IModule, IService, IServiceUserControl, IParameters, IParametersUserControl
    {
		/// <summary>
		/// Mirrors the last relay command sent by ConnectOutput or DisconnectOutput. It is never
		/// read back from the hardware, so it starts false and changes only when one of those
		/// methods actually sends a write.
		/// </summary>
		private bool relais_closed = false;
		public bool Relais_closed
		{
			get {return relais_closed;}
			set {relais_closed = value;}
		}

        /// <summary>
        /// Raised by OnReadMeasurement just before a completed measurement is read from the
        /// hardware, so subscribers can react before the data transfer begins.
        /// </summary>
        public event System.EventHandler ReadMeasurement;
        // lokales Objekt Übersetzungstabellen
        private myString LocalText = new myString();
        // Interfaces
        private ICommunicationModule km;
        // include controls
        private ServicePanel serviceDialog;
        // include forms
        private Form serviceForm;
        // Eventhandler
        private static EventMessageEventHandler onHint;
        /// <summary>
        /// The three event backing delegates are static, so handlers added through the IModule
        /// events of any instance receive the hints and errors raised by every instance.
        /// </summary>
        private static ErrorEventHandler onError;
        private static OnCompleteMeasurementsEventHandler onCompleteMeasurement;
        // für modulspezifische Parameter
        private ModuleParam[] paramHM;
        /// <summary>
        /// Filled with the module parameters reported for the BM_IGSPS type on each module change.
        /// paramHM holds those of the main module type and is null until a module change or one of
        /// the interface getters fetches it.
        /// </summary>
        private ModuleParam[] paramBM;
        // Parameter für alle Controls, Dialoge, Kalkulationen
        private Parameters parameter;
        /// <summary>
        /// Result of the last parameter check. GetReadyStatus and WriteParameters set it, and
        /// OnMeasurementComplete clears it so the next run needs a fresh check.
        /// </summary>
        private bool readyStatus;
        /// <summary>
        /// Set once the timing limits have been read, so later module changes skip
        /// ReadTimeIntervall.
        /// </summary>
        private bool readyConnect;
        /// <summary>
        /// Fallback that restarts the slave check about one 100 ms tick after a calibration step
        /// paused it. The hardware ready handlers disable it when they restart the check
        /// themselves.
        /// </summary>
        private System.Windows.Forms.Timer timerStopSlaveCheckTimeout = new System.Windows.Forms.Timer();

        /// <summary>
        /// When true, GetOffset writes timestamps around its steps into tlog. The log object itself
        /// is created in the constructor whatever this flag says.
        /// </summary>
        private bool addToTimingLog = false; //  TimingLog mit hinzufügen
        private TimingLog tlog = null; // ist hier deklariert

        /// <summary>
        /// Cleared by WriteParameters before a balancing run and set by the E_BRIDGE_BALANCING
        /// handler after the new value is stored. The wait loop in WriteParameters polls it.
        /// </summary>
        private bool bridgeReady = false;
        /// <summary>
        /// When true, WriteParameters skips the automatic balancing run and keeps whatever
        /// BridgeBalancing value is already stored.
        /// </summary>
        public bool bridgeManual = false;

        /// <summary>
        /// Order matters here. Parameters is built first because the service panel takes it as an
        /// argument. The hardware event handlers are attached before any module change can arrive.
        /// The restart timer starts disabled, and only calibration starts enable it.
        /// </summary>
        public MainModule(ICommunicationModule CommunicationModuleRef, bool writeTimingLog)
        {
            tlog = new TimingLog("getOffset.log");

            parameter = new Parameters(this, CommunicationModuleRef);
            Relais_closed = false;
            km = CommunicationModuleRef;
            km.OnModuleChanged += new EventMessageEventHandler(OnModuleChanged);
            km.OnHardwareEvent += new EventMessageEventHandler(OnHardwareEventMessage);
            km.OnHardwareError += new ErrorEventHandler(OnHardwareErrorMessage);
            km.OnMeasurementComplete += new EventHandler(OnMeasurementComplete);

            serviceDialog = new ServicePanel(km, this, this.parameter);

            // Form mit Text "Steuerung" erstellen
            serviceForm = new Form();
            serviceForm.Text = LocalText.getLocalString("String213");
            serviceForm.AutoScroll = true;
            serviceForm.Width = serviceDialog.Width + 10;
            serviceForm.Height = serviceDialog.Height + 35;
            // User closes are turned into hides by ServiceForm_FormClosing, so the same form and
            // panel can be shown again later.
            serviceForm.FormClosing += new FormClosingEventHandler(ServiceForm_FormClosing);

            timerStopSlaveCheckTimeout = new System.Windows.Forms.Timer();
            timerStopSlaveCheckTimeout.Tick += new EventHandler(timerStopSlaveCheckTimeout_Tick);
            // With a 100 ms interval, one tick after a calibration start restarts the slave check
            // unless the ready event arrived first and disabled the timer.
            timerStopSlaveCheckTimeout.Interval = 100;
            timerStopSlaveCheckTimeout.Enabled = false;

            addToTimingLog = writeTimingLog;
        }

        /// <summary>
        /// Reports whether ReadMeasurementData has finished a full three-curve read.
        /// SetCompleteMeasurement clears the flag again, so callers can poll and then acknowledge.
        /// </summary>
        public bool GetCompleteMeasurement()
        {
            return(this.parameter.CompleteMeasurement);
        }

        /// <summary>
        /// Resets the completion flag to false, acknowledging the last finished measurement so the
        /// next poll waits for a new one.
        /// </summary>
        public void SetCompleteMeasurement()
        {
            this.parameter.CompleteMeasurement = false;        
        }

        /// <summary>
        /// Only user-initiated closes are cancelled and turned into a hide. Closes for any other
        /// reason, such as application shutdown, proceed normally.
        /// </summary>
        private void ServiceForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                serviceForm.Hide();
            }
        }

        /// <summary>
        /// Returns the first main-module entry. When none is loaded, it returns a zero-filled
        /// ModuleParam with empty strings, so callers can read fields without a null check.
        /// </summary>
        public ModuleParam ParamHM
        {
            get
            {
                if ((paramHM == null) || (paramHM.Length == 0))
                {
                    ModuleParam returnWert;
                    returnWert.CANChannelNumber = 0;
                    returnWert.ModuleName = "";
                    returnWert.ModuleTypeNumber = 0;
                    returnWert.ModuleVersionHW = "";
                    returnWert.ModuleVersionSW = "";
                    returnWert.SerialNumber = 0;
                    returnWert.ModuleDescription = "";
                    return (returnWert);
                }
                else
                {
                    return (paramHM[0]);
                }
            }
        }

        /// <summary>
        /// Fires once per arming: it restarts the slave check paused by a calibration start and
        /// then disables itself, giving exactly one restart about 100 ms later.
        /// </summary>
        private void timerStopSlaveCheckTimeout_Tick(object sender, EventArgs e)
        {
            km.StartSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = false;
        }


        /// <summary>
        /// True for any non-null module array, including an empty one. Code guarded by this check
        /// reads element 0 directly.
        /// </summary>
        public bool HardwareMainModuleFound
        {
            get
            {
                if (paramHM == null)
                {
                    return (false);
                }
                else
                {
                    return (true);
                }
            }
        }

        /// <summary>
        /// Same test as HardwareMainModuleFound, but every false result also raises onError with a
        /// notInitialized software error. Each query made while no module is loaded therefore
        /// produces one error event.
        /// </summary>
        public bool CheckHardwareMainModule
        {
            get
            {
                if (paramHM == null)
                {
                    SoftwareErrorMessage errSW = new SoftwareErrorMessage(SoftwareErrorTyp.notInitialized, LocalText.getLocalString("String5"));
                    if (onError != null) onError(this, new ErrorEventArgs(errSW));
                    return (false);
                }
                else
                {
                    return (true);
                }
            }
        }


        /// <summary>
        /// Writes ReadCount to register 100 as the conversion count, then reads one register from
        /// the Hall ADC address and returns it. The ADC multiplexer must already point at the
        /// wanted input, as MeasureHallOffset arranges before calling this.
        /// </summary>
        public ushort ReadADC(ushort ReadCount)
        {
            ModbusDataConvert d = new ModbusDataConvert();
            d.Add(ReadCount);
            // Anzahl der ADC-Messungen wird eingestellt
            km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)100, d.Data);
            d.Data=km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_S5_U_HALL, 1);
            return(d.ToUInt16(0));
        }

        /// <summary>
        /// Each DAC property reads or writes a single register at its own address. This setter
        /// drops the value silently when no module list or communication module is present, while
        /// the getter always reads.
        /// </summary>
        public ushort DAC_C_SetVoltage
        {
            get
            {
                return (km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_C_SetVoltage, 1)[0]);
            }
            set
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add(value);
                if ((paramHM != null) && (km != null)) km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_C_SetVoltage, d.Data);
            }
        }

        /// <summary>
        /// This setter writes without checking paramHM, so it needs a loaded main module, like the
        /// getter does.
        /// </summary>
        public ushort DAC_A_SetVoltage
        {
            get
            {
                return (km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_A_SetVoltage, 1)[0]);
            }
            set
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add(value);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_A_SetVoltage, d.Data);
            }
        }

        /// <summary>
        /// Same one-register read and write as DAC_A, at the DAC_B address.
        /// </summary>
        public ushort DAC_B_SetVoltage
        {
            get
            {
                return (km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_B_SetVoltage, 1)[0]);
            }
            set
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add(value);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_B_SetVoltage, d.Data);
            }
        }

        /// <summary>
        /// The setter writes only when paramHM is set; the getter reads unconditionally.
        /// </summary>
        public ushort DAC_D_SetVoltage
        {
            get
            {
                return (km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_D_SetVoltage, 1)[0]);
            }
            set
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add(value);
                if (paramHM != null) km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.DAC_D_SetVoltage, d.Data);
            }
        }


        /// <summary>
        /// Round-trips the multiplexer selection through one register. The enum is cast to ushort
        /// for the write, and the raw register value is cast back for the read, so a register value
        /// outside the enum comes back as an unnamed enum value.
        /// </summary>
        public MuxGK_Value MuxGK
        {
            get
            {
                return ((MuxGK_Value)(km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MUX_GK, 1)[0]));
            }
            set
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add((ushort)value);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MUX_GK, d.Data);
            }
        }


        /// <summary>
        /// Same cast round-trip as MuxGK for the ADC multiplexer. MeasureHallOffset sets it to the
        /// Hall input before calling ReadADC.
        /// </summary>
        public MuxADC_Value MuxADC
        {
            get
            {
                return ((MuxADC_Value)(km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MUX_ADC, 1)[0]));
            }
            set
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add((ushort)value);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MUX_ADC, d.Data);
            }
        }


        /// <summary>
        /// Relais für den Messobjektausgang schließen
        /// </summary>
        public void ConnectOutput()
        {
            // The relay register receives 1 and the flag is set only when a main module is known.
            // Without one, nothing is sent and Relais_closed keeps its old value.
            if(HardwareMainModuleFound)
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add((ushort)1);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.RELAIS, d.Data);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.RELAIS, d.Data);
                d.Clear();
				Relais_closed = true;
            }
        }

        /// <summary>
        /// Relais für den Messobjektausgang öffnen
        /// </summary>
        public void DisconnectOutput()
        {
            // Writes 0 to the relay register. WriteParameters calls this when bridge balancing
            // fails, so the object output is opened again before it returns false.
            if (HardwareMainModuleFound)
            {
                ModbusDataConvert d = new ModbusDataConvert();
                d.Add((ushort)0);
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.RELAIS, d.Data);
                d.Clear();
				Relais_closed = false;
            }
        }

        /// <summary>
        /// Offsetwerte aus dem Speicher lesen
        /// </summary>
        private void ReadOffset()
        {
            // Reads the whole calibration block in one request. 14 single-register offsets plus 11
            // two-register Single factors make up the 36 registers, in the same layout that
            // WriteOffset sends back.
            ModbusDataConvert m = new ModbusDataConvert();
            m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFFSET_ADC_UOUT, (ushort)36);
            OffsetHM ofs = new OffsetHM();

            // Abfrage und Konvertierung, konvertiert zu UInt16
            ofs.Offset_ADC_UOUT = m.ToUInt16((ushort)OffsetAddressHM.ADC_UOut);
            ofs.Offset_ADC_USEK = m.ToUInt16((ushort)OffsetAddressHM.ADC_USek);
            ofs.Offset_ADC_UPRIM_V1 = m.ToUInt16((ushort)OffsetAddressHM.ADC_Uprim_V1);
            ofs.Offset_ADC_UPRIM_V256 = m.ToUInt16((ushort)OffsetAddressHM.ADC_Uprim_V256);
            ofs.Offset_ADC_I_V1 = m.ToUInt16((ushort)OffsetAddressHM.ADC_I_V1);
            ofs.Offset_ADC_I_V256 = m.ToUInt16((ushort)OffsetAddressHM.ADC_I_V256);
            ofs.Offset_ADC_HALL = m.ToUInt16((ushort)OffsetAddressHM.ADC_Hall);
            ofs.Offset_ADC_IN1 = m.ToUInt16((ushort)OffsetAddressHM.ADC_U_IN1);
            ofs.Offset_ADC_GND = m.ToUInt16((ushort)OffsetAddressHM.ADC_U_GND);

            ofs.Offset_RK_UOUT = m.ToUInt16((ushort)OffsetAddressHM.RK_UOut);
            ofs.Offset_RK_USEK = m.ToUInt16((ushort)OffsetAddressHM.RK_USek);
            ofs.Offset_RK_UPRIM_V1 = m.ToUInt16((ushort)OffsetAddressHM.RK_Uprim_V1);
            ofs.Offset_RK_UPRIM_V256 = m.ToUInt16((ushort)OffsetAddressHM.RK_Uprim_V256);
            ofs.Offset_RK_I = m.ToUInt16((ushort)OffsetAddressHM.RK_I);

            // Abfrage und Konvertierung, konvertiert zu Single
            ofs.Factor_ADC_UOUT = m.ToSingle((ushort)OffsetAddressHM.F_ADC_UOut);
            ofs.Factor_ADC_USEK = m.ToSingle((ushort)OffsetAddressHM.F_ADC_USek);
            ofs.Factor_ADC_UPRIM = m.ToSingle((ushort)OffsetAddressHM.F_ADC_Uprim);
            ofs.Factor_ADC_I = m.ToSingle((ushort)OffsetAddressHM.F_ADC_I);
            ofs.Factor_ADC_HALL = m.ToSingle((ushort)OffsetAddressHM.F_ADC_Hall);
            ofs.Factor_ADC_IN1 = m.ToSingle((ushort)OffsetAddressHM.F_ADC_U_IN1);
            ofs.Factor_ADC_GND = m.ToSingle((ushort)OffsetAddressHM.F_ADC_U_GND);

            ofs.Factor_RK_UOUT = m.ToSingle((ushort)OffsetAddressHM.F_RK_UOut);
            ofs.Factor_RK_USEK = m.ToSingle((ushort)OffsetAddressHM.F_RK_USek);
            ofs.Factor_RK_UPRIM = m.ToSingle((ushort)OffsetAddressHM.F_RK_Uprim);
            ofs.Factor_RK_I = m.ToSingle((ushort)OffsetAddressHM.F_RK_I);

                        // Prüfung ob Defaultwerte geschrieben werden müssen
            if (ofs.OffsetError())
            {
                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (messageService != null) messageService.Add(enumMessageTypes.Information, LocalText.getLocalString("String6"), LocalText.getLocalString("String7"), DateTime.Now.ToString());

                string[] commandLineArgs = Environment.GetCommandLineArgs();
                // Any exact match of --adminmode among the arguments triggers the reset; repeated
                // occurrences simply reset again.
                foreach(string args in commandLineArgs)
                {
                    if (args == "--adminmode")
                    {
                        ofs.SetDefaultOffset();
                    }
                }
            }

            // The offsets, possibly reset to defaults, become the shared values used by the
            // parameter calculations and later by WriteOffset.
            parameter.Offset = ofs;
        }

        /// <summary>
        /// Reads 16 registers and stores each as a byte flag per channel. A register value above
        /// 255 is truncated by the byte cast; for example, 256 becomes 0.
        /// </summary>
        private void ReadAvailableMeasureChannels()
        {
            ModbusDataConvert m = new ModbusDataConvert();
            m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.AVAILABLE_MEASURE_CHANNEL,(ushort)16);

            for (ushort i = 0; i < m.Data.Length; i++)
            {
                parameter.AvailableMeasureChannels[i] = (byte)m.ToUInt16(i);
            }
        }

        /// <summary>
        /// Reads the three timing limits with three one-register requests, clearing the buffer
        /// between them. It then marks readyConnect, so OnModuleChanged calls this only for the
        /// first module found.
        /// </summary>
        private void ReadTimeIntervall()
        {
            ModbusDataConvert m = new ModbusDataConvert();
            m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MIN_DT, (ushort)1);
            parameter.Min_dt_us = m.ToUInt16((ushort)0);
            m.Clear();
            m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MIN_DT_PER_CHANNEL, (ushort)1);
            parameter.Min_dt_perChannel_us = m.ToUInt16((ushort)0);
            m.Clear();
            m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MAX_DT, (ushort)1);
            parameter.Max_dt_us = m.ToUInt16((ushort)0);
            m.Clear();

            if (!readyConnect) readyConnect = true;
        }

        /// <summary>
        /// Sends the current offsets back in the same order ReadOffset parses them: 14 Int16
        /// offsets, then 11 Single factors, as one block starting at OFFSET_ADC_UOUT. Changing the
        /// order in either method breaks the other.
        /// </summary>
        public void WriteOffset()
        {
            ModbusDataConvert m = new ModbusDataConvert();
            // Offset=ADC, konvertiert zu Int16
            m.Add((Int16)parameter.Offset.Offset_ADC_UOUT);
            m.Add((Int16)parameter.Offset.Offset_ADC_USEK);
            m.Add((Int16)parameter.Offset.Offset_ADC_UPRIM_V1);
            m.Add((Int16)parameter.Offset.Offset_ADC_UPRIM_V256);
            m.Add((Int16)parameter.Offset.Offset_ADC_I_V1);
            m.Add((Int16)parameter.Offset.Offset_ADC_I_V256);
            m.Add((Int16)parameter.Offset.Offset_ADC_HALL);
            m.Add((Int16)parameter.Offset.Offset_ADC_IN1);
            m.Add((Int16)parameter.Offset.Offset_ADC_GND);

            // Offset Rück, konvertiert zu Int16
            m.Add((Int16)parameter.Offset.Offset_RK_UOUT);
            m.Add((Int16)parameter.Offset.Offset_RK_USEK);
            m.Add((Int16)parameter.Offset.Offset_RK_UPRIM_V1);
            m.Add((Int16)parameter.Offset.Offset_RK_UPRIM_V256);
            m.Add((Int16)parameter.Offset.Offset_RK_I);

            // Abfrage und Konvertierung, konvertiert zu Single/32bit
            m.Add(parameter.Offset.Factor_ADC_UOUT);
            m.Add(parameter.Offset.Factor_ADC_USEK);
            m.Add(parameter.Offset.Factor_ADC_UPRIM);
            m.Add(parameter.Offset.Factor_ADC_I);
            m.Add(parameter.Offset.Factor_ADC_HALL);
            m.Add(parameter.Offset.Factor_ADC_IN1);
            m.Add(parameter.Offset.Factor_ADC_GND);

            m.Add(parameter.Offset.Factor_RK_UOUT);
            m.Add(parameter.Offset.Factor_RK_USEK);
            m.Add(parameter.Offset.Factor_RK_UPRIM);
            m.Add(parameter.Offset.Factor_RK_I);

            // 36 Register beschreiben
            km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFFSET_ADC_UOUT, m.Data);
        }

        /// <summary>
        /// Reads and replaces the offset set held by Parameters. MeasureHallOffset changes the Hall
        /// offset through the object returned here.
        /// </summary>
        public OffsetHM Offset
        {
            get
            {
                return (parameter.Offset);
            }
            set
            {
                parameter.Offset = value;
            }
        }

        /// <summary>
        /// Returns 0 when the Parameters getter throws, so reading this property never fails. 0 is
        /// also a value that WriteParameters rejects for primary-side measuring objects.
        /// </summary>
        public ushort BridgeBalancing
        {
            get
            {
                try
                {
                    return (parameter.BridgeBalancing);
                }
                catch
                {
                    return (0);
                }
            }
            set
            {
                parameter.BridgeBalancing = value;
            }
        }

        /// <summary>
        /// Stored in Parameters. CalcBridgeBalancing sends ten times this value to firmware V1.8
        /// and later.
        /// </summary>
        public ushort BridgeBalancingDelay
        {
            get
            {
                return (parameter.bridgeBalancingDelay);
            }
            set
            {
                parameter.bridgeBalancingDelay = value;
            }
        }

        /// <summary>
        /// Start Kalibration Messverstärker Sekundärstrom
        /// </summary>
        public void OffsetCalcADC_S8()
        {
            // Every calibration start follows the same pattern: pause the slave check, arm the 100
            // ms restart timer, then issue a one-register read of the calibration address. The
            // returned data are not evaluated here. The hardware reports the end with an E_OFFSET
            // event, whose handler rereads the offset block.
            km.StopSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = true;
            ModbusDataConvert d = new ModbusDataConvert();
            d.Data=km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFF_ADC_S8, 1);
        }

        /// <summary>
        /// Start Kalibration Messverstärker Spannung U_GK
        /// </summary>
        public void OffsetCalcADC_S2()
        {
            // Same start pattern as OffsetCalcADC_S8, at the OFF_ADC_S2 address.
            km.StopSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = true;
            ModbusDataConvert d = new ModbusDataConvert();
            d.Data=km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFF_ADC_S2, 1);
        }


        /// <summary>
        /// Start Kalibration DAC Spannung C
        /// </summary>
        public void OffsetCalcDAC_C()
        {
            // Same start pattern, at the OFF_DAC_C address.
            km.StopSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = true;
            ModbusDataConvert d = new ModbusDataConvert();
            d.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFF_DAC_C, 1);
        }

        /// <summary>
        /// Start Kalibration DAC Spannung C S2
        /// </summary>
        public void OffsetCalcDAC_C_S2()
        {
            // Same start pattern, at the OFF_DAC_C_S2 address.
            km.StopSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = true;
            ModbusDataConvert d = new ModbusDataConvert();
            d.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFF_DAC_C_S2, 1);
        }

        /// <summary>
        /// Start Kalibration DAC Strom A
        /// </summary>
        public void OffsetCalcIAmp()
        {
            // Same start pattern, at the OFF_DAC_A address.
            km.StopSlaveCheck();
            timerStopSlaveCheckTimeout.Enabled = true;
            ModbusDataConvert d = new ModbusDataConvert();
            d.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.OFF_DAC_A, 1);
        }


        /// <summary>
        /// Parameter vom Sourcemeter-Modul umkopieren
        /// </summary>
        private void WriteOneParameterSet(byte CurveNumber, bool negativeCurve)
        {
            // Without a main module, the user gets an information message and nothing is written.
            // CheckHardwareMainModule has already raised an onError event as well.
            if (!CheckHardwareMainModule)
            {
                IMessageService messageService = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
                if (messageService != null) messageService.Add(enumMessageTypes.Information, LocalText.getLocalString("String8"), "", DateTime.Now.ToString());
                return;
            }
            else
            {
                // Parameter zur Übergabe
                ModbusDataConvert m = new ModbusDataConvert();
                m.Add((Int16)CurveNumber);
                m.Add((ushort)parameter.Mux_GK_RegulatorTyp);
                m.Add(parameter.CalcDAC_A_CurrentAmp);
                m.Add(parameter.BridgeBalancing);

                // dI/dt Wert
                if (negativeCurve)
                {
                    // The rise rate is computed for the curve direction; the falling curve asks
                    // for the negative value.
                    m.Add(parameter.CalcDAC_C_ValueAs_dPsi_dt(true));
                }
                else
                {
                    m.Add(parameter.CalcDAC_C_ValueAs_dPsi_dt(false));
                }

                // MaxMesspunkt - es kann angegeben werden, dass der letzte Punkt einer Messung als doppelter Punkt gewertet werden soll
                m.Add((ushort)0xFFFF);
                if (negativeCurve)
                {
                    m.Add(parameter.GetIminValueADC);
                }
                else
                {
                    m.Add(parameter.GetImaxValueADC);
                }

                // ADC werte für Notabschaltung der Messung; mindestens einen ADC-Step außerhalb der Messvorgaben
                if (negativeCurve)
                {
                    // The emergency value is 20 % of the user limit. For example, a CurrentMinimum
                    // of -2.0 converts -0.4. Without a negative limit, a fixed -0.01 is converted
                    // instead.
                    if (parameter.CurrentMinimum < 0)   // CurrentMinimum existiert und wurde vom User gesetzt
                    {
                        m.Add(parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, (parameter.CurrentMinimum * 0.2)));
                    }
                    else
                    {
                        m.Add(parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, -0.01));
                    }
                }
                else
                {
                    // Same rule for a rising curve: a CurrentMaximum of 2.0 converts 0.4;
                    // otherwise 0.01 is used.
                    if (parameter.CurrentMaximum > 0)   // CurrentMaximum existiert und wurde vom User gesetzt
                    {
                        m.Add(parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, (parameter.CurrentMaximum * 0.2)));
                    }
                    else
                    {
                        m.Add(parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, 0.01));
                    }
                }

                // Richtung des Stromsollwertes
                if (negativeCurve)
                {
                    // The direction goes into one Int16 register as -1 or +1.
                    m.Add((Int16)(-1));
                }
                else
                {
                    m.Add((Int16)1);
                }

                // Messkanäle (16 16Bit Register)
                for (int i = 0; i < 16; i++)
                {
                    m.Add((Int16)parameter.MeasureChannels[i]);
                }

                // Reserveregister
                m.Add(0u);

                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SET_TIMING_CH0, m.Data);
            }
        }


        /// <summary>
        /// schreibt Parameter vom Sourcemeter-Modul
        /// </summary>
        public bool WriteParameters()
        {
            // Returns false without touching the hardware when no main module is loaded or
            // CheckParameters reports any error. readyStatus keeps the check result either way.
            bool returnWert = false;

            if (CheckHardwareMainModule)
            {
                // Prüfung auf fehlerfreie Eingaben
                readyStatus = (parameter.CheckParameters() == ParameterError.noError);
                returnWert = readyStatus;

                if (returnWert)
                {
                    ModbusDataConvert m = new ModbusDataConvert();
                    try
                    {
                        // Cleared before the run starts, so a ready event from an earlier
                        // balancing run cannot end the wait below.
                        this.bridgeReady = false;

                        //BridgeBalancing nur dann durchführen, wenn es der User nicht anders wünscht
                        if (!bridgeManual)
                        {
                            double calibrationCurrent = 0;
                            // The balancing current is the custom value when that option is
                            // enabled. Otherwise it is half the maximum current, capped at 2.0.
                            // For example, a CurrentMaximum of 3.0 gives 1.5, and 5.0 gives 2.5,
                            // which is capped to 2.0.
                            if (parameter.customBridgeCurrentEnabled)
                            {
                                calibrationCurrent = (double)parameter.customBridgeCurrentValue;
                            }
                            else
                            {
                                calibrationCurrent = parameter.CurrentMaximum / 2.0;
                                if (calibrationCurrent > 2.0) calibrationCurrent = 2.0;
                            }

                            CalcBridgeBalancing(calibrationCurrent);
                            // Without the ready event within 30 s, the write fails like an
                            // unbalanced bridge.
                            DateTime bridgeDeadline = DateTime.Now.AddSeconds(30);
                            while (bridgeReady == false && DateTime.Now < bridgeDeadline) Application.DoEvents();
                            // The loop above pumps Windows messages with Application.DoEvents, so
                            // the form timer and UI keep running while waiting for
                            // OnHardwareEventMessage to set bridgeReady. On timeout, the output is
                            // opened and the write fails.
                            if (bridgeReady == false)
                            {
                                DisconnectOutput();
                                returnWert = false;
                                return (returnWert);
                            }
                        }

                        // A measuring object on the primary side needs a real balancing value, so
                        // 0 and 0xFFFF are rejected. This check also applies when bridgeManual
                        // skipped the balancing run.
                        if (parameter.MOConnection == MessobjectConnection.Primary)
                        {
                            // Messobjekt im Primärkreis (Ringkern), abgleich notwendig
                            if ((parameter.BridgeBalancing == 0) || (parameter.BridgeBalancing == 0xffff))
                            {
                                DisconnectOutput();
                                returnWert = false;
                                return (returnWert);
                            }
                        }

                        // Relais zum Messobjekt einschalten
                        if (!Relais_closed)
                        {
                            // Connects only when the flag says the relay is open;
                            // CalcBridgeBalancing may already have closed it.
                            ConnectOutput();
                        }

                        // Zeitintervalle für Messpunkt rechnen und setzen
                        // SamplingTime is in seconds and the register takes microseconds: 0.00025
                        // s becomes 250. The ushort cast wraps values above 65535 µs.
                        m.Add((ushort)(parameter.SamplingTime * 1000000));

                        // Each setting goes to its own register with a separate write. The buffer
                        // is cleared after each write, so the next write carries only its new
                        // value.
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.TIME_STEP_us, m.Data);
                        m.Clear();
                        // SelStepNumber setzen
                        m.Add((ushort)1);
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.SEL_STEP_NUMBER, m.Data);
                        m.Clear();
                        // Maxima Messpunktanzahl errechnen und setzen
                        m.Add(parameter.CalcMaxMeasurementPointsNumber(parameter.measurementTimeout));
                        // Parameters derives the maximum point count from the measurement timeout.
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MAX_MEASUREMENTPOINTSNUMBER, m.Data);
                        m.Clear();

                        // Mindestanstiegspunkte des Stroms errechnen und setzen
                        m.Add(parameter.CalcMinMesuremetPointIConstRise());
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MIN_MEASUREMENTPOINTS_CONST_RISE, m.Data);
                        m.Clear();


                        // Both limits are ADC steps for the current channel, each sent as a single
                        // register to ADC_I_MAX_STEP and ADC_I_MIN_STEP.
                        ushort iSoftwareUpperLimit;
                        ushort iSoftwareLowerLimit;
                        // ADC-werte für Notabschaltung der Messung = mindesten 1 ADC-Step außerhalb der Messvorgaben

                        // oberer Strom-Softwarelimit 20% über max. vorgegebenem Strom oder ADC von 0.01A
                        // (im positiven Messbereich immer positive Werte, im negativen Messbereich immer Nullwerte für den Stromsollwert)
                        if (parameter.CurrentMaximum > 0) // CurrentMaximum existiert und wurde vom User gesetzt
                        {
                            // For example, a CurrentMaximum of 2.0 converts 2.4 A, and any result
                            // above 65000 is clamped to 65000.
                            iSoftwareUpperLimit = parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, (parameter.CurrentMaximum * 1.2));
                            if (iSoftwareUpperLimit > 65000) // Obergrenze hart setzen
                            {
                                iSoftwareUpperLimit = 65000;
                            }
                        }
                        else
                        {
                            iSoftwareUpperLimit = parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, 0.01);
                        }
                        m.Add(iSoftwareUpperLimit);
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_I_MAX_STEP, m.Data);
                        m.Add(parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, parameter.CurrentMinimum * 0.2));

                        m.Clear();
                        // unterer Strom-Softwarelimit 20% unter min. vorgegebenem Strom oder ADC von -0.01A
                        // (im positiven Messbereich immer negative Werte, im negativen Messbereich immer positive Werte für den Stromsollwert)
                        if (parameter.CurrentMinimum < 0) // CurrentMinimum existiert und wurde vom User gesetzt
                        {
                            // For example, a CurrentMinimum of -2.0 converts -2.4 A, and an ADC
                            // result below 500 is raised to 500.
                            iSoftwareLowerLimit = parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, (parameter.CurrentMinimum * 1.2));
                            if (iSoftwareLowerLimit < 500) // Untergrenze 500, kann noch am untere Arbeitspunkt sein!
                            {
                                iSoftwareLowerLimit = 500;
                            }
                        }
                        else
                        {
                            iSoftwareLowerLimit = parameter.calcFunctions.CalcI_ADC(parameter.CalcDAC_A_CurrentAmp, -0.01);
                        }

                        m.Add(iSoftwareLowerLimit);
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_I_MIN_STEP, m.Data);

                        // Parameterdaten schreiben für Nr. 0/1/2
                        WriteOneParameterSet(0, false);
                        // The three curve sets are written in order: curve 0 rising, curve 1
                        // falling, curve 2 rising. ReadMeasurementData later fetches the same
                        // three curves by index 0 to 2.
                        WriteOneParameterSet(1, true);
                        WriteOneParameterSet(2, false);
                    }
                    catch (Exception)
                    {
                        // Any exception from the hardware writes becomes a false result. The relay
                        // stays in whatever state it had reached.
                        returnWert = false;
                    }
                }
            }

            // The method returns false when the check fails, the bridge is unbalanced or its
            // result does not arrive, or a write throws.
            return (returnWert);
        }

        /// <summary>
        /// Starts a balancing run and returns at once. The result arrives later through the
        /// E_BRIDGE_BALANCING event, whose handler reads CALIB_MAX into BridgeBalancing and sets
        /// bridgeReady. Nothing is sent when no module array is loaded.
        /// </summary>
        public void CalcBridgeBalancing(double current)
        {
            if (HardwareMainModuleFound)
            {
                km.StopSlaveCheck();
                timerStopSlaveCheckTimeout.Enabled = true;
                if (!Relais_closed)
                {
                    ConnectOutput();
                }
                ModbusDataConvert m = new ModbusDataConvert();

                // The firmware version string is split on V, v and dots. V1.8 gives major 1 and
                // minor 8, V1.10 gives 1 and 10, and V2 gives major 2 alone. A part that does not
                // parse as a byte leaves 0.
                string[] swParts = paramHM[0].ModuleVersionSW.Split(new char[] { 'V', 'v', '.' }, StringSplitOptions.RemoveEmptyEntries);
                byte swMajor = 0;
                byte swMinor = 0;
                if (swParts.Length > 0)
                {
                    byte.TryParse(swParts[0], out swMajor);
                    if (swParts.Length > 1) byte.TryParse(swParts[1], out swMinor);
                }
                // Passes for 1.8 and later: 1.7 fails, while 1.8, 1.10 and 2.0 pass.
                if (swMajor > 1 || (swMajor == 1 && swMinor >= 8))
                {
                    // nur für die Firmwareversion V1.8 oder größer:
                    // Verzögerungszeit der Rampendaten für offset
                    m.Add(parameter.bridgeBalancingDelay * 10);
                    // The delay register takes ten times the stored delay; for example, a delay of
                    // 5 is sent as 50.
                    km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.CALIB_DELAY, m.Data);
                    m.Clear();

                    // Auswertung offset vom Stromsensor IDC oder OP
                    m.Add(parameter.bridgeBalancingFeedbackSwitch);
                    km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.CALIB_FEEDBACKSWITCH, m.Data);
                    m.Clear();

                    // Anzahl Messwerte Messung 1
                    m.Add(parameter.bridgeBalancingSamples1);
                    km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.CALIB_SAMPLES1, m.Data);
                    m.Clear();

                    // Anzahl Messwerte Messung 2
                    m.Add(parameter.bridgeBalancingSamples2);
                    km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.CALIB_SAMPLES2, m.Data);
                    m.Clear();
                }

                // Feedback switch 3 converts the balancing current with the current DAC function;
                // any other value uses the output-voltage DAC function. The converted value goes
                // to CALIB_MAX, which ReadBridgeBalancing later reads back.
                if (parameter.bridgeBalancingFeedbackSwitch == 3)
                {
                    m.Add(parameter.calcFunctions.CalcI_DAC(current));
                }
                else
                {
                    m.Add(parameter.calcFunctions.CalcUOUT_DAC(current));
                }
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.CALIB_MAX, m.Data);
                m.Clear();
            }
        }

        /// <summary>
        /// Reads the balancing result from the same CALIB_MAX register that the start value was
        /// written to.
        /// </summary>
        private void ReadBridgeBalancing()
        {
            ModbusDataConvert m = new ModbusDataConvert();
            m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.CALIB_MAX, 1);
            parameter.BridgeBalancing = m.ToUInt16(0);
        }

        /// <summary>
        /// liest Hallsensor Messwert und setzt Sensorwert als Offset
        /// </summary>
        public void MeasureHallOffset(bool AutoOffset)
        {
            // Both branches switch the ADC multiplexer to the Hall input. With AutoOffset, the
            // Hall offset becomes the result of a ReadADC with 1000 conversions; otherwise it is
            // set to 0. Nothing is written to the hardware offset block here.
            if (CheckHardwareMainModule)
            {
                if (AutoOffset)
                {
                    MuxADC = MuxADC_Value.S5_U_Hall;
                    Offset.Offset_ADC_HALL=ReadADC(1000);
                }
                else
                {
                    MuxADC = MuxADC_Value.S5_U_Hall;
                    Offset.Offset_ADC_HALL = 0;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the MEASUREMENT_READY register reads 1. For each curve, it selects
        /// the curve through TRANSFER_CHANNEL, reads its 32-bit step count and multiplies it by the
        /// number of active channels. For example, 1500 steps with 3 channels gives 4500 registers
        /// to fetch.
        /// </summary>
        public void ReadMeasurementData()
        {
            if (HardwareMainModuleFound)
            {
                // Prüfung, ob gültige Messung vorliegt
                ModbusDataConvert m = new ModbusDataConvert();
                m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MEASUREMENT_READY, 1);
                if (m.ToUInt16(0) == 1)
                {
                    // vor dem Einlesen der Daten Messkurveneigenschaften ermitteln
                    parameter.AddChartProperties();

                    // Einlesen jeweils 1 Messkurve (i=0..2);
                    for (int i = 0; i < 3; i++)
                    {
                        // StatusBar StatusProgessBar
                        IStatusbarService iSt = ObjectFactory.CreateInstance(typeof(IStatusbarService), "IStatusbarService") as IStatusbarService;
                        // The status bar service is looked up again for every curve; without one,
                        // the progress text is skipped.
                        if (iSt != null) iSt.ProgressBarText(LocalText.getLocalString("String222") + " " + (i + 1).ToString() + "/3");

                        // Beginn der Messdaten setzen
                        m.Clear();
                        m.Add((ushort)i);
                        // Übertragung des Messkurvenstart in das Register
                        if (!HardwareMainModuleFound) return;
                        km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.TRANSFER_CHANNEL, m.Data);
                        // Einlesen der Messdatenanzahl einer Messkurve (2 Register)
                        m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.STEP_NUMBER_LOW, 2);
                        UInt32 readMeasurementCount = m.ToUInt32(0);

                        readMeasurementCount = readMeasurementCount * parameter.MeasureChannelsCount;

                        List<ushort> data = ReadMeasurementDataBlock(readMeasurementCount);
                        // A failed block read skips only that curve. The characteristic is still
                        // computed and the completion flag is still set.
                        if (data != null)
                        {
                            // Messdaten verarbeiten, Hysteresekurve rechnen
                            parameter.AddMeasureDataStream(data, i);
                        }
                    }

                    // Computed once, after all three curves are stored.
                    parameter.CalcHysteresisCharacteristic();
                    EventMessageEventArgs mes = new EventMessageEventArgs(new EventMessage(EventTyp.Information, paramHM[0].ModuleTypeNumber, paramHM[0].SerialNumber));
                    if (onHint != null) onHint(this, mes);

                    // letztes Ereignis, Messkurve ist vollständig
                    parameter.CompleteMeasurement = true;
                }
            }
        }


        /// <summary>
        /// Reads blocksize registers from ADC_DATA0 in chunks of 20000. After each full chunk, the
        /// read pointer register is set 20000 further from its starting value. The last two
        /// arguments pass the chunk's start and end as a share of 100 of the whole block. Returns
        /// null as soon as any chunk read returns null.
        /// </summary>
        public List<ushort> ReadMeasurementDataBlock(uint blocksize)
        {
            List<ushort> result = new List<ushort>((int)blocksize);
            ModbusDataConvert m = new ModbusDataConvert();

            m.Data=km.ReadDataBlock(paramHM[0].SerialNumber,(ushort)MemoryAddressHM.READ_ADDRESS_LOW,2);
            UInt32 addressOffset = m.ToUInt32(0);

            // Integer division gives the number of full chunks. For example, 45000 gives 2 chunks,
            // with shares 0 to 44 and 44 to 88.
            for (ushort i = 0; i < (blocksize / 20000); i++)
            {
                m.Data = km.ReadMultipleDataBlocksIncAddress(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_DATA0, (ushort)20000,
                                                                        (ushort)(((100d / blocksize) * i) * 20000), 
                                                                        (ushort)(((100d / blocksize) * (i+1)) * 20000));
                if (m.Data == null) return null;
                result.AddRange(m.Data);
                m.Clear();
                m.Add(addressOffset + (uint)((i + 1) * 20000));
                km.WriteDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.READ_ADDRESS_LOW, m.Data);
            }

            // The remainder is read only when the full chunks did not cover the block: for 45000,
            // it reads 5000 registers with shares 88 to 100. A blocksize of exactly 40000 needs no
            // remainder read, and a blocksize of 0 reads nothing and returns an empty list.
            if (blocksize != result.Count)
            {
                // blocksize ist letzte Paketgröße
                m.Data = km.ReadMultipleDataBlocksIncAddress(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.ADC_DATA0, (ushort)(blocksize % 20000),
                                                                            (ushort)(100d/ blocksize * Math.Truncate((double)blocksize/20000) * 20000),
                                                                            (ushort)100);
                if (m.Data == null) return null;
                result.AddRange(m.Data);
            }
            return (result);
        }

        /// <summary>
        /// Runs on every module change reported by the communication module and reloads both module
        /// lists. With a main module, it unlocks the parameter dialog, rebuilds the calc functions,
        /// rereads offsets, timing and channels, and resets all measurement defaults, overwriting
        /// any values the user set. Without one, it makes the dialog read-only.
        /// </summary>
        private void OnModuleChanged(object sender, EventMessageEventArgs e)
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            paramBM = km.GetModuleParam((ushort)ModuleTypeNumber.BM_IGSPS);
            if (HardwareMainModuleFound)
            {
				parameter.parameterDialog.ReadOnly(false);
                parameter.calcFunctions = new CalcFunctionsHM(paramHM[0]);
                // This is a culture-aware string comparison: V2.1 sorts after V2. and passes,
                // while V1.0 and V2. itself do not.
                if (String.Compare(paramHM[0].ModuleVersionHW, "V2.") > 0)
                {
                    parameter.SecondaryAmplify = 1;
                }
                // altes Netzteil --> Firmware V1.0 -> max. 10A im Sekundärteil
                if (paramHM[0].ModuleVersionHW == "V1.0") parameter.SecondaryAmplify = 1;

                // Offset, aktueller Mess- und Regelkanal auslesen und einstellen
                ReadOffset();
                // Zeitverhalten der Hardware auslesen
                if (!readyConnect) ReadTimeIntervall();

                // Grundparameter auslesen
                ReadAvailableMeasureChannels();

                // default: alle Kanäle außer Hallsensor freigeben
                parameter.MeasureChannels[0] = 1; // Uges
                // Channels 0, 2 and 3 are enabled by default and the other 13 disabled. The index
                // positions match the 16 channel registers that WriteOneParameterSet sends.
                parameter.MeasureChannels[1] = 0; // Up
                parameter.MeasureChannels[2] = 1; // Ip
                parameter.MeasureChannels[3] = 1; // Is
                parameter.MeasureChannels[4] = 0; // Psiges
                parameter.MeasureChannels[5] = 0; // Psip
                parameter.MeasureChannels[6] = 0; // Psis
                parameter.MeasureChannels[7] = 0; // dPsiT_dt
                parameter.MeasureChannels[8] = 0; // Psiip
                parameter.MeasureChannels[9] = 0; // Psiis
                parameter.MeasureChannels[10] = 0; // Psiis_2
                parameter.MeasureChannels[11] = 0; // Psii
                parameter.MeasureChannels[12] = 0; // Psii_2
                parameter.MeasureChannels[13] = 0; // PsiT
                parameter.MeasureChannels[14] = 0; // Ez
                parameter.MeasureChannels[15] = 0; // An
                
                // Messbereichswiderstand
                parameter.MeasureResistorSelection = MeasureResistorSelection.RM1;

                //VoreinstellungenMessobjekt
                // Messobjektabmessungen
                parameter.ExternalDiameterValue = 0.01m; // default Ringkernaußenmittelpunktradius [m] Ringkernový polomer 
                parameter.InternalDiameterValue = 0m;    // default Ringkerninnenmittelpunktradius [m]
                parameter.SecondaryAmplify = 1; // default Sekundärwindungen wenn nicht bei Messobjektverstärkung Parameter eingestellt wird
                // (default: Luftspule)
                parameter.HeightValue = 0.075m;
                parameter.SamplingTimeValue = 0.00025m;

                parameter.MOConnection = MessobjectConnection.Primary;            
                parameter.MOGraph = MessobjectGraph.Psi_I;

                // Range defaults depend on the exact module description text. A description not
                // listed here keeps whatever current and rise-rate values Parameters already
                // holds. Only this first case also runs the automatic rise-rate calculation before
                // setting its own value.
                if (paramHM[0].ModuleDescription == "U=24V, I=10A")
                {
                    parameter.CalcAuto_dPsi_dt();
                    parameter.CurrentMaximumValue = 2.0m;
                    parameter.CurrentMinimumValue = -2.0m;
                    parameter.Magnetic_dPsi_dtValue = 1.0m;
                }
                else if (paramHM[0].ModuleDescription == "U=5V, I=1A")
                {
                    // This module type also switches to the combined measuring resistor selection.
                    parameter.MeasureResistorSelection = MeasureResistorSelection.RM1_RM2;
                    parameter.CurrentMaximumValue = 0.25m;
                    parameter.CurrentMinimumValue = -0.25m;
                    parameter.Magnetic_dPsi_dtValue = 0.5m;
                }
                else if (paramHM[0].ModuleDescription == "U=100V, I=1A")
                {
                    parameter.Magnetic_dPsi_dtValue = 10m;
                    parameter.CurrentMaximumValue = 0.25m;
                    parameter.CurrentMinimumValue = -0.25m;
                }
                else if (paramHM[0].ModuleDescription == "U=80V, I=2A")
                {
                    parameter.Magnetic_dPsi_dtValue = 5m;
                    parameter.CurrentMaximumValue = 0.50m;
                    parameter.CurrentMinimumValue = -0.50m;
                }
                else if (paramHM[0].ModuleDescription == "U=12V, I=15A") // neues Netzteil hat andere Beschreibung
                {
                    parameter.Magnetic_dPsi_dtValue = 0.5m;
                    parameter.CurrentMaximumValue = 2m;
                    parameter.CurrentMinimumValue = -2m;
                }
                else if (paramHM[0].ModuleDescription == "U=24V, I=15A") // neues Netzteil hat andere Beschreibung
                {
                    parameter.Magnetic_dPsi_dtValue = 0.5m;
                    parameter.CurrentMaximumValue = 2m;
                    parameter.CurrentMinimumValue = -2m;
                }
                else if (paramHM[0].ModuleDescription == "U=150V, I=1A")
                {
                    parameter.Magnetic_dPsi_dtValue = 0.5m;
                    parameter.CurrentMaximumValue = 0.50m;
                    parameter.CurrentMinimumValue = -0.50m;
                }
                else if (paramHM[0].ModuleDescription == "U=30V, I=0.1A")
                {
                    parameter.Magnetic_dPsi_dtValue = 0.5m;
                    parameter.CurrentMaximumValue = 0.1m;
                    parameter.CurrentMinimumValue = -0.1m;
                }
                else if (paramHM[0].ModuleDescription == "U=24V, I=1A")
                {
                    parameter.CurrentMaximumValue = 1.0m;
                    parameter.CurrentMinimumValue = -1.0m;
                    parameter.Magnetic_dPsi_dtValue = 0.5m;
                }
                else if (paramHM[0].ModuleDescription == "U=48V, I=3A")
                {
                    parameter.Magnetic_dPsi_dtValue = 2.0m;
                    parameter.CurrentMaximumValue = 1.50m;
                    parameter.CurrentMinimumValue = -1.50m;
                }
            }
            else
            {
                // With no main module, the parameters stay visible but cannot be edited.
                parameter.parameterDialog.ReadOnly(true);
            }
        }

        /// <summary>
        /// Ignores errors while no module is loaded or when they come from another serial number.
        /// For this module, it reads MEASUREMENT_READY and forwards the error only when that
        /// register is 1. Before forwarding, it puts a localized text for known codes into
        /// DebugText; unknown codes pass through unchanged.
        /// </summary>
        private void OnHardwareErrorMessage(object sender, ErrorEventArgs e)
        {
            string text = "";
            if (!HardwareMainModuleFound) return;

            if (((HardwareErrorMessage)e.Error).SerialNumber == paramHM[0].SerialNumber)
            {
                ModbusDataConvert m = new ModbusDataConvert();
                m.Data = km.ReadDataBlock(paramHM[0].SerialNumber, (ushort)MemoryAddressHM.MEASUREMENT_READY, 1);
                if (m.ToUInt16(0) == 1)
                {
                    switch ((ErrorMessageHM)e.Error.Typ)
                    {
                        case ErrorMessageHM.GE_CURRENT_CHECK:
                            text = LocalText.getLocalString("String55");
                            break;
                        case ErrorMessageHM.GE_MAX_CURRENT_TO_HIGH:
                            text = LocalText.getLocalString("String56");
                            break;
                        case ErrorMessageHM.GE_MIN_CURRENT_TO_HIGH:
                            text = LocalText.getLocalString("String57");
                            break;
                        case ErrorMessageHM.GE_MEASUREMENT_TOO_LONG:
                            text = LocalText.getLocalString("String58");
                            break;
                        case ErrorMessageHM.GE_OFFSET_U:
                            text = LocalText.getLocalString("String59");
                            break;
                        case ErrorMessageHM.GE_SEK_VOLTAGE_TO_HIGH:
                            text = LocalText.getLocalString("String60");
                            break;
                        case ErrorMessageHM.GE_WRITE_FLASH:
                            text = LocalText.getLocalString("String61");
                            break;
                        case ErrorMessageHM.GE_MIN_CURRENT_NOT_REACHED:
                            text = LocalText.getLocalString("String62");
                            break;
                        case ErrorMessageHM.GE_MAX_CURRENT_NOT_REACHED:
                            text = LocalText.getLocalString("String63");
                            break;
                        case ErrorMessageHM.GE_TIMER:
                            text = LocalText.getLocalString("String64");
                            break;
                        case ErrorMessageHM.GE_SRAM:
                            text = LocalText.getLocalString("String65");
                            break;
                        case ErrorMessageHM.GE_TEMPERATURE_TOO_HIGH:
                            text = LocalText.getLocalString("String66");
                            break;
						case ErrorMessageHM.GE_POWER_LIMIT:
							text = LocalText.getLocalString("String214");
                            break;
                        case ErrorMessageHM.GE_ENERGY_LIMIT:
                            text = LocalText.getLocalString("String215");
                            break;
                }

                // Einfügen des Hardwaretextes in das Errorobjekt
                    if (text != "") e.Error.DebugText = text;
                    if (onError != null) onError(this, e);
                }
            }
        }

        private void OnHardwareEventMessage(object sender, EventMessageEventArgs e)
        {
            // This uses CheckHardwareMainModule, so a hardware event arriving before any module is
            // loaded also raises an onError notInitialized event.
            if (!CheckHardwareMainModule) return;

            if (e.Message.SerialNumber == paramHM[0].SerialNumber)
            {
                switch ((EventMessageHM)e.Message.Typ)
                {
                    // Every offset ready event follows the same steps: set the hint text, disarm
                    // the restart timer, reread the offset block, restart the slave check directly
                    // and forward the event as a hint.
                    case EventMessageHM.E_OFFSET_ADC_READY:
                        {
                            e.Message.GeneralText = LocalText.getLocalString("String9");
                            timerStopSlaveCheckTimeout.Enabled = false;
                            ReadOffset();
                            km.StartSlaveCheck();
                            if (onHint != null) onHint(this, e);
                            break;
                        }
                    case EventMessageHM.E_OFFSET_ADC_S2_READY:
                        {
                            e.Message.GeneralText = LocalText.getLocalString("String10");
                            timerStopSlaveCheckTimeout.Enabled = false;
                            ReadOffset();
                            km.StartSlaveCheck();
                            if (onHint != null) onHint(this, e);
                            break;
                        }
                    case EventMessageHM.E_OFFSET_U_READY:
                        {
                            e.Message.GeneralText = LocalText.getLocalString("String11");
                            timerStopSlaveCheckTimeout.Enabled = false;
                            ReadOffset();
                            km.StartSlaveCheck();
                            if (onHint != null) onHint(this, e);
                            break;
                        }
                    case EventMessageHM.E_OFFSET_DAC_C_S2_READY:
                        {
                            e.Message.GeneralText = LocalText.getLocalString("String12");
                            timerStopSlaveCheckTimeout.Enabled = false;
                            ReadOffset();
                            km.StartSlaveCheck();
                            if (onHint != null) onHint(this, e);
                            break;
                        }
                    case EventMessageHM.E_OFFSET_I_READY:
                        {
                            e.Message.GeneralText = LocalText.getLocalString("String13");
                            timerStopSlaveCheckTimeout.Enabled = false;
                            ReadOffset();
                            km.StartSlaveCheck();
                            if (onHint != null) onHint(this, e);
                            break;
                        }
                    case EventMessageHM.E_BRIDGE_BALANCING:
                        {
                            // Order matters: the balancing value is stored before bridgeReady is
                            // set, so the wait in WriteParameters never sees the flag without the
                            // new value.
                            timerStopSlaveCheckTimeout.Enabled = false;
                            ReadBridgeBalancing();
                            km.StartSlaveCheck();
                            e.Message.GeneralText = LocalText.getLocalString("String14");
                            if (onHint != null) onHint(this, e);
                            bridgeReady = true;
                            break;
                        }
                }
            }
        }

        // wird immer ausgelöst, nicht nur wenn Messkurve wirklich fehlerfrei abgeschlossen wurde, (Meldung E_MEASUREMENT_READY und GE_xxx_TOO_LONG)
        private void OnMeasurementComplete(object sender, EventArgs e)
        {
            // readyStatus is cleared first, so the next run needs a fresh parameter check. The
            // wait cursor covers both the ReadMeasurement event and the full data read.
            readyStatus = false;
            if (!CheckHardwareMainModule) return;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            OnReadMeasurement(EventArgs.Empty);
            ReadMeasurementData();
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// A protected virtual raise method, so a derived class can change how ReadMeasurement is
        /// raised.
        /// </summary>
        protected virtual void OnReadMeasurement(EventArgs e)
        {
            if (ReadMeasurement != null)
                ReadMeasurement(this, e);
        }


        // Methoden für den Zugriff der Service und Parameteroberfläche

        #region IModule Members

        event OnCompleteMeasurementsEventHandler IModule.OnCompleteMeasurement
        {
            add
            {
                onCompleteMeasurement += value;
            }
            remove
            {
                onCompleteMeasurement -= value;
            }
        }

        event ErrorEventHandler IModule.OnError 
        { 
            add
            {
                onError += value;
            }
            remove
            {
                onError -= value;
            }
        }

        event EventMessageEventHandler IModule.OnHint 
        { 
            add
            {
                onHint += value;
            }
            remove
            {
                onHint -= value;
            }
        }

        /// <summary>
        /// The module can never be disabled: CanDisable returns false, Enable always throws, and
        /// IsEnable returns true for every module number.
        /// </summary>
        bool IModule.CanDisable(byte ModulNumber)
        {
            return false;
        }

        void IModule.Enable(byte ModulNumber, bool Value)
        {
            throw new Exception(LocalText.getLocalString("String15"));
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
        /// These getters fetch the main-module list again before answering, so they work before any
        /// module change event. Each call made without a module also raises onError through
        /// CheckHardwareMainModule and returns an empty string.
        /// </summary>
        string IModule.GetVersionSoftwareDSP(byte ModulNumber)
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            if (CheckHardwareMainModule)
            {
                return(paramHM[0].ModuleVersionSW);
            }
            else
            {
                return("");
            }
        }

        string IModule.GetVersionHardware(byte ModulNumber)
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            if (CheckHardwareMainModule)
            {
                return (paramHM[0].ModuleVersionHW);
            }
            else
            {
                return ("");
            }
        }

        string IModule.GetNameModule(byte ModulNumber)
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            if (CheckHardwareMainModule)
            {
                return (paramHM[0].ModuleName);
            }
            else
            {
                return ("");
            }
        }

        string IModule.GetDescriptionHardware(byte ModulNumber)
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            if (CheckHardwareMainModule)
            {
                return (paramHM[0].ModuleDescription);
            }
            else
            {
                return ("");
            }
        }

        string IModule.GetDescriptionSoftware()
        {
            return (LocalText.getLocalString("String16"));
        }

        /// <summary>
        /// Refreshes the module list like the other getters and returns 0 when no module is loaded.
        /// </summary>
        uint IModule.GetHardwareSerial(byte ModulNumber)
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            if (CheckHardwareMainModule)
            {
                return(paramHM[0].SerialNumber);
            }
            else
            {
                return(0);
            }
        }

        /// <summary>
        /// Methode am Framework fragt für das Freigeben des Menüs "Ausführen" Readystatus ab; wird bei jedem Tick abgefragt
        /// </summary>
        public bool GetReadyStatus(byte ModulNumber)
        {
            // Runs the dialog's parameter check on every poll and, when it passes, copies the
            // values to the GUI. The result also becomes readyStatus.
            readyStatus = parameter.parameterDialog.ParameterCheck(true);
            if (readyStatus)
            {
                parameter.parameterDialog.SetParametersToGUI();
            }
            return (readyStatus);
        }

        int IModule.GetManagedModuleCount()
        {
            // Reports one managed module when the list is loaded; otherwise it returns 0, with an
            // onError event from the check.
            if (CheckHardwareMainModule)
            {
                return (1);
            }
            else
            {
                return (0);
            }
        }

        #endregion

        #region IService Members

   

        #region IService Members

        /// <summary>
        /// Refreshes the module list, places the shared service panel in the form and shows it
        /// non-modally. Because user closes only hide the form, repeated calls show the same
        /// instance.
        /// </summary>
        void IService.ShowServiceDialog()
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            serviceDialog.Parent = serviceForm;
            serviceForm.AutoScroll = false;
            serviceForm.Show();
        }

        #endregion

        #region IServiceUserControl Members

        /// <summary>
        /// Returns the same panel instance that the service form hosts, after refreshing the module
        /// list.
        /// </summary>
        UserControl IServiceUserControl.GetServiceDialog()
        {
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            return (serviceDialog);
        }

        /// <summary>
        /// Every GUID member of this class throws a localized exception instead of returning an
        /// identifier.
        /// </summary>
        string IServiceUserControl.GUID()
        {
            throw new Exception(LocalText.getLocalString("String17"));
        }

        #endregion

        #region IParameters Members

        void IParameters.ShowParameters(bool ReadOnly)
        {
            // Without a found module, the parameters are shown read-only whatever the caller asked
            // for.
            if (!HardwareMainModuleFound) ReadOnly = true;
            ((IParameters)parameter).ShowParameters(ReadOnly);
        }

        public object GetParameters()
        {
            return (parameter);
        }

        string IParameters.GUID()
        {
            throw new Exception(LocalText.getLocalString("String17"));
        }

        #endregion

        #region IParametersUserControl Members

        UserControl IParametersUserControl.GetParametersDialog(bool ReadOnly)
        {
            // Refreshes the module list first, so the read-only decision below uses the current
            // hardware state.
            paramHM = km.GetModuleParam((ushort)ModuleTypeNumber.SYTARA_K_MagHyst_HM);
            if (!HardwareMainModuleFound) ReadOnly = true;
            return(((IParametersUserControl)parameter).GetParametersDialog(ReadOnly));
        }

        string IParametersUserControl.GUID()
        {
            throw new Exception(LocalText.getLocalString("String17"));
        }

        #endregion

        #endregion

        /// <summary>
        /// Chart access goes straight to Parameters, whose chart properties ReadMeasurementData
        /// adds before reading the curves.
        /// </summary>
        public ChartProperties GetChart(ushort chartNumber)
        {
            return parameter.GetChart(chartNumber);
        }

        public ushort GetChartCount()
        {
            return parameter.GetChartCount();
        }

        /// <summary>
        /// Runs the offset measurement through the ParameterPanelTime instance from ObjectFactory,
        /// then the Hall offset step. If no such instance is available, only the Hall step runs.
        /// </summary>
        public void GetOffset()
        {
            // besondere Cast Abfrage für Observer
            ParameterPanelTime ppt = ObjectFactory.CreateInstance(typeof(ParameterPanelTime), "ParameterPanelTime") as ParameterPanelTime;
            if (ppt != null)
            {
                bool autoCh1;
                // For magnet and toroidal objects, channel 1 follows the AutoOffsetCh1 setting.
                // For other object types, it follows whether measure channel 1 is enabled.
                if (parameter.MOTyp == MessobjectTyp.Magnet || parameter.MOTyp == MessobjectTyp.Toroidal)
                {
                    autoCh1 = parameter.AutoOffsetCh1;
                }
                else
                {
                    autoCh1 = parameter.MeasureChannels[1] == 1 ? true : false;
                }

                if (addToTimingLog) tlog.AddEntry("Vor ppt.GetOffset");
                // The current offset is requested when measure channel 2 is enabled. The sampling
                // time, current amplification and stored bridge value are passed along.
                ppt.GetOffset(parameter.SamplingTime, parameter.MeasureChannels[2] == 1 ? true : false, autoCh1, parameter.CalcDAC_A_CurrentAmp, parameter.BridgeBalancing);
                if (addToTimingLog) tlog.AddEntry("nach ppt.GetOffset");
                // The four offsets are written by reference straight into the Parameters fields.
                ppt.ReadOffsetDtUoutCurrentUgk(ref parameter.offsetUout, ref parameter.offsetI, ref parameter.offsetUprim, ref parameter.offsetUsek);
                if (addToTimingLog) tlog.AddEntry("Nach ppt.ReadOffsetDtUoutCurrentUgk");
            }

            if (addToTimingLog) tlog.AddEntry("vor MeasureHallOffset");
            // The Hall offset follows AutoOffsetCh4: true measures it through ReadADC, false sets
            // it to 0.
            MeasureHallOffset(parameter.AutoOffsetCh4);
            if (addToTimingLog) tlog.AddEntry("nach MeasureHallOffset");
        }
    }
}
