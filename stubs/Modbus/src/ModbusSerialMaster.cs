// Stand-in for NModbus4's Modbus.Device serial master: function codes 03 (read holding registers)
// and 16 (write multiple registers) over RTU or ASCII framing, as called by parts 002 and 007.
using System.IO;
using System.IO.Ports;
using Modbus.IO;

namespace Modbus.Device
{
    public interface IModbusMaster
    {
        ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data);
    }

    public interface IModbusSerialMaster : IModbusMaster
    {
    }

    /// <summary>
    /// Master on a serial port that the caller opens and closes; timeouts are the port's own.
    /// </summary>
    public class ModbusSerialMaster : IModbusSerialMaster
    {
        private readonly ModbusSerialTransport transport;

        private ModbusSerialMaster(ModbusSerialTransport transport)
        {
            this.transport = transport;
        }

        public static ModbusSerialMaster CreateRtu(SerialPort serialPort)
        {
            return new ModbusSerialMaster(new ModbusRtuTransport(serialPort));
        }

        public static ModbusSerialMaster CreateAscii(SerialPort serialPort)
        {
            return new ModbusSerialMaster(new ModbusAsciiTransport(serialPort));
        }

        /// <summary>
        /// Any count is sent here, whereas NModbus4 throws an ArgumentException for a count outside
        /// 1 to 125 before sending.
        /// </summary>
        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            byte[] reply = transport.Transact(slaveAddress, new byte[] { 3,
                (byte)(startAddress >> 8), (byte)startAddress, (byte)(numberOfPoints >> 8), (byte)numberOfPoints });
            if (reply[1] != numberOfPoints * 2 || reply.Length != 2 + numberOfPoints * 2)
                throw new IOException("Modbus reply has a wrong byte count");
            ushort[] registers = new ushort[numberOfPoints];
            for (int i = 0; i < numberOfPoints; i++)
                registers[i] = (ushort)(reply[2 + 2 * i] << 8 | reply[3 + 2 * i]);
            return registers;
        }

        /// <summary>
        /// A null array fails here with a NullReferenceException on its Length, whereas NModbus4
        /// checks data first and throws ArgumentNullException, or ArgumentException for an empty
        /// array or more than 123 registers.
        /// </summary>
        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            byte[] request = new byte[6 + 2 * data.Length];
            request[0] = 16;
            request[1] = (byte)(startAddress >> 8);
            request[2] = (byte)startAddress;
            request[3] = (byte)(data.Length >> 8);
            request[4] = (byte)data.Length;
            request[5] = (byte)(2 * data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                request[6 + 2 * i] = (byte)(data[i] >> 8);
                request[7 + 2 * i] = (byte)data[i];
            }
            byte[] reply = transport.Transact(slaveAddress, request);
            for (int i = 1; i < 5; i++)
                if (reply.Length != 5 || reply[i] != request[i])
                    throw new IOException("Modbus reply does not echo the write request");
        }
    }
}
