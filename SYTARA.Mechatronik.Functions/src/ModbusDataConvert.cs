using System;
using System.Text;

namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Realizes a data structure to convert Modbus registers to different types
    /// </summary>
    public class ModbusDataConvert
    {
        /// <summary>
        /// Private field: Data buffer
        /// </summary>
        private ushort[] data;
        /// <summary>
        /// Constructor of the object
        /// </summary>
        public ModbusDataConvert()
        {
            // Initialize the object
            data = new ushort[0];
        }
        /// <summary>
        /// Output the data buffer
        /// </summary>
        public ushort[] Data
        {
            // The getter hands out the internal array itself, not a copy, so callers that edit it
            // change this buffer directly.
            get
            {
                return data;
            }
            // Assigning null is accepted; the To* readers then return zero, an empty string or
            // null instead of throwing.
            set
            {
                // Import buffered data
                data = value;
            }
        }
        /// <summary>
        /// Clear the data buffer
        /// </summary>
        public void Clear()
        {
            // Clear the data buffer
            Array.Resize(ref data, 0);
        }
        /// <summary>
        /// Add an unsigned short value data to holding registers at the end
        /// </summary>
        /// <param name="value">unsigned short value to add</param>
        public void Add(ushort value)
        {
            // Add unsigned short value to the end of the buffer
            Array.Resize(ref data, data.Length + 1);
            // Each Add grows the array by exactly the amount it writes, so appending n registers
            // costs n copies of the whole buffer.
            data[data.Length - 1] = value;
        }
        /// <summary>
        /// Add an unsigned int value data to holding registers at the end
        /// </summary>
        /// <param name="value">unsigned int value to add</param>
        public void Add(uint value)
        {
            // Add unsigned int value to the end of the buffer
            Add(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// Add an signed short value data to holding registers at the end
        /// </summary>
        /// <param name="value">signed short value to add</param>
        public void Add(short value)
        {
            // Add signed short value to the end of the buffer
            Add(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// Add an signed int value data to holding registers at the end
        /// </summary>
        /// <param name="value">signed int value to add</param>
        public void Add(int value)
        {
            // Add signed int value to the end of the buffer
            Add(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// Add an float value data to holding registers at the end
        /// </summary>
        /// <param name="value">float value to add</param>
        public void Add(float value)
        {
            // Add float value to the end of the buffer
            Add(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// Add an double value data to holding registers at the end
        /// </summary>
        /// <param name="value">double value to add</param>
        public void Add(double value)
        {
            // Add double value to the end of the buffer
            Add(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// Add an string data to holding registers at the end
        /// </summary>
        /// <param name="value">string to add</param>
        public void Add(string value)
        {
            // Add string value to the end of the buffer
            // The function appends each new character to a 16-bit register
            ushort size = (ushort)((value.Length >> 1) + (value.Length % 2));
            // Rounds up to whole registers, two characters each. For "ABC", size = 1 + 1 = 2.
            Array.Resize(ref data, data.Length + size);
            // The new registers start at zero, so the += below effectively ORs each byte into an
            // empty half.
            for (ushort i = 0; i < value.Length; i++)
            {
                // Even positions go to the low byte and odd positions to the high byte, and each
                // char is cut to its low 8 bits. "ABC" gives 0x4241, 0x0043.
                if (i % 2 == 1) 
                    data[data.Length - size + (i >> 1)] += (ushort)((byte)value[i] << 8);
                else
                    data[data.Length - size + (i >> 1)] += (byte)value[i];
            }
        }
        /// <summary>
        /// Add a byte array data to holding registers at the end
        /// </summary>
        /// <param name="bytes">byte array to add</param>
        public void Add(byte[] bytes)
        {
            // Add bytearry to the end of the buffer
            SetBytes((ushort)data.Length, bytes);
        }
        /// <summary>
        /// Add an 16-bit register array to holding registers at the end
        /// </summary>
        /// <param name="registers">16-bit register array to add</param>
        public void Add(ushort[] registers)
        {
            // Add ushort to the end of the buffer
            Array.Resize(ref data, data.Length + registers.Length);
            // Appends after the existing registers; the source array is copied, not kept.
            Array.Copy(registers, 0, data, data.Length - registers.Length, registers.Length);
        }
        /// <summary>
        /// Convert an amount of 16-bit registers to string
        /// </summary>
        /// <param name="dataIndex">index in affected registers</param>
        /// <param name="dataLength">length of the register array</param>
        /// <returns>converted string</returns>
        public string ToString(ushort dataIndex, ushort dataLength)
        {
            // Convert single registers to string
            string value = "";

            // Check if there exists data to convert
            if (data == null || dataIndex >= data.Length)
            {
                // Empty data pool; return empty string
                return value;
            }

            // Check if optionally defined length is in range
            if (dataLength == 0)
            {
                // Zero length; use all data
                dataLength = (ushort)data.Length;
            }

            // Perform conversion to string
            for (ushort i = dataIndex; i < data.Length && i < dataIndex + dataLength; i++)
            {
                // Retrieve two characters from a single register
                byte temp = (byte)data[i];

                // Concatenate first character if there is one
                if (temp != 0) value += ((char)temp).ToString();

                // Concatenate second character if there is one
                temp = (byte)(data[i] >> 8);
                // Zero bytes are skipped rather than ending the string, so padding from an
                // odd-length Add(string) is dropped. Embedded zero bytes vanish without a gap.
                if (temp != 0) value += ((char)temp).ToString();
            }

            // Return the string
            return value;
        }
        /// <summary>
        /// Convert a single 16-bit register to ushort
        /// </summary>
        /// <param name="index">index in affected registers</param>
        /// <returns>converted ushort</returns>
        public ushort ToUInt16(ushort index)
        {
            // Check if there exists data to convert
            if (data == null || index >= data.Length)
            {
                // Empty data pool; return zero
                return 0;
            }

            // Return the single 16-bit register
            return data[index];
        }
        /// <summary>
        /// Convert two 16-bit registers to uint
        /// </summary>
        /// <param name="index">index in affected registers</param>
        /// <returns>converted uint</returns>
        public uint ToUInt32(ushort index)
        {
            // Define an empty byte array
            byte[] bytes = GetBytes(index, 2);

            // Check if the byte array is empty
            if (bytes == null)
            {
                // Yes, return zero
                return 0;
            }

            // Convert the bytes to uint
            return BitConverter.ToUInt32(bytes, 0);
        }
        /// <summary>
        /// Convert two 16-bit registers to int
        /// </summary>
        /// <param name="index">index in affected registers</param>
        /// <returns>converted int</returns>
        public int ToInt32(ushort index)
        {
            // Return the two 16-bit registers as integer
            return BitConverter.ToInt32(GetBytes(index, 2), 0);
        }
        /// <summary>
        /// Convert a 16-bit register to short
        /// </summary>
        /// <param name="index">index in affected registers</param>
        /// <returns>converted short</returns>
        public short ToInt16(ushort index)
        {
            // Convert register to short
            if (GetBytes(index, 1) != null) {
                // The bytes are read twice; the first read only rules out a null buffer. A range
                // past the end throws in GetBytes before reaching here.
                return BitConverter.ToInt16(GetBytes(index, 1), 0);
            }

            // Empty data pool; return zero
            return 0;
        }
        /// <summary>
        /// Convert four 16-bit registers to double
        /// </summary>
        /// <param name="index">index in affected registers</param>
        /// <returns>converted double</returns>
        public double ToDouble(ushort index)
        {
            // Return the four 16-bit registers as double
            return BitConverter.ToDouble(GetBytes(index, 4), 0);
        }
        /// <summary>
        /// Convert two 16-bit registers to float
        /// </summary>
        /// <param name="index">index in affected registers</param>
        /// <returns>converted float</returns>
        public float ToSingle(ushort index)
        {
            // Return the two 16-bit registers as float
            return BitConverter.ToSingle(GetBytes(index, 2), 0);
        }
        /// <summary>
        /// Convert an amount of 16-bit registers to byte array
        /// </summary>
        /// <param name="dataIndex">index in affected registers</param>
        /// <param name="dataLength">length of the register array</param>
        /// <returns>converted byte array</returns>
        public byte[] GetBytes(ushort dataIndex, ushort dataLength)
        {
            // Check if there exists data to convert
            if (data == null)
            {
                // There are no data
                return null;
            }

            // Check if the data range is in range
            if (dataIndex + dataLength > data.Length)
            {
                // Out of range exception
                throw new ArgumentOutOfRangeException();
            }

            // Define a byte array long enough to concatenate all bytes
            byte[] bytes = new byte[dataLength << 1];

            // Convert the parameter array to byte array
            for (ushort i = 0; i < dataLength; i++)
            {
                // Append next pair of bytes
                Array.Copy(BitConverter.GetBytes(data[dataIndex + i]), 0, bytes, i << 1, 2);
            }

            // Return the byte array
            return bytes;
        }
        /// <summary>
        /// Convert a byte array to 16-bit registers
        /// </summary>
        /// <param name="dataIndex">index in affected registers</param>
        /// <param name="bytes">byte array to convert</param>
        public void SetBytes(ushort dataIndex, byte[] bytes)
        {
            // Calculate parameter array length (rounded up to full registers)
            ushort range = (ushort)((bytes.Length >> 1) + (bytes.Length % 2));

            // Calculate resize amount
            int resize = range - (data.Length - dataIndex);

            // Check for odd values of bytes array
            if (bytes.Length % 2 == 1)
            {
                // Pad with a zero byte to an even length
                Array.Resize(ref bytes, bytes.Length + 1);
                // The padding happens after range and resize are computed from the original
                // length, so both already include the extra register. For 3 bytes, range = 2 and
                // the array becomes 4 bytes.
                bytes[bytes.Length - 1] = 0;
            }

            // Resize the parameter array if necessary
            if (resize > 0)
                Array.Resize(ref data, data.Length + resize);

            // Convert byte array to parameter array
            for (ushort i = 0; i < range; i++)
            {
                // Existing registers from dataIndex on are overwritten, and the buffer only grows,
                // never shrinks. Each register is read little-endian on Windows, so bytes 01 02
                // become 0x0201.
                data[dataIndex + i] = BitConverter.ToUInt16(bytes, i << 1);
            }
        }

        /// <summary>
        /// Convert all 16-bit registers to Int16
        /// </summary>
        /// <returns>converted Int16 array</returns>
        public short[] ToInt16Array()
        {
            // Convert ints
            return Array.ConvertAll(data, UInt16ToInt16);
        }
        /// <summary>
        /// Convert UInt16 to Int16 type
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>converted Int16 value</returns>
        private static short UInt16ToInt16(UInt16 value)
        {
            // Convert value
            return (short)value;
        }
    }
}
