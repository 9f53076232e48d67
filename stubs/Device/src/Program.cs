// Stand-in for the MagHyst device: answers Modbus RTU as unit 1 (the coupling module) on its
// standard input/output, which socat connects to a pseudo-terminal (see start-device.sh).
// Requests are framed by their function code and byte count, not by gaps on the line.
using System;
using System.Collections.Generic;
using System.IO;

namespace MagHystDevice
{
    /// <summary>
    /// Main builds the coupling module with a power module and a measuring module, then Serve
    /// gathers input bytes and cuts complete requests off the front of the buffer. A request whose
    /// CRC fails loses one byte and the cut is tried again. Requests for other units are ignored,
    /// and each reply from Answer is sent with its CRC-16, low byte first. Answer serves only
    /// functions 3 and 16 and turns errors into exception replies. A write to 0xFFFF goes to the
    /// coupling module's Select, and all other reads and writes go to its Selected module.
    /// </summary>
    public static class Program
    {
        private const byte Unit = 1;

        public static void Main()
        {
            CouplingModule master = new CouplingModule(20150001);
            master.Add(new Module(20150102, 1, 1, "Powermodule", "V1.0", "V1.0", "U=24V, I=10A @ P=80W"));
            master.Add(new MeasuringModule(20150203, 2, "U=24V, I=10A"));
            Console.Error.WriteLine("MagHyst device stand-in: Modbus RTU unit {0}, coupling module {1}", Unit, master.Serial);
            Serve(master, Console.OpenStandardInput(), Console.OpenStandardOutput());
        }

        private static void Serve(CouplingModule master, Stream input, Stream output)
        {
            List<byte> buffer = new List<byte>();
            byte[] chunk = new byte[512];
            int read;
            while ((read = input.Read(chunk, 0, chunk.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                    buffer.Add(chunk[i]);
                int length;
                while ((length = FrameLength(buffer)) > 0)
                {
                    byte[] frame = buffer.GetRange(0, length).ToArray();
                    if (Crc16(frame, length - 2) != (frame[length - 2] | frame[length - 1] << 8))
                    {
                        buffer.RemoveAt(0);
                        continue;
                    }
                    buffer.RemoveRange(0, length);
                    if (frame[0] != Unit)
                        continue;
                    byte[] reply = Answer(master, frame);
                    ushort crc = Crc16(reply, reply.Length);
                    output.Write(reply, 0, reply.Length);
                    output.Write(new[] { (byte)crc, (byte)(crc >> 8) }, 0, 2);
                    output.Flush();
                }
                if (buffer.Count > 256)
                    buffer.RemoveAt(0);
            }
        }

        /// <summary>Length of the request at the start of the buffer, 0 while it is incomplete.</summary>
        private static int FrameLength(List<byte> buffer)
        {
            if (buffer.Count < 2)
                return 0;
            int length;
            if (buffer[1] == 3)
                length = 8;
            else if (buffer[1] == 16)
                length = buffer.Count < 7 ? int.MaxValue : 9 + buffer[6];
            else
                // Unknown function: the request is whatever has come so far, once its CRC fits.
                length = buffer.Count >= 4 && Crc16(buffer.ToArray(), buffer.Count - 2) == (buffer[buffer.Count - 2] | buffer[buffer.Count - 1] << 8)
                    ? buffer.Count : int.MaxValue;
            return buffer.Count >= length ? length : 0;
        }

        private static byte[] Answer(CouplingModule master, byte[] frame)
        {
            byte function = frame[1];
            try
            {
                if (function != 3 && function != 16)
                    throw new ModbusException(1);
                ushort start = (ushort)(frame[2] << 8 | frame[3]);
                ushort count = (ushort)(frame[4] << 8 | frame[5]);
                if (function == 3)
                {
                    if (count < 1 || count > 125)
                        throw new ModbusException(3);
                    if (start == 0xFFFF)
                        throw new ModbusException(2);
                    ushort[] words = Target(master).Read(start, count);
                    byte[] reply = new byte[3 + 2 * count];
                    reply[0] = Unit;
                    reply[1] = 3;
                    reply[2] = (byte)(2 * count);
                    for (int i = 0; i < count; i++)
                    {
                        reply[3 + 2 * i] = (byte)(words[i] >> 8);
                        reply[4 + 2 * i] = (byte)words[i];
                    }
                    return reply;
                }
                if (count < 1 || count > 123 || frame[6] != 2 * count)
                    throw new ModbusException(3);
                ushort[] data = new ushort[count];
                for (int i = 0; i < count; i++)
                    data[i] = (ushort)(frame[7 + 2 * i] << 8 | frame[8 + 2 * i]);
                if (start == 0xFFFF)
                    master.Select(data);
                else
                    Target(master).Write(start, data);
                return new[] { Unit, function, frame[2], frame[3], frame[4], frame[5] };
            }
            catch (ModbusException e)
            {
                return new[] { Unit, (byte)(function | 0x80), e.Code };
            }
        }

        /// <summary>The selected module; after an unknown serial the gateway target does not answer (0x0B).</summary>
        private static Module Target(CouplingModule master)
        {
            if (master.Selected == null)
                throw new ModbusException(0x0B);
            return master.Selected;
        }

        private static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)(crc >> 1 ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
