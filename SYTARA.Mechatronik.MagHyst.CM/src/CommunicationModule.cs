/*
 * Talks Modbus RTU over a serial port to a hardware controller that fronts several slave modules.
 * Each module is addressed by selecting it through one shared select register before any read or
 * write. Public data calls first poll the controller's state machine until it reports M_READY,
 * then write the master or slave selection, then move registers in requests of at most 125 words.
 * A Windows Forms timer cycles through module-parameter, error, event and slave-check polling, and
 * reconnects or disconnects on failure. Errors go into a static list and are raised through static
 * events, so all instances share them, the module table and the polling state.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Windows.Forms;
using System.Reflection;
using Modbus;
using Modbus.Device;
using RaldeVel.RAM;
using SYTARA.Mechatronik.MagHyst.CM;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst.CM
{
    /// <summary>
    /// Beschreibung für CommunicationModule.
    /// </summary>
    public partial class CommunicationModule : SYTARA.Mechatronik.Interfaces.IModule, IService, IServiceUserControl, ICommunicationModule, IDisposable
    {
        #region IModule Member Variablen
        /// <summary>
        /// The handler fields are static, so a subscriber attached through any instance receives
        /// events raised by every instance.
        /// </summary>
        private static EventMessageEventHandler onModuleChanged;
        private static EventHandler onMeasurementComplete;
        private static ErrorEventHandler onError;
        private static ErrorEventHandler onHardwareError;
        private static EventMessageEventHandler onHint;
        private static EventMessageEventHandler onHardwareEvent;
        private static OnCompleteMeasurementsEventHandler onCompleteMeasurement;
        #endregion
                
        /// <summary>
        /// Shared list that every failure path below appends a SoftwareErrorMessage to before
        /// raising onError.
        /// </summary>
        private static ArrayList errorList = new ArrayList();
        /// <summary>
        /// Shared table of found modules: SetSlaveSelect checks serials against it, Disconnect
        /// clears it, and the service panel receives it by reference.
        /// </summary>
        private static ArrayList moduleTable = new ArrayList();

        /// <summary>
        /// Nesting count of StopSlaveCheck calls. The polling timer skips its slave check while it
        /// is above zero, and the 500 ms timeout resets it to zero.
        /// </summary>
        private static int stopSlaveCheck = 0;
        private static ArrayList eventList = new ArrayList();

        private Modbus.Device.IModbusMaster modbusMaster;
        
        private myString LocalText = new myString();
        
        private ServicePanel serviceDialog = null;

        private System.Windows.Forms.Form serviceForm = null;

        /// <summary>
        /// Set at the end of Connect and cleared by Disconnect; IsConnected reports it.
        /// </summary>
        private bool connected;

        private Timer timerModbus = new Timer();
        private Timer timerStopSlaveCheckTimeout = new Timer();

        /// <summary>
        /// Current step of the polling cycle run by timerModbus_Tick. Connect sets it to
        /// GetModuleParam and Disconnect sets it to NoConnection.
        /// </summary>
        private static CommunicationStatus eCommunicationStatus = CommunicationStatus.NoConnection;
        
        /// <summary>
        /// Last state read from the controller by ReadReadyStatus; most operations go ahead only
        /// when it equals M_READY.
        /// </summary>
        private static KMHardwareStatemachineTyp hardwareStateMachine = KMHardwareStatemachineTyp.NoConnection;

        /// <summary>
        /// Ready and NoConnection have no case in timerModbus_Tick, so a tick in either state only
        /// re-arms the timer.
        /// </summary>
        private enum CommunicationStatus : int
        {
            NoConnection = 0,
            Ready,
            GetModuleParam,
            GetErrorStatus,
            GetEvent,
            SetSlaveCheck
        }

        /// <summary>
        /// Values are cast directly from the first register the controller returns, so their order
        /// must match the controller's numbering; NoConnection is set locally after a polling
        /// failure.
        /// </summary>
        private enum KMHardwareStatemachineTyp : ushort
        {
            M_READY = 0,
            M_SET_CHANNEL,
            M_SERIAL_RECEIVED,
            M_CHECK_SLAVES_START,
            M_CHECK_SLAVES_WAIT,
            M_CHECK_SLAVES,
            M_WAIT_FOR_ID_REQUEST,
            M_SM_DATA,
            M_SM_DATA_READY,
            M_MS_DATA,
            NoConnection
        }
        
        #region implement IModule

        #region implement ICommunicationModule

        #region events
        /// <summary>
        /// Wird ausgelöst wenn die Messung beendet wurde
        /// </summary>
        event OnCompleteMeasurementsEventHandler IModule.OnCompleteMeasurement
        {
            // The explicit interface event and the public event below write to the same static
            // field, so subscribing through either reaches the same handlers.
            add
            {
                // Wrapping value in a new delegate still allows removal, because delegate equality
                // compares target and method.
                onCompleteMeasurement += new OnCompleteMeasurementsEventHandler(value);
            }
            remove
            {
                onCompleteMeasurement -= new OnCompleteMeasurementsEventHandler(value);
            }
        }

        /// <summary>
        /// Wird ausgelöst wenn die Messung beendet wurde
        /// </summary>
        public event OnCompleteMeasurementsEventHandler OnCompleteMeasurement
        {
            add
            {
                onCompleteMeasurement += new OnCompleteMeasurementsEventHandler(value);
            }
            remove
            {
                onCompleteMeasurement -= new OnCompleteMeasurementsEventHandler(value);
            }
        }
        #endregion

        #region properties
        #endregion

        #region methods
        /// <summary>
        /// Die anzahl der Gefundenen Module
        /// </summary>
        public ushort GetModuleCount()
        {
            // Counts entries in the shared table, which is empty after Disconnect.
            return (ushort)moduleTable.Count;
        }

        /// <summary>
        /// Ließt einen Datenblock von einem Modul
        /// </summary>
        public ushort[] ReadDataBlock(uint HardwareSerial, ushort StartAddress,ushort WordCount)
        {
            // auf modul warten
            if(!WaitForReady())
                if(!WaitForReady())
                    return null;

            // modul anwählen
            if(!SetSlaveSelect(HardwareSerial))
                return null;

            // The ready check runs up to twice before giving up, and the module must be in the
            // module table for SetSlaveSelect to succeed. One read is limited to 125 registers;
            // larger counts return null.
            return ModbusReadMultipleRegisters(StartAddress,WordCount);
        }

        /// <summary>
        /// Ließt einen Datenblock von einem Modul
        /// </summary>
        public ushort[] ReadMultipleDataBlocksConstAddress(uint HardwareSerial, ushort StartAddress,ushort WordCount)
        {
            // auf modul warten
            if(!WaitForReady())
                return null;

            // modul anwählen
            if(!SetSlaveSelect(HardwareSerial))
                return null;

            // auslesen
            return ReadMultipleRegistersConstAddress(StartAddress,WordCount);
        }
        /// <summary>
        /// Ließt einen Datenblock von einem Modul
        /// </summary>
        public ushort[] ReadMultipleDataBlocksIncAddress(uint HardwareSerial, ushort StartAddress,ushort WordCount)
        {
            // auf modul warten
            if(!WaitForReady())
                return null;

            // modul anwählen
            if(!SetSlaveSelect(HardwareSerial))
                return null;

            // auslesen
            return ReadMultipleRegistersIncAddress(StartAddress,WordCount);
        }
        /// <summary>
        /// Overload that scales the progress bar between StatusBarStart and StatusBarStop, so a
        /// caller splitting a large read into several calls can show one continuous bar.
        /// </summary>
        public ushort[] ReadMultipleDataBlocksIncAddress(uint HardwareSerial, ushort StartAddress,ushort WordCount, ushort StatusBarStart, ushort StatusBarStop)
        {
            // auf modul warten
            if(!WaitForReady())
                return null;

            // modul anwählen
            if(!SetSlaveSelect(HardwareSerial))
                return null;

            // auslesen
            return ReadMultipleRegistersIncAddress(StartAddress,WordCount,StatusBarStart,StatusBarStop);
        }
        /// <summary>
        /// Sendet einen Datenblock an die Module
        /// </summary>
        public bool WriteDataBlock(uint HardwareSerial, ushort StartAddress, ushort[] Data)
        {
            // auf modul warten
            if(!WaitForReady())
                return false;

            // modul anwählen
            if(!SetSlaveSelect(HardwareSerial))
                return false;

            // senden
            return ModbusWriteMultipleRegisters(StartAddress, Data);
        }
        /// <summary>
        /// Startet die Messung
        /// </summary>
        public void StartMeasurement()
        {
            // The measurement is started by reading the start registers on the master channel. If
            // the controller does not become ready, nothing is sent.
            if(WaitForReady())
            {
                SetMasterSelect();
                ModbusReadMultipleRegisters(AKM.StartMeasurementAdr,AKM.StartMeasurementLen);
            }
        }
        /// <summary>
        /// Stopt die Messung
        /// </summary>
        public void StopMeasurement()
        {
            // Unlike StartMeasurement, stop does not wait for M_READY; it is sent whatever state
            // the controller is in.
            SetMasterSelect();
            ModbusReadMultipleRegisters(AKM.StopMeasurementAdr,AKM.StopMeasurementLen);
        }
        public bool IsConnected()
        {
            return connected;
        }
        /// <summary>
        /// Stellt eine Verbindung zum Hardwarekontroller her
        /// </summary>
        public bool Connect()
        {
            // Setting the polling step first means that the timer, once running, begins again with
            // a module-parameter read.
            eCommunicationStatus = CommunicationStatus.GetModuleParam;
            if(!WaitForReady())
                return false;

            // A slave check is started before the readiness read below; -1 means the select or the
            // read failed.
            if(StartSingleSlaveCheck() == -1)
                return false;

            if(!WaitForReady())
                return false;

            if(ReadReadyStatus())
            {
                // On this path Connect returns the table-loading result directly and leaves
                // connected unchanged; connected is set only where the code falls through below.
                if(hardwareStateMachine == KMHardwareStatemachineTyp.M_READY)
                {
                    return LoadModuleTable();
                }
            }
            // Otherwise the controller gets 250 ms and is read once more. A state other than
            // M_READY at that point does not fail the connect; a failed read does. The table is
            // loaded only if the state is M_READY.
            System.Threading.Thread.Sleep(250);
            if(ReadReadyStatus())
            {
                if(hardwareStateMachine == KMHardwareStatemachineTyp.M_READY)
                {
                    if(!LoadModuleTable())
                        return false; 
                }
            }
            else
                return false;

            connected = true;
            return true;
        }

        /// <summary>
        /// Trennt die Verbindung zum Hardwarekontroller
        /// </summary>
        public void Disconnect()
        {
            // Stopping the timer ends the polling cycle. Every Modbus failure path below calls
            // Disconnect, so a failure anywhere also halts polling.
            connected = false;
            timerModbus.Enabled = false;
            eCommunicationStatus = CommunicationStatus.NoConnection;
            // Clearing the shared table makes later SetSlaveSelect calls fail until a module table
            // is loaded again.
            moduleTable.Clear();
            if(onModuleChanged!=null)
                onModuleChanged(this,new EventMessageEventArgs(new EventMessage(EventTyp.CommunicationChanged,-1,0)));
            
        }
        public void StopSlaveCheck()
        {
            // Calls nest, so each StopSlaveCheck needs a matching StartSlaveCheck. The timeout
            // timer resets the count to zero when it fires 500 ms after being enabled.
            stopSlaveCheck++;
            timerStopSlaveCheckTimeout.Enabled = true;
            // Waiting for M_READY lets a slave check already in progress finish before the caller
            // continues; the result is ignored.
            WaitForReady();
        }
        public void StartSlaveCheck()
        {
            // The guard keeps the count from going negative when the timeout has already reset it.
            if(stopSlaveCheck>0)
                stopSlaveCheck--;
            
            timerStopSlaveCheckTimeout.Enabled = false;
        }

        #endregion
        #endregion

        #region IModule Member Events
        /// <summary>
        /// Wird ausgelöst wenn ein Fehler auftritt.
        /// </summary>
        public event ErrorEventHandler OnError
        {
            add
            {
                onError += new ErrorEventHandler(value);
            }
            
            remove
            {
                onError -= new ErrorEventHandler(value);
            }
        }
        
        /// <summary>
        /// Wird ausgelöst wenn soft/hardware internal file or end of file fehlermeldungen angezeigt werden müssen.
        /// </summary>
        public event ErrorEventHandler OnHardwareError
        {
            add
            {
                onHardwareError += new ErrorEventHandler(value);
            }
            
            remove
            {
                onHardwareError -= new ErrorEventHandler(value);
            }
        }
        /// <summary>
        /// Wird ausgelöst wenn ein Hinweis auftritt.
        /// </summary>
        public event EventMessageEventHandler OnHint
        {
            add
            {
                onHint += new EventMessageEventHandler(value);
            }
            
            remove
            {
                onHint -= new EventMessageEventHandler(value);
            }
        }
        
        /// <summary>
        /// Wird ausgelöst wenn eine Module nicht gefunden wurden.
        /// </summary>
        public event EventMessageEventHandler OnModuleChanged
        {
            add
            {
                onModuleChanged += new EventMessageEventHandler(value);
            }
            
            remove
            {
                onModuleChanged-= new EventMessageEventHandler(value);
            }
        }

        public event EventHandler OnMeasurementComplete
        {
            add
            {
                onMeasurementComplete += new EventHandler(value);
            }
            
            remove
            {
                onMeasurementComplete-= new EventHandler(value);
            }
        }

        public event EventMessageEventHandler OnHardwareEvent
        {
            add
            {
                onHardwareEvent += new EventMessageEventHandler(value);
            }
            
            remove
            {
                onHardwareEvent -= new EventMessageEventHandler(value);
            }
        }
        #endregion

        #region IModule Member Methoden

        /// <summary>
        /// Prueft ob das Modul sich deaktivieren laesst.
        /// </summary>
        /// <param name="ModulNumber">Modulnummer 1 - Anzahl Module oder 255 Alle Module.</param>
        /// <returns>True: Ja, false: Nein.</returns>
        public bool CanDisable(byte ModulNumber)
        {
            // No module can be disabled here: Enable always throws and IsEnable always reports
            // true.
            return false;
        }

        /// <summary>
        /// Aktiviert/deaktiviert ein Modul
        /// </summary>
        /// <exception cref="Exception">Wenn das Modul nicht keine Aktivierung unterstuetzt oder kein Modul gefunden wurde.</exception>
        /// <param name="ModulNumber">Modulnummer 1 - Anzahl Module oder 255 Alle Module</param>
        /// <param name="Value">True: Modul aktivieren, false: Modul deaktivieren</param>
        public void Enable(byte ModulNumber, bool Value)
        {
            throw new Exception(LocalText.getLocalString("String15"));
        }

        /// <summary>
        /// Fragt ob sich ein Modul aktiviert ist
        /// </summary>
        /// <param name="ModulNumber">Modulnummer 1 - Anzahl Module oder 255 Alle Module</param>
        /// <returns>True: Modul ist aktiviert, False: Modul ist deaktiviert</returns>
        public bool IsEnable(byte ModulNumber)
        {
            return true;
        }
        
        public string GetVersionSoftwareDLL()
        {
            return PKM.SoftwareVersionDLL;
        }

        public string GetDescriptionSoftware()
        {
            return PKM.DLLSoftwareDescription;
        }
        
        public string GUID()
        {
            throw new Exception(LocalText.getLocalString("String16"));
        }
        
        /// <summary>
        /// Prueft ob Modul Messbereit ist
        /// </summary>
        /// <param name="ModulNumber">Modulnummer 1-Anzahl Module</param>
        /// <returns>True: Ja, false: Nein</returns>
        public bool GetReadyStatus(byte ModulNumber)
        {
            // ModulNumber is not used; the state of the whole controller decides for every module.
            return ReadReadyStatus() && hardwareStateMachine ==  KMHardwareStatemachineTyp.M_READY; 
        }
    
        
        /// <summary>
        /// Die Count von gefundentne Versuchsmodulen.
        /// </summary>
        public int GetManagedModuleCount()
        {
            // Fixed at one, whatever the module table holds.
            return 1;
        }

        /// <summary>
        /// Oeffnet das Servicedialog.
        /// </summary>
        public void ShowServiceDialog()
        {
            // The panel is refreshed from the shared table each time it is shown, and the hosting
            // form is resized to fixed dimensions after the panel is attached.
            serviceDialog.LoadModuleTable(ref moduleTable);
            serviceDialog.Parent = serviceForm;
            serviceDialog.Parent.Width = 710;
            serviceDialog.Parent.Height = 660;
            serviceForm.Show();
        }
        
        public UserControl GetServiceDialog()
        {
            // Returns the same panel instance that ShowServiceDialog uses, refreshed from the
            // shared table.
            serviceDialog.LoadModuleTable(ref moduleTable);
            return serviceDialog;
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion
        #endregion

        #region class constructor

        System.IO.Ports.SerialPort serialPort;
        public CommunicationModule(System.IO.Ports.SerialPort serialPort)
        {
            // Initialize replaces the timers created by the field initializers and wires their
            // Tick handlers.
            Initialize();
            
            this.serviceDialog = new ServicePanel(this);
            this.serviceForm = new System.Windows.Forms.Form();
            this.serviceForm.Text = LocalText.getLocalString("String1");
            this.serviceForm.AutoScroll = true;
            this.serviceForm.Width = serviceDialog.Width+10;
            this.serviceForm.Height = serviceDialog.Height+35;
            // A close by the user only hides the form, so the same form and panel are reused on
            // the next ShowServiceDialog.
            this.serviceForm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServiceForm_FormClosing);
            
            this.serialPort = serialPort;
            // The RTU master is bound to the given port; the SerialPort setter rebuilds it
            // whenever the port is replaced.
            this.modbusMaster = ModbusSerialMaster.CreateRtu(serialPort);
            connected = false;
        }

        public SerialPort SerialPort
        {
            get
            {
                return serialPort;
            }
            set
            {
                serialPort = value;
                // A new master is needed because each master is created for one specific port
                // object.
                modbusMaster = ModbusSerialMaster.CreateRtu(serialPort);
            }
        }

        private void ServiceForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Other close reasons, such as application shutdown, let the form close normally.
            if(e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                e.Cancel = true;
                serviceForm.Hide();
            }
        }

        void Initialize() 
        {
            //
            // timerModbus
            //
            this.timerModbus = new System.Windows.Forms.Timer();
            // Windows Forms timers raise Tick on the UI thread, so polling ticks never overlap
            // public calls made from that same thread.
            this.timerModbus.Tick += new System.EventHandler(this.timerModbus_Tick);
            this.timerModbus.Interval = PKM.ModbusTimer;
            this.timerModbus.Enabled = false;

            this.timerStopSlaveCheckTimeout = new System.Windows.Forms.Timer();
            this.timerStopSlaveCheckTimeout.Tick += new System.EventHandler(this.timerStopSlaveCheckTimeout_Tick);
            // After 500 ms the timeout tick clears stopSlaveCheck, so a StopSlaveCheck without a
            // matching StartSlaveCheck does not suppress slave checks for good.
            this.timerStopSlaveCheckTimeout.Interval = 500;
            this.timerStopSlaveCheckTimeout.Enabled = false;
        }
        #endregion

        #region portmanager member functions

        private bool ReadReadyStatus() // startadd 105, num 1
        {
            // Each controller status read is preceded by selecting the master channel, because the
            // same select register also routes reads to a slave.
            if(!SetMasterSelect())
                return false;

            ModbusDataConvert DataConvert = new ModbusDataConvert();
            DataConvert.Data = this.ModbusReadMultipleRegisters(AKM.ReadyStatusAdr,AKM.ReadyStatusLen);

            if(DataConvert.Data==null)
                return false;

            // Only the first word is used, and it is cast straight to the state enum.
            hardwareStateMachine = (KMHardwareStatemachineTyp) DataConvert.ToUInt16(0);
            
            return true;
        }

        private bool WaitForReady()
        {
            // Up to five reads, with a 100 ms pause after each one that is not M_READY, so a
            // controller that stays busy costs about half a second. A failed read returns false at
            // once, without retrying.
            byte tryCounter = 5;
            do
            {
                if(!ReadReadyStatus())
                    return false;

                tryCounter-- ;
                if(hardwareStateMachine != KMHardwareStatemachineTyp.M_READY)
                    System.Threading.Thread.Sleep(100);
            }
            while(hardwareStateMachine != KMHardwareStatemachineTyp.M_READY && tryCounter>0);
            
            if(hardwareStateMachine != KMHardwareStatemachineTyp.M_READY)
                return false;

            return true;
        }
        private int StartSingleSlaveCheck()
        {
            if(!SetMasterSelect())
                return -1;

            ModbusDataConvert DataConvert = new ModbusDataConvert();
            DataConvert.Data = this.ModbusReadMultipleRegisters(AKM.SetSlaveCheckAdr,AKM.SetSlaveCheckLen);

            if(DataConvert.Data==null)
                return -1;

            // The first register is returned as a non-negative value, which leaves -1 free to
            // signal failure.
            return DataConvert.ToUInt16(0);
        }

        private void timerStopSlaveCheckTimeout_Tick(object sender, System.EventArgs e)
        {
            // Resets the whole nesting count, not one level, and stops itself so that it fires
            // once.
            stopSlaveCheck = 0;
            timerStopSlaveCheckTimeout.Enabled = false;
        }

        private void timerModbus_Tick(object sender, System.EventArgs e)
        {
            bool bError = false;

            // The timer is stopped while the tick runs, so a slow Modbus exchange cannot queue
            // another tick. Every path below re-enables it except a failed reconnect.
            timerModbus.Enabled = false;
            switch(eCommunicationStatus)
            {
                case CommunicationStatus.GetModuleParam:
                    // The return value is ignored. If the state is not M_READY, the table is not
                    // reloaded and the cycle still moves on.
                    ReadReadyStatus();
                    if (hardwareStateMachine == KMHardwareStatemachineTyp.M_READY)
                    {
                        if(!LoadModuleTable())
                            bError = true;
                    }
                    // After the first pass the cycle repeats error status, event and slave check,
                    // without returning to module parameters.
                    eCommunicationStatus = CommunicationStatus.GetErrorStatus;
                    break;
                case CommunicationStatus.GetErrorStatus:
                    if(!ReadErrorMessage())
                        bError = true;

                    eCommunicationStatus = CommunicationStatus.GetEvent;
                    break;                    
                case CommunicationStatus.GetEvent:
                    if(!ReadEventMessage())
                        bError = true;

                    eCommunicationStatus = CommunicationStatus.SetSlaveCheck;
                    break;
                case CommunicationStatus.SetSlaveCheck:
                    // Skipped while StopSlaveCheck holds the count above zero.
                    if(stopSlaveCheck == 0)
                        if(StartSingleSlaveCheck()==-1)
                            bError = true;

                    eCommunicationStatus = CommunicationStatus.GetErrorStatus;
                    break;

            }
            // Any failed step forces a full reconnect. Connect resets the cycle to GetModuleParam;
            // if it fails, the module disconnects and the timer stays off.
            if(bError)
            {
                eCommunicationStatus = CommunicationStatus.NoConnection;
                hardwareStateMachine = KMHardwareStatemachineTyp.NoConnection;
                if(Connect())
                    timerModbus.Enabled = true;
                else
                    Disconnect();
            }
            else
                timerModbus.Enabled = true;
        }
           
        /// <summary>
        /// Auswahl des Master Channels.
        /// </summary>
        private bool SetMasterSelect()
        {
            try
            {
                ModbusDataConvert DataConvert = new ModbusDataConvert();
                
                // The master channel is chosen by writing the single select word to the shared
                // select register at the controller's slave address.
                DataConvert.Add(PKM.MasterSelect);

                modbusMaster.WriteMultipleRegisters(PKM.ModbusSlaveAddress,AKM.MasterSelectSlaveSerialRWAdr,DataConvert.Data);
                return true;
            }
            catch(Exception ex)
            {
                // A failed select records the error, notifies subscribers and disconnects, so
                // callers only need to check the returned flag.
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String3"),ex);
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return false;
            }        
        }
        private bool SetSlaveSelectUnsafe(uint slaveSerial)
        {
            try
            {
                ModbusDataConvert DataConvert = new ModbusDataConvert();
                
                // The slave variant writes the select word followed by the serial to the same
                // register.
                DataConvert.Add(PKM.SlaveSelect);
                DataConvert.Add(slaveSerial);
                modbusMaster.WriteMultipleRegisters(PKM.ModbusSlaveAddress,AKM.MasterSelectSlaveSerialRWAdr,DataConvert.Data);
                return true;

            }
            catch(Exception ex)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String4"),ex);
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return false;
            }
        }


        /// <summary>
        /// A serial that is not in the shared module table is rejected before any bus traffic; this
        /// rejection does not disconnect.
        /// </summary>
        private bool SetSlaveSelect(uint slaveSerial)
        {
            // Hier kann geprüft werden ob das Element unter dieser Seriennummer verfügbar ist
            if(this.SearchSerialInModuleTable(slaveSerial) == -1)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.NoAffectedModules,LocalText.getLocalString("String5"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return false;
            }
            return SetSlaveSelectUnsafe(slaveSerial);
        }

        private bool ModbusWriteMultipleRegisters(ushort startAddress,ushort[] data)
        {
            // The select register is reserved for SetMasterSelect and SetSlaveSelectUnsafe, so
            // generic writes to it are refused as a programming error.
            if(startAddress==AKM.MasterSelectSlaveSerialRWAdr)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ProgrammingError,LocalText.getLocalString("String6"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return false;
            }
            // 123 registers is the Modbus limit for one Write Multiple Registers request, so a
            // caller must split longer arrays.
            if(data.Length<1 || data.Length>123)   //maximal numRegs / Numberof bändwidth
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ParameterOutOfRange,LocalText.getLocalString("String7"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return false;
            }
            
            try
            {
                // Data writes go to unit address 0x01 after the select write, while the select
                // itself uses PKM.ModbusSlaveAddress.
                modbusMaster.WriteMultipleRegisters(0x01,startAddress,data);
                return true;
            }
            catch(Exception ex)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String8"),ex);
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return false;
            }
        }

        private ushort[] ModbusReadMultipleRegisters(ushort startAddress,ushort registerCount)
        {
            if(startAddress== AKM.MasterSelectSlaveSerialRWAdr)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ProgrammingError,LocalText.getLocalString("String6"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return null;
            }
            // 125 registers is the Modbus limit for one Read Holding Registers request; the block
            // readers below split larger counts into requests of that size.
            if(registerCount<1 || registerCount>125)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ParameterOutOfRange,LocalText.getLocalString("String7"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return null;
            }
            
            try
            {
                return modbusMaster.ReadHoldingRegisters(0x01,startAddress,registerCount);
            }
            catch(Exception ex)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String9"),ex);
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return null;
            }
        }

        /// <summary>
        /// Reads the same address range repeatedly, 125 registers per request, and joins the
        /// results. For example, 300 registers give two 125-register reads and one 50-register read
        /// from startAddress, with the bar at 0, then 50, then 100 percent.
        /// </summary>
        private ushort[] ReadMultipleRegistersConstAddress(ushort startAddress,ushort registerCount)
        {
            if(startAddress== AKM.MasterSelectSlaveSerialRWAdr)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ProgrammingError,LocalText.getLocalString("String10"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return null;
            }
            if(registerCount<1)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ParameterOutOfRange,LocalText.getLocalString("String7"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return null;
            }
            ModbusDataConvert DataConvert = new ModbusDataConvert();
            try
            {
                // The status bar service is optional; when none is available, the read runs
                // without progress updates.
                IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService),"IStatusbarService") as IStatusbarService;
                for(ushort i=0;i<registerCount/125;i++)
                {
                    if(statusbarService!=null)
                        statusbarService.ProgressBarValue((int) (i*100/(registerCount/125)));
                    
                    DataConvert.Add(modbusMaster.ReadHoldingRegisters(0x01,startAddress,125));
                }

                if((registerCount%125)>0)
                    DataConvert.Add(modbusMaster.ReadHoldingRegisters(0x01,startAddress,(ushort) (registerCount%125)));
               
                if(statusbarService!=null)
                    statusbarService.ProgressBarValue(100);
                
                // A length mismatch is reported, but the data collected so far is still returned.
                if(registerCount != DataConvert.Data.Length)
                {
                    SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String11"));
                    errorList.Add(SoftError);
                    if(onError!=null)
                        onError(this,new ErrorEventArgs(SoftError));
                }

                return DataConvert.Data;
            }
            catch(Exception ex)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String12"),ex);
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return null;
            }
        }

        private ushort[] ReadMultipleRegistersIncAddress(ushort startAddress,ushort registerCount)
        {
            // The default overload fills the whole progress bar, from 0 to 100.
            return ReadMultipleRegistersIncAddress(startAddress,registerCount,0,100);
        }
        private ushort[] ReadMultipleRegistersIncAddress(ushort startAddress,ushort registerCount, ushort statusBarStart, ushort statusBarStop)
        {
            // The sum is computed as int, so it cannot wrap. A range reaching 0xFFFF, for example
            // start 0xFF00 with 255 registers, is refused.
            if(startAddress+ registerCount >= 0xFFFF)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ProgrammingError,LocalText.getLocalString("String6"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return null;
            }
            if(registerCount<1)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ParameterOutOfRange,LocalText.getLocalString("String7"));
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                return null;
            }
            ModbusDataConvert DataConvert = new ModbusDataConvert();
            try
            {
                IStatusbarService statusbarService = ObjectFactory.CreateInstance(typeof(IStatusbarService),"IStatusbarService") as IStatusbarService;
                // Example: start 1000 with 300 registers reads 1000–1124 and 1125–1249 in the
                // loop, then 50 registers from 1250 below. With the default range of 0 to 100, the
                // bar shows 0 and 50 before ending at 100.
                for(ushort i=0;i<registerCount/125;i++)
                {
                    if(statusbarService!=null)
                        statusbarService.ProgressBarValue((int)(statusBarStart + i*(statusBarStop - statusBarStart)/(Math.Truncate((double)registerCount/125.0))));
                    DataConvert.Add(modbusMaster.ReadHoldingRegisters(0x01,startAddress,125));
                    startAddress += 125;
                }
                
                // The remainder is read only when the collected length differs from the request,
                // so an exact multiple of 125 makes no extra call.
                if(registerCount != DataConvert.Data.Length)
                    DataConvert.Add(modbusMaster.ReadHoldingRegisters(0x01,startAddress,(ushort)  (registerCount%125)));
               
                if(statusbarService!=null)
                    statusbarService.ProgressBarValue((int)statusBarStop);
                
                return DataConvert.Data;
            }
            catch(Exception ex)
            {
                SoftwareErrorMessage SoftError = new SoftwareErrorMessage(SoftwareErrorTyp.ModbusError,LocalText.getLocalString("String13"),ex);
                errorList.Add(SoftError);
                if(onError!=null)
                    onError(this,new ErrorEventArgs(SoftError));
                Disconnect();   
                return null;
            }
        }
        #endregion
    }
}
