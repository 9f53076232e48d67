namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Struct for descriping the ModuleParam module
    /// </summary>
    public struct ModuleParam
    {
        /// <summary>
        /// Valid serials are 1 to 0xFFFFFFFF, so the default 0 marks an unset module and is
        /// rejected as InvalidSerial.
        /// </summary>
        public uint SerialNumber;
        /// <summary>
        /// Only 1 to 63 is accepted, even though ushort allows more; other values give
        /// InvalidAddress.
        /// </summary>
        public ushort CANChannelNumber;
        public ushort ModuleTypeNumber;
        public string ModuleName;
        public string ModuleVersionHW;
        public string ModuleVersionSW;
        public string ModuleDescription;
    }
}
