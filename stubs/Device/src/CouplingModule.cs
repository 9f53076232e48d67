// Stand-in for the coupling module (KM) of the MagHyst device: Modbus unit 1 and CAN master.
// Part of the device stand-in under stubs/Device. It holds the module table, the target select
// (register 0xFFFF), its state register and the error and event queues of all modules.
using System.Collections.Generic;

namespace MagHystDevice
{
    public class CouplingModule : Module
    {
        /// <summary>Event code: a module finished its measurement.</summary>
        public const ushort MeasurementReady = 100;
        /// <summary>Error code PROT_SERIAL_UNKNOWN: a serial not in the table was selected.</summary>
        public const ushort SerialUnknown = 11;

        private readonly List<Module> table = new List<Module>();
        private readonly Queue<ushort> errors = new Queue<ushort>();
        private readonly Queue<ushort> events = new Queue<ushort>();
        private ushort tablePosition;

        public CouplingModule(uint serial)
            : base(serial, 0, 0, "Couplingmodule", "V1.0", "V1.0", "MagHyst")
        {
            Add(this);
            Selected = this;
        }

        /// <summary>The module later requests go to; null after selecting an unknown serial.</summary>
        public Module Selected { get; private set; }

        public void Add(Module module)
        {
            module.Master = this;
            table.Add(module);
        }

        public void QueueError(ushort channel, ushort code)
        {
            errors.Enqueue((ushort)(channel << 9 | code));
        }

        public void QueueEvent(ushort channel, ushort code)
        {
            events.Enqueue((ushort)(channel << 9 | code));
        }

        /// <summary>Register 0xFFFF: [1] selects the master, [0, serial low, serial high] a slave.</summary>
        public void Select(ushort[] data)
        {
            if (data.Length == 1 && data[0] == 1)
            {
                Selected = this;
                return;
            }
            if (data.Length != 3 || data[0] != 0)
                throw new ModbusException(3);
            uint serial = (uint)data[2] << 16 | data[1];
            Selected = table.Find(m => m != this && m.Serial == serial);
            if (Selected == null)
                QueueError(Channel, SerialUnknown);
        }

        public override ushort[] Read(ushort start, ushort count)
        {
            switch (start)
            {
                case 0: return Text(Description, count);
                case 100: return Fit(Words(Serial), count);
                case 102: return Fit(new[] { (ushort)table.Count }, count);
                case 103: return Fit(new[] { tablePosition }, count);
                case 104: return Fit(Words(table[tablePosition].Serial), count);
                // Every request is finished before its reply, so the state machine is always M_READY (0).
                case 105: return Fit(new ushort[] { 0 }, count);
                case 106: return Fit(new[] { (ushort)errors.Count }, count);
                case 107: return Fit(new[] { (ushort)events.Count }, count);
                case 1000:
                    Module row = table[tablePosition];
                    return Fit(new[] { (ushort)row.Serial, (ushort)(row.Serial >> 16), row.Channel }, count);
                case 1001: return Fit(new[] { errors.Count > 0 ? errors.Dequeue() : (ushort)0 }, count);
                case 1002: return Fit(new[] { events.Count > 0 ? events.Dequeue() : (ushort)0 }, count);
                // Slave check: the number of slaves on the bus; all in the table answer.
                case 1003: return Fit(new[] { (ushort)(table.Count - 1) }, count);
                case 1004:
                    foreach (Module module in table.ToArray())
                        if (module != this)
                            module.StartMeasurement();
                    return Fit(new ushort[0], count);
                case 1005:
                    foreach (Module module in table.ToArray())
                        if (module != this)
                            module.StopMeasurement();
                    return Fit(new ushort[0], count);
            }
            return base.Read(start, count);
        }

        public override void Write(ushort start, ushort[] data)
        {
            if (start == 103 && data[0] >= table.Count)
                throw new ModbusException(3);
            if (start == 103)
                tablePosition = data[0];
            base.Write(start, data);
        }
    }
}
