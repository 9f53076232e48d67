using System.Linq;

namespace SYTARA.Mechatronik.MagHyst.CM
{
    /// <summary>
    /// Address beschreibung of the AKM
    /// </summary>
    public struct AKM
    {
        /// <summary>Identcode: 4 Registers Input Register [0x0000 - 0x0003]</summary>
        public const ushort IdentCodeAdr = 0;
        /// <summary>
        /// Four registers of 16 bits hold up to eight bytes of identity text.
        /// </summary>
        public const ushort IdentCodeLen = 4;

        /// <summary>Serielle Nummer: 2 Registers Holding Register [0x0064 - 0x0065]</summary>
        public const ushort SerialNumberKMAdr = 100;
        /// <summary>
        /// Two 16-bit registers together hold one 32-bit serial number.
        /// </summary>
        public const ushort SerialNumberKMLen = 2;

        /// <summary>Modbusbaudrate: 2 Registers Holding Register [0x0065 - 0x0066]</summary>
        public const ushort ModbusBaudrateAdr = 101;
        /// <summary>
        /// Two registers hold the baud rate, so values above 65535 fit.
        /// </summary>
        public const ushort ModbusBaudrateLen = 2;

        /// <summary>Count of Tablerow in Table Submodule: 1 Registers Holding Register [0x0066]</summary>
        public const ushort ModuleCountAdr = 102;
        /// <summary>
        /// One register holds the number of rows in the module table.
        /// </summary>
        public const ushort ModuleCountLen = 1;

        /// <summary>Table position on CANBUS: 1 Registers Holding Register [0x0067]</summary>
        public const ushort TablePosCANSlaveAdr = 103;
        /// <summary>
        /// One register holds the table position of the slave on the CAN bus.
        /// </summary>
        public const ushort TablePosCANSlaveLen = 1;

        /// <summary>Read/write Serial number slave: 2 Registers Holding Register [0x0068-0x0069]</summary>
        public const ushort SlaveSerialRWAdr = 104;
        /// <summary>
        /// Two registers hold one 32-bit slave serial number, read or written together.
        /// </summary>
        public const ushort SlaveSerialRWLen = 2;

        /// <summary>Module status ready 1 busy 0: 1 Register Holding Register [0x69]</summary>
        public const ushort ReadyStatusAdr = 105;
        /// <summary>
        /// One register holds the ready or busy flag of the module.
        /// </summary>
        public const ushort ReadyStatusLen = 1;

        /// <summary>
        /// Each counter takes one register; the error counter comes right before the event counter.
        /// </summary>
        public const ushort ErrorMessageCountAdr = 106;
        public const ushort ErrorMessageCountLen = 1;
        public const ushort EventMessageCountAdr = 107;
        public const ushort EventMessageCountLen = 1;

        /// <summary>Read write slave serial number [0xFFFF-0xFFFE]: 3</summary>
        public const ushort MasterSelectSlaveSerialRWAdr = 0x10000 - 1;
        /// <summary>
        /// The constant expression 0x10000 - 1 gives 0xFFFF (65535), the highest value a ushort
        /// holds.
        /// </summary>
        public const ushort MasterSelectSlaveSerialRWLen = 3;


        /// <summary>Read write  Table row [0x03E8-0x03EA]</summary>
        public const ushort TableRowAdr = 1000;
        /// <summary>
        /// Each address after this one is derived from it, so moving it moves the error, event,
        /// slave check, start and stop registers as well.
        /// </summary>
        public const ushort TableRowLen = 3;

        /// <summary>Read the code from the error buffer [0x03E9]</summary>
        public const ushort ErrorMessageAdr = TableRowAdr + 1;
        /// <summary>
        /// Computed as 1000 + 1, which gives 1001 (0x03E9).
        /// </summary>
        public const ushort ErrorMessageLen = 1;

        /// <summary>Read the code from the evnet buffer [0x03EA]</summary>
        public const ushort EventMessageAdr = ErrorMessageAdr + ErrorMessageLen;
        /// <summary>
        /// Computed as 1001 + 1, which gives 1002 (0x03EA).
        /// </summary>
        public const ushort EventMessageLen = 1;

        /// <summary>Set check slave present [0x03EB]</summary>
        public const ushort SetSlaveCheckAdr = EventMessageAdr + EventMessageLen;
        /// <summary>
        /// Computed as 1002 + 1, which gives 1003 (0x03EB).
        /// </summary>
        public const ushort SetSlaveCheckLen = 1;

        /// <summary>Start measurement [0x03EC]</summary>
        public const ushort StartMeasurementAdr = SetSlaveCheckAdr + 1;
        /// <summary>
        /// Computed as 1003 + 1, which gives 1004 (0x03EC).
        /// </summary>
        public const ushort StartMeasurementLen = 1;

        /// <summary>Stop measurement [0x03ED]</summary>
        public const ushort StopMeasurementAdr = StartMeasurementAdr + 1;
        /// <summary>
        /// Computed as 1004 + 1, which gives 1005 (0x03ED).
        /// </summary>
        public const ushort StopMeasurementLen = 1;

    }
}
