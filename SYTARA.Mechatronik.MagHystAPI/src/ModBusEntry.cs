using System.ComponentModel;

namespace SYTARA.Mechatronik.Controls.Regelung
{
    /// <summary>
    /// A device parameter kept in Modbus registers: name, start address, write protection and
    /// description; the derived class converts its value to and from the registers.
    /// </summary>
    public abstract class ModBusEntry
    {
        protected ushort[] registers;

        protected ModBusEntry(string name, int address, int registerCount, bool readOnly, string description)
        {
            Name = name;
            Address = address;
            ReadOnly = readOnly;
            Description = description;
            registers = new ushort[registerCount];
        }

        public string Name { get; }
        public int Address { get; }
        public bool ReadOnly { get; }
        public string Description { get; }

        /// <summary>The registers as sent to the device from Address on.</summary>
        public ushort[] Registers
        {
            get { return registers; }
        }

        public abstract string Type { get; }
    }

    /// <summary>
    /// Shows a ModBusEntry in a property grid as an expandable object.
    /// </summary>
    public class ModbusEntryTypeConverter : ExpandableObjectConverter
    {
    }
}
