// Stand-in for one module of the MagHyst device (part of the device stand-in under stubs/Device).
// A module has its identity (AMA fields at 1..5) and a register map that keeps one value per
// start address: the device treats a start address as an object, so the same address may be
// read or written with different lengths. Subclasses give addresses their own behaviour.
using System;
using System.Collections.Generic;

namespace MagHystDevice
{
    public class Module
    {
        protected readonly Dictionary<ushort, ushort[]> Registers = new Dictionary<ushort, ushort[]>();

        public Module(uint serial, ushort type, ushort channel, string name, string hardwareVersion, string softwareVersion, string description)
        {
            Serial = serial;
            Type = type;
            Channel = channel;
            Name = name;
            HardwareVersion = hardwareVersion;
            SoftwareVersion = softwareVersion;
            Description = description;
        }

        public uint Serial { get; }
        public ushort Type { get; }
        /// <summary>CAN channel; error and event words carry it in their upper 7 bits.</summary>
        public ushort Channel { get; }
        public string Name { get; }
        public string HardwareVersion { get; }
        public string SoftwareVersion { get; }
        public string Description { get; }
        /// <summary>The coupling module this module is attached to (its error and event queues).</summary>
        public CouplingModule Master { get; set; }

        public virtual ushort[] Read(ushort start, ushort count)
        {
            switch (start)
            {
                case 1: return Fit(new[] { Type }, count);
                case 2: return Text(Name, count);
                case 3: return Text(HardwareVersion, count);
                case 4: return Text(SoftwareVersion, count);
                case 5: return Text(Description, count);
            }
            ushort[] value;
            Registers.TryGetValue(start, out value);
            return Fit(value ?? new ushort[0], count);
        }

        public virtual void Write(ushort start, ushort[] data)
        {
            Registers[start] = data;
        }

        /// <summary>Called when the coupling module starts a measurement (its register 1004).</summary>
        public virtual void StartMeasurement()
        {
        }

        /// <summary>Called when the coupling module stops a measurement (its register 1005).</summary>
        public virtual void StopMeasurement()
        {
        }

        /// <summary>The value cut or padded with zeros to the count asked for.</summary>
        protected static ushort[] Fit(ushort[] value, int count)
        {
            ushort[] words = new ushort[count];
            Array.Copy(value, words, Math.Min(count, value.Length));
            return words;
        }

        /// <summary>Two characters per register, the first in the low byte.</summary>
        protected static ushort[] Text(string text, int count)
        {
            ushort[] words = new ushort[(text.Length + 1) / 2];
            for (int i = 0; i < text.Length; i++)
                words[i / 2] |= (ushort)((byte)text[i] << (i % 2 == 0 ? 0 : 8));
            return Fit(words, count);
        }

        /// <summary>A 32-bit value as two registers, low word first.</summary>
        protected static ushort[] Words(uint value)
        {
            return new[] { (ushort)value, (ushort)(value >> 16) };
        }
    }

    /// <summary>A Modbus exception reply (function code | 0x80, exception code).</summary>
    public class ModbusException : Exception
    {
        public ModbusException(byte code) : base("Modbus exception " + code)
        {
            Code = code;
        }

        public byte Code { get; }
    }
}
