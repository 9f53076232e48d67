// Example for the MagHyst API (part 007): creates the API on a serial port and converts parameter
// values to Modbus registers and back. Usage: MagHystApiExample.exe [port] (default /dev/ttyUSB-MagHyst,
// the port of the device stand-in, stubs/Device/start-device.sh).
using System;
using System.IO.Ports;
using SYTARA.Mechatronik.MagHystAPI;

namespace MagHystApiExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (SerialPort port = MagHystAPICreator.DefaultSerialPort)
            {
                port.PortName = args.Length > 0 ? args[0] : "/dev/ttyUSB-MagHyst";
                port.BaudRate = 115200;
                port.Open();
                IMagHystAPI api = MagHystAPICreator.CreateSerial(port);
                Console.WriteLine("API on {0}, sampling rate {1}", port.PortName, api.SamplingRate);

                ModBusEntryUInt32 points = new ModBusEntryUInt32("Points", 1006, true, 1, 262144, 1000, "Number of points of a curve");
                points.Value = 70000;
                Show(points.Name, points.Type, points.Value, points.Registers);

                ModBusEntrySingle factor = new ModBusEntrySingle("F_ADC_I", 1021, false, 0f, 1f, 10f / 32768, "Current per ADC count");
                Show(factor.Name, factor.Type, factor.Value, factor.Registers);
                factor.Value = -2.5f;
                Show(factor.Name, factor.Type, factor.Value, factor.Registers);
            }
        }

        private static void Show(string name, string type, object value, ushort[] registers)
        {
            Console.WriteLine("{0} ({1}) = {2} <-> registers [0x{3:X4}, 0x{4:X4}] (low word first)", name, type, value, registers[0], registers[1]);
        }
    }
}
