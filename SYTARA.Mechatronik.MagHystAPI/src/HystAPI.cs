/*
 * Defines two Modbus register entries that hold a 32-bit unsigned integer or a float across two
 * 16-bit registers, a factory for the device API and for default or last-used serial and TCP
 * connections, and a set of hardware constants. Each entry keeps its value only in the inherited
 * register array, and the constructor fills that array from the default. The factory's Last*
 * properties read the saved application settings, and LastTcpClient also opens the connection
 * before returning it.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.IO.Ports;
using System.ComponentModel;
using Modbus.Device;
using Modbus.IO;
using Modbus.Utility;
using SYTARA.Mechatronik.Controls;
using SYTARA.Mechatronik.Controls.Regelung;
using SYTARA.Mechatronik.MagHystAPI.Properties;

namespace SYTARA.Mechatronik.MagHystAPI
{
	#region Entry Struct
	
	/// <summary>
	/// The base constructor gets a register count of 2 because one 32-bit value spans two 16-bit
	/// registers. The limits are only stored and exposed here and are not checked when Value is
	/// set.
	/// </summary>
	[TypeConverter(typeof(ModbusEntryTypeConverter))]
	public class ModBusEntryUInt32 : ModBusEntry
	{
		uint lowLimit;
		uint highLimit;
		uint defaultValue;

		public ModBusEntryUInt32(string name, int address, bool readOnly, uint lowLimit, uint highLimit, uint defaultValue,
			string description)
			: base(name, address, 2, readOnly, description)
		{
			this.lowLimit = lowLimit;
			this.highLimit = highLimit;
			this.defaultValue = defaultValue;
			// Assigning through the Value setter fills the registers, so a new entry already holds
			// its default in register form.
			this.Value = defaultValue;
		}

		[Description("Konvertiert einen Wert in Registerwerte und zurück.")]
		public uint Value
		{
			get
			{
				// Register 1 is passed as the high word and register 0 as the low word. For
				// example, on a little-endian machine the setter splits 0x00012345 into
				// registers[0] = 0x2345 and registers[1] = 0x0001, and this getter joins them back
				// to 0x00012345.
				return ModbusUtility.GetUInt32(registers[1], registers[0]);
			}
			set
			{
				byte[] bytes = BitConverter.GetBytes(value);
				registers[0] = BitConverter.ToUInt16(bytes, 0);
				registers[1] = BitConverter.ToUInt16(bytes, 2);
			}
		}
		[Description("Unterer Grenzwert")]
		public uint LowLimit
		{
			get { return lowLimit; }
		}
		[Description("Oberer Grenzwert")]
		public uint HighLimit
		{
			get { return highLimit; }
		}
		[Description("Default Wert")]
		public uint DefaultValue
		{
			get { return defaultValue; }

		}
		[Description("Datentyp des Eintrages")]
		public override string Type
		{
			// Gives the CLR type name of the stored value, here "UInt32".
			get { return defaultValue.GetType().Name; }
		}
	}

	[TypeConverter(typeof(ModbusEntryTypeConverter))]
	public class ModBusEntrySingle : ModBusEntry
	{
		float lowLimit;
		float highLimit;
		float defaultValue;

		public ModBusEntrySingle(string name, int address, bool readOnly, float lowLimit, float highLimit, float defaultValue,
			string description)
			: base(name, address, 2, readOnly, description)
		{
			this.lowLimit = lowLimit;
			this.highLimit = highLimit;
			this.defaultValue = defaultValue;
			this.Value = defaultValue;
		}

		[Description("Konvertiert einen Wert in Registerwerte und zurück.")]
		public float Value
		{
			get
			{
				// The float uses the same word order as the UInt32 entry: the low 16 bits of its
				// IEEE bit pattern go in register 0 and the high 16 bits in register 1.
				return ModbusUtility.GetSingle(registers[1], registers[0]);
			}
			set
			{
				byte[] bytes = BitConverter.GetBytes(value);
				registers[0] = BitConverter.ToUInt16(bytes, 0);
				registers[1] = BitConverter.ToUInt16(bytes, 2);
			}
		}
		[Description("Unterer Grenzwert")]
		public float LowLimit
		{
			get { return lowLimit; }
		}
		[Description("Oberer Grenzwert")]
		public float HighLimit
		{
			get { return highLimit; }
		}
		[Description("Default Wert")]
		public float DefaultValue
		{
			get { return defaultValue; }

		}
		[Description("Datentyp des Eintrages")]
		public override string Type
		{
			// Gives "Single", the CLR name of float.
			get { return defaultValue.GetType().Name; }
		}
	}

	#endregion
	public class MagHystAPICreator
	{
		public static IMagHystAPI CreateSerial(SerialPort serialPort)
		{
			return new MagHystModBusSerial(serialPort);
		}

		public static IMagHystAPI CreateTcp(TcpClient tcpClient)
		{
			throw new NotImplementedException("Function is not implemented.");
		}

		public static SerialPort DefaultSerialPort
		{
			get
			{
				// Each read builds a new port with 4000 ms read and write timeouts. Every other
				// setting keeps the SerialPort default.
				return new SerialPort()
				{
					ReadTimeout = 4000,
					WriteTimeout = 4000,
				};
			}
		}

		public static TcpClient DefaultTcpClient
		{
			get { return new TcpClient(); }
		}

		public static SerialPort LastSerialPort
		{
			get
			{
				SerialPort defaultPort = DefaultSerialPort;
				// With no saved port name, the plain defaults are returned. The saved baud rate is
				// only applied together with a saved name.
				if(Settings.Default.lastPortName == null)
					return defaultPort;
				defaultPort.PortName = Settings.Default.lastPortName;
				defaultPort.BaudRate = Settings.Default.lastBaudrate;

				return defaultPort;
			}
		}

		public static TcpClient LastTcpClient
		{
			get
			{
				TcpClient defaultClient = DefaultTcpClient;
				if(Settings.Default.lastHostname == null)
					return defaultClient;

				// TcpClient.Connect blocks until the connection is made. It throws if the saved
				// host cannot be reached, so merely reading this property can fail.
				defaultClient.Connect(Settings.Default.lastHostname, Settings.Default.lastPort);
				return defaultClient;
			}
		}

	}

	#region Constants

	public struct MagHystConsts
	{
		public const ushort StopSlaveCheckTimeout = 5000;

		public const double factor_dt_ms = 1000; // [(ms)/s]
		public const double factor_dt_us = 1E6; // [(us)/s]

		// reference voltages
		public const double VRefp2_5 = 2.5;//V
		public const double VRef5 = 5;

		// ADC / DAC resolution
		public const UInt32 ADC_Res = (UInt32)0xFFFF; //2^16-1
		public const UInt32 ADC_PercentUsage = 90;
		/// <summary>
		/// DAC_Res is the number of 16-bit codes (65536). ADC_Res is the largest 16-bit code
		/// (65535), one less.
		/// </summary>
		public const UInt32 DAC_Res = 0x10000; //2^16

		public const double I_max_Amp = 256; // [A]

		public const UInt16 dPsi_dt_min_digital = (UInt16)2; //

		public const double R9_LE_24V = 10e3; // [R]
		public const double R10_LE_24V = 1e3;
		public const double R1_LE = 5.1e3;
		public const double R2_LE = 5.1e3;
		public const double RM1_24V = 0.2;
		public const double RM2_24V = 1.8;
		public const double I_max_RM1_24V = 10;
		public const double I_max_RM1_2_24V = 2;

		public const double I_max_RM1_100V = 1;
		public const double I_max_RM1_2_100V = 1;

		public const double R9_LE_100V = 100e3; // [R]
		public const double R10_LE_100V = 3e3;
		public const double RM1_100V = 2;
		public const double RM2_100V = 0;

		// Temp Measurement
		public const double R1_Temp = 2.7e3; // "2k7"
		public const double R2_Temp25 = 1e3; // "1k"
		public const double a_Temp25 = 0.0079; // Temp Coeff
		public const UInt16 ADC_Temp60 = 11400; // measured with Power Supply Board, without amplifier

		// memory parameters
		public const uint SizeSRAM_Byte = 512 * 1024;
		public const double BridgeBalancingCurrent = 2;
	}
	#endregion
}
