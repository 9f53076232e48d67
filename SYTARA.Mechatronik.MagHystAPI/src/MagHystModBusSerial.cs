/*
 * Implements the MagHyst device API over Modbus in ASCII mode on a serial port that the caller
 * supplies. The constructor wraps that port in a serial Modbus master and starts with an empty
 * version string. Primary winding, minimum current and sampling rate are plain stored values. They
 * hold only what a caller assigns, with no validation and no change notification.
 */
using System.ComponentModel;
using System.IO.Ports;
using Modbus.Device;
using SYTARA.Mechatronik.Controls;

namespace SYTARA.Mechatronik.MagHystAPI
{
    /// <summary>
    /// The API for the MagHyst device when using ModBus via a serial port.
    /// </summary>
    internal class MagHystModBusSerial : IMagHystAPI, INotifyPropertyChanged
    {

        private string deviceVersionInfo;
        private IModbusSerialMaster modBusMaster;

        /// <summary>
        /// These stay at zero until a caller assigns the matching properties below.
        /// </summary>
        private int windingPrimary = 0;
        private double currentMiniumum = 0;
        private int samplingRate = 0;

        /// <summary>
        /// The port is handed unchanged to CreateAscii. Its baud rate, parity and other settings
        /// come from the caller.
        /// </summary>
        public MagHystModBusSerial(SerialPort port)
        {
            // Starting as an empty string rather than null means that DeviceVersionInfo never
            // returns null from a fresh instance.
            deviceVersionInfo = "";
            // ASCII mode frames each message as hex characters with an LRC checksum, instead of
            // the binary RTU framing with a CRC.
            modBusMaster = ModbusSerialMaster.CreateAscii(port);
        }
        public string DeviceVersionInfo
        {
            get { return deviceVersionInfo; }
        }
        public void StartMeasurement()
        {
            throw new System.NotImplementedException();
        }

        public void AbortMeasurement()
        {
            throw new System.NotImplementedException();
        }
        public Series GetSeries_I_t()
        {
            throw new System.NotImplementedException();
        }
        public Series GetSeries_Usek_t()
        {
            throw new System.NotImplementedException();
        }
        public Series GetSeries_U_t()
        {
            throw new System.NotImplementedException();
        }

        public Series GetSeries_Psi_I()
        {
            throw new System.NotImplementedException();
        }
        public Series GetSeries_Phi_Theta()
        {
            throw new System.NotImplementedException();
        }

        public Series GetSeries_B_H()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The setter only stores the value. Zero or negative turn counts are accepted as given,
        /// and no PropertyChanged is raised for the change.
        /// </summary>
        public int WindingPrimary
        {
            get => windingPrimary;
            set => windingPrimary = value;
        }
        public double CurrentMiniumum
        {
            get => currentMiniumum;
            set => currentMiniumum = value;
        }

        public int SamplingRate
        {
            get => samplingRate;
            set => samplingRate = value;
        }

        public ConnectionStatistics ConnectionStatistics
        {
            get { throw new System.NotImplementedException(); }
        }

        public void ShowConfigDialog()
        {
            throw new System.NotImplementedException();
        }

        public void StoreDeviceConfig(string filename)
        {
            throw new System.NotImplementedException();
        }

        public void LoadDeviceConfig(string filename)
        {
            throw new System.NotImplementedException();
        }

        public void RestoreFactoryDefaults()
        {
            throw new System.NotImplementedException();
        }

        public void SyncDeviceConfig(bool toMagHyst)
        {
            throw new System.NotImplementedException();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
