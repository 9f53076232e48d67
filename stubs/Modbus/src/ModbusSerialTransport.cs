// Stand-in for NModbus4's Modbus.IO serial transports: RTU frames with CRC-16, ASCII frames with
// LRC. A reply is read by the length its function code implies, not by gaps on the line.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Modbus.IO
{
    public abstract class ModbusSerialTransport
    {
        protected readonly SerialPort Port;

        protected ModbusSerialTransport(SerialPort port)
        {
            Port = port;
        }

        /// <summary>
        /// Sends one request (function code and data) and returns the reply the same way. An
        /// exception reply becomes a SlaveException, a bad frame an IOException, silence the
        /// port's TimeoutException.
        /// </summary>
        public byte[] Transact(byte slaveAddress, byte[] request)
        {
            lock (this)
            {
                Port.DiscardInBuffer();
                byte[] frame = new byte[request.Length + 1];
                frame[0] = slaveAddress;
                request.CopyTo(frame, 1);
                Send(frame);
                byte[] reply = Receive();
                if (reply[0] != slaveAddress)
                    throw new IOException("Modbus reply from wrong slave " + reply[0]);
                if (reply[1] == (request[0] | 0x80))
                    throw new SlaveException(request[0], reply[2]);
                if (reply[1] != request[0])
                    throw new IOException("Modbus reply has wrong function code " + reply[1]);
                byte[] pdu = new byte[reply.Length - 1];
                Array.Copy(reply, 1, pdu, 0, pdu.Length);
                return pdu;
            }
        }

        /// <summary>Bytes that follow the first data byte of a reply (exception: 0, 03: the byte count, 16: 3).</summary>
        protected static int RemainingLength(byte functionCode, byte firstDataByte)
        {
            if ((functionCode & 0x80) != 0)
                return 0;
            return functionCode == 3 ? firstDataByte : 3;
        }

        protected abstract void Send(byte[] frame);

        /// <summary>Reads one reply frame, checks its checksum and returns it without the checksum.</summary>
        protected abstract byte[] Receive();
    }

    public class ModbusRtuTransport : ModbusSerialTransport
    {
        public ModbusRtuTransport(SerialPort port) : base(port)
        {
        }

        protected override void Send(byte[] frame)
        {
            ushort crc = Crc16(frame, frame.Length);
            byte[] message = new byte[frame.Length + 2];
            frame.CopyTo(message, 0);
            message[frame.Length] = (byte)crc;
            message[frame.Length + 1] = (byte)(crc >> 8);
            Port.Write(message, 0, message.Length);
        }

        protected override byte[] Receive()
        {
            byte[] head = ReadBytes(3);
            int rest = RemainingLength(head[1], head[2]) + 2;
            byte[] message = new byte[3 + rest];
            head.CopyTo(message, 0);
            ReadBytes(rest).CopyTo(message, 3);
            int length = message.Length - 2;
            if (Crc16(message, length) != (message[length] | message[length + 1] << 8))
                throw new IOException("Modbus RTU reply has a bad CRC");
            byte[] frame = new byte[length];
            Array.Copy(message, frame, length);
            return frame;
        }

        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count; )
                read += Port.Read(buffer, read, count - read);
            return buffer;
        }

        /// <summary>CRC-16/MODBUS: start 0xFFFF, reflected polynomial 0xA001; sent low byte first.</summary>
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

    public class ModbusAsciiTransport : ModbusSerialTransport
    {
        public ModbusAsciiTransport(SerialPort port) : base(port)
        {
        }

        protected override void Send(byte[] frame)
        {
            StringBuilder text = new StringBuilder(":");
            foreach (byte b in frame)
                text.Append(b.ToString("X2"));
            text.Append(Lrc(frame, frame.Length).ToString("X2")).Append("\r\n");
            Port.Write(text.ToString());
        }

        protected override byte[] Receive()
        {
            Port.ReadTo(":");
            string line = Port.ReadTo("\r\n");
            byte[] message = new byte[line.Length / 2];
            for (int i = 0; i < message.Length; i++)
                message[i] = Convert.ToByte(line.Substring(2 * i, 2), 16);
            int length = message.Length - 1;
            if (length < 3 || Lrc(message, length) != message[length] || length != 3 + RemainingLength(message[1], message[2]))
                throw new IOException("Modbus ASCII reply is malformed or has a bad LRC");
            byte[] frame = new byte[length];
            Array.Copy(message, frame, length);
            return frame;
        }

        /// <summary>Two's complement of the 8-bit sum of the bytes.</summary>
        private static byte Lrc(byte[] data, int length)
        {
            byte sum = 0;
            for (int i = 0; i < length; i++)
                sum += data[i];
            return (byte)-sum;
        }
    }
}
