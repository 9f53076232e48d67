using System;

namespace SYTARA.Mechatronik.MagHyst.CM
{
    /// <summary>
    /// Konstanten der Technologiemodul-Hardware
    /// </summary>
    public struct PKM
    {
        /// <summary>Default is 1</summary>
        public const byte ModbusSlaveAddress = 1;

        /// <summary>Master is present and can change, read and write module parameters.</summary>
        public const ushort MasterSelect = 1;

        /// <summary>No master is present and could change, read and write module parameters.</summary>
        public const ushort SlaveSelect = 0;

        /// <summary>Itendificationstring this modultype</summary>
        public const string IdentCode = "MagHyst";

        /// <summary>
        /// Kommunikationmodul-Tabellenzeile in der Tabelle "ID-Nummern und
        /// Daten aller an der CAN-Schnittstelle angeschlossenen Module"
        /// </summary>
        public const ushort KMTableRowInModuleTable = 0;

        /// <summary>Decription of this DLL</summary>
        public const string DLLSoftwareDescription =
                            "PC communication module establishes a " +
                            "connection between MagHyst device an a host " +
                            "computer.";

        /// <summary>
        /// Version/Revisionsstand diese Software.
        /// </summary>
        public const string SoftwareVersionDLL = "V1.0";

        // ---------------------------------------------------------

        /// <summary>
        /// Modultypnummer/modultypnummern
        /// </summary>
        public const int ModulTypNumber = 0;        // PC: 0

        /// <summary>
        /// MSB=1  ready/busy=1: Modul wird aufgerüstet, noch nicht einsatzbereit
        /// </summary>
        public const ushort ReadyStatus = 0x0002; // for a mess device this bit is not imported!

        /// <summary>
        /// Bit-Masken zum maskieren der Fehler-und Event-Ereigniscodes: Fehlerkanal
        /// </summary>
        public const ushort MaskErrorEventCode = 0x01FF; // Eventcode: 9 Bits

        /// <summary>
        /// Bit-Masken zum maskieren der Fehler-und Event-Ereigniscodes: Kanal
        /// </summary>
        public const ushort MaskErrorEventChannelNumber = 0xFE00; // Channelnumber: 7 Bits



        /// <summary>
        /// Counted in 100 ms steps, so 500 gives 50 seconds.
        /// </summary>
        public const ushort StopSlaveCheckTimeout = 500; //in 100ms= 50sek

        /// <summary>
        /// Counted in 1 ms steps, so 200 gives 200 ms.
        /// </summary>
        public const ushort ModbusTimer = 200; //in 1ms
    }
}
