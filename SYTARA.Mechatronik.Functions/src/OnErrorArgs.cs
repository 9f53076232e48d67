using System.Linq;

namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Defines the source of the error: Software error or Hardware error
    /// </summary>
    public enum HardwareErrorTyp
    {
        /// <summary>
        /// Both error enums use 0 for NoError, so a default-initialised field means no error.
        /// </summary>
        NoError = 0,
        CAN_BIT1_ERR = 1,         // Device is active, but transmits 0 only.
        CAN_BIT0_ERR = 2,         // Device is active, but transmits 1 only.
        CAN_ACK_ERR = 3,          // Device does not acknowledge messages sent by the Master.
        CAN_CRC_ERR = 4,          // Wrong CRC received by the Master (usually caused by electromagnetic disturbances, even if only one CAN-adapter is connected).
        CAN_FORM_ERR = 5,         // Messages from more than one device are received (only at addressing).
        CAN_STUFF_ERR = 6,        // Messages from more than one device are received (only at addressing).
        RING_BUFFER_FULL = 7,
        RING_BUFFER_EMPTY = 8,
        RING_BUFFER_CHECK = 9,
        /// <summary>
        /// Duplicate serial numbers break device addressing, because devices are told apart by
        /// serial.
        /// </summary>
        PROT_SERIAL_TWICE = 10,   // There are more than one device with the same serial number.
        PROT_SERIAL_UNKNOWN = 11, // Received message of a device which has been deleted from devicelist.
        PROT_CHANNEL_UNKNOWN = 12,
        PROT_TABLE_ERR = 13,
        PROT_TABLE_FULL = 14,
        PROT_CHANNEL_FULL = 15,
        /// <summary>
        /// Once this is reported, that device gets no further traffic until communication to it is
        /// switched back on.
        /// </summary>
        NO_SLAVE_RESPONSE = 16,   // Communication to this device has been switched off.
        MASTER_SLAVE_DATA_OVERFLOW = 17,

        /// <summary>
        /// This error occurs when:
        /// "Nominal_Cur_LSB" is smaller 3 or
        /// "Limit_LSB_Lower" is smaller than  "Limit_LSB_Upper" or
        /// "Meas_Parameter" != 0 && "Limit_LSB_Lower" == 0
        /// </summary>
        SLAVE_MASTER_DATA_OUT_OF_RANGE = 18,
        
        /// <summary>
        /// This is 19 here, but SoftwareErrorTyp.NotReady is 9. The two enums overlap in range, so
        /// a bare number cannot be mapped back without knowing which enum it came from.
        /// </summary>
        NOT_READY = 19,

        /// <summary>
        /// The hardware has changed from a previous measurement.
        /// </summary>
        HardwareDefect = 20
    }

    /// <summary>
    /// Defines the source of the error: Software error or Hardware error
    /// </summary>
    public enum SoftwareErrorTyp
    {
        /// <summary>
        /// Codes 1 to 9 here reuse numbers that mean different hardware errors. Compare values only
        /// within the same enum.
        /// </summary>
        NoError = 0,
        
        /// <summary>
        /// Hardware is not connected.
        /// </summary>
        NoConnection = 1,
        
        /// <summary>
        ///  Hardware is disconnected from the computer.
        /// </summary>
        ConnectionLost = 2,

        /// <summary>
        /// CRC error is determined. This may be caused by electromagnetic distrubances
        /// or heavy network load or a bad CAN-cable.
        /// </summary>
        Communication = 3,

        /// <summary>
        /// A value exceeds its upper range.
        /// </summary>
        OutOfUpperRange = 4,
        
        /// <summary>
        /// A value exceeds its lower range.
        /// </summary>
        OutOfLowerRange = 5,
        
        /// <summary>
        /// Wrong channel number (only 1 - 63 accepted).
        /// </summary>
        InvalidAddress = 6,

        /// <summary>
        /// Wrong serial number is used (only 1 - 0xFFFFFFFF accepted).
        /// </summary>
        InvalidSerial = 7,

        /// <summary>
        /// Wrong value is set.
        /// </summary>
        InvalidData = 8,

        /// <summary>
        /// A module is not in the predetermined state that is needed for operation.
        /// </summary>
        NotReady = 9,

        /// <summary>
        /// The Modbus transfer failed (timeout, exception reply, bad checksum).
        /// </summary>
        ModbusError = 10,

        /// <summary>
        /// The call was made in a way the module does not support.
        /// </summary>
        ProgrammingError = 11,

        /// <summary>
        /// A parameter of the call is out of its range.
        /// </summary>
        ParameterOutOfRange = 12,

        /// <summary>
        /// No module with the given serial number is known.
        /// </summary>
        NoAffectedModules = 13,

        /// <summary>
        /// The module has not been initialised yet.
        /// </summary>
        notInitialized = 14,

        /// <summary>
        /// The needed module is not in the module table.
        /// </summary>
        ErrorModuleNotFound = 15
    }
}
