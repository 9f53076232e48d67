/*
 * Integration tests drive CommunicationModule over a real SerialPort whose far end is a
 * pseudo-terminal made by socat. Behind that pseudo-terminal sits either the MagHystDevice.exe
 * program run under mono, or a second bare pty that never answers. PseudoTerminal starts socat,
 * waits for the link under /dev, opens a port on it, and kills socat on Dispose. Each test nests
 * the port's using block inside the terminal's, so the port closes before socat is killed.
 * ModBusEntryTests need no hardware and check how 32-bit values are split into two 16-bit
 * registers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst.CM;
using SYTARA.Mechatronik.MagHystAPI;
using Xunit;

namespace MagHyst.Tests
{
    /// <summary>
    /// Runs socat with a pseudo-terminal linked under /dev (root) and the given other side; the
    /// device stand-in (stubs/Device) answers there. Mono opens a pty only with the stand-in's
    /// ptyshim.so preloaded: run these tests with LD_PRELOAD set to it.
    /// </summary>
    internal sealed class PseudoTerminal : IDisposable
    {
        /// <summary>
        /// All three CommunicationModuleTests use this one fixed link. They sit in one class, which
        /// xUnit runs one test at a time, so two socat processes never try to hold it at once.
        /// </summary>
        public const string Link = "/dev/ttyUSB-MagHystTest";
        private readonly Process socat;

        public PseudoTerminal(string otherSide)
        {
            // The first socat address makes a pty in raw mode without echo and links it to Link,
            // so bytes pass unchanged and sent requests never come back as answers. The second
            // address is whatever the caller gives as otherSide.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Link + " " + otherSide) { UseShellExecute = false });
            // Polls up to 100 times at 50 ms, about 5 s, for socat to create the link, and stops
            // as soon as it exists. If it never appears, the constructor still returns and the
            // failure shows up in Open.
            for (int i = 0; i < 100 && !File.Exists(Link); i++)
                Thread.Sleep(50);
        }

        public static PseudoTerminal WithDevice()
        {
            // The EXEC address runs the device program under mono with its standard input and
            // output wired to the pty. Its path is taken from the test assembly's folder, so
            // MagHystDevice.exe must sit in the test output.
            return new PseudoTerminal("EXEC:\"mono " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MagHystDevice.exe") + "\"");
        }

        public SerialPort Open(int timeout)
        {
            // The timeout covers both reads and writes: 1000 ms against the device program, and
            // 200 ms in the silent test so that the timeout path stays short.
            SerialPort port = new SerialPort(Link, 115200) { ReadTimeout = timeout, WriteTimeout = timeout };
            try
            {
                port.Open();
            }
            catch (IOException e)
            {
                // The IOException is kept as the inner exception; the new message only says how to
                // start the test run.
                throw new InvalidOperationException("Opening the pty needs LD_PRELOAD=<stubs/Device output>/ptyshim.so (dotnet test -e LD_PRELOAD=...)", e);
            }
            return port;
        }

        public void Dispose()
        {
            // Sends the default kill signal through the external kill command, then waits for
            // socat itself to exit before the next test starts its own socat on the same link.
            Process.Start("kill", socat.Id.ToString()).WaitForExit();
            socat.WaitForExit();
        }
    }

    public class CommunicationModuleTests
    {
        [Fact]
        public void ConnectLoadsTheModuleTableAndReadsARegisterBlock()
        {
            using (PseudoTerminal device = PseudoTerminal.WithDevice())
            using (SerialPort port = device.Open(1000))
            {
                CommunicationModule cm = new CommunicationModule(port);
                Assert.True(cm.Connect());
                Assert.True(cm.IsConnected());
                // The device reports three modules: type 1 is the power module and type 2 the main
                // module, while asking for type 3 gives null.
                Assert.Equal(3, cm.GetModuleCount());
                Assert.Equal("Powermodule", cm.GetModuleParam(1)[0].ModuleName);
                ModuleParam main = cm.GetModuleParam(2)[0];
                Assert.Equal("Mainmodule", main.ModuleName);
                Assert.Equal("V1.8", main.ModuleVersionSW);
                Assert.Equal("U=24V, I=10A", main.ModuleDescription);
                Assert.Equal(2, main.CANChannelNumber);
                Assert.Null(cm.GetModuleParam(3));

                // Writes two registers starting at address 1020 of the main module, addressed by
                // its serial number, and reads the same block back unchanged.
                Assert.True(cm.WriteDataBlock(main.SerialNumber, 1020, new ushort[] { 50, 7 }));
                Assert.Equal(new ushort[] { 50, 7 }, cm.ReadDataBlock(main.SerialNumber, 1020, 2));
                cm.Disconnect();
                // Disconnect empties the module table, so the count drops to 0.
                Assert.Equal(0, cm.GetModuleCount());
            }
        }

        [Fact]
        public void PollingRaisesMeasurementCompleteWhenTheDeviceReportsReady()
        {
            using (PseudoTerminal device = PseudoTerminal.WithDevice())
            using (SerialPort port = device.Open(1000))
            {
                CommunicationModule cm = new CommunicationModule(port);
                bool complete = false;
                // The handler is kept in a local so the finally block can unsubscribe exactly this
                // delegate.
                EventHandler handler = (s, e) => complete = true;
                cm.OnMeasurementComplete += handler;
                try
                {
                    Assert.True(cm.Connect());
                    cm.StartMeasurement();
                    // Waits up to 250 rounds of 20 ms, about 5 s, and pumps this thread's Windows
                    // Forms message queue every round so that queued work can run while the test
                    // waits.
                    for (int i = 0; i < 250 && !complete; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    Assert.True(complete);
                    Assert.True(cm.IsConnected());
                }
                finally
                {
                    cm.OnMeasurementComplete -= handler;
                    cm.Disconnect();
                }
            }
        }

        [Fact]
        public void ConnectReportsTheTimeoutWhenNothingAnswers()
        {
            // An invariant UI culture makes the error texts come out in English, which is what the
            // string checks at the end compare against.
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
            // The other side is a second bare pty that nobody reads or answers, so every request
            // Connect sends runs into the 200 ms timeout.
            using (PseudoTerminal silent = new PseudoTerminal("pty,raw,echo=0"))
            using (SerialPort port = silent.Open(200))
            {
                CommunicationModule cm = new CommunicationModule(port);
                ErrorMessage error = null;
                // The ?? operator keeps only the first error raised, which is the one about
                // selecting the master channel; any later errors are ignored.
                SYTARA.Mechatronik.Functions.ErrorEventHandler handler = (s, e) => error = error ?? e.Error;
                cm.OnError += handler;
                try
                {
                    Assert.False(cm.Connect());
                }
                finally
                {
                    cm.OnError -= handler;
                }
                Assert.False(cm.IsConnected());
                SoftwareErrorMessage software = Assert.IsType<SoftwareErrorMessage>(error);
                Assert.Equal((int)SoftwareErrorTyp.ModbusError, software.Typ);
                Assert.Equal("Selecting the master channel failed.", software.GeneralText);
                Assert.Contains("timed out", software.DebugText);
            }
        }
    }

    public class ModBusEntryTests
    {
        [Fact]
        public void UInt32ValueGoesToTwoRegistersLowWordFirstAndBack()
        {
            // With the value 1000 at construction the high word is 0. Setting 0x00012345 puts
            // 0x2345 in the low register first and 0x0001 after it, and reading Value joins them
            // back.
            ModBusEntryUInt32 entry = new ModBusEntryUInt32("Points", 1006, true, 1, 262144, 1000, "");
            Assert.Equal(new ushort[] { 1000, 0 }, entry.Registers);
            entry.Value = 0x00012345;
            Assert.Equal(new ushort[] { 0x2345, 0x0001 }, entry.Registers);
            Assert.Equal(0x00012345u, entry.Value);
        }

        [Fact]
        public void SingleValueGoesToTwoRegistersLowWordFirstAndBack()
        {
            ModBusEntrySingle entry = new ModBusEntrySingle("F_ADC_I", 1021, false, -10f, 10f, 0f, "");
            entry.Value = -2.5f;
            // The IEEE 754 single -2.5 has the bit pattern 0xC0200000, so the low register holds
            // 0x0000 and the high register 0xC020.
            Assert.Equal(new ushort[] { 0x0000, 0xC020 }, entry.Registers);
            Assert.Equal(-2.5f, entry.Value);
        }
    }
}
