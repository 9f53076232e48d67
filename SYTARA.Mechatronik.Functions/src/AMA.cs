namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Defines Identificationdata of Modules accordingly to AMA defenitions
    /// AMA - Association of German automotive testing unions. www.ama-net.de
    /// </summary>
    public struct AMA
    {
        /// <summary>
        /// identification number which identifies the module type, e.g. 11601 for a LinMot motor, mandatory
        /// </summary>
        public const ushort ModuleTypNumberAdr = 1;
        /// <summary>
        /// The Adr constants run 1 to 5, one per field, so they are field indices rather than
        /// offsets built from the lengths. Each Len is the field's maximum size: 1 value for the
        /// type number, and the character limits from the summaries for the text fields.
        /// </summary>
        public const ushort ModuleTypNumberLen = 1;

        /// <summary>
        /// free text, e.g. 'LinMot M17'; max. 15 characters, mandatory
        /// </summary>
        public const ushort ModulNameAdr = 2;
        public const ushort ModulNameLen = 15;

        /// <summary>
        /// version of the hardware, e.g. '1.7'; max. 10 characters, optional
        /// </summary>
        public const ushort ModuleVersionHWAdr = 3;
        public const ushort ModuleVersionHWLen = 10;

        /// <summary>
        /// version of the software, e.g. '1.5 Beta2'; max. 10 characters, mandatory
        /// </summary>
        public const ushort ModuleVersionSWAdr = 4;
        public const ushort ModuleVersionSWLen = 10;

        /// <summary>
        /// free text, e.g. '... BLDC Motor Tester'; max. 15 characters, optional
        /// </summary>
        public const ushort ModuleDescriptionAdr = 5;
        public const ushort ModuleDescriptionLen = 15;
    }

}
